/*
 * Reads ad network choices from PlayerPrefs, builds ad objects for the chosen networks as children
 * of this object, and routes show and hide requests to them. Init runs from Awake unless it was
 * already called. It reads the adenable key, finds the tk2dCamera child, caches each network's
 * settings block, and then builds either only Nend banners (ads off) or every selected format
 * through AdInit. Banners, rectangles and icons sit in per-network dictionaries keyed by a tag,
 * where an empty tag addresses every entry. Full-screen networks record readiness in the
 * isinterinit bit set. The static IsExclusion flag is a one-shot lock: the first guarded
 * full-screen show that reaches it clears it and shows nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using NendUnityPlugin.AD;
using NendUnityPlugin.Common;

/// <summary>
/// Every ad object created here is parented under this transform, and the custom-layout code scans
/// the same transform for AdSpriteBase children, so layout sprites and ad objects share one parent.
/// </summary>
public class AdManager : Singleton<AdManager> {

    /// <summary>
    /// Adセッティング
    /// </summary>
    [SerializeField]
    AdSetting setting;
    /// <summary>
    /// AdSettingLoad reads each network block through this getter once. Later code uses the cached
    /// copies in nenddata, imobiledata, webviewdata, zucksdata and fiveparams, not this property.
    /// </summary>
    public AdSetting GetAdSettings
    {
        get { return setting; }
    }

    /// <summary>
    /// Bit set of full-screen networks ready to show. GoodAd, UnityAds, Zucks and Five set their
    /// bit in their own Init method. Nend sets its bit only when a load callback reports SUCCESS.
    /// Five clears its bit again when its app id or slot id is empty. The Imobile and ImobilePop
    /// bits are not touched in this class; the i-mobile show methods test their objects for null
    /// instead.
    /// </summary>
    [EnumFlags]
    protected InterFlag isinterinit = 0;

    /// <summary>
    /// Filled by NendInterstitialInit, either from the test-mode pair or from the per-OS settings.
    /// NendInterstitialShow later passes only spotID, while apiKey is used just for the initial
    /// Load.
    /// </summary>
    InterID interid;

    /// <summary>
    /// Both are set in Init. Camera2D is the first tk2dCamera found under this object, and AdCamera
    /// is the Camera on that same object. AdCamera does every world-to-screen conversion in the
    /// custom layout code, so Init requires a tk2dCamera below this object.
    /// </summary>
    public Camera AdCamera { get; private set; }
    public tk2dCamera Camera2D { get; private set; }

    /// <summary>
    /// True only when the stored adenable value equals adon. A missing key defaults to adon, so ads
    /// are on unless something has stored another value.
    /// </summary>
    public static bool IsAd { get; private set; } //広告表示するかどうか

    /// <summary>
    /// Lets Awake skip Init when Init was already called. Init does not check this flag itself, so
    /// a second direct call creates a second set of ad GameObjects, while each dictionary keeps the
    /// object it stored first for a tag.
    /// </summary>
    bool isinit = false;

    #region InterFlag
    /// <summary>
    /// One bit per network, so several can be marked ready at once. For example, Nend and GoodAd
    /// together give 1 | 8 = 9, and HasFlag tests a single bit of that value.
    /// </summary>
    [Flags]
    protected enum InterFlag
    {
        Nend = 1 << 0,
        Imobile = 1 << 1,
        ImobilePop = 1 << 2,
        GoodAd = 1 << 3,
        Zucks = 1 << 4,
        UnityAds = 1 << 5,
        Five = 1 << 6,
    }
    #endregion

    private struct InterID
    {
        public string apiKey;
        public string spotID;
    }

    #region BannerType
    /// <summary>
    /// Chosen once by BannerTypeCheck. Banner init, show and hide all branch on it, so only one
    /// banner network is active at a time.
    /// </summary>
    public AdType.AdBannerType BannerType { get; private set; }

    #endregion


    #region RectangleType
    /// <summary>
    /// Chosen once by RectangleTypeCheck and used by the rectangle init, show and hide branches in
    /// the same way as BannerType.
    /// </summary>
    public AdType.AdRectangleType RectangleType { get; private set; }

    #endregion

    /// <summary>
    /// 広告の出現ロック
    /// </summary>
    public static bool IsExclusion
    {
        // One-shot lock shared by the full-screen shows. MoreAppShow and the Five listener's click
        // and pause callbacks set it. Each show method that checks it clears it and returns, so a
        // single pending lock suppresses one show. It is static so the nested Five listener can
        // set it without a reference to this instance.
        get;
        set;
    }

    #region IconType
    /// <summary>
    /// Only Nend and WebView have code paths. An Imobile value makes AdInit, IconShow and IconHide
    /// do nothing for icons.
    /// </summary>
    public AdType.AdIconType IconType { get; private set; }

    #endregion

    #region WallType
    /// <summary>
    /// Selects what MoreAppShow opens and which wall object AdInit prepares.
    /// </summary>
    public AdType.AdWallType WallType { get; private set; }
    #endregion

    #region InterstitialType
    /// <summary>
    /// Unlike the single-choice types, this is a flag set built from a comma-separated list, so
    /// several full-screen networks can be active together and each show method tests its own bit.
    /// </summary>
    public AdType.AdInterstitialType InterstitialType { get; private set; }
    #endregion

    #region MovieType
    /// <summary>
    /// MovieShow acts only when this equals Imobile.
    /// </summary>
    public AdType.AdMovieType MovieType { get; private set; }
    #endregion

    #region GoodAdコールバック構造体
    /// <summary>
    /// GoodAdコールバック関数を設定するための構造体
    /// </summary>
    public struct GoodAdCallBack
    {
        /// <summary>
        /// 広告動画再生直後に呼ばれます。
        /// </summary>
        public Action playmovie;
        /// <summary>
        /// 広告動画再生終了直後に呼ばれます。
        /// </summary>
        public Action endedmovie;
        /// <summary>
        /// 広告の取得に失敗時に呼ばれます。
        /// </summary>
        public Action failedad;
    }

    /// <summary>
    /// GoodAdコールバック情報
    /// </summary>
    public GoodAdCallBack goodAdCallBack;
    #endregion

    #region Nend
    /// <summary>
    /// Cached in AdSettingLoad. The Nend init methods read their lists from here, and the layout
    /// code writes computed margins into the entries before the ad objects are created from them.
    /// </summary>
    private AdSettings.Nend.AdNendSettings nenddata;
    #endregion

    #region WebView
    private AdSettings.WebView.AdWebViewSettings webviewdata;
    #endregion


    #region Zucks
    private AdSettings.Zucks.AdZucksSettings zucksdata;
    /// <summary>
    /// ズックスインタースティシャルオブジェ
    /// </summary>
    Ad.Zucks.ZucksAdInterstitial zucks_inter;

    #endregion

    #region Imobile
    private AdSettings.Imobile.AdImobileSettings imobiledata;
    Ad.Imobile.ImobileAdFullScreen inter;
    Ad.Imobile.ImobileAdFullScreen textpop;
    Ad.Imobile.ImobileAdFullScreen wall;

    #endregion

    #region Five
    /// <summary>
    /// Only the Android block of these Five settings is read, both for initialization and for the
    /// slot id at show time.
    /// </summary>
    private AdSettings.Five.AdFiveSettings fiveparams;
    /// <summary>
    /// Child object handed to FiveAd.Initialize, created under this transform by FiveAdInit.
    /// </summary>
    FiveAdObject fiveinter;
    /// <summary>
    /// Taken from the Android interstitial settings and added as the only format in the
    /// FiveAdConfig.
    /// </summary>
    FiveAdFormat fiveorientation;
    #endregion

    #region Nend
    /// <summary>
    /// Keyed by each entry's call tag. When two entries share a tag, both GameObjects are still
    /// created but only the first is stored, so show and hide never reach the second.
    /// </summary>
    private Dictionary<string, NendAdBanner> nend_banners = new Dictionary<string, NendAdBanner>();
    private Dictionary<string, NendAdBanner> nend_rectangles = new Dictionary<string, NendAdBanner>();
    private Dictionary<string, NendAdIcon> nend_icons = new Dictionary<string, NendAdIcon>();
    #endregion

    #region WebView
    /// <summary>
    /// WebView dictionaries are keyed by each entry's name field, not a call tag. A duplicate name
    /// keeps only the first object, just as with the Nend dictionaries.
    /// </summary>
    private Dictionary<string, Ad.WebView.AdWebViewBanner> webview_banners = new Dictionary<string, Ad.WebView.AdWebViewBanner>();
    private Dictionary<string, Ad.WebView.AdWebViewBanner> webview_rectangles = new Dictionary<string, Ad.WebView.AdWebViewBanner>();
    private Dictionary<string, Ad.WebView.AdWebViewIcon> webview_icons = new Dictionary<string, Ad.WebView.AdWebViewIcon>();
    #endregion

    #region Zucks
    /// <summary>
    /// Zucks keeps banners and rectangles only. Its interstitial is the single zucks_inter object
    /// rather than a dictionary entry.
    /// </summary>
    private Dictionary<string, Ad.Zucks.ZucksAdRelativeBanner> zucks_banners = new Dictionary<string, Ad.Zucks.ZucksAdRelativeBanner>();
    private Dictionary<string, Ad.Zucks.ZucksAdRelativeBanner> zucks_rectangles = new Dictionary<string, Ad.Zucks.ZucksAdRelativeBanner>();

    #endregion

    #region Imobile
    /// <summary>
    /// Filled only when i-mobile is the selected banner or rectangle network. Otherwise they stay
    /// empty, and the i-mobile show and hide methods loop over nothing.
    /// </summary>
    private Dictionary<string, Ad.Imobile.ImobileAdBanner> imobile_banners = new Dictionary<string, Ad.Imobile.ImobileAdBanner>();
    private Dictionary<string, Ad.Imobile.ImobileAdBanner> imobile_rectangles = new Dictionary<string, Ad.Imobile.ImobileAdBanner>();
    #endregion
    /// <summary>
    /// Init must run before any show method, because the dictionaries, objects and readiness flags
    /// are filled only there.
    /// </summary>
    void Awake()
    {
        if (!isinit)
        {
            Init();
        }
    }
    //妙な挙動してるので無理にstringToEnumつかわずにこのfuncを入れているとご理解ください・・
    void AdSettingLoad()
    {
        // Each mode string falls back to its default when the key is missing. Strings the Check
        // methods do not recognize are mapped by their default branches.
        string bannermode = PlayerPrefs.GetString("bannermode", "nend");


        BannerTypeCheck(bannermode);

        string rectanglemode = PlayerPrefs.GetString("rectanglemode", "nend");
        RectangleTypeCheck(rectanglemode);

        // The value is split on commas with no trimming. For example, "nend, zucks" yields "
        // zucks" with a leading space, which matches no token, so only Nend is set.
        string[] interstitialmode = PlayerPrefs.GetString("interstitialmode", "nend").Split(new char[] { ',' });
        InterstitialTypeCheck(interstitialmode);

        string iconmode = PlayerPrefs.GetString("iconadmode", "nend");
        IconTypeCheck(iconmode);

        // The missing-key default here is not one of the values WallTypeCheck recognizes, so it
        // lands in that method's default branch and selects Imobile.
        string wallmode = PlayerPrefs.GetString("wallmode", "appp");

        WallTypeCheck(wallmode);
        DebugEx.AdLog("WallType->" + WallType.ToString());

        // These caches must be filled before AdInit or the ads-off Nend banner path reads them,
        // which is why Init calls AdSettingLoad first.
        nenddata = GetAdSettings.GetNendInfo;
        imobiledata = GetAdSettings.GetImobileInfo;
        webviewdata = GetAdSettings.GetWebViewInfo;
        zucksdata = GetAdSettings.GetZucksInfo;
        fiveparams = GetAdSettings.GetFiveInfo;

    }

    /// <summary>
    /// Builds each format only for the network its type selects, except for a few steps. Nend
    /// interstitial, GoodAd and UnityAds setup run whatever InterstitialType holds, while i-mobile,
    /// Zucks and Five full-screen setup need their flag. UnityAdsInit can be reached twice, here
    /// and for a UnityAds wall, but returns early the second time.
    /// </summary>
    void AdInit()
    {
        if (BannerType == AdType.AdBannerType.Nend)
        {
            NendBannerInit();
        }
        else if (BannerType == AdType.AdBannerType.WebView)
        {
            WebViewBannerInit();
        }
        else if (BannerType == AdType.AdBannerType.Imobile)
        {
            ImobileBannerInit();
        }
        else if (BannerType == AdType.AdBannerType.Zucks)
        {
            ZucksBannerInit();
        }

        if (RectangleType == AdType.AdRectangleType.Nend)
        {
            NendRectangleInit();
        }
        else if (RectangleType == AdType.AdRectangleType.WebView)
        {
            WebViewRectangleInit();
        }
        else if (RectangleType == AdType.AdRectangleType.Imobile)
        {
            ImobileRectangleInit();
        }
        else if (RectangleType == AdType.AdRectangleType.Zucks)
        {
            ZucksRectangleInit();
        }
        // Runs even when Nend is not in InterstitialType. It starts a load, and Nend becomes
        // showable only after the load callback reports SUCCESS.
        NendInterstitialInit();


        // Initialized unconditionally. GoodAd is still shown only through FullScreenAdShow, and
        // only when its InterstitialType bit is set.
        GoodAdInit();

        // The two i-mobile full-screen objects are created independently, so both exist when both
        // tokens are present.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile))
        {
            ImobileInterstitialInit();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileTextPopupInit();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Zucks))
        {
            ZucksInterstitialInit();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Five))
        {
            FiveAdInit();
        }

        UnityAdsInit();


        if (IconType == AdType.AdIconType.Nend)
        {
            NendIconInit();
        }
        else if (IconType == AdType.AdIconType.WebView)
        {
            WebViewIconInit();
        }

        // The wall object is prepared here, separately from the interstitial objects, and
        // MoreAppShow uses it later.
        if (WallType == AdType.AdWallType.Imobile)
        {
            ImobileWallInit();
        }
        else if (WallType == AdType.AdWallType.UnityAds)
        {
            UnityAdsInit();
        }
    }

    /// <summary>
    /// Exact, case-sensitive match. For example, "Zucks" or an empty string falls to the default
    /// and selects Nend.
    /// </summary>
    void BannerTypeCheck(string bannermode)
    {
        switch (bannermode)
        {
            case "nend": BannerType = AdType.AdBannerType.Nend; break;
            case "webview": BannerType = AdType.AdBannerType.WebView; break;
            case "imobile": BannerType = AdType.AdBannerType.Imobile; break;
            case "zucks": BannerType = AdType.AdBannerType.Zucks; break;
            default: BannerType = AdType.AdBannerType.Nend; break;
        }
        DebugEx.AdLog("BannerType->" + BannerType.ToString());
    }

    /// <summary>
    /// Same mapping as BannerTypeCheck, applied to the rectangle setting. Any unrecognized string
    /// selects Nend.
    /// </summary>
    void RectangleTypeCheck(string rectanglemode)
    {
        switch (rectanglemode)
        {
            case "nend": RectangleType = AdType.AdRectangleType.Nend; break;
            case "webview": RectangleType = AdType.AdRectangleType.WebView; break;
            case "imobile": RectangleType = AdType.AdRectangleType.Imobile; break;
            case "zucks": RectangleType = AdType.AdRectangleType.Zucks; break;
            default: RectangleType = AdType.AdRectangleType.Nend; break;
        }
        DebugEx.AdLog("RectangleType->" + RectangleType.ToString());
    }

    /// <summary>
    /// Starts from zero and ORs in one flag per recognized token. Duplicates are harmless and
    /// unknown tokens add nothing, so "nend,zucks,nend" gives Nend|Zucks. A list of only unknown
    /// tokens leaves zero, and no full-screen show passes its flag test.
    /// </summary>
    void InterstitialTypeCheck(string[] interstitialmode)
    {
        InterstitialType = (AdType.AdInterstitialType)0;
        for (int i = 0; i < interstitialmode.Length; i++)
        {
            if (interstitialmode[i] == "nend")
            {
                InterstitialType |= AdType.AdInterstitialType.Nend;
            }
            if (interstitialmode[i] == "goodad")
            {
                InterstitialType |= AdType.AdInterstitialType.GoodAd;
            }
            if (interstitialmode[i] == "imobile")
            {
                InterstitialType |= AdType.AdInterstitialType.Imobile;
            }
            if (interstitialmode[i] == "imobiletext")
            {
                InterstitialType |= AdType.AdInterstitialType.ImobileText;
            }
            if (interstitialmode[i] == "unityads")
            {
                InterstitialType |= AdType.AdInterstitialType.UnityAds;
            }
            if (interstitialmode[i] == "zucks")
            {
                InterstitialType |= AdType.AdInterstitialType.Zucks;
            }
            if (interstitialmode[i] == "five")
            {
                InterstitialType |= AdType.AdInterstitialType.Five;
            }
        }
        DebugEx.AdLog("InterstitialType->" + InterstitialType.ToString());
    }

    /// <summary>
    /// The fallback here is WebView, not Nend as for banners and rectangles, even though the
    /// PlayerPrefs default passed in is nend. Unlike the other checks, this one writes no log line.
    /// </summary>
    void IconTypeCheck(string iconmode)
    {
        switch (iconmode)
        {
            case "nend": IconType = AdType.AdIconType.Nend; break;
            case "webview": IconType = AdType.AdIconType.WebView; break;
            case "imobile": IconType = AdType.AdIconType.Imobile; break;
            default: IconType = AdType.AdIconType.WebView; break;
        }
    }

    /// <summary>
    /// Only two values are recognized. Everything else, including the missing-key default, selects
    /// Imobile.
    /// </summary>
    void WallTypeCheck(string wallmode)
    {
        switch (wallmode)
        {
            case "imobile": WallType = AdType.AdWallType.Imobile; break;
            case "unityads": WallType = AdType.AdWallType.UnityAds; break;
            default: WallType = AdType.AdWallType.Imobile; break;
        }
    }

    #region 基本操作
    /// <summary>
    /// バナー型広告を表示します
    /// </summary>
    public virtual void BannerShow(string tag = "")
    {
        // Forwards the tag unchanged. An empty tag shows every banner of the active network, and a
        // tag that matches no key shows nothing.
        if (BannerType == AdType.AdBannerType.Nend)
        {
            NendBannerShow(tag);
        }
        else if (BannerType == AdType.AdBannerType.WebView)
        {
            WebViewBannerShow(tag);
        }
        else if (BannerType == AdType.AdBannerType.Imobile)
        {
            ImobileBannerShow(tag);
        }
        else if (BannerType == AdType.AdBannerType.Zucks)
        {
            ZucksBannerShow(tag);
        }
    }

    /// <summary>
    /// バナー型広告を非表示にします
    /// </summary>
    public virtual void BannerHide(string tag = "")
    {
        // Hides through the same network that BannerShow used, because both read the single
        // BannerType chosen at init.
        if (BannerType == AdType.AdBannerType.Nend)
        {
            NendBannerHide(tag);
        }
        else if (BannerType == AdType.AdBannerType.WebView)
        {
            WebViewBannerHide(tag);
        }
        else if (BannerType == AdType.AdBannerType.Imobile)
        {
            ImobileBannerHide(tag);
        }
        else if (BannerType == AdType.AdBannerType.Zucks)
        {
            ZucksBannerHide(tag);
        }
    }

    /// <summary>
    /// レクタングル型広告を表示します
    /// </summary>
    public virtual void RectangleShow(string tag = "")
    {
        // Rectangles use their own dictionaries, so a tag is matched only against rectangle tags
        // or names, never banner ones.
        if (RectangleType == AdType.AdRectangleType.Nend)
        {
            NendRectangleShow(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.WebView)
        {
            WebViewRectangleShow(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.Imobile)
        {
            ImobileRectangleShow(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.Zucks)
        {
            ZucksRectangleShow(tag);
        }
    }

    /// <summary>
    /// レクタングル型広告を非表示にします
    /// </summary>
    public virtual void RectangleHide(string tag = "")
    {
        // Mirror of RectangleShow. An empty tag hides every rectangle of the active network.
        if (RectangleType == AdType.AdRectangleType.Nend)
        {
            NendRectangleHide(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.WebView)
        {
            WebViewRectangleHide(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.Imobile)
        {
            ImobileRectangleHide(tag);
        }
        else if (RectangleType == AdType.AdRectangleType.Zucks)
        {
            ZucksRectangleHide(tag);
        }
    }

    /// <summary>
    /// インタースティシャル広告を表示します
    /// </summary>
    public virtual void InterstitialShow()
    {
        // Every flagged network is tried in turn, so with Nend and Zucks both set, one call can
        // show two ads. A pending IsExclusion lock is consumed by the first show method reached,
        // which is the Nend branch when Nend is flagged.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
        {
            NendInterstitialShow();
        }
        // The two i-mobile formats exclude each other here: with both Imobile and ImobileText set,
        // neither branch runs.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile) && !InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileInterstitialShow();
        }
        if (!InterstitialType.HasFlag(AdType.AdInterstitialType.Imobile) && InterstitialType.HasFlag(AdType.AdInterstitialType.ImobileText))
        {
            ImobileTextPopupShow();
        }
        // UnityAdsShow checks readiness before the lock, so it consumes a pending lock only when
        // UnityAds is marked ready.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.UnityAds))
        {
            UnityAdsShow();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Zucks))
        {
            ZucksInterstitialShow();
        }
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Five))
        {
            FiveInterstitialShow();
        }
    }

    /// <summary>
    /// Unlike InterstitialShow, this plays GoodAd and never the i-mobile ads. The order GoodAd,
    /// UnityAds, Nend, Zucks, Five decides which network consumes a pending lock.
    /// </summary>
    public virtual void FullScreenAdShow()
    {
        // GoodAdShow tests its init bit before the lock, and GoodAdInit always sets that bit in
        // AdInit, so when GoodAd is flagged it takes any pending lock ahead of the later networks.
        if (InterstitialType.HasFlag(AdType.AdInterstitialType.GoodAd))
        {
            GoodAdShow();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.UnityAds))
        {
            UnityAdsShow();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Nend))
        {
            NendInterstitialShow();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Zucks))
        {
            ZucksInterstitialShow();
        }

        if (InterstitialType.HasFlag(AdType.AdInterstitialType.Five))
        {
            FiveInterstitialShow();
        }
    }

    /// <summary>
    /// アイコン型広告を表示します
    /// </summary>
    public virtual void IconShow(params string[] tag)
    {
        // With no tags, the empty string reaches the per-network method and shows every icon;
        // otherwise each tag is shown in turn. A null array passed explicitly fails at tag.Length.
        if (IconType == AdType.AdIconType.Nend)
        {
            if (tag.Length == 0)
            {
                NendIconShow(string.Empty);
            }

            for (int i = 0; i < tag.Length; i++)
            {
                NendIconShow(tag[i]);
            }
        }

        else if (IconType == AdType.AdIconType.WebView)
        {
            if (tag.Length == 0)
            {
                WebViewIconShow(string.Empty);
            }

            for (int i = 0; i < tag.Length; i++)
            {
                WebViewIconShow(tag[i]);
            }
        }
    }

    /// <summary>
    /// アイコン型広告を非表示にします
    /// </summary>
    public virtual void IconHide(params string[] tag)
    {
        // Mirror of IconShow. No arguments hides every icon of the active network.
        if (IconType == AdType.AdIconType.Nend)
        {
            if (tag.Length == 0)
            {
                NendIconHide(string.Empty);
            }

            for (int i = 0; i < tag.Length; i++)
            {
                NendIconHide(tag[i]);
            }
        }

        else if (IconType == AdType.AdIconType.WebView)
        {
            if (tag.Length == 0)
            {
                WebViewIconHide(string.Empty);
            }

            for (int i = 0; i < tag.Length; i++)
            {
                WebViewIconHide(tag[i]);
            }
        }
    }

    /// <summary>
    /// WALL型広告を表示します
    /// </summary>
    public virtual void MoreAppShow()
    {
        // For the Imobile wall, the lock set here is not read by ImobileWallShow, so it stays
        // pending and swallows the next guarded full-screen show after the wall.
        DebugEx.AdLog("AdManager->MoreAppShow");
        IsExclusion = true;
        if (WallType == AdType.AdWallType.Imobile)
        {
            ImobileWallShow();
        }
        else if (WallType == AdType.AdWallType.UnityAds)
        {
            UnityAdsShow();
        }
    }

    /// <summary>
    /// 動画広告を表示します
    /// </summary>
    /// <param name="endaction">広告が見終わった後に行うアクション</param>
    public virtual void MovieShow(Action endaction)
    {
        // Only Imobile has a branch, and the end action is forwarded unchanged.
        if (MovieType == AdType.AdMovieType.Imobile)
        {
            ImobileMovieShow(endaction);
        }
    }

    /// <summary>
    /// setting読み込み・初期化処理
    /// </summary>
    public void Init()
    {
        // Set before anything else so that a later Awake does not repeat the work.
        isinit = true;

        IsAd = PlayerPrefs.GetString("adenable", "adon") == "adon";
        DebugEx.AdLog("IsAd---->" + IsAd);
        // The tk2dCamera is found anywhere under this object, and AdCamera must come from the same
        // object for the layout math to match the 2D view.
        Camera2D = transform.GetComponentInChildren<tk2dCamera>();
        AdCamera = Camera2D.GetComponent<Camera>();

        // Settings are loaded even when ads are off, because the Nend banner path below reads
        // nenddata.
        AdSettingLoad();
        // With ads off, BannerType is forced to Nend and only Nend banners are built, so
        // BannerShow can still show them. No rectangles, icons or full-screen objects exist, so
        // their show methods find empty dictionaries, null objects or clear flags and show
        // nothing.
        if (!IsAd)
        {
            BannerType = AdType.AdBannerType.Nend;
            NendBannerInit();
            return;
        }
        AdInit();
    }
    #endregion

    #region Nend
    #region Nend Bannerコールバック
    /// <summary>
    /// Nend バナー広告のロードが完了したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFinishLoadBannerAd(object sender, EventArgs args)
    {
        // These banner handlers only log. NendBannerInit attaches them to each banner it creates.
        DebugEx.AdLog("バナー広告のロードが完了しました。");
    }

    /// <summary>
    /// Nend バナー広告がクリックされたときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnClickBannerAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("バナー広告がクリックされました。");
    }


    /// <summary>
    /// Nend バナー広告の受信に成功したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnReceiveBannerAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("バナー広告の受信に成功しました。");
    }

    /// <summary>
    /// Nend バナー広告の受信に失敗したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFailToReceiveBannerAd(object sender, NendAdErrorEventArgs args)
    {
        DebugEx.AdLogWarning("バナー広告の受信に失敗しました。エラーメッセージ: " + args.Message);
    }

    /// <summary>
    /// Nend 広告からアプリに復帰したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnDismissScreen(object sender, EventArgs args)
    {
        DebugEx.AdLog("バナー広告が画面上に復帰しました。");
    }
    #endregion

    #region Nend Bannerバナー
    /// <summary>
    /// Nendバナー用の初期化
    /// </summary>
    private void NendBannerInit()
    {
        // Builds one child per configured banner. Nend banners take their placement from the
        // settings entry as given, with no layout step.
        List<AdSettings.Nend.AdNendSettings.AdBannerInfo> banners = nenddata.GetBannerInfo;
        if (banners.Count > 0)
        {
            for (int i = 0; i < banners.Count; i++)
            {
                NendAdBanner banner = new GameObject().AddComponent<NendAdBanner>();
                // The d2 format pads the index to two digits: index 3 gives NendAdBanner03, and
                // index 120 gives NendAdBanner120.
                banner.name = "NendAdBanner" + i.ToString("d2");
                banner.transform.parent = transform;
                banner.transform.position = Vector3.zero;
                banner.SetSettings(banners[i]);
                banner.AdLoaded += OnFinishLoadBannerAd;
                banner.AdReceived += OnReceiveBannerAd;
                banner.AdFailedToReceive += OnFailToReceiveBannerAd;
                banner.AdClicked += OnClickBannerAd;
                banner.AdBacked += OnDismissScreen;
                // The duplicate check happens after the object is created and wired, so a repeated
                // tag leaves a live banner that no show or hide call can reach.
                if (!nend_banners.ContainsKey(banners[i].GetCallTag))
                {
                    nend_banners.Add(banners[i].GetCallTag, banner);
                }
            }
            DebugEx.AdLog("Nend------->Banner Init/" + nend_banners.Count);
        }
    }
    #endregion

    #region Nend Rectangleコールバック
    /// <summary>
    /// ネンド バナー広告のロードが完了したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFinishLoadRectangleAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("レクタングル広告のロードが完了しました。");
    }

    /// <summary>
    /// ネンド バナー広告がクリックされたときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnClickRectangleAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("レクタングル広告がクリックされました。");
    }


    /// <summary>
    /// ネンド バナー広告の受信に成功したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnReceiveRectangleAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("レクタングル広告の受信に成功しました。");
    }

    /// <summary>
    /// ネンド バナー広告の受信に失敗したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFailToReceiveRectangleAd(object sender, NendAdErrorEventArgs args)
    {
        DebugEx.AdLogWarning("レクタングル広告の受信に失敗しました。エラーメッセージ: " + args.Message);
    }

    /// <summary>
    /// ネンド 広告からアプリに復帰したときに呼ばれます
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnRectangleDismissScreen(object sender, EventArgs args)
    {
        DebugEx.AdLog("レクタングル広告が画面上に復帰しました。");
    }
    #endregion

    #region Nend Rectangleバナー
    /// <summary>
    /// Nendレクタングル用の初期化
    /// </summary>
    private void NendRectangleInit()
    {
        List<AdSettings.Nend.AdNendSettings.AdBannerInfo> banners = nenddata.GetRectanInfo;
        if (banners.Count > 0)
        {
            Transform t = transform;
            for (int i = 0; i < banners.Count; i++)
            {
                // Gravity values at or above 0x40 take the custom-layout path, and lower values
                // keep their configured margins.
                if (banners[i].GetBitGravity >= 0x40) //もし指定がカスタムだったら
                {
                    // Only direct children are scanned, in name order. Each child whose basetag
                    // matches overwrites the margins, so the last matching name in that order
                    // wins.
                    foreach (Transform tt in t.Cast<Transform>().OrderBy(child => child.name))
                    {
                        AdSpriteBase spr = tt.GetComponent<AdSpriteBase>();
                        if (spr != null)
                        {
                            List<AdSpriteBase.BaseObj> objs = spr.BaseObjList; //ベースオブジェクトのリスト
                            if (spr.basetag == banners[i].GetCallTag) //配置する場所を見つける
                            {
                                // Only 300x250 entries get computed margins. Custom entries of
                                // other sizes keep the margins they were configured with.
                                if (banners[i].GetBannerSize == AdSettings.Nend.AdNendSettings.BannerSize.SIZE_300x250) //300x250のときにしか有効ではない
                                {
                                    // The j < 1 bound limits this to the first base object in the
                                    // list.
                                    for (int j = 0; j < objs.Count && j < 1; j++)
                                    {
                                        // Each edge is projected separately as the point (x,0,0)
                                        // or (0,y,0). This gives that edge's screen coordinate
                                        // when the camera maps x and y independently, as an
                                        // orthographic 2D camera does.
                                        Bounds render = objs[j].RenderBox; //矩形
                                        int left = (int)(AdCamera.WorldToScreenPoint(Vector3.right * render.min.x)).x;
                                        // Screen y grows upward, so subtracting from Screen.height
                                        // gives the distance from the top. On a 1080x1920 screen,
                                        // a box spanning screen x 390 to 690 and y 700 to 950
                                        // gives left 390, top 970, right 390 and bottom 700. The
                                        // int casts truncate the fractions.
                                        int top = Screen.height - (int)(AdCamera.WorldToScreenPoint(Vector3.up * render.max.y)).y;
                                        int right = Screen.width - (int)(AdCamera.WorldToScreenPoint(Vector3.right * render.max.x)).x;
                                        int bottom = (int)(AdCamera.WorldToScreenPoint(Vector3.up * render.min.y)).y;
                                        // The margins are written into the settings entry itself.
                                        // NendRectangleCreate then reads the same list, so layout
                                        // must finish before creation.
                                        banners[i].GetMargin.left = left;
                                        banners[i].GetMargin.top = top;
                                        banners[i].GetMargin.right = right;
                                        banners[i].GetMargin.bottom = bottom;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Called once after every entry is laid out, and only when the rectangle list is
            // non-empty.
            NendRectangleCreate();
        }
    }

    /// <summary>
    /// Nendレクタングル生成
    /// </summary>
    private void NendRectangleCreate()
    {
        // Rereads the same list that NendRectangleInit just adjusted, so each rectangle is created
        // with its computed margins.
        List<AdSettings.Nend.AdNendSettings.AdBannerInfo> rectangles = nenddata.GetRectanInfo;
        for (int i = 0; i < rectangles.Count; i++)
        {
            NendAdBanner rectangle = new GameObject().AddComponent<NendAdBanner>();
            rectangle.name = "NendAdRectangle" + i.ToString("d2");
            rectangle.transform.parent = transform;
            rectangle.transform.position = Vector3.zero;
            rectangle.SetSettings(rectangles[i]);
            rectangle.AdLoaded += OnFinishLoadRectangleAd;
            rectangle.AdReceived += OnReceiveRectangleAd;
            rectangle.AdFailedToReceive += OnFailToReceiveRectangleAd;
            rectangle.AdClicked += OnClickRectangleAd;
            rectangle.AdBacked += OnRectangleDismissScreen;
            if (!nend_rectangles.ContainsKey(rectangles[i].GetCallTag))
            {
                nend_rectangles.Add(rectangles[i].GetCallTag, rectangle);
            }
        }
        DebugEx.AdLog("Nend------->Rectangle Init/" + nend_rectangles.Count);
    }
    #endregion

    #region Nend Interstitial
    /// <summary>
    /// Nendインター用の初期化
    /// </summary>
    private void NendInterstitialInit()
    {
        // The true argument finds the NendAdInterstitial under this object even when it is
        // inactive. Its Init runs before NendAdInterstitial.Instance is used below.
        gameObject.GetComponentInChildren<NendAdInterstitial>(true).Init();
        AdSettings.Nend.AdNendSettings.AdFullScreenInfo inter = nenddata.GetInterstitialInfo;
        // APIキーとスポットIDを設定する

        if (inter.GetTestMode == AdSettings.Nend.AdNendSettings.TestMode.ON)
        {
            // Test mode uses the fixed key pair below instead of the per-OS values from settings.
            interid.apiKey = "YOUR_NEND_TEST_API_KEY";
            interid.spotID = "YOUR_NEND_TEST_SPOT_ID";
        }
        else
        {
            interid.apiKey = inter.GetOSInfo.GetApiKey;
            // The configured spot id is stored as text through ToString, the form that Load and
            // Show take.
            interid.spotID = inter.GetOSInfo.GetSpotID.ToString();
        }
        NendAdInterstitial.Instance.Load(interid.apiKey, interid.spotID);

        DebugEx.AdLog("NendInter->apiKey->" + interid.apiKey + "/spotID->" + interid.spotID);
        // The handlers are attached to the shared Instance. Calling this method again adds them a
        // second time.
        NendAdInterstitial.Instance.AdLoaded += OnFinishLoadInterstitialAd;
        NendAdInterstitial.Instance.AdShown += OnShowInterstitialAd;
        NendAdInterstitial.Instance.AdClicked += OnClickInterstitialAd;
    }

    /// <summary>
    /// Nendインタースティシャル広告専用
    /// </summary>
    public void NendInterstitialShow()
    {

        // Unlike most other show methods, this one checks the lock before the ready flag, so it
        // consumes a pending lock even when Nend has not finished loading.
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        if (!isinterinit.HasFlag(InterFlag.Nend))
        {
            DebugEx.AdLogWarning("AdManager----->NendInter Init Err");
            return;
        }
        DebugEx.AdLog("NendInter->spotID->" + interid.spotID);
        // Shows by the spot id stored at init. The api key is needed only for Load.
        NendAdInterstitial.Instance.Show(interid.spotID);
    }

    /// <summary>
    /// ネンドインターステイシャルのロール完了
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFinishLoadInterstitialAd(object sender, NendAdInterstitialLoadEventArgs args)
    {
        // Only SUCCESS marks Nend ready. Each failure code logs a warning and leaves the flag
        // clear, and this handler starts no new load.
        switch (args.StatusCode)
        {
            case NendAdInterstitialStatusCode.SUCCESS:
                isinterinit |= InterFlag.Nend ;
                DebugEx.AdLog("インタースティシャル広告のロード完了イベントを受け取りました。");
                break;
            case NendAdInterstitialStatusCode.INVALID_RESPONSE_TYPE:
                DebugEx.AdLogWarning("不正なインタースティシャル広告タイプです。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_REQUEST:
                DebugEx.AdLogWarning("インタースティシャル広告の抽選リクエストに失敗しました。");
                break;
            case NendAdInterstitialStatusCode.FAILED_AD_DOWNLOAD:
                DebugEx.AdLogWarning("インタースティシャル広告のロードに失敗しました。");
                break;
        }
    }

    /// <summary>
    /// ネンド・インターステイシャルのクリック
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnClickInterstitialAd(object sender, NendAdInterstitialClickEventArgs args)
    {
        DebugEx.AdLog("インタースティシャル広告のクリックイベントを受け取りました。");
        NendAdInterstitialClickType clickType = args.ClickType;
    }

    /// <summary>
    /// ネンド・インターステイシャルの表示
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnShowInterstitialAd(object sender, NendAdInterstitialShowEventArgs args)
    {
        DebugEx.AdLog("インタースティシャル広告の表示イベントを受け取りました。");
        NendAdInterstitialShowResult showResult = args.ShowResult;
    }
    #endregion

    #region Nend Icon
    /// <summary>
    /// Nendアイコンの初期化
    /// </summary>
    private void NendIconInit()
    {
        // Returns before any layout when the list is empty or its first entry has no icons.
        List<AdSettings.Nend.AdNendSettings.AdIconInfo> icons = nenddata.GetIconInfo;
        if (!NendIconCheck(icons)) return;
        //3DPointで取った座標はdpiが大きすぎるので補正をする
        float dpiratio = DeviceInfo.DpiRatio;

        Transform t = transform;
        if (icons.Count > 0)
        {
            for (int i = 0; i < icons.Count; i++)
            {
                foreach (Transform tt in t.Cast<Transform>().OrderBy(child => child.name))
                {
                    AdSpriteBase spr = tt.GetComponent<AdSpriteBase>();
                    if (spr != null)
                    {
                        // Pointinit is called on every AdSpriteBase child, matched or not, before
                        // its BaseObjList is read.
                        spr.Pointinit(AdCamera);
                        List<AdSpriteBase.BaseObj> objs = spr.BaseObjList; //ベースオブジェクトのリスト
                        if (spr.basetag == icons[i].GetCallTag) //配置する場所を見つける
                        {
                            // Fills at most six slots per entry, also capped by the configured
                            // icons and the base objects found. For example, 4 icons and 8 base
                            // objects fill 4 slots.
                            for (int j = 0; j < icons[i].GetIcons.Count && j < objs.Count && j < 6; j++)
                            {
                                Bounds render = objs[j].RenderBox; //矩形
                                // Unlike the rectangle path, right and bottom are raw screen
                                // coordinates rather than distances from the far edges. Each value
                                // is truncated to int before it is scaled.
                                float left = (int)(AdCamera.WorldToScreenPoint(Vector3.right * render.min.x)).x * dpiratio;
                                float top = (Screen.height - (int)AdCamera.WorldToScreenPoint(Vector3.up * render.max.y).y) * dpiratio;
                                float right = (int)(AdCamera.WorldToScreenPoint(Vector3.right * render.max.x)).x * dpiratio;
                                float bottom = (int)AdCamera.WorldToScreenPoint(Vector3.up * render.min.y).y * dpiratio;
                                icons[i].GetIcons[j].GetMargin.left = left;
                                icons[i].GetIcons[j].GetMargin.top = top;
                                icons[i].GetIcons[j].GetMargin.right = right;
                                icons[i].GetIcons[j].GetMargin.bottom = bottom;
                                // The size is the scaled width. Edges at 100 and 300 with a ratio
                                // of 0.5 give 50 and 150, so the size is 100.
                                icons[i].GetIcons[j].SetSize = (int)(right - left);
                            }
                        }
                    }
                }
            }
            NendIconCreate();
        }
    }

    /// <summary>
    /// Nendアイコンの生成
    /// </summary>
    private void NendIconCreate()
    {
        // Creates one icon object per entry. Each slot's margins and size were filled in by
        // NendIconInit.
        List<AdSettings.Nend.AdNendSettings.AdIconInfo> icons = nenddata.GetIconInfo;
        for (int i = 0; i < icons.Count; i++)
        {
            NendAdIcon icon = new GameObject().AddComponent<NendAdIcon>();
            icon.name = "NendAdIcon" + i.ToString("d2");
            icon.transform.parent = transform;
            icon.transform.position = Vector3.zero;
            icon.SetSettings(icons[i]);
            // The dictionary insert comes before the handlers are attached. An entry with a
            // duplicate tag still gets handlers on its own object but is never shown through this
            // class.
            if (!nend_icons.ContainsKey(icons[i].GetCallTag))
            {
                nend_icons.Add(icons[i].GetCallTag, icon);
            }
            icon.AdLoaded += OnFinishLoadIconAd;
            icon.AdReceived += OnReceiveIconAd;
            icon.AdFailedToReceive += OnFailToReceiveIconAd;
            icon.AdClicked += OnClickIconAd;
        }
        DebugEx.AdLog("Nend------->Icon Init/" + nend_icons.Count);
    }

    /// <summary>
    /// アイコン広告のロードが完了したときに呼ばれます。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFinishLoadIconAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("アイコン広告のロードが完了しました。");
    }

    /// <summary>
    /// アイコン広告がクリックされたときに呼ばれます。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnClickIconAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("アイコン広告がクリックされました。");
    }

    /// <summary>
    /// アイコン広告の受信に成功したときに呼ばれます。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnReceiveIconAd(object sender, EventArgs args)
    {
        DebugEx.AdLog("アイコン広告の受信に成功しました。");
    }

    /// <summary>
    /// アイコン広告の受信に失敗したときに呼ばれます。
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    public void OnFailToReceiveIconAd(object sender, NendAdErrorEventArgs args)
    {
        DebugEx.AdLogWarning("アイコン広告の受信に失敗しました。エラーメッセージ: " + args.Message);
    }

    /// <summary>
    /// ネンドのパラメータで不足しているデータがあるかどうか
    /// </summary>
    /// <returns></returns>
    bool NendIconCheck(List<AdSettings.Nend.AdNendSettings.AdIconInfo> icons)
    {
        // Only the first entry's icon list is checked. An empty list returns false without
        // logging, while a first entry with no icons logs a warning.
        if (icons.Count == 0) return false;
        if (icons[0].GetIcons.Count == 0)
        {
            DebugEx.AdLogWarning("AdManager------->Nendアイコンのパラメータで不足しているデータがあります！");
            return false;
        }
        return true;
    }
    #endregion
    #endregion

    #region nend
    /// <summary>
    /// Nendバナー広告機能
    /// </summary>
    public void NendBannerShow(string tag = "")
    {
        // A linear scan rather than a key lookup, so one method serves both a single tag and the
        // empty-tag case that shows everything.
        foreach (var i in nend_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    /// <summary>
    /// ネンドバナー広告を見えなくします
    /// </summary>
    public void NendBannerHide(string tag = "")
    {
        // Same matching as NendBannerShow. A tag that matches no key hides nothing.
        foreach (var i in nend_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    /// <summary>
    /// Nendバナー広告機能
    /// </summary>
    public void NendRectangleShow(string tag = "")
    {
        // Walks the rectangle dictionary, which holds objects only when Nend is the selected
        // rectangle network.
        foreach (var i in nend_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    /// <summary>
    /// ネンドバナー広告を見えなくします
    /// </summary>
    public void NendRectangleHide(string tag = "")
    {
        // Mirror of NendRectangleShow.
        foreach (var i in nend_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    /// <summary>
    /// Nend・アイコン広告を表示します
    /// </summary>
    void NendIconShow(string tag = "")
    {
        // Private, so it is reached only through IconShow, which passes either each caller tag or
        // the empty string.
        foreach (var i in nend_icons)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    /// <summary>
    /// Nend・アイコン広告を非表示にします
    /// </summary>
    void NendIconHide(string tag = "")
    {
        // Mirror of NendIconShow, reached only through IconHide.
        foreach (var i in nend_icons)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }
    #endregion

    #region WebView
    private void WebViewBannerInit()
    {
        // WebView banners get no margin layout. Each entry goes to BannerInit as configured.
        if (webviewdata.GetBannerInfo.Count > 0)
        {
            for (int i = 0; i < webviewdata.GetBannerInfo.Count; i++)
            {
                AdSettings.WebView.AdWebViewSettings.BannerInfo data = webviewdata.GetBannerInfo[i];
                GameObject banner_go = new GameObject();
                banner_go.name = "WebViewAdBanner" + i.ToString("d2");
                banner_go.transform.parent = transform;
                banner_go.transform.position = Vector3.zero;
                Ad.WebView.AdWebViewBanner banner = banner_go.AddComponent<Ad.WebView.AdWebViewBanner>();
                banner.BannerInit(data);
                if (!webview_banners.ContainsKey(data.name))
                {
                    webview_banners.Add(data.name, banner);
                }
            }
            DebugEx.AdLog("WebView------->Banner Init/" + webview_banners.Count);
        }
    }

    private void WebViewRectangleInit()
    {
        if (webviewdata.GetRectangleInfo.Count > 0)
        {
            Transform t = transform;
            for (int i = 0; i < webviewdata.GetRectangleInfo.Count; i++)
            {
                AdSettings.WebView.AdWebViewSettings.BannerInfo data = webviewdata.GetRectangleInfo[i];
                int left = 0, top = 0, right = 0, bottom = 0;
                // The custom path searches every AdSpriteBase at any depth below this object,
                // including this object itself, in name order, and the last match sets the
                // margins.
                if (data.gravity == AdSettings.WebView.AdWebViewSettings.Gravity.CUSTOM)
                {
                    foreach (var tt in t.GetComponentsInChildren<AdSpriteBase>().OrderBy(child => child.name))
                    {
                        if (tt != null)
                        {
                            List<AdSpriteBase.BaseObj> objs = tt.BaseObjList; //ベースオブジェクトのリスト
                            if (tt.basetag == data.name) //配置する場所を見つける
                            {
                                for (int j = 0; j < objs.Count && j < 1; j++)
                                {
                                    Bounds render = objs[j].RenderBox; //矩形
                                    // CeilToInt rounds each edge up, unlike the truncating casts
                                    // in the Nend paths. A screen x of 389.2 gives 390 here but
                                    // 389 there.
                                    left = Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.right * render.min.x)).x);
                                    top = Screen.height - Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.up * render.max.y)).y);
                                    right = Screen.width - Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.right * render.max.x)).x);
                                    bottom = Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.up * render.min.y)).y);
                                }
                            }
                        }
                    }
                }
                else if (data.gravity == AdSettings.WebView.AdWebViewSettings.Gravity.CENTER)
                {
                    // Centers a 300 by 250 area scaled by WebDpiRatio, and Screen.width / 2 is
                    // integer division. On 1080x1920 with a ratio of 2: left = 540 - 300 = 240,
                    // top = 1920 - (960 + 250) = 710, right = 1080 - (540 + 300) = 240, bottom =
                    // 960 - 250 = 710.
                    left = Mathf.CeilToInt(Screen.width / 2 - 150f * DeviceInfo.WebDpiRatio);
                    top = Screen.height - Mathf.CeilToInt(Screen.height / 2 + 125f * DeviceInfo.WebDpiRatio);
                    right = Screen.width - Mathf.CeilToInt(Screen.width / 2 + 150f * DeviceInfo.WebDpiRatio);
                    bottom = Mathf.CeilToInt(Screen.height / 2 - 125f * DeviceInfo.WebDpiRatio);
                }
                // Any other gravity, or a custom entry with no matching sprite, reaches this call
                // with all four margins at zero and overwrites the entry's margin with zeros.
                data.margin.SetMargin(left, top, right, bottom);
            }
            WebViewRectangleCreate();
        }
    }

    private void WebViewRectangleCreate()
    {
        for (int i = 0; i < webviewdata.GetRectangleInfo.Count; i++)
        {
            AdSettings.WebView.AdWebViewSettings.BannerInfo data = webviewdata.GetRectangleInfo[i];
            GameObject rectangle_go = new GameObject();
            rectangle_go.name = "WebViewAdRectangle" + i.ToString("d2");
            rectangle_go.transform.parent = transform;
            rectangle_go.transform.position = Vector3.zero;
            Ad.WebView.AdWebViewBanner rectangle = rectangle_go.AddComponent<Ad.WebView.AdWebViewBanner>();
            // Rectangles use the same component type as banners but are set up through
            // RectangleInit.
            rectangle.RectangleInit(data);
            if (!webview_rectangles.ContainsKey(data.name))
            {
                webview_rectangles.Add(data.name, rectangle);
            }
        }
        DebugEx.AdLog("WebView------->Rectangle Init/" + webview_rectangles.Count);
    }

    /// <summary>
    /// Same tag rule as the Nend methods. An empty tag shows every WebView banner.
    /// </summary>
    public void WebViewBannerShow(string tag = "")
    {
        foreach (var i in webview_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    public void WebViewBannerHide(string tag = "")
    {
        foreach (var i in webview_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    /// <summary>
    /// An empty tag shows every WebView rectangle.
    /// </summary>
    public void WebViewRectangleShow(string tag = "")
    {
        foreach (var i in webview_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    public void WebViewRectangleHide(string tag = "")
    {
        foreach (var i in webview_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    /// <summary>
    /// Margins are computed as edge distances, like the WebView rectangle path, without the dpi
    /// scaling that Nend icons apply.
    /// </summary>
    private void WebViewIconInit()
    {
        Transform t = transform;
        if (webviewdata.GetIconInfo.Count > 0)
        {
            for (int i = 0; i < webviewdata.GetIconInfo.Count; i++)
            {
                AdSettings.WebView.AdWebViewSettings.IconInfo data = webviewdata.GetIconInfo[i];
                foreach (Transform tt in t.Cast<Transform>().OrderBy(child => child.name))
                {
                    AdSpriteBase spr = tt.GetComponent<AdSpriteBase>();
                    if (spr != null)
                    {
                        // Pointinit runs on every AdSpriteBase child before its base objects are
                        // read, as in NendIconInit.
                        spr.Pointinit(AdCamera);
                        List<AdSpriteBase.BaseObj> objs = spr.BaseObjList; //ベースオブジェクトのリスト
                        if (spr.basetag == data.name) //配置する場所を見つける
                        {
                            for (int j = 0; j < objs.Count && j < 1; j++)
                            {
                                Bounds render = objs[j].RenderBox; //矩形
                                int left = Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.right * render.min.x)).x);
                                int top = Screen.height - Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.up * render.max.y)).y);
                                int right = Screen.width - Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.right * render.max.x)).x);
                                int bottom = Mathf.CeilToInt((AdCamera.WorldToScreenPoint(Vector3.up * render.min.y)).y);
                                // Only the first base object of a matching sprite is used, and a
                                // later matching sprite overwrites these margins.
                                data.margin.SetMargin(left, top, right, bottom);
                            }
                        }
                    }
                }
            }
            WebViewIconCreate();
        }
    }

    /// <summary>
    /// WebViewBannerIconの生成
    /// </summary>
    private void WebViewIconCreate()
    {
        for (int i = 0; i < webviewdata.GetIconInfo.Count; i++)
        {
            // This local named setting hides the serialized setting field inside the loop.
            AdSettings.WebView.AdWebViewSettings.IconInfo setting = webviewdata.GetIconInfo[i];
            GameObject icon_go = new GameObject();
            icon_go.name = "WebViewAdIcon" + i.ToString("d2");
            icon_go.transform.parent = transform;
            icon_go.transform.position = Vector3.zero;
            Ad.WebView.AdWebViewIcon icon = icon_go.AddComponent<Ad.WebView.AdWebViewIcon>();
            icon.Init(setting);
            if (!webview_icons.ContainsKey(setting.name))
            {
                webview_icons.Add(setting.name, icon);
            }
        }
        DebugEx.AdLog("WebView------->Icon Init/" + webview_icons.Count);
    }

    /// <summary>
    /// WebViewBannerIconの表示
    /// </summary>
    public void WebViewIconShow(string tag = "")
    {
        // An empty tag shows every WebView icon.
        foreach (var i in webview_icons)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    /// <summary>
    /// WebViewBannerIconの非表示
    /// </summary>
    public void WebViewIconHide(string tag = "")
    {
        foreach (var i in webview_icons)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }
    #endregion

    #region GoodAd
    /// <summary>
    /// GoodAd動画の初期化
    /// </summary>
    private void GoodAdInit()
    {
        // Returns at once when already initialized. Otherwise GoodAdPlugin.Init receives this
        // GameObject, and the GoodAd bit is set without any result check.
        if (isinterinit.HasFlag(InterFlag.GoodAd))
        {
            return;
        }
        GoodAdPlugin.Init(gameObject);
        isinterinit |= InterFlag.GoodAd;
        DebugEx.AdLog("GoodAd------>Init");
    }
    /// <summary>
    /// GoodAd動画の表示
    /// </summary>
    public void GoodAdShow()
    {
        DebugEx.AdLog("GoodAd------>Show");
        // Checks readiness before the lock, so when GoodAd is not ready a pending lock is left for
        // a later network.
        if (!isinterinit.HasFlag(InterFlag.GoodAd))
        {
            DebugEx.AdLogWarning("GoodAdShow------>Not Init Err");
            return;
        }
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        GoodAdPlugin.GoodAdShow();
    }

    /// <summary>
    /// GoodAd・動画再生時に呼び出される関数
    /// </summary>
    private void PlayGoodAdMovie()
    {
        // Audio is paused before the caller's callback runs. The Instance check lets a scene
        // without AudioController still reach the callback.
        DebugEx.AdLog("GoodAd動画再生");
        if (AudioController.Instance != null)
        {
            AudioController.PauseAll();
        }
        if (goodAdCallBack.playmovie != null)
        {
            goodAdCallBack.playmovie();
        }
    }

    /// <summary>
    /// GoodAd・動画終了時に呼ばれる関数
    /// </summary>
    private void EndedGoodAdMovie()
    {
        // Mirror of PlayGoodAdMovie: audio resumes before the ended callback runs.
        DebugEx.AdLog("GoodAd動画終了");
        if (AudioController.Instance != null)
        {
            AudioController.UnpauseAll();
        }
        if (goodAdCallBack.endedmovie != null)
        {
            goodAdCallBack.endedmovie();
        }
    }

    /// <summary>
    /// GoodAd・広告が表示されなかったときに呼ばれる関数
    /// </summary>
    private void ReturnNoAd()
    {
        DebugEx.AdLog("GoodAd広告の取得に失敗しました");
        // A null failedad callback is skipped, so setting only some of the goodAdCallBack fields
        // is allowed.
        if (goodAdCallBack.failedad != null)
        {
            goodAdCallBack.failedad();
        }
    }
    #endregion

    #region Zucks Ad
    private void ZucksBannerInit()
    {
        // One object per configured banner, keyed by its name. Display size is supplied later, at
        // show time.
        List<AdSettings.Zucks.AdZucksSettings.BannerInfo> banners = zucksdata.BannerList;
        if (banners.Count > 0)
        {
            for (int i = 0; i < banners.Count; i++)
            {
                GameObject go = new GameObject();
                go.name = "ZuckAdBanner" + i.ToString("d2");
                go.transform.parent = transform;
                go.transform.position = Vector3.zero;
                Ad.Zucks.ZucksAdRelativeBanner banner = go.AddComponent<Ad.Zucks.ZucksAdRelativeBanner>();
                banner.Init(banners[i]);
                if (!zucks_banners.ContainsKey(banners[i].name))
                {
                    zucks_banners.Add(banners[i].name, banner);
                }
            }
            DebugEx.AdLog("Zucks------->Banner Init/" + zucks_banners.Count);
        }
    }

    private void ZucksRectangleInit()
    {
        List<AdSettings.Zucks.AdZucksSettings.BannerInfo> rectangles = zucksdata.RectangleList;
        if (rectangles.Count > 0)
        {
            Transform t = transform;
            for (int i = 0; i < rectangles.Count; i++)
            {
                AdSettings.Zucks.AdZucksSettings.BannerInfo data = rectangles[i];
                GameObject go = new GameObject();
                go.name = "ZucksAdRectangle" + i.ToString("d2");
                go.transform.parent = t;
                go.transform.position = Vector3.zero;
                Ad.Zucks.ZucksAdRelativeBanner rectangle = go.AddComponent<Ad.Zucks.ZucksAdRelativeBanner>();
                rectangle.Init(data);
                // Unlike the other rectangle paths, this writes no count log after creation.
                if (!zucks_rectangles.ContainsKey(data.name))
                {
                    zucks_rectangles.Add(data.name, rectangle);
                }
            }
        }
    }

    /// <summary>
    /// Creates the interstitial only once. The Zucks bit is set whenever the object exists, so
    /// repeated calls have no further effect.
    /// </summary>
    private void ZucksInterstitialInit()
    {
        if (zucks_inter == null)
        {
            zucks_inter = new GameObject().AddComponent<Ad.Zucks.ZucksAdInterstitial>();
            zucks_inter.name = "ZucksAdInterstitial";
            zucks_inter.transform.parent = transform;
            // Receives the interstitial block of the Zucks settings under the field name used
            // there.
            zucks_inter.Init(zucksdata.インターステイシャル);
        }
        if (zucks_inter != null)
        {
            isinterinit |= InterFlag.Zucks;
        }

    }

    public void ZucksBannerShow(string tag)
    {
        foreach (var i in zucks_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                // Every Zucks banner is shown with fixed 320 by 50 arguments, whatever its
                // settings say.
                i.Value.ShowRelative(320, 50);
            }
        }
    }

    public void ZucksBannerHide(string tag)
    {
        foreach (var i in zucks_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    public void ZucksRectangleShow(string tag)
    {
        foreach (var i in zucks_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                // Zucks rectangles likewise get fixed 600 by 500 arguments.
                i.Value.ShowRelative(600, 500);
            }
        }
    }

    public void ZucksRectangleHide(string tag)
    {
        foreach (var i in zucks_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    /// <summary>
    /// Readiness is checked before the lock, so with Zucks not ready a pending lock stays for the
    /// next network.
    /// </summary>
    public void ZucksInterstitialShow()
    {
        if (!isinterinit.HasFlag(InterFlag.Zucks))
        {
            return;
        }
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        zucks_inter.Show();
    }
    #endregion

    #region Imobile
    private void ImobileBannerInit()
    {
        List<AdSettings.Imobile.AdImobileSettings.AdInlineInfo> banners = imobiledata.GetBannerInfo;
        if (banners.Count > 0)
        {
            for (int i = 0; i < banners.Count; i++)
            {
                Ad.Imobile.ImobileAdBanner banner = new GameObject().AddComponent<Ad.Imobile.ImobileAdBanner>();
                banner.name = "ImobileAdBanner" + i.ToString("d2");
                banner.transform.parent = transform;
                banner.transform.position = Vector3.zero;
                // Both the whole i-mobile settings block and the single entry are passed, unlike
                // the Nend path, which passes only the entry.
                banner.SetBannerSettings(imobiledata, banners[i]);
                if (!imobile_banners.ContainsKey(banners[i].GetCallTag))
                {
                    imobile_banners.Add(banners[i].GetCallTag, banner);
                }
            }
            DebugEx.AdLog("Imobile------->Banner Init/" + imobile_banners.Count);
        }
    }


    public void ImobileBannerShow(string tag = "")
    {
        foreach (var i in imobile_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    public void ImobileBannerHide(string tag = "")
    {
        foreach (var i in imobile_banners)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    private void ImobileRectangleInit()
    {
        List<AdSettings.Imobile.AdImobileSettings.AdInlineInfo> rectangles = imobiledata.GetRectanInfo;
        if (rectangles.Count > 0)
        {
            for (int i = 0; i < rectangles.Count; i++)
            {
                Ad.Imobile.ImobileAdBanner rectangle = new GameObject().AddComponent<Ad.Imobile.ImobileAdBanner>();
                rectangle.name = "ImobileAdRectangle" + i.ToString("d2");
                rectangle.transform.parent = transform;
                rectangle.transform.position = Vector3.zero;
                // Rectangles share the banner component type and are configured through
                // SetRectanSettings.
                rectangle.SetRectanSettings(imobiledata, rectangles[i]);
                if (!imobile_rectangles.ContainsKey(rectangles[i].GetCallTag))
                {
                    imobile_rectangles.Add(rectangles[i].GetCallTag, rectangle);
                }
            }
            DebugEx.AdLog("Imobile------->Rectangle Init/" + imobile_rectangles.Count);
        }
    }

    public void ImobileRectangleShow(string tag = "")
    {
        foreach (var i in imobile_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Show();
            }
        }
    }

    public void ImobileRectangleHide(string tag = "")
    {
        foreach (var i in imobile_rectangles)
        {
            if (i.Key == tag || string.IsNullOrEmpty(tag))
            {
                i.Value.Hide();
            }
        }
    }

    public void ImobileMovieShow(Action endaction)
    {
    }

    public void ImobileInterstitialInit()
    {
        // Creates the object only once. Later calls return while inter is set.
        if (inter != null) { return; }
        inter = new GameObject().AddComponent<Ad.Imobile.ImobileAdFullScreen>();
        inter.name = "ImobileInterstitial";
        inter.transform.parent = transform;
        inter.SetSettings(Ad.Imobile.ImobileAdFullScreen.AdType.Interstitial, imobiledata);
    }

    public void ImobileInterstitialShow()
    {
        // A missing object and a pending lock take the same branch, so calling this before init
        // also clears IsExclusion.
        if (inter == null || IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        inter.Show();
    }

    public void ImobileWallInit()
    {
        // Built once, with the Wall type and the shared i-mobile settings.
        if (wall != null) { return; }
        wall = new GameObject().AddComponent<Ad.Imobile.ImobileAdFullScreen>();
        wall.name = "ImobileWal";
        wall.transform.parent = transform;
        wall.SetSettings(Ad.Imobile.ImobileAdFullScreen.AdType.Wall, imobiledata);
    }

    public void ImobileWallShow()
    {
        // Does not read IsExclusion, which is why MoreAppShow's lock survives the wall.
        if (wall == null) { return; }
        wall.Show();
    }

    public void ImobileTextPopupInit()
    {
        // Built once, with the TextPopup type and the shared i-mobile settings.
        if (textpop != null) { return; }
        textpop = new GameObject().AddComponent<Ad.Imobile.ImobileAdFullScreen>();
        textpop.name = "ImobileTextPopup";
        textpop.transform.parent = transform;
        textpop.SetSettings(Ad.Imobile.ImobileAdFullScreen.AdType.TextPopup, imobiledata);
    }

    public void ImobileTextPopupShow()
    {
        // Like ImobileInterstitialShow, a null object also clears the lock.
        if (textpop == null || IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        textpop.Show();
    }
    #endregion

    #region UnityAds Ad
    /// <summary>
    /// Makes no SDK call; it only marks UnityAds ready. Showing is done by UnityAdsUtility.
    /// </summary>
    private void UnityAdsInit()
    {
        if (isinterinit.HasFlag(InterFlag.UnityAds))
        {
            return;
        }
        isinterinit |= InterFlag.UnityAds;
    }

    public void UnityAdsShow()
    {
        if (!isinterinit.HasFlag(InterFlag.UnityAds))
        {
            return;
        }
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        // Reached only when ready and no lock is pending.
        UnityAdsUtility.UnityAdsShow();
    }

    /// <summary>
    /// UnityAdのイベントハンドラ: 広告表示に失敗した場合に呼ばれます
    /// </summary>
    /// <param name="failed"></param>
    public void SetUnityAdsEventFailed(Action failed)
    {
        // These setters pass the callbacks straight to UnityAdsUtility, which stores and invokes
        // them.
        UnityAdsUtility.SetUnityAdsEventFailed(failed);
    }
    /// <summary>
    /// UnityAdのイベントハンドラ: ユーザーが広告をスキップした場合に呼ばれます
    /// </summary>
    /// <param name="skipped"></param>
    public void SetUnityAdsEventSkipped(Action skipped)
    {
        UnityAdsUtility.SetUnityAdsEventSkipped(skipped);
    }

    /// <summary>
    /// UnityAdのイベントハンドラ: ユーザーが広告を視聴完了した場合に呼ばれます
    /// </summary>
    /// <param name="finished"></param>
    public void SetUnityAdsEventFinished(Action finished)
    {
        UnityAdsUtility.SetUnityAdsEventFinished(finished);
    }
    #endregion

    #region Five
    /// <summary>
    /// Fiveの初期化
    /// </summary>
    void FiveAdInit()
    {
        // The Five bit is set up front and cleared on the empty-app-id exit, so it stays set only
        // when the method reaches FiveAd.Initialize.
        if (isinterinit.HasFlag(InterFlag.Five))
        {
            return;
        }
        isinterinit |= InterFlag.Five;

        string appid = string.Empty;
        appid = fiveparams.GetAndroid.GetAppID;
        if (string.IsNullOrEmpty(appid))
        {
            isinterinit &= ~InterFlag.Five;
            DebugEx.AdLogWarning("Fiveの初期化失敗---->appidが入っていません！！");
            return;
        }
        FiveAdConfig config = new FiveAdConfig(appid);
        bool testmode = false;
        testmode = fiveparams.GetAndroid.GetInterInfo.IsTestMode;

        fiveorientation = fiveparams.GetAndroid.GetInterInfo.GetDeviceOrientation;

        //テストモードは切っておきます
        testmode = false;
        if (string.IsNullOrEmpty(appid) && !testmode)
        {
            isinterinit &= ~InterFlag.Five;
            DebugEx.AdLogWarning("Fiveの初期化失敗---->appidが入っていません！！");
            return;
        }
        DebugEx.AdLog("appid------>" + appid);
        // Applies the test-mode value to the config before FiveAd.Initialize reads it.
        config.isTest = testmode;
        config.formats.Add(fiveorientation); //この時点で向きを限定している
        // The listener object is created under this transform before FiveAd.Initialize receives
        // it.
        fiveinter = new GameObject("FiveInter").AddComponent<FiveAdObject>();
        fiveinter.transform.parent = transform;
        FiveAd.Initialize(config, fiveinter.gameObject);
        // Loading is enabled right after initialization so the SDK can fetch ads before the first
        // show.
        FiveAd.EnableLoading(true);
        DebugEx.AdLog("FiveAd------>Init");
    }
    #region 広告の表示
    public void FiveInterstitialShow()
    {
        // Readiness is checked before the lock, so when Five is not ready a pending lock is left
        // for a later network.
        if (!isinterinit.HasFlag(InterFlag.Five))
        {
            DebugEx.AdLogWarning("Fiveの初期化失敗！！");
            return;
        }
        if (IsExclusion)
        {
            IsExclusion = false;
            return;
        }
        string slotid = string.Empty;
        slotid = fiveparams.GetAndroid.GetInterInfo.GetSlotID;
        bool testmode = false;
        testmode = fiveparams.GetAndroid.GetInterInfo.IsTestMode;

        // An empty slot id outside test mode clears the Five bit, so later calls return at the
        // first check until FiveAdInit sets it again.
        if (string.IsNullOrEmpty(slotid) && !testmode)
        {
            isinterinit &= ~InterFlag.Five;
            DebugEx.AdLogWarning("Fiveの初期化失敗---->slotidが入っていません！！");
            return;
        }

        // Each call creates a new interstitial object with a new listener. Show is attempted only
        // if GetState reports LOADED immediately after LoadAd, and states other than LOADED and
        // ERROR do nothing on this call.
        FiveAdInterstitial inter = new FiveAdInterstitial(slotid);
        inter.SetListener(new myFiveAdListener());
        inter.LoadAd();
        if (inter.GetState() == FiveAdState.LOADED)
        {
            bool ret = inter.Show();
            if (ret)
            {
                DebugEx.AdLog("FiveInterstitial------>Show");
            }
        }
        else if (inter.GetState() == FiveAdState.ERROR)
        {
            // On ERROR, a second object with the same slot id is created and asked to load. This
            // one gets no listener.
            inter = new FiveAdInterstitial(slotid);
            inter.LoadAd();
            Debug.LogError("FiveInterstitial------>Err");
        }
    }
    #endregion
    /// <summary>
    /// Fiveコールバック
    /// </summary>
    public class myFiveAdListener : FiveAdListener
    {
        //広告の読み込みが成功したとき
        public void OnFiveAdLoad(FiveAdInterface f)
        {
        }

        //広告処理でエラーが発生したとき
        public void OnFiveAdError(FiveAdInterface f, FiveAdErrorCode errorCode)
        {
            // Each known error code only logs its message. Codes not listed fall through without
            // any output.
            switch (errorCode)
            {
                //ネットワーク接続エラー
                case FiveAdErrorCode.NETWORK_ERROR:
                    Debug.LogError("ネットワーク接続エラー");
                    break;
                //キャッシュ読み込みで、指定されたキャッシュファイルが存在しない
                case FiveAdErrorCode.NO_CACHED_AD:
                    Debug.LogError("キャッシュされた広告が存在しない");
                    break;
                //広告在庫がない
                case FiveAdErrorCode.NO_FILL:
                    Debug.LogError("表示できる広告在庫がない");
                    break;
                //アプリケーションのIDが間違っているか設定されていない
                case FiveAdErrorCode.BAD_APP_ID:
                    Debug.LogError("アプリケーションIDの指定が誤っている");
                    break;
                //ストレージアクセスエラー
                case FiveAdErrorCode.STORAGE_ERROR:
                    Debug.LogError("保存先ストレージのエラー");
                    break;
                //その他のエラー
                case FiveAdErrorCode.INTERNAL_ERROR:
                    Debug.LogError("その他のエラー");
                    break;
                //SDKを使用するのに必要なOSバージョンを満たしていない
                case FiveAdErrorCode.UNSUPPORTED_OS_VERSION:
                    Debug.LogError("対象外のOSバージョン");
                    break;
                //広告表示済みなのに、再度ロード要求しなければいけない時などの場合
                case FiveAdErrorCode.INVALID_STATE:
                    Debug.LogError("広告オブジェクトの使い方が不正");
                    break;
                //指定のSlotIDにnull及び空は指定できない
                case FiveAdErrorCode.BAD_SLOT_ID:
                    Debug.LogError("Slot ID の指定が誤っている");
                    break;
                //UnityPluginより処理制御されたケース
                case FiveAdErrorCode.SUPPRESSED:
                    Debug.LogError("設定により抑制された");
                    break;

            }
        }

        //広告ブラウザが開かれたとき => 広告ブラウザの起動でアプリをポーズしたとき
        public void OnFiveAdClick(FiveAdInterface f)
        {
            // Opening the ad browser sets the lock, so the next guarded full-screen show is
            // skipped.
            AdManager.IsExclusion = true;
        }

        //広告ブラウザが閉じられたとき
        public void OnFiveAdClose(FiveAdInterface f)
        {
        }
        //動画が再生/再開したとき(動画広告の場合のみ)
        public void OnFiveAdStart(FiveAdInterface f)
        {
        }
        //動画が一時停止されたとき（動画広告の場合のみ)
        public void OnFiveAdPause(FiveAdInterface f)
        {
            // A paused video sets the same lock as a click.
            AdManager.IsExclusion = true;
        }
        //動画が再再生(動画広告の場合のみ)
        public void OnFiveAdResume(FiveAdInterface f)
        {
        }
        //動画が最後まで再生されたとき(動画広告の場合のみ)
        public void OnFiveAdViewThrough(FiveAdInterface f)
        {
        }
        //動画広告が再生成功したとき
        public void OnFiveAdReplay(FiveAdInterface f)
        {
        }
    }
    #endregion
}
