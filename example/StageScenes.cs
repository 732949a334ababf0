// The host's side of scene "UI" and of the stage scenes "StageN": it makes the objects that a scene file would hold,
// with the names and serialized fields that the game's code looks up (scene files are not written). The example
// program registers these scenes; tests/Game.Tests compiles this file too and builds its stage scenes with
// StageBuilder.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using EscapeSystem;
using EscapeSystem.ObjReference;
using EscapeSystem.StoneInput;
using UI;

public static class StageScenes
{
    /// <summary>Registers scene "UI" (showing the given texts) and scenes "Stage1" and "Stage2".</summary>
    public static void Register(TextDataAsset texts = null)
    {
        EngineHost.RegisterScene("UI", () => BuildUI(texts ?? Texts()));
        EngineHost.RegisterScene("Stage1", () => BuildStage1());
        EngineHost.RegisterScene("Stage2", () => BuildStage2());
    }

    /// <summary>
    /// Scene "UI": the root "UI Root" with the UI manager, the toolbar (arrows, bottom bar with six item slots), the text
    /// window, the stage-clear screen and the AdManager (example/HomeScene.cs). Item slots show the sprite of <paramref name="itemsprites"/> named as the item.
    /// </summary>
    public static UIManager BuildUI(TextDataAsset texts, params string[] itemsprites)
    {
        var root = new GameObject("UI Root");
        UIManager uimanager = root.AddComponent<UIManager>();
        MenuScenes.BuildUI(root); // the opening and the ending (example/MenuScenes.cs)
        HomeScene.BuildAdManager();

        UIToolBar toolbar = Child("ToolBar", root).AddComponent<UIToolBar>();
        GameObject bottombar = Child("BottomBar", toolbar.gameObject, false);
        GameObject itembar = Child("ItemBar", bottombar, false);
        var slots = Enumerable.Range(0, 6).Select(i => Child("Slot" + i, itembar, false, new Vector3(-2.5f + i, -5f)).AddComponent<UI2DSprite>()).ToList();
        EngineHost.SetField(toolbar, "leftbutton", Child("Left", toolbar.gameObject));
        EngineHost.SetField(toolbar, "rightbutton", Child("Right", toolbar.gameObject));
        EngineHost.SetField(toolbar, "bottombar", bottombar);
        EngineHost.SetField(toolbar, "itembar", itembar);
        EngineHost.SetField(toolbar, "itemslots", slots);
        EngineHost.SetField(toolbar, "selectframe", Child("SelectFrame", itembar, false));
        EngineHost.SetField(toolbar, "itemsprites", itemsprites.Select(BlankSprite).ToList());

        UITextWindow textwindow = Child("TextWindow", root).AddComponent<UITextWindow>();
        GameObject window = Child("Window", textwindow.gameObject, false);
        EngineHost.SetField(textwindow, "textdata", texts);
        EngineHost.SetField(textwindow, "window", window);
        EngineHost.SetField(textwindow, "namelabel", Child("Name", window).AddComponent<UILabel>());
        EngineHost.SetField(textwindow, "textlabel", Child("Text", window).AddComponent<UILabel>());
        EngineHost.SetField(textwindow, "chara", Child("Chara", window).AddComponent<UI2DSprite>());
        EngineHost.SetField(textwindow, "face", Child("Face", window).AddComponent<UI2DSprite>());
        EngineHost.SetField(textwindow, "sendbutton", Child("SendButton", window));

        UIStageClear stageclear = Child("StageClear", root).AddComponent<UIStageClear>();
        GameObject panel = Child("Panel", stageclear.gameObject, false);
        GameObject clearfade = Child("ClearFade", panel, false);
        GameObject fadesprite = Child("FadeSprite", clearfade);
        fadesprite.AddComponent<UI2DSprite>().alpha = 0f;
        GameObject clearbutton = Child("ClearButton", clearfade);
        clearbutton.AddComponent<UI2DSprite>().alpha = 0f;
        clearbutton.AddComponent<BoxCollider2D>();
        TweenAlpha buttonfade = clearbutton.AddComponent<TweenAlpha>();
        buttonfade.from = 0f;
        buttonfade.enabled = false;
        EngineHost.SetField(stageclear, "panel", panel);
        EngineHost.SetField(stageclear, "clearfade", clearfade);
        EngineHost.SetField(stageclear, "fadesprite", fadesprite);
        EngineHost.SetField(stageclear, "clearbutton", buttonfade);
        EngineHost.SetField(stageclear, "clearobj", Child("ClearObj", panel, false));
        return uimanager;
    }

    /// <summary>
    /// Scene "Stage1", run by BaseGameManager itself: the gate (空の門) with the exit door, the input device and the door
    /// fire; the field (野原) with grass; the park (公園) with the pond.
    /// </summary>
    public static StageBuilder BuildStage1()
    {
        StageBuilder stage = StageBuilder.Create<BaseGameManager>();
        stage.Gate("浮島");
        stage.Background("浮島", "野原");
        stage.Background("浮島", "公園");
        stage.Up("入力装置");
        stage.BgEvent("野原", "草", new Vector2(-1f, -2f), stage.Method<Bg05Method>().OnGrass);
        stage.Reference<Grass>();
        stage.Up("草");
        stage.BgEvent("公園", "池", new Vector2(1f, -2f), stage.Method<Bg02Method>().OnPond);
        stage.Reference<Pond>();
        stage.Up("池");
        return stage;
    }

    /// <summary>
    /// Scene "Stage2", run by GameStage02: the torch in the ruins (遺跡), the candles and the magic circle in the field
    /// (野原), and the four-stone code checked on OK at the gate.
    /// </summary>
    public static StageBuilder BuildStage2()
    {
        StageBuilder s = StageBuilder.Create<GameStage02>();
        var m = (GameStage02)s.Manager;
        s.Gate("浮島");
        s.Background("浮島", "遺跡");
        s.Background("浮島", "野原");
        s.BgEvent("遺跡", "松明", new Vector2(1f, 0f), m.OnGetTorch);
        s.BgEvent("遺跡", "箱", new Vector2(-1f, 0f), m.OnBox);
        s.BgEvent("野原", "ろうそく", new Vector2(1f, 0f), m.OnUpCandle);
        s.BgEvent("野原", "ろうそくの火", new Vector2(1f, 1f)).IsActive = false;
        s.BgEvent("野原", "魔法陣", new Vector2(-1f, 1f)).gameObject.AddComponent<TweenAlpha>().enabled = false;
        s.Up("松明(アイテム)");
        s.Up("ろうそく");
        s.UpEvent("ろうそく", "ろうそく(斜め)", new Vector2(0f, 0f), e => m.OnCandle());
        s.UpEvent("ろうそく", "ろうそく(真上)", new Vector2(0f, 0f), e => m.OnCandle()).IsActive = false;
        s.UpEvent("ろうそく", "ろうそくの火", new Vector2(0f, 1f)).IsActive = false;
        s.UpEvent("ろうそく", "ろうそくの火1", new Vector2(1f, 1f)).IsActive = false;
        s.UpEvent("ろうそく", "魔法陣", new Vector2(-1f, -2f)).gameObject.AddComponent<TweenAlpha>().enabled = false;
        StageBuilder.SetEnum(s.StoneInput<UpStoneInputButton>("入力装置", 4, true, "00", 0), "okenable", "ON");
        return s;
    }

    /// <summary>
    /// Texts: each entry is "level/call/line/line…"; a line "name：text" gives the speaker's name.
    /// </summary>
    public static TextDataAsset Texts(params string[] entries)
    {
        var levels = new List<TextDataAsset.LevelData>();
        foreach (string[] parts in entries.Select(e => e.Split('/')))
        {
            TextDataAsset.LevelData level = levels.FirstOrDefault(l => l.leveltag == parts[0]);
            if (level == null) levels.Add(level = new TextDataAsset.LevelData { leveltag = parts[0] });
            var text = new TextDataAsset.TextData { calltag = parts[1] };
            foreach (string line in parts.Skip(2))
            {
                string[] nametext = line.Split('：');
                text.dataobjs.Add(new TextDataAsset.DataObj { charaname = nametext.Length > 1 ? nametext[0] : "", text = nametext.Last() });
            }
            level.textdatas.Add(text);
        }
        var asset = ScriptableObject.CreateInstance<TextDataAsset>();
        EngineHost.SetField(asset, "leveldatas", levels);
        EngineHost.SetField(asset, "texturedatas", new List<TextDataAsset.TextureData>());
        return asset;
    }

    /// <summary>The CameraFade object: a body with the fade image and the loading caption.</summary>
    public static CameraFade BuildCameraFade()
    {
        var root = new GameObject("CameraFade(Prefab)");
        GameObject body = Child("Body", root);
        Child("Image", body).AddComponent<Image>();
        CameraFade camerafade = root.AddComponent<CameraFade>();
        EngineHost.SetField(camerafade, "body", body);
        EngineHost.SetField(camerafade, "loading_label", Child("Label", body).AddComponent<Text>());
        return camerafade;
    }

    public static GameObject Child(string name, GameObject parent, bool active = true, Vector3 position = default(Vector3))
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent.transform, false);
        obj.transform.localPosition = position;
        obj.SetActive(active);
        return obj;
    }

    /// <summary>A blank placeholder sprite of that name (100 pixels a unit, so 1x1 units).</summary>
    public static Sprite BlankSprite(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}

/// <summary>
/// A stage scene's common objects: the manager object "GameManager" (the stage manager T and its ObjReferenceGroup)
/// with its parts, cameras, backgrounds, close-ups and references, and the CameraFade object. Add a stage's own
/// backgrounds, objects and close-ups with the methods below, by the names and tags its code looks up.
/// </summary>
public sealed class StageBuilder
{
    public BaseGameManager Manager { get; private set; }
    public GameObject Root { get; private set; }
    public Camera BgCamera { get; private set; }
    public Camera UpCamera { get; private set; }
    public BgObjManager BgObj { get; private set; }
    public UpScreenManager UpScreen { get; private set; }
    private readonly List<BgObjGroup> groups = new List<BgObjGroup>();
    private GameObject methods, references;

    public static StageBuilder Create<T>() where T : BaseGameManager
    {
        var stage = new StageBuilder();
        stage.Root = new GameObject("GameManager");
        stage.Manager = stage.Root.AddComponent<T>();
        stage.Root.AddComponent<ObjReferenceGroup>();
        stage.Root.AddComponent<CommonMethod>();
        stage.methods = StageScenes.Child("BgMethod", stage.Root);
        foreach (Type type in new[] { typeof(Bg01Method), typeof(Bg02Method), typeof(Bg03Method), typeof(Bg04Method), typeof(Bg05Method), typeof(Bg06Method), typeof(Bg07Method), typeof(Bg08Method) })
            stage.methods.AddComponent(type);
        GameObject cameras = StageScenes.Child("Camera", stage.Root);
        cameras.AddComponent<CameraController>();
        stage.BgCamera = stage.AddCamera<BgCamera>("BgCamera", cameras);
        stage.BgCamera.gameObject.AddComponent<TweenPosition>().enabled = false;
        stage.UpCamera = stage.AddCamera<UpCamera>("UpCamera", cameras);
        stage.BgObj = StageScenes.Child("BgObj", stage.Root).AddComponent<BgObjManager>();
        EngineHost.SetField(stage.BgObj, "bggroups", stage.groups);
        StageScenes.Child("BgEffect", stage.Root).AddComponent<BgEffectManager>();
        StageScenes.Child("AmbienteLight", stage.Root).AddComponent<AmbienteLight>();
        stage.UpScreen = StageScenes.Child("UpScreen", stage.Root).AddComponent<UpScreenManager>();
        UpObjEvent close = stage.AddEvent<UpObjEvent>(stage.UpScreen.gameObject, "閉じる", new Vector2(2.6f, 5f));
        close.eventtag = "閉じる";
        close.onpress.AddListener(e => stage.Manager.UpScreenClose());
        StageScenes.Child("InputEventTrigger", stage.Root).AddComponent<InputEventTrigger>();
        StageScenes.Child("ItemManager", stage.Root).AddComponent<ItemManager>();
        stage.references = StageScenes.Child("References", stage.Root);
        StageScenes.BuildCameraFade();
        return stage;
    }

    /// <summary>The background method component (Bg01Method…Bg08Method) whose handlers taps are wired to.</summary>
    public T Method<T>() where T : BaseBgMethod { return methods.GetComponent<T>(); }

    /// <summary>A background screen named <paramref name="bgtag"/> in <paramref name="location"/>; only the first is shown.</summary>
    public BgObjGroup Background(string location, string bgtag)
    {
        GameObject obj = StageScenes.Child(bgtag, BgObj.gameObject, groups.Count == 0);
        obj.AddComponent<SpriteRenderer>();
        BgObjGroup group = obj.AddComponent<BgObjGroup>();
        EngineHost.SetField(group, "location", location);
        groups.Add(group);
        return group;
    }

    /// <summary>The background named <paramref name="bgtag"/> (in <paramref name="location"/>, when given).</summary>
    public GameObject GetBackground(string bgtag, string location = null) { return groups.First(g => g.name == bgtag && (location == null || g.Location == location)).gameObject; }

    /// <summary>A tappable object (a 1x1 collider) on a background (of <paramref name="location"/>, when given); a tap runs <paramref name="onpress"/>.</summary>
    public BgObjEvent BgEvent(string bgtag, string eventtag, Vector2 position, UnityAction onpress = null, string location = null)
    {
        BgObjEvent bgevent = AddEvent<BgObjEvent>(GetBackground(bgtag, location), eventtag, position);
        EngineHost.SetField(bgevent, "eventtag", eventtag);
        if (onpress != null) bgevent.onpress.AddListener(onpress);
        return bgevent;
    }

    /// <summary>
    /// The gate (空の門) in <paramref name="location"/> as in Stage1: the exit door (Animator and EscapeDoor) wired to
    /// Bg04Method, the door fire and the input device. Returns the door.
    /// </summary>
    public BgObjEvent Gate(string location)
    {
        Background(location, "空の門");
        BgObjEvent door = BgEvent("空の門", "脱出ドア", new Vector2(0f, 1.5f), Method<Bg04Method>().OnEscapeDoor);
        door.gameObject.AddComponent<Animator>();
        door.gameObject.AddComponent<EscapeDoor>();
        DoorFire("空の門");
        StoneInputDevice("空の門", new Vector2(0f, -2f));
        return door;
    }

    /// <summary>A close-up named <paramref name="uptag"/>.</summary>
    public UpObj Up(string uptag)
    {
        return StageScenes.Child(uptag, UpScreen.gameObject, false).AddComponent<UpObj>();
    }

    /// <summary>A tappable object (a 1x1 collider) in a close-up; press runs <paramref name="onpress"/> with it.</summary>
    public UpObjEvent UpEvent(string uptag, string eventtag, Vector2 position, UnityAction<UpObjEvent> onpress = null, string name = null)
    {
        UpObjEvent upevent = AddEvent<UpObjEvent>(UpScreen.transform.Find(uptag).gameObject, name ?? eventtag, position);
        upevent.eventtag = eventtag;
        if (onpress != null) upevent.onpress.AddListener(onpress);
        return upevent;
    }

    /// <summary>
    /// A tappable object in close-up <paramref name="uptag"/> (made first if missing), at the close-up's next free spot;
    /// press runs <paramref name="onpress"/>.
    /// </summary>
    public UpObjEvent UpTap(string uptag, string eventtag, UnityAction onpress = null)
    {
        Transform up = UpScreen.transform.Find(uptag) ?? Up(uptag).transform;
        int n = up.GetComponentsInChildren<UpObjEvent>(true).Length;
        return UpEvent(uptag, eventtag, new Vector2(n % 4 * 1.25f - 2f, 2f - n / 4 * 1.25f), onpress == null ? null : e => onpress());
    }

    /// <summary>A common object's reference (Grass, Pond, Wall…), initialised by the ObjReferenceGroup.</summary>
    public T Reference<T>() where T : Component { return StageScenes.Child(typeof(T).Name, references).AddComponent<T>(); }

    /// <summary>The door-fire effect of the BgEffectManager, on that background.</summary>
    public GameObject DoorFire(string bgtag)
    {
        GameObject fire = StageScenes.Child("DoorFire", GetBackground(bgtag), false);
        EngineHost.SetField(Root.GetComponentInChildren<BgEffectManager>(true), "doorfire", fire);
        return fire;
    }

    /// <summary>The input device (入力装置) on a background, wired to Bg04Method, with its solved tween (1 s).</summary>
    public ObjStoneInput StoneInputDevice(string bgtag, Vector2 position)
    {
        BgObjEvent device = BgEvent(bgtag, "入力装置", position, Method<Bg04Method>().OnStoneInput);
        TweenPosition tween = device.gameObject.AddComponent<TweenPosition>();
        tween.from = position;
        tween.to = position + Vector2.down;
        tween.enabled = false;
        ObjStoneInput input = device.gameObject.AddComponent<ObjStoneInput>();
        EngineHost.SetField(input, "tweener", tween);
        return input;
    }

    /// <summary>
    /// A code-entry close-up: the stone input T on close-up <paramref name="uptag"/> with stones "1".."count" (three a
    /// row; named by <paramref name="format"/> from <paramref name="first"/> on, e.g. "00", 0 gives "00".."NN"), whose
    /// press, release and drag reach OnKeyDown, OnKeyRelease and OnKeyDragOver; with <paramref name="ok"/> also an
    /// "OK" stone that reaches OnOK.
    /// </summary>
    public T StoneInput<T>(string uptag, int count, bool ok = false, string format = "0", int first = 1) where T : UpStoneInputBase
    {
        T input = Up(uptag).gameObject.AddComponent<T>();
        for (int i = 1; i <= count + (ok ? 1 : 0); i++)
        {
            UpObjEvent key = UpEvent(uptag, i > count ? "OK" : (i - 1 + first).ToString(format), new Vector2((i - 1) % 3 - 1f, 1f - (i - 1) / 3));
            UpStoneButton stone = key.gameObject.AddComponent<UpStoneButton>();
            EngineHost.SetField(stone, "normal", StageScenes.Child("Normal", key.gameObject).AddComponent<SpriteRenderer>());
            EngineHost.SetField(stone, "pushed", StageScenes.Child("Pushed", key.gameObject, false).AddComponent<SpriteRenderer>());
            if (i > count) key.onpress.AddListener(e => input.OnOK(stone));
            else key.onpress.AddListener(e => input.OnKeyDown(stone));
            key.onrelease.AddListener(e => input.OnKeyRelease(stone));
            key.ondrag.AddListener(e => input.OnKeyDragOver(stone));
        }
        return input;
    }

    /// <summary>A dial close-up: UpStoneInputRotation on close-up <paramref name="uptag"/> with dials "1".."count".</summary>
    public UpStoneInputRotation Dials(string uptag, int count)
    {
        UpStoneInputRotation input = Up(uptag).gameObject.AddComponent<UpStoneInputRotation>();
        for (int i = 1; i <= count; i++)
        {
            UpObjEvent key = UpEvent(uptag, i.ToString(), new Vector2(i - 2f, 0f));
            TweenRotation tween = key.gameObject.AddComponent<TweenRotation>();
            tween.duration = 0.2f;
            tween.enabled = false;
            RotationButton dial = key.gameObject.AddComponent<RotationButton>();
            EngineHost.SetField(dial, "self", tween);
            EngineHost.SetField(dial, "coll2D", key.GetColl);
            key.onpress.AddListener(e => input.OnButtonDown(dial));
        }
        return input;
    }

    /// <summary>A stopped tween T on the object, as a scene holds it; a TweenPosition goes from and to where it stands.</summary>
    public static T Tween<T>(Component target) where T : UITweener
    {
        T tween = target.gameObject.AddComponent<T>();
        if (tween is TweenPosition move) move.from = move.to = target.transform.localPosition;
        tween.enabled = false;
        return tween;
    }

    /// <summary>Sets an enum field (private enum types too) by the value's name, as the inspector would.</summary>
    public static void SetEnum(object target, string field, string value)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
            if (f != null) { f.SetValue(target, Enum.Parse(f.FieldType, value)); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    private T AddEvent<T>(GameObject parent, string name, Vector2 position) where T : Component
    {
        GameObject obj = StageScenes.Child(name, parent, true, position);
        obj.AddComponent<BoxCollider2D>();
        return obj.AddComponent<T>();
    }

    private Camera AddCamera<T>(string name, GameObject parent) where T : Component
    {
        GameObject obj = StageScenes.Child(name, parent, true, new Vector3(0f, 0f, -10f));
        Camera camera = obj.AddComponent<Camera>();
        camera.orthographicSize = Screen.height / 200f;
        obj.AddComponent<T>();
        return camera;
    }
}
