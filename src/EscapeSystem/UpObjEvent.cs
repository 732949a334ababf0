using UnityEngine;
using UnityEngine.Events;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面のイベントオブジェクト。
	/// タップの押した時・離した時・ドラッグ時に、シーンで登録したメソッドへ自分を渡す
	/// </summary>
	public class UpObjEvent : BaseObject, IObjEvent
	{
		[System.Serializable]
		public class TouchEvent : UnityEvent<UpObjEvent>
		{
		}

		/// <summary>イベントタグ</summary>
		public string eventtag;

		/// <summary>押した時</summary>
		public TouchEvent onpress = new TouchEvent();
		/// <summary>離した時</summary>
		public TouchEvent onrelease = new TouchEvent();
		/// <summary>押したまま動かした時</summary>
		public TouchEvent ondrag = new TouchEvent();

		/// <summary>オブジェクト名</summary>
		public string ObjName
		{
			get { return gameObject.name; }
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

		public Collider2D GetColl
		{
			get { return GetComponent<Collider2D>(); }
		}

		public bool IsColl
		{
			get { return GetColl != null && GetColl.enabled; }
			set
			{
				if( GetColl != null )
				{
					GetColl.enabled = value;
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

		/// <summary>
		/// アニメーション再生
		/// </summary>
		public void AnimationPlay( int layer, string state )
		{
			Animator anima = GetComponent<Animator>();
			if( anima != null )
			{
				anima.Play( state, layer );
			}
		}

		public void OnPress()
		{
			onpress.Invoke( this );
		}

		public void OnRelease()
		{
			onrelease.Invoke( this );
		}

		public void OnDrag()
		{
			ondrag.Invoke( this );
		}
	}
}
