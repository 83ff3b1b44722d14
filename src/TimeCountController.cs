/*
 * Countdown label over a tower. The first UpdateTimeCount call parents it to the tower-effect
 * panel and fades the label and sprite in over 0.5 s. Every call places it just left of the
 * tower's slow-down pivot and shows the rounded time. Stop fades both out over 0.2 s and pools the
 * object when the sprite's fade ends.
 */
using UnityEngine;
using Code.Actor;

public class TimeCountController : MonoBehaviour {

	public UILabel timeLabel;

	public UISprite sprite;



	bool m_isPlaying;

	Tower m_tower;

	public float alpha{
		get {
			return sprite.alpha;
		}
		set {
			sprite.alpha = value;
			timeLabel.alpha = value;
		}
	}
	
	public void UpdateTimeCount (Tower tower,float time)
	{
		// While playing, the tower passed in later calls is ignored until Stop.
		if(!m_isPlaying){
			m_isPlaying = true;

			TransformHelper.AddChild(this.transform, UIPanelManager.IN.FindPanel("TowerEffect").cachedTransform);
			m_tower = tower;
			this.gameObject.SetActive (true);
			timeLabel.alpha = 0 ;
			sprite.alpha = 0;
			sprite.pixelScale = new Vector3 (1, 1, 0);
			Hotweener.MoveTo (timeLabel, 0.5f, "alpha", 1, Holoville.HOTween.EaseType.EaseInExpo);
			Hotweener.MoveTo (sprite, 0.5f, "alpha", 1,Holoville.HOTween.EaseType.EaseInExpo);
		}


		Vector3 pos = m_tower.slowDownSpriePivot;
		if (!m_tower.isSlowDown) {
			TransformHelper.PositionXY(this.transform, pos.x - 0.07f, pos.y);
		}else{
			TransformHelper.PositionXY(this.transform, pos.x - 0.07f, pos.y);
		}
		
		// RoundToInt rounds halves to even, so 2.5 shows 2 and 3.5 shows 4.
		timeLabel.text = Mathf.RoundToInt(time) + "";
	}

	public void Stop(){
		if(m_isPlaying){
			m_isPlaying = false;
			m_tower = null;
			Hotweener.MoveTo (timeLabel, 0.2f, "alpha", 0, Holoville.HOTween.EaseType.EaseInExpo);
			// Pooling waits for the sprite's fade, so the object stays visible until it has faded
			// out.
			Holoville.HOTween.Core.TweenDelegate.TweenCallback callback = () => {
				PoolKit.ResPool ("MenuElement/Game/Tower/TowerTimeCount").Return (this.gameObject);
			};
			Hotweener.MoveTo (sprite, 0.2f, "alpha", 0, Holoville.HOTween.EaseType.EaseInExpo,0, callback);
		}
	}
}
