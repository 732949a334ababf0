using UnityEngine;
using UnityEngine.Events;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 背景のイベントオブジェクト（コリジョン）。
	/// タップされるとシーンで登録したメソッド（背景メソッドなど）を呼ぶ
	/// </summary>
	public class BgObjEvent : BaseObject, IObjEvent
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

		public string SearchTag
		{
			get { return eventtag; }
		}

		public bool IsActive
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive( value ); }
		}

		public bool IsColl
		{
			get { return GetComponent<Collider2D>() != null && GetComponent<Collider2D>().enabled; }
			set
			{
				if( GetComponent<Collider2D>() != null )
				{
					GetComponent<Collider2D>().enabled = value;
				}
			}
		}

		public bool IsRender
		{
			get { return GetComponent<Renderer>() != null && GetComponent<Renderer>().enabled; }
			set
			{
				if( GetComponent<Renderer>() != null )
				{
					GetComponent<Renderer>().enabled = value;
				}
			}
		}

		public Transform GetTransform
		{
			get { return CacheTransform; }
		}

		public T GetObjComponent<T>() where T : Component
		{
			return GetComponent<T>();
		}

		public void OnPress()
		{
			onpress.Invoke();
		}
	}
}
