/*
 * Two lamp states; default(TenkeySystemInfo) is Err, since Err is 0.
 */
namespace TenkeyBase
{
    /// <summary>
    /// テンキーの表示(ランプ)の番号
    /// </summary>
    public enum TenkeySystemInfo
    {
        Err = 0,
        Success = 1,
    }
}
