/*
 * Base balloon actor. Activation registers it with the balloon list and UI, fills life from its
 * config entry, places it just below the world bounds at a random x, and aims it at the sky town
 * with up to 15 degrees of random spread. Each frame it moves along that direction under motion
 * states, sways around its heading, calls HitSkyTower while living, and dies once outside the
 * world. A shield state can absorb damage. A blow-out flag halts normal updates so that
 * UpdateBlowOut can push the balloon off screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.Game.State;

namespace Code.Actor
{
    public abstract class Balloon : Actor
    {
        // 方向
        public Vector3 direction;

        // 速度
        public float speed;

		public Vector3 balloonShieldPivot;

        // 旋转的角度，用于计算晃动
        protected float mAngle;

        public BalloonConfig config
        {
            get
            {
                // Indexes the game manager's config list by cacheConfigID, so the ID must first be
                // set to a valid index.
                return Actor.cacheGameManager.balloonConfig[this.cacheConfigID];
            }
        }

        public override string configName
        {
            get
            {
                return config.name;
            }
        }

        public bool isShieldProtect
        {
            get
            {
				return actorStatement.Contains<Com.Game.State.BalloonShieldState>();
            }
            set
            {
                if (value)
                {
					if (!actorStatement.Contains<Com.Game.State.BalloonShieldState>())
                    {
						// Adding uses float.MaxValue as duration, so the shield lasts until set
						// false or until ChangeLife drives its life below zero.
						actorStatement.AddState<Com.Game.State.BalloonShieldState>(this , float.MaxValue);
                    }
                }
                else 
                {
					actorStatement.Kill<Com.Game.State.BalloonShieldState>();
                }
            }
        }

        public bool isBlowOut
        {
            get
            {
                return mIsBlowOut;
            }
        }

        protected float mRotateTime;
        protected float mSwingRange = 2;
        protected float mSwingFrequency = 6;

		protected Balloon ()
		{
		}

        /// <summary>
        /// Negative damage hits the shield first. Example: shield 30 and damage -50 give -20, so
        /// the shield is removed and -20 goes straight into mLife with a UI refresh, without
        /// base.ChangeLife. Damage -30 leaves the shield present at 0. Positive values, or no
        /// shield, go to base.ChangeLife.
        /// </summary>
        public override void ChangeLife(float damage)
        {
            //气球套了层护盾
			Com.Game.State.BalloonShieldState _shieldState = actorStatement.Find<Com.Game.State.BalloonShieldState>();
            if (_shieldState != null)
            {
                float _shieldLife = (float)_shieldState.helper.life;
                if (damage < 0)
                {
                    _shieldLife += damage;
                    if (_shieldLife < 0)
                    {
                        _shieldState.helper.life = 0;
                        isShieldProtect = false;
                    }
                    else
                    {
                        _shieldState.helper.life = _shieldLife;
                        return;
                    }
                    mLife += _shieldLife;
                    UpdateLifeUI();
                    return;
                }
            }
            base.ChangeLife(damage);
        }

        public override void UpdateConfig()
        {
			// Reads through mCacheConfigID; OnActive later fills life from the mMaxLife set here.
			BalloonConfig c = Actor.cacheGameManager.balloonConfig[mCacheConfigID];
            speed = c.speed;
            mMaxLife = c.life;
            mSwingRange = c.swingRange;
            mSwingFrequency = c.swingFrequency;
        }

        protected override void OnActive()
        {
            base.OnActive();

            mRotateTime = 0;

            //加载血量条
			Actor.cacheBalloonInfo.Add (this);
            UIPanelManager.AddWidgetToPanel("Balloon", this.cacheTransform);

            // Needs a parent transform; the balloon takes the parent's z.
            float posZ = this.cacheTransform.parent.position.z;

            SetLife(mMaxLife);

            //安置位置
            Bounds bounds = Com.Game.BaseGame.runtimeGame.worldBound;
			// Spawns 0.2 below the bottom of the world bounds at a random x inside them.
			Vector3 pos = new Vector3 (Random.Range (bounds.min.x, bounds.max.x), bounds.min.y - 0.2f, posZ);
			this.position = pos;
			this.cacheTransform.position = pos;

			this.cacheTransform.localScale = Vector3.one;

            //朝向
            Vector3 targetDir = Actor.cacheRuntimeGame.skyTown.transform.position - this.position;
            targetDir.z = 0;
            this.direction = targetDir;
            // Rotates the flattened heading by a random -15..15 degrees around z before
            // normalizing.
            Quaternion rot = Quaternion.Euler(0, 0, Random.Range(-15f, 15f));
            this.direction = rot * direction;
            this.direction.Normalize();
            ShowAll();
            this.isLiving = true;
            this.mIsBlowOut = false;
            // Subclasses that must not be blown out clear this after calling base.OnActive.
            this.mIsCanBlowOut = true;
        }

        protected override void Update()
        {
            // A blown-out balloon skips base updates and sky town hits entirely.
            if (this.mIsBlowOut)
                return;
            base.Update();
            if (isLiving)
            {
                HitSkyTower();
            }
        }

        public override void OnMovtion()
        {
            base.OnMovtion();

            if (!isLiving)
                return;

			Transform trans = this.cacheTransform;
            // Dies once the position leaves the world with a margin of 1 in x and y.
            if (GameTools.IsOutOfWorld(this.position, new Vector3(1, 1, 0)))
            {
                Dead();
                return;
            }

            float speed = this.speed;
            //应用移动状态
			speed = Com.Game.State.MotionImpactState.ApplyActorMotionImpact(this, speed);

            Vector3 moveV = this.direction;
            moveV.z = 0;
            moveV = moveV.normalized * speed * Timer.deltaTime;

			// Sway time pauses while ghost shock or freeze applies, holding the sway phase.
			if (!actorStatement.Contains<Com.Game.State.GhostShockState>() && !actorStatement.Contains<FreezeState>())
            {
                mRotateTime += Timer.deltaTime;
            }

            float angle = GameTools.Angle(moveV, Vector3.up);
            if (moveV == Vector3.zero)
                angle = 0;
            // Reverse speed shrinks the tilt: speed -0.5 halves the angle.
            if (speed < 0)
                angle *= 1 + speed;
			// Frozen balloons stop moving sideways and drop by gravity's y times deltaTime each
			// frame.
			if (actorStatement.Contains<Com.Game.State.FreezeState>())
            {
                moveV.x = 0;
                moveV.y = Physics.gravity.y * Timer.deltaTime;
            }

            this.position += moveV;

            mAngle = Mathf.Lerp(mAngle, angle, 3 * Timer.deltaTime);
            trans.position = this.position;
			// Tilt eases toward the heading angle at rate 3·deltaTime, then sways as
			// sin(time·frequency) times 0.3 of it; with mAngle 20 the sway peaks at ±6 degrees.
			trans.localEulerAngles = new Vector3 (0, 0, Mathf.Sin (mRotateTime * mSwingFrequency) * mAngle * 0.3f);
        }

        public override void Dead()
        {
			Actor.cacheBalloonInfo.Remove (this);
            isShieldProtect = false;
            ActorSelectorUI.Hide(this);
            base.Dead();
        }

        public override void OnBomb()
        {
            base.OnBomb();
            // The death sound is chosen by concrete type; the explosion effect plays at the
            // balloon's position for every type.
            if (this is Balloon_Citadel)
            {
                GameAudioManager.PlaySound("空中堡垒-死亡");
            }
            else if (this is Balloon_Airship)
            {
                GameAudioManager.PlaySound("飞艇死亡");
            }
            else
            {
                GameAudioManager.PlaySound("气球死亡");
            }

            var bomb = PoolKit.ResPool("StrikeEffect/气球爆炸").SpawnMono<SimpleSpriteHelper>();
            bomb.Play(position);
        }

        protected bool mIsCanBlowOut;
		protected bool mIsBlowOut;
        private void OnActorClick(GameObject go)
        {
            if (this.isActorLiving)
            {
                NActorInfoUI.ShowInfo(this);
                GameAudioManager.PlaySound("确定按钮");
            }
        }

        public virtual void BlowOut(Bounds bounds, Vector3 vector)
        {
            if (this.mIsCanBlowOut && !this.mIsBlowOut)
            {
				// Sets the flag once, when blow-out is allowed and a copy of cacheBounds overlaps
				// the area; later calls return early.
				Bounds b = new Bounds (this.cacheBounds.center, this.cacheBounds.size);
                if (GameTools.BoundTest(b, bounds))
                {
                    mIsBlowOut = true;
                }
            }
        }

        /// <summary>
        /// Moves the transform by vector on each call; once outside the world with margin 0.5, the
        /// balloon is disposed and true is returned, otherwise false.
        /// </summary>
        public bool UpdateBlowOut(Vector3 vector)
        {
            Vector3 pos = cacheTransform.position;
            pos += vector;
            MoveTo(pos.x, pos.y);
            if (GameTools.IsOutOfWorld(this.cacheTransform.position, new Vector3(0.5f, 0.5f) ))
            {
                this.Dispose();
                return true;
            }
            return false;
        }
    }
}
