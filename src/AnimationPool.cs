/*
 * Holds a pooled animated object. The Init overloads place it under a parent or at a world
 * position, and ObjectPool takes the object back when its animation ends. Cache keeps the
 * transform after its first lookup.
 */
using UnityEngine;

public class AnimationPool : MonoBehaviour {

	[SerializeField]
	Animator self;

	Transform cache;
	public Transform Cache
	{
		get
		{
			if(cache == null)
			{
				cache = transform;
			}
			return cache;
		}
	}

	public bool IsActive
	{
		get
		{
			return gameObject.activeSelf;
		}
	}

	public void Init(Transform parent)
	{
		Cache.parent = parent;
		Cache.localPosition = Vector3.zero;
	}

	public void Init(Transform parent , Vector3 pos)
	{
		Cache.parent = parent;
		Cache.localPosition = pos;
	}

	public void Init(Vector3 pos)
	{
		Cache.position = pos;
	}

	/// <summary>アニメーションの終了</summary>
	public void AnimationFinish()
	{
		// Returns this object to ObjectPool. The false flag's effect is defined by ObjectPool.
		ObjectPool.ReleaseGameObject(gameObject, false);
	}
}
