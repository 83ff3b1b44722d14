/*
 * Freezes an actor. Init spawns a pooled FreezeStateHelper that sits on the actor and pauses the
 * actor. It reads the freeze duration, and any DeepFreeze bonus, from the player's spell named
 * "冻结". Update keeps the helper on the actor's position and rotation and disposes the state once
 * the actor dies. Dispose unpauses the actor only when no other FreezeState remains on it.
 * OnDeepFreeze and IsStopFreeze let other code scale damage to frozen actors and test whether any
 * freeze halts motion.
 */
using System.Collections.Generic;
using UnityEngine;
using Code.Actor;
using Com.Data.Database;
using Com.Game.Spell;

namespace Com.Game.State
{
    public class FreezeState : StateElement
    {
        public const string POOL_KEY = "MenuElement/Game/State/FreezeState";

        bool isStopMotion;
        FreezeStateHelper mFreezeStateHelper;

        int PARAM_RuneType;
        float PARAM_Duration;
        float PARAM_DeepFreezeDamageMul;

        bool mIsTouch;

        /// <summary>
        /// Init resets isStopMotion and time. Call Config only after AddState has run Init, or its
        /// values are lost.
        /// </summary>
        public void Config(bool isStopMotion)
        {
            Config(isStopMotion, time);
        }

        public void Config(bool isStopMotion, float duration)
        {
            this.isStopMotion = isStopMotion;
            this.time = duration;
        }

        public override void Init(object source, object actorObject)
        {
            base.Init(source, actorObject);

            isStopMotion = false;

            mFreezeStateHelper = PoolKit.ResPool(POOL_KEY).SpawnMono<FreezeStateHelper>();
            mFreezeStateHelper.Play(mActor is Tower, OnTouch);
            GameTools.Move(mFreezeStateHelper.cacheTransform, mActor.position);

            mActor.Pause(true);

            mIsTouch = false;

            // These defaults hold when the player lacks the spell: 2 seconds, no rune and no extra
            // damage.
            PARAM_Duration = 2f;
            PARAM_RuneType = -1;
            PARAM_DeepFreezeDamageMul = 0;

            var spells = Singleton<GameManager>.IN.player.spellPackage.spells;
            for (int i = 0; i < spells.Count; i++)
            {
                BaseSpell spell = spells[i];
                if ( spell.name == "冻结")
                {
                    PARAM_Duration = DataLibrary.IN.FindParam("魔法.冻结.冻结时间").floatValue;

                    PARAM_RuneType = spell.runeType;
                    if (PARAM_RuneType == 1)
                    {
                        PARAM_DeepFreezeDamageMul = (spell.rune as DeepFreeze).GetExtraDamage();
                    }

                    break;
                }
            }
            // The duration passed to AddState is replaced here by the spell or default duration.
            time = PARAM_Duration;
            GameAudioManager.PlaySound("冻结");
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            // Clearing mActor before Dispose means a dead actor is never unpaused.
            if (mActor != null && !mActor.isLiving)
            {
                mActor = null;
            }

            if (mActor != null)
            {
                GameTools.Move(mFreezeStateHelper.cacheTransform, mActor.cacheTransform.position);
                mFreezeStateHelper.cacheTransform.eulerAngles = mActor.cacheTransform.eulerAngles;
            }
            else
            {
                Dispose();
            }
        }

        void OnTouch()
        {
        }

        /// <summary>
        /// The rune type 1 bonus scales damage by one plus the multiplier. For example, 10 damage
        /// with a multiplier of 0.5 returns 15; other rune types return the damage unchanged.
        /// </summary>
        public float OnDeepFreeze(float damage)
        {
            if(PARAM_RuneType == 1)
            {
                return damage * (1+ PARAM_DeepFreezeDamageMul);
            }
            return damage;
        }

        public override void Dispose()
        {
            isStopMotion = false;
            if (mFreezeStateHelper != null)
            {
                mFreezeStateHelper.Stop();
                mFreezeStateHelper = null;
            }

            if (mActor != null)
            {
                if (mActor.isLiving)
                {
                    var list = mActor.actorStatement.FindAll<FreezeState>();
                    var count = list.Count;
                    // FindAll counts every FreezeState still in the list, this one included while
                    // it is there. When AddState adds a new freeze, Kill runs this before the new
                    // Init, so the unpause here is followed by a fresh pause.
                    if (count <= 1) 
                    {
                        mActor.Pause(false);
                    }
                }
                mActor = null;
            }
            base.Dispose();
        }

        /// <summary>
        /// Returns true if any FreezeState on the statement was configured to stop motion, counting
        /// disposed entries not yet removed.
        /// </summary>
        public static bool IsStopFreeze(ActorStatement statement)
        {
            List<FreezeState> states = statement.FindAll<FreezeState>();
            for (int i = 0; i < states.Count; i++)
            {
                FreezeState state = states[i];
                if (state.isStopMotion)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
