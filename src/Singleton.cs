using UnityEngine;

/// <summary>
/// One live instance of T. Instance finds the scene's object of type T (a subclass counts) and never creates
/// one: it is null when there is none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            return instance;
        }
    }

    /// <summary>
    /// True for the instance that is kept; a second one is destroyed with its object.
    /// </summary>
    protected bool CheckInstance()
    {
        if (instance == null || instance == this)
        {
            instance = this as T;
            return true;
        }
        Destroy(gameObject);
        return false;
    }
}
