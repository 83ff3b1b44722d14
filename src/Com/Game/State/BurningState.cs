/*
 * Sets an actor on fire using the player's spell named "点燃". Init finds that spell, deals its
 * up-front damage and reads its duration and damage per second. It then starts a pooled
 * BurningStateController, giving it a touch callback only when the spell's rune type is 0. Update
 * ticks fire damage about once a second and ends the state on death, fire or god protection, or a
 * hit that does no damage. FireProtectState is an empty marker that BurningState checks for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Code.Actor;
using Com.Data.Database;
using Com.Game.Spell;
using Com.Game.State;
using Com.Game.Effect;

namespace Com.Game.State
{
    public class BurningState : StateElement
    {
        public const string POOL_KEY = "MenuElement/Game/State/BurningState";

        BurningStateController mController;

        BaseSpell mSpell;
        float mInterval;
        float mDamagePerSecond;

        bool mIsTouchMode;
        float mTouchDamage;
        float mTouchCost;

        private AudioObject m_audioObject;


        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);

			m_audioObject = GameAudioManager.PlaySound("点燃-循环");

            // Init overwrites the duration that AddState set, so the time here comes only from the
            // spell. Without the spell it stays 0, and the first IsTimeup call ends the state.
            time = 0;

            mController = PoolKit.ResPool(POOL_KEY).SpawnMono<BurningStateController>();

            mSpell = null;

            List<BaseSpell> spells = Singleton<GameManager>.IN.player.spellPackage.spells;
            for (int i = 0; i < spells.Count; i++)
            {
                BaseSpell spell = spells[i];
                if (spell.name == "点燃")
                {
                    mSpell = spell;
                    break;
                }
            }

            if (mSpell != null)
            {
                // The opening hit is skipped for dead or protected actors, but the timer and
                // damage values are still read, so Update ends the state on its first tick.
                if (mActor.isLiving && !mActor.actorStatement.Contains<FireProtectState>() && !mActor.actorStatement.Contains<GodState>())
                {
                    time = 0;
                    // When Hit returns true the state disposes itself and skips the rest of setup.
                    // Dispose clears isAvailable, so ActorStatement.Update removes the entry on
                    // its next pass.
                    if (mActor.Hit(this, mSpell.damage))
                    {
                        Dispose();
                        return;
                    }

                    Com.Game.Effect.BeatEffect.Spawn<Com.Game.Effect.FireBeatEffect>(actorObject).Config(mActor.position);
                }

                time = mSpell.config.GetFloatParam("升级-持续时间", mSpell.level);
                mDamagePerSecond = mSpell.config.GetFloatParam("升级-每秒伤害", mSpell.level);

                mIsTouchMode = false;
                // Rune type 0 switches to touch mode using the Pyroblast rune's damage and mana
                // cost. Rune type 1 adds the SearingFlames bonus to the per-second damage, so a
                // base of 5 plus a bonus of 2 ticks for 7.
                if (mSpell.runeType == 0)
                {
                    mIsTouchMode = true;
                    mTouchDamage = mSpell.GetRune<Pyroblast>().touchDamage;
                    mTouchCost = mSpell.GetRune<Pyroblast>().touchCost;
                }
                else if (mSpell.runeType == 1)
                {
                    mDamagePerSecond += mSpell.GetRune<SearingFlames>().GetDamagePS();
                }
            }
            mInterval = 1;

            if (mIsTouchMode)
            {
                mController.Play(actorObject as Actor, OnTouch);
            }
            else
            {
                mController.Play(actorObject as Actor, null);
            }
        }

        /// <summary>
        /// Returns true only when the hit was applied: the actor is still alive and the player has
        /// enough mana, which is spent before the damage.
        /// </summary>
        bool OnTouch()
        {
            if (actorObject != null && mActor.isActorLiving && Singleton<GameManager>.IN.player.IsManaEnouge(mTouchCost))
            {
				GameAudioManager.PlaySound("炎爆术");
                Singleton<GameManager>.IN.player.DecreaseMana(mTouchCost);
                mActor.HitTheActor(this, mTouchDamage, mActor.position, Vector3.down);
                return true;
            }
            return false;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (!mActor.isLiving || mSpell == null || mActor.actorStatement.Contains<FireProtectState>() || mActor.actorStatement.Contains<GodState>())
            {
                Dispose();
                return;
            }

            mInterval -= deltaTime;
            // The interval is reset to 1 rather than carried over, so ticks land a little more
            // than one second apart and the first one comes about a second after Init.
            if (mInterval < 0)
            {
                mInterval = 1;
                HitResult result = mActor.HitTheActor(this, mDamagePerSecond, mActor.position, Vector3.down);
                // Any hit result other than Damage ends the burn at once.
                if (result.state != HitResultState.Damage)
                {
                    Dispose();
                    return;
                }
            }
        }

        public override void Dispose()
        {
			if(m_audioObject)
			{
				GameAudioManager.StopSound(m_audioObject);
				m_audioObject = null;
			}

            if (mActor != null)
            {
                mActor = null;
            }

            if (mController != null)
            {
                mController.Stop();
                mController = null;
            }
            base.Dispose();
        }
    }

    //火焰防护
    //若身上有此效果，则不受点燃的效果影响
    public class FireProtectState : StateElement
    { 

    }

}
