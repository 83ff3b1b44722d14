/*
 * A blower floor that keeps a ThrowProtectState on itself and animates two air outlets from a
 * looping progress value. UpdateActor resets the outlets, starts a looping sound and then, every
 * frame, re-adds the protect state if it is gone. While blowing, it also advances progress, maps
 * it to an outlet frame and decays any raised speed back to the default. OnMagicAttackProtect
 * raises the speed to 4 when a throw protect hit comes in, so the outlets run faster for a while.
 * Pause stops the fan, hides the air and fades the sound, and resume restores them at the default
 * speed.
 */
namespace Code.Actor
{
    using System.Collections;
    using UnityEngine;
    using Com.Data.Database;

    public class Tower_GuFeng : Tower
    {
        /// <summary>
        /// Progress from 0 to 1 is mapped onto frames 0 through this value.
        /// </summary>
        public int outletTotalFrames = 21;

        public UISprite tower;
        public UISprite fan;
        public UISprite[] outlet;
        public UISprite[] outletAir;

        private bool m_isBlow;
        private float m_progress;
        /// <summary>
        /// Set to 1 in UpdateActor; it is the sign applied to each progress step.
        /// </summary>
        private int m_forward; // 吹风风向
        private float m_time;
        private float m_speed;
        private int m_currentFrame;

        private float m_defalutSpeed;

        // 循环音效
        private AudioObject m_audioObject;

        public override void OnMagicAttackProtect<T>()
        {
            if (isDead)
                return;
            if (mIsActorPaused)
            {
                return;
            }
            // Only ThrowProtectState raises the speed; any other protect type is ignored.
            if (typeof(T) == typeof(Com.Game.State.ThrowProtectState))
            {
                m_speed = 4f;
            }
        }

        protected override IEnumerator UpdateActor()
        {
            m_forward = 1;
            outlet[0].GotoAndStop(0); outlet[1].GotoAndStop(0);
            if (outletAir[0].enabled)
            {
                outletAir[0].enabled = false;
            }
            if (outletAir[1].enabled)
            {
                outletAir[1].enabled = false;
            }

            m_speed = m_defalutSpeed = 1f;
            m_isBlow = true;
            // 播放循环音效
            m_audioObject = GameAudioManager.PlaySound("鼓风层-循环");
            while (true)
            {
                if (!actorStatement.Contains<Com.Game.State.ThrowProtectState>())
                {
                    // Added with a very long duration, and re-added on any frame it is missing, so
                    // the floor is always under this state while the loop runs, paused or not.
                    actorStatement.AddState<Com.Game.State.ThrowProtectState>(this, 10000000f);
                }

                if (m_isBlow)
                {
                    if (!outletAir[0].enabled)
                    {
                        outletAir[0].enabled = true;
                    }
                    if (!outletAir[1].enabled)
                    {
                        outletAir[1].enabled = true;
                    }
                    m_progress += m_speed * Timer.deltaTime * m_forward;

                    // Progress wraps to 0 instead of subtracting 1, so the overshoot is dropped.
                    if (m_progress > 1.0f)
                        m_progress = 0;

                    // For example, with 21 frames and progress 0.4, 8.4 rounds to frame 8. All
                    // four outlet sprites are held on that same frame.
                    int _frame = Mathf.RoundToInt(outletTotalFrames * m_progress);

                    outlet[0].GotoAndStop(_frame); outlet[1].GotoAndStop(_frame);
                    outletAir[0].GotoAndStop(_frame); outletAir[1].GotoAndStop(_frame);

                    // 恢复 遇到大量小怪爆炸物吹飞的情况
                    if (m_speed > m_defalutSpeed)
                    {
                        // The boost decays by the default speed each second. From 4 with a default
                        // of 1, speed drops by 1 per second and is clamped at 1 after about 3 s.
                        m_speed -= m_defalutSpeed * Timer.deltaTime;

                        if (m_speed < m_defalutSpeed)
                        {
                            m_speed = m_defalutSpeed;
                        }
                    }
                }

                yield return 0;
            }
        }

        protected override void OnPauseState()
        {
            // Clearing m_isBlow makes UpdateActor skip the outlet animation, while the
            // protect-state check above it keeps running.
            m_isBlow = false;
            fan.Stop();
            if (outletAir[0].enabled)
            {
                outletAir[0].enabled = false;
            }
            if (outletAir[1].enabled)
            {
                outletAir[1].enabled = false;
            }
            base.OnPauseState();
            if (m_audioObject)
            {
                m_audioObject.Pause(0.2f);
            }
        }

        protected override void OnResumeState()
        {
            base.OnResumeState();
            fan.Play();
            m_isBlow = true;
            // Resuming drops any remaining boost.
            m_speed = m_defalutSpeed;
            if (m_audioObject)
            {
                m_audioObject.Play(0f);
            }
        }
        public override void Dispose()
        {
            base.Dispose();
            if (m_audioObject)
            {
                m_audioObject.Stop(0.2f);
                m_audioObject = null;
            }
        }
    }
}
