/*
 * Pooled lightning sprite that stays invisible for startTime seconds, then fades over duration
 * while following an actor until that actor dies, and returns itself to the pool named by poolKey.
 */
using UnityEngine;
using Code.Actor;

public class ChainLightningBolt : MonoBehaviour {

	[ComponentDependent]
	public UISprite sprite;

	Actor m_actor;

	public string poolKey;

	float m_time;
	float m_startTime;
	float m_duration;

	public void Play(Actor actor, Vector3 initPosition, float startTime, float duration){
		m_actor = actor;
		m_time = 0;
		m_startTime = startTime;
		m_duration = duration;
		UIPanelManager.AddWidgetToPanel ("SunShine", sprite);
		sprite.gameObject.SetActive (true);
		// Alpha starts at 0, so nothing shows during the startTime delay.
		sprite.alpha = 0;
		sprite.MakePixelPerfect ();
		sprite.GotoAndPlay (0);
		sprite.wrap = WrapMode.Loop;
		GameTools.Move (sprite.cachedTransform, initPosition);
	}

	public void Update () {
		m_time += Timer.deltaTime;
		if (m_time >= m_startTime) {
			// Example: startTime 0.2, duration 0.5 and m_time 0.45 give a fade input of (0.45 -
			// 0.2) / 0.5 = 0.5.
			sprite.alpha = GameTools.GetFadeValue ((m_time - m_startTime) / m_duration, 0.2f);
			//目标死亡后不再跟随
			if (m_actor != null && !m_actor.isActorLiving) {
				m_actor = null;
			}
			if (m_actor != null) {
				GameTools.Move (sprite.cachedTransform, m_actor.position);
			}
			if (m_time > m_startTime + m_duration) {
				Dispose ();
			}
		}
	}

	public void Dispose ()
	{
		PoolKit.ResPool(poolKey).Return (this.gameObject);
	}
}
