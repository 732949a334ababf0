using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 3番目の背景メソッド
	/// </summary>
	public sealed class Bg03Method : BaseBgMethod
	{
		#region メソッドリスト

		/// <summary>
		/// 滑車のタッチ時の処理
		/// </summary>
		public void OnPulley()
		{
			// Each tag below is looked up verbatim in events. An unregistered one only logs.
			ExecutionEvent( "滑車" );
		}
		/// <summary>
		/// ロープのタッチ時の処理
		/// </summary>
		public void OnRope()
		{
			ExecutionEvent( "ロープ" );
		}
		/// <summary>
		/// 壁画のタッチ時の処理
		/// </summary>
		public void OnMural()
		{
			ExecutionEvent( "壁画" );
		}
		#endregion
	}
}
