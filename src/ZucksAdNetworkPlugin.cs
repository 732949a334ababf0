using System;

using UnityEngine;
using Object = UnityEngine.Object;




/// <summary>
/// ZucksAdNetworkPlugin.
/// </summary>
public class ZucksAdNetworkPlugin : MonoBehaviour
{
	public ZucksAdNetworkPlugin() { }


    /// <summary>
    /// FluctSDKSetBannerConfigurationAPI.
    /// </summary>
    /// <param name="mediaId">MediaId.</param>
    private static void FluctSDKSetBannerConfiguration(string mediaId) {
		DebugEx.AdLog("FluctSDKSetBannerConfiguration()");
    }

    /// <summary>
    /// MediaId.
    /// </summary>
    /// <param name="mediaId">Media identifier.</param>
    public static void SetMediaId(string mediaId) {
        // Static, so callers need no plugin instance. The call goes through the private banner
        // configuration method, which writes one ad log line.
        FluctSDKSetBannerConfiguration(mediaId);
    }
}
