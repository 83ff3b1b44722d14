/*
 * Balloon that keeps a looping sound playing, restarting it on any frame where the handle is null,
 * and stops it with 0.2 passed to Stop when disposed.
 */
using System.Collections;
using System.Collections.Generic;


namespace Code.Actor
{
    public class Ballon_HuoJian : Balloon
    {
        AudioObject m_audioObject;

        protected override IEnumerator UpdateActor()
        {
            while (true)
            {
                if (m_audioObject == null)
                {
                    m_audioObject = GameAudioManager.PlaySound("喷射-火箭层（球）-循环");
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
