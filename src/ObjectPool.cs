using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of prefabs, kept for reuse once released.
/// </summary>
public static class ObjectPool
{
    private static readonly Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
    private static readonly Dictionary<GameObject, GameObject> prefabs = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// A released copy of the prefab, active again, or a new one.
    /// </summary>
    public static GameObject GetGameObject(GameObject prefab)
    {
        List<GameObject> pool;
        if (!pools.TryGetValue(prefab, out pool)) pools[prefab] = pool = new List<GameObject>();
        pool.RemoveAll(obj => obj == null);
        GameObject copy;
        if (pool.Count > 0)
        {
            copy = pool[0];
            pool.RemoveAt(0);
            copy.SetActive(true);
        }
        else
        {
            copy = Object.Instantiate(prefab, prefab.transform.parent);
            prefabs[copy] = prefab;
        }
        return copy;
    }

    /// <summary>
    /// Puts a copy back into its pool, inactive; with destroy set, it is destroyed instead.
    /// </summary>
    public static void ReleaseGameObject(GameObject obj, bool destroy)
    {
        GameObject prefab;
        if (destroy || !prefabs.TryGetValue(obj, out prefab))
        {
            prefabs.Remove(obj);
            Object.Destroy(obj);
            return;
        }
        obj.SetActive(false);
        if (!pools[prefab].Contains(obj)) pools[prefab].Add(obj);
    }
}
