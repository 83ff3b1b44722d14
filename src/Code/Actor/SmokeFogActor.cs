/*
 * A fog unit that covers the sun, driven by a per-frame state machine. Play places the unit and
 * two small clouds. Update then runs four phases chosen by mStep: the small clouds grow and slide
 * inward, a merge animation plays, the unit drifts onto the sun, and then it follows the sun until
 * a shake removes it. mIsComplete is a one-frame flag that hands work from one phase to the next.
 * Update does nothing until Play has called Enter, which sets mIsPlaying and the Normal state.
 */
using UnityEngine;

namespace Code.Actor
{
	//表现型Actor 只支持初始化表现功能
	public class SmokeFogActor : UnitActor
	{
		public UISprite SP_Cloud;
		public UISprite SP_MeldCloud;
		public UISprite[] SP_SmallCloud;

		/// <summary>
		/// Kept disabled from Play until the unit sits on the sun at the end of phase 2, and
		/// disabled again in Dispose.
		/// </summary>
		public BoxCollider volumu;

		//小云朵移动偏移量
		public float offsetX = 65;
		public float offsetY = 35;

		//小云朵最大缩放值
		public float smallCloudMaxSize = 1.6f;

		//阶段标记
		private int mStep;
		//是否完成
		private bool mIsComplete;

		//小云朵移动方向
		private Vector3[] mSmallCloudVector;
		/// <summary>
		/// Distance from each small cloud's spawn position to its target, taken before the
		/// direction vectors are normalized.
		/// </summary>
		private float[] mSmallCloudLength;

		//小云朵动画缩放值
		private float mSmokeScale = 0;

		private float mBlockTime = 0;
		private float mShakeTime = 0;

		/// <summary>
		/// spawnPivot and SP_SmallCloud each need at least two entries, one for each small cloud.
		/// The clouds start at a pixelScale of 0.001 so they grow from nearly nothing in phase 0.
		/// </summary>
		public void Play(Vector3 pivot, Vector3[] spawnPivot, Color  color)
		{
			Enter();
			volumu.enabled = false;

			UIPanelManager.AddWidgetToPanel("Sun", cacheTransform);
			cacheTransform.localScale = Vector3.one;

			mStep = 0;
			mSmokeScale = 0.01f;
			mIsComplete = false;

			//云
			SP_Cloud.gameObject.SetActive(false);
			SP_MeldCloud.gameObject.SetActive(false);
			SP_SmallCloud[0].gameObject.SetActive(true);
			SP_SmallCloud[1].gameObject.SetActive(true);

			GameTools.Move(cacheTransform, pivot);
			GameTools.Move(SP_SmallCloud[0].cachedTransform, spawnPivot[0]);
			GameTools.Move(SP_SmallCloud[1].cachedTransform, spawnPivot[1]);
			SP_SmallCloud[0].pixelScale = new Vector3(0.001f, 0.001f, 0);
			SP_SmallCloud[1].pixelScale = new Vector3(0.001f, 0.001f, 0);

			//移动至中间障碍物位置
			mSmallCloudVector = new Vector3[] { new Vector3(-offsetX, -offsetY, 0) - SP_SmallCloud[0].cachedTransform.localPosition, new Vector3(offsetX, -offsetY, 0) - SP_SmallCloud[1].cachedTransform.localPosition }; 
			// Cloud 0 aims at (-offsetX, -offsetY) and cloud 1 at (offsetX, -offsetY), in local
			// space. z is zeroed so the length and direction are planar. For example, with the
			// defaults and cloud 0 spawned at (-165, -35), the vector is (100, 0), its length is
			// 100 and its direction is (1, 0).
			mSmallCloudVector[0].z = 0;
			mSmallCloudVector[1].z = 0;
			mSmallCloudLength = new float[]{ mSmallCloudVector[0].magnitude, mSmallCloudVector[1].magnitude };
			mSmallCloudVector[0].Normalize();
			mSmallCloudVector[1].Normalize();

			// All four sprites receive the same color.
			Color co = color;
			SP_SmallCloud[1].color = co;
			co = co;
			SP_SmallCloud[0].color = co;
			co = co;
			SP_MeldCloud.color = co;
			co = co;
			SP_Cloud.color = co;
		}

		public override void BlowOut(Bounds bounds, Vector3 vector)
		{
			base.BlowOut(bounds, vector);
		}	
		
		//处理UnitActor的生命周期 
		public override void Update() 
		{
			// While the unit is blown out, in a black hole or in any other non-Normal state, the
			// whole sequence is frozen.
			if (mIsPlaying && mState == State.Normal)
			{
				float dt = Timer.deltaTime;
				
				switch (mStep)
				{
					case 0: //创建迷雾
						{
							// The scale grows by 4 per second from 0.01 and is clamped at
							// smallCloudMaxSize. With the default 1.6 that takes about 0.4 s.
							mSmokeScale += 4.0f * Timer.deltaTime;
							if (mSmokeScale > smallCloudMaxSize)
							{
								mSmokeScale = smallCloudMaxSize;
							}
							Vector3 scale = new Vector3(mSmokeScale , mSmokeScale, 0);
							SP_SmallCloud[0].pixelScale = scale;
							SP_SmallCloud[1].pixelScale = scale;

							for (int i = 0; i < SP_SmallCloud.Length; i++)
							{
								UISprite sprite = SP_SmallCloud[i];
								Vector3 smokeVector = mSmallCloudVector[i];
								float length = mSmallCloudLength[i];

								Vector3 vector = sprite.cachedTransform.localPosition;
								
								
								// Each cloud moves 120 local units per second along its stored
								// direction.
								float dm = 120 * dt;
								vector += smokeVector * dm;
								bool isComplete = false;
								// Arrival is tested on x alone: cloud 0 arrives when its next x
								// exceeds -offsetX, and cloud 1 when its next x falls below
								// offsetX.
								if (i == 0)
								{
									if (vector.x > -offsetX)
									{
										
										isComplete = true;
									}
								}
								else
								{
									if (vector.x < offsetX)
									{
										isComplete = true;
									}
								}
								// Only cloud 1's arrival advances the phase. The method returns
								// before that cloud's final move and skips this frame's Block
								// call.
								if (isComplete && i == 1)
								{
									mStep += 1;
									SP_MeldCloud.gameObject.SetActive(true);
									SP_MeldCloud.GotoAndPlay(0);
									SP_MeldCloud.wrap = WrapMode.ClampForever;
									mIsComplete = true;
									return;
								}
								GameTools.Move(sprite.cachedTransform, vector.x, vector.y, Space.Self);
							}
							// During the setup phases Block is passed false; only phase 3 passes
							// true.
							Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.Block(this, false);
						}

						break;
						
					case 1://播放合并动画
						{
							//进入合并云动画
							if (mIsComplete)
							{
								// The flag is consumed here, so the small clouds are hidden only
								// on the first frame of phase 1.
								mIsComplete = false;
								SP_SmallCloud[0].gameObject.SetActive(false);
								SP_SmallCloud[1].gameObject.SetActive(false);
							}

							// The merge animation counts as finished once its time passes its
							// length; it was set to ClampForever when phase 1 began.
							if (SP_MeldCloud.time > SP_MeldCloud.length)
							{
								mStep += 1;
								SP_Cloud.gameObject.SetActive(true);
								mIsComplete = true;
								return;
							}

							Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.Block(this, false);
						}

						break;
						
					case 2://返回
						{
							//返回结束
							if (mIsComplete)
							{
								mIsComplete = false;
								mReady = true;
								SP_MeldCloud.gameObject.SetActive(false);
							}
							else
							{
								// The unit moves toward the sun's world position in x and y at 0.4
								// units per second. When it is closer than one frame's step (0.008
								// at dt 0.02), it snaps onto the sun instead.
								Vector3 position1 = Com.Game.BaseGame.runtimeGame.sun.transform.position;
								Vector3 position2 = cacheTransform.position;
								Vector3 vector = position1 - position2;
								vector.z = 0;
								float length = 0.4f * dt;
								float sqrMag = vector.sqrMagnitude;
								if (sqrMag >= length * length)
								{
									position2 += vector.normalized * length;
									TransformHelper.PositionXY(cacheTransform, position2.x, position2.y);
								}
								else
								{
									TransformHelper.PositionXY(cacheTransform, position1.x, position1.y);
									// The collider turns on only once the unit rests on the sun,
									// and phase 3 follows.
									volumu.enabled = true;

									++mStep;
								}
							}

							Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.Block(this, false);
						}
						
						break;
					// mShakeTime accumulates while Toucher reports a shake and resets to 0
					// otherwise. Each frame the unit is pinned to the sun's x and y and blocks the
					// sun.
					case 3: //运行状态 
						if (Toucher.IsShake())
						{
							mShakeTime += Timer.deltaTime;
							if (mShakeTime >= 0)
							{
								ShakeOff();
								Dispose();
								return;
							}
						}
						else
						{
							mShakeTime = 0;
						}

						Com.Game.BaseGame.runtimeGame.sun.fogUnitObstacle.Block(this, true);
						Vector3 position = Com.Game.BaseGame.runtimeGame.sun.transform.position;
						TransformHelper.PositionXY(cacheTransform, position.x, position.y);
						break;
					
				}
			}
		}

		public override void Dispose()
		{
			// The collider is switched off before the base class returns the object to its pool.
			volumu.enabled = false;

			mIsPlaying = false;
			base.Dispose();
		}

		private void ShakeOff()
		{
			//播放无法破除迷雾特效
			SpritePoolHelper comp = PoolKit.ResPool("MenuElement/Game/Tower/TowerFogElapse")
				.SpawnMono<SpritePoolHelper>();
			// The effect is spawned at the fog's current world position.
			comp.Play(base.transform.position, "MenuElement/Game/Tower/TowerFogElapse", "Other");

			Dispose();
		}

		//开关云朵点击回调
		void OnSmokePress(GameObject go)
		{
			if (mStep >= 3)
			{
				return;
			}
		}
	}
}
