using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 4番目の背景メソッド
	/// </summary>
	public sealed class Bg04Method : BaseBgMethod
	{
		#region メソッドリスト
		/// <summary>
		/// 脱出ドアのタッチ時の処理
		/// </summary>
		public void OnEscapeDoor()
		{
			// GameInit registers this tag and the input device tag on CommonMethod, not on this
			// component.
			ExecutionEvent( "脱出ドア" );
		}
		/// <summary>
		/// 入力装置のタッチ時の処理
		/// </summary>
		public void OnStoneInput()
		{
			ExecutionEvent( "入力装置" );
		}

		#endregion
	}
}
