/*
 * Sunshine sprite that follows the pointer while it is held. On release over the sky town, it adds
 * the configured mana, switches to the magic sprite, tells the tutorial and reports true. On
 * release elsewhere, it tells the tutorial and reports false. In both cases it then fades out over
 * half a second and returns to its pool; after success it also drifts up and wobbles.
 */
using UnityEngine;
using Com.Game;

public class SunShineController : MonoBehaviour
{
	public string shineSpriteName;

	public string magicSpriteName;

	public UISprite sprite;



	private int mMode;

	System.Action<bool> OnStopDrag;

	public void Play(System.Action<bool> OnStopDrag){
		mMode = 0;
		mTime = 0;
		this.gameObject.SetActive (true);
		UIPanelManager.AddWidgetToPanel ("Other", sprite);
		sprite.alpha = 1;
		sprite.spriteName = shineSpriteName;
		sprite.MakePixelPerfect ();
		this.OnStopDrag = OnStopDrag;
		// Calling Update at once places the sprite under the pointer on the first frame.
		Update ();
	}

	float mTime;

	void Update(){
		switch (mMode) {
		case 0:
			// The pointer's screen position is converted through the UI camera, keeping this
			// object's z.
			Vector3 pos = GameObjectReference.IN.mainUICamera.ScreenToWorldPoint (Toucher.mousePosition);
			pos.z = transform.position.z;
			sprite.cachedTransform.position = pos;
			
			if(!Toucher.isTouch){
				if(BaseGame.runtimeGame.skyTown.IsTouchSkyTown(sprite.cachedTransform.position)){
					GameAudioManager.PlaySound("加魔法");
					GameManager.IN.player.IncreaseMana (GameManager.IN.gameConfig.PowerOfSunDrag);

					sprite.spriteName = magicSpriteName;
					sprite.MakePixelPerfect ();
					mMode = 1;
					Com.Game.BaseGame.runtimeGame.runtimeMenuTutorial.OnSunShineDragComplete();


					if(OnStopDrag != null)
						OnStopDrag(true);

				}else{
					Com.Game.BaseGame.runtimeGame.runtimeMenuTutorial.OnSunShineDragCancle();
					mMode = 2;
					if(OnStopDrag != null)
						OnStopDrag(false);
				}
			}
			break;
		case 1:
			float duration = 0.5f;
			Transform trans = sprite.cachedTransform;
			// The sprite sways sideways by at most 0.001 on a sine and rises 0.6 units per second.
			trans.Translate (Mathf.Sin (mTime * 15) * 0.001f, 0.6f * Timer.deltaTime, 0,Space.World);
			mTime += Timer.deltaTime;
			// Example: alpha is 1 at 0 s, 0.5 at 0.25 s, and below 0 just before Stop.
			sprite.alpha =  1 - mTime / duration;
			if (mTime > duration) {
				Stop ();
			}
			break;
		case 2:
			duration = 0.5f;
			mTime += Timer.deltaTime;
			sprite.alpha =  1 - mTime / duration;
			if (mTime > duration) {
				Stop();
			}
			break;
		}

	}

	public void Stop ()
	{
		// Mode -1 matches no case, so a still-active object stops updating.
		mMode = -1;
		PoolKit.ResPool("MenuElement/Game/Common/Sunshine").Return(this.gameObject);
	}
}
