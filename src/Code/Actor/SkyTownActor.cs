/*
 * Drives the floating town: it records a rest position on Awake, and each DragTheTown call pulls
 * it downward for a short time while shaking its sprite and fading in a drag overlay. Once the
 * pull ends, Update eases the town back to its rest height. Spawned magic actors are kept in a
 * list, and the most recently added one picks the town's sprite. The static IN reference gives
 * other actors access to the instance; Tower_CiShi calls DragTheTown through it every frame.
 * Crystals in cacheCrystal are set to a special type by StartSpawnMagic and are reset to Normal by
 * Update whenever neither runtime magic flag is on.
 */
using UnityEngine;

using LeapMotion2 = Com.Motion.LeapLibrary;

using Com.Game;
using System.Collections.Generic;
using Code.Tool;

namespace Code.Actor
{
    public class SkyTownActor : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the constructor, so each new instance overwrites it and the latest one
        /// constructed is what IN returns.
        /// </summary>
        static private SkyTownActor mIN;
        static public SkyTownActor IN
        {
            get
            {
                return mIN;
            }
        }

        public SkyTownActor()
        {
            mIN = this;
        }

        [ComponentDependent]
        public ActorVolume volume;
        public ActorVolume magicBlockArea;
        public Bounds localEndBound;
        public Bounds globalEndBound;
        public Vector3 normalPosition;
        public Vector3 position;
        public Vector2 graggerIntension;
        [SerializeField]
        private UISprite SP_Town;
        [SerializeField]
        private UISprite SP_DragSprite;

        /// <summary>
        /// Also the divisor in Update's return blend. When it is zero, mReturnTime is set to zero
        /// too, so the blend branch never runs and the town snaps straight back to rest.
        /// </summary>
        public float dragReturnDuration
        {
            get;
            set;
        }
        public List<SkyTownCrystal> cacheCrystal;

        private float mTownPosY;
        private float mReturnTime;
        private float mTowerStopDragPosY;
        [CallFunction("StartDrag", "StartDrag")]
        [SerializeField]
        private bool _CALL_StartDrag;
        [CallFunction("StopDrag", "StopDrag")]
        [SerializeField]
        private bool _CALL_StopDrag;
        public bool isDragging;
        private object mHitSource;
        private float mDragTownPower;
        private float mDragTownTime;
        List<MagicActor> mSpawnMagicActor;
        /// <summary>
        /// A world-space point 180 local units below the town's origin.
        /// </summary>
        public Vector3 spawnPivot
        {
            get
            {
                return transform.TransformPoint(new Vector3( 0f, -180f, 0f ));
            }
        }

        /// <summary>
        /// Each call restarts the 0.5 s pull timer and the return timer, and records the current Y
        /// as the start of the return blend. A caller invoking it every frame therefore keeps the
        /// town sinking until 0.5 s after its last call.
        /// </summary>
        public void DragTheTown( float power )
        {
            mDragTownPower = power;
            isDragging = true;
            mDragTownTime = 0.5f;
            mReturnTime = dragReturnDuration;
            mTowerStopDragPosY = transform.position.y;
        }

		void Awake()
        {
            mCurrentTownState = 0;
            mSpawnMagicActor = new List<MagicActor>();
            // mTownPosY is the rest height that the return blend and the idle branch aim for.
            normalPosition = position = transform.position;
            mTownPosY = position.y;

            SP_DragSprite.alpha = 1f;
            SP_DragSprite.alpha = 0f;
        }

        int mCurrentTownState = 0;
		void Update()
        {
            // The overlay alpha moves at 4 per second, so a full fade in or out takes 0.25 s.
            float targetAlpha = SP_DragSprite.alpha;
            if (isDragging)
            {
                // While dragging, the town sprite jitters each frame to a random local offset
                // within plus or minus graggerIntension on each axis. It is recentred once
                // dragging stops.
                var graggerOffset = SP_Town.cachedTransform.localPosition;
                graggerOffset.x = Random.Range(-graggerIntension.x, graggerIntension.x);
                graggerOffset.y = Random.Range(-graggerIntension.y, graggerIntension.y);
                SP_Town.cachedTransform.localPosition = graggerOffset;

                targetAlpha += 4f * Timer.deltaTime;
            }
            else
            {
                SP_Town.cachedTransform.localPosition = Vector3.zero;
                targetAlpha -= 4f * Timer.deltaTime;
            }
            targetAlpha = Mathf.Clamp01(targetAlpha);
            SP_DragSprite.alpha = targetAlpha;
            // Special crystal types set by StartSpawnMagic last only while the matching runtime
            // flag is on; otherwise every crystal is asked for Normal again each frame.
            if( !BaseGame.runtimeGame.isBurningSoul && !BaseGame.runtimeGame.isIcyTouch )
            {
                for( int i = 0; i < cacheCrystal.Count; ++i )
                {
                    var c = cacheCrystal[i];
                    c.SetType(SkyTownCrystalType.Normal);
                }
            }
            if ( isDragging )
            {
                // Sinks at mDragTownPower units per second. For example, a power of 2 for the full
                // 0.5 s lowers the town by 1 unit.
                position.y -= (mDragTownPower * Timer.deltaTime);
                mDragTownTime -= Timer.deltaTime;
                if (mDragTownTime < 0f)
                {
                    isDragging = false;
                }
            }
            else if( mReturnTime > 0f )
            {
                mReturnTime -= Timer.deltaTime;
                // t falls from 1 to 0 over the return time. With rest Y 5, stop Y 3 and duration
                // 2, after 0.5 s t is 0.75 and y = (3 - 5) * 0.75 + 5 = 3.5.
                float t = mReturnTime / dragReturnDuration;
                t = Mathf.Clamp01(t);
                position.y = (mTowerStopDragPosY - mTownPosY) * t + mTownPosY;
            }
            else
            {
                position.y = mTownPosY;
            }
            
            // The cast passes only x and y of the tracked position.
            GameTools.Move(transform, (Vector2)position);
            // The loop exits on its first pass, so only the last spawned magic counts. Its typeIdx
            // is shifted by one so that 0 means no magic; for example, typeIdx 2 gives state 3.
            int magicTypeIndex = 0;
            for( int i = mSpawnMagicActor.Count - 1; i >= 0; --i )
            {
                var magic = mSpawnMagicActor[i];
                magicTypeIndex = magic.spell.typeIdx + 1;
                break;
            }

            // The sprite is swapped only when the state changes. States outside 1 to 5, including
            // 0, use the default sprite.
            if( mCurrentTownState != magicTypeIndex )
            {
                mCurrentTownState = magicTypeIndex;

                switch( mCurrentTownState )
                {
                    case 1:
                    SP_Town.spriteName = "天空之城_天空城-放投射系魔法";
                    break;

                    case 2:
                    SP_Town.spriteName = "天空之城_天空城-放火焰魔法";
                    break;

                    case 3:
                    SP_Town.spriteName = "天空之城_天空城-放雷系魔法";
                    break;

                    case 4:
                    SP_Town.spriteName = "天空之城_天空城-放冰系魔法";
                    break;

                    case 5:
                    SP_Town.spriteName = "天空之城_天空城-放风系魔法";
                    break;

                    default:
                    SP_Town.spriteName = "天空之城_天空城-平时";
                    break;
                }
            }
            // The local bound's centre is moved into world space, but its size is kept as given,
            // without the transform's scale or rotation.
            globalEndBound = new Bounds( transform.TransformPoint(localEndBound.center), localEndBound.size );
        }

        /// <summary>
        /// Delegates to the volume's hit test with a zero second argument.
        /// </summary>
        public bool IsTouchSkyTown( Vector3 world )
        {
            return volume.HitTest(world, Vector3.zero);
        }

        public void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            // Recomputed here as well so the gizmo follows the transform in the editor while
            // Update is not running.
            globalEndBound = new Bounds(transform.TransformPoint(localEndBound.center), localEndBound.size);
            Gizmos.DrawWireCube(globalEndBound.center, globalEndBound.size);
        }

        /// <summary>
        /// Duplicate adds are ignored. Burning-soul and icy-touch magic also retype every cached
        /// crystal; Update undoes this once the matching runtime flag is off.
        /// </summary>
        public void StartSpawnMagic( MagicActor magic )
        {
            if (!mSpawnMagicActor.Contains(magic))
            {
                mSpawnMagicActor.Add(magic);

                if (magic is MagicActor_F_BurningSoul)
                {
                    for (int i = 0; i < cacheCrystal.Count; ++i)
                    {
                        var c = cacheCrystal[i];
                        c.SetType(SkyTownCrystalType.RanShaoZhiHun);
                    }
                }
                if (magic is MagicActor_I_IcyTouch)
                {
                    for (int i = 0; i < cacheCrystal.Count; ++i)
                    {
                        var c = cacheCrystal[i];
                        c.SetType(SkyTownCrystalType.HanBingZhiChu);
                    }
                }
            }
        }

        /// <summary>
        /// Removing a magic changes which entry is last, so the town sprite follows on the next
        /// Update.
        /// </summary>
        public void StopSpawnMagic( MagicActor magic )
        {
            if( mSpawnMagicActor.Contains(magic) )
            {
                mSpawnMagicActor.Remove(magic);
            }
        }
	}
}
