using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 5番目の背景メソッド
	/// </summary>
	public sealed class Bg05Method : BaseBgMethod
	{
		#region メソッドリスト

		/// <summary>
		/// 草タッチ時の処理
		/// </summary>
		public void OnGrass()
		{
			// Each tag fires only when it is registered on this component; otherwise it is logged.
			ExecutionEvent( "草" );
		}

		/// <summary>
		/// 地面タッチ時の処理
		/// </summary>
		public void OnGround()
		{
			ExecutionEvent( "地面" );
		}
		#endregion
	}
}
