/*
 * Common surface of tappable event objects on the background and close-up screens, letting callers
 * toggle visibility, hit testing and drawing independently and reach components.
 */
using UnityEngine;

namespace EscapeSystem
{
	/// <summary>
	/// タップできるイベントオブジェクト（背景とアップ画面の共通）
	/// </summary>
	public interface IObjEvent
	{
		/// <summary>表示・非表示</summary>
		bool IsActive { get; set; }

		/// <summary>タップの当たり判定（表示はそのまま）</summary>
		bool IsColl { get; set; }

		/// <summary>描画（オブジェクトと状態はそのまま）</summary>
		bool IsRender { get; set; }

		/// <summary>検索したイベントタグ</summary>
		string SearchTag { get; }

		Transform GetTransform { get; }

		T GetObjComponent<T>() where T : Component;
	}
}
