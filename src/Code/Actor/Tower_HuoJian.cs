/*
 * A rocket floor that lifts its stack by keeping a short MotionImpactState on itself, set up with
 * the rise speed from the parameter table. On every frame it also sets the shared
 * rocketTowerBuildBlockTime to 40. Pause and resume swap which sprites are shown. A looping sound
 * starts in UpdateActor and is paused, resumed and stopped along with the floor.
 */
namespace Code.Actor
{
    using Com.Data.Database;
    using System.Collections;

    public class Tower_HuoJian : Tower
    {
        // 参数
        private float PARAM_SpeedUp;
        // 播放循环音效
        private AudioObject m_audioObject;


        public override void UpdateConfig()
        {
            base.UpdateConfig();

            // 上升速度
            PARAM_SpeedUp = DataLibrary.IN.FindParam("楼层.火箭楼层.上升速度").floatValue;
        }

        protected override IEnumerator UpdateActor()
        {
            // 播放循环音效
            m_audioObject = GameAudioManager.PlaySound("喷射-火箭层（球）-循环");

            ShowAll();

            while (true)
            {
                Com.Game.State.BaseTowerStateInfo.rocketTowerBuildBlockTime = 40f;
                // A new 0.2 impact is added only when the floor is unpaused, not frozen and has no
                // impact from itself still active, so the push is renewed about every 0.2 instead
                // of stacking.
                if (!mIsActorPaused && !actorStatement.Contains<Com.Game.State.FreezeState>() && !actorStatement.Contains<Com.Game.State.MotionImpactState>(this))
                {
                    actorStatement.AddState<Com.Game.State.MotionImpactState>(this, 0.2f)
                        .Config(PARAM_SpeedUp);
                }

                yield return 0;
            }
        }

        protected override void OnPauseState()
        {
            base.OnPauseState();
            // sprites needs at least five entries. Pause freezes index 4, hides 0 and 3 and shows
            // 1 and 2, and resume reverses each of these.
            sprites[4].GotoAndStop(0);

            sprites[0].enabled = false;
            sprites[3].enabled = false;
            sprites[1].enabled = true;
            sprites[2].enabled = true;
            if (m_audioObject)
            {
                m_audioObject.Pause(0.2f);
            }
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            sprites[4].Play();

            sprites[0].enabled = true;
            sprites[3].enabled = true;
            sprites[1].enabled = false;
            sprites[2].enabled = false;
            if (m_audioObject)
            {
                m_audioObject.Play(0f);
            }
        }
        public override void Dispose()
        {
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
            base.Dispose();
        }
    }
}
