using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 1番目の背景メソッド
	/// </summary>
	public sealed class Bg01Method : BaseBgMethod
	{
		#region メソッドリスト
		/// <summary>
		/// 壁がタッチされた時
		/// </summary>
		public void OnWall()
		{
			// The tag must match a key passed to SetEvent on this component; otherwise the tap is
			// only logged.
			ExecutionEvent( "壁" );
		}
		/// <summary>
		/// 壁の表面がタッチされた時
		/// </summary>
		public void OnWallSurface()
		{
			ExecutionEvent( "壁の表面" );
		}
		#endregion
	}
}
