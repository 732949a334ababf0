/*
 * Returns a pooled particle object to ObjectPool after its ParticleSystem has played and then
 * stopped. Init reparents and places the object and arms it. Update waits until it sees the system
 * playing, then on the first stopped frame clears both flags and releases the object.
 */
using UnityEngine;

public class ParticlePool : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem self;

    private Transform cache;

    private bool isinit = false;
    private bool isplaying = false;

    public bool IsActive
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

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

    public void Init(Transform parent)
    {
        Init(parent, Vector3.zero);
    }

    public void Init(Transform parent, Vector3 pos)
    {
        if(parent != null)
        {
            Cache.parent = parent;
        }
        // When no parent is given, the current parent is kept, and pos applies relative to it.
        Cache.localPosition = pos;
        isinit = true;
    }

    public void Init(Vector3 pos)
    {
        Init(null, pos);
    }

    private void Update()
    {
        // isplaying is set only after the system is seen playing, so a system that is still
        // stopped just after Init is not released early.
        if(isinit && self.isPlaying && !isplaying)
        {
            isplaying = true;
        }

        if(isplaying && self.isStopped)
        {
            isinit = false;
            isplaying = false;
            AnimationFinish();
        }
    }

    private void AnimationFinish()
    {
        ObjectPool.ReleaseGameObject(gameObject, false);
    }
}
