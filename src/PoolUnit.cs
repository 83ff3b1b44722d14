/*
 * Pools reusable objects: returned objects wait in a list, Spawn hands out the earliest returned,
 * and only when the list is empty does it ask OnSpwanNewObject for a fresh one (null in the base
 * class). ResourcePoolUnit loads one source asset from Resources on first need and clones it for
 * each new object. It hides and deactivates GameObjects on Return, clears the hide flags on spawn,
 * and leaves them inactive so the caller activates them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoolUnit
{
    private string mKey;
    private PoolType mType;
    private List<object> mPools;

    public PoolUnit()
    {
        mType = PoolType.OBJECT;
        mPools = new List<object>();
    }

    public PoolType type
    {
        get
        {
            return mType;
        }
    }

	public string key
	{
		get
		{
			return mKey;
		}
	}

    public int poolNum
    {
        get
        {
            return mPools.Count;
        }
    }

    public virtual object Spawn()
    {
        // First-in, first-out: index 0 is taken, and RemoveAt(0) shifts the rest, so the cost
        // grows with pool size.
        if (mPools.Count > 0)
        {
            object target = mPools[0];
            mPools.RemoveAt(0);
            return target;
        }

        return OnSpwanNewObject();
    }

    protected virtual object OnSpwanNewObject()
    {
        return null;
    }

    public virtual void Return(object obj)
    {
        // Contains compares with Equals, so an object returned twice is kept once and a warning is
        // logged.
        if (!mPools.Contains(obj))
        {
            mPools.Add(obj);
        }
        else
        {
            Debug.LogWarning(string.Format("对象池{0}已经存在对象{1}", key, obj));
        }
    }

    public virtual void Dispose()
    {
        // Only forgets the pooled objects; nothing is destroyed.
        mPools.Clear();
    }
}

public class ResourcePoolUnit : PoolUnit
{
    private Object mObject;

    private string mPath;
    public ResourcePoolUnit(string path)
    {
        mPath = path;
    }

    private Object objectSource
    {
        get
        {
			// Lazy load: a failed Resources.Load logs a message and leaves mObject null, so the
			// next access tries again.
			if(mObject==null)
			{
				mObject = Resources.Load(mPath);
				if(mObject==null)
				{
					Debug.Log(string.Format("无法读取Resource:{0}",mPath));
				}
			}

            return mObject;
        }
    }

    public GameObject SpawnGameObject()
    {
        // The object is either a pooled one or a new clone; a non-GameObject or null result logs
        // an error and returns null.
        GameObject target = this.Spawn() as GameObject;
        if (target == null)
        {
            Debug.LogError( string.Format( "对象不是GameObject" ) );
        }

        if (target)
        {
            // Undoes the hiding done in Return; the object stays inactive for the caller to place
            // and activate.
            target.hideFlags = HideFlags.None;
            target.SetActive(false);
            return target;
        }

        return null;
    }

    /// <summary>
    /// The result is non-null only when T is GameObject or one of its base types, since the spawned
    /// GameObject is cast directly.
    /// </summary>
    public T Spawn<T>() where T : Object
    {
        GameObject target = this.Spawn() as GameObject;

        if (target == null)
        {
            Debug.LogError(string.Format("对象不是GameObject"));
        }

        if (target)
        {
            
            target.SetActive(false);
            target.hideFlags = HideFlags.None;
            return target as T;
        }
        
        return null;
    }

    public T SpawnMono<T>() where T : MonoBehaviour
    {
        GameObject target = this.Spawn() as GameObject;

        if (target == null)
        {
            Debug.LogError(string.Format("对象不是GameObject"));
        }

        if (target)
        {
            target.SetActive(false);
            target.hideFlags = HideFlags.None;
            // Returns the T component on the spawned object, or null if it has none.
            return target.GetComponent<T>();
        }

        return null;
    }

    protected override object OnSpwanNewObject()
    {
        // Every call produces a new clone of the cached source asset.
        return Object.Instantiate(objectSource);
    }

    public override void Return(object obj)
    {
        if (obj is GameObject)
        {
            GameObject target = obj as GameObject;
            // Hidden from hierarchy and inspector and deactivated while pooled, then stored by the
            // base class.
            target.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
            target.SetActive(false);
        }
        base.Return(obj);
    }

    public override void Dispose()
    {
        base.Dispose();
        // Drops the cached source too, so the next new object reloads it from Resources.
        mObject = null;
    }

    
}
