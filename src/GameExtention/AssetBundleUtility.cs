/*
 * Downloads sprite assets from remote asset bundles once per run and serves them through static
 * methods backed by a single persistent instance. AysncLoad sets the bundle URL, initializes
 * AssetBundleManager and, if that succeeds, walks the tag list in data, loading and storing each
 * sprite. GetAsset and GetAssetBundleTag only read from data, so they should be called after
 * IsLoaded becomes true. A progress bar, if assigned, is shown during loading and closed on every
 * finishing path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AssetBundles;
using UnityEngine.Networking;

using System.Xml.Serialization;

namespace GameExtention
{
	public class AssetBundleUtility : Singleton<AssetBundleUtility>
	{
		/// <summary>
		/// Static, so it is shared by every instance; it becomes true only after the whole tag loop
		/// completes, and a later IInit call then does nothing.
		/// </summary>
		private static bool _isLoaded = false;
		public static bool IsLoaded
		{
			get { return _isLoaded; }
			private set { _isLoaded = value; }
		}

		[SerializeField]	// ダウンロードプログレスバー
		private DLProgressBar dlprogressbar;

		[SerializeField]	// アセットバンドルデータ格納クラス
		private AssetBundleData data;

		private void Awake()
		{
			// Only the object that passes CheckInstance is renamed and kept across scene loads.
			if (CheckInstance())
			{
				this.gameObject.name = "AssetBundleUtility";
				DontDestroyOnLoad(this.gameObject);
			}
		}

		/////////////////////////////////////////////
		//
		// アセットバンドル読み込み開始関数
		//
		/////////////////////////////////////////////
		public static Coroutine AysncLoad()
		{
			// Returns the started Coroutine so callers can yield on it until loading ends.
			return Singleton<AssetBundleUtility>.Instance._Init();
		}

		/////////////////////////////////////////////
		//
		// アセット（audio,spriteなど）を返す関数
		//
		/////////////////////////////////////////////
		public static Object GetAsset(string assettag)
		{
			return Singleton<AssetBundleUtility>.Instance._GetAsset(assettag);
		}

		/////////////////////////////////////////////
		//
		// ファイル名からアセットバンドルのタグを返す関数
		//
		/////////////////////////////////////////////
		public static string GetAssetBundleTag(string filename)
		{
			return Singleton<AssetBundleUtility>.Instance._GetAssetBundleTag(filename);
		}
		/////////////////////////////////////////////
		//
		// アセットバンドルロード関数呼び出し
		//
		/////////////////////////////////////////////
		private Coroutine _Init()
		{
			return StartCoroutine(IInit());
		}
        private IEnumerator IInit()
		{
			// ロード済みなら終了
			if (IsLoaded)
			{
				Debug.Log("アセットバンドルの読み込みは既に終了しています。");
				yield break;
			}

			// サーバーから読み込むための前準備(サーバーにアップしたアセットバンドルが保存されているURLを設置)
			string bundleurl = PublicMethod.StringBuild("https://www.assets-host.example/", Constans.AppBundle, "/import/AssetBundles/");
			AssetBundleManager.SetSourceAssetBundleURL(bundleurl);

			// アセットバンドルマネージャを起動
			var request = AssetBundleManager.Initialize();
			yield return request;

			if (request != null)
			{
				// Loading runs only when Update returns false; otherwise the progress bar is
				// closed and IsLoaded stays false.
				if (!request.Update())
				{
					// ロード開始
					yield return StartCoroutine(ILoadAsset());
				}
				else
				{
					// 終了処理
					if (dlprogressbar != null)
						yield return dlprogressbar.ProgressEnd();
				}
			}

			yield return null;
		}

		/////////////////////////////////////////////
		//
		// ファイル名からアセットバンドルのタグを返す関数
		//
		/////////////////////////////////////////////
		private string _GetAssetBundleTag(string filename)
		{
			return data.GetAssetBundleTag(filename);
		}

		/////////////////////////////////////////////
		//
		// アセット（audio,spriteなど）を返す関数
		//
		/////////////////////////////////////////////
		private Object _GetAsset(string assettag)
		{
			return data.GetAsset(assettag);
		}

		private IEnumerator ILoadAsset()
		{
			if (dlprogressbar != null)
				dlprogressbar.IsActive = true;

			// abtags and asset_filenames are read as parallel lists by the same index, so
			// asset_filenames needs at least maxcount entries.
			int maxcount = data.abtags.Count;
			for (int i = 0; i < maxcount; i++)
			{
				// Tags without "sprite" are skipped but still count toward maxcount.
				if (data.abtags[i].Contains("sprite"))
				{ 
						var request = AssetBundleManager.LoadAssetAsync(data.abtags[i], data.asset_filenames[i], typeof(Sprite));
						// ロード失敗時の処理
						if (request == null)
						{
						    Debug.LogError("アセットバンドルタグ[" + data.abtags[i] + "]/ファイル名[" + data.asset_filenames[i] + "]が読み込めませんでした！");

						    // 終了処理
						    if (dlprogressbar != null)
								yield return dlprogressbar.ProgressEnd();

						    // Leaves IsLoaded false, so calling AysncLoad again retries from the
						    // first tag.
						    yield break;
						}
						yield return StartCoroutine(request);

						// データ取得
						var sprite = request.GetAsset<Sprite>();
						if (sprite != null)
						{
							Debug.Log(i + "番目：" + data.asset_filenames[i] + "の保存成功");
							data.AddData(data.abtags[i], sprite);
						}
						yield return null;

						// The bundle is unloaded even when no sprite was returned.
						AssetBundleManager.UnloadAssetBundle(data.abtags[i]);

						// Passes the index, not a finished count: with maxcount 10, the last
						// update sends 9 and 10.
						if (dlprogressbar != null)
							dlprogressbar.ProgressUpdate(i,maxcount);
				}
			}

			IsLoaded = true;
			if (dlprogressbar != null)
				yield return dlprogressbar.ProgressEnd();
		}
	}
}
