/*
 * Draws one lightning segment from a fixed start point to an end point that follows a living
 * actor. Each frame it rotates and stretches the sprite over duration seconds, then returns itself
 * to its pool. Enter configures a pooled instance, and the Set methods chain callbacks onto it.
 * The progress callback runs every frame. Next asks the find-target callback for the following
 * actor and spawns a new segment from this one's end, with the hit count plus one and the same
 * callbacks and context.
 */
using UnityEngine;
using Code.Actor;
using Code.Tool;

public class ChainLightningController : MonoBehaviour {

	/// <summary>
	/// Receives the current segment and its hit count; returning null ends the chain in Next.
	/// </summary>
	public delegate Actor FindTargetDelegate(ChainLightningController controller,int hit);

	public delegate void LightninProgressDelegate(ChainLightningController controller,float progress);

	public delegate void LightningStart ();
	[ComponentDependent]
	public Transform cacheTransform;
	[ComponentDependent]
	public UISprite sprite;
	[CallFunction("InitOnEditor","Init On Editor")]
	public string poolKey;


	Actor m_actor;

	public Actor hitActor {
		get {
			return m_actor;
		}
	}
	
	Vector3 m_start;
	Vector3 m_end;

	public Vector3 start{
		get {
			return m_start;
		}
	}

	public Vector3 end{
		get {
			return m_end;
		}
	}

	public Vector3 defaultDirection;
	public Vector2 size;
	
	float m_duration = 0.4f;
	float m_time;

	int m_step;

	int m_hitCount;

	public int step{
		get {
			return m_step;
		}
		set {
			m_step = value;
		}
	}

	public int hitCount {
		get {
			return m_hitCount;
		}
	}

	public object context { get; set; }

	LightningStart onStart;
	LightninProgressDelegate onProgressEvent;
	FindTargetDelegate onFindTargetEvent;


	public static ChainLightningController SpawnChainLightning(){
		return PoolKit.ResPool ("Other/魔法_小雨云_闪电").SpawnMono<ChainLightningController> ();
	}

	/// <summary>
	/// Stores the sprite's outer size in atlas pixels; UpdateLightingPosition divides by size.y.
	/// </summary>
	void InitOnEditor(){
		sprite.atlas.coordinates = UIAtlas.Coordinates.Pixels;
		UIAtlas.Sprite atlasSp = sprite.GetAtlasSprite ();
		size = new Vector2 (atlasSp.outer.width, atlasSp.outer.height);
	}
	
	/// <summary>
	/// The progress and find-target callbacks are cleared here, so they must be set after Enter.
	/// onStart runs immediately and is passed to every later segment by Next, so it fires once per
	/// segment.
	/// </summary>
	public ChainLightningController Enter(Vector3 startPosition,Actor actor,float duration,LightningStart onStart){
		m_duration = duration;

		m_start = m_end = startPosition;
		m_actor = actor;

		this.gameObject.SetActive (true);
		UIPanelManager.AddWidgetToPanel ("Magic", cacheTransform);

		m_time = 0;
		m_step = 0;
		m_hitCount = 0;
		onProgressEvent = null;
		onFindTargetEvent = null;
		this.onStart = onStart;
		if (onStart != null) {
			onStart ();
		}
		return this;
	}

	public ChainLightningController SetLightningProgressEvent(LightninProgressDelegate onProgressEvent){
		this.onProgressEvent = onProgressEvent;
		return this;
	}
	public ChainLightningController SetFindTargetEvent(FindTargetDelegate onFindTargetEvent){
		this.onFindTargetEvent = onFindTargetEvent;
		return this;
	}
	public ChainLightningController SetContext(object context){
		this.context = context;
		return this;
	}

	/// <summary>
	/// Plays a burst at the current end point and attaches it to m_actor, which is null once the
	/// target has died.
	/// </summary>
	public void SpawnBolt(){
		SpritePoolHelper st = PoolKit.ResPool("Other/魔法_小雨云_电爆").SpawnMono<SpritePoolHelper>();
		st.Play(m_end, "Other/魔法_小雨云_电爆", "Magic");
		st.LockToActor(m_actor);
	}

	public void Stop ()
	{
		context = null;
		onProgressEvent = null;
		onFindTargetEvent = null;
		PoolKit.ResPool(poolKey).Return (this.gameObject);
		onStart = null;
	}

	public void Next(){
		if (onFindTargetEvent != null) {
			Actor a = onFindTargetEvent (this, m_hitCount);
			if (a != null) {
				// The new segment starts at m_end, which is the target's last living position.
				ChainLightningController c = SpawnChainLightning().Enter (m_end, a, m_duration, onStart).SetLightningProgressEvent (onProgressEvent).SetFindTargetEvent (onFindTargetEvent);
				// The hit count is set after Enter because Enter resets it to 0.
				c.m_hitCount = m_hitCount + 1;
				c.context = context;
			}
		}
	}
	
	void Update () {
		//闪电播放
		if (m_time < m_duration) {
			m_time += Timer.deltaTime;
		}
		// Example: duration 0.4 and m_time 0.1 give progress 0.25.
		float progress =Mathf.Clamp01( m_time / m_duration);
		sprite.alpha = GameTools.GetFadeValue (progress);
		sprite.StopOnTime (progress);

		//end 跟随怪物
		if (m_actor != null && m_actor.isActorLiving) {
			m_end = m_actor.position;
		} else {
			m_actor = null;
		}
		if (onProgressEvent != null) {
			onProgressEvent (this, progress);
		}

		UpdateLightingPosition (m_start, m_end);

		// The progress callback has already seen progress 1 in this frame before Stop pools the
		// segment.
		if (progress >= 1) {
			Stop ();
		}
	}
	void UpdateLightingPosition (Vector3 start, Vector3 end)
	{
		float dis = (end - start).magnitude;
		// The distance is halved and multiplied by 1024 to get a length in pixels. For example,
		// distance 0.5 gives 256 pixels, and with size.y 128 the vertical scale is 2; the width
		// scale stays 1.5.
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
}
