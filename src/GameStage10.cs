/*
 * Runs stage 10. Three pickaxe hits break the rock in the pond, after which the pond fills and the
 * empty bottle can be filled. Using the filled bottle at the door plays a ripple fade that clears
 * the stage. rocktap and effectcracks link each hit to one crack stage. The pond's alpha-tween
 * callback ends the rock sequence, and the ripple coroutine ends the door sequence; the toolbar is
 * locked at the start of each sequence and unlocked at its end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using EscapeSystem;
using EscapeSystem.ObjReferenceInterface;
using EscapeSystem.ObjReference;
/// <summary>
/// ステージ10メイン
/// </summary>
public class GameStage10 : BaseGameManager
{
    [SerializeField]
    private GameObject rockprefab;

    //  池の波紋
    [SerializeField]
    private List<MeshRenderer> ripples;

    //　オブジェクト
    private IObjEvent itemax;
    private IObjEvent itembottle;

    private IObjEvent pondrock;

    /// <summary>
    /// Counts the pickaxe hits so far. It indexes effectcracks, and reaching 3 starts
    /// IPondRockEvent.
    /// </summary>
    private int rocktap = 0;
    /// <summary>
    /// Holds one effect from ObjectPool per hit. Each ParticlePool returns itself to the pool when
    /// its particles stop.
    /// </summary>
    private List<ParticlePool> effectrocks = new List<ParticlePool>();
    private List<GameObject> effectcracks = new List<GameObject>();

    private IObjEvent pondwater;
    private TweenAlpha pondalpha;

    private IObjEvent bghole;
    private TweenAlpha bgholealpha;

    private IObjEvent crack;

    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());

        // 環境光の設定
        GetAmbienteLight.SetLightColor("暁");
        GetAmbienteLight.AddColorSaturation(-0.2f);

        itemax = GetBgObj.GetBgObjEvent("遺跡", "つるはし");
        itembottle = GetBgObj.GetBgObjEvent("空の門", "空のボトル");

        pondrock = GetUpScreen.GetUpObjEvent("池", "岩");
        crack = GetUpScreen.GetUpObjEvent("池", "ひび");
        // Each child Transform of the crack object becomes one crack stage. OnPondRock reveals the
        // stages in the order this list holds them.
        var crackstages = crack.GetTransform.GetAllChildren<Transform>(true);
        for(int i = 0; i < crackstages.Count; i++)
        {
            effectcracks.Add(crackstages[i].gameObject);
        }
        pondwater = GetUpScreen.GetUpObjEvent("池", "水");
        pondalpha = pondwater.GetObjComponent<TweenAlpha>();
        pondalpha.SetOnFinished(PondTweenFinish);

        bghole = GetBgObj.GetBgObjEvent("公園", "穴");
        bgholealpha = bghole.GetObjComponent<TweenAlpha>();

        GetUpScreen.GetUpObj("つるはし(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ10", "ピッケル");
        });

        GetUpScreen.GetUpObj("空のボトル(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ10", "瓶_通常");
        });

        GetUpScreen.GetUpObj("水入りボトル(アイテム)").AddShowEvent(() =>
        {
            TextWindowShow("ステージ10", "瓶_水");
        });

        // Replaces Pond's default text. While the rock is still active in the pond, the view shows
        // this stage's own text instead of the common one.
        GetObjReference.GetReference<Pond>().OnShow = () =>
        {
            if(pondrock.IsActive)
            {
                TextWindowShow("ステージ10", "干からびた泉");
            }
            else
            {
                TextWindowShow("共通", "公園の泉アップ(通常)");
            }
        };
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    override protected void EscapeDoorOpen(bool isfirst = true)
    {
        // Holding the filled bottle turns a door tap into the water sequence instead of an open.
        // Otherwise, an uncleared stage only shows text, and a cleared stage opens through the
        // base call.
        if(Session.GetBoolean("水入りボトル(アイテム)"))
        {
            AudioController.Play("st_05_10_19_水");
            OnSetWater();
            return;
        }

        if (!IsCleared)
        {
            TextWindowShow("ステージ10", "水のない扉");
        }
        
        if (IsCleared)
        {
            base.EscapeDoorOpen(isfirst);
        }
    }

    private void OnSetWater()
    {
        GetItem.ItemUsed("水入りボトル(アイテム)");
        EventLock(UI.ToolBarType.All, true);
        GetUpScreen.AllClose(false);
        StartCoroutine(IRippleAlphaTween());
    }

    /// <summary>
    /// Fades the ripples toward full alpha over about one second. The loop measures time with
    /// realtimeSinceStartup, so it is not affected by Time.timeScale. Each frame lerps the running
    /// colour toward colorto by diff / interval, which is at most 1; for example, at diff 0.5 the
    /// colour moves halfway from its previous value. After a further 0.5 s wait, it calls
    /// StoneInputEventEnd.
    /// </summary>
    private IEnumerator IRippleAlphaTween()
    {
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;

        float interval = 1f;

        Color color = ripples[0].material.color;
        Color colorto = color;
        colorto.a = 1f;

        while(diff <= interval)
        {
            color = Color.Lerp(color, colorto, diff / interval);
            for(int i = 0; i < ripples.Count; i++)
            {
                ripples[i].material.SetColor("_Color", color);
            }
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }

        yield return new WaitForSeconds(0.5f);
        StoneInputEventEnd();
    }

    /// <summary>
    /// 扉演出後の動作
    /// </summary>
    private void StoneInputEventEnd()
    {
        // Ends the water sequence. Marking the stage cleared lets EscapeDoorOpen reach the base
        // open, and the toolbar unlock is passed to CoroutineCommon.Wait.
        IsCleared = true;
        GetBgEffect.IsDoorFire = true;
        CoroutineCommon.Wait(() =>
        {
            EventLock(UI.ToolBarType.All, false);
        });
    }

    public void OnGetPikax()
    {
        itemax.IsActive = false;
        ItemGet("item_10_ax", "つるはし(アイテム)");
        GetUpScreen.Show("つるはし(アイテム)");
    }

    public void OnGetBottle()
    {
        itembottle.IsActive = false;
        ItemGet("item_05_bottle_01", "空のボトル(アイテム)");
        GetUpScreen.Show("空のボトル(アイテム)");
    }

    public void OnPondRock()
    {
        if (!Session.GetBoolean("つるはし(アイテム)"))
        {
            return;
        }

        // A hit counts only while the pickaxe is held. Each hit closes any open text window,
        // places a pooled effect on the rock and reveals the next crack stage.
        AudioController.Play("st_10_picax");

        if (GetUIManager.GetTextWindow.IsActive)
        {
            GetUIManager.GetTextWindow.OnClose();
        }
        var effect = ObjectPool.GetGameObject(rockprefab).GetComponent<ParticlePool>();
        effect.Init(pondrock.GetTransform);
        effectrocks.Add(effect);

        // Hits 1, 2 and 3 reveal crack stages 0, 1 and 2. On the third hit, the pickaxe is
        // consumed, the toolbar locks and IPondRockEvent starts.
        effectcracks[rocktap].SetActive(true);
        rocktap++;

        if (rocktap == 3)
        {
            GetUIManager.GetTextWindow.OnClose();
            GetItem.ItemUsed("つるはし(アイテム)");
            EventLock(UI.ToolBarType.All, true);

            StartCoroutine(IPondRockEvent());
        }
    }

    private IEnumerator IPondRockEvent()
    {
        // Waits one second after the third hit. Then the rock and the cracks are hidden, and the
        // pond and hole fades start together; the end of pondalpha calls PondTweenFinish.
        yield return new WaitForSeconds(1f);

        AudioController.Play("st_05_10_19_水");

        crack.IsActive = false;
        pondrock.IsActive = false;
        pondalpha.Play();
        bgholealpha.Play();
    }

    private void PondTweenFinish()
    {
        StartCoroutine(IPondTweenFinish());
    }

    private IEnumerator IPondTweenFinish()
    {
        // Yields on the value returned by TextWindowShow, then waits one more frame. Only after
        // that is the toolbar unlocked and the water made tappable for filling.
        yield return TextWindowShow("ステージ10", "湧き水");
        yield return null;
        EventLock(UI.ToolBarType.All, false);
        pondwater.IsColl = true;
    }

    public void OnPondWater()
    {
        // Needs the empty bottle. It is swapped for the filled bottle, which EscapeDoorOpen checks
        // for.
        if (!Session.GetBoolean("空のボトル(アイテム)"))
        {
            return;
        }

        AudioController.Play("st_05_10_19_水");
        GetItem.ItemUsed("空のボトル(アイテム)");

        ItemGet("item_05_bottle_02", "水入りボトル(アイテム)");

        GetUpScreen.Show("水入りボトル(アイテム)");
    }
}
