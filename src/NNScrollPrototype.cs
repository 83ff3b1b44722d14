/*
 * A pooled visual that NNScrollPanel assigns to a visible node, with node as the back-link.
 * AddToPanel parents it under the panel with a reset transform, and Initialize reactivates it on
 * each draw. Dispose hands its GameObject back to the resource pool named by m_poolKey.
 */
using UnityEngine;

public class NNScrollPrototype : MonoBehaviour
{
    [ComponentDependent]
    public GameObject cacheGameObject;
    [ComponentDependent]
    public Transform cacheTransform;

    public NNScrollPanel.Node node
    {
        set;
        get;
    }

    [SerializeField] string m_poolKey;
	// Use this for initialization
	void Start () {
	
    }

    /// <summary>
    /// Position, rotation and scale are reset after parenting so the object starts at the panel
    /// origin.
    /// </summary>
    public virtual void AddToPanel(UIPanel panel)
    {
        cacheTransform.parent = panel.cachedTransform;
        cacheTransform.localPosition = Vector3.zero;
        cacheTransform.localEulerAngles = Vector3.zero;
        cacheTransform.localScale = new Vector3(1, 1, 1);
    }

    public virtual void Initialize()
    {
        cacheGameObject.SetActive(true);
    }

    public void Dispose()
    {
        PoolKit.ResPool(m_poolKey).Return(cacheGameObject);
    }
}
