/*
 * A MonoBehaviour base that caches its own GameObject and Transform on first access and can return
 * its GameObject to a named pool.
 */
using UnityEngine;

public class MonoHelper : MonoBehaviour
{
    private GameObject mCahceGameObject;
    public GameObject cacheGameObject
    {
        get
        {
            // The cached field is filled on first use, so later reads skip the engine property
            // lookup.
            if (mCahceGameObject == null)
            {
                mCahceGameObject = this.gameObject;
            }
            return mCahceGameObject;
        }
    }

    private Transform mCacheTransform;
    public Transform cacheTransform
    {
        get
        {
            if (mCacheTransform == null)
            {
                mCacheTransform = this.transform;
            }
            return mCacheTransform;
        }
    }
    /// <summary>
    /// The object returns to whichever pool the name selects, so the name must match the pool it
    /// was taken from.
    /// </summary>
    protected void ReturnPool(string pool)
    {
        PoolKit.ResPool(pool).Return(cacheGameObject);
    }


}
