using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 8番目の背景メソッド
	/// </summary>
	public sealed class Bg08Method : BaseBgMethod
	{
		#region メソッドリスト
		/// <summary>
		/// 空家の棚タッチ時の処理
		/// </summary>
		public void OnShelf()
		{
			// These tags differ from the similar shelf tags in Bg07Method, so registering one does
			// not cover the other.
			ExecutionEvent( "空家の棚" );
		}

		/// <summary>
		/// 空家の机タッチ時の処理
		/// </summary>
		public void OnTable()
		{
			ExecutionEvent( "空家の机" );
		}

		/// <summary>
		/// 空家の倉庫のタッチ時の処理
		/// </summary>
		public void OnWarehouse()
		{
			ExecutionEvent( "空家の倉庫" );
		}

		/// <summary>
		/// 空家の倉庫ドアのタッチ時の処理
		/// </summary>
		public void OnWarehouseDoor()
		{
			ExecutionEvent( "空家の倉庫ドア" );
		}

		/// <summary>
		/// 空家前にもどるのタッチ時の処理
		/// </summary>
		public void OnBack()
		{
			// Going back is just another event. The move itself must be registered under this tag.
			ExecutionEvent( "空家前に戻る" );
		}
		#endregion
	}
}
