using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.State;

namespace Code.Actor
{
    /// <summary>
    /// The outcome of one hit on an actor.
    /// </summary>
    public enum HitResultState
    {
        /// <summary>
        /// The hit did not reach the actor (dead, dying or protected).
        /// </summary>
        None,
        /// <summary>
        /// The actor took the damage and lives on.
        /// </summary>
        Damage,
        /// <summary>
        /// The hit killed the actor.
        /// </summary>
        Destory,
    }

    /// <summary>
    /// What HitTheActor reports back to the one who hit.
    /// </summary>
    public struct HitResult
    {
        public HitResultState state;
    }

    /// <summary>
    /// Base of every floor and balloon: life and death, hits, bounds and position, the state list,
    /// the colour and action queues and the actor's own coroutine.
    /// </summary>
    public class Actor : MonoHelper
    {
        /// <summary>
        /// 世界坐标 (shown position is position + hitOffset)
        /// </summary>
        public Vector3 position;

        /// <summary>
        /// 受击抖动的偏移
        /// </summary>
        public Vector3 hitOffset;

        /// <summary>
        /// 所有显示用的精灵
        /// </summary>
        public UISprite[] sprites;

        /// <summary>
        /// 碰撞体积, when set the hit tests use its boxes instead of the bounds.
        /// </summary>
        public ActorVolume volume;

        /// <summary>
        /// Life bar pivot in local space of the actor.
        /// </summary>
        public Vector3 lifeUIOffset;

        protected float mLife;
        protected float mMaxLife;
        protected int mCacheConfigID;
        protected bool mIsActorPaused;
        protected bool mAlreadyStickHit;
        protected float mGhostAlpha = 1f;
        protected Bounds mCacheBounds;
        protected ActorDead mActorDead;
        protected UISprite mSlowDownSprite;

        /// <summary>
        /// Alpha of a ghost actor.
        /// </summary>
        public const float GHOST_ALPHA = 0.5f;

        private ActorStatement mActorStatement;
        private ActorActionQueue mActionQueue;
        private LifeMenuUI mLifeUI;
        private BoxCollider mBoxCollider;
        private float mHitShakeTime;
        private Color mColor = Color.white;

        #region cache
        public static GameManager cacheGameManager
        {
            get { return Singleton<GameManager>.IN; }
        }

        public static BaseGame cacheRuntimeGame
        {
            get { return BaseGame.runtimeGame; }
        }

        public static TowerCollection cacheTowerInfo
        {
            get { return BaseGame.runtimeGame.towerCollection; }
        }

        public static BalloonCollection cacheBalloonInfo
        {
            get { return BaseGame.runtimeGame.balloonCollection; }
        }

        public static MagicCollection cacheMagicInfo
        {
            get { return BaseGame.runtimeGame.magicCollection; }
        }

        public BoxCollider cacheBoxCollider
        {
            get
            {
                if (mBoxCollider == null)
                {
                    mBoxCollider = GetComponent<BoxCollider>();
                }
                return mBoxCollider;
            }
        }
        #endregion

        #region config
        /// <summary>
        /// Index of the actor's config; setting it reloads the config values.
        /// </summary>
        public int cacheConfigID
        {
            get { return mCacheConfigID; }
            set
            {
                mCacheConfigID = value;
                UpdateConfig();
            }
        }

        /// <summary>
        /// Name of the pool the actor was spawned from (without the Tower/ or Balloon/ folder).
        /// </summary>
        public string cachePoolKey { get; set; }

        public virtual string configName
        {
            get { return name; }
        }

        public virtual void UpdateConfig()
        {
        }
        #endregion

        #region life
        public bool isLiving { get; set; }

        /// <summary>
        /// True once the actor went back to its pool.
        /// </summary>
        public bool isPool { get; set; }

        /// <summary>
        /// True while the death delay runs.
        /// </summary>
        public bool isDead
        {
            get { return mActorDead != null && mActorDead.isDeading; }
        }

        /// <summary>
        /// Living, not dying, and not being pushed out.
        /// </summary>
        public bool isActorLiving
        {
            get { return isLiving && !isDead && !actorStatement.Contains<PushOutState>(); }
        }

        public float life
        {
            get { return mLife; }
        }

        public float maxLife
        {
            get { return mMaxLife; }
        }

        public LifeMenuUI lifeUI
        {
            get { return mLifeUI; }
        }

        public virtual Vector3 lifeMenuUIPivot
        {
            get { return cacheTransform.TransformPoint(lifeUIOffset); }
        }

        public void SetLife(float life)
        {
            mLife = life;
            UpdateLifeUI();
        }

        public void SetMaxLife(float life)
        {
            mMaxLife = life;
            UpdateLifeUI();
        }

        /// <summary>
        /// Adds the value to life (negative is damage), kept within 0 and the max life.
        /// </summary>
        public virtual void ChangeLife(float damage)
        {
            mLife = Mathf.Clamp(mLife + damage, 0f, mMaxLife);
            UpdateLifeUI();
        }

        protected void UpdateLifeUI()
        {
            if (mLifeUI != null)
            {
                mLifeUI.ShowLife(mMaxLife > 0f ? mLife / mMaxLife : 0f);
            }
        }
        #endregion

        #region states and queues
        public ActorStatement actorStatement
        {
            get
            {
                if (mActorStatement == null || !mActorStatement.isAvailable)
                {
                    mActorStatement = ActorStateController.CreateState(this);
                }
                return mActorStatement;
            }
        }

        /// <summary>
        /// Tints the actor with the colour for the source; duration 0 holds it for this frame
        /// only, so effects call it every frame they tint.
        /// </summary>
        public void SetColorAction(object source, float duration, Color color)
        {
            if (mActionQueue == null)
            {
                mActionQueue = new ActorActionQueue(this);
            }
            mActionQueue.DoAction<ActorColorQueue>(source, duration).Do(color);
        }

        public void StopActorAction()
        {
            if (mActionQueue != null)
            {
                mActionQueue.Clear();
            }
            SetColorDirect(Color.white);
        }

        public virtual void SetColorDirect(Color color)
        {
            mColor = color;
            if (sprites == null)
                return;
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                {
                    sprites[i].color = new Color(color.r, color.g, color.b, color.a * mGhostAlpha);
                }
            }
        }

        #endregion

        #region bounds
        public virtual Bounds cacheBounds
        {
            get { return new Bounds(position + mCacheBounds.center, mCacheBounds.size); }
        }

        public virtual float paddingTop
        {
            get { return mCacheBounds.max.y; }
        }

        public virtual float paddingBottom
        {
            get { return -mCacheBounds.min.y; }
        }

        public virtual float paddingLeft
        {
            get { return -mCacheBounds.min.x; }
        }

        public virtual float paddingRight
        {
            get { return mCacheBounds.max.x; }
        }

        /// <summary>
        /// Where the slow-down sign and the time counter sit: the left bottom corner of the bounds.
        /// </summary>
        public virtual Vector3 slowDownSpriePivot
        {
            get
            {
                Bounds b = cacheBounds;
                return new Vector3(b.min.x, b.min.y, position.z);
            }
        }

        /// <summary>
        /// Whether a freezing spell can freeze the actor.
        /// </summary>
        public virtual bool isCanFreezeBySpell
        {
            get { return true; }
        }

        public float minX
        {
            get { return position.x - paddingLeft; }
        }

        public float maxX
        {
            get { return position.x + paddingRight; }
        }

        public float maxY
        {
            get { return position.y + paddingTop; }
            set { position.y = value - paddingTop; }
        }

        public float minY
        {
            get { return position.y - paddingBottom; }
            set { position.y = value + paddingBottom; }
        }

        /// <summary>
        /// The local box of the actor, from its BoxCollider scaled into world size.
        /// </summary>
        protected void UpdateCacheBounds()
        {
            BoxCollider box = cacheBoxCollider;
            if (box != null)
            {
                Vector3 scale = cacheTransform.lossyScale;
                Vector3 center = Vector3.Scale(box.center, scale);
                Vector3 size = Vector3.Scale(box.size, scale);
                size.x = Mathf.Abs(size.x);
                size.y = Mathf.Abs(size.y);
                size.z = Mathf.Abs(size.z);
                mCacheBounds = new Bounds(center, size);
            }
        }

        public bool HitTest(Vector3 pos)
        {
            return HitTest(pos, Vector3.zero);
        }

        public virtual bool HitTest(Vector3 pos, Vector3 extends)
        {
            if (volume != null)
            {
                return volume.HitTest(pos, extends);
            }
            return GameTools.Test((Vector2)cacheBounds.center, (Vector2)cacheBounds.extents, (Vector2)pos, (Vector2)extends);
        }
        #endregion

        #region moving
        public void MoveTo(float y)
        {
            MoveTo(position.x, y);
        }

        public void MoveTo(float x, float y)
        {
            position.x = x;
            position.y = y;
            cacheTransform.position = position + hitOffset;
        }

        /// <summary>
        /// Called each frame by the game (floors through the base floor, balloons one by one).
        /// </summary>
        public virtual void OnMovtion()
        {
            ActorMovtion();
        }

        public virtual void ActorMovtion()
        {
        }

        /// <summary>
        /// Slowed down: the slow-down sign shows at slowDownSpriePivot while it is set.
        /// </summary>
        public bool isSlowDown
        {
            get { return mSlowDownSprite != null && mSlowDownSprite.enabled; }
            set
            {
                if (value)
                {
                    if (mSlowDownSprite == null)
                    {
                        mSlowDownSprite = GameTools.CreateSlowDownSprite(cacheTransform);
                    }
                    mSlowDownSprite.enabled = true;
                    mSlowDownSprite.alpha = mGhostAlpha;
                    GameTools.Move(mSlowDownSprite.cachedTransform, (Vector2)slowDownSpriePivot);
                }
                else if (mSlowDownSprite != null)
                {
                    GameTools.ReturnSlowDownSprite(mSlowDownSprite);
                    mSlowDownSprite = null;
                }
            }
        }

        /// <summary>
        /// Pulled into the black hole: the actor shrinks on its way to the hole and dies there.
        /// </summary>
        public void MoveToBlackHole()
        {
            if (!isLiving)
                return;
            BlackHoleParam param = BlackHoleHelper.GetBlackHoleParam(cacheTransform);
            param.time += Timer.deltaTime;
            float progress = param.time / param.length;
            if (progress >= 1f)
            {
                DeadNow();
                return;
            }
            float scale = Com.Motion.LeapLibrary.Ease.InQuint(1f, 0.001f, progress);
            cacheTransform.localScale = new Vector3(scale, scale, 1f);
            Vector3 pos = param.start + param.vector * param.distance * progress;
            position.x = pos.x;
            position.y = pos.y;
            GameTools.Move(cacheTransform, (Vector2)pos);
        }

        /// <summary>
        /// Touching the end bounds of the sky town loses the game.
        /// </summary>
        public virtual void HitSkyTower()
        {
            if (!isLiving)
                return;
            Bounds end = cacheRuntimeGame.skyTown.globalEndBound;
            if (GameTools.BoundTest(cacheBounds, end))
            {
                cacheRuntimeGame.Lose();
            }
        }
        #endregion

        #region active
        /// <summary>
        /// Brings a spawned actor to life: loads the config, runs OnActive, records the spawn and
        /// starts the actor's own coroutine.
        /// </summary>
        public virtual void Active()
        {
            cacheGameObject.SetActive(true);
            if (mActorDead == null)
            {
                mActorDead = new ActorDead(this);
            }
            isPool = false;
            isLiving = true;
            mIsActorPaused = false;
            // An actor used again from its pool finds the statement killed as it left: CreateState
            // makes it live again, empty.
            mActorStatement = ActorStateController.CreateState(this);
            mGhostAlpha = 1f;
            hitOffset = Vector3.zero;
            position = cacheTransform.position;
            UpdateCacheBounds();
            UpdateConfig();
            if (mLifeUI == null)
            {
                mLifeUI = LifeMenuUI.CreateLifeMenuUI(this);
            }
            OnActive();
            // Again once OnActive has put the actor in place (a balloon moves under its panel there).
            UpdateCacheBounds();
            cacheRuntimeGame.gameStatistics.SpawnActor(configName);
            StartCoroutine(UpdateActor());
        }

        protected virtual void OnActive()
        {
        }

        /// <summary>
        /// The actor's own behaviour, run as a coroutine from Active until it is disposed.
        /// </summary>
        protected virtual IEnumerator UpdateActor()
        {
            while (true)
            {
                yield return 0;
            }
        }

        public void ShowAll()
        {
            cacheGameObject.SetActive(true);
            if (sprites == null)
                return;
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                    sprites[i].enabled = true;
            }
        }

        public void HideAll()
        {
            if (sprites == null)
                return;
            for (int i = 0; i < sprites.Length; i++)
            {
                if (sprites[i] != null)
                    sprites[i].enabled = false;
            }
        }

        public void SetEnable(bool enable)
        {
            BoxCollider box = cacheBoxCollider;
            if (box != null)
            {
                box.enabled = enable;
            }
        }

        protected virtual void Update()
        {
            mAlreadyStickHit = false;
            if (mActionQueue != null)
            {
                // Untinted unless a colour action holds this frame.
                if (mColor != Color.white)
                {
                    SetColorDirect(Color.white);
                }
                mActionQueue.Update();
            }
            if (mActorDead != null)
            {
                mActorDead.Update();
            }
            if (mHitShakeTime > 0f)
            {
                mHitShakeTime -= Timer.deltaTime;
                hitOffset = mHitShakeTime > 0f ? new Vector3(Random.Range(-0.005f, 0.005f), 0f, 0f) : Vector3.zero;
            }
            UpdateGhostState();
        }

        /// <summary>
        /// A ghost (the stealth floor makes the other floors ghosts, a hidden balloon holds a
        /// GhostState) fades to half alpha and back, about 4 alpha a second.
        /// </summary>
        protected virtual void UpdateGhostState()
        {
            bool isGhost = actorStatement.Contains<GhostState>() || (this is Tower && cacheRuntimeGame.isNiZongTowerEffect);
            float target = isGhost ? GHOST_ALPHA : 1f;
            if (mGhostAlpha != target)
            {
                float step = 4f * Timer.deltaTime;
                mGhostAlpha = mGhostAlpha < target ? Mathf.Min(target, mGhostAlpha + step) : Mathf.Max(target, mGhostAlpha - step);
                SetColorDirect(mColor);
            }
        }
        #endregion

        #region pause
        public void Pause(bool pause)
        {
            if (mIsActorPaused == pause)
                return;
            mIsActorPaused = pause;
            if (pause)
                OnPauseState();
            else
                OnResumeState();
        }

        protected virtual void OnPauseState()
        {
        }

        protected virtual void OnResumeState()
        {
        }
        #endregion

        #region hit
        /// <summary>
        /// Takes power from the life. Returns true when the hit kills the actor; remainPower is the
        /// part of the power the life did not use up.
        /// </summary>
        public virtual bool Hit(object target, float power, out float ramainPower)
        {
            ramainPower = power;
            if (!isLiving)
                return false;

            float before = mLife;
            ChangeLife(-power);
            ramainPower = Mathf.Max(0f, power - before);
            mHitShakeTime = 0.2f;

            if (mLife <= 0f)
            {
                Dead();
                return true;
            }
            return false;
        }

        public bool Hit(object target, float power)
        {
            float remain;
            return Hit(target, power, out remain);
        }

        /// <summary>
        /// A hit from a source at pos going along vector; reports whether it was blocked, damaged or
        /// killed the actor.
        /// </summary>
        public virtual HitResult HitTheActor(object source, float damage, Vector3 pos, Vector3 vector)
        {
            HitResult result = new HitResult();
            result.state = HitResultState.None;
            if (!isActorLiving || actorStatement.Contains<GodState>())
                return result;

            if (IsProtectedFrom(source))
                return result;

            // While the burning soul burns, the player's magic (its actors, states and helpers)
            // hits harder and may strike.
            if (cacheRuntimeGame.isBurningSoul && (source is MagicActor || source is StateElement || source is IcicleHelper || source is BingLingTiBulletHelper))
            {
                damage += cacheRuntimeGame.BurningSoulDamageUp;
                if (Random.value < cacheRuntimeGame.BurningSoulStrikeRate)
                {
                    damage *= cacheRuntimeGame.BurningSoulStrikeMul;
                    GameAudioManager.PlaySound("会心一击");
                }
            }

            // A deep-frozen actor takes the extra damage of the freeze's rune.
            FreezeState freeze = actorStatement.Find<FreezeState>();
            if (freeze != null && freeze.isAvailable)
            {
                damage = freeze.OnDeepFreeze(damage);
            }

            result.state = Hit(source, damage) ? HitResultState.Destory : HitResultState.Damage;
            return result;
        }

        /// <summary>
        /// A spell of a school is kept off by the protect state of that school (throw, fire,
        /// thunder, ice); the floor that gave the protection is told. The icicles of the icicle
        /// spell are the player's ice magic.
        /// </summary>
        private bool IsProtectedFrom(object source)
        {
            if (source is IcicleHelper)
                return IsProtectedBy<IceProtectState>();
            MagicActor magic = source as MagicActor;
            if (magic == null || magic.spell == null)
                return false;
            switch (magic.spell.typeIdx)
            {
                case 0: return IsProtectedBy<ThrowProtectState>();
                case 1: return IsProtectedBy<FireProtectState>();
                case 2: return IsProtectedBy<LightingProtectState>();
                case 3: return IsProtectedBy<IceProtectState>();
            }
            return false;
        }

        private bool IsProtectedBy<T>() where T : StateElement
        {
            T state = actorStatement.Find<T>();
            if (state == null || !state.isAvailable)
                return false;
            Actor protector = state.source as Actor;
            if (protector != null)
            {
                protector.OnMagicAttackProtect<T>();
            }
            return true;
        }

        /// <summary>
        /// Called on the floor that gave the protect state T when a spell of that school hit an
        /// actor it protects.
        /// </summary>
        public virtual void OnMagicAttackProtect<T>() where T : StateElement
        {
        }
        #endregion

        public virtual void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Bounds b = cacheBounds;
            Gizmos.DrawWireCube(b.center, b.size);
        }

        #region death
        /// <summary>
        /// Starts the death: the game counts the kill, the actor stops its actions and its update
        /// and is disposed after the death delay.
        /// </summary>
        public virtual void Dead()
        {
            if (!isLiving)
                return;
            isLiving = false;
            mIsActorPaused = true;
            cacheRuntimeGame.OnActorDestory(this);
            if (mActorDead == null)
            {
                mActorDead = new ActorDead(this);
            }
            mActorDead.Dead();
        }

        /// <summary>
        /// Dies at once, without the death delay.
        /// </summary>
        public virtual void DeadNow()
        {
            if (isLiving)
            {
                isLiving = false;
                cacheRuntimeGame.OnActorDestory(this);
            }
            if (mActorDead == null)
            {
                mActorDead = new ActorDead(this);
            }
            mActorDead.DeadNow();
        }

        /// <summary>
        /// The moment of death: hides the actor.
        /// </summary>
        public virtual void OnBomb()
        {
            HideAll();
            if (mLifeUI != null)
            {
                mLifeUI.ShowLife(0f);
            }
        }

        /// <summary>
        /// Leaves the game, closes its information and goes back to the pool it came from.
        /// </summary>
        public virtual void Dispose()
        {
            if (isPool)
                return;
            isLiving = false;
            isPool = true;
            NActorInfoUI.StopInfo(this);
            StopAllCoroutines();
            if (mActionQueue != null)
            {
                mActionQueue.Clear();
            }
            ActorStateController.KillState(this);
            mActorStatement = null;
            isSlowDown = false;
            BlackHoleHelper.RemoveBlackHoleParam(cacheTransform);
            cacheTransform.localScale = Vector3.one;
            if (mLifeUI != null)
            {
                mLifeUI.Dispose();
                mLifeUI = null;
            }

            string folder = string.Empty;
            if (this is Tower)
            {
                cacheTowerInfo.Remove(this as Tower);
                folder = "Tower/";
            }
            else if (this is Balloon)
            {
                cacheBalloonInfo.Remove(this as Balloon);
                folder = "Balloon/";
            }
            PoolKit.ResPool(folder + cachePoolKey).Return(cacheGameObject);
        }
        #endregion
    }
}
