/*
 * Balloon that spells cannot freeze and that keeps a sound playing, replaying it on any frame
 * where the handle is null. On disposal it stops the sound with 0.2 passed to Stop and clears the
 * handle before base cleanup.
 */
using System.Collections;
using UnityEngine;

namespace Code.Actor
{
    public class Balloon_WenNuan : Balloon
    {
        AudioObject m_audioObject = null;

        public override bool isCanFreezeBySpell
        {
            get { return false; }
        }

        protected override System.Collections.IEnumerator UpdateActor()
        {
            while (true)
            {
                if (m_audioObject == null)
                {
                    m_audioObject = GameAudioManager.PlaySound("温暖层（球）");
                }

                yield return 0;
            }
        }

        public override void Dispose()
        {
            if (this.m_audioObject)
            {
                this.m_audioObject.Stop(0.2f);
                this.m_audioObject = null;
            }
            base.Dispose();
        }
    }
}
