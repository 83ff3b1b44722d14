using UnityEngine;
using System.Collections;
using Com.Game.State;

namespace Code.Actor
{
	/// <summary>
	/// 点燃, Ignite: dragged onto one tower or balloon, it sets it burning. The burning state reads
	/// the spell's duration, damage per second and runes itself.
	/// </summary>
	public class MagicActor_F_DianRan : MagicActor
	{
		protected override IEnumerator HandleMagicSelector()
		{
			return SelectSingleTarget(true);
		}

		protected override IEnumerator MagicActionUpdate()
		{
			// Towers take priority over balloons when both were selected.
			Actor _target;
			if (HIT_Towers.Length > 0)
			{
				_target = HIT_Towers[0];
			}
			else
			{
				_target = HIT_Balloons[0];
			}

			// The state's own Init replaces the duration with the spell's.
			_target.actorStatement.AddState<BurningState>(this, 0f);

			Stop();
			yield return 0;
		}
	}
}
