using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game.Spell;

namespace Code.Actor
{
	/// <summary>
	/// 闪电链, Chain lightning: dragged onto one tower or balloon, it strikes it, then jumps to the
	/// nearest enemy not struck yet, as many times as its jump count (more with the Chaining
	/// rune); the Conduction rune scales the damage of each jump.
	/// </summary>
	public class MagicActor_L_ShanDianLian : MagicActor
	{
		public const string BOLT_POOL = "Other/电链_电爆";

		/// <summary>
		/// Seconds a jump's beam takes to reach its target.
		/// </summary>
		public float jumpTime = 0.3f;

		private int PARAM_JumpCount;

		protected override IEnumerator HandleMagicSelector()
		{
			return SelectSingleTarget(true);
		}

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			PARAM_JumpCount = Com.Data.Database.DataLibrary.IN.FindParam("魔法.闪电链.跳跃次数").intValue;
		}

		protected override IEnumerator MagicActionUpdate()
		{
			GameAudioManager.PlaySound("闪电链触发");

			int _jumpCount = PARAM_JumpCount;
			float _jumpDamage = mDamage;
			if (mRuneType == 0f)
			{
				_jumpCount += (spell.rune as Chaining).GetJumpCount();
			}
			else if (mRuneType == 1f)
			{
				_jumpDamage = mDamage * (spell.rune as Conduction).GetJumpDamage();
			}

			Actor _target;
			if (HIT_Towers.Length > 0)
			{
				_target = HIT_Towers[0];
			}
			else
			{
				_target = HIT_Balloons[0];
			}
			List<Actor> _struck = new List<Actor>();
			_struck.Add(_target);
			SpawnBolt(_target, 0.0f);
			_target.HitTheActor(this, mDamage, _target.position, Vector3.down);

			for (int i = 0; i < _jumpCount; i++)
			{
				Actor _next = FindNearestActor(_target.position, _struck);
				if (_next == null)
				{
					break;
				}
				_struck.Add(_next);

				GameAudioManager.PlaySound("闪电链-弹射");
				SpawnBolt(_next, jumpTime);
				bool _isArrived = false;
				ChainLightingHelper _beam = PoolKit.ResPool("Other/电链").SpawnMono<ChainLightingHelper>();
				_beam.Move(jumpTime, delegate() { _isArrived = true; });
				Vector3 _start = _target.position;
				Vector3 _end = _next.position;
				while (!_isArrived)
				{
					// The beam follows both ends while they live.
					if (_target.isActorLiving)
					{
						_start = _target.position;
					}
					if (_next.isActorLiving)
					{
						_end = _next.position;
					}
					_beam.UpdatePosition(_start, _end);
					yield return 0;
				}

				_next.HitTheActor(this, _jumpDamage, _next.position, Vector3.down);
				_target = _next;
			}

			Stop();
			yield return 0;
		}

		/// <summary>
		/// The flash on a struck actor, shown once the beam reaches it.
		/// </summary>
		private void SpawnBolt(Actor actor, float startTime)
		{
			ChainLightningBolt _bolt = PoolKit.ResPool(BOLT_POOL).SpawnMono<ChainLightningBolt>();
			_bolt.Play(actor, actor.position, startTime, jumpTime);
		}

		/// <summary>
		/// The hitable tower or balloon nearest the point that was not struck yet.
		/// </summary>
		private Actor FindNearestActor(Vector3 pos, List<Actor> struck)
		{
			float _dis = float.MaxValue;
			Actor _nearest = null;
			System.Func<Actor, bool> _nearer = delegate(Actor actor)
			{
				float _tmpDis = (actor.position - pos).sqrMagnitude;
				if (!struck.Contains(actor) && _tmpDis < _dis)
				{
					_dis = _tmpDis;
					_nearest = actor;
				}
				return false;
			};
			cacheTowerInfo.DoAllHitable(tw => _nearer(tw));
			cacheBalloonInfo.DoAllHitable(b => _nearer(b));
			return _nearest;
		}
	}
}
