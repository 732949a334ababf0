using UnityEngine;

using GameExtention;


namespace EscapeSystem
{
	/// <summary>
	/// 7番目の背景メソッド
	/// </summary>
	public sealed class Bg07Method : BaseBgMethod
	{
		#region メソッドリスト

		/// <summary>
		/// 空家のドアのタッチ時の処理
		/// </summary>
		public void OnVacantHouseDoor()
		{
			ExecutionEvent( "空家ドア" );
		}

		/// <summary>
		/// 空家の棚タッチ時の処理
		/// </summary>
		public void OnVacantHouseShelf()
		{
			// The shelf and both lids use distinct tags. Each lid tag must be registered
			// separately, or its tap only logs.
			ExecutionEvent( "空家前の棚" );
		}
		/// <summary>
		/// 空家の棚の上のふたのタッチ時の処理
		/// </summary>
		public void OnShelfLidTop()
		{
			ExecutionEvent( "空家前の棚の上の蓋" );
		}
		/// <summary>
		/// 空家の棚の下のふたのタッチ時の処理
		/// </summary>
		public void OnShelfLidBottom()
		{
			ExecutionEvent( "空家前の棚の下の蓋" );
		}

		/// <summary>
		/// 木箱のタッチ時の処理
		/// </summary>
		public void OnWoodenBox()
		{
			// The box and its lid are also separate tags.
			ExecutionEvent( "木箱" );
		}
		/// <summary>
		/// 木箱のふたのタッチ時の処理
		/// </summary>
		public void OnWoodenBoxSwitch()
		{
			ExecutionEvent( "木箱の蓋" );
		}
		#endregion
	}
}
