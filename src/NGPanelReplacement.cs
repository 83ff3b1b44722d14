/*
 * Fills this object's UIAtlas at runtime from an NGAtlasInfo asset and a texture, both loaded from
 * Resources at path. The material is built, or reused, from the asset's shader name. Loading
 * happens only while m_isLoad is false, and the atlas getter triggers it lazily. On enable, the
 * active child UIPanels are pointed at this component as their replacement.
 */
using UnityEngine;

[RequireComponent(typeof(UIAtlas))]
public class NGPanelReplacement : MonoBehaviour {

    public string path;
    [SerializeField]
    private bool m_isLoad;
    [SerializeField]
    private UIAtlas m_atlas;
    [SerializeField]
    private Material m_cacheMaterial;
    [SerializeField]
    private NGAtlasInfo m_info;

    public UIAtlas atlas
    {
        get
        {
            if(m_atlas == null)
            {
                m_atlas = gameObject.GetComponent<UIAtlas>();
            }

            // Every access goes through Load, and the m_isLoad flag turns repeat calls into a
            // no-op.
            Load();

            return m_atlas;
        }
    }

    public void Load()
    {
        if (m_atlas == null)
        {
            m_atlas = gameObject.GetComponent<UIAtlas>();
        }

        // m_isLoad is serialized, so an instance saved with it set to true skips loading entirely.
        if (!m_isLoad)
        {
            if (m_info == null)
            {
                // The info asset and the texture share the same Resources path and are told apart
                // by the type requested.
                m_info = Resources.Load(path, typeof(NGAtlasInfo)) as NGAtlasInfo;
            }

            if (m_cacheMaterial == null)
            {
                m_cacheMaterial = new Material(Shader.Find(m_info.shaderName));
            }
            else if (m_cacheMaterial.shader.name != m_info.shaderName)
            {
                m_cacheMaterial.shader = Shader.Find(m_info.shaderName);
            }

            m_atlas.ReplaceDirect(m_info.sprites, m_cacheMaterial);

            // A material that already has a texture keeps it. Otherwise the texture is loaded from
            // the same path.
            if(m_cacheMaterial.mainTexture == null)
            {
                Texture2D tex = Resources.Load(path, typeof(Texture2D)) as Texture2D;
                m_cacheMaterial.mainTexture = tex;
            }

            m_isLoad = true;
        } 
    }

    public void CheckAllPanel()
    {
        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        for(int i = 0; i < panels.Length; i++)
        {
            // GetComponentsInChildren is called without includeInactive, so only active panels on
            // this object and its children are updated.
            panels[i].replacement = this;
        }
    }

    void Awake()
    {
        Unload();
    }

    void OnEnable()
    {
        CheckAllPanel();
    }

    void OnDisable()
    {
        Unload();
    }

    public void Unload()
    {
    }
}
