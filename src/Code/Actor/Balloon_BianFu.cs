/*
 * Balloon that alternates between visible and hidden on configured timers. While hidden it stops
 * moving unless frozen, cannot be blown out, keeps a short GhostState refreshed and hides its
 * shield. Its own OnMovtion replaces the base movement and bends the path from the launch heading
 * toward the sky town as it nears that height. The coroutine also drives a fade animation on the
 * first sprite and ties the slow-down sprite's alpha to it.
 */
using System.Collections;
using UnityEngine;

namespace Code.Actor
{

    public class Balloon_BianFu : Balloon
    {
        bool mHide;
        int mFrame;
        float mPercent;

        public bool isHide
        {
            get
            {
                return mHide;
            }
        }

        float PARAM_HideInterval;
        float PARAM_HideDuration;

        public void Hide()
        {
            // Hiding disables blow-out; Show restores it.
            this.mHide = true;
            this.mIsCanBlowOut = false;
            GameAudioManager.PlaySound("隐形音效");
        }

        public void Show()
        {
            this.mHide = false;
            this.mIsCanBlowOut = true;
        }



        public override void UpdateConfig()
        {
            base.UpdateConfig();

            PARAM_HideInterval = Com.Data.Database.DataLibrary.IN.FindParam("气球.蝙蝠球.隐藏间隔").floatValue;

            PARAM_HideDuration = Com.Data.Database.DataLibrary.IN.FindParam("气球.蝙蝠球.隐藏时间").floatValue;
        }

        public override void OnMovtion()
        {

            // Replaces Balloon.OnMovtion with no base call. A hidden balloon does nothing here
            // unless frozen, in which case it still falls.
            if (!mHide || this.actorStatement.Contains<Com.Game.State.FreezeState>())
            {
                if (!isLiving)
                    return;

                Transform trans = this.cacheTransform;
                if (GameTools.IsOutOfWorld(this.position, new Vector3(1, 1, 0)))
                {
                    Dead();
                    return;
                }
                float speed = this.speed;

                //应用移动状态
                speed = Com.Game.State.MotionImpactState.ApplyActorMotionImpact(this, speed);

                if (Actor.cacheRuntimeGame.environment.weather == Com.Game.WeatherType.Snow)
                {
                    speed *= 0.8f; //雪天削弱挡路能力
                }

                // Hidden but frozen: speed 0 holds it sideways while the freeze branch below still
                // applies the drop.
                if (mHide)
                {
                    speed = 0;
                }

                //朝向
                Vector3 skyTownPos = Actor.cacheRuntimeGame.skyTown.transform.position;
                Vector3 targetDir = skyTownPos - this.position;
                targetDir.z = 0;

                float mDistance = skyTownPos.y - position.y;
                mDistance = Mathf.Abs(mDistance);
                // Blend weight from vertical distance to the sky town, capped at 1. At 3 units
                // away it keeps the launch direction, at 1 unit each part gets half weight, and
                // level with the town it uses only the raw vector toward it.
                float percent = mDistance / 2;
                if (percent - 1 > 0)
                {
                    percent = 1;
                }

                Vector3 dirMove = (this.direction * percent + targetDir * (1 - percent));
                dirMove.z = 0;

                Vector3 moveV = dirMove;
                moveV.z = 0;
                // Normalizing here means only the blend's direction sets the movement.
                moveV = moveV.normalized * speed * Timer.deltaTime;

                if (!this.actorStatement.Contains<Com.Game.State.GhostShockState>() && !this.actorStatement.Contains<Com.Game.State.FreezeState>())
                {
                    mRotateTime += Timer.deltaTime;
                }

                float angle = GameTools.Angle(moveV, Vector3.up);
                if (moveV == Vector3.zero)
                    angle = 0;

                if (speed < 0)
                    angle *= 1 + speed;

                if (this.actorStatement.Contains<Com.Game.State.FreezeState>())
                {
                    moveV.x = 0;
                    moveV.y = Physics.gravity.y * Timer.deltaTime;
                }

                this.position += moveV;

                mAngle = Mathf.Lerp(mAngle, angle, 3 * Timer.deltaTime);
                trans.position = this.position;
                trans.localEulerAngles = new Vector3(0, 0, Mathf.Sin(mRotateTime * mSwingFrequency) * mAngle * 0.3f);
            }
        }

        protected override System.Collections.IEnumerator UpdateActor()
        {
            // Starts visible and parks the sprite on frame 61 with ClampForever.
            this.mHide = false;
            var rootSprite = sprites[0];
            rootSprite.GotoAndStop(0);

            rootSprite.wrap = WrapMode.ClampForever;
            rootSprite.GotoAndStop(61);

            mPercent = 0;
            // The timer alternates. It expires after the hide interval while visible and after the
            // hide duration while hidden, so interval 4 and duration 2 give 4 s shown and 2 s
            // hidden. It runs only while the balloon is not paused or blown out.
            float time = PARAM_HideInterval;
            while (true)
            {
                if (!this.mIsActorPaused && !this.mIsBlowOut)
                {
                    time -= Timer.deltaTime;
                    if (time <= 0)
                    {
                        if (mHide)
                        {
                            time = PARAM_HideInterval;
                            Show();
                        }
                        else
                        {
                            time = PARAM_HideDuration;
                            Hide();
                        }
                    }

					var rp = this.actorStatement.Find<Com.Game.State.BalloonShieldState>();
                    if (rp != null)
                    {
                        if (!mHide)
                        {
                            rp.helper.SetAlpha(1f);
                        }
                        else
                        {
                            rp.helper.SetAlpha(0f);
                        }
                    }
                    if (!mHide)
                    {//现型
                        // Show fade: mPercent falls by 2 per second, so the frame moves from 31 to
                        // 62 over 0.5 s.
                        mPercent -= Timer.deltaTime * 2;
                        if (mPercent < 0)
                        {
                            mPercent = 0;
                        }
                        mFrame = Mathf.RoundToInt(31 + 31 * (1 - mPercent));
                        if (mFrame != rootSprite.currentFrame)
                        {
                            rootSprite.GotoAndStop(mFrame);
                        }
                    }
                    else
                    {//隐型
                        // Hide fade: mPercent rises from 0 to 1 in 0.5 s, moving the frame from 0
                        // to 31.
                        mPercent += Timer.deltaTime * 2;
                        if (mPercent > 1)
                        {
                            mPercent = 1;
                        }
                        mFrame = Mathf.RoundToInt(31 * mPercent);
                        if (mFrame != rootSprite.currentFrame)
                        {
                            rootSprite.GotoAndStop(mFrame);
                        }

                        if (!this.actorStatement.Contains<Com.Game.State.GhostState>())
                        {
                            // Re-added with 0.3 s whenever missing, so it can linger up to 0.3 s
                            // after the balloon shows again.
                            this.actorStatement.AddState<Com.Game.State.GhostState>(this, 0.3f);
                        }

                    }
                    // Frame 31 ends the hide fade, and the root sprite is transparent only on that
                    // frame.
                    if (mFrame == 31)
                    {
                        rootSprite.alpha = 0;
                    }
                    else
                    {
                        rootSprite.alpha = 1;
                    }

                    if (this.mSlowDownSprite)
                    {
                        if (this.isSlowDown)
                        {
                            // The slow-down overlay is scaled by the root's alpha, reaching 0 at
                            // frame 31, and kept at 0 when not slowed.
                            this.mSlowDownSprite.alpha *= rootSprite.alpha;
                        }
                        else
                        {
                            this.mSlowDownSprite.alpha = 0f;
                        }
                    }
                }
                yield return 0;
            }
        }
    }
}
