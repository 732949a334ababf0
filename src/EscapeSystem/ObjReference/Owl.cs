/*
 * Hooks the owl object into the shared event table, so a tap opens its up view and shows a text. A
 * stage can replace that text through OnShow, as GameStage15 does; otherwise a default common text
 * is shown. Init must run before OnUp, because OnUp reads manager.
 */
using UnityEngine;
using EscapeSystem.ObjReferenceInterface;
using EscapeSystem.ObjReference;

namespace EscapeSystem.ObjReference
{
	/// <summary>
	/// フクロウオブジェ参照クラスです。
	/// </summary>
	public class Owl : ReferenceEvent, IReference
	{
		BaseGameManager manager;

		/// <summary>
		/// 初期化です。フクロウオブジェ参照クラスを初期化します。
		/// </summary>
		/// <param name="_manager">マネージャベースクラス。</param>
		public void Init(BaseGameManager _manager)
		{
			manager = _manager;
			manager.GetCommonMethod.SetEvent("フクロウ", OnUp);
		}

		/// <summary>フクロウオブジェのアップ表示</summary>
		public void OnUp()
		{
			manager.GetUpScreen.Show("フクロウ");
			OnTextShow();
		}

		void OnTextShow()
		{
			if (OnShow != null)
				OnShow();
			else
				manager.TextWindowShow("共通", "街道の石像アップ(通常)");
		}
	}
}
