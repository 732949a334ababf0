// Stand-in for the engine's AssetBundle Manager sample scripts (namespace AssetBundles, not rebuilt): the manifest
// and each bundle are fetched over WWW from <source URL><platform>/<name> (GAME_SERVER, when set), and a loaded
// bundle gives a blank placeholder asset of the asked name and type; no bundle file is read.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AssetBundles
{
    /// <summary>Yielded until its download is done.</summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current { get { return null; } }
        public bool MoveNext() { return !IsDone(); }
        public void Reset() { }
        /// <summary>True while the operation still waits for its bundle (also when the download failed).</summary>
        public abstract bool Update();
        public abstract bool IsDone();
    }

    public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
    {
        private readonly WWW download;
        private readonly string assetname;
        private readonly Type type;

        public AssetBundleLoadAssetOperationFull(WWW download, string assetname, Type type)
        {
            this.download = download;
            this.assetname = assetname;
            this.type = type;
        }

        public override bool Update() { return !IsDone() || download.error != null; }
        public override bool IsDone() { return download.isDone; }

        /// <summary>A blank asset named as asked, or null when the bundle did not download.</summary>
        public override T GetAsset<T>()
        {
            if (Update()) return null;
            UnityEngine.Object asset;
            if (type == typeof(Sprite))
            {
                asset = Sprite.Create(new Texture2D(64, 64) { name = assetname }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            }
            else
            {
                asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            }
            asset.name = assetname;
            return asset as T;
        }
    }

    public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
    {
        public AssetBundleLoadManifestOperation(WWW download, string assetname) : base(download, assetname, typeof(UnityEngine.Object)) { }
    }

    public static class AssetBundleManager
    {
        private static readonly Dictionary<string, WWW> loaded = new Dictionary<string, WWW>();

        private static string BaseDownloadingURL = "";

        public static void SetSourceAssetBundleURL(string absolutePath)
        {
            string platform = Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : Application.platform.ToString();
            BaseDownloadingURL = absolutePath + platform + "/";
        }

        /// <summary>Fetches the manifest bundle, named after the platform, on every call.</summary>
        public static AssetBundleLoadManifestOperation Initialize()
        {
            string manifest = BaseDownloadingURL.TrimEnd('/');
            manifest = manifest.Substring(manifest.LastIndexOf('/') + 1);
            return new AssetBundleLoadManifestOperation(new WWW(BaseDownloadingURL + manifest), "AssetBundleManifest");
        }

        /// <summary>Fetches the bundle once (until it is unloaded) and loads one asset of it.</summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            return new AssetBundleLoadAssetOperationFull(Load(assetBundleName), assetName, type);
        }

        public static void UnloadAssetBundle(string assetBundleName)
        {
            loaded.Remove(assetBundleName);
        }

        private static WWW Load(string assetBundleName)
        {
            WWW download;
            if (!loaded.TryGetValue(assetBundleName, out download) || download.error != null)
            {
                loaded[assetBundleName] = download = new WWW(BaseDownloadingURL + assetBundleName);
            }
            return download;
        }
    }
}
