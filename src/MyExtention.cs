/*
 * Small extension helpers: a recursive component search over a Transform's descendants, shortcuts
 * for activation and alpha, int-to-string conversion and order-sensitive list comparison.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class MyExtention
{
    /// <summary>
    /// Every descendant's T in hierarchy order, the object itself left out.
    /// </summary>
    public static List<T> GetAllChildren<T>(this Transform parent, bool includeInactive = false) where T : Component
    {
        List<T> children = new List<T>();
        foreach (Transform child in parent)
        {
            // Skipping an inactive child also skips its whole subtree, which is inactive in the
            // hierarchy too.
            if (!includeInactive && !child.gameObject.activeInHierarchy) continue;
            T component = child.GetComponent<T>();
            if (component != null) children.Add(component);
            // Depth first: a child's own component comes before its descendants', then the next
            // sibling follows.
            children.AddRange(child.GetAllChildren<T>(includeInactive));
        }
        return children;
    }

    public static void SetActive(this Component component, bool active)
    {
        component.gameObject.SetActive(active);
    }

    /// <summary>
    /// Color is a struct, so this returns a changed copy and the caller must use the result.
    /// </summary>
    public static Color SetColor(this Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }

    public static void SetColor(this SpriteRenderer renderer, float alpha)
    {
        renderer.color = renderer.color.SetColor(alpha);
    }

    public static List<string> IntToString(this List<int> list, string format)
    {
        return list.Select(value => value.ToString(format)).ToList();
    }

    public static bool ListEqual(this List<string> a, List<string> b)
    {
        return a.SequenceEqual(b);
    }

    public static bool ListEqual(this List<int> a, List<int> b)
    {
        return a.SequenceEqual(b);
    }
}
