// Stand-in for the audio toolkit's SingletonMonoBehaviour<T>: a MonoBehaviour with one scene-wide instance.
using UnityEngine;

/// <summary>
/// Gives the one instance of T: the one that woke up, else the one found in the scene, else a new one
/// on its own GameObject.
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T s_instance;

    /// <summary>
    /// The scene's instance of T.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = (T)Object.FindObjectOfType(typeof(T));
                if (s_instance == null)
                {
                    s_instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return s_instance;
        }
    }

    protected virtual void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this as T;
        }
    }

    protected virtual void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
