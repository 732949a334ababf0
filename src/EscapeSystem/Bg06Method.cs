using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 6番目の背景メソッド
	/// </summary>
	public sealed class Bg06Method : BaseBgMethod
	{
		#region メソッドリスト

		/// <summary>
		/// フクロウタッチ時の処理
		/// </summary>
		public void OnOwl()
		{
			ExecutionEvent( "フクロウ" );
		}

		/// <summary>
		/// 宝箱タッチ時の処理
		/// </summary>
		public void OnTreasureChest()
		{
			// The chest and its lid use separate tags, so each needs its own registered method.
			ExecutionEvent( "宝箱" );
		}
		/// <summary>
		/// 宝箱のふたのタッチ時の処理
		/// </summary>
		public void OnTreasureChestSwitch()
		{
			ExecutionEvent( "宝箱の蓋" );
		}

		#endregion
	}
}
