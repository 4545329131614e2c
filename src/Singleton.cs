using UnityEngine;

/// <summary>
/// Keeps the first instance of T. A later duplicate destroys its own object in Awake.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected static T _instance;

    /// <summary>
    /// The instance, added to a new object when there is none.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                new GameObject(typeof(T).Name).AddComponent<T>();
            }

            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = (T)this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
