namespace ImobileSdkAdsUnityPluginUtility
{
    using UnityEngine;
    /// <summary>
    /// ユニークな広告ビューIdを作るマネージャー
    /// </summary>
    internal static class IMobileAdViewIdManager
    {
        /// <summary>
        /// Id作成カウンター
        /// </summary>
        private static int adViewIdCounter = 100000;

        /// <summary>
        /// ユニークな広告ビューIdの作成
        /// </summary>
        /// <returns>ビューId</returns>
        internal static int CreateId()
        {
            // Returns the current value and then increments it, so ids run 100000, 100001 and so
            // on.
            return adViewIdCounter++;
        }
    }
}
