using System.Collections;
using UnityEngine;
using Com.Game;
using Com.Game.Spell;
using Com.Tools;

namespace Code.Actor
{
    /// <summary>
    /// Base of every cast spell in a level. A spell spawns it from the "Magic/" pool under its name;
    /// it first lets the player pick where it goes (HandleMagicSelector), then, once launched, runs
    /// its own action (MagicActionUpdate) until it stops and goes back to the pool.
    /// </summary>
    public class MagicActor : MonoHelper
    {
        /// <summary>
        /// 魔法对象池的目录
        /// </summary>
        public const string POOL_FOLDER = "Magic/";

        /// <summary>
        /// Life time shown as endless.
        /// </summary>
        public const int ENDLESS_LIFE_TIME = 99999999;

        public BaseSpell spell;

        /// <summary>
        /// Distance of the selector ring from the magic.
        /// </summary>
        public float selectorOffset = 0.1f;

        /// <summary>
        /// Area that takes hits, around the magic's position.
        /// </summary>
        public Vector3 hitExtends = new Vector3(0.05f, 0.05f, 0f);

        protected float mDamage;
        /// <summary>
        /// The spell's active rune (0 or 1), -1 for none.
        /// </summary>
        protected float mRuneType;
        protected float mLife;
        protected object mSender;
        protected bool mIsPlaying;
        protected bool m_skyTowenChangeColorTimeLimit;
        protected float m_skyTowerChangeColorDuration;

        /// <summary>
        /// Where the player touched.
        /// </summary>
        protected Vector3 HIT_Hit;
        protected Tower[] HIT_Towers = new Tower[0];
        protected Balloon[] HIT_Balloons = new Balloon[0];

        private bool mIsSelecting;

        #region cache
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
        #endregion

        /// <summary>
        /// Spawns the magic of the spell from its pool and starts the placing.
        /// </summary>
        public static MagicActor Spawn(BaseSpell spell, object sender)
        {
            MagicActor magic = PoolKit.ResPool(POOL_FOLDER + spell.name).SpawnMono<MagicActor>();
            if (magic == null)
            {
                Debug.LogError("魔法无法创建~" + spell.name);
                return null;
            }
            magic.spell = spell;
            magic.mSender = sender;
            magic.Enter();
            return magic;
        }

        public bool isPlaying
        {
            get { return mIsPlaying; }
        }

        public Vector3 position
        {
            get { return cacheTransform.position; }
        }

        /// <summary>
        /// On the left half of the world (x of 0 counts as left); the floors on each side aim at
        /// the magic on theirs.
        /// </summary>
        public bool isHitOnLeft
        {
            get { return position.x <= 0f; }
        }

        /// <summary>
        /// Seconds left; ENDLESS_LIFE_TIME for a magic that lasts until stopped.
        /// </summary>
        public virtual int remainLifeTime
        {
            get { return ENDLESS_LIFE_TIME; }
        }

        /// <summary>
        /// The wind shield of the sky town keeps the magic from hits.
        /// </summary>
        public bool isWindShieldProtect { get; set; }

        /// <summary>
        /// Whether a touch on it shows its information.
        /// </summary>
        public virtual bool isTouchable()
        {
            return mIsPlaying;
        }

        public virtual void UpdateConfig()
        {
            mDamage = spell.damage;
            mRuneType = spell.runeType;
        }

        /// <summary>
        /// The magic comes into the level: it joins the magic collection and the player places it.
        /// </summary>
        public virtual void Enter()
        {
            cacheGameObject.SetActive(true);
            cacheMagicInfo.Add(this);
            mIsPlaying = false;
            mIsSelecting = true;
            UpdateConfig();
            cacheRuntimeGame.isSpellReadyPhase = true;
            if (cacheRuntimeGame.runtimeMenuTutorial != null && cacheRuntimeGame.runtimeMenuTutorial.isPlaying)
            {
                cacheRuntimeGame.runtimeMenuTutorial.OnMagicSpawn(this);
            }
            StartCoroutine(HandleMagicSelector());
        }

        /// <summary>
        /// The placing; the base one launches at once where the magic is.
        /// </summary>
        protected virtual IEnumerator HandleMagicSelector()
        {
            HIT_Hit = cacheTransform.position;
            LaunchMagicReady();
            yield return 0;
        }

        /// <summary>
        /// Reads the touch: HIT_Hit follows it; returns true once the touch is released.
        /// </summary>
        protected bool SelectTouchPosition(out Vector3 hit, bool isCheckBlock)
        {
            hit = Singleton<GameObjectReference>.IN.mainUICamera.ScreenToWorldPoint(Toucher.mousePosition);
            hit.z = cacheTransform.position.z;
            return !Toucher.isTouch;
        }

        /// <summary>
        /// The living floor under the point, if any.
        /// </summary>
        protected bool SelectSingleTower(Vector3 hit, ref Tower[] towers)
        {
            Tower tower;
            if (GameHitTools.TryHitActor(hit, out tower))
            {
                towers = new Tower[] { tower };
                return true;
            }
            towers = new Tower[0];
            return false;
        }

        /// <summary>
        /// The living balloon under the point, if any.
        /// </summary>
        protected bool SelectCitadel(Vector3 hit, ref Balloon[] balloons)
        {
            Balloon balloon;
            if (GameHitTools.TryHitActor(hit, out balloon))
            {
                balloons = new Balloon[] { balloon };
                return true;
            }
            balloons = new Balloon[0];
            return false;
        }

        /// <summary>
        /// A magic may not be put on the sky town.
        /// </summary>
        protected bool IsBlockPlacement(Vector3 hit)
        {
            return cacheRuntimeGame.skyTown.IsTouchSkyTown(hit);
        }

        /// <summary>
        /// The placing of a magic dragged onto one target: a floor (or, withBalloons, a floor or a
        /// balloon) under the finger as it lets go launches it; letting go elsewhere cancels.
        /// </summary>
        protected IEnumerator SelectSingleTarget(bool withBalloons)
        {
            while (true)
            {
                bool _isSelectComplete = SelectTouchPosition(out HIT_Hit, false);
                bool _isContainTarget = SelectSingleTower(HIT_Hit, ref HIT_Towers) || (withBalloons && SelectCitadel(HIT_Hit, ref HIT_Balloons));
                if (_isSelectComplete)
                {
                    if (_isContainTarget)
                    {
                        LaunchMagicReady();
                    }
                    else
                    {
                        CancelLaunchMagic();
                    }
                    yield break;
                }
                yield return 0;
            }
        }

        /// <summary>
        /// The placing of a magic put at a point: the ring follows the finger, marked invalid over
        /// the sky town; letting go there cancels, elsewhere the magic launches at the point.
        /// </summary>
        protected IEnumerator SelectPlacement()
        {
            while (true)
            {
                bool _isSelectComplete = SelectTouchPosition(out HIT_Hit, false);
                bool _isCanHit = !IsBlockPlacement(HIT_Hit);
                UISprite _sprite = BaseGame.runtimeGame.magicSingleSprite;
                if (!_sprite.enabled)
                {
                    _sprite.enabled = true;
                }
                GameTools.Move(_sprite.cachedTransform, (Vector2)HIT_Hit);
                if (_isCanHit)
                {
                    RotateSelectedSprite(_sprite);
                }
                _sprite.spriteName = _isCanHit ? "单体选取" : "单体选取无效";
                _sprite.MakePixelPerfect();

                if (_isSelectComplete)
                {
                    if (_isCanHit)
                    {
                        LaunchMagicReady();
                    }
                    else
                    {
                        CancelLaunchMagic();
                    }
                    yield break;
                }
                yield return 0;
            }
        }

        /// <summary>
        /// Turns the selector sprite a little every frame.
        /// </summary>
        protected void RotateSelectedSprite(UISprite sprite)
        {
            Vector3 euler = sprite.cachedTransform.localEulerAngles;
            euler.z += 90f * Timer.appDeltaTime;
            sprite.cachedTransform.localEulerAngles = euler;
        }

        private void HideSelectedSprite()
        {
            UISprite sprite = cacheRuntimeGame.magicSingleSprite;
            if (sprite != null && sprite.enabled)
            {
                sprite.enabled = false;
            }
        }

        /// <summary>
        /// The place is chosen: the magic goes to it and starts acting, and the slot that cast it
        /// cools down (the old bar passes its element as sender; on the runtime bar it is the slot
        /// that holds the spell).
        /// </summary>
        protected void LaunchMagicReady()
        {
            mIsSelecting = false;
            HideSelectedSprite();
            cacheRuntimeGame.isSpellReadyPhase = false;
            GameTools.Move(cacheTransform, (Vector2)HIT_Hit);
            if (mSender is GameMenuUI.SpellElement)
            {
                Singleton<GameMenuUI>.IN.Cooldown((GameMenuUI.SpellElement)mSender, spell.cooldown);
            }
            else
            {
                NRunimeMenuSpellSlot slot = SingletonBehavirour.GetInstance<NRuntimeMenuUI>().FindSpellSlot(spell);
                if (slot != null)
                {
                    slot.Cooldown(spell.cooldown);
                }
            }
            Play();
            if (cacheRuntimeGame.runtimeMenuTutorial != null && cacheRuntimeGame.runtimeMenuTutorial.isPlaying)
            {
                cacheRuntimeGame.runtimeMenuTutorial.OnMagicAttack(this);
            }
        }

        /// <summary>
        /// No place was chosen: the cost is given back and the magic goes away.
        /// </summary>
        protected void CancelLaunchMagic()
        {
            mIsSelecting = false;
            HideSelectedSprite();
            cacheRuntimeGame.isSpellReadyPhase = false;
            Singleton<GameManager>.IN.player.IncreaseMana(spell.cost);
            if (cacheRuntimeGame.runtimeMenuTutorial != null && cacheRuntimeGame.runtimeMenuTutorial.isPlaying)
            {
                cacheRuntimeGame.runtimeMenuTutorial.OnMagicCancle(this);
            }
            Stop();
        }

        /// <summary>
        /// Starts the magic's action; the sky town shows the spell while it acts.
        /// </summary>
        public virtual void Play()
        {
            mIsPlaying = true;
            cacheRuntimeGame.gameStatistics.AddCost(spell.cost);
            cacheRuntimeGame.skyTown.StartSpawnMagic(this);
            StartCoroutine(MagicActionUpdate());
        }

        /// <summary>
        /// What the magic does once placed; the base one just ends.
        /// </summary>
        protected virtual IEnumerator MagicActionUpdate()
        {
            Stop();
            yield return 0;
        }

        /// <summary>
        /// Ends the magic: it leaves the collection and goes back to its pool.
        /// </summary>
        public virtual void Stop()
        {
            if (mIsSelecting)
            {
                mIsSelecting = false;
                HideSelectedSprite();
                cacheRuntimeGame.isSpellReadyPhase = false;
            }
            mIsPlaying = false;
            StopAllCoroutines();
            cacheRuntimeGame.skyTown.StopSpawnMagic(this);
            cacheMagicInfo.Remove(this);
            NActorInfoUI.StopInfo(this);
            ActorSelectorUI.Hide(this);
            PoolKit.ResPool(POOL_FOLDER + spell.name).Return(cacheGameObject);
        }

        /// <summary>
        /// Pulled into the black hole: the magic shrinks on its way to the hole and stops there.
        /// </summary>
        public void MoveToBlackHole()
        {
            if (!mIsPlaying)
                return;
            BlackHoleParam param = BlackHoleHelper.GetBlackHoleParam(cacheTransform);
            param.time += Timer.deltaTime;
            float progress = param.time / param.length;
            if (progress >= 1f)
            {
                BlackHoleHelper.RemoveBlackHoleParam(cacheTransform);
                cacheTransform.localScale = Vector3.one;
                Stop();
                return;
            }
            float scale = Com.Motion.LeapLibrary.Ease.InQuint(1f, 0.001f, progress);
            cacheTransform.localScale = new Vector3(scale, scale, 1f);
            GameTools.Move(cacheTransform, (Vector2)(param.start + param.vector * param.distance * progress));
        }

        public bool HitTest(Vector3 pos, Vector3 extends)
        {
            return GameTools.Test((Vector2)position, (Vector2)hitExtends, (Vector2)pos, (Vector2)extends);
        }

        /// <summary>
        /// An enemy hits the magic. Returns true when the hit did not get through (the wind shield
        /// holds, or the magic is not playing); a hit that takes all its life stops it.
        /// </summary>
        public virtual bool HitTheMagicActor(object source, float damage)
        {
            if (!mIsPlaying || isWindShieldProtect)
                return true;
            mLife -= damage;
            if (mLife <= 0f)
            {
                Stop();
            }
            return false;
        }

        protected virtual void OnDrawGizmos()
        {
            DrawGizmosHandle();
        }

        protected virtual void DrawGizmosHandle()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(position, hitExtends * 2f);
        }
    }
}
