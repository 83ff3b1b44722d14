/*
 * Defines a data asset holding a shader name and a sprite list, plus a singleton registry of
 * UIAtlas references. AddAtlas registers an atlas only once, matching by reference. Lookups scan
 * the list linearly by object name or by reference, and entries are read and removed by index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// NGPanelReplacement loads this asset from Resources and builds its atlas material from shaderName
/// and its sprites from sprites.
/// </summary>
public class NGAtlasInfo : ScriptableObject
{
    public string shaderName;
    public List<UIAtlas.Sprite> sprites;
}

public class NGAtlasLibrary : Singleton<NGAtlasLibrary>
{
    [System.Serializable]
    public class AtlasInfo
    {
        public UIAtlas atlas;
    }

    [SerializeField]
    private List<AtlasInfo> m_atlasInfos = new List<AtlasInfo>();

    /// <summary>
    /// 图集的数量
    /// </summary>
    public int atlasCount
    {
        get
        {
            return m_atlasInfos.Count;
        }
    }

    /// <summary>
    /// 图集信息
    /// </summary>
    public AtlasInfo GetAtlasInfo(int index)
    {
        return m_atlasInfos[index];
    }

    /// <summary>
    /// 删除图集信息
    /// </summary>
    public void RemoveAtlasInfo(int index)
    {
        m_atlasInfos.RemoveAt(index);
    }

    /// <summary>
    /// A repeated add is ignored because FindAtlasInfo compares atlas references, not names.
    /// </summary>
    public void AddAtlas(UIAtlas atlas)
    {
        AtlasInfo info = FindAtlasInfo(atlas);
        if (info == null)
        {
            info = new AtlasInfo();
            info.atlas = atlas;
            m_atlasInfos.Add(info);
        }
    }

    public UIAtlas FindAtlas(string name)
    {
        for (int i = 0, imax = m_atlasInfos.Count; i < imax; i++)
        {
            AtlasInfo info = m_atlasInfos[i];
            // Compares Unity object names, so the first atlas with a matching name is returned and
            // null means none matched.
            if (info.atlas.name == name)
            {
                return info.atlas;
            }
        }
        return null;
    }

    public AtlasInfo FindAtlasInfo(UIAtlas atlas)
    {
        for (int i = 0, imax = m_atlasInfos.Count; i < imax; i++)
        {
            AtlasInfo info = m_atlasInfos[i];

            // Uses Unity object equality, so two different atlases that share a name still get
            // separate entries.
            if(info.atlas == atlas)
            {
                return info;
            }
        }

        return null;
    }
}
