/*
 * Five settings, serialized into the ad setting asset. There is only an Android entry, which holds
 * an app ID and a single interstitial slot with a test flag, a slot ID and an ad format.
 */
using System;
using UnityEngine;

namespace AdSettings.Five
{
    /// <summary>
    /// Fiveの設定
    /// </summary>
    [Serializable]
    public class AdFiveSettings
    {
        [Serializable]
        public class InterInfo
        {
            [SerializeField]
            bool testmode;
            [SerializeField]
            string slotid;
            [SerializeField]
            FiveAdFormat orientation;

            public bool IsTestMode { get { return testmode; } }
            public string GetSlotID { get { return slotid; } }
            public FiveAdFormat GetDeviceOrientation { get { return orientation; } }
        }

        [Serializable]
        public class OSInfo
        {
            [SerializeField]
            string appid;
            [SerializeField]
            InterInfo inter = new InterInfo();

            public string GetAppID { get { return appid; } }
            public InterInfo GetInterInfo { get { return inter; } }
        }

        [SerializeField]
        OSInfo android = new OSInfo();

        public OSInfo GetAndroid { get { return android; } }
    }
}
