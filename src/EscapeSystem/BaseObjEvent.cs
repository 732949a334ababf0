/*
 * Base for tappable event objects in the scene. Visibility, collider and renderer switches act on
 * this game object's own components, looked up again on each access. When a collider or renderer
 * is missing, the getter reads false and the setter does nothing.
 */
using UnityEngine;

using GameExtention;

namespace EscapeSystem
{
	/// <summary>
	/// 背景とアップ画面のイベントオブジェクトに共通の、表示・当たり判定・描画の切り替え
	/// </summary>
	public abstract class BaseObjEvent : BaseObject, IObjEvent
	{
		public abstract string SearchTag { get; }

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
	}
}
