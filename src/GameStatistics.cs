using UnityEngine;
using Code.Actor;
using System.Collections.Generic;

/// <summary>
/// Per-run counters. Kills, cost and time only change while the game is playing.
/// </summary>
public class GameStatistics
{
    /// <summary>
    /// 游戏开始计时
    /// </summary>
    private float m_time;

    /// <summary>
    /// 楼层消灭数
    /// </summary>
    private int m_towerKillNum;

    /// <summary>
    /// 气球消灭数
    /// </summary>
    private int m_balloonKillNum;

    /// <summary>
    /// 法术花费
    /// </summary>
    private float m_totalCost;

    /// <summary>
    ///  距离空中城的高度
    /// </summary>
    private float m_distanceFromTown;

    /// <summary>
    /// 记录演员类型对应的创建数量
    /// </summary>
    private Dictionary<string, int> mActorCount = new Dictionary<string, int>();

    /// <summary>
    /// 是否有效
    /// </summary>
    public bool enable
    {
        get
        {
            return GameProgress.isGamePlaying;
        }
    }

    /// <summary>
    /// 游戏时间
    /// </summary>
    public float time
    {
        get
        {
            return m_time;
        }
    }

    /// <summary>
    /// 楼层消灭数
    /// </summary>
    public int towerKillNum
    {
        get
        {
            return m_towerKillNum;
        }
    }

    /// <summary>
    /// 气球消灭数
    /// </summary>
    public int balloonKillNum
    {
        get
        {
            return m_balloonKillNum;
        }
    }

    /// <summary>
    /// 法术花费
    /// </summary>
    public float totalCost
    {
        get
        {
            return m_totalCost;
        }
    }

    /// <summary>
    /// 加速
    /// </summary>
    public bool isSpeedUp
    {
        get
        {
            // Any scale above 1 reads as sped up; setting it chooses only between 3 and 1.
            return Time.timeScale > 1;
        }
        set
        {
            if (value)
                Time.timeScale = 3;
            else
                Time.timeScale = 1;
        }
    }

    /// <summary>
    /// 击毁一个楼层
    /// </summary>
    public void KillTower()
    {
        if (!enable)
            return;

        m_towerKillNum += 1;
    }

    /// <summary>
    /// 击毁一个气球
    /// </summary>
    public void KillBalloon()
    {
        if (!enable)
            return;
        m_balloonKillNum += 1;
    }

    /// <summary>
    /// 花费
    /// </summary>
    /// <param name="cost">Cost.</param>
    public void AddCost(float cost)
    {
        if (!enable)
            return;

        m_totalCost += cost;
    }

    /// <summary>
    /// 每帧更新时间计数
    /// </summary>
    public void UpdateTime()
    {
        if (!enable)
            return;

        // Divides by timeScale so speed-up does not inflate game time. Example: 0.03 s at scale 3
        // adds 0.01 s. Scales below 1, such as a pause, add nothing.
        if (Time.timeScale >= 1.0f)
            this.m_time += Timer.appDeltaTime / Time.timeScale;
    }

    /// <summary>
    /// 主动更新统计结果，注意该方法不会自动被调用，需要手动调用
    /// </summary>
    public void UpdateFinal()
    {
        if (Tower.baseTower != null)
        {
            m_distanceFromTown = Com.Game.BaseGame.runtimeGame.skyTown.position.y - Tower.baseTower.toppest.maxY;
            return;
        }

        // With no base floor the distance counts as unlimited, so the distance condition passes.
        m_distanceFromTown = float.MaxValue;
    }

    /// <summary>
    /// 获得指定类型Actor的生成数
    /// </summary>
    /// <returns>The actor count.</returns>
    /// <param name="actor">Actor.</param>
    public int GetActorCount(string actor)
    {
        if (!mActorCount.ContainsKey(actor))
        {
            return 0;
        }
        return mActorCount[actor];
    }

    /// <summary>
    /// 生成演员记录
    /// </summary>
    /// <param name="actor">Actor.</param>
    public void SpawnActor(string actor)
    {
        // The first spawn of a name starts its count at 1.
        if (!mActorCount.ContainsKey(actor))
        {
            mActorCount.Add(actor, 1);
        }
        else
        {
            mActorCount[actor] += 1;
        }
    }

    /// <summary>
    /// 清除统计数据，一般用于游戏开始时
    /// </summary>
    public void Clear()
    {
        // Also restores timeScale to 1, so a new run never starts sped up.
        isSpeedUp = false;

        mActorCount.Clear();

        m_time = 0;
        m_towerKillNum = 0;
        m_balloonKillNum = 0;
        m_totalCost = 0;
        m_distanceFromTown = 0;
    }

    /// <summary>
    /// 获得普通关卡的解锁条件
    /// </summary>
    public void GetNormalLevelWinConditionResult(out bool BingGuiShunSu, out bool YaoBuKeJi)
    {
        // The first flag holds if time is within bestDuration. The second holds if distance is at
        // least normalTowerHeight × 10; for example, height 5 needs 50.
        BingGuiShunSu = this.time <= Com.Game.BaseGame.runtimeLevel.config.bestDuration;
        YaoBuKeJi = this.m_distanceFromTown >= Singleton<Com.Game.GameManager>.IN.normalTowerHeight * 10;

        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("兵贵神速{0}/{1} 遥不可及{2}/{3}", this.time, Com.Game.BaseGame.runtimeLevel.config.bestDuration, this.m_distanceFromTown, Singleton<Com.Game.GameManager>.IN.normalTowerHeight * 10));
        }

    }

    /// <summary>
    /// 获得特殊关卡的解锁条件
    /// </summary>
    /// <param name="FaShuDaShi">If set to <c>true</c> fa shu da shi.</param>
    /// <param name="MiFaDaShi">If set to <c>true</c> mi fa da shi.</param>
    /// <param name="YouRenYouYu">If set to <c>true</c> you ren you yu.</param>
    /// <param name="NvHuoChunQing">If set to <c>true</c> nv huo chun qing.</param>
    public void GetSpecialLevelWinConditionResult(out bool FaShuDaShi, out bool MiFaDaShi, out bool YouRenYouYu, out bool NvHuoChunQing)
    {
        FaShuDaShi = Singleton<Com.Game.GameManager>.IN.player.IsManaEnouge(500f);
        MiFaDaShi = Singleton<Com.Game.GameManager>.IN.player.IsManaEnouge(1000f);

        // Counts filled spell slots. The thresholds below pass at 7 or fewer and at 6 or fewer.
        int spell_count = 0;
        NRuntimeMenuUI menu = SingletonBehavirour.GetInstance<NRuntimeMenuUI>();
        for (int i = 0; i < menu.spellSlots.Count; i++)
        {
            if (menu.spellSlots[i].spell != null)
                spell_count += 1;
        }

        YouRenYouYu = spell_count <= 7;
        NvHuoChunQing = spell_count <= 6;

        if (Debug.isDebugBuild)
        {
            Debug.Log(string.Format("法术高手、秘法大师{0} 游刃有余、炉火纯青{1}", Singleton<Com.Game.GameManager>.IN.player.manaText, spell_count));
        }
    }

    /// <summary>
    /// 获得无尽关卡的解锁条件
    /// </summary>
    public void GetEndlessLevelWinConditionResult(out float newTime, out int towerKill, out int balloonKill, out float cost)
    {
        newTime = time;
        towerKill = towerKillNum;
        balloonKill = balloonKillNum;
        cost = totalCost;
    }


}
