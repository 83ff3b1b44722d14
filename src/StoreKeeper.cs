/*
 * Builds random shop stock and reward runes from the game's magic and rune configs.
 * SpawnStoreProduct gathers sellable spells the player lacks plus badged runes, shuffles them and
 * turns the first count entries into BaseSpell or Rune objects. At most two runes are upgraded.
 * RandomParam returns a value inside a range, with lower thirds more likely. SpawnAwardRune picks
 * one plain rune of a type tied to certain level numbers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Com.Game;
using Com.Game.Spell;
public static class StoreKeeper
{
    public static object[] SpawnStoreProduct(int count)
    {
        List<MagicConfig> magicConfigs = GameManager.IN.magicConfig;
        List<RuneConfig> runeConfigs = GameManager.IN.runeConfig;

        List<object> all = new List<object>();

        Player player = GameManager.IN.player;
        for (int i = 0; i < magicConfigs.Count; i++)
        {
            MagicConfig config = magicConfigs[i];
            // Only priced spells the player does not already own are offered.
            if (config.price > 0)
            { 
                if(!player.spellPackage.isContainSpell(config.name))
                    all.Add(config);
            }
        }

        for (int i = 0; i < runeConfigs.Count; i++)
        {
            if (runeConfigs[i].badge > 0)
            {
                all.Add(runeConfigs[i]);
            }
        }
        // Uniform in-place shuffle of the candidates.
        for (int i = all.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            object tmp = all[i];
            all[i] = all[j];
            all[j] = tmp;
        }

        // The upgrade budget: once two runes have rolled plus, later plus rolls are turned off.
        int maxCount = 2;
        object[] products = new object[count];
        // count must not exceed the number of candidates, since all[i] is read without a bound
        // check. A count of 0 returns an empty array.
        for (int i = 0; i < count; i++)
        {
            object configData = all[i];
            if (configData is MagicConfig)
            {
                BaseSpell spell = new BaseSpell(((MagicConfig)configData).name);
                products[i] = spell;
            }
            else if (configData is RuneConfig)
            {
                RuneConfig config = configData as RuneConfig;
                bool isPlus = UnityEngine.Random.value > 0.5f;
                if (isPlus)
                {
                    // Trace: the first two plus rolls pass and leave maxCount at 0, and a third is
                    // forced false. A rune that is forced false below still uses up a slot.
                    if (maxCount <= 0)
                        isPlus = false;
                    maxCount--;
                }

                // Runes whose type contains "投射" or "风" are never sold upgraded.
                if (config.type.Contains("投射") ||
                    config.type.Contains("风"))
                {
                    isPlus = false;
                }
                Rune rune = Rune.CreateRune(((RuneConfig)configData).name, isPlus);
                products[i] = rune;
            }
        }

        all.Clear();
        return products;
    }

	/// <summary>
	/// Rounds the float result, so min 1 and max 10 in band 2 gives 7 to 10 and then the nearest
	/// integer.
	/// </summary>
	public static int RandomParam(int min,int max)
	{
		return Mathf.RoundToInt(RandomParam((float)min,(float)max));
	}
	
	public static float RandomParam(float min, float max)
	{
        float pct = UnityEngine.Random.value;
        // Bands are chosen with weights of 50%, 30% and 20% for the lower, middle and upper third.
        if (pct < 0.5f)
        {
            pct = 0;
        }
        else if (pct < 0.8f)
        {
            pct = 1;
        }
        else
        {
            pct = 2;
        }

        // With min 0 and max 30 the third is 10, so band 1 returns 10 to 20. Random.value can be
        // 1, so max itself is reachable.
        float fScope = (max - min) * 0.33333334f;
        float fReturn = min + fScope * pct + UnityEngine.Random.value * fScope;

        return fReturn;
    }

    /// <summary>
    /// Levels 8, 13, 18, 23 and 28 each filter runes by a type substring, and level 31 allows every
    /// rune. Any other level leaves the list empty and returns null.
    /// </summary>
    public static Rune SpawnAwardRune(GameLevelConfig level)
    {
        List<RuneConfig> runeList = new List<RuneConfig>();

        switch (level.level)
        {
            case 8:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    if (c.type.Contains("投射"))
                    {
                        runeList.Add(c);
                    }
                }
                break;
            case 13:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    if (c.type.Contains("风"))
                    {
                        runeList.Add(c);
                    }
                }
                break;
            case 18:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    if (c.type.Contains("火"))
                    {
                        runeList.Add(c);
                    }
                }
                break;

            case 23:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    if (c.type.Contains("电"))
                    {
                        runeList.Add(c);
                    }
                }
                break;
            case 28:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    if (c.type.Contains("冰"))
                    {
                        runeList.Add(c);
                    }
                }
                break;

            case 31:
                for (int i = 0, len = GameManager.IN.runeConfig.Count; i < len; ++i)
                {
                    RuneConfig c = GameManager.IN.runeConfig[i];
                    runeList.Add(c);
                }
                break;
        }

        // Picks uniformly among the matches and always creates a non-upgraded rune.
        if (runeList.Count > 0)
        {
            return Com.Game.Spell.Rune.CreateRune(runeList[UnityEngine.Random.Range(0, runeList.Count)].name,false);
        }
        return null;
    }
}
