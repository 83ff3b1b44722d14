/*
 * Keeps a registry of named object pools behind the PoolKit singleton; static helpers reach it
 * through IN, look pools up by key, and create resource pools on demand, with ResPool as the usual
 * get-or-create entry point. Clear disposes every registered pool before emptying the registry.
 * ObjectReference is a separate lazily located scene component that holds a single string.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class ObjectReference : MonoBehaviour
{
    /// <summary>
    /// Cached instance; Unity's overloaded null check also treats a destroyed component as null, so
    /// the getter searches again after destruction.
    /// </summary>
    private static ObjectReference mIn;

    public static ObjectReference IN
    {
        get
        {
            if (mIn == null)
            {
                mIn = FindObjectOfType(typeof(ObjectReference)) as ObjectReference ;

                // No instance in the scene, so a new GameObject is created to host one.
                if (mIn == null)
                {
                    GameObject singleton = new GameObject("_Object_Reference");
                    mIn = singleton.AddComponent<ObjectReference>();
                }

            }

            return mIn;
        }
    }

    public string data;
}

public class PoolKit : Singleton<PoolKit>
{
    /// <summary>
    /// One pool per key; NewResourcePool rejects duplicate keys.
    /// </summary>
    private Dictionary<string, PoolUnit> mPoolDatas;

    public PoolKit()
    {
        mPoolDatas = new Dictionary<string, PoolUnit>();
    }

    public PoolUnit this[string key]
    {
        get
        {
            // An unknown key returns null instead of throwing.
            if (Contains(key))
            {
                return mPoolDatas[key];
            }
            return null;
        }
    }

    public int count
    {
        get
        {
            return mPoolDatas.Count;
        }
    }

    public bool Contains(string key)
    {
        return mPoolDatas.ContainsKey(key);
    }

    public T GetPool<T>(string key) where T : PoolUnit
    {
        // The as-cast yields null both for a missing key and for a pool of another subclass.
        return this[key] as T;
    }


    public static bool ContainsKey(string key)
    {
        return IN.Contains(key);
    }
    
	public static PoolUnit NewResourcePool(string key)
    {
        // The key doubles as the Resources path.
        return NewResourcePool(key, key);
    }
    
    public static PoolUnit NewResourcePool(string key, string path)
    {
        // A duplicate key logs an error and returns null, leaving the existing pool in place.
        if (IN.Contains(key))
        {
            Debug.LogError(string.Format("已经存在对象{0}", key));
            return null;
        }

        ResourcePoolUnit unit = new ResourcePoolUnit(path);
        IN.mPoolDatas.Add(key, unit);
        return unit;
    }

    public static T Pool<T>(string key) where T : PoolUnit
    {
        return IN.GetPool<T>(key);
    }

    /// <summary>
    /// Example: the first ResPool("Enemy") creates a pool loading Resources path "Enemy"; later
    /// calls return that same pool.
    /// </summary>
    public static ResourcePoolUnit ResPool(string key)
    {
        if (ContainsKey(key))
        {
            return Pool<ResourcePoolUnit>(key);
        }
        else
        {
            return NewResourcePool(key) as ResourcePoolUnit;
        }
    }

    public void Clear()
    {
        // Each pool is disposed first so its cached objects are dropped; pools already held by
        // callers stay usable but empty.
        foreach (KeyValuePair<string, PoolUnit> item in mPoolDatas)
        {
            item.Value.Dispose();
        }
        mPoolDatas.Clear();
    }
}
