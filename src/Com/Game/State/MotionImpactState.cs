/*
 * Scales movement speed through states that carry a speed multiplier. While the value is below 1
 * and nonzero, each Update marks the actor as slowed, and Dispose clears the mark. The two static
 * helpers merge every such state on one actor, or on a whole tower stack, into one speed. A zero
 * multiplier means a full stop, and otherwise they average the highest and lowest values.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.Game.State;
using Code.Actor;

namespace Com.Game.State
{
    public class MotionImpactState : StateElement
    {
        float mSpeedValue;

        public void Config(float speedValue)
        {
            mSpeedValue = speedValue;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            if (mActor && mSpeedValue < 1 && mSpeedValue != 0)
            {
                mActor.isSlowDown = true;
            }
        }
        public override void Dispose()
        {
            // Dispose clears isSlowDown even if another slowing state remains. That state's next
            // Update sets it again.
            if (mSpeedValue < 1 && mActor != null)
            {
                mActor.isSlowDown = false;
            }

            base.Dispose();
        }

        /// <summary>
        /// Walks the stack from Tower.baseTower up through topStick. One zero multiplier on any
        /// tower returns 0, and otherwise max and min are taken across every tower's states.
        /// </summary>
        public static float ApplyBaseTowerMotionImpact(float towerUpSpeed)
        {
            Tower tower = Tower.baseTower;
            float speedMax = 1;
            float speedMin = 1;

            while (tower != null)
            {
                if (tower != null)
                {
                    List<MotionImpactState> elements = tower.actorStatement.FindAll<MotionImpactState>();
                    int count = elements.Count;
                    for (int i = 0; i < count; i++)
                    {
                        MotionImpactState impactState = elements[i];
                        if (impactState.mSpeedValue == 0)
                        {
                            towerUpSpeed = 0;
                            return 0;
                        }
                    }

                    for (int i = 0; i < count; i++)
                    {
                        MotionImpactState impactState = elements[i];
                        float s = impactState.mSpeedValue;
                        speedMax = Mathf.Max(s, speedMax);
                        speedMin = Mathf.Min(s, speedMin);
                    }
                }
                tower = tower.topStick;
            }
            // Max and min both start at 1, so one 0.5 state gives 0.75 times the speed. States of
            // 0.5 and 1.5 together give 1.0, and with no states the speed is unchanged.
            return towerUpSpeed * (speedMax + speedMin) * 0.5f;
        }

        public static float ApplyActorMotionImpact(Actor actor, float towerUpSpeed)
        {
            float speedMax = 1;
            float speedMin = 1;

			
            List<MotionImpactState> elements = actor.actorStatement.FindAll<MotionImpactState>();
            int count = elements.Count;
            for (int i = 0; i < count; i++)
            {
                MotionImpactState impactState = elements[i];
                if (impactState.mSpeedValue == 0)
                {
                    towerUpSpeed = 0;
                    return 0;
                }
            }

            for (int i = 0; i < count; i++)
            {
                MotionImpactState impactState = elements[i];
                float s = impactState.mSpeedValue;
                speedMax = Mathf.Max(s, speedMax);
                speedMin = Mathf.Min(s, speedMin);
            }
            return towerUpSpeed * (speedMax + speedMin) * 0.5f;
        }
    }

}
