using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Com.Game;
using Com.Game.Spell;
using Code.Actor;

/// <summary>
/// The player: badges (money), spells and runes, settings switches, level records, the enemies
/// met, and the mana of the running level. Progress is kept AES-encrypted under the persistent
/// path and saved at every change once readyToSave is set.
/// </summary>
[Serializable]
public class Player
{
    public const string SAVE_FILE = "Player.sav";

    public SaveInforamtion.Identify ID_Money        = new SaveInforamtion.Identify("Money", "<31457>");
    public SaveInforamtion.Identify ID_Music        = new SaveInforamtion.Identify("Music", "<52170>");
    public SaveInforamtion.Identify ID_Sound        = new SaveInforamtion.Identify("Sound", "<60841>");
    public SaveInforamtion.Identify ID_Life         = new SaveInforamtion.Identify("Life", "<27395>");
    public SaveInforamtion.Identify ID_LevelRecord  = new SaveInforamtion.Identify("LevelRecord", "<84126>");
    public SaveInforamtion.Identify ID_TowerInfo    = new SaveInforamtion.Identify("TowerInfo", "<19038>");
    public SaveInforamtion.Identify ID_BalloonInfo  = new SaveInforamtion.Identify("BalloonInfo", "<46652>");
    public SaveInforamtion.Identify ID_GetRune      = new SaveInforamtion.Identify("GetRune", "<70219>");
    public SaveInforamtion.Identify ID_Product      = new SaveInforamtion.Identify("Product", "<38860>");

    /// <summary>
    /// While false, Save only notes that a save is due: Init, Load and the debug set-up change
    /// the player without writing a half-built state. The first Update once it is set writes
    /// what is due.
    /// </summary>
    public bool readyToSave;

    private bool m_isSaveDue;

    private int m_money;
    private bool m_isMusicOn;
    private bool m_isSoundOn;
    private bool m_isLifeOn;
    private bool m_isAlreadyGetRune;
    private bool m_activedSinaProduct;
    private bool m_activedTencentProduct;
    private bool m_activedFackbookProduct;
    private bool m_activedTwitterProduct;

    private float m_mana;

    private SpellPackage m_spellPackage;
    private ManaConsumer m_manaConsumer;
    private Dictionary<int, float[]> m_levelRecords;
    private List<ActorInfo> m_towerInfos;
    private List<ActorInfo> m_balloonInfos;

    /// <summary>
    /// A whole new player, as Init makes it.
    /// </summary>
    public Player()
    {
        Init();
    }

    public SpellPackage spellPackage
    {
        get { return m_spellPackage; }
    }

    public ManaConsumer manaConsumer
    {
        get { return m_manaConsumer; }
    }

    /// <summary>
    /// One entry per floor config, visible once that floor has been met in a level.
    /// </summary>
    public List<ActorInfo> towerInfos
    {
        get { return m_towerInfos; }
    }

    /// <summary>
    /// One entry per balloon config, visible once that balloon has been met in a level.
    /// </summary>
    public List<ActorInfo> balloonInfos
    {
        get { return m_balloonInfos; }
    }

    /// <summary>
    /// Badges; every change is saved.
    /// </summary>
    public int money
    {
        get { return m_money; }
        set { m_money = value; Save(); }
    }

    public bool isMusicOn
    {
        get { return m_isMusicOn; }
        set { m_isMusicOn = value; Save(); }
    }

    public bool isSoundOn
    {
        get { return m_isSoundOn; }
        set { m_isSoundOn = value; Save(); }
    }

    public bool isLifeOn
    {
        get { return m_isLifeOn; }
        set { m_isLifeOn = value; Save(); }
    }

    /// <summary>
    /// Set once the first rune has been got, so its tutorial is shown only once.
    /// </summary>
    public bool isAlreadyGetRune
    {
        get { return m_isAlreadyGetRune; }
        set { m_isAlreadyGetRune = value; Save(); }
    }

    public bool activedSinaProduct
    {
        get { return m_activedSinaProduct; }
        set { m_activedSinaProduct = value; Save(); }
    }

    public bool activedTencentProduct
    {
        get { return m_activedTencentProduct; }
        set { m_activedTencentProduct = value; Save(); }
    }

    public bool activedFackbookProduct
    {
        get { return m_activedFackbookProduct; }
        set { m_activedFackbookProduct = value; Save(); }
    }

    public bool activedTwitterProduct
    {
        get { return m_activedTwitterProduct; }
        set { m_activedTwitterProduct = value; Save(); }
    }

    /// <summary>
    /// A floating crystal can be cast while fewer than the set limit stand in the running level.
    /// </summary>
    public bool isCanSpawnCrystal
    {
        get
        {
            int count = 0;
            if (BaseGame.runtimeGame != null)
            {
                BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate(MagicActor m)
                {
                    if (m.spell != null && m.spell.name == "浮空结晶")
                    {
                        count++;
                    }
                    return false;
                });
            }
            return count < GameSetting.info.floatingCrystalLimit;
        }
    }

    #region 魔法
    public string manaText
    {
        get { return Mathf.RoundToInt(m_mana) + string.Empty; }
    }

    public bool IsManaEnouge(float value)
    {
        return m_mana >= value;
    }

    public void IncreaseMana(float value)
    {
        m_mana += value;
    }

    /// <summary>
    /// Mana never drops below zero.
    /// </summary>
    public void DecreaseMana(float value)
    {
        m_mana = Mathf.Max(0f, m_mana - value);
    }

    public void SetManaValue(float value)
    {
        m_mana = value;
    }

    public float GetManaValue()
    {
        return m_mana;
    }
    #endregion

    #region 关卡记录
    /// <summary>
    /// The record of an open level: one 0/1 entry per goal (three for a normal level, five for a
    /// special one) or the best time of an endless one. Null for a level not open yet.
    /// </summary>
    public float[] GetLevelRecord(int level)
    {
        float[] record;
        if (m_levelRecords.TryGetValue(level, out record))
        {
            return record;
        }
        return null;
    }

    /// <summary>
    /// Keeps the record and opens the next level with an empty record.
    /// </summary>
    public void SetLevelRecord(int level, float[] record)
    {
        m_levelRecords[level] = record;
        OpenLevel(level + 1);
        Save();
    }

    public bool IsLevelActive(int level)
    {
        return m_levelRecords.ContainsKey(level);
    }

    /// <summary>
    /// Gives a level of the config an empty record, if it has none.
    /// </summary>
    private void OpenLevel(int level)
    {
        if (m_levelRecords.ContainsKey(level))
        {
            return;
        }
        List<GameLevelConfig> configs = GameManager.IN.gameLevelConfig;
        GameLevelConfig config = configs.Find(o => o.level == level);
        if (config == null)
        {
            return;
        }
        int length = 3;
        switch (config.type)
        {
            case GameLevelType.Special: length = 5; break;
            case GameLevelType.Endless: length = 1; break;
        }
        m_levelRecords[level] = new float[length];
    }
    #endregion

    /// <summary>
    /// A new player: no badges, no spells, all switches on, nothing saved until readyToSave.
    /// </summary>
    public void Init()
    {
        readyToSave = false;
        m_isSaveDue = false;
        m_money = 0;
        m_isMusicOn = true;
        m_isSoundOn = true;
        m_isLifeOn = true;
        m_isAlreadyGetRune = false;
        m_activedSinaProduct = false;
        m_activedTencentProduct = false;
        m_activedFackbookProduct = false;
        m_activedTwitterProduct = false;
        m_mana = 0;
        m_spellPackage = new SpellPackage();
        m_manaConsumer = new ManaConsumer();
        m_levelRecords = new Dictionary<int, float[]>();
        m_towerInfos = new List<ActorInfo>();
        m_balloonInfos = new List<ActorInfo>();
    }

    /// <summary>
    /// Follows the loaded configs: the base mana recovery, the first level open, and one enemy
    /// entry per floor and balloon config (an entry already there keeps its visibility).
    /// </summary>
    public void UpdateConfig()
    {
        GameManager manager = GameManager.IN;
        m_manaConsumer.baseValue = Mathf.RoundToInt(manager.gameConfig.PowerRecoverPerSecond);
        if (manager.gameLevelConfig.Count > 0)
        {
            OpenLevel(manager.gameLevelConfig[0].level);
        }

        List<string> towerNames = new List<string>();
        for (int i = 0; i < manager.towerConfig.Count; i++)
        {
            towerNames.Add(manager.towerConfig[i].name);
        }
        m_towerInfos = UpdateActorInfos(m_towerInfos, towerNames);

        List<string> balloonNames = new List<string>();
        for (int i = 0; i < manager.balloonConfig.Count; i++)
        {
            balloonNames.Add(manager.balloonConfig[i].name);
        }
        m_balloonInfos = UpdateActorInfos(m_balloonInfos, balloonNames);
    }

    private static List<ActorInfo> UpdateActorInfos(List<ActorInfo> infos, List<string> names)
    {
        List<ActorInfo> result = new List<ActorInfo>();
        for (int i = 0; i < names.Count; i++)
        {
            // Two configs of one name share one entry.
            if (result.Exists(o => o.name == names[i]))
            {
                continue;
            }
            ActorInfo info = infos.Find(o => o.name == names[i]);
            if (info == null)
            {
                info = new ActorInfo();
                info.name = names[i];
                info.visible = false;
            }
            result.Add(info);
        }
        return result;
    }

    /// <summary>
    /// Writes a save that is due, and marks the floors and balloons of the running level as met
    /// (the save follows a new one).
    /// </summary>
    public void Update()
    {
        if (readyToSave && m_isSaveDue)
        {
            Save();
        }
        BaseGame game = BaseGame.runtimeGame;
        if (game == null)
        {
            return;
        }
        bool changed = false;
        game.towerCollection.DoAllHitable(delegate(Tower t)
        {
            changed |= SetVisible(m_towerInfos, t.configName);
            return false;
        });
        game.balloonCollection.DoAllHitable(delegate(Balloon b)
        {
            changed |= SetVisible(m_balloonInfos, b.configName);
            return false;
        });
        if (changed)
        {
            Save();
        }
    }

    private static bool SetVisible(List<ActorInfo> infos, string name)
    {
        ActorInfo info = infos.Find(o => o.name == name);
        if (info != null && !info.visible)
        {
            info.visible = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// The debug switches of GameManager: every spell, runes equipped on every spell, every level
    /// open, music or sound off.
    /// </summary>
    public void InitDebugMode()
    {
        GameManager manager = GameManager.IN;
        if (manager.DEBUG_ALL_SPELL)
        {
            for (int i = 0; i < manager.magicConfig.Count; i++)
            {
                m_spellPackage.CreateSpell(manager.magicConfig[i].name);
            }
        }

        // Rune 0 or 1 is the first or second rune that fits the spell.
        int runeIndex = -1;
        bool isGold = manager.DEBUG_RANDOM_EQUIP_GOLD_RUNE;
        if (manager.DEBUG_RANDOM_EQUIP_RUNE)
        {
            runeIndex = 0;
        }
        if (manager.DEBUG_RANDOM_EQUIP_RUNE1)
        {
            runeIndex = 1;
        }
        if (manager.DEBUG_RUNE_MODE)
        {
            runeIndex = manager.DEBUG_RUNE_TYPE;
            isGold = manager.DEBUG_RUNE_GOLD;
        }
        if (runeIndex >= 0)
        {
            for (int i = 0; i < m_spellPackage.spells.Count; i++)
            {
                BaseSpell spell = m_spellPackage.spells[i];
                List<RuneConfig> fits = manager.runeConfig.FindAll(o => o.IsMatch(spell.name));
                if (runeIndex < fits.Count)
                {
                    spell.EquipRune(Rune.CreateRune(fits[runeIndex].name, isGold));
                }
            }
        }

        if (manager.DEBUG_OPEN_LEVEL)
        {
            for (int i = 0; i < manager.gameLevelConfig.Count; i++)
            {
                OpenLevel(manager.gameLevelConfig[i].level);
            }
        }
        if (manager.DEBUG_MUSIC_DISABLE)
        {
            m_isMusicOn = false;
        }
        if (manager.DEBUG_SOUND_DISABLE)
        {
            m_isSoundOn = false;
        }
    }

    private static string savePath
    {
        get { return Application.persistentDataPath + "/" + SAVE_FILE; }
    }

    private SaveInforamtion.Identify[] identifies
    {
        get
        {
            return new SaveInforamtion.Identify[]
            {
                ID_Money, ID_Music, ID_Sound, ID_Life, ID_LevelRecord, ID_TowerInfo, ID_BalloonInfo,
                ID_GetRune, ID_Product,
                m_spellPackage.ID_Spell, m_spellPackage.ID_EquipRune, m_spellPackage.ID_Rune,
                m_spellPackage.ID_LoadedSpell,
            };
        }
    }

    /// <summary>
    /// Writes the whole player, encrypted, to the save file; before readyToSave the save is only
    /// noted as due.
    /// </summary>
    public void Save()
    {
        if (!readyToSave)
        {
            m_isSaveDue = true;
            return;
        }
        m_isSaveDue = false;
        Dictionary<string, object> info = new Dictionary<string, object>();
        SaveInforamtion.SaveDictonary(ID_Money, info, m_money);
        SaveInforamtion.SaveDictonary(ID_Music, info, m_isMusicOn ? 1 : 0);
        SaveInforamtion.SaveDictonary(ID_Sound, info, m_isSoundOn ? 1 : 0);
        SaveInforamtion.SaveDictonary(ID_Life, info, m_isLifeOn ? 1 : 0);
        SaveInforamtion.SaveDictonary(ID_GetRune, info, m_isAlreadyGetRune ? 1 : 0);
        SaveInforamtion.SaveDictonary(ID_Product, info, new List<int>
        {
            m_activedSinaProduct ? 1 : 0, m_activedTencentProduct ? 1 : 0,
            m_activedFackbookProduct ? 1 : 0, m_activedTwitterProduct ? 1 : 0,
        });

        // Each record is "level:value,value,...".
        List<string> records = new List<string>();
        foreach (KeyValuePair<int, float[]> pair in m_levelRecords)
        {
            string[] values = new string[pair.Value.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = pair.Value[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            records.Add(pair.Key + ":" + string.Join(",", values));
        }
        SaveInforamtion.SaveDictonary(ID_LevelRecord, info, records);
        SaveInforamtion.SaveDictonary(ID_TowerInfo, info, m_towerInfos.ConvertAll(o => o.ToInfoString()));
        SaveInforamtion.SaveDictonary(ID_BalloonInfo, info, m_balloonInfos.ConvertAll(o => o.ToInfoString()));

        m_spellPackage.SaveToInfo(info);

        File.WriteAllBytes(savePath, AES.Encrypt(SaveInforamtion.ToText(info, identifies)));
    }

    /// <summary>
    /// Reads the save file, if there is one, over the new player; the configs must be loaded.
    /// </summary>
    public void Load()
    {
        if (!File.Exists(savePath))
        {
            // A new player is written as soon as saving is allowed.
            Debug.Log("Player: no save yet, a new player will be saved to " + savePath);
            m_isSaveDue = true;
            return;
        }
        Dictionary<string, object> info = SaveInforamtion.FromText(AES.Decrypt(File.ReadAllBytes(savePath)), identifies);

        m_money = LoadInt(ID_Money, info, m_money);
        m_isMusicOn = LoadInt(ID_Music, info, m_isMusicOn ? 1 : 0) == 1;
        m_isSoundOn = LoadInt(ID_Sound, info, m_isSoundOn ? 1 : 0) == 1;
        m_isLifeOn = LoadInt(ID_Life, info, m_isLifeOn ? 1 : 0) == 1;
        m_isAlreadyGetRune = LoadInt(ID_GetRune, info, 0) == 1;

        List<object> products = SaveInforamtion.LoadDictonary(ID_Product, info) as List<object>;
        if (products != null && products.Count >= 4)
        {
            m_activedSinaProduct = products[0].ToString() == "1";
            m_activedTencentProduct = products[1].ToString() == "1";
            m_activedFackbookProduct = products[2].ToString() == "1";
            m_activedTwitterProduct = products[3].ToString() == "1";
        }

        List<object> records = SaveInforamtion.LoadDictonary(ID_LevelRecord, info) as List<object>;
        if (records != null)
        {
            for (int i = 0; i < records.Count; i++)
            {
                string[] pair = records[i].ToString().Split(':');
                string[] values = pair[1].Length > 0 ? pair[1].Split(',') : new string[0];
                float[] record = new float[values.Length];
                for (int j = 0; j < values.Length; j++)
                {
                    record[j] = float.Parse(values[j], System.Globalization.CultureInfo.InvariantCulture);
                }
                m_levelRecords[int.Parse(pair[0])] = record;
            }
        }

        LoadActorInfos(ID_TowerInfo, info, m_towerInfos);
        LoadActorInfos(ID_BalloonInfo, info, m_balloonInfos);

        m_spellPackage.LoadFromInfo(info);
        Debug.Log(string.Format("Player: loaded {0} badges, {1} spells, {2} runes, {3} level records",
            m_money, m_spellPackage.spells.Count, m_spellPackage.runeCount, m_levelRecords.Count));
    }

    private static int LoadInt(SaveInforamtion.Identify id, Dictionary<string, object> info, int defaultValue)
    {
        object value = SaveInforamtion.LoadDictonary(id, info);
        return value != null ? int.Parse(value.ToString()) : defaultValue;
    }

    /// <summary>
    /// Saved visibility goes to the entry of the same name; entries of configs gone are dropped.
    /// </summary>
    private static void LoadActorInfos(SaveInforamtion.Identify id, Dictionary<string, object> info, List<ActorInfo> infos)
    {
        List<object> res = SaveInforamtion.LoadDictonary(id, info) as List<object>;
        if (res == null)
        {
            return;
        }
        for (int i = 0; i < res.Count; i++)
        {
            ActorInfo saved = new ActorInfo();
            saved.LoadInfoString(res[i].ToString());
            ActorInfo current = infos.Find(o => o.name == saved.name);
            if (current != null)
            {
                current.visible = saved.visible;
            }
        }
    }
}
