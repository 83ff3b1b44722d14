/*
 * Lets a Unity Transform's position, angle, direction, rotation and scale properties be read and
 * written in PropertyFilter's float-array form. Names are the Transform property names, optionally
 * with a component suffix. rotation and localRotation travel as raw quaternion x, y, z, w, while
 * the other eight travel as Vector3. Return reads the live value again, patches the flagged
 * component and assigns the whole struct back, since a Transform property returns a copy.
 */
using UnityEngine;
using System;

namespace Com.Tween.eTween
{
    public class TransformFilter : PropertyFilter
    {
        /// <summary>
        /// Each constant equals the name of the Transform property it reads and writes.
        /// </summary>
        public const string position = "position";
        public const string localPosition = "localPosition";
        public const string eulerAngles = "eulerAngles";
        public const string localEulerAngles = "localEulerAngles";
        public const string right = "right";
        public const string up = "up";
        public const string forward = "forward";
        public const string rotation = "rotation";
        public const string localRotation = "localRotation";
        public const string localScale = "localScale";

        public TransformFilter()
            : base()
        {
        }

        /// <summary>
        /// Unknown names return null. On a Vector3 name, a "w", "a" or "height" suffix gives flag
        /// 3, which makes ParseVector3Param unbox param as a Vector3.
        /// </summary>
        public override float[] Parse(string property, System.Object param)
        {
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case position:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case localPosition:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case eulerAngles:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case localEulerAngles:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case right:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case up:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case forward:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case rotation:
                    {
                        return ParseQuaternionParam(intParam, param);
                    }
                case localRotation:
                    {
                        return ParseQuaternionParam(intParam, param);
                    }
                case localScale:
                    {
                        return ParseVector3Param(intParam, param);
                    }
            }
            return null;
        }

        public override float[] Parse(System.Object target, string property)
        {
            // For a listed name, target must be a Transform; otherwise trans is null and the
            // property read throws NullReferenceException.
            var trans = target as Transform;
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case position:
                    {
                        return ParseVector3Param(intParam, trans.position);
                    }
                case localPosition:
                    {
                        return ParseVector3Param(intParam, trans.localPosition);
                    }
                case eulerAngles:
                    {
                        return ParseVector3Param(intParam, trans.eulerAngles);
                    }
                case localEulerAngles:
                    {
                        return ParseVector3Param(intParam, trans.localEulerAngles);
                    }
                // right, up and forward are the Transform's world-space axis directions, read from
                // its current rotation.
                case right:
                    {
                        return ParseVector3Param(intParam, trans.right);
                    }
                case up:
                    {
                        return ParseVector3Param(intParam, trans.up);
                    }
                case forward:
                    {
                        return ParseVector3Param(intParam, trans.forward);
                    }
                case rotation:
                    {
                        return ParseQuaternionParam(intParam, trans.rotation);
                    }
                case localRotation:
                    {
                        return ParseQuaternionParam(intParam, trans.localRotation);
                    }
                case localScale:
                    {
                        return ParseVector3Param(intParam, trans.localScale);
                    }
            }
            return null;
        }

        public override void Return(System.Object target, string property, float[] val)
        {
            var trans = target as Transform;
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case position:
                    {
                        // Example: "position.y" with val {5} on a Transform at (1, 2, 3) reads (1,
                        // 2, 3), sets y to 5 and assigns (1, 5, 3).
                        trans.position = ReturnVector3(intParam, val, trans.position);
                        break;
                    }
                case localPosition:
                    {
                        trans.localPosition = ReturnVector3(intParam, val, trans.localPosition);
                        break;
                    }
                case eulerAngles:
                    {
                        // The current angles are read again on every call, so a single-angle write
                        // starts from the values Unity reports for the present rotation.
                        trans.eulerAngles = ReturnVector3(intParam, val, trans.eulerAngles);
                        break;
                    }
                case localEulerAngles:
                    {
                        trans.localEulerAngles = ReturnVector3(intParam, val, trans.localEulerAngles);
                        break;
                    }
                case right:
                    {
                        // Assigning right, up or forward rotates the Transform so that this axis
                        // points along the new direction.
                        trans.right = ReturnVector3(intParam, val, trans.right);
                        break;
                    }
                case up:
                    {
                        trans.up = ReturnVector3(intParam, val, trans.up);
                        break;
                    }
                case forward:
                    {
                        trans.forward = ReturnVector3(intParam, val, trans.forward);
                        break;
                    }
                case rotation:
                    {
                        // A suffix such as "rotation.w" replaces just that raw quaternion
                        // component before the whole value is assigned back.
                        trans.rotation = ReturnQuaternion(intParam, val, trans.rotation);
                        break;
                    }
                case localRotation:
                    {
                        trans.localRotation = ReturnQuaternion(intParam, val, trans.localRotation);
                        break;
                    }
                case localScale:
                    {
                        trans.localScale = ReturnVector3(intParam, val, trans.localScale);
                        break;
                    }
            }
        }
    }
}
