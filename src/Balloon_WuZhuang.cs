/*
 * Balloon that drives its sniper guns. Configuration reads two damage values and an attack
 * interval and starts every gun with those damages. A per-frame coroutine ticks an
 * ActorHitInterval while the balloon is neither paused nor blown out. Dead stops all guns before
 * the base death runs.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Code.Actor.Helper;

//远程层
public class Balloon_WuZhuang : Code.Actor.Balloon
{
    public float PARAM_CrystalDamage;
    public float PARAM_BingZhuiDamage;
    // 伤害间隔
    public float PARAM_Interval;

    // 对应的激光武器
    public Code.Actor.Helper.SniperGunController[] sniperGunList;

    private Code.Actor.ActorHitInterval m_hitInterval;

    public override void UpdateConfig()
    {
        base.UpdateConfig();
        PARAM_CrystalDamage = Com.Data.Database.DataLibrary.IN.FindParam("楼层.狙击楼层.结晶伤害").floatValue;

        PARAM_BingZhuiDamage = Com.Data.Database.DataLibrary.IN.FindParam("楼层.狙击楼层.冰锥伤害").floatValue;

        PARAM_Interval = Com.Data.Database.DataLibrary.IN.FindParam("楼层.狙击楼层.攻击间隔").floatValue;

        // The interval object is built once, from the UpdateGun of guns 0 and 1 only, so
        // sniperGunList needs at least two entries; later calls only refresh its interval.
        if (m_hitInterval == null)
        {
            this.m_hitInterval = new Code.Actor.ActorHitInterval(new Code.Actor.ActorHitInterval.HitActionDelegate[] {
                sniperGunList[0].UpdateGun, 
                sniperGunList[1].UpdateGun, 
            });
        }
        this.m_hitInterval.UpdateConfig(PARAM_Interval);

        for (int i = 0; i < sniperGunList.Length; i++)
        {
            var e = sniperGunList[i];
            e.Play(PARAM_CrystalDamage, PARAM_BingZhuiDamage);
        }
    }

    protected override IEnumerator UpdateActor()
    {
        while (true)
        {
            if (!this.mIsActorPaused && !this.mIsBlowOut)
            {
                m_hitInterval.Update();
            }

            yield return 0;
        }
    }

    public override void Dead()
    {
        for (int i = 0; i < sniperGunList.Length; i++)
        {
            var e = sniperGunList[i];
            e.Stop();
        }

        base.Dead();
    }
}
