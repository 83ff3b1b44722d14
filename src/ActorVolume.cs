/*
 * Tests whether an area overlaps a set of axis-aligned rectangles stored as offsets from this
 * component's transform. Each Rectangle sits at the transform's world position plus its own
 * offset, ignoring rotation and scale, and is compared with left/right/top/bottom bounds in x and
 * y only. The component returns true at the first overlapping rectangle and false for an empty
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorVolume : MonoBehaviour
{
    [System.Serializable]
    public class Rectangle
    {
        public Vector3 position;
        public Vector3 size;

        /// <summary>
        /// Edges that only touch count as overlap. Example: root at origin, position (1,0), size
        /// (2,2) spans x 0..2, so left 2.5 fails the first test.
        /// </summary>
        public bool HitTest(Transform root, float left, float right, float top, float bottom)
        {
            Vector3 worldPos = root.position + position;
            Vector3 extents = size * 0.5f;
            if (worldPos.x + extents.x < left)
                return false;
            if (worldPos.x - extents.x > right)
                return false;
            if (worldPos.y + extents.y < bottom)
                return false;
            if (worldPos.y - extents.y > top)
                return false;
            return true;
        }

        /// <summary>
        /// Turns a center and half extents into bounds; top is y plus extends.y and bottom is y
        /// minus it.
        /// </summary>
        public bool HitTest(Transform root, Vector3 position, Vector3 extends)
        {
            return this.HitTest(root, position.x - extends.x, position.x + extends.x, position.y + extends.y, position.y - extends.y);
        }

        public Rectangle Clone()
        {
            return new Rectangle()
            {
                position = position,
                size = size
            };
        }
    }

    [SerializeField]
    List<Rectangle> mRectangles = new List<Rectangle>();

    public List<Rectangle> volumes { get { return this.mRectangles; } }

    public bool HitTest(Vector3 position, Vector3 extends)
    {
        Transform t = this.transform;
        for (int i = 0; i < mRectangles.Count; i++)
        {
            Rectangle r = mRectangles[i];
            if (r.HitTest(t, position, extends))
                return true;
        }
        return false;
    }

    public bool HitTest(Code.Actor.Actor actor) 
    {
        Transform t = this.transform;
        for (int i = 0; i < mRectangles.Count; i++)
        {
            Rectangle r = mRectangles[i];
            if (r.HitTest(t, actor.minX, actor.maxX, actor.maxY, actor.minY))
                return true;
        }
        return false;
    }
}
