using UnityEngine;

namespace EscapeSystem.ObjReferenceInterface
{
	/// <summary>
	/// 参照オブジェクトの基底クラス。ステージが表示時と閉じた時の処理を差し替える
	/// </summary>
	public class ReferenceEvent : MonoBehaviour
	{
		/// <summary>アップ表示時（セットされていれば標準のテキストの代わりに呼ばれる）</summary>
		public System.Action OnShow;

		/// <summary>アップを閉じた時</summary>
		public System.Action OnClose;
	}
}
