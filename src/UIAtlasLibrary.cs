/*
 * Singleton holding a serialized list of atlases, searched linearly by object name. FindAtals
 * returns the first match or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAtlasLibrary : Singleton<UIAtlasLibrary>
{
    #region data
    [SerializeField]
    private List<UIAtlas> mAtlases;
    #endregion

    #region init
    public UIAtlasLibrary()
    {
        mAtlases = new List<UIAtlas>();
    }
    #endregion

    #region interface
    public UIAtlas FindAtals(string name)
    {
        for (int i = 0; i < mAtlases.Count; i++)
        {
            UIAtlas atlas = mAtlases[i];
            if (atlas.name == name)
            {
                return atlas;
            }
        }
        return null;
    }
    #endregion
}
