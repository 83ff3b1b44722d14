using System;
using System.Collections.Generic;
using UnityEngine;

using Code.Actor;

namespace Com.Game.Spell
{
    /// <summary>
    /// A spell the player owns (or the store offers): its config, its level, the rune equipped on
    /// it, and its cost, cooldown and damage after the level, the rune and the weather.
    /// </summary>
    [Serializable]
    public class BaseSpell
    {
        /// <summary>
        /// The highest level; a spell starts at 0.
        /// </summary>
        public const int MAX_LEVEL = 5;

        /// <summary>
        /// Damage kept when the weather does not suit the spell.
        /// </summary>
        public const float WEATHER_DAMAGE_DOWN = 0.7f;

        public string name = string.Empty;

        public int level;

        /// <summary>
        /// Free text kept with the spell in the save; the weather spell keeps the weathers it has
        /// learned here, one character each.
        /// </summary>
        public string context = string.Empty;

        /// <summary>
        /// Index of the spell's entry in GameManager's magic configs, -1 for a name none has.
        /// </summary>
        public int magicConfigIndex;

        private Rune m_rune;

        public BaseSpell(string name)
        {
            this.name = name;
            this.magicConfigIndex = GameManager.IN.magicConfig.FindIndex(o => o.name == name);
        }

        public MagicConfig config
        {
            get { return GameManager.IN.magicConfig[magicConfigIndex]; }
        }

        /// <summary>
        /// The school of the spell, in the spell book's order: 投射系 0, 火系 1, 雷系 2, 冰系 3,
        /// 风系 4; -1 for any other type.
        /// </summary>
        public int typeIdx
        {
            get
            {
                switch (config.type)
                {
                    case "投射系": return 0;
                    case "火系": return 1;
                    case "雷系": return 2;
                    case "冰系": return 3;
                    case "风系": return 4;
                }
                return -1;
            }
        }

        public string spriteName
        {
            get { return "魔法_" + name; }
        }

        public string commentText
        {
            get { return config.localizationComment; }
        }

        /// <summary>
        /// The upgrade description with the per-level values of the config filled in.
        /// </summary>
        public string upgradeCommentText
        {
            get
            {
                int[] position = new int[config.upgradeParam.Count];
                for (int i = 0; i < position.Length; i++)
                {
                    position[i] = i;
                }
                return SpellTools.Format(config.localizationUpgradgeComment, this, position);
            }
        }

        public int price
        {
            get { return config.price; }
        }

        /// <summary>
        /// Each level costs the spell's price once more than the one before.
        /// </summary>
        public int upgradgePrice
        {
            get { return config.price * (level + 1); }
        }

        /// <summary>
        /// One level up, up to MAX_LEVEL; the player is saved.
        /// </summary>
        public void Upgrade()
        {
            if (level < MAX_LEVEL)
            {
                level++;
                GameManager.IN.player.Save();
            }
        }

        #region 属性
        public float cost
        {
            get
            {
                float value = SpellTools.ApplySpellCost(this, config.cost);
                if (m_rune != null && !isRuneDiable)
                {
                    value = m_rune.ChangeSpellCost(this, value);
                }
                return value;
            }
        }

        public float cooldown
        {
            get
            {
                float value = SpellTools.ApplySpellCooldown(this, config.cooldown);
                if (m_rune != null && !isRuneDiable)
                {
                    value = m_rune.ChangeCooldown(this, value);
                }
                return value;
            }
        }

        public float damage
        {
            get
            {
                float value = SpellTools.ApplySpellDamage(this, config.damage);
                if (m_rune != null && !isRuneDiable)
                {
                    value = m_rune.ChangeDamage(this, value);
                }
                WeatherEfficientType type = GetWeatherEfficientType();
                if (type == WeatherEfficientType.DamageDown || type == WeatherEfficientType.AllDisable)
                {
                    value *= WEATHER_DAMAGE_DOWN;
                }
                return value;
            }
        }

        /// <summary>
        /// Matching weather, or no running level, leaves the spell whole. A spell of another
        /// weather loses damage; while the weather takes priority (SpellTools.weatherActived) the
        /// runes of every spell not of the current weather are suppressed too.
        /// </summary>
        public WeatherEfficientType GetWeatherEfficientType()
        {
            BaseGame game = BaseGame.runtimeGame;
            if (game == null || game.environment == null)
            {
                return WeatherEfficientType.AllEfficient;
            }
            WeatherType weather = config.weatherType;
            if (weather == game.environment.current)
            {
                return WeatherEfficientType.AllEfficient;
            }
            if (weather == WeatherType.None)
            {
                return SpellTools.weatherActived ? WeatherEfficientType.RuneDisable : WeatherEfficientType.AllEfficient;
            }
            return SpellTools.weatherActived ? WeatherEfficientType.AllDisable : WeatherEfficientType.DamageDown;
        }
        #endregion

        #region 符文
        public Rune rune
        {
            get { return m_rune; }
            set { EquipRune(value); }
        }

        public bool isContainRune
        {
            get { return m_rune != null; }
        }

        /// <summary>
        /// True while the weather suppresses the equipped rune.
        /// </summary>
        public bool isRuneDiable
        {
            get
            {
                WeatherEfficientType type = GetWeatherEfficientType();
                return type == WeatherEfficientType.RuneDisable || type == WeatherEfficientType.AllDisable;
            }
        }

        /// <summary>
        /// Which of the spell's runes is active (0 or 1), -1 for none or a suppressed one.
        /// </summary>
        public int runeType
        {
            get
            {
                int type;
                bool isGold;
                SpellTools.GetSpellRuneType(this, out type, out isGold);
                return type;
            }
        }

        public RuneEquipState GetRuneEquipState(string runeName)
        {
            if (m_rune == null || m_rune.name != runeName)
            {
                return RuneEquipState.None;
            }
            return m_rune.isGold ? RuneEquipState.Gold : RuneEquipState.Normal;
        }

        public T GetRune<T>() where T : Rune
        {
            return m_rune as T;
        }

        /// <summary>
        /// Only a rune made for this spell fits it.
        /// </summary>
        public bool IsCanEquip(Rune rune)
        {
            return rune != null && rune.config.IsMatch(name);
        }

        /// <summary>
        /// Puts the rune on the spell (null takes it off); a rune held before is let go. The
        /// player is saved.
        /// </summary>
        public void EquipRune(Rune rune)
        {
            if (m_rune != null && m_rune != rune)
            {
                m_rune.equipSpell = null;
            }
            m_rune = rune;
            if (rune != null)
            {
                rune.equipSpell = this;
            }
            GameManager.IN.player.Save();
        }

        /// <summary>
        /// Takes the rune off; it goes nowhere, so a replaced rune is gone.
        /// </summary>
        public void UnloadRune()
        {
            EquipRune(null);
        }

        /// <summary>
        /// Takes the rune off and disposes of it.
        /// </summary>
        public void DestoryEquipRune()
        {
            Rune old = m_rune;
            UnloadRune();
            if (old != null)
            {
                old.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Casts the spell in the running level: pays its cost and starts its magic actor, which is
        /// returned (null when it has none). The sender is the menu element that cast it.
        /// </summary>
        public MagicActor Spawn(object sender = null)
        {
            MagicActor actor = MagicActor.Spawn(this, sender);
            if (actor != null)
            {
                GameManager.IN.player.DecreaseMana(cost);
            }
            return actor;
        }

        public void Dispose()
        {
            if (m_rune != null)
            {
                m_rune.Dispose();
                m_rune = null;
            }
        }
    }
}
