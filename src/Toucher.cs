/*
 * Static input helpers that read Unity's Input each time they are queried. They give the summed
 * movement of moving touches, that movement as a fraction of the screen, a pointer position, tap
 * detection and shake detection. isTouch keeps press state between calls, and isClick reads
 * isTouch first, so one of them must be polled every frame for taps to be seen. IsShake also
 * updates its filter on each call.
 */
using UnityEngine;

public static class Toucher
{

	public static Vector2 delta
	{
		get
		{
			Vector2 result = Vector2.zero;
			int i = 0;
			int touchCount = Input.touchCount;
			while (i < touchCount)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Moved)
				{
					result += touch.deltaPosition;
				}
				i++;
			}
			return result;
		}
	}

	public static Vector2 deltaRate
	{
		get
		{
			Vector2 result = Toucher.delta;
			// Divided by the screen size in pixels: 192 pixels on a 1920-wide screen gives 0.1.
			result.x /= Screen.width;
			result.y /= Screen.height;
			return result;
		}
	}

	public static Vector2 mousePosition
	{
		get
		{
			int i = 0;
			int touchCount = Input.touchCount;
			while (i < touchCount)
			{
				Touch touch = Input.GetTouch(i);
				if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
				{
					// The first moving or stationary touch wins; if there is none, the mouse
					// position is used.
					return touch.position;
				}
				i++;
			}
			return Input.mousePosition;
		}
	}

	public static bool isClick
	{
		get
		{
			return !Toucher.isTouch && Toucher.m_clickFrame == Time.frameCount;
		}
	}

	public static bool isTouch
	{
		get
		{
			bool flag = Input.touchCount > 0;
			if (!Toucher.m_isPress && flag)
			{
				Toucher.m_isPress = true;
				Toucher.m_clickTime = Time.realtimeSinceStartup;
			}
			else if (Toucher.m_isPress && !flag)
			{
				Toucher.m_isPress = false;
				if (Time.realtimeSinceStartup - Toucher.m_clickTime <= 0.2f)
				{
					// A release within 0.2 seconds of the press counts as a tap for this frame
					// only; isClick compares this frame number with Time.frameCount.
					Toucher.m_clickFrame = Time.frameCount;
				}
				Toucher.m_clickTime = -1f;
			}
			return flag;
		}
	}

	public static bool IsShake()
	{
		Vector3 acceleration = Input.acceleration;
		// Low-pass filter: each call keeps 90% of the running average and adds 10% of the new
		// reading, so the average follows slow changes.
		Toucher.m_accelerometer.x = acceleration.x * Toucher.kFilteringFactor + Toucher.m_accelerometer.x * (1f - Toucher.kFilteringFactor);
		Toucher.m_accelerometer.y = acceleration.y * Toucher.kFilteringFactor + Toucher.m_accelerometer.y * (1f - Toucher.kFilteringFactor);
		Toucher.m_accelerometer.z = acceleration.z * Toucher.kFilteringFactor + Toucher.m_accelerometer.z * (1f - Toucher.kFilteringFactor);
		float num = acceleration.x - Toucher.m_accelerometer.x;
		float num2 = acceleration.y - Toucher.m_accelerometer.y;
		float num3 = acceleration.z - Toucher.m_accelerometer.z;
		// The reading minus the average is the sudden part of the motion; a magnitude of 2 or more
		// counts as a shake.
		float num4 = Mathf.Sqrt(num * num + num2 * num2 + num3 * num3);
		return num4 >= Toucher.kEraseAccelerationThreshold;
	}

	private static bool m_isPress;

	private static Vector3 m_accelerometer;

	private static float m_clickTime = -1f;

	private static int m_clickFrame = -1;

	private static float kFilteringFactor = 0.1f;

	private static float kEraseAccelerationThreshold = 2f;
}
