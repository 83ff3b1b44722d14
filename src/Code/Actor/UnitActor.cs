/*
 * Base lifecycle for pooled units. Enter registers the unit in the running game's unitCollection
 * and activates it; Dispose unregisters it and returns its object to the pool named by mPoolKey.
 * BlowOut can switch a ready Normal unit to BlowOut, after which UpdateBlowOut moves it.
 * MoveToBlackHole shrinks the unit along a path and disposes it at full progress. The file also
 * holds audio helpers: static wrappers over AudioController with a main-menu music fade, a
 * crossfading looped music player, and constant music ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game;
using Code.Actor;

namespace Code.Actor
{
	public class UnitActor : MonoHelper
	{
		public enum State
		{
			Normal = 0,
			/// <summary>
			/// The name the flying units read for the normal, flying state.
			/// </summary>
			Playing = Normal,
			BlowOut = 1,
			BlackHole = 2,
			Bomb = 3,
		}

		protected State mState;

		[SerializeField] protected bool mIsPlaying;
		[SerializeField] protected string mPoolKey;
		[SerializeField] protected Bounds mBlowOutBounds;

		protected bool mReady;

		public bool isPlaying
		{
			get { return mIsPlaying; }
		}

		public bool ready
		{
			get { return mReady; }
		}

		public State state
		{
			get { return mState; }
		}

		public virtual void Enter()
		{
			Com.Game.BaseGame.runtimeGame.unitCollection.Add(this);
			cacheGameObject.SetActive(true);
			mState = State.Normal;
			mReady = false;
			mIsPlaying = true;
		}

		public virtual void Update()
		{
		}

		public virtual void BlowOut(Bounds bounds, Vector3 vector)
		{
			// mReady must be true, and subclasses set it once their entry finishes, so units still
			// entering cannot be blown out.
			if (mState == State.Normal && mReady)
			{
				Bounds volume = new Bounds(cacheTransform.position + mBlowOutBounds.center, mBlowOutBounds.size);
				if (GameTools.BoundTest(volume, bounds))
				{
					mState = State.BlowOut;
				}
			}
		}

		public bool UpdateBlowOut(Vector3 vector)
		{
			if (mState == State.BlowOut)
			{
				Vector3 position = cacheTransform.position;
				position += vector;
				cacheTransform.position = position;
			}

			// The world check runs in every state, so any unit found outside is disposed. A true
			// result tells the caller the unit is gone.
			if (GameTools.IsOutOfWorld(cacheTransform.position, new Vector3(0.5f, 0.5f, 0)))
			{
				Dispose();
				return true;
			}
			return false;
		}

		public void MoveToBlackHole()
		{
			mState = State.BlackHole;

			BlackHoleParam param = BlackHoleHelper.GetBlackHoleParam(cacheTransform);
			param.time += Timer.deltaTime;
			// For example, time 0.5 with length 2 gives progress 0.25. The scale eases from 1
			// toward 0.001 with InQuint, and the position is start + vector * distance * progress.
			float progress = param.time / param.length;
			if (progress >= 1)
			{
				Dispose();
				return;
			}

			float scale = Com.Motion.LeapLibrary.Ease.InQuint(1f, 0.001f, progress);
			cacheTransform.localScale = new Vector3(scale, scale, 1);
			GameTools.Move(cacheTransform, (Vector2)(param.start + param.vector * param.distance * progress));
		}

		public virtual void Dispose()
		{
			mIsPlaying = false;
			// The unit is unregistered before its object goes back to the pool.
			Com.Game.BaseGame.runtimeGame.unitCollection.Remove(this);
			PoolKit.ResPool(mPoolKey).Return(cacheGameObject);
		}

		protected virtual void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireCube(cacheTransform.position + mBlowOutBounds.center, mBlowOutBounds.size);
		}
	}
}

public class GameAudioManager : Singleton<GameAudioManager>
{
    //区分声源
    //分为背景音乐, 交互音效, 场景音/环境音
		private static bool mAudioEnable;

		[SerializeField] private bool m_isPlayMainMenu;
		[SerializeField] private float m_mainMenuVolume;
		
    public static void StopAllAudio()
    {
        AudioController.StopAll(0.2f);
        // After the fade, the volume of categories whose names start with either of the two
        // prefixes is set to 0.
        SetGameSoundVolume(0f);
    }

    public static bool Stop(string id)
    {
        return AudioController.Stop(id, 0.2f);
    }

    public static bool IsPlaying(string id)
    {
        return AudioController.IsPlaying(id);
    }

    public static AudioObject PlayFadeSound(string id)
    {
        return AudioController.Play(id, 0.2f, 0, 0f);
    }

    public static AudioObject PlaySound(string id)
    {
            return AudioController.Play(id);
    }

    /// <summary>
    /// Only the item at playIndex is started, and only if it is not already playing. All the others
    /// are stopped with a 0.5 fade, so an out-of-range index stops every item that is playing.
    /// </summary>
    public static void SwitchSound(int playIndex,params string[] list)
    {

       
			
        int i = 0;
        int length = list.Length;
        for (; i < list.Length; i++)
        {
            string item = list[i];
            if (i != playIndex)
            {
                if (AudioController.IsPlaying(item))
                {
                    AudioController.Stop(item, 0.5f);
                }
            }
            else
            {
                if (!AudioController.IsPlaying(item))
                {
                    AudioController.Play(item);
                }
            }
        }

    }

    public static void StopSound(AudioObject audioObject)
    {
        audioObject.Stop(0.2f);
    }
		
		public static void SetGameSoundVolume(float volume){
		
			foreach ( AudioCategory ac in AudioController.Instance.AudioCategories )
			{
				if (ac.Name.StartsWith("楼层")||ac.Name.StartsWith("魔法"))
				{
					ac.Volume = volume;
				}

			}

			
		}

		public static void PauseAllSound ()
		{
			foreach ( AudioCategory ac in AudioController.Instance.AudioCategories )
			{
				// Every category except the music one is paused immediately.
				if(ac.Name != "音乐")
				{
							AudioController.PauseCategory(ac.Name,0.0f);
				}
			}
		}

		public static void ResumeAllSound ()
		{
			foreach ( AudioCategory ac in AudioController.Instance.AudioCategories )
			{
				if(ac.Name != "音乐")
				{
					AudioController.UnpauseCategory(ac.Name,0.0f);
				}
			}
		}

    public static void UpdateAudioSetting()
    {
        GameManager.IN.UpdateSound();
		}

		private void Update()
		{
			AudioSource mainMenuSource = GameManager.IN.mainMenuAudioSource;
			
			if(m_isPlayMainMenu)
			{
				if(!mainMenuSource.isPlaying)
				{
					mainMenuSource.Play();
					m_mainMenuVolume = 0;	
				}
				else
				{
					// Fades in at 2 per second, reaching full volume in 0.5 s. Fading out stops
					// the source once its volume reaches 0.
					m_mainMenuVolume += 2 * Timer.appDeltaTime;
					if(m_mainMenuVolume > 1)
					{
						m_mainMenuVolume = 1;
					}
				}
			}
			else if(mainMenuSource.isPlaying)
			{
				if(mainMenuSource.volume <= 0)
				{
					mainMenuSource.Stop();
					m_mainMenuVolume = 0;
				}
				else
				{
					m_mainMenuVolume -= 2 * Timer.appDeltaTime;
				}
			}
			
			// Muted whenever the player has music turned off.
			mainMenuSource.volume = m_mainMenuVolume * (GameManager.IN.player.isMusicOn ? 1 : 0);
		}

}

/// <summary>
/// Music 音乐播放管理
/// </summary>
public class MusicAudioPlayer : Singleton<MusicAudioPlayer>
{
	[SerializeField] private List<AudioSource> m_sourcePools;
	[SerializeField] private List<AudioSource> m_playList;

	[SerializeField] private AudioSource m_activeSource;

	public AudioClip[] clip;

	public float volume { get; set; }

	public void Play(string id)
	{
		for(int i = 0; i < clip.Length; i++)
		{
			if(clip[i].name == id)
			{
				AudioSource source = null;

				// A pooled source is reused when one is available; otherwise a new AudioSource is
				// added. Each source starts at volume 0 and Update fades it in.
				if(m_sourcePools.Count > 0)
				{
					source = m_sourcePools[0];
					m_sourcePools.RemoveAt(0);
				}
				else
				{
					source = gameObject.AddComponent<AudioSource>();
				}

				m_activeSource = source;

				source.clip = clip[i];
				source.Play();
				source.loop = true;

				source.volume = 0;

				m_activeSource = source;
				m_playList.Add(source);
				break;
			}
		}
	}

	public void StopAll()
	{
		// Clearing the active source makes Update fade out every source in the play list.
		m_activeSource = null;
	}

	private void Update()
	{
		float vol = GameManager.IN.player.isMusicOn ? 1 : 0;
		// i advances only when no entry was removed, so no source is skipped.
		for(int i = 0; i < m_playList.Count;)
		{
			AudioSource source = m_playList[i];

			if(source == m_activeSource)
			{
				source.volume += 2 * Time.deltaTime;
				// When music is off, multiplying by 0 forces the volume to 0.
				source.volume *= vol;

				if(source.volume > 1)
				{
					source.volume = 1;
				}
			}
			else
			{
				source.volume -= 2 * Time.deltaTime;
				source.volume *= vol;
				if(source.volume <= 0)
				{
					// A source that has faded out is stopped, cleared and returned to the pool.
					source.Stop();
					source.volume = 0;
					source.clip = null;

					m_sourcePools.Add(source);
					m_playList.RemoveAt(i);
					continue;
				}
			}

			i++;
		}
	}
}

/// <summary>
/// Music identify.
/// 和编辑器音效配置一致.
/// Config/客户端配置/AudioConfig
/// </summary>
public class MusicIdentify
{
	/// <summary>
	/// “背景大音乐”.
	/// </summary>
	public const string NormalLevel = "普通关卡";
	
	/// <summary>
	/// “背景大音乐(奇袭 无尽)”.
	/// </summary>
	public const string SpecialAndEndlessLevel = "奇袭与无尽关卡";
	
	/// <summary>
	/// 胜利音乐.
	/// </summary>
	public const string Win = "胜利音乐音效";
	
	/// <summary>
	/// 失败音乐.
	/// </summary>
	public const string Lose = "失败音乐";
	
	/// <summary>
	/// 主界面背景音乐.
	/// </summary>
	public const string MainMenu = "主界面";
}
