/*
 * Holds the static spell helpers used elsewhere in the game, in these groups: whether a spell may
 * be cast now, filling a description template from the spell's upgrade parameters, adjusting
 * damage, mana cost and cooldown by level, finding which of a spell's runes is active, and turning
 * a rune's tuning values into a comma-separated string and back. Most lookups branch first on
 * spell.typeIdx (0 to 4, labelled attack, fire, thunder, ice and special in the regions below) and
 * then on the exact spell name. The only shared state is the static weatherActived flag, which
 * GetSpellRuneType reads before it checks any rune names. The two ParseRuneParamString overloads
 * mirror each other, so a string written by the first can be read back by the second.
 */
using System;
using System.Text;

namespace Com.Game.Spell
{
    /// <summary>
    /// 技能工具
    /// </summary>
    public static class SpellTools
    {
        /// <summary>
        /// 天气优先激活
        /// </summary>
        private static bool m_weatherActived;

        /// <summary>
        /// 天气符文激活
        /// </summary>
        public static bool weatherActived
        {
            // Process-wide switch read only by GetSpellRuneType in this class. While it is false,
            // the spell's weather type is never asked for and runes are looked up by name as
            // usual.
            get
            {
                return m_weatherActived;
            }
            // The field is static, so a value set here applies to every spell until it is set
            // again. Setting it triggers nothing else.
            set
            {
                m_weatherActived = value;
            }
        }

        /// <summary>
        /// 技能是否可以合成
        /// </summary>
        /// <param name="spell"></param>
        /// <returns></returns>
        public static bool IsSpellCanSpawn(BaseSpell spell)
        {
            // This is an exact, case-sensitive string comparison. Only 浮空结晶 has the extra crystal
            // gate; every other spell goes straight to the mana test.
            if (spell.name == "浮空结晶")
            {
                // The crystal gate is checked before mana, so a blocked crystal returns false
                // without the mana test being run.
                if (!GameManager.IN.player.isCanSpawnCrystal)
                {
                    // 不能生成结晶
                    return false;
                }            
            }

            // spell.cost is passed as it stands. This method does not itself call ApplySpellCost,
            // so any level adjustment counts only if it is already part of that value.
            if (!GameManager.IN.player.IsManaEnouge(spell.cost))
            {
                // 魔法无法支付
                return false;
            }

            // Reaching here means the crystal gate, where it applies, and the mana test have both
            // passed.
            return true;
        }

        /// <summary>
        /// 格式化技能描述
        /// </summary>
        /// <param name="str"></param>
        /// <param name="spell"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static string Format(string str, BaseSpell spell, params int[] position)
        {
            // The number of entries in position sets how many arguments are built. Argument i is
            // always read from upgradeParam[i], counting from 0, so the first len upgrade
            // parameters are used in order.
            int len = position.Length;
            // One string per placeholder {0} to {len-1} in the template. An empty position gives
            // an empty array, and a template with no placeholders then comes back unchanged.
            string[] args = new string[len];

            for (int i = 0; i < len; i++)
            {
                // upgradeParam must hold at least len entries, or indexing throws. stringValue is
                // the configured text, used without converting it to a number.
                string value = spell.config.upgradeParam[i].stringValue;
                // A leading minus sign is dropped so the description shows the amount without a
                // sign: "-5" becomes "5" and "5" stays "5". Only one leading '-' is removed, so
                // "--5" becomes "-5".
                if (value.StartsWith("-"))
                {
                    // Substring(1, Length - 1) keeps everything after the first character; a lone
                    // "-" becomes an empty string.
                    value = value.Substring(1, value.Length - 1);
                }
                args[i] = value;
            }

            // The string[] binds to the params object[] parameter through array covariance, so
            // each element fills one placeholder. For example, "Deals {0}, costs {1}" with
            // upgradeParam values "-12" and "3" and two positions gives "Deals 12, costs 3". A
            // placeholder index of len or more throws FormatException, and extra arguments are
            // ignored.
            str = string.Format(str, args);

            return str;
        }

        /// <summary>
        /// 应用技能伤害
        /// </summary>
        /// <param name="spell"></param>
        /// <param name="baseDamage"></param>
        /// <returns></returns>
        public static float ApplySpellDamage(BaseSpell spell, float baseDamage)
        {
            // 检查攻击技能
            switch (spell.typeIdx)
            {
                // Only typeIdx 0 has adjustments. For 1 to 4, and for any other value, the switch
                // falls through and baseDamage is returned unchanged.
                case 0:
                    #region 攻击性技能

                    // 抛锚, 流星 and 破碎球 gain upgradeParam[0].floatValue per level, added to the base.
                    // For example, base 10, floatValue 2 and level 3 give 10 + 2 * 3 = 16. At
                    // level 0 no bonus is added. Names not listed fall through unchanged.
                    switch (spell.name)
                    {
                        // 攻击性技能

                        case "抛锚":
                            // 增加：伤害
                            baseDamage += spell.config.upgradeParam[0].floatValue * spell.level;
                            break;
                        case "流星":
                            // 增加：伤害
                            baseDamage += spell.config.upgradeParam[0].floatValue * spell.level;
                            break;
                        // 愤怒的小鸟, 群星坠落, 一锤必杀 and 回旋镖 are matched but add nothing, so their damage
                        // stays at the base value.
                        case "愤怒的小鸟":
                            break;
                        case "群星坠落":
                            break;
                        case "一锤必杀":
                            break;
                        case "回旋镖":
                            break;
                        case "破碎球":
                            // 增加：伤害
                            baseDamage += spell.config.upgradeParam[0].floatValue * spell.level;
                            break;
                    }

                    #endregion

                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }

            // baseDamage is a float passed by value, so only the returned number carries the
            // adjustment; the caller's variable is not changed.
            return baseDamage;
        }

        /// <summary>
        /// 应用技能魔法消耗
        /// </summary>
        /// <param name="spell"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        public static float ApplySpellCost(BaseSpell spell, float baseValue)
        {
            // 检查攻击技能
            switch (spell.typeIdx)
            {
                // This uses the same typeIdx gate as ApplySpellDamage: only attack spells are
                // adjusted, and every other group returns baseValue as given.
                case 0:
                    #region 攻击性技能

                    // The spells that grow read upgradeParam[1] here, while damage read [0]. The
                    // configuration for 抛锚, 流星 and 破碎球 therefore needs at least two upgrade
                    // parameters, or indexing throws.
                    switch (spell.name)
                    {
                        // 攻击性技能

                        case "抛锚":
                            // 增加：消耗
                            baseValue += spell.config.upgradeParam[1].floatValue * spell.level;
                            break;
                        case "流星":
                            // 增加：消耗
                            baseValue += spell.config.upgradeParam[1].floatValue * spell.level;
                            break;
                        // 愤怒的小鸟 reads upgradeParam[0] and subtracts, so its cost falls as level
                        // rises. For example, base 20, floatValue 1.5 and level 4 give 20 - 6 =
                        // 14. Nothing here bounds the result, so a product larger than the base
                        // gives a negative value.
                        case "愤怒的小鸟":
                            // 减少：消耗
                            baseValue -= spell.config.upgradeParam[0].floatValue * spell.level;
                            break;
                        // 群星坠落, 一锤必杀 and 回旋镖 are matched but leave the cost at the base value.
                        case "群星坠落":

                            break;
                        case "一锤必杀":

                            break;
                        case "回旋镖":

                            break;
                        case "破碎球":
                            // 增加：消耗
                            baseValue += spell.config.upgradeParam[1].floatValue * spell.level;
                            break;
                    }

                    #endregion

                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }

            // The adjusted cost is returned; IsSpellCanSpawn in this class does not call this
            // method.
            return baseValue;
        }

        /// <summary>
        /// 应用技能冷却时间
        /// </summary>
        /// <param name="spell"></param>
        /// <param name="baseValue"></param>
        /// <returns></returns>
        public static float ApplySpellCooldown(BaseSpell spell, float baseValue)
        {
            // 检查攻击技能
            switch (spell.typeIdx)
            {
                // This uses the same typeIdx gate again; only attack spells can change cooldown.
                case 0:
                    #region 攻击性技能

                    // Only 抛锚 changes cooldown here. It reads upgradeParam[1], the same entry
                    // ApplySpellCost uses for 抛锚, so its cost and cooldown both grow by that value
                    // times level. For example, base 5, floatValue 0.5 and level 2 give a cooldown
                    // of 6.
                    switch (spell.name)
                    {
                        // 攻击性技能

                        case "抛锚":
                            // 增加：冷却
                            baseValue += spell.config.upgradeParam[1].floatValue * spell.level;
                            break;
                        // 流星 and the remaining attack spells are matched but keep the base
                        // cooldown.
                        case "流星":

                            break;
                        case "愤怒的小鸟":

                            break;
                        case "群星坠落":

                            break;
                        case "一锤必杀":

                            break;
                        case "回旋镖":

                            break;
                        case "破碎球":

                            break;
                    }

                    #endregion

                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
                case 4:
                    break;
            }

            // Returned as computed, with no lower or upper bound applied.
            return baseValue;
        }

        /// <summary>
        /// 检索符文
        /// </summary>
        /// <param name="spell"></param>
        /// <param name="runeName"></param>
        /// <param name="isGold"></param>
        /// <returns></returns>
        private static bool _GetSpellRuneType(BaseSpell spell, string runeName, ref bool isGold)
        {
            // The spell is asked about one rune name. Any state other than None counts as
            // equipped, whatever the gold status.
            RuneEquipState state = spell.GetRuneEquipState(runeName);

            if (state != RuneEquipState.None)
            {
                // isGold becomes true only for Gold; any other equipped state sets it false and
                // overwrites a value left by an earlier call for another rune.
                isGold = state == RuneEquipState.Gold ? true : false;

                // true tells the caller this rune is equipped, so it can set the matching runeType
                // index.
                return true;
            }

            // When the rune is absent isGold is left as it was, so a rune found by an earlier call
            // keeps its gold state.
            return false;
        }

        /// <summary>
        /// 检索技能符文
        /// </summary>
        /// <param name="spell"></param>
        /// <param name="runeType"></param>
        public static bool GetSpellRuneType(BaseSpell spell, out int runeType, out bool isGold)
        {
            // The weather check runs first, so while it suppresses runes none of the name lookups
            // below run at all.
            if (m_weatherActived)
            {
                // Only AllDisable and RuneDisable suppress runes. Any other weather type continues
                // to the normal lookup as if the flag were off.
                WeatherEfficientType efficientType = spell.GetWeatherEfficientType();

                if (efficientType == WeatherEfficientType.AllDisable ||
                    efficientType == WeatherEfficientType.RuneDisable)
                {
                    // 天气抑制符文
                    runeType = -1;
                    // Both out parameters must be assigned before returning, so they get -1 and
                    // false before spell.rune is checked.
                    isGold = false;
                    
                    // In this branch isGold comes from the spell's rune object, not from
                    // GetRuneEquipState. A caller can therefore still see the gold status of a
                    // suppressed rune; with no rune object it stays false.
                    if(spell.rune != null)
                    {
                        isGold = spell.rune.isGold;
                    }

                    // Returning false with runeType -1 gives the same result as having no rune,
                    // except that isGold may be true.
                    return false;
                }
            }

            string name = spell.name;
            int level = spell.level;

            // These defaults make any unmatched typeIdx or spell name return false with runeType
            // -1 and isGold false.
            runeType = -1;
            isGold = false;

            // typeIdx values 0 to 4 each have a region below; any other value skips every lookup
            // and keeps the defaults.
            switch (spell.typeIdx)
            {
                case 0:
                    #region 攻击性技能

                    // Each attack spell checks a single rune name, so runeType ends as 0 when that
                    // rune is equipped and stays -1 otherwise.
                    switch (spell.name)
                    {
                        // 攻击性技能

                        case "抛锚":

                            #region 符文激活

                            // isGold is passed by ref so the helper changes it only when the rune
                            // is found.
                            if (_GetSpellRuneType(spell, "永无休止", ref isGold))
                            {
                                runeType = 0;
                            } 

                            #endregion

                            break;
                        case "流星":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "陨石爆炸", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "愤怒的小鸟":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "怒不可遏", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "群星坠落":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "冲击波", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "一锤必杀":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "再来一锤", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "回旋镖":
                            #region 符文激活

                            if (_GetSpellRuneType(spell, "十字回旋镖", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "破碎球":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "强拆", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                    }

                    #endregion

                    break;
                case 1:
                    #region 火系技能

                    // Fire spells check two rune names in a fixed order: the first maps to
                    // runeType 0 and the second to 1. If both are equipped, the later check wins.
                    // For example, 降级 Gold plus 燃烧余烬 non-gold gives runeType 1 and isGold false.
                    switch (spell.name)
                    {
                        case "火球":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "降级", ref isGold))
                            {
                                runeType = 0;
                            }

                            // This second call changes isGold only when it returns true. If only
                            // the first rune is equipped, isGold keeps that rune's gold state.
                            if (_GetSpellRuneType(spell, "燃烧余烬", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "火箭":

                            #region 符文激活

                            // 火箭 follows the same two-rune pattern; if only 灼烧 is equipped,
                            // runeType is 1 and the first check leaves isGold false.
                            if (_GetSpellRuneType(spell, "火焰长矛", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "灼烧", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "点燃":

                            #region 符文激活
                            
                            // 点燃 follows the same order rule: 灼热烈焰 overrides 炎爆术 when both are
                            // equipped.
                            if (_GetSpellRuneType(spell, "炎爆术", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "灼热烈焰", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "火柱":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "烈焰打击", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "火焰之息", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "高温射线":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "火焰冲击", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "纵火狂人", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "燃烧之魂":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "燃烧之怒", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "振奋", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                    }

                    #endregion
                    break;
                case 2:
                    #region 雷系技能

                    // Thunder spells use the same two-rune pattern as the fire group: index 0 for
                    // the first name, index 1 for the second, and the second wins when both are
                    // equipped.
                    switch (spell.name)
                    {
                        case "球形雷":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "雷霆释放", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "热能追踪", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "小雨云":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "折射", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "闪光冲击", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "闪电链":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "连锁", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "传导", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "闪电护盾":
                            
                            #region 符文激活

                            if (_GetSpellRuneType(spell, "滚雷", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "充能", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "雷神之锤":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "闪电分叉", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "蔓延", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "大型雨云":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "静电力场", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "风暴之力", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "落雷":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "雷霆召唤", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "静电回音", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                    }

                    #endregion
                    break;
                case 3:
                    #region 冰系技能

                    // Ice spells use the same two-rune ordering, with the second name taking
                    // precedence.
                    switch (spell.name)
                    {
                        case "冻结":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "冰霜冲击", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "深度冻结", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "冰霜漩涡":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "绝对零度", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "刺骨寒意", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "冰棱体":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "穿透", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "霜之祝福", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "霜冻新星":

                            runeType = 25;

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "寒霜", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "冰霜之力", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "冰锥":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "冰锥下落", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "冰柱", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "冰雹":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "冰冷血脉", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "霜冻之心", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "急冻":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "快速冷却", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "法力冻结", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                        case "冰冷之触":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "冰霜灵气", ref isGold))
                            {
                                runeType = 0;
                            }

                            if (_GetSpellRuneType(spell, "冰冷智慧", ref isGold))
                            {
                                runeType = 1;
                            }

                            #endregion

                            break;
                    }

                    #endregion
                    break;
                case 4:
                    #region 特殊技能

                    // Special spells check one rune name each, like the attack group, so runeType
                    // is 0 or stays -1.
                    switch (spell.name)
                    {
                        case "吹":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "风之恩赐", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "浮空结晶":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "牺牲", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "变天":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "气候主宰", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "鬼哭":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "心灵惊骇", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "黑洞":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "神秘领域", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "集气弹":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "元素集中", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "挪移":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "祈愿", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                        case "风之护盾":

                            #region 符文激活

                            if (_GetSpellRuneType(spell, "气流", ref isGold))
                            {
                                runeType = 0;
                            }

                            #endregion

                            break;
                    }

                    #endregion
                    break;
            }

            // Returns true whenever runeType ended up other than -1. Callers read runeType to
            // learn which of the spell's runes applies and isGold to learn its gold state.
            return runeType != -1;
        }

        /// <summary>
        /// 解析符文值
        /// </summary>
        /// <param name="rune"></param>
        /// <returns></returns>
        public static string ParseRuneParamString(Rune rune)
        {
            // Each branch tests the concrete type with `is` and then casts with `as`. The first
            // matching branch wins, so the chain order decides which branch handles a type that
            // derives from another listed one. A null rune matches no branch and falls through to
            // the empty string.
            if (rune is BreathOfFire)
            {
                BreathOfFire r = rune as BreathOfFire;
                // Adding string.Empty turns a single number into its current-culture text.
                // Branches with several values join them with ',' in a fixed field order, which
                // the two-argument overload reads back by position.
                return r.costReduce + string.Empty;
            }
            else if (rune is BurningEmbers)
            {
                BurningEmbers r = rune as BurningEmbers;
                return r.chanceRate + string.Empty;
            }
            else if (rune is BurningWrath)
            {
                BurningWrath r = rune as BurningWrath;
                // For example, changeRate 0.3 and damageMultiply 2 give "0.3,2".
                return r.changeRate + "," + r.damageMultiply + string.Empty;
            }
            else if (rune is Cauterize)
            {
                Cauterize r = rune as Cauterize;
                return r.chanceRate + "," + r.killLife + string.Empty;
            }
            else if (rune is Downgrade)
            {
                Downgrade r = rune as Downgrade;
                // Three values, in this order: costReduce, damageReduce, cooldownReduce. For
                // example, 0.2, 0.1 and 0.5 give "0.2,0.1,0.5".
                return r.costReduce + "," + r.damageReduce + "," + r.cooldownReduce + string.Empty;
            }
            else if (rune is FireBlast)
            {
                FireBlast r = rune as FireBlast;
                return r.chanceRate + "," + r.damageMultiply + string.Empty;
            }
            else if (rune is FireLance)
            {
                FireLance r = rune as FireLance;
                // FireLance also writes three values, with maxDamageUp first and cooldownUp last.
                return r.maxDamageUp + "," + r.costUp + "," + r.cooldownUp + string.Empty;
            }
            else if (rune is Flamestrike)
            {
                Flamestrike r = rune as Flamestrike;
                return r.flameLength + string.Empty;
            }
            else if (rune is Pyroblast)
            {
                Pyroblast r = rune as Pyroblast;
                return r.touchDamage + "," + r.touchCost + string.Empty;
            }
            else if (rune is Pyromaniac)
            {
                Pyromaniac r = rune as Pyromaniac;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is Rouse)
            {
                Rouse r = rune as Rouse;
                return r.addDuration + string.Empty;
            }
            else if (rune is SearingFlames)
            {
                SearingFlames r = rune as SearingFlames;
                return r.damagePerSecond + string.Empty;
            }
            else if (rune is AbsoluteZero)
            {
                AbsoluteZero r = rune as AbsoluteZero;
                // vortexCount comes first; the reading overload casts it back to int.
                return r.vortexCount + "," + r.freezeDuration + string.Empty;
            }
            else if (rune is BrainFreeze)
            {
                BrainFreeze r = rune as BrainFreeze;
                return r.chanceRate + string.Empty;
            }
            else if (rune is ColdSnap)
            {
                ColdSnap r = rune as ColdSnap;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is DeepFreeze)
            {
                DeepFreeze r = rune as DeepFreeze;
                return r.extraDamage + string.Empty;
            }
            else if (rune is FrostBlast)
            {
                FrostBlast r = rune as FrostBlast;
                // The text is built from the field m_hitRangeMul, the same field the reading
                // overload assigns.
                return r.m_hitRangeMul + string.Empty;
            }
            else if (rune is FrostBless)
            {
                FrostBless r = rune as FrostBless;
                return r.powerRecovery + string.Empty;
            }
            else if (rune is FrostPresence)
            {
                FrostPresence r = rune as FrostPresence;
                return r.chanceRate + "," + r.duration + string.Empty;
            }
            else if (rune is FrozenPower)
            {
                FrozenPower r = rune as FrozenPower;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is HeartOfFrost)
            {
                HeartOfFrost r = rune as HeartOfFrost;
                return r.speenDownMul + "," + r.speedDownDuration + string.Empty;
            }
            else if (rune is HeavyFrost)
            {
                HeavyFrost r = rune as HeavyFrost;
                return r.damageUp + string.Empty;
            }
            else if (rune is IcicleFall)
            {
                IcicleFall r = rune as IcicleFall;
                // IcicleFall writes three values, with the count first; the reading overload
                // truncates that count to int.
                return r.icicleCount + "," + r.icicleDamage + "," + r.icicleCost + string.Empty;
            }
            else if (rune is IcyVeins)
            {
                IcyVeins r = rune as IcyVeins;
                return r.costReduce + string.Empty;
            }
            else if (rune is ManaFreeze)
            {
                ManaFreeze r = rune as ManaFreeze;
                return r.duration + string.Empty;
            }
            else if (rune is Pierce)
            {
                Pierce r = rune as Pierce;
                // strikeFactor comes first and strikeCount second, the order the reading overload
                // expects.
                return r.strikeFactor + "," + r.strikeCount + string.Empty;
            }
            else if (rune is PiercingChill)
            {
                PiercingChill r = rune as PiercingChill;
                return r.freezeChanceRate + string.Empty;
            }
            else if (rune is PillarOfFrost)
            {
                PillarOfFrost r = rune as PillarOfFrost;
                return r.icicleLength + "," + r.speedDown + string.Empty;
            }
            else if (rune is CallOfThunder)
            {
                CallOfThunder r = rune as CallOfThunder;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is Chaining)
            {
                Chaining r = rune as Chaining;
                return r.jumpCount + string.Empty;
            }
            else if (rune is Charging)
            {
                Charging r = rune as Charging;
                return r.duration + "," + r.secondDamageReduce + string.Empty;
            }
            else if (rune is Conduction)
            {
                Conduction r = rune as Conduction;
                return r.jumpDamage + string.Empty;
            }
            else if (rune is FlashShock)
            {
                FlashShock r = rune as FlashShock;
                return r.damageUp + string.Empty;
            }
            else if (rune is HeatSeeker)
            {
                HeatSeeker r = rune as HeatSeeker;
                return r.hitRenge + string.Empty;
            }
            else if (rune is LightningForked)
            {
                LightningForked r = rune as LightningForked;
                return r.chanceRate + "," + r.spreadDamageInherit + string.Empty;
            }
            else if (rune is Refraction)
            {
                Refraction r = rune as Refraction;
                return r.jumpCount + "," + r.damageReduce + string.Empty;
            }
            else if (rune is RollingThunder)
            {
                RollingThunder r = rune as RollingThunder;
                return r.secondDamageUp + "," + r.totalDamageUp + string.Empty;
            }
            else if (rune is Spread)
            {
                Spread r = rune as Spread;
                return r.damageInherit + string.Empty;
            }
            else if (rune is StaticEcho)
            {
                StaticEcho r = rune as StaticEcho;
                return r.secondDamage + "," + r.duration + string.Empty;
            }
            else if (rune is StaticField)
            {
                StaticField r = rune as StaticField;
                return r.missRate + string.Empty;
            }
            else if (rune is StormPower)
            {
                StormPower r = rune as StormPower;
                return r.extraDamage + string.Empty;
            }
            else if (rune is UnleashedLightning)
            {
                UnleashedLightning r = rune as UnleashedLightning;
                return r.bombRadius + string.Empty;
            }
            else if (rune is BlastWave)
            {
                BlastWave r = rune as BlastWave;
                return r.externalDamage + string.Empty;
            }
            else if (rune is CrossBoomerang)
            {
                CrossBoomerang r = rune as CrossBoomerang;
                return r.damageUp + string.Empty;
            }
            else if (rune is Demolition)
            {
                Demolition r = rune as Demolition;
                return r.secondDamage + string.Empty;
            }
            else if (rune is Furious)
            {
                Furious r = rune as Furious;
                return r.chanceRate + "," + r.damageMultiple + string.Empty;
            }
            else if (rune is HammerInAnEndlessStream)
            {
                HammerInAnEndlessStream r = rune as HammerInAnEndlessStream;
                // spawnNumber comes first and is read back as an int; spawnCostMultiply comes
                // second.
                return r.spawnNumber + "," + r.spawnCostMultiply + string.Empty;
            }
            else if (rune is MeteorExplosion)
            {
                MeteorExplosion r = rune as MeteorExplosion;
                // MeteorExplosion writes three values: touchDamage, touchCost, touchTime.
                return r.touchDamage + "," + r.touchCost + "," + r.touchTime + string.Empty;
            }
            else if (rune is OneMoreChance)
            {
                OneMoreChance r = rune as OneMoreChance;
                return r.chanceRate + string.Empty;
            }
            else if (rune is Airflow)
            {
                Airflow r = rune as Airflow;
                return r.chanceRate + string.Empty;
            }
            else if (rune is ArcaneField)
            {
                ArcaneField r = rune as ArcaneField;
                return r.chanceRate + string.Empty;
            }
            else if (rune is GraceOfAir)
            {
                GraceOfAir r = rune as GraceOfAir;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is Invocation)
            {
                Invocation r = rune as Invocation;
                return r.cooldownReduce + string.Empty;
            }
            else if (rune is PsychicHorror)
            {
                PsychicHorror r = rune as PsychicHorror;
                return r.chanceRate + string.Empty;
            }
            else if (rune is Sacrifice)
            {
                Sacrifice r = rune as Sacrifice;
                return r.magicPowerRecovery + string.Empty;
            }
            else if (rune is WeatherMastery)
            {
                WeatherMastery r = rune as WeatherMastery;
                return r.addDuration + string.Empty;
            }

            // Rune types with no branch here, and null, give an empty string. Passing that string
            // back to the other overload throws in float.Parse.
            return string.Empty;
        }

        /// <summary>
        /// 解析符文值
        /// </summary>
        /// <param name="rune"></param>
        /// <param name="paramString"></param>
        public static void ParseRuneParamString(Rune rune, string paramString)
        {
            // The string must be in the form the other overload writes: numbers separated by
            // commas. A null string throws here, and an empty string splits into one empty item.
            string[] param = paramString.Split(',');
            float[] paramValue = new float[param.Length];

            // Every item is parsed before the rune type is checked, so a malformed item throws
            // even for a rune type that no branch handles.
            for (int i = 0; i < param.Length; i++)
            {
                // float.Parse uses the current culture, like the number-to-text conversion in the
                // writing overload. Text written and read under the same culture therefore
                // round-trips, while an empty item or non-numeric text throws FormatException.
                paramValue[i] = float.Parse(param[i]);
            }

            // The branch order and field order mirror the writing overload. Each branch reads only
            // as many values as it needs: too few items throw IndexOutOfRangeException, and extra
            // items are ignored.
            if (rune is BreathOfFire)
            {
                BreathOfFire r = rune as BreathOfFire;
                // For example, "0.15" sets costReduce to 0.15 and changes no other field.
                r.costReduce = paramValue[0];
            }
            else if (rune is BurningEmbers)
            {
                BurningEmbers r = rune as BurningEmbers;
                r.chanceRate = paramValue[0];
            }
            else if (rune is BurningWrath)
            {
                // For example, "0.3,2" sets changeRate 0.3 and damageMultiply 2, the reverse of
                // the reading overload's example.
                BurningWrath r = rune as BurningWrath;
                r.changeRate = paramValue[0];
                r.damageMultiply = paramValue[1];
            }
            else if (rune is Cauterize)
            {
                Cauterize r = rune as Cauterize;
                r.chanceRate = paramValue[0];
                r.killLife = paramValue[1];
            }
            else if (rune is Downgrade)
            {
                // For example, "0.2,0.1,0.5" sets costReduce 0.2, damageReduce 0.1 and
                // cooldownReduce 0.5.
                Downgrade r = rune as Downgrade;
                r.costReduce = paramValue[0];
                r.damageReduce = paramValue[1];
                r.cooldownReduce = paramValue[2];
            }
            else if (rune is FireBlast)
            {
                FireBlast r = rune as FireBlast;
                r.chanceRate = paramValue[0];
                r.damageMultiply = paramValue[1];
            }
            else if (rune is FireLance)
            {
                FireLance r = rune as FireLance;
                r.maxDamageUp = paramValue[0];
                r.costUp = paramValue[1];
                r.cooldownUp = paramValue[2];
            }
            else if (rune is Flamestrike)
            {
                Flamestrike r = rune as Flamestrike;
                r.flameLength = paramValue[0];
            }
            else if (rune is Pyroblast)
            {
                Pyroblast r = rune as Pyroblast;
                r.touchDamage = paramValue[0];
                r.touchCost = paramValue[1];
            }
            else if (rune is Pyromaniac)
            {
                Pyromaniac r = rune as Pyromaniac;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is Rouse)
            {
                Rouse r = rune as Rouse;
                r.addDuration = paramValue[0];
            }
            else if (rune is SearingFlames)
            {
                SearingFlames r = rune as SearingFlames;
                r.damagePerSecond = paramValue[0];
            }
            else if (rune is AbsoluteZero)
            {
                AbsoluteZero r = rune as AbsoluteZero;
                // The (int) cast truncates toward zero, so "2.9" gives 2 vortexes and "-1.5" gives
                // -1. The second value stays a float.
                r.vortexCount = (int)paramValue[0];
                r.freezeDuration = paramValue[1];
            }
            else if (rune is BrainFreeze)
            {
                BrainFreeze r = rune as BrainFreeze;
                r.chanceRate = paramValue[0];
            }
            else if (rune is ColdSnap)
            {
                ColdSnap r = rune as ColdSnap;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is DeepFreeze)
            {
                DeepFreeze r = rune as DeepFreeze;
                r.extraDamage = paramValue[0];
            }
            else if (rune is FrostBlast)
            {
                FrostBlast r = rune as FrostBlast;
                r.m_hitRangeMul = paramValue[0];
            }
            else if (rune is FrostBless)
            {
                FrostBless r = rune as FrostBless;
                r.powerRecovery = paramValue[0];
            }
            else if (rune is FrostPresence)
            {
                FrostPresence r = rune as FrostPresence;
                r.chanceRate = paramValue[0];
                r.duration = paramValue[1];
            }
            else if (rune is FrozenPower)
            {
                FrozenPower r = rune as FrozenPower;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is HeartOfFrost)
            {
                HeartOfFrost r = rune as HeartOfFrost;
                r.speenDownMul = paramValue[0];
                r.speedDownDuration = paramValue[1];
            }
            else if (rune is HeavyFrost)
            {
                HeavyFrost r = rune as HeavyFrost;
                r.damageUp = paramValue[0];
            }
            else if (rune is IcicleFall)
            {
                IcicleFall r = rune as IcicleFall;
                // The icicle count is truncated the same way, while damage and cost keep their
                // fractions.
                r.icicleCount = (int)paramValue[0];
                r.icicleDamage = paramValue[1];
                r.icicleCost = paramValue[2];
            }
            else if (rune is IcyVeins)
            {
                IcyVeins r = rune as IcyVeins;
                r.costReduce = paramValue[0];
            }
            else if (rune is ManaFreeze)
            {
                ManaFreeze r = rune as ManaFreeze;
                r.duration = paramValue[0];
            }
            else if (rune is Pierce)
            {
                Pierce r = rune as Pierce;
                r.strikeFactor = paramValue[0];
                // strikeCount is the second value here and is truncated to int; strikeFactor keeps
                // its fraction.
                r.strikeCount = (int)paramValue[1];
            }
            else if (rune is PiercingChill)
            {
                PiercingChill r = rune as PiercingChill;
                r.freezeChanceRate = paramValue[0];
            }
            else if (rune is PillarOfFrost)
            {
                PillarOfFrost r = rune as PillarOfFrost;
                r.icicleLength = paramValue[0];
                r.speedDown = paramValue[1];
            }
            else if (rune is CallOfThunder)
            {
                CallOfThunder r = rune as CallOfThunder;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is Chaining)
            {
                Chaining r = rune as Chaining;
                // A jump count of "3.7" becomes 3.
                r.jumpCount = (int)paramValue[0];
            }
            else if (rune is Charging)
            {
                Charging r = rune as Charging;
                r.duration = paramValue[0];
                r.secondDamageReduce = paramValue[1];
            }
            else if (rune is Conduction)
            {
                Conduction r = rune as Conduction;
                r.jumpDamage = paramValue[0];
            }
            else if (rune is FlashShock)
            {
                FlashShock r = rune as FlashShock;
                r.damageUp = paramValue[0];
            }
            else if (rune is HeatSeeker)
            {
                HeatSeeker r = rune as HeatSeeker;
                r.hitRenge = paramValue[0];
            }
            else if (rune is LightningForked)
            {
                LightningForked r = rune as LightningForked;
                r.chanceRate = paramValue[0];
                r.spreadDamageInherit = paramValue[1];
            }
            else if (rune is Refraction)
            {
                Refraction r = rune as Refraction;
                // jumpCount is truncated to int, and damageReduce is taken as parsed.
                r.jumpCount = (int)paramValue[0];
                r.damageReduce = paramValue[1];
            }
            else if (rune is RollingThunder)
            {
                RollingThunder r = rune as RollingThunder;
                r.secondDamageUp = paramValue[0];
                r.totalDamageUp = paramValue[1];
            }
            else if (rune is Spread)
            {
                Spread r = rune as Spread;
                r.damageInherit = paramValue[0];
            }
            else if (rune is StaticEcho)
            {
                StaticEcho r = rune as StaticEcho;
                r.secondDamage = paramValue[0];
                r.duration = paramValue[1];
            }
            else if (rune is StaticField)
            {
                StaticField r = rune as StaticField;
                r.missRate = paramValue[0];
            }
            else if (rune is StormPower)
            {
                StormPower r = rune as StormPower;
                r.extraDamage = paramValue[0];
            }
            else if (rune is UnleashedLightning)
            {
                UnleashedLightning r = rune as UnleashedLightning;
                r.bombRadius = paramValue[0];
            }
            else if (rune is BlastWave)
            {
                BlastWave r = rune as BlastWave;
                r.externalDamage = paramValue[0];
            }
            else if (rune is CrossBoomerang)
            {
                CrossBoomerang r = rune as CrossBoomerang;
                // damageUp is cast to int on this branch, so "12.7" sets 12.
                r.damageUp = (int)paramValue[0];
            }
            else if (rune is Demolition)
            {
                Demolition r = rune as Demolition;
                r.secondDamage = paramValue[0];
            }
            else if (rune is Furious)
            {
                Furious r = rune as Furious;
                r.chanceRate = paramValue[0];
                r.damageMultiple = paramValue[1];
            }
            else if (rune is HammerInAnEndlessStream)
            {
                HammerInAnEndlessStream r = rune as HammerInAnEndlessStream;
                // spawnNumber is truncated to int; spawnCostMultiply keeps its fraction.
                r.spawnNumber = (int)paramValue[0];
                r.spawnCostMultiply = paramValue[1];
            }
            else if (rune is MeteorExplosion)
            {
                MeteorExplosion r = rune as MeteorExplosion;
                // MeteorExplosion needs three items, one each for touchDamage, touchCost and
                // touchTime.
                r.touchDamage = paramValue[0];
                r.touchCost = paramValue[1];
                r.touchTime = paramValue[2];
            }
            else if (rune is OneMoreChance)
            {
                OneMoreChance r = rune as OneMoreChance;
                r.chanceRate = paramValue[0];
            }
            else if (rune is Airflow)
            {
                Airflow r = rune as Airflow;
                r.chanceRate = paramValue[0];
            }
            else if (rune is ArcaneField)
            {
                ArcaneField r = rune as ArcaneField;
                r.chanceRate = paramValue[0];
            }
            else if (rune is GraceOfAir)
            {
                GraceOfAir r = rune as GraceOfAir;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is Invocation)
            {
                Invocation r = rune as Invocation;
                r.cooldownReduce = paramValue[0];
            }
            else if (rune is PsychicHorror)
            {
                PsychicHorror r = rune as PsychicHorror;
                r.chanceRate = paramValue[0];
            }
            else if (rune is Sacrifice)
            {
                Sacrifice r = rune as Sacrifice;
                r.magicPowerRecovery = paramValue[0];
            }
            else if (rune is WeatherMastery)
            {
                // This is the last branch. For a rune type that matches none, the values are
                // parsed and then discarded, and the rune is left unchanged.
                WeatherMastery r = rune as WeatherMastery;
                r.addDuration = paramValue[0];
            }
        }
    }
}
