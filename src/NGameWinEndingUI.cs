/*
 * When the level is won, a tween drives destoryProgress from 0 to 1 over 2 seconds, and each step
 * destroys a random share of the towers and balloons. A dialogue then plays. After it, non-endless
 * levels fade and shrink the three victory sprites into place and wait in the Update state until a
 * touch calls Exit. The exit animation fades the sprites out and opens the award screen that
 * matches the level type. Endless levels skip the sprites and go straight to the award screen
 * through GotoAward.
 */
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;
using Code.Actor;
using Com.Game;
using Com.Data.Database;

public class NGameWinEndingUI : NMenuUI
{
	public UISprite top;
	public UISprite bottom;
	public UISprite text;
	
	private float m_progress;
	private List<Actor> m_destory = new List<Actor>();
	
	/// <summary>
	/// Each set rebuilds the list of every tower and balloon, reorders it with GameTools.RandomSort
	/// and calls DeadNow on the first round(count × value) entries. For example, 10 actors at value
	/// 0.34 gives round(3.4) = 3 kills. The list is cleared afterwards, so nothing is kept between
	/// tween steps.
	/// </summary>
	public float destoryProgress
	{
		get
		{
			return m_progress;
		}
		set
		{
			Timer.ClearLock();
			Timer.timeScale = 1f;
			BaseGame.runtimeGame.towerCollection.DoAll(delegate(Tower tw)
				{
					m_destory.Add(tw);
					return false;
				});
			BaseGame.runtimeGame.balloonCollection.DoAll(delegate(Balloon b)
				{
					m_destory.Add(b);
					return false;
				});
			m_destory.Sort(GameTools.RandomSort);
			// Mathf.RoundToInt, so value 0 kills nothing and value 1 kills the whole list.
			int count = Mathf.RoundToInt(m_destory.Count * value);
			for(int i = 0; i < count; ++i)
			{
				m_destory[i].DeadNow();
			}
			m_destory.Clear();
			m_progress = value;
		}
	}
	
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();
		GameProgress.PlayAnimation();
		text.alpha = 0f;
		top.alpha = 0f;
		bottom.alpha = 0f;
		// The property is set to 0 so the tween starts from 0. With value 0 the count is 0 and no
		// actor is killed.
		destoryProgress = 0f;
		// Tweens the property to 1 over 2 seconds with EaseOutExpo and calls StartAnimationInit
		// when it finishes, so the dialogue begins only after the destruction.
		Hotweener.MoveTo(this, 2f, "destoryProgress", 1, EaseType.EaseOutExpo, 
			0f, delegate() {
			StartAnimationInit();
		}, null);
	}
	
	private void StartAnimationInit()
	{
		// The callback runs once the level's dialogue is done and stops all game audio and music
		// before the victory sound.
		BaseGame.runtimeGame.dialogueUI.PlayDialogue(BaseGame.runtimeLevel.config, false, 
			delegate() {
				GameAudioManager.StopAllAudio();
				Singleton<MusicAudioPlayer>.IN.StopAll();
				if(BaseGame.runtimeLevel.config.type != GameLevelType.Endless)
				{
					GameAudioManager.PlaySound("胜利音乐音效");
					HOTween.defEaseType = EaseType.EaseOutExpo;
					float time = 1f;
					HOTween.To(text, time, "alpha", 1);
					HOTween.To(top, time, "alpha", 1);
					HOTween.To(bottom, time, "alpha", 1);
					// Each sprite starts at double scale and shrinks to 1. Top slides from y 200
					// to 50 and bottom from -200 to -50, all over the same 1 second.
					text.pixelScale = new Vector3(2f, 2f);
					HOTween.To(text, time, "pixelScale", new Vector3(1f, 1f));
					top.pixelScale = new Vector3(2f, 2f);
					HOTween.To(top, time, "pixelScale", new Vector3(1f, 1f));
					bottom.pixelScale = new Vector3(2f, 2f);
					HOTween.To(bottom, time, "pixelScale", new Vector3(1f, 1f));
					top.cachedTransform.localPosition = new Vector3(0f, 200f);
					HOTween.To(top.cachedTransform, time, "localPosition", new Vector3(0f, 50f));
					bottom.cachedTransform.localPosition = new Vector3(0f, -200f);
					// Only this last tween's completion sets the Update state. Because every tween
					// here shares the 1-second duration, it marks the end of the whole group.
					HOTween.To(bottom.cachedTransform, time, "localPosition", new Vector3(0f, -50f))
						.ApplyCallback(CallbackType.OnComplete, delegate() {
						m_state = MenuState.Update;
					});
				}
				else
				{
					// Endless levels set the Exit state directly and call GotoAward, so
					// StartExitAnimation's fade never runs for them.
					m_state = MenuState.Exit;
					GotoAward();
				}
			});
	}
	
	/// <summary>
	/// Resumes the main-menu music, stops the progress animation, opens its menu, shows the award
	/// view for the level type (Special, Endless, or normal for anything else) and then stops this
	/// menu.
	/// </summary>
	private void GotoAward()
	{
		Singleton<MusicAudioPlayer>.IN.Play("主界面");
		
		GameProgress.StopAnimation();
		GameProgress.OpenMenu();
		switch(BaseGame.runtimeLevel.config.type)
		{
		case GameLevelType.Special:
			SingletonBehavirour.GetInstance<NGameAwardUI>().ShowSpecialAward();
			break;
		case GameLevelType.Endless:
			SingletonBehavirour.GetInstance<NGameAwardUI>().ShowEndlessAward();
			break;
		default:
			SingletonBehavirour.GetInstance<NGameAwardUI>().ShowNormalAward();
			break;
		}
		
		Stop();
	}
	
	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();
		
		HOTween.defEaseType = EaseType.EaseOutExpo;
		float time = 1f;
		HOTween.To(text, time, "alpha", 0);
		HOTween.To(top, time, "alpha", 0);
		HOTween.To(bottom, time, "alpha", 0)
			.ApplyCallback(CallbackType.OnComplete, delegate() {
			Singleton<MusicAudioPlayer>.IN.Play("主界面");
			GameProgress.StopAnimation();
			GameProgress.OpenMenu();
			
			switch(BaseGame.runtimeLevel.config.type)
			{
			case GameLevelType.Special:
				SingletonBehavirour.GetInstance<NGameAwardUI>().ShowSpecialAward();
				break;
			case GameLevelType.Endless:
				SingletonBehavirour.GetInstance<NGameAwardUI>().ShowEndlessAward();
				break;
			default:
				SingletonBehavirour.GetInstance<NGameAwardUI>().ShowNormalAward();
				break;
			}
			
			Stop();
		});
	}
	
	protected override void OnUpdateState()
	{
		base.OnUpdateState();
		
		// Called every frame in the Update state. A touch only counts while this menu holds the
		// Ending token.
		Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Ending);
		if(!Singleton<UIToken>.IN.HasToken(GameToken.Ending))
		{
			return;
		}
		if(Toucher.isTouch)
		{
			Exit();
		}
	}
}
