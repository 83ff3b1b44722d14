/*
 * Drives a targeted lightning spell. The selector waits for a touch on a single tower or citadel
 * balloon. The action coroutine then plays a hammer sprite and runs a two-state queue that
 * switches to lightning once the hammer reaches frame 10, which strikes the target. Rune type 0
 * may fork a reduced-damage bolt to another hitable actor. Rune type 1 collects the towers stuck
 * above and below a tower target, and HitStrikeStickTower hits one from each side every 0.1 s. The
 * coroutine calls Stop only after the hammer has faded and that chain has drained.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game;
using Com.Game.State;
using Com.Game.Spell;

namespace Code.Actor
{
	public class MagicActor_L_NuLei : MagicActor
	{
		public UISprite SP_Hammer;
		public UISprite SP_Lighting;
		public UISprite SP_LightBolt;

		public UISprite SP_Lighting0;
		public UISprite SP_LightBolt0;

		[SerializeField]
		private Vector3 m_hammerDefaultPosition;

		[SerializeField]
		[StateQueueView]
		private StateQueue m_stateQueue;

		private Actor m_targetActor;

		private float m_hitStrikeTime;

		private List<Tower> m_spreadTopTower = new List<Tower>();
		private List<Tower> m_spreadBottomTower = new List<Tower>();

		private Actor m_spreadActor;

		/// <summary>
		/// Both flags must be true before the action loop calls Stop, and Play sets them back to
		/// false.
		/// </summary>
		private bool m_isHammerAnimationComplete;
		private bool m_isHitStickTowerAnimationComplete;

		/// <summary>
		/// These are set from the rune in MagicActionUpdate: the branch chance and branch damage
		/// factor for rune type 0, and the spread damage factor for rune type 1.
		/// </summary>
		private float PARAM_BranchChance;
		private float PARAM_BrancePowerRate;
		private float PARAM_SpreadPowerRate;

		protected override IEnumerator HandleMagicSelector()
		{
			while (true)
			{
				// This is polled every frame until the touch completes. The citadel check runs
				// only when no single tower is under the touch point, because || short-circuits.
				bool _isSelectComplete = SelectTouchPosition(out HIT_Hit, false);
				bool _isContainTarget = SelectSingleTower(HIT_Hit, ref HIT_Towers) || SelectCitadel(HIT_Hit, ref HIT_Balloons);

				if (_isSelectComplete)
				{
					if (_isContainTarget)
					{
						// MagicActionUpdate reads element 0 of HIT_Towers or HIT_Balloons without
						// a check, so launching depends on one of them holding the target found
						// here.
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

		private void OnHammerSpawn(StateQueue.State state)
		{
			// This hands over to the lightning state once the hammer animation reaches frame 10.
			if (SP_Hammer.currentFrame >= 10)
			{
				m_stateQueue.EnterSingleState(new StateQueue.Statement(OnLighing));
			}
		}

		private void OnLighing(StateQueue.State state)
		{
			// The enter branch runs once per strike: it starts both bolt sprites, deals the main
			// damage and prepares the rune effect. The code after this block runs on every update
			// of the state.
			if (state.isEnterState)
			{
				SP_Lighting.gameObject.SetActive(true);
				SP_Lighting.GotoAndPlay(0);
				SP_Lighting.alpha = 1.0f;
				SP_Lighting.wrap = WrapMode.Once;

				SP_LightBolt.gameObject.SetActive(true);
				SP_LightBolt.GotoAndPlay(0);
				SP_LightBolt.alpha = 1.0f;
				SP_LightBolt.wrap = WrapMode.Once;

				if (m_targetActor.isLiving)
				{
					m_targetActor.HitTheActor(this, mDamage, m_targetActor.position, Vector3.down);
				}

				if (mRuneType == 0f)
				{
					// Random.value lies in [0,1], so a chance of 0.3 forks roughly three strikes
					// in ten. The fork hits for mDamage times the branch rate, e.g. 100 × 0.5 =
					// 50.
					if (Random.value <= PARAM_BranchChance)
					{
						m_spreadActor = FindNeareastActor();
						if (m_spreadActor != null && m_spreadActor.isActorLiving)
						{
							SP_Lighting0.gameObject.SetActive(true);
							SP_Lighting0.GotoAndPlay(0);
							SP_Lighting0.alpha = 1.0f;
							SP_Lighting0.wrap = WrapMode.Once;

							SP_LightBolt0.gameObject.SetActive(true);
							SP_LightBolt0.GotoAndPlay(0);
							SP_LightBolt0.alpha = 1.0f;
							SP_LightBolt0.wrap = WrapMode.Once;

							m_spreadActor.HitTheActor(this, mDamage * PARAM_BrancePowerRate, m_targetActor.position, Vector3.down);
						}
					}
				}
				else if (mRuneType == 1f)
				{
					if (m_targetActor != null && m_targetActor is Tower)
					{
						Tower _tower = m_targetActor as Tower;

						// This only collects the stuck towers. Their damage is dealt later by
						// HitStrikeStickTower, one per side per tick.
						cacheTowerInfo.DoUpperStickTower(_tower.topStick, delegate (Tower tower)
						{
							m_spreadTopTower.Add(tower);
							return false;
						});

						cacheTowerInfo.DoLowerStickTower(_tower.bottomStick, delegate (Tower tower)
						{
							m_spreadBottomTower.Add(tower);
							return false;
						});

						// HitStrikeStickTower pops from the end, so reversing makes towers take
						// hits in the order the walk visited them: collected [A,B,C] becomes
						// [C,B,A], and A is hit first.
						m_spreadTopTower.Reverse();
						m_spreadBottomTower.Reverse();
					}
				}
			}

			if (m_targetActor != null)
			{
				// Dropping a dead or pushed-out target stops the effect from following it, while
				// the main bolt line is still redrawn below.
				if (!m_targetActor.isLiving || m_targetActor.actorStatement.Contains<PushOutState>())
				{
					m_targetActor = null;
				}
			}

			GameTools.DrawLine(SP_Lighting, SP_Hammer.cachedTransform.position, SP_LightBolt.cachedTransform.position, 1.5f);
			if (m_targetActor != null)
			{
				// This keeps the whole effect positioned on a moving target while it lives.
				GameTools.Move(cacheTransform, (Vector2)m_targetActor.position);

				if (mRuneType == 0f)
				{
					GameTools.DrawLine(SP_Lighting0, SP_Hammer.cachedTransform.position, SP_LightBolt0.cachedTransform.position, 1.5f);
					if (m_spreadActor != null && m_spreadActor.isLiving)
					{
						GameTools.Move(SP_LightBolt0.cachedTransform, (Vector2)m_spreadActor.position);
					}
				}
			}
		}

		protected override IEnumerator MagicActionUpdate()
		{
			GameAudioManager.PlaySound("雷神之锤-出现");
			GameAudioManager.PlaySound("雷神之锤-攻击");

			TransformHelper.AddChild(cacheTransform, UIPanelManager.IN.FindPanel("SunShine").cachedTransform, false, false, false);
			if (mRuneType == 0f)
			{
				LightningForked _rune = spell.rune as LightningForked;
				PARAM_BranchChance = _rune.GetChanceRate();
				PARAM_BrancePowerRate = _rune.GetSpreadDamageInherit();
			}
			else if (mRuneType == 1f)
			{
				Spread _rune = spell.rune as Spread;
				PARAM_SpreadPowerRate = _rune.GetDamageInherit();
			}

			// The queue is rebuilt only when it has no states, so its two states are added once
			// and reused on later casts.
			if (m_stateQueue.stateCount == 0)
			{
				m_stateQueue = new StateQueue();
				m_stateQueue.AddState(new StateQueue.Statement(OnHammerSpawn));
				m_stateQueue.AddState(new StateQueue.Statement(OnLighing));
			}

			// A tower target takes priority; with no tower, the first balloon is used.
			if (HIT_Towers.Length > 0)
			{
				m_targetActor = HIT_Towers[0];
			}
			else
			{
				m_targetActor = HIT_Balloons[0];
			}

			SP_Hammer.gameObject.SetActive(true);
			SP_Lighting.gameObject.SetActive(false);
			SP_LightBolt.gameObject.SetActive(false);
			SP_Lighting0.gameObject.SetActive(false);
			SP_LightBolt0.gameObject.SetActive(false);

			SP_Hammer.GotoAndPlay(0);
			SP_Hammer.alpha = 1.0f;
			SP_Hammer.wrap = WrapMode.ClampForever;
			// Picks a side at random. The left case mirrors the default x offset and flips the
			// sprite, e.g. a default of (0.4, y, z) becomes (-0.4, y, z).
			bool _isLeft = Random.value > 0.5f;
			if (_isLeft)
			{
				SP_Hammer.cachedTransform.localPosition = new Vector3(-m_hammerDefaultPosition.x, m_hammerDefaultPosition.y, m_hammerDefaultPosition.z);
				SP_Hammer.isInvert = true;
			}
			else
			{
				SP_Hammer.cachedTransform.localPosition = new Vector3(m_hammerDefaultPosition.x, m_hammerDefaultPosition.y, m_hammerDefaultPosition.z);
				SP_Hammer.isInvert = false;
			}

			if (mRuneType == 1f)
			{
				// Fresh lists for each rune type 1 cast mean towers from a previous strike cannot
				// carry over.
				m_spreadTopTower = new List<Tower>();
				m_spreadBottomTower = new List<Tower>();
			}

			m_stateQueue.EnterSingleState(new StateQueue.Statement(OnHammerSpawn));

			while (true)
			{
				// After the hammer clip ends, its alpha drops by 2 per second. It therefore fades
				// from 1 to 0 in 0.5 s before being hidden and marked complete.
				if (SP_Hammer.isPlaying && SP_Hammer.time >= SP_Hammer.length)
				{
					SP_Hammer.alpha -= 2.0f * Timer.deltaTime;
					if (SP_Hammer.alpha <= 0.0f)
					{
						SP_Hammer.Stop();
						SP_Hammer.gameObject.SetActive(false);

						m_isHammerAnimationComplete = true;
					}
				}

				m_stateQueue.Update();

				if (mRuneType == 1f)
				{
					HitStrikeStickTower();
				}
				else
				{
					// Without the spread rune there is no chain to wait for, so only the hammer
					// fade gates Stop.
					m_isHitStickTowerAnimationComplete = true;
				}

				if (IsAllComplete())
				{
					Debug.Log("Stop");
					Stop();
				}

				yield return 0;
			}
		}

		private void HitStrikeStickTower()
		{
			// Runs on a 0.1 s cadence. Each tick pops the last tower from each list and hits it,
			// top towers upward and bottom towers downward. Null or dead towers are skipped but
			// still use up a tick. The timer starts at zero, so the first call hits at once.
			if (m_hitStrikeTime <= 0.0f)
			{
				m_hitStrikeTime = 0.1f;
				// For example, an mDamage of 80 with a spread rate of 0.5 gives 40 per tower.
				float _damage = mDamage * PARAM_SpreadPowerRate;

				int _count1 = m_spreadTopTower.Count;
				if (_count1 > 0)
				{
					Tower _tower = m_spreadTopTower[_count1 - 1];
					m_spreadTopTower.RemoveAt(_count1 - 1);
					if (_tower != null && _tower.isLiving)
					{
						_tower.HitTheActor(this, _damage, _tower.position, Vector3.up);
					}
				}

				int _count2 = m_spreadBottomTower.Count;
				if (_count2 > 0)
				{
					Tower _tower = m_spreadBottomTower[_count2 - 1];
					m_spreadBottomTower.RemoveAt(_count2 - 1);
					if (_tower != null && _tower.isLiving)
					{
						_tower.HitTheActor(this, _damage, _tower.position, Vector3.down);
					}
				}

				// Completion is reported only on a tick that found both lists already empty, so it
				// comes one tick (0.1 s) after the last tower is hit. Empty ticks before the
				// lightning fills the lists cannot end the spell alone, because the hammer flag
				// must also be set.
				if (_count1 == 0 && _count2 == 0)
				{
					m_isHitStickTowerAnimationComplete = true;
				}
				else
				{
					m_isHitStickTowerAnimationComplete = false;
				}
			}
			else
			{
				m_hitStrikeTime -= Timer.deltaTime;
			}
		}

		private bool IsAllComplete()
		{
			if (m_isHammerAnimationComplete && m_isHitStickTowerAnimationComplete)
			{
				return true;
			}
			return false;
		}

		public override void Play()
		{
			base.Play();

			m_isHammerAnimationComplete = false;
			m_isHitStickTowerAnimationComplete = false;

			this.SP_Hammer.gameObject.SetActive(false);
			this.SP_Lighting.gameObject.SetActive(false);
			this.SP_LightBolt.gameObject.SetActive(false);
			this.SP_Lighting0.gameObject.SetActive(false);
			this.SP_LightBolt0.gameObject.SetActive(false);
		}

		public override void Stop()
		{
			base.Stop();

			this.SP_Hammer.gameObject.SetActive(false);
			this.SP_Lighting.gameObject.SetActive(false);
			this.SP_LightBolt.gameObject.SetActive(false);
			this.SP_Lighting0.gameObject.SetActive(false);
			this.SP_LightBolt0.gameObject.SetActive(false);

			// Drops any towers the chain had not reached yet.
			m_spreadTopTower.Clear();
			m_spreadBottomTower.Clear();
		}

		private Actor FindNeareastActor()
		{
			// Ranks candidates by squared x/y distance from the sky town position, skipping the
			// struck target, and returns null when no other hitable tower or balloon exists. For
			// example, with the sky town at (0,0), a tower at (3,4) scores 25. Squaring avoids a
			// square root without changing the order.
			float _dis = float.MaxValue;
			Actor _spreadTarget = null;
			Vector3 _skyPos = BaseGame.runtimeGame.skyTown.transform.position;
			cacheTowerInfo.DoAllHitable(delegate(Tower tw)
			{
				if (tw != m_targetActor)
				{
					Vector3 _tmpPos = tw.cacheTransform.position;
					var _tmpDis = (_skyPos.x - _tmpPos.x) * (_skyPos.x - _tmpPos.x) + (_skyPos.y - _tmpPos.y) * (_skyPos.y - _tmpPos.y);
					if (_tmpDis < _dis)
					{
						_dis = _tmpDis;
						_spreadTarget = tw;
					}
				}
				return false;
			});

			cacheBalloonInfo.DoAllHitable(delegate(Balloon b)
			{
				if (b != m_targetActor)
				{
					Vector3 _tmpPos = b.cacheTransform.position;
					var _tmpDis = (_skyPos.x - _tmpPos.x) * (_skyPos.x - _tmpPos.x) + (_skyPos.y - _tmpPos.y) * (_skyPos.y - _tmpPos.y);
					if (_tmpDis < _dis)
					{
						_dis = _tmpDis;
						_spreadTarget = b;
					}
				}
				return false;
			});

			return _spreadTarget;
		}
	}
}
