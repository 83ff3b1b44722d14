/*
 * Balloon that periodically spawns pooled balloons next to itself, registers them with the running
 * game and plays one summon sound per batch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Code.Actor
{
    public class Balloon_Summon : Balloon
    {
        /// <summary>
        /// Defaults of 5 seconds and one balloon hold until UpdateConfig reads the configured
        /// values.
        /// </summary>
        float PARAM_SummonInterval = 5;
        int PARAM_SpawnBalloonNum = 1;

        public override void UpdateConfig()
        {
            base.UpdateConfig();

            PARAM_SummonInterval = Com.Data.Database.DataLibrary.IN.FindParam("气球.召唤球.召唤间隔").floatValue;

            PARAM_SpawnBalloonNum = Com.Data.Database.DataLibrary.IN.FindParam("气球.召唤球.召唤个数").intValue;
        }

        protected override System.Collections.IEnumerator UpdateActor()
        {
            float time = 0;
            while (true)
            {
                time += Timer.deltaTime;
                // Fires on the first frame the accumulated time exceeds the interval; the timer
                // then resets to 0, dropping any overshoot.
                if (time > PARAM_SummonInterval)
                {
                    for (int i = 0; i < PARAM_SpawnBalloonNum; i++)
                    {
                        // Each child is placed 0.2 to the left or right at random and within 0.05
                        // vertically, then moved there after activation.
                        var pos = position + new Vector3(Random.value > 0.5f ? 0.2f : -0.2f, Random.Range(-0.05f, 0.05f));
                        var balloon = PoolKit.ResPool("Balloon/幽灵球").SpawnMono<Balloon>();

                        balloon.cachePoolKey = "幽灵球";
                        balloon.cacheConfigID = Actor.cacheGameManager.balloonConfig.FindIndex(o => o.name == "幽灵球");
                        balloon.Active();
                        Com.Game.BaseGame.runtimeGame.balloonCollection.Add(balloon);
                        balloon.MoveTo(pos.x, pos.y);
                    }
                    time = 0;

                    GameAudioManager.PlaySound("召唤球召唤");
                }
                yield return 0;
            }
        }
    }
}
