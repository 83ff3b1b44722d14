/*
 * Moves a pooled light-bolt projectile toward a magic actor and bursts it on contact. Play places
 * the bolt on a shared panel at that panel's depth and starts a looping flight animation. Each
 * Update speeds it up along an easing curve, steering at the target while the target plays and
 * coasting along the last heading otherwise. A hit switches to a burst animation that damages
 * magic actors inside the sprite bounds at frame 10. The bolt returns itself to its pool when the
 * burst ends or when it leaves the world.
 */
using Com.Tween;
using UnityEngine;

namespace Code.Actor.Boss
{
    public class Tower_Fortress_LightBolt : MonoBehaviour
    {
        /// <summary>
        /// The panel, its depth and both animation lists are static: they are looked up once and
        /// then shared by every bolt.
        /// </summary>
        private static UIPanel mPanel;
        private static float mPanelZ;
        private static string[] mBoltAnimation;
        private static string[] mBombAnimation;

        public GameObject cacheGameObject;
        public Transform cacheTransform;
        public UISprite cacheSprite;
        public bool isPlaying;
        public bool isBomb;
        private MagicActor mMagicActor;
        private GameTools.DurativeTargetType mType;
        private float mSpeed;
        private float mTime;
        private Vector3 mVector;
        private bool mIsHitComplete;


        public void Play(Vector3 mpos, MagicActor maigc, GameTools.DurativeTargetType type)
        {
            // First-time setup runs per instance, so a reused pooled instance skips it.
            if (cacheGameObject == null)
            {
                cacheGameObject = gameObject;
                cacheTransform = transform;
                cacheSprite = GetComponent<UISprite>();
                if (mBoltAnimation == null)
                {
                    mBoltAnimation = cacheSprite.FindAnimationList("要塞楼层_状态二_光球体 ");
                    mBombAnimation = cacheSprite.FindAnimationList("要塞楼层_状态二_光球爆炸 ");
                }
            }
            if (mPanel == null)
            {
                mPanel = UIPanelManager.IN.FindPanel("Other");
                mPanelZ = mPanel.transform.position.z;
            }
            isPlaying = true;
            isBomb = false;
            cacheGameObject.SetActive(true);
            UIPanelManager.AddWidgetToPanel(mPanel, cacheSprite);
            // Depth is forced to the panel's z, so the bolt sits at that depth whatever the spawn
            // point's z was.
            mpos.z = mPanelZ;
            cacheSprite.cachedTransform.position = mpos;
            cacheSprite.SetAnimationDirect(mBoltAnimation);
            cacheSprite.GotoAndPlay(0);
            cacheSprite.length = 0.5f;
            cacheSprite.wrap = WrapMode.Loop;
            mMagicActor = maigc;
            mType = type;
            mIsHitComplete = false;
            mSpeed = 0f;
            mTime = 0;
            // Speed starts at zero and the heading starts straight up, which the coasting branch
            // uses if the target stops playing before any steering frame.
            mVector = Vector3.up;
        }

        public void Stop()
        {
            isPlaying = false;
            isBomb = false;
            PoolKit.ResPool("Other/楼层_要塞楼层_状态二_光球体").Return(cacheGameObject);
        }

        public void Bomb()
        {
            isPlaying = false;
            isBomb = true;
            cacheSprite.SetAnimationDirect(mBombAnimation);
            cacheSprite.length = 1;
            cacheSprite.GotoAndPlay(0);
            cacheSprite.wrap = WrapMode.ClampForever;
        }

        public void Update()
        {
            if (isPlaying)
            {
                mTime += Timer.deltaTime;
                if (mMagicActor.isPlaying)
                {
                    var _wpos = mMagicActor.position;
                    _wpos.z = mPanelZ;
                    mVector = _wpos - cacheSprite.cachedTransform.position;
                    mVector.z = 0;
                    // The step uses last frame's speed, and only then is the speed updated from
                    // OutQuart of the current speed, 0.8 and mTime / 4. If the gap is within one
                    // step, the bolt snaps onto the target. Example: at speed 0.5 and delta 0.02
                    // the step is 0.01, so a gap of 0.008 snaps.
                    var _speed = mSpeed * Timer.deltaTime;
                    mSpeed = Com.Tween.eTween.Ease.OutQuart(mSpeed, 0.8f, mTime / 4);
                    var _pos = cacheTransform.position;
                    if (mVector.sqrMagnitude > (_speed * _speed))
                    {
                        _pos += mVector.normalized * _speed;
                    }
                    else
                    {
                        _pos = _wpos;
                    }
                    cacheTransform.position = _pos;
                    if (mMagicActor.HitTest(cacheTransform.position, Vector3.zero))
                    {
                        Bomb();
                        return;
                    }
                }
                else
                {
                    // Without a playing target, the bolt keeps its last heading and returns itself
                    // once it is outside the world by a 0.1 margin.
                    var _speed = mSpeed * Timer.deltaTime;
                    mSpeed = Com.Tween.eTween.Ease.OutQuart(mSpeed, 0.8f, mTime / 4);
                    var _pos = cacheTransform.position;
                    _pos += mVector.normalized * _speed;
                    cacheTransform.position = _pos;
                    if (GameTools.IsOutOfWorld(_pos, new Vector3(0.1f, 0.1f, 0)))
                    {
                        Stop();
                        return;
                    }
                }
            }
            if (isBomb)
            {
                // mIsHitComplete limits the damage to a single call per burst.
                if (!mIsHitComplete && cacheSprite.currentFrame >= 10)
                {
                    mIsHitComplete = true;
                    GameTools.HitAurativeMagicActor(cacheSprite.bounds);
                }
                // The bolt is returned once the playback time reaches the length of 1 set in Bomb.
                if (cacheSprite.time >= cacheSprite.length)
                {
                    Stop();
                }
            }
        }
    }
}
