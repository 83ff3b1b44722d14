/*
 * A projectile that flies in a straight line. Enter attaches it to the "Other" panel, places it at
 * wpos and turns its sprite so the up axis points along the given vector. Update then moves it
 * along that up axis at speed units per second and checks a box built from cacheBounds around the
 * current position. It disposes on Hit, or once it leaves the world with a 0.3 margin. Hit always
 * reports no contact here; subclasses override it.
 */
using UnityEngine;
using Code.Actor;

namespace Code.Actor
{
    public class BullectActor : UnitActor
    {
        public Bounds cacheBounds;
        public UISprite sprite;
        public float speed = 3;

        public void Enter(Vector3 wpos,Vector3 vector)
        {
            UIPanelManager.AddWidgetToPanel("Other", this.transform);
            // A sprite sitting on the actor's own transform is sized with MakePixelPerfect;
            // otherwise only the root scale is reset to one.
            if (sprite.cachedTransform == base.cacheTransform)
            {
                sprite.MakePixelPerfect();
            }
            else
            {
                base.cacheTransform.localScale = Vector3.one;
            }
            GameTools.Move(cacheTransform, wpos);
            float angle = GameTools.Angle(vector, Vector3.up);
            sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, angle);
            base.Enter();
        }

        public override void Update()
        {
            if (mState == State.Playing)
            {
                base.Update();
                Vector3 vect = sprite.cachedTransform.up;
                // Moves along the sprite's transform.up, so the direction comes from the rotation rather than a
                // stored vector.
                GameTools.Move(cacheTransform, cacheTransform.position + vect * speed * Timer.deltaTime);

                Vector3 pos = cacheTransform.position;
                // cacheBounds.center is an offset from the position, not a world point.
                Bounds bounds = new Bounds(pos + cacheBounds.center, cacheBounds.size);
                if (Hit(bounds))
                {
                    Dispose();
                    return;
                }
                else if (GameTools.IsOutOfWorld(pos, new Vector3(0.3f, 0.3f, 0)))
                {
                    Dispose();
                }
            }
        }

        /// <summary>
        /// Subclasses override this to decide contact and apply effects; returning true makes
        /// Update dispose the projectile.
        /// </summary>
        public virtual bool Hit(Bounds bounds)
        {
            return false;
        }

        void OnDrawGizmos()
        {
            Vector3 pos= cacheTransform.position;
            Bounds bounds = new Bounds(pos + cacheBounds.center, cacheBounds.size);
            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(bounds.center, bounds.size);
        }
    }

}
