/*
 * Tappable object on a close-up screen, looked up by its eventtag; InputEventTrigger calls the
 * three On methods, which pass this object to handlers wired in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace EscapeSystem
{
	/// <summary>
	/// アップ画面のイベントオブジェクト。
	/// タップの押した時・離した時・ドラッグ時に、シーンで登録したメソッドへ自分を渡す
	/// </summary>
	public class UpObjEvent : BaseObjEvent
	{
		/// <summary>
		/// A concrete non-generic subclass lets the generic UnityEvent be serialized and edited in
		/// the inspector.
		/// </summary>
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

		public override string SearchTag
		{
			get { return eventtag; }
		}

		/// <summary>
		/// アニメーション再生
		/// </summary>
		public void AnimationPlay( int layer, string state )
		{
			// Without an Animator the call does nothing.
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
