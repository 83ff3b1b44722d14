/*
 * Lets the tween code drive Transform values through plain float arrays. Each property name
 * constant selects one value: whole vectors map to three floats, rotations to four quaternion
 * components x, y, z, w, and single axes plus localScaleAll to one float. ParseParam turns a
 * caller's target value into that array, GetObjectParam reads the Transform's current value in the
 * same layout, and ParseResult writes a computed array back, either replacing or adding to the
 * current value. All three switch on the same keys, so a new property must be added to each of
 * them with matching array lengths.
 */
using UnityEngine;
using System;
using Com.Tween.TweenKit;

namespace Com.Tween.TweenKit
{
	public class TransformWapper : Wapper
	{
		/// <summary>
		/// These strings are the property names callers pass in; the switches below match them
		/// exactly and case-sensitively, and an unknown name falls through to null or to no write.
		/// </summary>
		public const string localPosition = "localPosition";
		public const string localEulerAngles = "localEulerAngles";
		public const string localRotation = "localRotation";
		public const string localScale = "localScale";

		public const string position = "position";
		public const string eulerAngles = "eulerAngles";
		public const string rotation = "rotation";

		/// <summary>
		/// The single-axis names read or write one component and leave the other two as they are.
		/// </summary>
		public const string localPositionX = "localPositionX";
		public const string localPositionY = "localPositionY";
		public const string localPositionZ = "localPositionZ";

		public const string localEulerAnglesX = "localEulerAnglesX";
		public const string localEulerAnglesY = "localEulerAnglesY";
		public const string localEulerAnglesZ = "localEulerAnglesZ";

		public const string localScaleX = "localScaleX";
		public const string localScaleY = "localScaleY";
		public const string localScaleZ = "localScaleZ";
        /// <summary>
        /// localScaleAll tweens one value and applies it to x, y and z together.
        /// </summary>
        public const string localScaleAll = "localScaleAll";

		public const string positionX = "positionX";
		public const string positionY = "positionY";
		public const string positionZ = "positionZ";

		public const string eulerAnglesX = "eulerAnglesX";
		public const string eulerAnglesY = "eulerAnglesY";
		public const string eulerAnglesZ = "eulerAnglesZ";

		public override bool IsCompatible (UnityEngine.Object target)
		{
			// The other methods cast target with as and then dereference it, so they rely on this
			// check having passed; a non-Transform target would cause a NullReferenceException.
			return target is Transform;
		}

		public override float[] ParseParam (object param, string propertyName)
		{
			switch (propertyName) {
			case localPosition:
				// Vector and quaternion cases unbox param directly, so it must be exactly a boxed
				// Vector3 or Quaternion; any other boxed type throws InvalidCastException.
				return WapperTools.Vector3ToArray ((Vector3)param);
			case localEulerAngles:
				return WapperTools.Vector3ToArray ((Vector3)param);
			case localRotation:
				return WapperTools.QuaternionToArray ((Quaternion)param);
			case localScale:
				return WapperTools.Vector3ToArray ((Vector3)param);
			case position:
				return WapperTools.Vector3ToArray ((Vector3)param);
			case eulerAngles:
				return WapperTools.Vector3ToArray ((Vector3)param);
			case rotation:
				return WapperTools.QuaternionToArray ((Quaternion)param);
			case localPositionX:
				// Convert.ToSingle accepts any numeric type or a numeric string, so an int 2 and a
				// double 2.0 both give [2].
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localPositionY:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localPositionZ:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localEulerAnglesX:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localEulerAnglesY:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localEulerAnglesZ:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localScaleX:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localScaleY:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case localScaleZ:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case positionX:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case positionY:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case positionZ:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case eulerAnglesX:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case eulerAnglesY:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
			case eulerAnglesZ:
				return WapperTools.FloatToArray (Convert.ToSingle (param));
            case localScaleAll:
                return WapperTools.FloatToArray(Convert.ToSingle(param));
			}
			return null;
		}

		public override float[] GetObjectParam (UnityEngine.Object target, string propertyName)
		{
			var trans = target as Transform;
			switch (propertyName) {
			case localPosition:
				// Local properties are read in the parent's space and the others in world space,
				// matching the property that ParseResult writes for the same name.
				return WapperTools.Vector3ToArray (trans.localPosition);
			case localEulerAngles:
				// Unity reports Euler angles in the range 0 to 360, so a rotation set to -30 reads
				// back as 330; a start value taken from here can differ in sign from one given to
				// ParseParam.
				return WapperTools.Vector3ToArray (trans.localEulerAngles);
			case localRotation:
				return WapperTools.QuaternionToArray (trans.localRotation);

			case localScale:
				return WapperTools.Vector3ToArray (trans.localScale);

			case position:
				return WapperTools.Vector3ToArray (trans.position);

			case eulerAngles:
				return WapperTools.Vector3ToArray (trans.eulerAngles);

			case rotation:
				return WapperTools.QuaternionToArray (trans.rotation);

			case localPositionX:
				// Each axis case returns a one-element array, e.g. [2] for localPositionY when
				// localPosition is (1, 2, 3).
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localPosition.x));
			case localPositionY:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localPosition.y));
			case localPositionZ:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localPosition.z));

			case localEulerAnglesX:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localEulerAngles.x));
			case localEulerAnglesY:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localEulerAngles.y));
			case localEulerAnglesZ:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localEulerAngles.z));

			case localScaleX:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localScale.x));
			case localScaleY:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localScale.y));
			case localScaleZ:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.localScale.z));

			case positionX:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.position.x));
			case positionY:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.position.y));
			case positionZ:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.position.z));

			case eulerAnglesX:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.eulerAngles.x));
			case eulerAnglesY:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.eulerAngles.y));
			case eulerAnglesZ:
				return WapperTools.FloatToArray (Convert.ToSingle (trans.eulerAngles.z));

            case localScaleAll:
                // Only the x component is read, so on a non-uniform scale such as (2, 3, 4) the
                // start value is 2, and the first write from ParseResult makes all three axes
                // equal.
                return WapperTools.FloatToArray(Convert.ToSingle(trans.localScale.x));
			}
			return null;
		}

		/// <summary>
		/// Writes a tweened array back. With isRelative, vectors are added to the current value and
		/// rotations are multiplied onto it, so a relative rotation is applied in the object's own
		/// frame. localScaleAll writes its one value to all three axes.
		/// </summary>
		public override void ParseResult (UnityEngine.Object target, string propertyName, bool isRelative, float[] result)
		{
			var trans = target as Transform;
			if (!isRelative) {
				switch (propertyName) {
				case localPosition:
					// ArrayToVector3 reads indexes 0 to 2, so result must have at least three
					// elements for vector properties and four for rotations.
					trans.localPosition = WapperTools.ArrayToVector3 (result);
					break;
				case localPositionX:
					// Transform's vector properties return copies, so one axis is changed by
					// reading the whole vector, editing the copy and assigning it back; e.g.
					// localPosition (1, 2, 3) with result [5] becomes (1, 5, 3).
					var posX = trans.localPosition;
					posX.x = WapperTools.ArrayToFloat (result);
					trans.localPosition = posX;
					break;
				case localPositionY:
					var posY = trans.localPosition;
					posY.y = WapperTools.ArrayToFloat (result);
					trans.localPosition = posY;
					break;
				case localPositionZ:
					var posZ = trans.localPosition;
					posZ.z = WapperTools.ArrayToFloat (result);
					trans.localPosition = posZ;
					break;
				case localEulerAngles:
					trans.localEulerAngles = WapperTools.ArrayToVector3 (result);
					break;
				case localRotation:
					trans.localRotation = WapperTools.ArrayToQuaternion (result);
					break;
				case localScale:
					trans.localScale = WapperTools.ArrayToVector3 (result);
					break;
				case position:
					trans.position = WapperTools.ArrayToVector3 (result);
					break;
				case eulerAngles:
					trans.eulerAngles = WapperTools.ArrayToVector3 (result);
					break;
				case rotation:
					trans.rotation = WapperTools.ArrayToQuaternion (result);
					break;
				case localEulerAnglesX:
					var eulerLocalX = trans.localEulerAngles;
					eulerLocalX.x = WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalX;
					break;
				case localEulerAnglesY:
					var eulerLocalY = trans.localEulerAngles;
					eulerLocalY.y = WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalY;
					break;
				case localEulerAnglesZ:
					var eulerLocalZ = trans.localEulerAngles;
					eulerLocalZ.z = WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalZ;
					break;
				case localScaleX:
					var scaleX = trans.localScale;
					scaleX.x = WapperTools.ArrayToFloat (result);
					trans.localScale = scaleX;
					break;
				case localScaleY:
					var scaleY = trans.localScale;
					scaleY.y = WapperTools.ArrayToFloat (result);
					trans.localScale = scaleY;
					break;
				case localScaleZ:
					var scaleZ = trans.localScale;
					scaleZ.z = WapperTools.ArrayToFloat (result);
					trans.localScale = scaleZ;
					break;
				case positionX:
					var worldPosX = trans.position;
					worldPosX.x = WapperTools.ArrayToFloat (result);
					trans.position = worldPosX;
					break;
				case positionY:
					var worldPosY = trans.position;
					worldPosY.y = WapperTools.ArrayToFloat (result);
					trans.position = worldPosY;
					break;
				case positionZ:
					var worldPosZ = trans.position;
					worldPosZ.z = WapperTools.ArrayToFloat (result);
					trans.position = worldPosZ;
					break;
				case eulerAnglesX:
					var eulerX = trans.eulerAngles;
					eulerX.x = WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerX;
					break;
				case eulerAnglesY:
					var eulerY = trans.eulerAngles;
					eulerY.y = WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerY;
					break;
				case eulerAnglesZ:
					var eulerZ = trans.eulerAngles;
					eulerZ.z = WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerZ;
					break;
				case localScaleAll:
					// Vector3.one times the value gives a uniform scale: result [1.5] sets (1.5,
					// 1.5, 1.5).
					trans.localScale = Vector3.one * WapperTools.ArrayToFloat (result);
					break;
				}
			} else {
				switch (propertyName) {
				case localPosition:
					// Relative vector cases add result to the value read at this moment, so
					// calling this twice with [1, 0, 0] moves the object by 2 on x; the array acts
					// as an offset, not a target.
					trans.localPosition += WapperTools.ArrayToVector3 (result);
					break;
				case localPositionX:
					var posX = trans.localPosition;
					// e.g. localPosition (1, 2, 3) with result [5] becomes (1, 7, 3).
					posX.x += WapperTools.ArrayToFloat (result);
					trans.localPosition = posX;
					break;
				case localPositionY:
					var posY = trans.localPosition;
					posY.y += WapperTools.ArrayToFloat (result);
					trans.localPosition = posY;
					break;
				case localPositionZ:
					var posZ = trans.localPosition;
					posZ.z += WapperTools.ArrayToFloat (result);
					trans.localPosition = posZ;
					break;
				case localEulerAngles:
					// Euler addition works on the angles as currently reported, e.g. 350 plus 20
					// gives 370, which the Transform accepts as an equivalent rotation.
					trans.localEulerAngles += WapperTools.ArrayToVector3 (result);
					break;
				case localRotation:
					// Quaternions are composed, not added, so result must itself be a rotation;
					// [0, 0, 0, 1] leaves the rotation unchanged.
					trans.localRotation *= WapperTools.ArrayToQuaternion (result);
					break;
				case localScale:
					// Scale offsets are added per axis: [1, 0, 0] turns (1, 1, 1) into (2, 1, 1),
					// unlike a multiplication.
					trans.localScale += WapperTools.ArrayToVector3 (result);
					break;
				case position:
					trans.position += WapperTools.ArrayToVector3 (result);
					break;
				case eulerAngles:
					trans.eulerAngles += WapperTools.ArrayToVector3 (result);
					break;
				case rotation:
					trans.rotation *= WapperTools.ArrayToQuaternion (result);
					break;
				case localEulerAnglesX:
					var eulerLocalX = trans.localEulerAngles;
					eulerLocalX.x += WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalX;
					break;
				case localEulerAnglesY:
					var eulerLocalY = trans.localEulerAngles;
					eulerLocalY.y += WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalY;
					break;
				case localEulerAnglesZ:
					var eulerLocalZ = trans.localEulerAngles;
					eulerLocalZ.z += WapperTools.ArrayToFloat (result);
					trans.localEulerAngles = eulerLocalZ;
					break;
				case localScaleX:
					var scaleX = trans.localScale;
					scaleX.x += WapperTools.ArrayToFloat (result);
					trans.localScale = scaleX;
					break;
				case localScaleY:
					var scaleY = trans.localScale;
					scaleY.y += WapperTools.ArrayToFloat (result);
					trans.localScale = scaleY;
					break;
				case localScaleZ:
					var scaleZ = trans.localScale;
					scaleZ.z += WapperTools.ArrayToFloat (result);
					trans.localScale = scaleZ;
					break;
				case positionX:
					var worldPosX = trans.position;
					worldPosX.x += WapperTools.ArrayToFloat (result);
					trans.position = worldPosX;
					break;
				case positionY:
					var worldPosY = trans.position;
					worldPosY.y += WapperTools.ArrayToFloat (result);
					trans.position = worldPosY;
					break;
				case positionZ:
					var worldPosZ = trans.position;
					worldPosZ.z += WapperTools.ArrayToFloat (result);
					trans.position = worldPosZ;
					break;
				case eulerAnglesX:
					var eulerX = trans.eulerAngles;
					eulerX.x += WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerX;
					break;
				case eulerAnglesY:
					var eulerY = trans.eulerAngles;
					eulerY.y += WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerY;
					break;
				case eulerAnglesZ:
					var eulerZ = trans.eulerAngles;
					eulerZ.z += WapperTools.ArrayToFloat (result);
					trans.eulerAngles = eulerZ;
					break;
				case localScaleAll:
					// The same amount is added to each axis, keeping the differences between them:
					// (1, 2, 3) plus [0.5] gives (1.5, 2.5, 3.5).
					trans.localScale += Vector3.one * WapperTools.ArrayToFloat (result);
					break;
				}
			}
		}
	}
}
