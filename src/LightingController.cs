/*
 * Lightning sprite whose endpoints are supplied by a callback. Play activates it at step 0. The
 * next Update starts the clip with its length set to duration and collapses the segment onto the
 * start point. Each later Update grows the drawn segment toward end, then asks onUpdate for new
 * endpoints or a stop. Stop hides and pools the object; Replay restarts the clip and keeps the
 * callback.
 */
using UnityEngine;
using Code.Tool;

public class LightingController : MonoBehaviour {

	public delegate LightingParam OnUpdateLighting(LightingController lighting,bool isComplete);

	public struct LightingParam{
		public bool isStop; //是否停止闪电播放
		public Vector3 start;
		public Vector3 end;
	}

	/// <summary>
	/// 绑定池
	/// </summary>
	[CallFunction("InitOnEditor","Init On Editor")]
	public string poolKey;

	/// <summary>
	/// The cache transform.
	/// </summary>
	public Transform cacheTransform;

	public UISprite sprite;
	
	public Vector3 start;
	public Vector3 end;
	public Vector3 defaultDirection;
	
	public Vector2 size;

	public float duration = 1;
	
	int mStep;
	
	float mTime;

	public object context { get; set; }

	public OnUpdateLighting onUpdate{ get; private set; }

	private void InitOnEditor(){
		sprite.atlas.coordinates = UIAtlas.Coordinates.Pixels;
		UIAtlas.Sprite atlasSp = sprite.GetAtlasSprite ();
		size = new Vector2 (atlasSp.outer.width, atlasSp.outer.height);
	}
	
	public void Play (OnUpdateLighting onUpdate)
	{
		
		gameObject.SetActive (true);
		UIPanelManager.AddWidgetToPanel ("Magic", this.transform);
		mStep = 0;
		mTime = 0;
		sprite.enabled = false;
		this.onUpdate = onUpdate;
	}
	
	public void Stop ()
	{
		gameObject.SetActive (false);
		context = null;
		// Step -1 matches no case, so Update does nothing afterwards.
		mStep = -1;
		sprite.enabled = false;
		onUpdate = null;
		PoolKit.ResPool(poolKey).Return (this.gameObject);
	}
	
	public void Replay ()
	{
		gameObject.SetActive (true);
		mStep = 0;
		mTime = 0;
		sprite.enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch (mStep) {
		case 0:
			sprite.enabled = true;
			sprite.GotoAndPlay (0);
			sprite.wrap = WrapMode.ClampForever;
			mStep = 1;
			mTime = 0;
			sprite.length = duration;
			UpdateLightingPosition (start, start);
			break;
		case 1:
			mTime += Time.deltaTime;
			// The segment reaches full length after 30% of duration. Example: duration 1 and mTime
			// 0.15 draw half the length.
			float p = mTime / (duration * 0.3f); 
			if(p > 1) p = 1;
			
			// The segment is drawn from the previous frame's endpoints before the callback
			// replaces them through MoveTo.
			UpdateLightingPosition (start, (end - start) * p + start);
			
			// The flag turns true once the clip's time passes duration. Only the callback's isStop
			// ends the effect; onUpdate must be set, as Play does.
			LightingParam param = onUpdate (this, sprite.time > sprite.length);
			if (param.isStop) {
				Stop ();
			} else {
				MoveTo (param.start, param.end);
			}
			
			break;
		case 2:
			break;
		}
		
		
	}
	
	
	
	public void MoveTo (Vector3 start, Vector3 end)
	{
		this.start = start;
		this.end = end;
	}
	
	void UpdateLightingPosition (Vector3 start, Vector3 end)
	{

		float dis = (end - start).magnitude;
		float pixelCount = dis / 2 * 1024;
		
		cacheTransform.position = (start + end) * 0.5f;
		cacheTransform.localEulerAngles = new Vector3 (0, 0, GameTools.Angle (end - start, defaultDirection));
		
		float scale = pixelCount / (size.y);
		if (scale <= 0) { //防止闪电长度为0
			scale = 0.0001f;	
		}
		sprite.pixelScale = new Vector3 (1.5f, scale, 1);
		sprite.MakePixelPerfect ();
	}
	
	
	/// <summary>
	/// In the editor this marks both endpoints and applies the same layout, so the sprite shows the
	/// segment while editing.
	/// </summary>
	void OnDrawGizmos ()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere (start, 0.02f);
		Gizmos.DrawWireSphere (end, 0.02f);
		UpdateLightingPosition (start, end);
	}
}
