/*
 * Keeps one shared instance for each SingletonBehavirour subtype in a hidden library object that
 * is created on first access and survives scene loads. GetInstacne checks the recorded entry
 * first, then any loaded object of that type, and finally creates a new GameObject with the
 * component. It records the result in the serialized list. Clear drops the recorded references
 * without destroying the objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SingletonLibrary : MonoBehaviour
{
    private static SingletonLibrary m_library;

    [SerializeField]
    private List<SingletonData> m_singletonDatas = new List<SingletonData>();

    public static SingletonLibrary library
    {
        get
        {
            // Unity's overloaded null check treats a destroyed library as missing, so a new one is
            // created.
            if (m_library == null)
            {
                m_library = CreateSingletonLibrary();
            }
            return m_library;
        }
    }

    private static SingletonLibrary CreateSingletonLibrary()
    {
        GameObject singletonLibrary = new GameObject("_Singleton_Library");
        // HideAndDontSave keeps the library out of the hierarchy and out of saved scenes, and
        // Awake also marks it to survive scene loads.
        singletonLibrary.hideFlags = HideFlags.HideAndDontSave;
        return singletonLibrary.AddComponent<SingletonLibrary>();
    }

    private static T FindUnityObjectOfType<T>() where T : UnityEngine.Object
    {
        // FindObjectsOfTypeAll also returns inactive objects and loaded assets, so the first match
        // can be a prefab rather than a scene object.
        T[] objs = Resources.FindObjectsOfTypeAll(typeof(T)) as T[];

        int len = objs.Length;
        if (len > 0)
            return objs[0];
        return null;
    }

    private SingletonData Find(System.Type type)
    {
        return m_singletonDatas.Find(delegate(SingletonData data)
        {
            return data.type == type;
        });
    }

    private void Add(Type type, SingletonBehavirour instance)
    {
        SingletonData data = Find(type);
        // An entry that already holds a live instance keeps it, and a new instance only fills an
        // empty slot, so the first registered instance wins.
        if (data == null)
        {
            m_singletonDatas.Add(new SingletonData()
            {
                type = type,
                instance = instance,
            });
        }
        else if (data.instance == null)
        {
            data.instance = instance;
        }
    }

    public T GetInstacne<T>() where T : SingletonBehavirour
    {
        Type type = typeof(T);
        SingletonData data = Find(type);
        if (data != null)
        {
            // A destroyed instance compares equal to null here, so it is looked up again or
            // recreated instead of being returned.
            if (data.instance != null){
                return data.instance as T;
            }
            data.instance = FindUnityObjectOfType<T>();
            if(data.instance != null)
                return data.instance as T;
            // Example: a type with FullName Game.Audio gets a GameObject named "_Game.Audio".
            GameObject singleton = new GameObject("_" + type.FullName);
            T singletonComponent = singleton.AddComponent<T>();
            data.instance = singletonComponent;
            return singletonComponent;
        }
        else
        {
            T instance = FindUnityObjectOfType<T>();
            if (instance != null)
            {
                Add(type, instance);
                return instance;
            }
            GameObject singleton= new GameObject("_" + type.FullName);
            instance = singleton.AddComponent<T>();
            Add(type, instance);
            return instance;
        }
    }

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public void Clear()
    {
        for (int i = 0; i < m_singletonDatas.Count; i++)
        {
            m_singletonDatas[i].Dispose();
        }
        m_singletonDatas.Clear();
    }

    [Serializable]
    public class SingletonData
    {
        public Type type;
        public SingletonBehavirour instance;
        public void Dispose()
        {
            type = null;
            instance = null;
        }
    }

}
