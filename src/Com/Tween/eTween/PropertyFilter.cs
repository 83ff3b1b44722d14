/*
 * Converts tweenable property values to and from flat float arrays, so that values of any
 * supported type can be handled as plain numbers. Subclasses override the three virtual methods.
 * Parse(property, param) turns a supplied value into an array, Parse(target, property) reads the
 * target's current value into one, and Return writes an array back onto the target. Each override
 * first runs ContainsFlag to split a name such as "position.y" into the base name and a component
 * index, then passes that index to the typed Parse*Param and Return* helpers. Index -1 means the
 * whole value, one element per component, and any handled index means a one-element array.
 */
using UnityEngine;
using System;

namespace Com.Tween.eTween
{
    /// <summary>
    /// The base implementations recognise no property: both Parse methods return null, and Return
    /// and Dispose do nothing.
    /// </summary>
    public class PropertyFilter
    {
        public PropertyFilter()
        {
        }

        /// <summary>
        /// Converts a value supplied for the named property into an array. Subclasses use the same
        /// helper and flag as Parse(target, property) for the same name, so the two results line up
        /// component for component.
        /// </summary>
        public virtual float[] Parse(string property, System.Object param)
        {
            return null;
        }

        /// <summary>
        /// Reads the current value of the named property from target, and returns null when the
        /// filter does not handle that name.
        /// </summary>
        public virtual float[] Parse(System.Object target, string property)
        {
            return null;
        }

        /// <summary>
        /// Writes val back onto target. With a component flag, only that component changes and the
        /// rest of the current value is kept.
        /// </summary>
        public virtual void Return(System.Object target, string property, float[] val)
        {
        }

        /// <summary>
        /// Splits the name at its first '.' and maps the suffix to a component index: x/r give 0,
        /// y/g give 1, z/b/width give 2 and w/a/height give 3. Without a dot the name comes back
        /// unchanged with flag -1. An unrecognised suffix is still stripped but leaves flag -1, so
        /// "position.q" acts like "position". The letter sets share indexes, so "position.r"
        /// selects x and a Rect's "z" selects width.
        /// </summary>
        protected string ContainsFlag(string property, out int flag)
        {
            flag = -1;
            //过滤属性
            int indexA = property.IndexOf('.');
            // property has no flag
            if (indexA == -1) return property;
            int length = property.Length;
            // Takes everything after the first dot, so "a.b.c" yields "b.c", which matches no case
            // and leaves flag -1 with name "a".
            string strB = property.Substring(indexA + 1, length - indexA - 1);
            switch (strB)
            {
                case "x":
                    flag = 0;
                    break;
                case "y":
                    flag = 1;
                    break;
                case "z":
                    flag = 2;
                    break;
                case "w":
                    flag = 3;
                    break;
                case "r":
                    flag = 0;
                    break;
                case "g":
                    flag = 1;
                    break;
                case "b":
                    flag = 2;
                    break;
                case "a":
                    flag = 3;
                    break;
                // width and height reuse indexes 2 and 3, the slots that RectToArray and
                // ArrayToRect give them.
                case "width":
                    flag = 2;
                    break;
                case "height":
                    flag = 3;
                    break;
            }
            return property.Substring(0, indexA);
        }

        /// <summary>
        /// Nothing to release, because the class holds no fields.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /// <summary>
        /// The To/From helpers fix each type's array layout: Vector2 as x,y, Vector3 as x,y,z,
        /// Vector4 and Quaternion as x,y,z,w, Color and Color32 as r,g,b,a, and Rect as
        /// x,y,width,height. The ArrayTo* readers index straight into val, so val must hold at
        /// least as many elements as the type has components.
        /// </summary>
        protected float[] SingleToArray(float vector)
        {
            return new float[] { vector };
        }

        /// <summary>
        /// Any elements after the first are ignored.
        /// </summary>
        protected float ArrayToSingle(float[] val)
        {
            return val[0];
        }

        protected float[] Vector2ToArray(Vector2 vector)
        {
            return new float[] { vector.x, vector.y };
        }

        protected Vector2 ArrayToVector2(float[] val)
        {
            return new Vector2(val[0], val[1]);
        }

        protected float[] Vector3ToArray(Vector3 vector)
        {
            return new float[] { vector.x, vector.y, vector.z };
        }

        protected Vector3 ArrayToVector3(float[] val)
        {
            return new Vector3(val[0], val[1], val[2]);
        }

        protected float[] Vector4ToArray(Vector4 vector)
        {
            return new float[] { vector.x, vector.y, vector.z, vector.w };
        }

        protected Vector4 ArrayToVector4(float[] val)
        {
            return new Vector4(val[0], val[1], val[2], val[3]);
        }

        protected float[] ColorToArray(Color vector)
        {
            return new float[] { vector.r, vector.g, vector.b, vector.a };
        }

        protected Color ArrayToColor(float[] val)
        {
            return new Color(val[0], val[1], val[2], val[3]);
        }

        /// <summary>
        /// Byte channels widen to floats, so arrays built from a Color32 hold whole numbers from 0
        /// to 255, e.g. an alpha of 200 becomes 200f.
        /// </summary>
        protected float[] Color32ToArray(Color32 vector)
        {
            return new float[] { vector.r, vector.g, vector.b, vector.a };
        }

        protected Color32 ArrayToColor32(float[] val)
        {
            // Convert.ToByte rounds each float to the nearest integer with halves going to even,
            // so 127.5 and 128.5 both give 128. It throws OverflowException when a value rounds
            // outside 0..255.
            return new Color32(Convert.ToByte(val[0]), Convert.ToByte(val[1]), Convert.ToByte(val[2]), Convert.ToByte(val[3]));
        }

        protected float[] RectToArray(Rect vector)
        {
            return new float[] { vector.x, vector.y, vector.width, vector.height };
        }

        protected Rect ArrayToRect(float[] val)
        {
            return new Rect(val[0], val[1], val[2], val[3]);
        }

        /// <summary>
        /// The quaternion is packed as its raw x, y, z, w components, not as angles.
        /// </summary>
        protected float[] QuaternionToArray(Quaternion vector)
        {
            return new float[] { vector.x, vector.y, vector.z, vector.w };
        }

        protected Quaternion ArrayToQuaternion(float[] val)
        {
            // Components go in as given; the Quaternion constructor does not normalise them.
            return new Quaternion(val[0], val[1], val[2], val[3]);
        }

        /// <summary>
        /// Both single-value overloads ignore flag, because a float has no components, so a suffix
        /// such as ".x" still yields the whole value. Convert.ToSingle accepts any IConvertible
        /// such as int or double, returns 0 for null, and throws InvalidCastException for a boxed
        /// struct like Vector3.
        /// </summary>
        protected float[] ParseSingleParam(int flag, System.Object param)
        {
            //property is float
            var val = Convert.ToSingle(param);
            return SingleToArray(val);
        }

        /// <summary>
        /// Convert.ToSingle passes a float through unchanged here.
        /// </summary>
        protected float[] ParseSingleParam(int flag, float param)
        {
            //property is float
            return SingleToArray(Convert.ToSingle(param));
        }

        /// <summary>
        /// Ignores both flag and the current value, and returns val[0] as the new value.
        /// </summary>
        protected float ReturnSingle(int flag, float[] val, float param)
        {
            //property is float
            return val[0];
        }


        /// <summary>
        /// With flag 0 or 1, param is taken as a single number and converted via Convert.ToSingle
        /// into a one-element array. Every component branch does the same conversion; the flag only
        /// says that param is a scalar. Any other flag, including 2 or 3 from a "z" or "w" suffix,
        /// unboxes param as a Vector2, which throws InvalidCastException if it holds another type.
        /// </summary>
        protected float[] ParseVector2Param(int flag, System.Object param)
        {
            //property is Vector2
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Vector2)param;

            return Vector2ToArray(vec);
        }

        /// <summary>
        /// Picks the flagged component from the actual value, e.g. flag 1 on (3, 7) gives {7}.
        /// Flags other than 0 and 1 return both components.
        /// </summary>
        protected float[] ParseVector2Param(int flag, Vector2 param)
        {
            //property is Vector2
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.x;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.y;
                    return new float[] { val };
                }
            }
            return Vector2ToArray(param);
        }

        /// <summary>
        /// param is a struct copy of the current value. Writing val[0] into the flagged component
        /// and returning the copy keeps the other component, e.g. flag 0 with val {9} on (3, 7)
        /// gives (9, 7). Any other flag, -1 included, builds the whole vector from val[0] and
        /// val[1], so both must then exist.
        /// </summary>
        protected Vector2 ReturnVector2(int flag, float[] val, Vector2 param)
        {
            //property is Vector2
            if (flag == 0)
            {
                param.x = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.y = val[0];
                return param;
            }
            else
            {
                return new Vector2(val[0], val[1]);
            }
        }

        /// <summary>
        /// Same scheme as the Vector2 version with flags 0 to 2. Flag 3, from "w", "a" or "height",
        /// falls through to unboxing param as a Vector3.
        /// </summary>
        protected float[] ParseVector3Param(int flag, System.Object param)
        {
            //property is Vector3
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Vector3)param;

            return Vector3ToArray(vec);
        }

        /// <summary>
        /// Flag 2 returns z, and any flag outside 0..2 returns all three components.
        /// </summary>
        protected float[] ParseVector3Param(int flag, Vector3 param)
        {
            //property is Vector3
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.x;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.y;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.z;
                    return new float[] { val };
                }
            }
            return Vector3ToArray(param);
        }

        /// <summary>
        /// Flags 0..2 patch one component of the copied current value, e.g. flag 2 with val {4} on
        /// (1, 2, 3) gives (1, 2, 4). Otherwise val[0..2] form a new vector.
        /// </summary>
        protected Vector3 ReturnVector3(int flag, float[] val, Vector3 param)
        {
            //property is Vector3
            if (flag == 0)
            {
                param.x = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.y = val[0];
                return param;
            }
            else if (flag == 2)
            {
                param.z = val[0];
                return param;
            }
            else
            {
                return new Vector3(val[0], val[1], val[2]);
            }
        }


        /// <summary>
        /// ContainsFlag yields only -1 to 3, so for four-component types the unboxing below runs
        /// only when no component suffix was recognised.
        /// </summary>
        protected float[] ParseVector4Param(int flag, System.Object param)
        {
            //property is Vector4
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Vector4)param;

            return Vector4ToArray(vec);
        }

        /// <summary>
        /// Flag 3 returns w; -1 returns all four components.
        /// </summary>
        protected float[] ParseVector4Param(int flag, Vector4 param)
        {
            //property is Vector4
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.x;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.y;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.z;
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = param.w;
                    return new float[] { val };
                }
            }
            return Vector4ToArray(param);
        }

        /// <summary>
        /// Patches one of the four components, or for any other flag rebuilds the vector from
        /// val[0..3].
        /// </summary>
        protected Vector4 ReturnVector4(int flag, float[] val, Vector4 param)
        {
            //property is Vector4
            if (flag == 0)
            {
                param.x = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.y = val[0];
                return param;
            }
            else if (flag == 2)
            {
                param.z = val[0];
                return param;
            }
            else if (flag == 3)
            {
                param.w = val[0];
                return param;
            }
            else
            {
                return new Vector4(val[0], val[1], val[2], val[3]);
            }
        }

        /// <summary>
        /// Indexes 0 to 3 stand for r, g, b, a, so the suffixes "x" and "r" both select red.
        /// </summary>
        protected float[] ParseColorParam(int flag, System.Object param)
        {
            //property is Color
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Color)param;
            return ColorToArray(vec);
        }

        protected float[] ParseColorParam(int flag, Color param)
        {
            //property is Color
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.r;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.g;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.b;
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = param.a;
                    return new float[] { val };
                }
            }
            return ColorToArray(param);
        }

        /// <summary>
        /// Working on the copied current colour keeps the untouched channels, e.g. flag 3 with val
        /// {0.5} on (1, 0, 0, 1) gives (1, 0, 0, 0.5).
        /// </summary>
        protected Color ReturnColor(int flag, float[] val, Color param)
        {
            //property is Color
            if (flag == 0)
            {
                param.r = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.g = val[0];
                return param;
            }
            else if (flag == 2)
            {
                param.b = val[0];
                return param;
            }
            else if (flag == 3)
            {
                param.a = val[0];
                return param;
            }
            else
            {
                return new Color(val[0], val[1], val[2], val[3]);
            }
        }


        /// <summary>
        /// A named channel is read as one number via Convert.ToSingle. A whole Color32 is unboxed
        /// and widened into floats from 0 to 255.
        /// </summary>
        protected float[] ParseColor32Param(int flag, System.Object param)
        {
            //property is Color32
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Color32)param;
            return Color32ToArray(vec);
        }

        /// <summary>
        /// Each byte channel widens to a float, e.g. a = 200 gives {200f}.
        /// </summary>
        protected float[] ParseColor32Param(int flag, Color32 param)
        {
            //property is Color32
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.r;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.g;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.b;
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = param.a;
                    return new float[] { val };
                }
            }
            return Color32ToArray(param);
        }

        /// <summary>
        /// Every write goes through Convert.ToByte, so 200.4 stores 200, while a value that rounds
        /// below 0 or past 255 throws OverflowException rather than being clamped.
        /// </summary>
        protected Color32 ReturnColor32(int flag, float[] val, Color32 param)
        {
            //property is Color32
            if (flag == 0)
            {
                param.r = Convert.ToByte(val[0]);
                return param;
            }
            else if (flag == 1)
            {
                param.g = Convert.ToByte(val[0]);
                return param;
            }
            else if (flag == 2)
            {
                param.b = Convert.ToByte(val[0]);
                return param;
            }
            else if (flag == 3)
            {
                param.a = Convert.ToByte(val[0]);
                return param;
            }
            else
            {
                return new Color32(Convert.ToByte(val[0]), Convert.ToByte(val[1]), Convert.ToByte(val[2]), Convert.ToByte(val[3]));
            }
        }


        /// <summary>
        /// Flags 2 and 3 stand for width and height. They are reached by the "width" and "height"
        /// suffixes and also by "z"/"b" and "w"/"a".
        /// </summary>
        protected float[] ParseRectParam(int flag, System.Object param)
        {
            //property is Rect
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Rect)param;
            return RectToArray(vec);
        }

        /// <summary>
        /// Flag 2 returns width and flag 3 returns height, both read directly from the Rect's size
        /// fields.
        /// </summary>
        protected float[] ParseRectParam(int flag, Rect param)
        {
            //property is Rect
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.x;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.y;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.width;
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = param.height;
                    return new float[] { val };
                }
            }
            return RectToArray(param);
        }

        /// <summary>
        /// Setting x or y moves the rect while its size stays, e.g. flag 0 with val {10} on (0, 0,
        /// 5, 5) gives (10, 0, 5, 5). Flags 2 and 3 set width and height.
        /// </summary>
        protected Rect ReturnRect(int flag, float[] val, Rect param)
        {
            //property is Rect
            if (flag == 0)
            {
                param.x = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.y = val[0];
                return param;
            }
            else if (flag == 2)
            {
                param.width = val[0];
                return param;
            }
            else if (flag == 3)
            {
                param.height = val[0];
                return param;
            }
            else
            {
                return new Rect(val[0], val[1], val[2], val[3]);
            }
        }


        /// <summary>
        /// A single component is taken as one raw number, not an angle. The whole value must be a
        /// boxed Quaternion.
        /// </summary>
        protected float[] ParseQuaternionParam(int flag, System.Object param)
        {
            //property is  Quaternion
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = Convert.ToSingle(param);
                    return new float[] { val };
                }
            }
            var vec = (Quaternion)param;
            return QuaternionToArray(vec);
        }

        protected float[] ParseQuaternionParam(int flag, Quaternion param)
        {
            //property is  Quaternion
            if (flag != -1)
            {
                if (flag == 0)
                {
                    var val = param.x;
                    return new float[] { val };
                }
                else if (flag == 1)
                {
                    var val = param.y;
                    return new float[] { val };
                }
                else if (flag == 2)
                {
                    var val = param.z;
                    return new float[] { val };
                }
                else if (flag == 3)
                {
                    var val = param.w;
                    return new float[] { val };
                }
            }
            return QuaternionToArray(param);
        }

        /// <summary>
        /// A single-component write replaces only that raw component, and nothing rescales the
        /// other three. The whole-value branch likewise uses val[0..3] exactly as given.
        /// </summary>
        protected Quaternion ReturnQuaternion(int flag, float[] val, Quaternion param)
        {
            //property is  Quaternion
            if (flag == 0)
            {
                param.x = val[0];
                return param;
            }
            else if (flag == 1)
            {
                param.y = val[0];
                return param;
            }
            else if (flag == 2)
            {
                param.z = val[0];
                return param;
            }
            else if (flag == 3)
            {
                param.w = val[0];
                return param;
            }
            else
            {
                return new Quaternion(val[0], val[1], val[2], val[3]);
            }
        }
    }

}
