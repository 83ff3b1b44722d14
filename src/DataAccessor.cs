/*
 * Gives static shortcuts to two named groups of the singleton library's file, caching each group
 * on first use, and reads a parameter by object and parameter name.
 */
using UnityEngine;
using Com.Data.Database;

public static class DataAccessor
{
    static DLGroup m_spellGroup;
    static DLGroup m_runeGroup;

    /// <summary>
    /// 咒文集合
    /// </summary>
    public static DLGroup spellGroup
    {
        get
        {
            if (m_spellGroup == null)
                m_spellGroup = DataLibrary.IN.file["魔法"];
            return m_spellGroup;
        }
    }

    public static DLGroup runeGroup
    {
        get
        {
            if (m_runeGroup == null)
                m_runeGroup = DataLibrary.IN.file["咒文"];
            return m_runeGroup;
        }
    }

    public static DLParam GetSpellValue(string objectName, string paramName)
    {
        return spellGroup[objectName][paramName];
    }

    public static DLParam GetRuneValue(string objectName, string paramName)
    {
        return runeGroup[objectName][paramName];
    }

}
