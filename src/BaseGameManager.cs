/*
 * Singleton manager that boots the escape scene and then relays calls to its subsystems. Start
 * waits for SceneMerge to load the scenes and runs IInit, which finds each child component and
 * hands it this manager. IFadeEnd then waits for the camera fade before setting IsInit, and Update
 * pumps input only once IsInit is set. GameInit binds the stone-input and escape-door touch tags
 * on CommonMethod to this class. The door path locks the toolbar and background raycasts, plays an
 * optional escapedoor_event coroutine and then opens the door, while the other public methods
 * forward item, text-window and lock requests to the managers.
 */
using System.Collections;
using System.Linq;

using UnityEngine;
using UnityEngine.SceneManagement;

using EscapeSystem;
using GameExtention;
using UI;

/// <summary>
/// ゲーム全体を管轄するクラス
/// </summary>
public class BaseGameManager : Singleton<BaseGameManager>
{
    /// <summary>
    /// 起動が完了したかどうか
    /// </summary>
    public bool IsInit
    {
        get;
        private set;
    }
    /// <summary>
    /// メニューマネージャー取得
    /// </summary>
    public UIManager GetUIManager
    {
        get;
        private set;
    }
    /// <summary>
    /// カメラコントローラーの取得
    /// </summary>
    public CameraController GetCameraCon
    {
        get;
        private set;
    }
    /// <summary>
    /// 入力の取得
    /// </summary>
    public InputEventTrigger GetInputEvent
    {
        get;
        private set;
    }
    /// <summary>
    /// 背景オブジェクトの取得
    /// </summary>
    public BgObjManager GetBgObj
    {
        get;
        private set;
    }
    /// <summary>
    /// アップスクリーンの取得
    /// </summary>
    public UpScreenManager GetUpScreen
    {
        get;
        private set;
    }
    /// <summary>
    /// アイテムの取得
    /// </summary>
    public ItemManager GetItem
    {
        get;
        private set;
    }
    /// <summary>
    /// 操作メソッド
    /// </summary>
    public CommonMethod GetCommonMethod
    {
        get;
        private set;
    }
    /// <summary>
    /// オブジェクト参照グループ;
    /// </summary>
    protected ObjReferenceGroup GetObjReference
    {
        get;
        private set;
    }
    /// <summary>
    /// 背景エフェクト
    /// </summary>
    public BgEffectManager GetBgEffect
    {
        get;
        private set;
    }
    /// <summary>
    /// 脱出演出
    /// 脱出演出できているかどうか
    /// 演出後は常時アクティブにする
    /// </summary>
    public bool IsCleared
    {
        // Only this class or a derived one sets it; BgMovedEvent reads it to decide whether the
        // door fire effect shows.
        get;
        protected set;
    }

    /// <summary>
    /// Optional sequence a derived class can assign; IEscapeDoorOpen waits for it to finish before
    /// the door opens and skips it when null.
    /// </summary>
    protected IEnumerator escapedoor_event;

    /// <summary>
    /// Set when the app goes to the background and cleared on return, so a resume with no recorded
    /// pause shows no ad.
    /// </summary>
    public bool IsPause
    {
        get;
        private set;
    }

    public AmbienteLight GetAmbienteLight
    {
        get;
        private set;
    }
    /// <summary>
    /// 脱出ドア
    /// </summary>
    protected EscapeSystem.ObjReference.EscapeDoor GetDoor
    {
        get;
        private set;
    }
    /// <summary>
    /// 入力装置
    /// </summary>
    protected EscapeSystem.StoneInput.ObjStoneInput GetObjStoneInput
    {
        get;
        private set;
    }

    /// <summary>
    /// このプレイのフラグ (Session の静的メソッドをインスタンスからも呼べるように)
    /// </summary>
    protected Session Session
    {
        get { return null; }
    }

    void OnDestroy()
    {
        Session.AllDelete();
    }

    IEnumerator Start()
    {
        //ロード完了待ち
        yield return SceneMerge.LoadScenes();

        // IInit must finish before the fade wait, because IFadeEnd uses the camera controller and
        // UI manager that IInit fetches.
        yield return StartCoroutine( IInit() );
        //フェードが終わるまで処理を止める
        yield return StartCoroutine( IFadeEnd() );

        //バナー表示
        if( AdManager.Instance != null )
        {
            AdManager.Instance.BannerShow( "上段バナー" );
            AdManager.Instance.BannerShow( "下段バナー" );
        }
    }


    protected virtual void Update()
    {
        // Input is ignored until IFadeEnd sets IsInit, so touches during loading or the opening
        // fade do nothing.
        if( !IsInit )
        {
            return;
        }

        GetInputEvent.InputUpdate();
    }
    /// <summary>
    /// 初期化処理
    /// </summary>
    protected virtual IEnumerator IInit()
    {
        //コモンメソッドの取得
        GetCommonMethod = transform.GetComponentInChildren<CommonMethod>( true );
        // CommonMethod is set up first so that GameInit, at the end of IInit, can register touch
        // events on it.
        if ( GetCommonMethod != null )
        {
            GetCommonMethod.Init( Singleton<BaseGameManager>.Instance );
        }

        GetCameraCon = transform.GetComponentInChildren<CameraController>( true );
        if ( GetCameraCon != null )
        {
            GetCameraCon.Init();
        }

        GetBgObj = transform.GetComponentInChildren<BgObjManager>( true );
        if ( GetBgObj != null )
        {
            // The starting stage is chosen before BgObj.Init runs; Init rebuilds the group list,
            // and GetActiveBg then picks the first active group, which is the one shown here.
            GetBgObj.ActiveStage( "浮島", "空の門" );
            yield return StartCoroutine( GetBgObj.Init() );
        }

        GetBgEffect = transform.GetComponentInChildren<BgEffectManager>( true );
        yield return GetBgEffect.Init( Singleton<BaseGameManager>.Instance );

        GetAmbienteLight = transform.GetComponentInChildren<AmbienteLight>( true );

        //UIの取得
        Scene ui_scene = SceneMerge.GetScene( "UI" );

        // The UI lives in a separate scene loaded by SceneMerge; its UIManager is read from the
        // root object named "UI Root", and GetUIManager stays null if no root has that name.
        GameObject uiobj = ui_scene.GetRootGameObjects().Where( obj => obj.name == "UI Root" ).FirstOrDefault();

        if ( uiobj != null )
        {
            GetUIManager = uiobj.GetComponent<UIManager>();
        }

        if ( GetUIManager != null )
        {
            GetUIManager.Init( Singleton<BaseGameManager>.Instance );
            // Background moves reported by the toolbar reach BgMovedEvent, which drives the door
            // fire effect.
            GetUIManager.ToolBar.SetBgMoveDelegate( BgMovedEvent );
        }

        GetUpScreen = transform.GetComponentInChildren<UpScreenManager>( true );
        if ( GetUpScreen != null )
        {
            GetUpScreen.Init( Singleton<BaseGameManager>.Instance );
        }

        GetInputEvent = transform.GetComponentInChildren<InputEventTrigger>( true );
        if ( GetInputEvent != null )
        {
            GetInputEvent.Init( Singleton<BaseGameManager>.Instance );
        }

        GetItem = transform.GetComponentInChildren<ItemManager>( true );
        if ( GetItem != null )
        {
            // ItemUpEvent is passed as the pick-up callback; derived classes override it to react
            // to items.
            GetItem.Init( Singleton<BaseGameManager>.Instance, ItemUpEvent );
        }

        // Unlike the other components, this one is read from the manager's own GameObject, not
        // from its children.
        GetObjReference = transform.GetComponent<ObjReferenceGroup>();
        if ( GetObjReference != null )
        {
            GetObjReference.Init( Singleton<BaseGameManager>.Instance );
        }

        // Runs last because its event lambdas use GetUpScreen and it needs both CommonMethod and
        // ObjReferenceGroup already found.
        GameInit();
        yield return null;
    }

    /// <summary>
    /// フェードが終わるまで処理を止める（公開用
    /// </summary>
    /// <returns></returns>
    protected virtual IEnumerator IFadeEnd()
    {
        // Releases the fade lock, then waits frame by frame until CameraFade reports no active
        // fade.
        CameraFade.IsFadeLock = false;
        yield return new WaitWhile( () => CameraFade.IsActive );
        // 背景カメラのフィルターをオンに
        GetCameraCon.GetBgCamera.ImageEffectSwitch();
        GetUIManager.ToolBar.IsToolBarActive( ToolBarType.Bottom, true );
        GetUIManager.ToolBar.BottombarActiveSwitch();
        // Set last, after the bottom toolbar is shown, so Update starts passing input only when
        // the screen is ready.
        IsInit = true;

    }

    void OnApplicationPause( bool pauseStatus )
    {
        // pauseStatus true means the app went to the background; the IsPause flag makes repeated
        // pause or resume calls act once.
        if( pauseStatus )
        {
            if( !IsPause )
            {
                IsPause = true;
            }
        }
        else
        {
            if( IsPause )
            {
                IsPause = false;

                if( AdManager.Instance != null )
                {
                    // A full-screen ad is shown only when returning from a recorded pause, and
                    // only if an AdManager exists.
                    AdManager.Instance.FullScreenAdShow();
                }
            }
        }
    }

    /// <summary>
    /// 参照オブジェクトの取得
    /// </summary>
    private void GameInit()
    {
        // Without both components no events are bound and GetDoor stays null, so neither touch tag
        // reaches this class.
        if ( GetCommonMethod == null || GetObjReference == null )
        {
            return;
        }
        GetObjStoneInput = transform.GetComponentInChildren<EscapeSystem.StoneInput.ObjStoneInput>( true );
        // イベント登録
        GetCommonMethod.SetEvent( "入力装置", () =>
        {
            // GetUpScreen is read when the touch happens, not when the event is registered.
            GetUpScreen.Show( "入力装置" );
        } );
        GetDoor = GetObjReference.GetReference<EscapeSystem.ObjReference.EscapeDoor>();
        GetCommonMethod.SetEvent( "脱出ドア", () =>
        {
            EscapeDoorOpen();
        } );
    }

    /// <summary>
    /// ステージの左を読み込み(Dlegateセット用)
    /// </summary>
    public virtual void StageLeftMove( string bgtag )
    {
    }
    /// <summary>
    /// ステージの右を読み込み(Dlegateセット用)
    /// </summary>
    public virtual void StageRightMove( string bgtag )
    {
    }

    /// <summary>
    /// BG移動時のイベント
    /// </summary>
    /// <param name="bgtag"></param>
    protected virtual void BgMovedEvent( string bgtag )
    {
        // Example: once IsCleared is set, a move to a tag containing "空の門" turns the fire on and
        // any other tag turns it off; before clearing it always stays off.
        GetBgEffect.IsDoorFire = IsCleared && bgtag.Contains( "空の門" );
    }

    /// <summary>
    /// Itemが手に入った時のイベント(Dlegateセット用)
    /// </summary>
    protected virtual void ItemUpEvent( string itemuptag )
    {
    }

    public virtual void UpScreenClose()
    {
        GetUpScreen.Close();
    }

    /// <summary>
    /// アクティブを切り替える
    /// </summary>
    /// <param name="defaultobj">元のコリジョン</param>
    /// <param name="newobj">次のコリジョン</param>
    protected void ActiveChange( BgObjEvent defaultobj, BgObjEvent newobj )
    {
        defaultobj.IsActive = false;
        newobj.IsActive = true;
    }

    /// <summary>
    /// 脱出ドアを開く
    /// </summary>
    protected virtual void EscapeDoorOpen( bool isfirst = true )
    {
        // Blocks the toolbars and background touches and turns off the up-camera while the door
        // sequence runs; IsCollLock also forces BgObj.IsColl true and makes later IsColl writes do
        // nothing.
        GetUIManager.ToolBar.IsToolBarActive( ToolBarType.All, false );
        GetBgObj.IsCollLock = true;
        GetCameraCon.GetUpCamera.IsActive = false;
        StartCoroutine( IEscapeDoorOpen( isfirst ) );
    }

    private IEnumerator IEscapeDoorOpen( bool isfirst )
    {
        if ( escapedoor_event != null )
        {
            yield return StartCoroutine( escapedoor_event );
        }
        GetDoor.Open( isfirst );
    }

    public void EventLock( ToolBarType toolbar, bool islock = true )
    {
        // Upscreenが表示されてない時に処理
        if ( !GetUpScreen.IsUp )
        {
            // Background raycasts are left unchanged while an up-screen is shown; the setter is
            // also ignored while BgObj.IsCollLock is on.
            GetBgObj.IsColl = islock;//下が動作していた直前は出来ない
        }
        GetUpScreen.IsColl = islock;
        GetUIManager.GetTextWindow.IsLock = islock;
        // islock true hides the given toolbar and disables item touches; false reverses both.
        GetUIManager.ToolBar.IsToolBarActive( toolbar, !islock );
        GetItem.IsItemColl( !islock );
    }

    /// <summary>
    /// アイテムを入手
    /// </summary>
    public void ItemGet( string itemname, string upobjtag )
    {
        GetItem.ItemGet( itemname, upobjtag, true );
        // The item is registered first, then the up-screen named by upobjtag is opened.
        GetUpScreen.Show( upobjtag );
    }

    /// <summary>
    /// テキストウィンドウの呼び出し
    /// </summary>
    public Coroutine TextWindowShow( string leveltag, string calltag )
    {
        // Returns the Coroutine from OnShow so that a calling coroutine can yield until it ends.
        return GetUIManager.GetTextWindow.OnShow( leveltag, calltag );
    }
    /// <summary>
    /// テキストウィンドウの呼び出し<br></br>
    /// スキップボタン有無のセット
    /// </summary>
    /// <param name="leveltag">シーンタグ</param>
    /// <param name="calltag">呼び出す時のタグ</param>
    /// <param name="issendbutton">有無</param>
    public Coroutine TextWindowShow( string leveltag, string calltag, bool issendbutton )
    {
        return GetUIManager.GetTextWindow.OnShow( leveltag, calltag, issendbutton );
    }
    /// <summary>
    /// テキストウィンドウの呼び出し<br></br>
    /// 待ち時間のセット
    /// </summary>
    /// <param name="leveltag">シーンタグ</param>
    /// <param name="calltag">呼び出す時のタグ</param>
    /// <param name="waittime">待ち時間</param>
    public Coroutine TextWindowShow( string leveltag, string calltag, float waittime )
    {
        return GetUIManager.GetTextWindow.OnShow( leveltag, calltag, waittime );
    }
}
