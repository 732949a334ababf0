//*********************************************
// IMPORT UNITY
//*********************************************
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// The coroutines run on this object, which persists across scenes. The static entry points reach
/// it through Instance. Every call shares the static IsActive, IsFadeLock, IsLoadingTextShow and
/// initfadercolor.
/// </summary>
public class CameraFade : Singleton<CameraFade>
{

    /// <summary>
    /// In drives Alpha from 0 to 1 and Out from 1 to 0 in the one-way fade. The transitions run
    /// both halves in that order.
    /// </summary>
    public enum Mode
    {
        In,
        Out
    }

    [SerializeField,Range(0,1)]
    private float trans_slider;
    /// <summary>
    /// Seconds the cover is held in a transition when the caller passes a negative wait. It also
    /// scales the pause between loading-text passes: 1.0 gives a 1 s hold and pauses of 0.1 to 0.5
    /// s.
    /// </summary>
    [SerializeField,MyRange(0,10)]
    private float trans_interval = 1.0f;
    /// <summary>
    /// Shown while a fade runs and hidden when it ends. Awake also searches it for the fade Image
    /// when none is assigned.
    /// </summary>
    [SerializeField]
    private GameObject body;
    [SerializeField]
    private Text loading_label;
    [SerializeField]
    private Image fadeimage;
    /// <summary>
    /// Sprite that FadeTextureInit puts back after SetFadeTexture has swapped it.
    /// </summary>
    [SerializeField]
    private Sprite normalsoprite;
    /// <summary>
    /// Alternative fade sprites, picked by index through SetFadeTexture.
    /// </summary>
    [SerializeField]
    private List<Sprite> fadesprites;
    /// <summary>
    /// Backing value for Alpha. 1 is the full-cover end and 0 the clear end, matching what
    /// _SetCameraActive writes for active and inactive.
    /// </summary>
    private float sprite_alpha = 0.0f;
    /// <summary>
    /// Captured from the Image colour in Awake. It is the default tint and is written back to the
    /// material after each completed fade, so a custom colour lasts for one fade.
    /// </summary>
    private static Color initfadercolor;
    /// <summary>
    /// Set only when SetFadeTexture swaps the sprite, so FadeTextureInit leaves the sprite alone
    /// otherwise.
    /// </summary>
    private bool ischangetexutre = false;
    /// <summary>
    /// Keeps IUpdateMaskCutout looping. All such loops share this one flag, so clearing it stops
    /// every one of them.
    /// </summary>
    private bool ismaskupdate = false;

    #region I/0
    /// <summary>
    /// フェードイン/アウトのテキストみだし
    /// </summary>
    public enum LoadingTextShow
    {
        OFF,
        ON
    }

    /// <summary>
    /// フェードイン/アウト中のローディングテキスト表示
    /// </summary>
    [SerializeField]
    private LoadingTextShow isloadtext_show = LoadingTextShow.ON;
    #endregion

    #region プロパティ

    /// <summary>
    /// フェードがおこなわれているかどうかを示します
    /// </summary>
	public static bool IsActive { get; private set; }

    /// <summary>
    /// フェードin -> フェードoutに切り替わる際に指定した時間ロックをかける
    /// </summary>
	public static bool IsFadeLock { get; set; }

    /// <summary>
    /// ローディングテキストの表示を制御する
    /// </summary>
    public static bool IsLoadingTextShow { get; set; }

    /// <summary>
    /// フェードマテリアルリスト
    /// </summary>
    public List<Material> fade_materials = new List<Material>();

    /// <summary>
    /// ローディングテキストの表示状態
    /// </summary>
    protected bool IsLoadingTextActive
    {
        // Reads false when no label is assigned, and ILoadingText stops looping on that.
        get
        {
            bool result = false;
            if (loading_label != null)
            {
                result = loading_label.gameObject.activeSelf;
            }
            return result;
        }
        // Ignored without a label. The label's active state is the signal that ILoadingText polls.
        private set
        {
            if (loading_label != null)
            {
                loading_label.gameObject.SetActive(value);
            }
        }
    }


    /// <summary>
    /// ボディの表示状態
    /// </summary>
    protected bool IsBodyActive
    {
        get
        {
            return body != null && body.activeSelf;
        }
        set
        {
            if (body != null)
            {
                body.SetActive(value);
            }
        }
    }


    /// <summary>
    /// フェードするときのアルファ値
    /// </summary>
	protected float Alpha
    {
        get
        {
            return sprite_alpha;
        }
        // Alpha is never applied as a colour. It reaches the shader only as _Range = 1 - Alpha
        // through UpdateMaskCutout, e.g. Alpha 0.25 writes _Range 0.75.
        set
        {
            sprite_alpha = value;
            UpdateMaskCutout(sprite_alpha);
        }
    }

    #endregion

    #region メソッド

    [SerializeField]
    private string loading_text = "Now Loading";

    private void Awake()
    {

        // Only the instance that passes CheckInstance is renamed and kept across scene loads. A
        // duplicate is destroyed and leaves the shared state alone.
        if (CheckInstance())
        {
            name = "CameraFade";
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            return;
        }
        // A body left visible in the scene is hidden at start, which also clears the label text
        // and sets Alpha to 0.
        if (IsBodyActive)
        {
            _SetCameraActive(false);
        }
        if (fadeimage == null)
        {
            // Searches inactive children too, because body may already be hidden by the step
            // above.
            fadeimage = body.GetComponentInChildren<Image>(true);
        }
        // Inspector choice copied to the static flag. The transitions set the flag back to true
        // when they finish, so this value governs only until the first transition ends.
        IsLoadingTextShow = isloadtext_show == LoadingTextShow.ON;
        initfadercolor = fadeimage.color;
    }

    private void Start()
    {
    }

    /// <summary>
    /// フェードを開始する
    /// </summary>
    /// <param name="mode">フェードイン/フェードアウトのモード</param>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    public static Coroutine Start(Mode mode, float interval)
    {
        return Instance._Fade(mode, interval, CameraFade.initfadercolor, null, null);
    }

    /// <summary>
    /// フェードを開始する
    /// </summary>
    /// <param name="mode">フェードイン/フェードアウトのモード</param>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="color">フェードの色</param>
    public static Coroutine Start(Mode mode, float interval, Color color)
    {
        return Instance._Fade(mode, interval, color, null, null);
    }

    /// <summary>
    /// フェードを開始する
    /// </summary>
    /// <param name="mode">フェードイン/フェードアウトのモード</param>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="scenename">シーン名</param>
    public static Coroutine Start(Mode mode, float interval, string scenename)
    {
        // With a scene name, Mode.In covers the screen, requests the load and hides body in that
        // same frame, with no fade back.
        return Instance._Fade(mode, interval, CameraFade.initfadercolor, scenename, null);
    }

    /// <summary>
    /// フェードを開始する
    /// フェードイン終了後、アクションを実行し
    /// 引数scenenameにシーン名が入力されていた場合にのみ、フェードアウトへ移行する
    /// </summary>
    /// <param name="mode">フェードイン/フェードアウトのモード</param>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="action">アクション</param>
    public static Coroutine Start(Mode mode, float interval, string scenename, Action action)
    {
        // The action runs after the fade finishes and before the scene load is requested.
        return Instance._Fade(mode, interval, CameraFade.initfadercolor, scenename, action);
    }

    /// <summary>
    /// トランジションを開始する
    /// フェードアウトして指定した秒数経過後、フェードインをする
    /// </summary>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    public static Coroutine Trans(float interval)
    {
        // A wait of -1 makes the transition hold for trans_interval between its two halves.
        return Instance._Trans(interval, null, -1, CameraFade.initfadercolor, null);
    }

    /// <summary>
    /// トランジションを開始する
    /// フェードアウトして指定した秒数経過後、指定したシーンに遷移し、
    /// 遷移後フェードインをする
    /// </summary>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="scenename">シーン名</param>
    public static Coroutine Trans(float interval, string scenename)
    {
        return Instance._Trans(interval, scenename, -1, CameraFade.initfadercolor, null);
    }


    /// <summary>
    /// トランジションを開始する
    /// フェードアウトして指定した秒数経過後、指定したシーンに遷移し、
    /// 指定したIEnumeratorが終了した後、フェードインをする
    /// </summary>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="ienumerator">トランジション完了後、実行するコルーチンメソッド</param>
    public static Coroutine Trans(float interval, string scenename, IEnumerator ienumerator)
    {
        // Uses the ienumerator transition, which holds the cover for as long as ienumerator runs
        // instead of a timed wait, and never waits on IsFadeLock.
        return Instance._Trans(interval, CameraFade.initfadercolor, scenename, ienumerator);
    }

    /// <summary>
    /// トランジションを開始する
    /// </summary>
    public static Coroutine Trans(float interval, IEnumerator ienumerator)
    {
        // string.Empty means no scene load, so ienumerator runs while the current scene stays
        // covered.
        return Instance._Trans(interval, CameraFade.initfadercolor, string.Empty, ienumerator);
    }

    /// <summary>
    /// トランジションを開始する
    /// フェードアウトを指定した時間、継続したのちにフェードインを開始する
    /// </summary>
    public static Coroutine Trans(float interval, float wait)
    {
        // A wait of zero or more replaces trans_interval. The hold uses WaitForSeconds, so it
        // follows Time.timeScale.
        return Instance._Trans(interval, null, wait, CameraFade.initfadercolor, null);
    }

    /// <summary>
    /// トランジションを開始する
    /// フェードアウトを指定した時間、継続したのちにフェードインを開始する
    /// </summary>
    public static Coroutine Trans(float interval, float wait, Color color)
    {
        return Instance._Trans(interval, null, wait, color, null);
    }

    /// <summary>
    /// トランジションを開始する
    ///FadeOutしたタイミングで指定したActionを呼ぶ
    /// </summary>
    public static Coroutine Trans(float interval, Action action)
    {
        // The action runs once the cover is full, before the hold. No scene is loaded in this
        // overload.
        return Instance._Trans(interval, null, -1, CameraFade.initfadercolor, action);
    }

    /// <summary>
    /// トランジションを開始する
    /// FadeOutしたタイミングで指定したActionを呼ぶ
    /// </summary>
    public static Coroutine Trans(float interval, float wait, Action action)
    {
        return Instance._Trans(interval, null, wait, CameraFade.initfadercolor, action);
    }

    /// <summary>
    /// トランジションを開始する
    /// FadeOutしたタイミングで指定したActionを呼ぶ
    /// </summary>
    public static Coroutine Trans(float interval, float wait, Color color, Action action)
    {
        return Instance._Trans(interval, null, wait, color, action);
    }

    /// <summary>
    /// トランジションを開始する
    /// 指定したシーンに遷移し指定した時間後、Fade Inを行う
    /// </summary>
    public static Coroutine Trans(float interval, string scenename, float wait)
    {
        return Instance._Trans(interval, scenename, wait, CameraFade.initfadercolor, null);
    }

    /// <summary>
    /// トランジションを開始する
    ///指定したシーンに遷移し指定した時間後、Fade Inを行う
    /// </summary>
    public static Coroutine Trans(float interval, string scenename, float wait, Action action)
    {
        return Instance._Trans(interval, scenename, wait, CameraFade.initfadercolor, action);
    }


    /// <summary>
    /// フェードを開始する
    /// </summary>
    /// <param name="mode">フェードイン/フェードアウトのモード</param>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="color">フェードの色</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="action">終了後に実行するアクション</param>
    private Coroutine _Fade(Mode mode, float interval, Color color, string scenename, Action action)
    {
        return StartCoroutine(IFade(mode, interval, color, scenename, action));
    }

    /// <summary>
    /// トランジションを開始する
    /// </summary>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="color">フェードの色</param>
    /// <param name="scenename">シーン名</param>
    private Coroutine _Trans(float interval, string scenename, float wait, Color color, Action action)
    {
        // Coroutines started here belong to this object, which DontDestroyOnLoad keeps, so they
        // continue across the scene loads they request.
        return StartCoroutine(IFade(interval, scenename, wait, color, action));
    }

    /// <summary>
    /// トランジションを開始する
    /// </summary>
    /// <param name="interval">フェードにかかる時間(時間は秒数で)</param>
    /// <param name="color">フェードの色</param>
    /// <param name="scenename">シーン名</param>
    /// <param name="ienumerator">実行するメソッド</param>
    private Coroutine _Trans(float interval, Color color, string scenename, IEnumerator ienumerator)
    {
        return StartCoroutine(IFade(interval, color, scenename, ienumerator));
    }

    /// <summary>
    /// フェード用のカメラデバイスのActive状態 を切り替える
    /// </summary>
    /// <param name="isactive">アクティブにする場合はtrue 非アクティブにする場合はfalse</param>
    public static void SetCameraActive(bool isactive)
    {
        Instance._SetCameraActive(isactive);
    }
    private void _SetCameraActive(bool isactive)
    {
        // IsActive is set directly here, so showing the cover this way reports a fade as running
        // until SetCameraActive(false) is called.
        IsActive = isactive;
        IsBodyActive = isactive;
        loading_label.text = string.Empty;
        // Full cover is Alpha 1 and clear is 0, which the shader receives as _Range 0 or 1.
        Alpha = isactive ? 1.0f : 0.0f;
    }


    /// <summary>
    /// フェードのテクスチャを設定する
    /// </summary>
    public static void SetFadeTexture(int index)
    {
        Instance._SetFadeTexture(index);
    }

    private void _SetFadeTexture(int index)
    {
        if (fadesprites == null)
        {
            return;
        }
        // An index at or beyond Count is ignored, and the current sprite is kept.
        if (fadesprites.Count > index)
        {
            ischangetexutre = true;
            // The swapped sprite stays until a fade ends through FadeTextureInit.
            fadeimage.sprite = fadesprites[index];
        }
    }

    private void FadeTextureInit()
    {
        if (ischangetexutre)
        {
            ischangetexutre = false;
            fadeimage.sprite = normalsoprite;
        }

    }



    /// <summary>
    /// フェードインアウトを行うコルーチンメソッド
    /// </summary>
    /// <param name="mode">フェードのモード</param>
    /// <param name="interval">フェードのかかる秒数</param>
    /// <param name="scenename">遷移するシーン名</param>
    /// <param name="action">終了後に実行するアクション</param>
    IEnumerator IFade(Mode mode, float interval, Color color, string scenename, Action action)
    {
        // The tint goes on the material, not on the Image colour. The end of the fade restores it
        // from initfadercolor.
        fadeimage.material.color = color;
        IsActive = true;
        IsBodyActive = true;
        float min = mode == Mode.In ? 0 : 1;
        float max = mode == Mode.In ? 1 : 0;
        // Alpha takes its start value before the lock wait, so Mode.Out holds full cover while
        // IsFadeLock is true.
        Alpha = min;

        if (mode == Mode.Out)
        {
            yield return new WaitWhile(() => IsFadeLock);
        }


        // starttime is taken after the lock wait, so time spent locked is not part of the fade.
        // realtimeSinceStartup ignores Time.timeScale.
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        while (diff <= interval)
        {
            // Example: interval 2 and diff 0.5 give t = 0.25, so Mode.In sets Alpha 0.25 and
            // Mode.Out sets 0.75. Alpha uses the diff measured before the yield.
            Alpha = Mathf.Lerp(min, max, diff / interval);
            loading_label.color.SetColor(Alpha);

            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        if (action != null)
        {
            action();
        }

        if (!string.IsNullOrEmpty(scenename))
        {
            // The load completes on the next frame, and this object survives it through
            // DontDestroyOnLoad.
            SceneManager.LoadScene(scenename);

        }


        // IsActive drops to false even when the cover stays up, so it signals a running fade, not
        // visibility.
        IsActive = false;
        // A fade-in with no scene to load leaves the screen covered, in its colour and sprite,
        // until a fade-out uncovers it.
        if (mode == Mode.In && string.IsNullOrEmpty(scenename))
        {
            yield break;
        }
        IsBodyActive = false;
        fadeimage.material.color = initfadercolor;

        FadeTextureInit();
    }

    IEnumerator IFade(float interval, string scenename, float wait, Color color, Action action)
    {
        fadeimage.material.color = color;
        IsActive = true;
        IsBodyActive = true;
        // Scaled time that restarts at zero when a scene load completes. The second half therefore
        // takes a fresh starttime after the load.
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        Alpha = 0.0f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            // diff is refreshed before Lerp, and Mathf.Lerp clamps t to 0..1, so the final pass
            // lands exactly on 1: interval 1 and diff 1.02 give Alpha 1.
            Alpha = Mathf.Lerp(0, 1, diff / interval);
            yield return null;
        }
        // The loading text appears only once the cover is full.
        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            StartCoroutine(ILoadingText());
        }
        if (action != null)
        {
            action();
        }
        // Keeps _Range at 0 and the mask texture current on every frame of the load and hold,
        // until ismaskupdate is cleared below.
        StartCoroutine(IUpdateMaskCutout(1.0f));
        if (!string.IsNullOrEmpty(scenename))
        {

            SceneManager.LoadScene(scenename);



        }

        // Holds the full cover until IsFadeLock is false. Code in the new scene can set this
        // public flag to delay the fade back.
        yield return new WaitWhile(() => IsFadeLock);
        IsFadeLock = false;

        // Example: a wait of -1 with trans_interval 1.0 holds for 1 s, and a wait of 0.5 holds for
        // 0.5 s.
        float waitinterval = wait >= 0 ? wait : trans_interval;

        yield return new WaitForSeconds(waitinterval);

        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = false;
        }
        // Stops the mask loop, so its constant _Range of 0 no longer competes with the fade-back
        // Alpha values that write to the same property.
        ismaskupdate = false;
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            Alpha = Mathf.Lerp(1, 0, diff / interval);

            yield return null;
        }

        if (!IsLoadingTextShow)
        {
            // Restoring the flag here means that setting IsLoadingTextShow false before a call
            // hides the text for that one transition only.
            IsLoadingTextShow = true;
        }

        IsActive = false;
        IsBodyActive = false;
        // Colour and sprite are reset only here, at the end of the fade back.
        fadeimage.material.color = initfadercolor;

        FadeTextureInit();
    }

    /// <summary>
    /// フェードインアウトを行うコルーチンメソッド
    /// </summary>
    /// <param name="interval">フェードのかかる秒数</param>
    /// <param name="scenename">遷移するシーン名</param>
    /// <param name="ienumerator">遷移後に実行するコルーチンメソッド</param>
    IEnumerator IFade(float interval, Color color, string scenename, IEnumerator ienumerator)
    {
        fadeimage.material.color = color;
        IsActive = true;
        IsBodyActive = true;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        Alpha = 0.0f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            Alpha = Mathf.Lerp(0, 1, diff / interval);
            yield return null;
        }
        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = true;
            StartCoroutine(ILoadingText());
        }
        StartCoroutine(IUpdateMaskCutout(1.0f));
        if (!string.IsNullOrEmpty(scenename))
        {

            SceneManager.LoadScene(scenename);



        }
        // StartCoroutine runs ienumerator up to its first yield right away, while the old scene is
        // still loaded, because LoadScene takes effect on the next frame. The fade back waits
        // until ienumerator ends.
        if (ienumerator != null)
        {
            yield return StartCoroutine(ienumerator);
        }

        // There is no timed hold here: the cover starts lifting as soon as ienumerator ends.
        if (IsLoadingTextShow)
        {
            IsLoadingTextActive = false;
        }
        ismaskupdate = false;
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            Alpha = Mathf.Lerp(1, 0, diff / interval);

            yield return null;
        }

        // Same one-transition reset of IsLoadingTextShow as in the action-based transition.
        if (!IsLoadingTextShow)
        {
            IsLoadingTextShow = true;
        }

        IsActive = false;
        IsBodyActive = false;
        fadeimage.material.color = initfadercolor;

        FadeTextureInit();
    }

    /// <summary>
    /// Types loading_text one character every 0.01 s, then pauses before retyping. The active check
    /// happens only between passes, so a pass already in progress finishes on the hidden label.
    /// </summary>
    IEnumerator ILoadingText()
    {
        while (IsLoadingTextActive)
        {
            loading_label.text = string.Empty;
            for (int i = 0; i < loading_text.Length; i++)
            {
                loading_label.text += loading_text[i];
                yield return new WaitForSeconds(0.01f);
            }
            // Example: trans_interval 1 gives a random pause of 0.1 to 0.5 s.
            yield return new WaitForSeconds(trans_interval * UnityEngine.Random.Range(0.1f, 0.5f));
        }


    }

    /// <summary>
    /// Feeds the cutout shader: the Image's main texture as _MaskTex and 1 - range as _Range. It
    /// does nothing without an image or material.
    /// </summary>
    private void UpdateMaskCutout(float range)
    {
        if (fadeimage == null)
        {
            return;
        }

        if (fadeimage.material != null)
        {
            fadeimage.material.SetTexture("_MaskTex", fadeimage.mainTexture);
            fadeimage.material.SetFloat("_Range", 1 - range);
        }

    }

    /// <summary>
    /// フェードのマスクを更新し続ける
    /// </summary>
    IEnumerator IUpdateMaskCutout(float range)
    {
        // Only raises the shared flag. A loop already running keeps going, so overlapping calls
        // each loop until the flag is cleared.
        if (!ismaskupdate)
        {
            ismaskupdate = true;
        }
        while (ismaskupdate)
        {
            UpdateMaskCutout(range);
            yield return null;
        }

    }

    #endregion
}
