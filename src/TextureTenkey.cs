/*
 * Swaps a texture on each key of a keypad that extends Tenkey. Releasing "KeyN", where N is not
 * 10, moves pushcounts[N-1] on to the next texture in fonts, wrapping to 0. It then shows that
 * texture on the renderer in keys whose name is "N". Pressing key 10 hands pushcounts to the
 * callback. OnEnable fills pushcounts with one zero per renderer, but only the first time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tenkey.
/// </summary>
public class TextureTenkey : Tenkey
{
	[SerializeField]
	private List<Texture2D> fonts = null;

	[SerializeField]
	private List<Renderer> keys = null;

	private List<int> pushcounts = new List<int>();

	private void OnEnable()
	{
		// 初めてオンになった時
		if (pushcounts.Count == 0)
		{
			for (int i = 0; i < keys.Count; i++)
			{
				pushcounts.Add(0);
			}
		}
	}
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public override void Init()
	{
	}

	/// <summary>
	/// キー押下イベント
	/// </summary>
	/// <param name="key">Key.</param>
	public override void OnTenKey(EscapeSystem.UpObjEvent key)
	{
		// オブジェクトの名前末尾の数字を取得し、代入
		int index = 0;
		int.TryParse(key.ObjName.Replace("Key", string.Empty), out index);

		AudioController.Play("Tenkey_Btn");

		key.AnimationPlay(0, "押す");
		
		// Only key 10 submits, and other presses just play the press animation. Nothing happens if
		// no callback is set.
		if (index == 10)
		{
			if (this.pushedkey_delegate != null)
			{
				this.pushedkey_delegate(pushcounts);
			}
		}
	}

	/// <summary>
	/// キー離したイベント
	/// </summary>
	/// <param name="key">Key.</param>
	public override void UpTenKey(EscapeSystem.UpObjEvent key)
	{
		// オブジェクトの名前末尾の数字を取得し、代入
		int index = 0;
		string keyid = key.ObjName.Replace("Key", string.Empty);
		int.TryParse(keyid, out index);

		// 埋め込む為にindexを-1する
		int inputindex = index - 1;

		// キーと離した時のエフェクト
		base.UpTenKey(key);

		if (index != 10)
		{
			// キーIDからレンダラーを取得
			Renderer rend = keys.Where(obj => obj.name == keyid).FirstOrDefault();

			// A missing renderer, or a name such as "Key0" that gives inputindex -1, changes
			// nothing. With three fonts, a count of 2 goes back to 0.
			if ((rend != null) && (inputindex >= 0) && (inputindex < pushcounts.Count))
			{
				// 現在のカウントがフォント数の範囲でリストを次回に備え更新
				pushcounts[inputindex] = pushcounts[inputindex] < fonts.Count - 1 ? pushcounts[inputindex] + 1 : 0;

				// レンダラーを現在カウントのテクスチャ
				rend.material.mainTexture = fonts[pushcounts[inputindex]];
			}
		}
	}
}
