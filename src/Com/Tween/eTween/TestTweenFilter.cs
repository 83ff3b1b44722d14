/*
 * Maps four named fields of a TestTween object to PropertyFilter's float arrays. Each method
 * strips a component suffix with ContainsFlag, switches on the remaining name and calls the shared
 * helpers, so "val_vector3.y" touches only the y of that field.
 */
using UnityEngine;
using System;

namespace Com.Tween.eTween
{
    public class TestTweenFilter : PropertyFilter
    {
        /// <summary>
        /// Each constant equals both the property name callers pass and the name of the TestTween
        /// field it selects.
        /// </summary>
        public const string val_float = "val_float";
        public const string val_vector2 = "val_vector2";
        public const string val_vector3 = "val_vector3";
        /// <summary>
        /// val_vec is handled exactly like val_vector3, as a Vector3.
        /// </summary>
        public const string val_vec = "val_vec";

        public TestTweenFilter()
            : base()
        {
        }

        /// <summary>
        /// Unknown names return null.
        /// </summary>
        public override float[] Parse(string property, System.Object param)
        {
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case val_float:
                    {
                        return ParseSingleParam(intParam, param);
                    }
                case val_vector2:
                    {
                        return ParseVector2Param(intParam, param);
                    }
                case val_vector3:
                    {
                        return ParseVector3Param(intParam, param);
                    }
                case val_vec:
                    {
                        return ParseVector3Param(intParam, param);
                    }
            }
            return null;
        }

        public override float[] Parse(System.Object target, string property)
        {
            // For a known name, target must be a TestTween; otherwise t is null and the field read
            // throws NullReferenceException.
            var t = target as TestTween;
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case val_float:
                    {
                        return ParseSingleParam(intParam, t.val_float);
                    }
                case val_vector2:
                    {
                        return ParseVector2Param(intParam, t.val_vector2);
                    }
                case val_vector3:
                    {
                        return ParseVector3Param(intParam, t.val_vector3);
                    }
                case val_vec:
                    {
                        return ParseVector3Param(intParam, t.val_vec);
                    }
            }
            return null;
        }

        public override void Return(System.Object target, string property, float[] val)
        {
            var t = target as TestTween;
            int intParam;
            property = ContainsFlag(property, out intParam);
            switch (property)
            {
                case val_float:
                    {
                        // Each case passes the current field value so that a single-component
                        // write keeps the other components, then assigns the returned struct back
                        // to the field.
                        t.val_float = ReturnSingle(intParam, val, t.val_float);
                        break;
                    }
                case val_vector2:
                    {
                        t.val_vector2 = ReturnVector2(intParam, val, t.val_vector2);
                        break;
                    }
                case val_vector3:
                    {
                        t.val_vector3 = ReturnVector3(intParam, val, t.val_vector3);
                        break;
                    }
                case val_vec:
                    {
                        t.val_vec = ReturnVector3(intParam, val, t.val_vec);
                        break;
                    }
            }
        }
    }
}
