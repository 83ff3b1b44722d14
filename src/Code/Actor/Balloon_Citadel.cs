/*
 * Runs a boss balloon that moves along the x = 0 column toward the sky town and fights in three
 * stages held in Data: Level1, a Transform stage and Level2. The UpdateActor coroutine ticks all
 * three stages on each living frame. Each stage's Update does nothing unless its isPlaying flag is
 * set. Stages hand over by stopping themselves and calling Play on the next one. Level1 hands over
 * to Transform when life drops below PARAM_TransformLife, Transform starts Level2 once its body
 * animation ends, and Level2 stops Transform 0.1 seconds later. On death, playback of the bomb
 * sprite drives the fade-out and the final Dispose.
 */
namespace Code.Actor
{
	using System.Collections;
	using Com.Game.State;
	using UnityEngine;

	/// <summary>
	/// 空中堡垒气球
	/// </summary>
	public class Balloon_Citadel : Balloon
	{
		/// <summary>
		/// Attack intervals and the life threshold for the transformation, all overwritten by
		/// UpdateConfig; the interval fields are compared against timers that the stage updates
		/// advance by Timer.deltaTime.
		/// </summary>
		public float PARAM_Level1_RocketHitInterval;

		public float PARAM_Level1_MagicBallHitInterval;

		public float PARAM_TransformLife;

		public float PARAM_Level2_RocketHitInterval;

		public float PARAM_Level2_SmokeHitInterval;

		public float PARAM_Level2_MagicBallHitInterval;

		public float PARAM_Level2_DiskHitInterval;

		/// <summary>
		/// Hit shape tested against the end bounds of the sky town in HitSkyTower.
		/// </summary>
		public ActorVolume volume;

		/// <summary>
		/// Explosion animation, hidden until Dead; its current frame and time drive the fade and
		/// the disposal in Update.
		/// </summary>
		public UISprite bombSprite;

		[ReferenceFinder]
		public Data data;

		/// <summary>
		/// Returning false takes this balloon out of spell freezing.
		/// </summary>
		public override bool isCanFreezeBySpell
		{
			get
			{
				return false;
			}
		}

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			// Each param is looked up by its full config key; the stage classes read these fields
			// through their citadel argument every frame.
			var p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态一_导弹_攻击间隔");
			PARAM_Level1_RocketHitInterval = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态一_光弹_攻击间隔");
			PARAM_Level1_MagicBallHitInterval = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.变形临界生命");
			PARAM_TransformLife = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态二_导弹_攻击间隔");
			PARAM_Level2_RocketHitInterval = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态二_烟雾_攻击间隔");
			PARAM_Level2_SmokeHitInterval = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态二_光弹_攻击间隔");
			PARAM_Level2_MagicBallHitInterval = p.floatValue;
			p = Com.Data.Database.DataLibrary.IN.FindParam("气球.空中堡垒.状态二_飞碟_攻击间隔");
			PARAM_Level2_DiskHitInterval = p.floatValue;
		}

		public override void SetColorDirect(Color color)
		{
			// Skipped while dying, so tint changes cannot overwrite the grey fade that Update
			// writes.
			if (mActorDead.isDeading)
				return;
			base.SetColorDirect(color);
			// Forwarded to all three stages whether or not they are active, so a stage that starts
			// later already carries the current tint.
			data.level1.SetColor(color);
			data.transform.SetColor(color);
			data.level2.SetColor(color);
		}

		protected override void Update()
		{
			base.Update();
			if (mActorDead.isDeading)
			{
				float colorAlpha;
				Color colorTmp;
				// Before frame 63 the stages fade from white toward black over 1.4 seconds of bomb
				// time: at 0.7 s the value is 1 - 0.5 = 0.5, and from 1.4 s on it stays 0. From
				// frame 63 on they are fully transparent.
				if (bombSprite.currentFrame < 63)
				{
					colorAlpha = bombSprite.time / 1.4f;
					colorAlpha = 1 - Mathf.Clamp01(colorAlpha);
					colorTmp = new Color(colorAlpha, colorAlpha, colorAlpha, 1f);
					data.level1.SetColor(colorTmp);
					data.transform.SetColor(colorTmp);
					data.level2.SetColor(colorTmp);
				}
				else
				{
					colorTmp = new Color(0, 0, 0, 0);
					data.level1.SetColor(colorTmp);
					data.transform.SetColor(colorTmp);
					data.level2.SetColor(colorTmp);
				}
				// Disposal is tied to the end of the bomb animation; UpdateActor sets the death
				// duration to float.MaxValue.
				if (bombSprite.time >= bombSprite.length)
				{
					Dispose();
				}
			}
		}

		protected override IEnumerator UpdateActor()
		{
			// Swing is zeroed and the balloon is snapped to x = 0, which OnMovtion then enforces
			// every frame.
			mSwingRange = 0;
			mSwingFrequency = 0;
			data.level1.Play();
			data.transform.Stop();
			data.level2.Stop();
			mActorDead.duration = float.MaxValue;
			bombSprite.gameObject.SetActive(false);
			GameTools.Move(cacheTransform, 0, cacheTransform.position.y);
			mIsCanBlowOut = false;
			// Stages are ticked in the order Level1, Transform, Level2, so a handover made by one
			// stage is seen by the next stage in the same frame.
			while (true)
			{
				if (isActorLiving)
				{
					data.level1.Update(this);
					data.transform.Update(this);
					data.level2.Update(this);
				}
				yield return 0;
			}
		}

		public override void OnDrawGizmos()
		{
			base.OnDrawGizmos();
			Gizmos.color = Color.green;
			Vector3 pivot;
			// Only the pivots of visible stages are drawn; pivots are offsets added to the world
			// position with no rotation or scale.
			if (data.level1.root.activeSelf)
			{
				for (int i = 0; i < data.level1.pivot.Length; i++)
				{
					pivot = data.level1.pivot[i];
					Gizmos.DrawWireSphere(transform.position + pivot, 0.02f);
				}
			}
			if (data.level2.root.activeSelf)
			{
				for (int i = 0; i < data.level2.pivot.Length; i++)
				{
					pivot = data.level2.pivot[i];
					Gizmos.DrawWireSphere(transform.position + pivot, 0.02f);
				}
			}
		}

		public override void HitSkyTower()
		{
			Bounds bounds = cacheRuntimeGame.skyTown.globalEndBound;
			// Touching the end bound of the sky town loses the game.
			if (volume.HitTest(bounds.center, bounds.extents))
			{
				cacheRuntimeGame.Lose();
			}
		}

		public override void OnMovtion()
		{
			if (!isLiving)
				return;
			UnityEngine.Transform transformSelf = cacheTransform;
			// Failing the out-of-world check with extents (1, 1, 0) disposes the balloon directly,
			// with no death animation.
			if (GameTools.IsOutOfWorld(position, new Vector3(1, 1, 0f)))
			{
				Dispose();
				return;
			}
			// Speed after motion effects; each step is this speed times the frame time along the
			// direction to the sky town's position, so the balloon closes in at a constant rate.
			float motionSpeed = MotionImpactState.ApplyActorMotionImpact(this, speed);
			var skyTownTransform = cacheRuntimeGame.skyTown.transform;
			Vector3 targetPositon = skyTownTransform.position;
			Vector3 direction = targetPositon - position;
			direction.z = 0;
			Vector3 move = direction;
			move.z = 0;
			move = move.normalized * motionSpeed * Timer.deltaTime;
			// While frozen, horizontal motion stops and the balloon drops by gravity times the
			// frame time instead of approaching.
			if (actorStatement.Contains<FreezeState>())
			{
				move.x = 0;
				move.y = Physics.gravity.y * Timer.deltaTime;
			}
			position += move;
			// x is forced back to 0 after every step, so only the vertical part of the move takes
			// effect.
			position.x = 0;
			transformSelf.position = position;
		}

		public override void Dead()
		{
			// The bomb sprite and sound start only on the first call; later calls made while dying
			// go straight to base.Dead.
			if (!mActorDead.isDeading)
			{
				bombSprite.gameObject.SetActive(true);
				bombSprite.GotoAndPlay(0);
				bombSprite.wrap = WrapMode.ClampForever;
				GameAudioManager.PlaySound("空中堡垒-死亡");
			}
			base.Dead();
		}

		public override void OnBomb()
		{
		}

		#region Enclass

		/// <summary>
		/// Holds the three stages; being serializable, their sprites and pivots can be assigned in
		/// the inspector.
		/// </summary>
		[System.Serializable]
		public class Data
		{
			public Level1 level1;

			public Transform transform;

			public Level2 level2;
		}

		#region Level 1

		/// <summary>
		/// First stage: fires one rocket per interval from pivot 0 or 1, and two guns fire orbs
		/// from pivots 2 and 3.
		/// </summary>
		[System.Serializable]
		public class Level1
		{
			public bool isPlaying;

			public GameObject root;

			public UISprite body;

			public UISprite rocketSmoke;

			public UISprite[] engine;

			public Vector3[] pivot;

			public UISprite[] gun;

			public float mRocketTime;

			/// <summary>
			/// One timer per gun, so the two guns fire independently.
			/// </summary>
			public float[] mMagicBallTime = new float[2];

			/// <summary>
			/// When true, the next rocket volley first tries the target search with true, launching
			/// from pivot 0.
			/// </summary>
			bool m_rocketTurn;

			public void Init()
			{
				root.gameObject.SetActive(true);
				rocketSmoke.gameObject.SetActive(true);
				// The smoke object stays active, but its sprite stays disabled until a rocket is
				// launched.
				rocketSmoke.enabled = false;
				engine[0].gameObject.SetActive(true);
				engine[1].gameObject.SetActive(true);
			}

			public void Play()
			{
				isPlaying = true;
				Init();
			}

			public void Stop()
			{
				isPlaying = false;
				root.gameObject.SetActive(false);
			}

			public void SetColor(Color color)
			{
				// Body and guns take the full color; engines and smoke stay white and take only
				// the alpha, so a tint never darkens the effects.
				body.color = color;
				gun[0].color = color;
				gun[1].color = color;
				rocketSmoke.color = new Color(1, 1, 1, color.a);
				engine[0].color = new Color(1, 1, 1, color.a);
				engine[1].color = new Color(1, 1, 1, color.a);
			}

			public void Update(Balloon_Citadel citadel)
			{
				if (isPlaying)
				{
					// Launch smoke is switched off once its clamped animation has run past its
					// length.
					if (rocketSmoke.enabled && rocketSmoke.time > rocketSmoke.length)
					{
						rocketSmoke.enabled = false;
					}
					mRocketTime += Timer.deltaTime;
					if (mRocketTime > citadel.PARAM_Level1_RocketHitInterval)
					{
						mRocketTime = 0;
						MagicActor target;
						MagicActor targetNew;
						FortressTowerRocketActor crystal = null;
						// When m_rocketTurn is true and the search with true finds a target, the
						// rocket fires from pivot 0. Otherwise a target found by the search with
						// false fires from pivot 1. The turn flips every interval, even when
						// nothing fired.
						if (GameTools.FindFloatingCrystal(true, out target) && m_rocketTurn)
						{
							crystal = PoolKit.ResPool("Other/堡垒楼层_状态一_导弹").SpawnMono<FortressTowerRocketActor>();
							crystal.Enter(true, 1.0f, target, citadel.transform.position + pivot[0], Vector3.up);
							rocketSmoke.enabled = true;
							rocketSmoke.wrap = WrapMode.ClampForever;
							rocketSmoke.GotoAndPlay(0);
						}
						else if (GameTools.FindFloatingCrystal(false, out targetNew))
						{
							crystal = PoolKit.ResPool("Other/堡垒楼层_状态一_导弹").SpawnMono<FortressTowerRocketActor>();
							crystal.Enter(false, 1.0f, targetNew, citadel.transform.position + pivot[1], Vector3.up);
							rocketSmoke.enabled = true;
							rocketSmoke.wrap = WrapMode.ClampForever;
							rocketSmoke.GotoAndPlay(0);
						}
						m_rocketTurn = !m_rocketTurn;
					}

					float time;
					UISprite gunSprite;
					MagicActor targetMagic;
					GameTools.DurativeTargetType magicTargetType;
					// Gun 0 searches with true and gun 1 with false. A gun's timer resets after
					// its interval even when no target is found, so a missed shot waits a full
					// interval.
					for (int i = 0; i < 2; i++)
					{
						time = mMagicBallTime[i];
						time += Timer.deltaTime;
						if (time > citadel.PARAM_Level1_MagicBallHitInterval)
						{
							time = 0;
							if (GameTools.FindAurativeTarget(citadel.cacheTransform.position, i == 0, out targetMagic, out magicTargetType))
							{
								gunSprite = gun[i];
								gunSprite.wrap = WrapMode.Default;
								gunSprite.autoHide = false;
								gunSprite.GotoAndPlay(0);
								GameTools.CreateMagicOrbUnit(targetMagic, citadel.cacheTransform.position + pivot[2 + i]);
							}
						}
						mMagicBallTime[i] = time;
					}
					// Handover to Transform: Level1 hides its root, and Transform shows its own.
					if (citadel.life < citadel.PARAM_TransformLife)
					{
						Stop();
						citadel.data.transform.Play();
					}
				}
			}
		}

		#endregion

		#region TransForm

		/// <summary>
		/// Middle stage: waits 1 second, plays its body animation once, and starts Level2 when that
		/// animation runs past its length.
		/// </summary>
		[System.Serializable]
		public class Transform
		{
			public bool isPlaying;

			public GameObject root;

			public UISprite body;

			public UISprite[] wing;

			public UISprite[] engine;

			float mTime;

			public void SetColor(Color color)
			{
				body.color = color;
				wing[0].color = color;
				wing[1].color = color;
				engine[0].color = new Color(1, 1, 1, color.a);
				engine[1].color = new Color(1, 1, 1, color.a);
			}

			public void Play()
			{
				isPlaying = true;
				root.SetActive(true);
				mTime = 0.0f;
				for (int i = 0; i < 2; i++)
				{
					wing[i].wrap = WrapMode.ClampForever;
					wing[i].GotoAndPlay(0);
				}
				// The body is held on frame 0 until Update starts it after the first second.
				body.GotoAndStop(0);
				GameAudioManager.PlaySound("空中堡垒变形");
			}

			public void Stop()
			{
				isPlaying = false;
				root.SetActive(false);
			}

			public void Update(Balloon_Citadel citadel)
			{
				if (isPlaying)
				{
					mTime += Timer.deltaTime;
					if (mTime > 1.0f)
					{
						if (!body.isPlaying)
						{
							body.wrap = WrapMode.ClampForever;
							body.GotoAndPlay(0);
						}
						// Level2 is started only once; Level2 itself stops this stage 0.1 seconds
						// later.
						if (!citadel.data.level2.isPlaying)
						{
							if (body.time > body.length)
							{
								citadel.data.level2.Play();
							}
						}
					}
				}
			}
		}

		#endregion

		#region Level 2

		/// <summary>
		/// Final stage: rockets from pivots 0 and 1, two guns from pivots 2 and 3, and fog sent
		/// toward pivots 4 and 5.
		/// </summary>
		[System.Serializable]
		public class Level2
		{
			public GameObject root;

			public UISprite body;

			public UISprite[] gun;

			public UISprite[] wing;

			public UISprite[] engine;

			public UISprite[] rocketSmoke;

			public UISprite[] fog;

			public UISprite diskFog;

			public Vector3[] pivot;

			public bool isPlaying;

			public float mWaitTime;

			public float mRocketTime;

			public float mFogTime;

			public bool mFogSwawned;

			/// <summary>
			/// 正在消逝
			/// </summary>
			public bool mFogFade;

            /// <summary>
            /// Time left in the 1-second fog animation; Update counts it down from 1.0 to 0.
            /// </summary>
            private float mFogAnimTime;

			public float[] mMagicBallTime = new float[2];

			/// <summary>飞碟计时</summary>
			public float mDiskTime;

			public void SetColor(Color color)
			{
				body.color = color;
				gun[0].color = color;
				gun[1].color = color;
				wing[0].color = color;
				wing[1].color = color;
				engine[0].color = new Color(1, 1, 1, color.a);
				engine[1].color = new Color(1, 1, 1, color.a);
				rocketSmoke[0].color = new Color(1, 1, 1, color.a);
				rocketSmoke[1].color = new Color(1, 1, 1, color.a);
				fog[0].color = new Color(1, 1, 1, color.a);
				fog[1].color = new Color(1, 1, 1, color.a);
				diskFog.color = new Color(1, 1, 1, color.a);
			}

			public void Play()
			{
				mWaitTime = 0;
				mFogTime = 0;
				// A fresh timer array, so both guns start again from zero.
				mMagicBallTime = new float[2];
				isPlaying = true;
				root.SetActive(true);
				mFogSwawned = false;
				mFogFade = false;
				mDiskTime = 0;
				diskFog.gameObject.SetActive(false);
				for (int i = 0; i < 2; i++)
				{
					UISprite fogSprite = fog[i];
					fog[0].gameObject.SetActive(false);
					fog[1].gameObject.SetActive(false);
				}
			}

			public void Stop()
			{
				isPlaying = false;
				root.SetActive(false);
				for (int i = 0; i < 2; i++)
				{
					gun[i].wrap = WrapMode.ClampForever;
					gun[i].GotoAndStop(0);
					rocketSmoke[i].gameObject.SetActive(false);
				}
				fog[0].gameObject.SetActive(false);
				fog[1].gameObject.SetActive(false);
				mFogFade = false;
			}

			public void Update(Balloon_Citadel citadel)
			{
				if (isPlaying)
				{
					// For the first 0.1 seconds after Play, Transform stays visible under this
					// stage and no attacks run; after that, Transform is stopped.
					if (citadel.data.transform.isPlaying)
					{
						mWaitTime += Timer.deltaTime;
						if (mWaitTime >= 0.1f)
						{
							citadel.data.transform.Stop();
						}
						else
						{
							return;
						}
					}
					mRocketTime += Timer.deltaTime;
					if (mRocketTime > citadel.PARAM_Level2_RocketHitInterval)
					{
						mRocketTime = 0f;
						MagicActor target;
						// Side 0 (search with true) is tried first. At most one rocket fires per
						// interval, from the pivot that matches the side that found a target.
						for (int i = 0; i < 2; i++)
						{
							if (GameTools.FindFloatingCrystal(i == 0, out target))
							{
								FortressTowerRocketActor crystal = PoolKit.ResPool("Other/堡垒楼层_状态一_导弹").SpawnMono<FortressTowerRocketActor>();
								crystal.Enter(i == 0, 1.0f, target, citadel.transform.position + pivot[i], Vector3.up);
								rocketSmoke[i].gameObject.SetActive(true);
								rocketSmoke[i].wrap = WrapMode.Default;
								rocketSmoke[i].alpha = 1.0f;
								rocketSmoke[i].autoHide = true;
								rocketSmoke[i].GotoAndPlay(0);
								break;
							}
						}
					}

					float time;
					UISprite gunSprite;
					MagicActor targetMagic;
					GameTools.DurativeTargetType magicTargetType;
					// Same per-gun timing as Level1, plus a launch sound.
					for (int i = 0; i < 2; i++)
					{
						time = mMagicBallTime[i];
						time += Timer.deltaTime;
						if (time > citadel.PARAM_Level2_MagicBallHitInterval)
						{
							time = 0;
							if (GameTools.FindAurativeTarget(citadel.cacheTransform.position, i == 0, out targetMagic, out magicTargetType))
							{
								gunSprite = gun[i];
								gunSprite.wrap = WrapMode.Default;
								gunSprite.autoHide = false;
								gunSprite.GotoAndPlay(0);
								GameTools.CreateMagicOrbUnit(targetMagic, citadel.cacheTransform.position + pivot[2 + i]);
								GameAudioManager.PlaySound("发射光球");
							}

   
						}
						mMagicBallTime[i] = time;
					}

					mFogTime += Timer.deltaTime;
					// Every smoke interval restarts the 1-second fog countdown. The fog sprites
					// are shown, and a SmokeFogActor is sent from 0.3 above the balloon toward
					// pivots 4 and 5, only when the sun's fog obstacle reports that it can block
					// the sun.
					if (mFogTime > citadel.PARAM_Level2_SmokeHitInterval)
					{
						mFogTime = 0;
						mFogAnimTime = 1.0f;
						// 放云
						if (Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.IsCanBlockSun())
						{
							mFogSwawned = true;
							fog[0].gameObject.SetActive(true);
							fog[1].gameObject.SetActive(true);
							fog[0].GotoAndPlay(0);
							fog[1].GotoAndPlay(0);
							fog[0].wrap = fog[1].wrap = WrapMode.ClampForever;
							fog[0].alpha = fog[1].alpha = 1f;
							var ow = PoolKit.ResPool("MenuElement/Game/Tower/TowerFog").SpawnMono<SmokeFogActor>();
							ow.Play(citadel.cacheTransform.position + new Vector3(0,0.3f,0), new Vector3[] { citadel.cacheTransform.position + pivot[4], citadel.cacheTransform.position + pivot[5] }, Color.white);
						}
					}
					UISprite fogSprite;
                    if (mFogAnimTime > 0)
                    {
                        mFogAnimTime -= Timer.deltaTime;
                        for (int i = 0; i < 2; i++)
                        {
                            fogSprite = fog[i];
                            if (fogSprite.time >= fogSprite.length)
                            {
                                // A finished fog animation restarts from frame 10, so later loops
                                // skip its first frames.
                                fogSprite.GotoAndPlay(10);
                            }
                            // Alpha comes from GetFadeValue with the elapsed time 1 - mFogAnimTime
                            // and 0.2; for example, 0.4 s into the countdown the elapsed time
                            // passed is 0.4.
                            fogSprite.alpha = GameTools.GetFadeValue(1 - mFogAnimTime, 0.2f);
                        }
                        // When the countdown ends, both fog sprites are hidden.
                        if (mFogAnimTime <= 0f)
                        {
                            for (int i = 0; i < 2; i++)
                            {
                                fogSprite = fog[i];
								fog[0].gameObject.SetActive(false);
								fog[1].gameObject.SetActive(false);
                            }
                        }
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
