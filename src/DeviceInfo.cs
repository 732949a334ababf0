using UnityEngine;

/// <summary>
/// The device's model, OS level and screen density.
/// </summary>
public static class DeviceInfo
{
    /// <summary>Density of a baseline (mdpi) Android screen.</summary>
    private const float BaseDpi = 160f;

    public static string GetAndroidType
    {
        get { return SystemInfo.deviceModel; }
    }

    /// <summary>
    /// The API level from the OS text ("... / API-26"), or 0.
    /// </summary>
    public static int GetAndroidAPILevel
    {
        get
        {
            string os = SystemInfo.operatingSystem;
            int index = os.IndexOf("API-");
            int level;
            return index >= 0 && int.TryParse(os.Substring(index + 4).Split(' ')[0], out level) ? level : 0;
        }
    }

    /// <summary>
    /// Density-independent pixels per screen pixel: turns screen coordinates into the dp the ad views take.
    /// </summary>
    public static float DpiRatio
    {
        get { return BaseDpi / Screen.dpi; }
    }

    /// <summary>
    /// Screen pixels per CSS pixel of a web view, which Android lays out at the same density.
    /// </summary>
    public static float WebDpiRatio
    {
        get { return Screen.dpi / BaseDpi; }
    }
}
