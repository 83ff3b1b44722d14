/*
 * Runs a drifting ball-lightning spell that explodes for area damage. The selector shows a valid
 * or invalid marker at the touch point and launches only where placement is not blocked. The
 * action coroutine loops the ball animation and checks each frame for an enemy within touchRadius.
 * Contact, timeout or BombNow jumps it to the explosion frames. Area damage is dealt once at frame
 * 48, after which the coroutine waits for the clip to end and calls Stop. Rune type 0 widens the
 * blast, and rune type 1 makes the ball seek and accelerate toward a nearby target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game;
using Com.Game.Spell;
using Com.Tools;

namespace Code.Actor
{
	public class MagicActor_L_QiuXingLei : MagicActor
	{
		public UISprite SP_Ball;

		public float touchRadius = 0.13f;
		/// <summary>
		/// This is the base blast radius, which UpdateConfig overwrites from data.
		/// </summary>
		private float PARAM_HitRadius = 0.29f;
		public float followRadius = 0.5f;

		/// <summary>
		/// The radius in effect for the current cast, used by the blast query and the gizmo.
		/// </summary>
		private float m_hitRadius;

		private bool mIsHit;

		private Actor m_followActor;

		private float mTime;
		/// <summary>
		/// Seek speed and acceleration for rune type 1. The speed restarts at zero whenever the
		/// followed actor changes or dies.
		/// </summary>
		private float m_v;
		private float m_a;

		private float PARAM_Duration;

		private AudioObject m_audioObject;

		public override int remainLifeTime
		{
			get
			{
				// Seconds left, rounded to the nearest whole number: a duration of 10 with 3.6 s
				// elapsed gives 6.4, reported as 6.
				return (int)Mathf.RoundToInt(PARAM_Duration - mTime);
			}
		}

		public override void Play()
		{
			base.Play();

			m_skyTowenChangeColorTimeLimit = true;
			m_skyTowerChangeColorDuration = 1.0f;
		}

		public override void Stop()
		{
			// The coroutine never stops the looping sound itself, so it is stopped here. Nulling
			// the reference means a second Stop skips it.
			if (m_audioObject)
			{
				GameAudioManager.StopSound(m_audioObject);
				m_audioObject = null;
			}

			base.Stop();
		}

		protected override IEnumerator HandleMagicSelector()
		{
			while (true)
			{
				bool _isSelectComplete = SelectTouchPosition(out HIT_Hit, false);
				bool _isCanHit = true;
				// A blocked spot turns the marker into the invalid sprite and makes release cancel
				// the cast. The marker is rotated only in the valid case.
				if (!IsBlockPlacement(HIT_Hit))
				{
					UISprite _sprite = BaseGame.runtimeGame.magicSingleSprite;
					if (!_sprite.enabled)
					{
						_sprite.enabled = true;
					}
					GameTools.Move(_sprite.cachedTransform, (Vector2)HIT_Hit);

					RotateSelectedSprite(_sprite);

					_sprite.spriteName = "单体选取";
					_sprite.MakePixelPerfect();
				}
				else
				{
					_isCanHit = false;
					UISprite _sprite = BaseGame.runtimeGame.magicSingleSprite;
					if (!_sprite.enabled)
					{
						_sprite.enabled = true;
					}
					GameTools.Move(_sprite.cachedTransform, (Vector2)HIT_Hit);
					_sprite.spriteName = "单体选取无效";
					_sprite.MakePixelPerfect();
				}

				if (_isSelectComplete)
				{
					if (_isCanHit)
					{
						LaunchMagicReady();
					}
					else
					{
						CancelLaunchMagic();
					}
					break;
				}

				yield return 0;
			}
			yield return 0;
		}

		public void BombNow()
		{
			// The mIsHit guard makes repeated calls harmless. The running coroutine then skips
			// detection and waits for the blast frame.
			if (!mIsHit)
			{
				mIsHit = true;
				SP_Ball.GotoAndPlay(45);

				GameAudioManager.PlaySound("球形雷爆炸");
			}
		}

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			var _data = Com.Data.Database.DataLibrary.IN.source["魔法"]["球形雷"];
			PARAM_Duration = _data["持续时间"].floatValue;
			PARAM_HitRadius = _data["攻击范围"].floatValue;

			// Keeps the gizmo radius in step with the configured value before any cast.
			m_hitRadius = PARAM_HitRadius;
		}

		protected override IEnumerator MagicActionUpdate()
		{
			mTime = 0.0f;

			float _hitRadius = PARAM_HitRadius;
			float _followRadius = 0.0f;
			if (mRuneType == 0f)
			{
				// Rune type 0 enlarges the blast: a radius of 0.29 with a bonus of 0.5 becomes
				// 0.435.
				UnleashedLightning _unleashedLightning = spell.rune as UnleashedLightning; //聚能猛雷
				_hitRadius *= 1.0f + _unleashedLightning.GetBombRadius();
			}
			else if (mRuneType == 1f)
			{
				HeatSeeker _heatSeeker = spell.rune as HeatSeeker;// 自动锁定
				// Rune type 1 converts the rune's range to world units by dividing by 512, e.g.
				// 256 becomes 0.5. Other rune types leave it at 0 and never seek.
				_followRadius = _heatSeeker.GetHitRenge() / 512f;
			}

			m_hitRadius = _hitRadius;

			SP_Ball.pixelScale = new Vector3(1.5f, 1.5f, 1.0f);
			SP_Ball.enabled = true;
			SP_Ball.GotoAndPlay(0);

			List<Tower> _hitTower = new List<Tower>();
			List<Balloon> _hitBalloon = new List<Balloon>();

			mIsHit = false;
			bool _isBomb = false;

			bool _isBreak = false;

			m_v = 0.0f;
			m_a = 0.5f;

			GameAudioManager.PlaySound("小雨云球形雷出场");
			m_audioObject = GameAudioManager.PlaySound("球形雷-循环");

			while (true)
			{
				mTime += Timer.deltaTime;

				// On timeout the ball explodes as if it had touched an enemy, so area damage is
				// dealt below.
				if (!_isBreak && mTime > PARAM_Duration)
				{
					_isBreak = true;
					if (!mIsHit)
					{
						mIsHit = true;
						SP_Ball.GotoAndPlay(45);
					}
				}

				if (!mIsHit)
				{
					// Frames 16 to 44 form the idle loop: reaching 45 jumps back to 16 until a
					// hit. Frames below 16 are the entrance and skip detection.
					if (SP_Ball.currentFrame >= 45)
					{
						SP_Ball.GotoAndPlay(16);
					}

					if (SP_Ball.currentFrame >= 16)
					{
						GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(touchRadius, touchRadius, 0.0f), out _hitBalloon);
						// Hidden Balloon_BianFu balloons are removed so they cannot set the ball
						// off.
						_hitBalloon.RemoveAll(RemoveAllBianFuBalloon);
						GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(touchRadius, touchRadius, 0.0f), out _hitTower);

						if (_hitTower.Count > 0 || _hitBalloon.Count > 0)
						{
							mIsHit = true;
							SP_Ball.GotoAndPlay(45);

							// Scales the explosion sprite with the blast radius: a radius of 0.29
							// gives 2.0, and 0.435 gives 3.0.
							float _scale = _hitRadius / 0.29f * 2.0f;
							SP_Ball.pixelScale = new Vector3(_scale, _scale, 1.0f);
							m_followActor = null;

							GameAudioManager.PlaySound("球形雷爆炸");
						}
						else if (mRuneType == 1f)
						{
							if (_followRadius > 0.0f)
							{
								if (m_followActor != null)
								{
									if (m_followActor.isLiving)
									{
										Vector3 _pos = SP_Ball.cachedTransform.position;
										Vector3 _vector = m_followActor.cacheTransform.position - _pos;
										_vector.z = 0.0f;

										// Moves v·dt + a·dt² toward the target, then raises v by
										// a·dt. With dt of 0.02 from rest, the first step is
										// 0.0002 and v becomes 0.01.
										_pos += _vector.normalized * (m_v * Timer.deltaTime + m_a * Timer.deltaTime * Timer.deltaTime);
										m_v += m_a * Timer.deltaTime;

										GameTools.Move(SP_Ball.cachedTransform, (Vector2)_pos);
									}
									else
									{
										m_followActor = null;
										m_v = 0.0f;
									}
								}
								else
								{
									GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(_followRadius, _followRadius, 0.0f), out _hitBalloon);
									GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(_followRadius, _followRadius, 0.0f), out _hitTower);

									// Balloons are preferred as the seek target, and only the
									// first hit of each query is considered.
									if (_hitBalloon.Count > 0)
									{
										m_followActor = _hitBalloon[0];
										_hitBalloon.Clear();
									}
									else if (_hitTower.Count > 0)
									{
										m_followActor = _hitTower[0];
										_hitTower.Clear();
									}
									m_v = 0.0f;
								}
							}
						}
					}
				}
				else
				{
					if (!_isBomb)
					{
						// Damage is applied once, at explosion frame 48, to every balloon in range
						// and every living tower in range. The detection loop then ends.
						if(SP_Ball.currentFrame >= 48)
						{
							_isBomb = true;

							GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(m_hitRadius, m_hitRadius, 0.0f), out _hitBalloon);
							GameHitTools.TryHitActor(SP_Ball.cachedTransform.position, new Vector3(m_hitRadius, m_hitRadius, 0.0f), out _hitTower);

							if (_hitBalloon.Count > 0)
							{
								for (int i = 0; i < _hitBalloon.Count; i++)
								{
									Balloon _balloon = _hitBalloon[i];
									_balloon.HitTheActor(this, mDamage, _balloon.cacheTransform.position, Vector3.down);
								}
							}

							if (_hitTower.Count > 0)
							{
								List<Tower> _nearHitTowers = new List<Tower>();
								for (int i = 0; i < _hitTower.Count; i++)
								{
									Tower _tower = _hitTower[i];
									if(_tower.isLiving)
									{
										_tower.HitTheActor(this, mDamage, _tower.cacheTransform.position, Vector3.down);
									}
								}
								_nearHitTowers.Clear();
								_nearHitTowers = null;
							}

							break;
						}
					}
				}
				yield return 0;
			}

			while (true)
			{
				// Lets the explosion clip finish before hiding the ball and calling Stop.
				if (SP_Ball.time > SP_Ball.length)
				{
					SP_Ball.enabled = false;
					break;
				}
				yield return 0;
			}

			Stop();

			yield return 0;
		}

		private bool RemoveAllBianFuBalloon(Balloon balloon)
		{
			// Used as a RemoveAll predicate: it returns true for a hidden Balloon_BianFu, so that
			// balloon is removed, and any other balloon is kept.
			if (balloon is Balloon_BianFu)
			{
				Balloon_BianFu _balloon = balloon as Balloon_BianFu;
				return _balloon.isHide;
			}
			return false;
		}

		protected override void DrawGizmosHandle()
		{
			base.DrawGizmosHandle();

			// Green marks the touch radius and faint green the current blast radius. Yellow marks
			// the followRadius field, which is separate from the rune-derived seek radius.
			Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
			Gizmos.DrawWireSphere(SP_Ball.cachedTransform.position, touchRadius);

			Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.3f);
			Gizmos.DrawWireSphere(SP_Ball.cachedTransform.position, m_hitRadius);

			Gizmos.color = new Color(1.0f, 1.0f, 0.0f, 0.5f);
			Gizmos.DrawWireSphere(SP_Ball.cachedTransform.position, followRadius);
		}
	}
}
