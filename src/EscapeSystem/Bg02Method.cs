using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 2番目の背景メソッド
	/// </summary>
	public sealed class Bg02Method : BaseBgMethod
	{
		#region メソッドリスト

		/// <summary>
		/// 樽のタッチ時の処理
		/// </summary>
		public void OnBarrel()
		{
			// Fires only if a method was registered under this exact tag.
			ExecutionEvent( "樽" );
		}
		/// <summary>
		/// 池のタッチ時の処理
		/// </summary>
		public void OnPond()
		{
			ExecutionEvent( "池" );
		}
		#endregion
	}
}
