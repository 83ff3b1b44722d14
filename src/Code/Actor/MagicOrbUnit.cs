/*
 * A homing light orb built on the straight projectile. Enter loads its touch and blast sizes from
 * the data library, shows the looping orb sprite, hides the bomb sprite and lets the base place
 * it. Update replaces the base's straight flight: while the target plays, the orb steers toward
 * it. On contact it swaps to the bomb animation and disposes once that animation ends; leaving the
 * world with a 0.2 margin also disposes it.
 */
using UnityEngine;
using Com.Data.Database;

namespace Code.Actor
{
    public class MagicOrbUnit : BullectActor
    {
        public UISprite bomb;

        public void Enter(MagicActor actor, float speed, Vector3 wpos)
        {
            this.speed = speed;
            mMagicActor = actor;
            mReady = true;
            m_isBomb = false;
            PARAM_TouchSize = DataLibrary.IN.FindParam("气球.空中堡垒.光弹碰撞半径").floatValue;
            PARAM_BombSize = DataLibrary.IN.FindParam("气球.空中堡垒.光弹爆炸半径").floatValue;
            sprite.enabled = true;
            sprite.wrap = WrapMode.Loop;
            sprite.GotoAndPlay(0);
            bomb.enabled = false;
            // The base Enter attaches the orb to the "Other" panel and may scale the sprite;
            // afterwards the orb is attached again and the root scale is reset to one.
            Enter(wpos, Vector3.up);
            UIPanelManager.AddWidgetToPanel("Other", this.transform);
            transform.localScale = Vector3.one;
        }

        public override void Update()
        {
            // base.Update is not called, so the base's move along the sprite's up axis does not
            // happen here.
            if (mState == State.Playing)
            {
                if (!m_isBomb)
                {
                    // The direction is recomputed every frame, flattened and normalized. Once the
                    // target stops, the reference is dropped and the last direction is kept; if
                    // none was ever set, mVector stays zero and the orb does not move.
                    if (mMagicActor != null && mMagicActor.isPlaying)
                    {

                        mVector = mMagicActor.position - cacheTransform.position;
                        mVector.z = 0;
                        mVector.Normalize();
                    }
                    else
                    {
                        mMagicActor = null;
                    }

                    GameTools.Move(cacheTransform, cacheTransform.position + mVector * speed * Timer.deltaTime);

                    Vector3 pos = cacheTransform.position;
                    Bounds bounds = new Bounds(pos + cacheBounds.center, cacheBounds.size);
                    // On a hit the orb stops moving and switches to the bomb sprite, which plays
                    // once and holds its last frame.
                    if (Hit(bounds))
                    {
                        m_isBomb = true;
                        mReady = false;
                        sprite.enabled = false;
                        bomb.enabled = true;
                        bomb.GotoAndPlay(0);
                        bomb.wrap = WrapMode.ClampForever;
                        return;
                    }
                    else if (GameTools.IsOutOfWorld(pos, new Vector3(0.2f, 0.2f, 0)))
                    {
                        Dispose();
                    }
                }
                else
                {
                    // Disposal waits until the bomb animation has played through.
                    if (bomb.time >= bomb.length)
                    {
                        Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the box passed in and tests a square of PARAM_TouchSize around the orb, and
        /// never hits when there is no target. A touch hits aurative magic actors within the
        /// PARAM_BombSize square around the orb.
        /// </summary>
        public override bool Hit(Bounds bounds)
        {
            if (mMagicActor == null)
            {
                return false;
            }

            Vector3 pos= cacheTransform.position;
            if (GameTools.TouchAurativeMagicActor(new Bounds(pos, new Vector3(PARAM_TouchSize, PARAM_TouchSize, 1))))
            {
                GameTools.HitAurativeMagicActor(new Bounds(pos, new Vector3(PARAM_BombSize, PARAM_BombSize, 1)));
                return true;
            }
            return false;
        }

        void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            // The radii are half the box sizes, which matches the half-widths used by Hit.
            Gizmos.DrawWireSphere(transform.position, PARAM_TouchSize*0.5f);
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(transform.position, PARAM_BombSize * 0.5f);
        }

        private Vector3 mVector;
        private MagicActor mMagicActor;
        private float PARAM_TouchSize;
        private float PARAM_BombSize;
        private bool m_isBomb;
    }

}
