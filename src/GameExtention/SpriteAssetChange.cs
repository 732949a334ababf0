/*
 * Replaces this object's sprite with one already loaded from an asset bundle, resolving the
 * serialized file name to a tag and the tag to an asset.
 */
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// アセットバンドルから読み込んだスプライトに差し替えるクラス
	/// </summary>
	public class SpriteAssetChange : MonoBehaviour
	{
		[SerializeField]	// 差し替えるスプライトのファイル名
		private string filename = "";

		/// <summary>読み込み済みのスプライトを自身のレンダラーに設定</summary>
		public void SpriteAssetLoad()
		{
			Sprite sprite = AssetBundleUtility.GetAsset(AssetBundleUtility.GetAssetBundleTag(filename)) as Sprite;
			if (sprite != null)
			{
				GetComponent<SpriteRenderer>().sprite = sprite;
			}
		}
	}
}
