/// <summary>
/// Holds compile-time constants for the app: its bundle name, display name and version strings, a
/// fixed OS name, a separate id per platform, two base URLs with relative endpoint paths, and the
/// crossfade duration.
/// </summary>
public static class Constans{

    /// <summary>
    /// 申請用バンドル名
    /// </summary>
    public const string バンドル名 = "jp.dorlero.tenku";
    /// <summary>
    /// 申請用アプリ名
    /// </summary>
    public const string アプリ名 = "天空";
    /// <summary>
    /// アプリバージョン
    /// </summary>
    public const string バンドルバージョン = "1.0.2";

    /// <summary>
    /// 管理用バージョン
    /// </summary>
    public const string バージョン = "102";

	/// <summary>
	/// OS名
	/// </summary>
	public const string OS = "android";
    public const string AppBundle = "tenku";
    public const string and_aid = "10175";
    public const string ios_aid = "20162";


    /// <summary>
    /// Both base URLs end with a slash and no path below starts with one, so joining a base and a
    /// path by plain concatenation gives exactly one separator.
    /// </summary>
    public const string baseurl = "http://www.game-portal.example/";

    public const string subbaseurl = "http://www.banner-host.example/";

    public const string ActPackageURL = "adview.php";

    public const string TwitterURL = "twitter/str.php";

    public const string LINEURL = "line/str.php";

    public const string ShareURL = "share/str.php";

    /// <summary>
    /// This pairs with LoadXML_i_URL just as and_aid pairs with ios_aid, and nothing in this class
    /// picks between them.
    /// </summary>
    public const string LoadXML_a_URL = "init_and.php";

    public const string LoadXML_i_URL = "init_ios.php";
    public const string RegistryURL = "appli_log.php";

    public const string InstallCheck = "installcheck.php";

    public const string EscapeBannerURL = "escape_webview/escape_banner.php";

    /// <summary>
    /// クロスフェードの時間
    /// </summary>
    public const float FadeInterval = 0.25f;

}
