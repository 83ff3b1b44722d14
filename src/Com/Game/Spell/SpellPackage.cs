/*
 * Keeps a player's learned spells, a capped rune inventory and eight loaded-spell slots, and
 * converts them to and from a save dictionary. Each change to spells, runes or slots calls the
 * player's Save right away. SaveToInfo writes four separate entries: spells, equipped runes, loose
 * runes and slot IDs. LoadFromInfo disposes and clears both lists before rebuilding them from
 * those entries, and it goes through CreateSpell, so loading also triggers saves.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Com.Game.Spell {

public class SpellPackage
{
    public SaveInforamtion.Identify ID_Spell     = new SaveInforamtion.Identify("Spell", "<23577>");
    public SaveInforamtion.Identify ID_EquipRune = new SaveInforamtion.Identify("EquipRune", "<73894>");
    public SaveInforamtion.Identify ID_Rune      = new SaveInforamtion.Identify("Rune", "<92343>");
    public SaveInforamtion.Identify ID_LoadedSpell = new SaveInforamtion.Identify("LoadedSpell", "<13571>");

    public const int LIMIT_RUNE_COUNT = 200;
    public const char TOKEN = ';';

    private List<BaseSpell> m_spellList = new List<BaseSpell>();
    public List<BaseSpell> spells
    {
        get { return m_spellList; }
    }

    public int runeCount
    {
        get { return m_runeList.Count; }
    }

    public bool isRuneFull
    {
        get { return m_runeList.Count >= LIMIT_RUNE_COUNT; }
    }

    /// <summary>
    /// Holds one config ID per slot. The constructor fills every slot with -1, which marks it as
    /// empty.
    /// </summary>
    private int[] m_LoadedSpells = new int[8];

    public SpellPackage()
    {
        m_LoadedSpells = new int[8];
        for (int i = 0; i < m_LoadedSpells.Length; ++i)
        {
            m_LoadedSpells[i] = -1;
        }
    }

    /// <summary>
    /// The slot is used directly as an array index, so only values 0 to 7 are valid.
    /// </summary>
    public int GetLoadedSpellConfigID(int slot)
    {
        return m_LoadedSpells[slot];
    }

    public void SetLoadedSpellConfigID(int slot, int configID)
    {
        m_LoadedSpells[slot] = configID;
        Singleton<GameManager>.IN.player.Save();
    }

    List<Rune> m_runeList = new List<Rune>();
    public bool HasRune(Rune rune)
    {
        return m_runeList.Contains(rune);
    }

    /// <summary>
    /// The size limit is checked before the duplicate check. A full package therefore rejects a
    /// rune even if it is already present, and only the size error is logged.
    /// </summary>
    public void AddRune(Rune rune)
    {
        if (m_runeList.Count >= LIMIT_RUNE_COUNT)
        {
            Debug.LogError("Package is Full");
            return;
        }

        if (!m_runeList.Contains(rune))
        {
            m_runeList.Add(rune);
            Singleton<GameManager>.IN.player.Save();
        }
        else
        {
            Debug.LogError("Has His Rune");
        }
    }

    public void RemoveRune(Rune rune)
    {
        if (m_runeList.Contains(rune))
        {
            m_runeList.Remove(rune);
            Singleton<GameManager>.IN.player.Save();
        }
        else
        {
            Debug.LogError("No this Rune");
        }
    }

    public Rune FindRune(string name)
    {
        return m_runeList.Find(o => o.name == name);
    }

    public Rune GetRuneAt(int index)
    {
        return m_runeList[index];
    }

    public bool isContainSpell(string name)
    {
        for (int i = 0; i < spells.Count; i++)
        {
            BaseSpell spell = spells[i];
            if (spell.name == name) return true;
        }

        return false;
    }

    /// <summary>
    /// Goes through the names in order, creates a spell only for the first one not already owned,
    /// saves, and returns it. For example, if "a" is owned, CreateSpell("a", "b", "c") adds and
    /// returns "b" only. It returns null when every name is already owned or no names are given.
    /// </summary>
    public BaseSpell CreateSpell(params string[] name)
    {
        for(int i=0;i<name.Length;++i)
        {
            string magic = name[i];
            if (!isContainSpell(magic))
            {
                BaseSpell spell = new BaseSpell(magic);
                spells.Add(spell);
                Singleton<GameManager>.IN.player.Save();

                return spell;
            }
        }
        return null;    
    }

    public void SortSpell()
    {
        spells.Sort(SpellSortFunc);
    }

    /// <summary>
    /// Orders spells by ascending magicConfigIndex.
    /// </summary>
    private int SpellSortFunc(BaseSpell a, BaseSpell b)
    {
        return a.magicConfigIndex.CompareTo(b.magicConfigIndex);
    }

    public BaseSpell GetSpell(string name) 
    {
        return spells.Find(sp => sp.name == name);
    }

    public void SaveToInfo(Dictionary<string, object> info)
    {
        List<string> spellRes = new List<string>();
        List<string> equipRuneRes = new List<string>();

        for(int i=0;i<m_spellList.Count;++i)
        {
            BaseSpell spell = m_spellList[i];

            // Each entry ends with a trailing TOKEN. Index 3, level 2 and context "x" become
            // "3;2;x;", so splitting it gives four parts and the last one is empty.
            spellRes.Add(spell.magicConfigIndex + SpellPackage.TOKEN.ToString() 
                + spell.level + SpellPackage.TOKEN.ToString() 
                + spell.context + SpellPackage.TOKEN.ToString() );

            // The runes on spells are stored apart from the loose rune list and are read back
            // under ID_EquipRune.
            if(spell.isContainRune)
            {
                equipRuneRes.Add(spell.rune.CreateInfoString());
            }
        }

        SaveInforamtion.SaveDictonary(ID_Spell, info, spellRes);
        SaveInforamtion.SaveDictonary(ID_EquipRune, info, equipRuneRes);

        List<string> runeRes = new List<string>();
        for (int i = 0; i < m_runeList.Count; ++i)
        {
            Rune rune = m_runeList[i];
            runeRes.Add(rune.CreateInfoString());
        }
        SaveInforamtion.SaveDictonary(ID_Rune, info, runeRes);

        List<int> loadedSpellRes = new List<int>();
        for (int i = 0; i < m_LoadedSpells.Length; ++i)
        {
            loadedSpellRes.Add(m_LoadedSpells[i]);
        }
        SaveInforamtion.SaveDictonary(ID_LoadedSpell, info, loadedSpellRes);

    }



    /// <summary>
    /// Existing spells and runes are disposed before clearing so that no old objects survive a
    /// reload.
    /// </summary>
    public void LoadFromInfo(Dictionary<string, object> info) 
    {
        for (int i = 0; i < m_spellList.Count; ++i )
        {
            m_spellList[i].Dispose();
        }
        m_spellList.Clear();

        for (int i = 0; i < m_runeList.Count; ++i )
        {
            m_runeList[i].Dispose();
        }
        m_runeList.Clear();

        List<MagicConfig> datas = Singleton<GameManager>.IN.magicConfig;

        List<object> spellRes = SaveInforamtion.LoadDictonary(ID_Spell, info) as List<object>;
        if(spellRes != null)
        {
            for(int i=0;i<spellRes.Count;++i)
            {
                // res[0] is a position in the GameManager magicConfig list, not a name. The name
                // is looked up there so that CreateSpell can build the spell.
                string[] res = spellRes[i].ToString().Split(SpellPackage.TOKEN);

                BaseSpell spell = CreateSpell(datas[int.Parse(res[0])].name);
                spell.level = int.Parse(res[1]);                
                spell.context = res[2];
            }
            spellRes.Clear();
        }

        List<object> equipRuneRes = SaveInforamtion.LoadDictonary(ID_EquipRune, info) as List<object>;
        if(equipRuneRes != null)
        {
            for(int i=0;i<equipRuneRes.Count;++i)
            {
                // The rune built here is not added to m_runeList. Only the ID_Rune entries below
                // fill the package inventory.
                Rune.CreateRune(equipRuneRes[i].ToString());
            }

            equipRuneRes.Clear();
        }

        List<object> runeRes = SaveInforamtion.LoadDictonary(ID_Rune, info) as List<object>;
        if(runeRes != null)
        {
            for(int i=0;i<runeRes.Count;++i)
            {
                // This path adds runes directly, so it skips the AddRune limit, the duplicate
                // check and the save.
                Rune rune = Rune.CreateRune(runeRes[i].ToString());
                m_runeList.Add(rune);
            }
            runeRes.Clear();
        }

        // m_LoadedSpells is not reset first, so any slot beyond the stored count keeps the value
        // it had before the load.
        List<object> loadedSpellRes = SaveInforamtion.LoadDictonary(ID_LoadedSpell, info) as List<object>;
        if (loadedSpellRes != null)
        {
            for (int i = 0; i < loadedSpellRes.Count; ++i)
            {
                m_LoadedSpells[i] = int.Parse(loadedSpellRes[i].ToString());
            }
            loadedSpellRes.Clear();
        }
    }
}

}
