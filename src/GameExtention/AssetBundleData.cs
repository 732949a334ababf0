/*
 * Parallel lists of asset tags and file names, plus a runtime map from tag to loaded asset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// アセットバンドルデータ格納クラス
/// </summary>
public class AssetBundleData : ScriptableObject
{
	/// <summary>アセットバンドルタグ</summary>
	public List<string> abtags = new List<string>();

	/// <summary>読み込むファイル名(abtagsと同じ番号で対応)</summary>
	public List<string> asset_filenames = new List<string>();

	/// <summary>タグごとの読み込み済みアセット</summary>
	private Dictionary<string, Object> assets = new Dictionary<string, Object>();

	/// <summary>読み込んだスプライトを格納</summary>
	public void AddData(string tag, Sprite sprite)
	{
		assets[tag] = sprite;
	}

	/// <summary>タグのアセットを返す(未読み込みならnull)</summary>
	public Object GetAsset(string tag)
	{
		Object asset = null;
		if (tag != null)
		{
			// Null tags are skipped because a Dictionary lookup with a null key throws.
			assets.TryGetValue(tag, out asset);
		}
		return asset;
	}

	/// <summary>ファイル名からタグを返す(無ければnull)</summary>
	public string GetAssetBundleTag(string filename)
	{
		int index = asset_filenames.IndexOf(filename);
		// For example, filenames [a, b] with tags [x, y]: "b" is index 1, giving "y"; an unknown
		// name gives -1 and so null.
		return index < 0 ? null : abtags[index];
	}
}
