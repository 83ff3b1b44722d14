/*
 * Sets single components of a Transform's local or world position, Euler rotation and scale
 * without the caller building a whole Vector3. Two styles are offered: static methods that take
 * the target on each call, and a chainable TransformAccessor, obtained from Access, that returns
 * itself after each setter. Every setter reads the current vector, overwrites only the named axes
 * and writes it back, so untouched axes keep their values. AddChild reparents a transform and
 * optionally resets its local pose.
 */
using UnityEngine;

public static class TransformHelper
{
	/// <summary>
	/// Each method acts on the current transform field and returns this, so calls chain, as in
	/// Access(t).LPosX(1).LScaleY(2).
	/// </summary>
	public class TransformAccessor
	{
		/// <summary>
		/// Set by Access; every setter dereferences it, so it must refer to a live Transform when a
		/// setter is called.
		/// </summary>
		public Transform transform;
		
		public TransformAccessor LPosX(float val)
		{
			// Transform properties return Vector3 copies, and Vector3 is a struct, so an axis has
			// to be changed on a local copy that is then assigned back; writing
			// transform.localPosition.x directly does not compile.
			Vector3 v = transform.localPosition;
			v.x	= val;
			transform.localPosition = v;
			return this;
		}

		public TransformAccessor LPosY(float val)
		{
			Vector3 v = transform.localPosition;
			v.y	= val;
			transform.localPosition = v;
			return this;
		}

		public TransformAccessor LPosZ(float val)
		{
			Vector3 v = transform.localPosition;
			v.z	= val;
			transform.localPosition = v;
			return this;
		}

		public TransformAccessor LPosXY(float x, float y)
		{
			Vector3 v = transform.localPosition;
			v.x	= x;
			v.y	= y;
			transform.localPosition = v;
			return this;
		}
		
		public TransformAccessor LPosXZ(float x, float z)
		{
			Vector3 v = transform.localPosition;
			v.x	= x;
			v.z	= z;
			transform.localPosition = v;
			return this;
		}
		
		public TransformAccessor LPosYZ(float y, float z)
		{
			Vector3 v = transform.localPosition;
			v.y	= y;
			v.z	= z;
			transform.localPosition = v;
			return this;
		}

		public TransformAccessor LPos(float x, float y, float z)
		{
			Vector3 v = transform.localPosition;
			v.x	= x;
			v.y	= y;
			v.z	= z;
			transform.localPosition = v;
			return this;
		}
		
		public TransformAccessor LEulerX(float val)
		{
			// The untouched axes come from Unity's quaternion-to-Euler readback, not from the last
			// values set, so they come back normalized to 0..360; for example, an X set to -10
			// reads back as 350.
			Vector3 v = transform.localEulerAngles;
			v.x	= val;
			transform.localEulerAngles = v;
			return this;
		}

		public TransformAccessor LEulerY(float val)
		{
			Vector3 v = transform.localEulerAngles;
			v.y	= val;
			transform.localEulerAngles = v;
			return this;
		}

		public TransformAccessor LEulerZ(float val)
		{
			Vector3 v = transform.localEulerAngles;
			v.z	= val;
			transform.localEulerAngles = v;
			return this;
		}

		public TransformAccessor LEulerXY(float x, float y)
		{
			Vector3 v = transform.localEulerAngles;
			v.x	= x;
			v.y	= y;
			transform.localEulerAngles = v;
			return this;
		}
		
		public TransformAccessor LEulerXZ(float x, float z)
		{
			Vector3 v = transform.localEulerAngles;
			v.x	= x;
			v.z	= z;
			transform.localEulerAngles = v;
			return this;

		}
		
		public TransformAccessor LEulerYZ(float y, float z)
		{
			Vector3 v = transform.localEulerAngles;
			v.y	= y;
			v.z	= z;
			transform.localEulerAngles = v;
			return this;

		}

		public TransformAccessor LEuler(float x, float y, float z)
		{
			Vector3 v = transform.localEulerAngles;
			v.x	= x;
			v.y	= y;
			v.z	= z;
			transform.localEulerAngles = v;
			return this;
		}
		
		/// <summary>
		/// Local scale is relative to the parent, so the size on screen also depends on the scale
		/// of every ancestor.
		/// </summary>
		public TransformAccessor LScaleX(float val)
		{
			Vector3 v = transform.localScale;
			v.x	= val;
			transform.localScale = v;
			return this;
		}

		public TransformAccessor LScaleY(float val)
		{
			Vector3 v = transform.localScale;
			v.y	= val;
			transform.localScale = v;
			return this;
		}

		public TransformAccessor LScaleZ(float val)
		{
			Vector3 v = transform.localScale;
			v.z	= val;
			transform.localScale = v;
			return this;
		}

		public TransformAccessor LScaleXY(float x, float y)
		{
			Vector3 v = transform.localScale;
			v.x	= x;
			v.y	= y;
			transform.localScale = v;
			return this;
		}
		
		public TransformAccessor LScaleXZ(float x, float z)
		{
			Vector3 v = transform.localScale;
			v.x	= x;
			v.z	= z;
			transform.localScale = v;
			return this;

		}
		
		public TransformAccessor LScaleYZ(float y, float z)
		{
			Vector3 v = transform.localScale;
			v.y	= y;
			v.z	= z;
			transform.localScale = v;
			return this;

		}

		public TransformAccessor LScale(float x, float y, float z)
		{
			Vector3 v = transform.localScale;
			v.x	= x;
			v.y	= y;
			v.z	= z;
			transform.localScale = v;
			return this;
		}


		public TransformAccessor WPosX(float val)
		{
			// position is in world space; for a child, Unity converts the new world value into the
			// parent's space, so changing one world axis can change several local axes when the
			// parent is rotated.
			Vector3 v = transform.position;
			v.x	= val;
			transform.position = v;
			return this;
		}
		
		public TransformAccessor WPosY(float val)
		{
			Vector3 v = transform.position;
			v.y	= val;
			transform.position = v;
			return this;
		}
		
		public TransformAccessor WPosZ(float val)
		{
			Vector3 v = transform.position;
			v.z	= val;
			transform.position = v;
			return this;
		}
		
		public TransformAccessor WPosXY(float x, float y)
		{
			Vector3 v = transform.position;
			v.x	= x;
			v.y	= y;
			transform.position = v;
			return this;
		}
		
		public TransformAccessor WPosXZ(float x, float z)
		{
			Vector3 v = transform.position;
			v.x	= x;
			v.z	= z;
			transform.position = v;
			return this;
		}
		
		public TransformAccessor WPosYZ(float y, float z)
		{
			Vector3 v = transform.position;
			v.y	= y;
			v.z	= z;
			transform.position = v;
			return this;
	}

		public TransformAccessor WPos(float x, float  y, float z)
		{
			Vector3 v = transform.position;
			v.x	= x;
			v.y	= y;
			v.z	= z;
			transform.position = v;
			return this;
		}

		public TransformAccessor WEulerX(float val)
		{
			// World Euler angles include the parent's rotation; the other two axes are read back
			// from the world rotation and are normalized to 0..360 in the same way as the local
			// versions.
			Vector3 v = transform.eulerAngles;
			v.x	= val;
			transform.eulerAngles = v;
			return this;
		}
		
		public TransformAccessor WEulerY(float val)
		{
			Vector3 v = transform.eulerAngles;
			v.y = val;
			transform.eulerAngles = v;
			return this;
		}
		
		public TransformAccessor WEulerZ(float val)
		{
			Vector3 v = transform.eulerAngles;
			v.z	= val;
			transform.eulerAngles = v;
			return this;
		}
		
		public TransformAccessor WEulerXY(float x, float y)
		{
			Vector3 v = transform.eulerAngles;
			v.x	= x;
			v.y	= y;
			transform.eulerAngles = v;
			return this;
		}
		
		public TransformAccessor WEulerXZ(float x, float z)
		{
			Vector3 v = transform.eulerAngles;
			v.x	= x;
			v.z	= z;
			transform.eulerAngles = v;
			return this;
			
		}
		
		public TransformAccessor WEulerYZ(float y, float z)
		{
			Vector3 v = transform.eulerAngles;
			v.y	= y;
			v.z	= z;
			transform.eulerAngles = v;
			return this;

		}
		
		public TransformAccessor WEuler(float x, float y, float z)
		{
			Vector3 v = transform.eulerAngles;
			v.x	= x;
			v.y	= y;
			v.z	= z;
			transform.eulerAngles = v;
			return this;
		}
	}

	/// <summary>
	/// A single shared instance, created lazily by the accessor property and reused by every Access
	/// call.
	/// </summary>
	private static TransformAccessor mAccessor;
	private static TransformAccessor accessor
	{
		get
		{
			if(mAccessor == null)
			{
				mAccessor = new TransformAccessor();
			}
			
			return mAccessor;
		}
	}
	
	/// <summary>
	/// Retargets the one shared accessor, so an earlier returned reference follows the latest
	/// target: after var a = Access(t1); Access(t2); the call a.LPosX(0) moves t2, not t1. The
	/// getter call on the line before has already created mAccessor.
	/// </summary>
	public static TransformAccessor Access(Transform target)
	{
		accessor.transform = target;
		return mAccessor;
	}

	/// <summary>
	/// Static counterparts of the accessor setters; they take the target as their first argument
	/// and return nothing, so they do not chain.
	/// </summary>
	public static void LocalPositionX(Transform target, float x)
	{
		Vector3 v = target.localPosition;
		v.x = x;
		target.localPosition = v;
	}
	
	/// <summary>
	/// Declared with this, so it can also be called as target.LocalPositionY(y); LocalPositionXY is
	/// the only other method here declared that way.
	/// </summary>
	public static void LocalPositionY(this Transform target, float y)
	{
		Vector3 v = target.localPosition;
		v.y = y;
		target.localPosition = v;
	}
	
	public static void LocalPositionZ(Transform target, float z)
	{
		Vector3 v = target.localPosition;
		v.z = z;
		target.localPosition = v;
	}
	
	public static void LocalPositionXY(this Transform target, float x, float y)
	{
		Vector3 v = target.localPosition;
		v.x = x;
		v.y = y;
		target.localPosition = v;
	}
	
	public static void LocalPositionYZ(Transform target, float y, float z)
	{
		Vector3 v = target.localPosition;
		v.y = y;
		v.z = z;
		target.localPosition = v;
	}
	
	public static void LocalPositionXZ(Transform target, float x, float z)
	{
		Vector3 v = target.localPosition;
		v.x = x;
		v.z = z;
		target.localPosition = v;
	}
	
	public static void LocalPosition(Transform target, float x, float y, float z)
	{
		Vector3 v = target.localPosition;
		v.x = x;
		v.y = y;
		v.z = z;
		target.localPosition = v;
	}
	
	/// <summary>
	/// World-space versions of the same read-modify-write against transform.position; the parent's
	/// rotation and scale decide how the change maps to local coordinates.
	/// </summary>
	public static void PositionX(Transform target, float x)
	{
		Vector3 v = target.position;
		v.x = x;
		target.position = v;
	}
	
	public static void PositionY(Transform target, float y)
	{
		Vector3 v = target.position;
		v.y = y;
		target.position = v;
	}
	
	public static void PositionZ(Transform target, float z)
	{
		Vector3 v = target.position;
		v.z = z;
		target.position = v;
	}
	
	public static void PositionXY(Transform target, float x, float y)
	{
		Vector3 v = target.position;
		v.x = x;
		v.y = y;
		target.position = v;
	}
	
	public static void PositionYZ(Transform target, float y, float z)
	{
		Vector3 v = target.position;
		v.y = y;
		v.z = z;
		target.position = v;
	}
	
	public static void PositionXZ(Transform target, float x, float z)
	{
		Vector3 v = target.position;
		v.x = x;
		v.z = z;
		target.position = v;
	}
	
	public static void Position(Transform target, float x, float y, float z)
	{
		Vector3 v = target.position;
		v.x = x;
		v.y = y;
		v.z = z;
		target.position = v;
	}

	/// <summary>
	/// Scale has no world-space setters here, because Transform exposes world scale only as the
	/// read-only lossyScale.
	/// </summary>
	public static void LocalScaleX(Transform target, float x)
	{
		Vector3 v = target.localScale;
		v.x = x;
		target.localScale = v;
	}
	
	public static void LocalScaleY(Transform target, float y)
	{
		Vector3 v = target.localScale;
		v.y = y;
		target.localScale = v;
	}
	
	public static void LocalScaleZ(Transform target, float z)
	{
		Vector3 v = target.localScale;
		v.z = z;
		target.localScale = v;
	}
	
	public static void LocalScaleXY(Transform target, float x, float y)
	{
		Vector3 v = target.localScale;
		v.x = x;
		v.y = y;
		target.localScale = v;
	}
	
	public static void LocalScaleYZ(Transform target, float y, float z)
	{
		Vector3 v = target.localScale;
		v.y = y;
		v.z = z;
		target.localScale = v;
	}
	
	/// <summary>
	/// Routes through LocalScale with the current y passed back in, which gives the same result as
	/// the direct read-modify-write used by the other scale helpers.
	/// </summary>
	public static void LocalScaleXZ(Transform target, float x, float z)
	{
		LocalScale(target, x, target.localScale.y, z);
	}

	public static void LocalScale(Transform target, float x, float y, float z)
	{
		Vector3 v = target.localScale;
		v.x = x;
		v.y = y;
		v.z = z;
		target.localScale = v;
	}

	/// <summary>
	/// Reparents child and then, per flag, resets its local position to zero, its local rotation to
	/// zero and its local scale to one; every flag defaults to true, which puts the child at the
	/// parent's origin with the parent's orientation and size.
	/// </summary>
	public static void AddChild( Transform child, Transform parent, bool positionReset = true, bool rorationReset = true, bool scaleReset = true )
	{
		// Assigning parent keeps the child's world pose and recomputes its local values, so any
		// reset flag left false keeps the world value rather than the old local one.
		child.parent = parent;
		
		// If parent is null, the child becomes a root, and these resets then apply in world space.
		if ( positionReset)
			child.localPosition         = default(Vector3);
		if ( rorationReset)
			child.localEulerAngles      = default(Vector3);
		
		if ( scaleReset)
			child.localScale = new Vector3(1,1,1);
	}
}
