/*
 * Demonstrates a looping timeline on this object's transform. Moving x to 120 occupies timeline
 * slot 2 to 5 and moving y to 200 occupies 6 to 9, giving length 9. Play starts at 7, partway
 * through the y tween, and time and length are logged every frame.
 */
using UnityEngine;
using Com.Tween.eTween;

public class TestTween : MonoBehaviour
{
	public eTimeline timeline;
	public Vector3 val_vec
	{
		get{ return Vector3.zero; }
		set{ }
	}

	public Vector3 val_vec2
	{
		set{ }
	}

	public Vector3 val_vec3
	{
		get{ return Vector3.zero; }
	}

	public float val_float;
	public Vector2 val_vector2;
	public Vector3 val_vector3;

	void Start ()
	{
		TweenSetting.ease = new Ease.Easing( Ease.InOutBack );

		timeline = eTween.NewTimeline();
		timeline.wrap = WrapMode.Loop;
		timeline.Append( 
			new Tween[]{ 
				eTween.To<TransformFilter>( transform, "localPosition.x", 3.0f, 120, 2.0f ),
			}
		);
		timeline.Append( 
			new Tween[]{ 
				eTween.To<TransformFilter>( transform, "localPosition.y", 3.0f, 200, 6.0f ),
			}
		);
		timeline.speed = 1.0f;
		timeline.GotoAndPlay( 7.0f );
	}

	void Update()
	{
		Debug.Log( timeline.time + " / " + timeline.length );
	}
}
