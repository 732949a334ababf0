/*
 * Base for objects that touch their Transform often: the Transform is fetched once and cached, and
 * the position and parent properties go through that cache.
 */
using UnityEngine;

namespace GameExtention
{
	/// <summary>
	/// Transform をキャッシュして扱うオブジェクトの基底クラス
	/// </summary>
	public class BaseObject : MonoBehaviour
	{
		private Transform cachetransform;

		public Transform CacheTransform
		{
			get
			{
				// Filled on first access rather than in a Unity callback, so subclasses need not
				// call anything first.
				if( cachetransform == null )
				{
					cachetransform = transform;
				}
				return cachetransform;
			}
		}

		/// <summary>親（ワールド位置を保ったまま付け替える）</summary>
		public Transform Parent
		{
			get { return CacheTransform.parent; }
			set { CacheTransform.parent = value; }
		}

		/// <summary>ワールド位置</summary>
		public Vector3 Position
		{
			get { return CacheTransform.position; }
			set { CacheTransform.position = value; }
		}

		/// <summary>ローカル位置</summary>
		public Vector3 LocalPosition
		{
			get { return CacheTransform.localPosition; }
			set { CacheTransform.localPosition = value; }
		}
	}
}
