/*
 * Lose screen. On entry it hides every widget, starts the GameProgress animation and pans the
 * camera controller to 0.3 below the sky town's y. When the pan ends, it plays the level's lose
 * dialogue. After that it stops all audio, plays the defeat music and tweens the widgets in; the
 * final tween opens the progress menu and enters MenuState.Update. Quit and replay act only while
 * the Ending UI token is held, then switch to the Game token behind a loading screen.
 */
using UnityEngine;
using Holoville.HOTween;
using Com.Game;
using Holoville.HOTween.Plugins;
using Holoville.HOTween.Plugins.Core;
using Holoville.HOTween.Core;


public class NGameLoseEndingUI : NMenuUI {
	[ComponentDependent]
	public UIPanel panel;
	public UISprite top;
	public UISprite bottom;
	public UISprite text;
	public NGButton quitButton;
	public NGButton replayButton;
	public UISprite background;

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void StartEnterAnimation ()
	{
		base.StartEnterAnimation ();

		// Everything starts invisible so it can be revealed only after the lose dialogue finishes.
		background.alpha = 0;
		text.alpha = 0;
		quitButton.sprite.alpha = 0;
		replayButton.sprite.alpha = 0;
		top.alpha = 0;
		bottom.alpha = 0;
		GameProgress.PlayAnimation();

		TweenDelegate.TweenCallback callback = new TweenDelegate.TweenCallback(StartAnimationInit);
		// StartAnimationInit runs as this 1 s camera tween's completion callback.
		Hotweener.MoveTo(Singleton<GameObjectReference>.IN.cameraController,1,"position", BaseGame.runtimeGame.skyTown.position.y - 0.3f,EaseType.EaseOutExpo,0,callback,null);

	}


	
	void StartAnimationInit()
	{
		BaseGame.runtimeGame.dialogueUI.PlayLoseDialogue(BaseGame.runtimeLevel.config,delegate() {						
			GameAudioManager.StopAllAudio();
			Singleton<MusicAudioPlayer>.IN.StopAll();
												      GameAudioManager.PlaySound("失败音乐");
					
			float duration = 1.0f;

			HOTween.To(background,duration,"alpha",1);

			UIAnchor topAnchor = top.GetComponent<UIAnchor>();
			// Top and bottom bars start 300 units off their anchors, in opposite directions, and
			// slide back to zero padding after a 0.2 s delay.
			topAnchor.padding = new Vector2(0,300);
			HOTween.To(top,duration,new TweenParms().Prop("alpha",1).Delay(0.2f));
			HOTween.To(topAnchor,duration,new TweenParms().Prop("padding",new PlugVector2(new Vector2(0,0))).Delay(0.2f));

			UIAnchor bottomAnchor = bottom.GetComponent<UIAnchor>();
			bottomAnchor.padding = new Vector2(0,-300);
			HOTween.To(bottom,duration,new TweenParms().Prop("alpha",1).Delay(0.2f));
			HOTween.To(bottomAnchor,duration,new TweenParms().Prop("padding",new PlugVector2(new Vector2(0,0))).Delay(0.2f));

			
			HOTween.To(text,duration,new TweenParms().Prop("alpha",1).Delay(0.2f));
			// The text drops from y 300 to y 150 starting at 0.4 s.
			text.cachedTransform.localPosition = new Vector3(0,300,0);
			HOTween.To(text.cachedTransform,duration,new TweenParms().Prop("localPosition",new PlugVector3Y(150)).Delay(0.4f));
					
			HOTween.To(quitButton.sprite,duration,new TweenParms().Prop("alpha",1).Delay(0.4f));
			TransformHelper.LocalPositionY(quitButton.sprite.cachedTransform,-150);
			HOTween.To(quitButton.sprite.cachedTransform,duration,new TweenParms().Prop("localPosition",new PlugVector3Y(0)).Delay(0.4f));
					
			HOTween.To(replayButton.sprite,duration,new TweenParms().Prop("alpha",1).Delay(0.4f));
			TransformHelper.LocalPositionY(replayButton.sprite.cachedTransform,-150);
			// This tween ends at 1.4 s, together with the quit button's. Its completion hands
			// control to GameProgress and unlocks the buttons via the Update state.
			HOTween.To(replayButton.sprite.cachedTransform,duration,new TweenParms().Prop("localPosition",new PlugVector3Y(0)).Delay(0.4f).OnComplete(delegate()
																			       {				
					GameProgress.StopAnimation();
					GameProgress.OpenMenu();
					m_state = MenuState.Update;
				}));

				});
	}

	protected override void StartExitAnimation ()
	{ 
		base.StartExitAnimation ();

		// Sets HOTween's global default ease, so later tweens that name no ease also use
		// EaseOutExpo.
		HOTween.defEaseType = EaseType.EaseOutExpo;

		var t = HOTween.To (panel, 1 , "alpha",0);
		t.ApplyCallback(CallbackType.OnComplete, delegate(){
			Stop();
		});
	}

	protected override void OnUpdateState ()
	{
		base.OnUpdateState ();

		// The Ending token is re-claimed every update; OnQuit and OnReplay require it.
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Ending);
	}

	void OnQuit(GameObject go)
	{
		// Clicks do nothing unless the Ending token is held.
		if(Singleton<UIToken>.IN.HasToken(GameToken.Ending) == false)
			return;

		Singleton<MusicAudioPlayer>.IN.Play("主界面");
		GameAudioManager.PlaySound("确定按钮");

		NLoading.StartLoading(true, delegate() {
			Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Game);
			BaseGame.runtimeGame.ReturnMainMenu();

		});
	}

	void OnReplay(GameObject go)
	{
		if(Singleton<UIToken>.IN.HasToken(GameToken.Ending) == false)
			return;
		GameAudioManager.PlaySound("确定按钮");

		NLoading.StartLoading(true, delegate() {
			Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Game);
			BaseGame.runtimeGame.Replay();

		});
	}
}
