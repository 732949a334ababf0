/*
 * Background event object that is found by its event tag, which both GetEventTag and SearchTag
 * return. OnPress runs whatever listeners the scene set on onpress.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
	/// <summary>
	/// 背景のイベントオブジェクト（コリジョン）。
	/// タップされるとシーンで登録したメソッド（背景メソッドなど）を呼ぶ
	/// </summary>
	public class BgObjEvent : BaseObjEvent
	{
		/// <summary>イベントタグ</summary>
		[SerializeField]
		private string eventtag;

		/// <summary>押した時</summary>
		public UnityEvent onpress = new UnityEvent();

		public string GetEventTag
		{
			get { return eventtag; }
		}

		public override string SearchTag
		{
			get { return eventtag; }
		}

		public void OnPress()
		{
			onpress.Invoke();
		}
	}
}
