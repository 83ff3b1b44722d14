/*
 * A curse tower. Its UpdateActor coroutine runs every frame, and while the tower is alive and not
 * paused it keeps a looping curse sound going, sends a Cursed runtime message with 0.5 and sets
 * the runtime game's isExecrateTowerEffect flag. Pausing and death clear the flag, pause and
 * resume pause and replay the sound, and Dispose stops the sound.
 */
using UnityEngine;

namespace Code.Actor
{
    public class Tower_ZuZhou : Tower
    {
        protected override System.Collections.IEnumerator  UpdateActor()
        {
            while (true)
            {
                // The flag is set again on each active frame, so after a resume it comes back on
                // the next frame.
                if (!mIsActorPaused && isActorLiving)
                {
                    if (m_audioObject == null)
                    {
                       m_audioObject = GameAudioManager.PlaySound("诅咒层--循环");
                    }

                    NRuntimeMessage.SendMessageOrContinue(null, NRuntimeMessage.MessageType.Cursed,0.5f);
                    Actor.cacheRuntimeGame.isExecrateTowerEffect = true;
                }
                // yield return 0 waits one frame before the next pass.
                yield return 0;
            }
        }

        /// <summary>
        /// Clears the curse flag before the base death handling runs.
        /// </summary>
        public override void Dead()
        {
            Actor.cacheRuntimeGame.isExecrateTowerEffect = false;

            base.Dead();
        }

        protected override void OnPauseState()
        {
            if (m_audioObject)
            {
                m_audioObject.Pause(0.2f);
            }

            Actor.cacheRuntimeGame.isExecrateTowerEffect = false;
            base.OnPauseState();
        }

        protected override void OnResumeState()
        {
            if (m_audioObject)
            {
                m_audioObject.Play(0);
            }

            base.OnResumeState();
        }

        /// <summary>
        /// Stops the sound and drops the reference before base disposal, so a later active frame
        /// starts a new one.
        /// </summary>
        public override void Dispose()
        {
            if (m_audioObject)
            {
                m_audioObject.Stop();
                m_audioObject = null;
            }
            base.Dispose();
        }

        private AudioObject m_audioObject;
    }

}
