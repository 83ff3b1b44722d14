/*
 * Floor type that keeps pulling the floating town down while it lives and is not paused. Its
 * UpdateActor coroutine calls SkyTownActor.IN.DragTheTown every frame, using a power read from the
 * data library in UpdateConfig. It also replays a sound once per length of its second sprite. The
 * pause and resume overrides stop and restart the floor's sprite animations and hide or show two
 * of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Com.Game;
using Com.Game.Effect;
using Com.Game.State;

using LeapMotion2 = Com.Motion.LeapLibrary;

namespace Code.Actor
{
    public class Tower_CiShi : Tower
    {
        private float PARAM_Power;
        public override void UpdateConfig()
        {
            base.UpdateConfig();
            // PARAM_Power stays zero until this runs, and a zero power drags the town without
            // moving it.
            PARAM_Power = Com.Data.Database.DataLibrary.IN.FindParam("楼层.磁石楼层.吸引速度").floatValue;
        }

        float m_interval;
        protected override IEnumerator UpdateActor()
        {
            ShowAll();
            sprites[0].GotoAndPlay(0);
            sprites[1].GotoAndPlay(0);
            sprites[3].GotoAndPlay(0);
            m_interval = 0;
            while (true)
            {
                // Sent every frame, even while the floor is paused or not living.
                NRuntimeMessage.SendMessageOrContinue(null, NRuntimeMessage.MessageType.FalliingTown, 0.5f);
                if (!mIsActorPaused && isActorLiving)
                {
                    m_interval += Timer.deltaTime;
                    // The sound repeats once per animation length; a length of 1.2 s gives roughly
                    // one play every 1.2 s.
                    if (m_interval > sprites[1].length)
                    {
                        m_interval = 0f;
                        GameAudioManager.PlaySound("磁石层");
                    }
                    // Calling every frame keeps refreshing the town's 0.5 s pull, so the town
                    // sinks until half a second after this floor pauses or stops living.
                    SkyTownActor.IN.DragTheTown(PARAM_Power);
                }

                // Yielding 0 resumes the loop on the next frame.
                yield return 0;
            }
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();
            sprites[0].GotoAndStop(0);
            // Pausing freezes three sprites on their first frame and hides the other two; resume
            // reverses both.
            sprites[2].enabled = false;
            sprites[4].enabled = false;
            sprites[1].GotoAndStop(0);
            sprites[3].GotoAndStop(0);
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            sprites[0].Play();
            sprites[2].enabled = true;
            sprites[4].enabled = true;
            sprites[1].Play();
            sprites[3].Play();
        }
    }
}
