using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game;
using Com.Game.Effect;
using Com.Game.Spell;
using Com.Game.State;

namespace Code.Actor
{
	/// <summary>
	/// 冻结, Freeze: placed at a point, it strikes every tower and balloon in its range and freezes
	/// those it hurts for the spell's freeze time; the Frost Blast rune widens the range.
	/// </summary>
	public class MagicActor_I_DongJie : MagicActor
	{
		private float PARAM_Duration;
		private float PARAM_HitRange;

		protected override IEnumerator HandleMagicSelector()
		{
			return SelectPlacement();
		}

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			var _data = Com.Data.Database.DataLibrary.IN.source["魔法"]["冻结"];
			PARAM_Duration = _data["冻结时间"].floatValue;
			PARAM_HitRange = _data["冻结范围"].floatValue;
		}

		protected override IEnumerator MagicActionUpdate()
		{
			float _hitRange = PARAM_HitRange;
			if (mRuneType == 0f)
			{
				// The rune adds a fraction to the range, as the lightning ball's does to its radius.
				_hitRange *= 1.0f + (spell.rune as FrostBlast).GetHitRangeMul();
			}

			List<Actor> _actors = GameTools.TestActor(cacheTransform.position, new Vector3(_hitRange, _hitRange, 0.0f));
			for (int i = 0; i < _actors.Count; i++)
			{
				Actor _actor = _actors[i];
				// A protected actor is neither hurt nor frozen.
				HitResult _result = _actor.HitTheActor(this, mDamage, _actor.position, Vector3.down);
				if (_result.state == HitResultState.Damage)
				{
					BeatEffect.Spawn<IceBeatEffect>(_actor).Config(Vector3.zero, Vector3.down);
					// Config after AddState, since the state's Init sets its own time.
					_actor.actorStatement.AddState<FreezeState>(this, PARAM_Duration).Config(true, PARAM_Duration);
				}
			}

			Stop();
			yield return 0;
		}
	}
}
