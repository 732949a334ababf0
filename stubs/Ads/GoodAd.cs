// Stand-in for the GoodAd video ad plug-in (outside code, not rebuilt): a show prints, then tells the game object
// given to Init that the video played and ended, by the message names the plug-in sends.
using UnityEngine;

public static class GoodAdPlugin
{
    private static GameObject receiver;
    public static int shownCount { get; private set; }

    public static void Init(GameObject callbackObject) { receiver = callbackObject; }

    public static void GoodAdShow()
    {
        shownCount++;
        Debug.Log("[GoodAd] video shown");
        if (receiver == null) return;
        receiver.SendMessage("PlayGoodAdMovie");
        receiver.SendMessage("EndedGoodAdMovie");
    }
}
