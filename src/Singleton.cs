/*
 * Provides a lazily resolved per-type singleton: IN returns the cached instance, otherwise one
 * found in the scene, otherwise a new GameObject named "_" plus the type name with the component
 * added. SingletonBehavirour forwards lookup and clearing to SingletonLibrary.library.
 */
using UnityEngine;

/// <summary>
/// Unity的單例
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T mInstacne;

    public static T IN
    {
        get
        {
            if (mInstacne == null)
            {
                mInstacne = FindObjectOfType(typeof(T)) as T ;

                if (mInstacne == null)
                {
                    GameObject singleton = new GameObject("_" + typeof(T).ToString());
                    mInstacne = singleton.AddComponent<T>();
                }

                // Only in play mode, each time the cache is refilled, including for an instance
                // found in the scene; SendMessage reaches the protected method by name.
                if(Application.isPlaying && mInstacne!=null )
                {
                    mInstacne.SendMessage("InitOnCreate");
                }

            }

            return mInstacne;
        }
    }

    /// <summary>
    /// 當創建時被調用
    /// </summary>
    protected virtual void InitOnCreate()
    {

    }
}


/// <summary>
/// 單例模式
/// </summary>
public class SingletonBehavirour : MonoBehaviour
{

    public static T GetInstance<T>() where T : SingletonBehavirour
    {
        SingletonLibrary library = SingletonLibrary.library;

        return library.GetInstacne <T>() ;
    }

    public static void Clear()
    {
        SingletonLibrary library = SingletonLibrary.library;
        library.Clear();
    }
}
