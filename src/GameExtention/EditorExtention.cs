using System;
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// エディタ拡張用変数クラス
	/// </summary>
	[Serializable]
	public class EditorExtention
	{
		/// <summary>展開中かどうか</summary>
		public bool isfoldout;
		/// <summary>削除するかどうか</summary>
		public bool isdelete;
	}
}
