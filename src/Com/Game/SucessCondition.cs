/*
 * Level win conditions. Parse turns a bracketed spec into DurationCondition and KillCondition
 * objects, which track progress through OnUpdate (elapsed time) and OnActorDestory (kills) and
 * report it via IsSucess. Reset zeroes progress without changing targets. The static
 * Try…Inforamtion helpers sum kill progress across a list, keeping ordinary kill goals apart from
 * goals naming 要塞楼层 and 空中堡垒.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Com.Game
{
    public class DurationCondition : SucessCondition
    {
        public float mTime;

        public DurationCondition(float second)
        {
            duration = second;

            if (Debug.isDebugBuild)
            {
                Debug.Log(string.Format("时间条件:时间[{0}]", second));
            }
        }

        public float duration { get; private set; }

        public override void Reset()
        {
            mTime = 0;
        }

        public override bool IsSucess()
        {
            return mTime >= duration;
        }

        public override void OnUpdate()
        {
            // Accumulates Timer.deltaTime on each call; e.g. a duration of 30 is met after 60
            // calls with deltaTime 0.5.
            mTime += Timer.deltaTime;
        }
    }

    public class KillCondition : SucessCondition
    {

        public enum KillType
        {
            Tower,
            Balloon,
            Specify,
        }

        private int mKillNum;

        /// <summary>
        /// Joins specify with ';', e.g. ("a", "b") gives "a;b". Parse passes one name, so there
        /// context is that name alone.
        /// </summary>
        public KillCondition(KillType type, int count, params string[] specify)
        {
            this.type = type;
            this.count = count;

            // 拼接字符串
            context = string.Empty;

            for (int i = 0; i < specify.Length; i++)
            {
                if (i != specify.Length - 1)
                    context += specify[i] + ";";
                else
                    context += specify[i];
            }

            mKillNum = 0;
        }

        public KillType type { get; private set; }

        public string context { get; private set; }

        public int count { get; private set; }

        public int killCount { get { return mKillNum; } }

        public override void Reset()
        {
            mKillNum = 0;
        }

        public override bool IsSucess()
        {
            return mKillNum >= count;
        }

        public override void OnActorDestory(Code.Actor.Actor actor)
        {
            // Kills outside active play are ignored and do not trigger UpdateCondition.
            if (!GameProgress.isGamePlaying)
                return;

            switch (type)
            {
                case KillType.Tower:
                    if (actor is Code.Actor.Tower)
                    {
                        mKillNum += 1;
                    }
                    break;
                case KillType.Balloon:
                    if (actor is Code.Actor.Balloon)
                    {
                        mKillNum += 1;
                    }
                    break;
                // Specify compares config.name against the whole context string, for both towers
                // and balloons.
                case KillType.Specify:
                    {
                        if (actor is Code.Actor.Tower)
                        {
                            Code.Actor.Tower tower = actor as Code.Actor.Tower;
                            if (tower.config.name == this.context)
                            {
                                mKillNum += 1;
                            }
                        }
                        if (actor is Code.Actor.Balloon)
                        {
                            Code.Actor.Balloon tower = actor as Code.Actor.Balloon;
                            if (tower.config.name == this.context)
                            {
                                mKillNum += 1;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            // Called for every destroyed actor during play, whether or not it counted.
            Singleton<NRuntimeMissionInformation>.IN.UpdateCondition();
        }
    }

    public class SucessCondition
    {
        /// <summary>
        /// Sums killCount and count over KillConditions of any type whose context lacks 要塞楼层.
        /// Returns true only when some target is counted; e.g. [楼层x10][要塞楼层x1] gives a total of 10.
        /// </summary>
        public static bool TryGetActorKillInforamtion(List<SucessCondition> conditions, out int num, out int total)
        {
            num = 0;
            total = 0;

            for (int i = 0, len = conditions.Count; i < len; i++)
            {
                SucessCondition condition = conditions[i];
                if (condition is KillCondition)
                {
                    KillCondition ab = condition as KillCondition;

                    if (!ab.context.Contains("要塞楼层"))
                    {
                        KillCondition.KillType type = ab.type;
                        num += ab.killCount;
                        total += ab.count;
                    }
                }
            }
            if (total != 0)
                return true;

            return false;
        }

        /// <summary>
        /// Counts only Specify conditions whose context contains 要塞楼层 or 空中堡垒, and returns true
        /// only when their targets sum to non-zero.
        /// </summary>
        public static bool TryGetBossKillInforamtion(List<SucessCondition> conditions, out int num, out int total)
        {
            num = 0;
            total = 0;

            for (int i = 0, len = conditions.Count; i < len; i++)
            {
                SucessCondition condition = conditions[i];
                if (condition is KillCondition)
                {
                    KillCondition ab = condition as KillCondition;
                    KillCondition.KillType type = ab.type;
                    if (type != KillCondition.KillType.Specify)
                        continue;

                    if (ab.context.Contains("要塞楼层") || ab.context.Contains("空中堡垒"))
                    {
                        num += ab.killCount;
                        total += ab.count;
                    }
                }
            }
            if (total != 0)
                return true;

            return false;
        }

        public string context { get; set; }

        public virtual void Reset() { }

        /// <summary>
        /// The base condition never succeeds; only subclasses define success.
        /// </summary>
        public virtual bool IsSucess()
        {
            return false;
        }

        /// <summary>
        /// Each [...] group becomes one condition when its ']' is read. Text containing 's' is a
        /// duration with its last character cut, e.g. [90s] gives 90 seconds. Otherwise text with
        /// 'x' is a kill goal, e.g. [楼层x20] gives Tower 20 and [气球x5] gives Balloon 5; any other
        /// name gives Specify. Groups with neither letter are dropped.
        /// </summary>
        public static List<SucessCondition> Parse(string context)
        {
            List<SucessCondition> list = new List<SucessCondition>();
            string temp = string.Empty;
            for (int i = 0; i < context.Length; i++)
            {
                char c = context[i];
                if (c != '[' && c != ']')
                    temp += c;

                if (c == ']')
                {
                    if (temp.Contains("s"))
                    {
                        // Invariant culture keeps '.' as the decimal separator whatever the device
                        // locale.
                        DurationCondition d = new DurationCondition(float.Parse(temp.Substring(0, temp.Length - 1), System.Globalization.CultureInfo.InvariantCulture));
                        list.Add(d);
                    }
                    else if (temp.Contains("x"))
                    {
                        string[] ds = temp.Split('x');

                        KillCondition.KillType type = KillCondition.KillType.Specify;
                        if (ds[0] == "楼层")
                        {
                            type = KillCondition.KillType.Tower;
                        }
                        if (ds[0] == "气球")
                        {
                            type = KillCondition.KillType.Balloon;
                        }

                        // ds[1] must be an integer, or int.Parse throws.
                        KillCondition kill = new KillCondition(type, int.Parse(ds[1]), ds[0]);

                        list.Add(kill);
                    }

                    // Cleared after every ']' so each group starts empty.
                    temp = string.Empty;
                }
            }

            return list;
        }

        public virtual void OnUpdate() { }

        public virtual void OnActorDestory(Code.Actor.Actor actor) { }
    }
}
