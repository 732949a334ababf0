/*
 * Holds an integer width and height that the constructor sets together.
 */
namespace ImobileSdkAdsUnityPluginUtility
{
    using UnityEngine;

    internal struct CGSize
    {
        public int width;
        public int height;

        public CGSize(int w, int h)
        {
            width = w;
            height = h;
        }
    }
}
