using System.Collections;
using UnityEngine;

/// <summary>
/// Home.
/// </summary>
public class Home : MonoBehaviour
{
    /// <summary>
    /// Actpackage.
    /// </summary>
    [SerializeField]
    private ActPackage actpackage = null;

    /// <summary>
    /// The escape.
    /// </summary>
    [SerializeField]
    private AdEscapeBaner escape = null;

    /// <summary>
    /// Title.
    /// </summary>
    [SerializeField]
    private GameObject title = null;

    [SerializeField]
    private GameExtention.SpriteAssetChange spriteloader = null;

    [SerializeField]
    private EscapeSystem.AmbienteLight light = null;

    [SerializeField]
    private GameObject osusume = null;

    /// <summary>
    /// bool.
    /// </summary>
    private bool istap = false;

    /// <summary>
    /// インスペクター実行.
    /// </summary>
    private IEnumerator Start()
    {
        // Arriving through Trans (the caller set the lock), that transition uncovers the screen.
        bool istrans = CameraFade.IsFadeLock;
        CameraFade.SetCameraActive(true);
        CameraFade.IsLoadingTextShow = false;
        BgEffectManager bgeffect = transform.GetComponentInChildren<BgEffectManager>(true);
        // The background effects finish initialising before anything is shown.
        yield return StartCoroutine(bgeffect.Init());

        // This result decides whether the ActPackage view appears instead of the title and
        // banners.
        bool ispackage = actpackage.EnableDisplay();
        ActTransmission.DataTransmission.SetHash();
        yield return ServerExamination.IRequestWWW();
        ActTransmission.PostData data = new ActTransmission.PostData("device_type", PublicMethod.StringBuild(DeviceInfo.GetAndroidType, ".", DeviceInfo.GetAndroidAPILevel));
        // The device type log must finish sending before the fade starts.
        yield return ActTransmission.DataTransmission.LogToServer(false, data);

        CameraFade.IsFadeLock = false;
        if (!istrans)
        {
            yield return CameraFade.Start(CameraFade.Mode.Out, 0.5f);
        }
        // The sprites in the asset bundles are loaded once, before the title and the stages use them.
        yield return GameExtention.AssetBundleUtility.AysncLoad();
        spriteloader.SpriteAssetLoad();

	    if (!ispackage)
	    {
	        title.SetActive(true);
	    }

	    CameraFade.IsLoadingTextShow = true;
	    CameraFade.IsFadeLock = false;
	    // The light and the ads or web view start only after the fade is finished.
	    yield return new WaitWhile(() => CameraFade.IsActive);

		light.LerpLight(5f);

	    if (ispackage)
	    {
	        actpackage.LoadUniWebView();
	    }
        else if(Singleton<AdManager>.Instance != null)
        {
            Singleton<AdManager>.Instance.BannerShow("上段バナー");
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
        }
	}

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnActPackageClose()
    {
        AudioController.Play("UI_Btn");

        // Closing the package view brings up the escape ad and the title that were held back.
        actpackage.Close();
        escape.Show();
        title.SetActive(true);
    }

    /// <summary>
    /// ゲームスタートボタン.
    /// </summary>
    public void GameStart()
    {
        // istap is never reset here, so only one scene change can start per Home load, and none
        // while a fade is running.
        if (CameraFade.IsActive || istap)
        {
            return;
        }

        istap = true;

        StartCoroutine(OnButton("OP"));
    }

    /// <summary>
    /// A classification selection button.
    /// </summary>
    public void StageSelect()
    {
        if (CameraFade.IsActive || istap)
        {
            return;
        }

        istap = true;

        StartCoroutine(OnButton("Select"));
    }

    /// <summary>
    /// Ons the button.
    /// </summary>
    private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
    {
        escape.Hide();

        AudioObject audio = AudioController.Play("UI_Btn");
        // Waits for the button sound to finish, or 0.2 s if nothing played, so the scene change
        // does not cut it off.
        yield return new WaitForSeconds(audio != null ? audio.clipLength : 0.2f);
        // The fade lock is set before the transition begins.
        CameraFade.IsFadeLock = true;

        yield return CameraFade.Trans(Constans.FadeInterval, scenename);
    }
}
