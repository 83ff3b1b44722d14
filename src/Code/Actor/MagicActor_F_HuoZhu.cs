using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Com.Game.Effect;
using Com.Game.Spell;

namespace Code.Actor
{
	/// <summary>
	/// 火柱, Fire pillar: placed on a tower, it burns that tower and the towers stacked on it, as
	/// many as its length (the base length, or the Flamestrike rune's length).
	/// </summary>
	public class MagicActor_F_HuoZhu : MagicActor
	{
		private float PARAM_Length;

		protected override IEnumerator HandleMagicSelector()
		{
			return SelectSingleTarget(false);
		}

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			PARAM_Length = Com.Data.Database.DataLibrary.IN.FindParam("魔法.火柱.基础长度").floatValue;
		}

		protected override IEnumerator MagicActionUpdate()
		{
			GameAudioManager.PlaySound("火柱");

			float _length = PARAM_Length;
			if (mRuneType == 0f)
			{
				_length = (spell.rune as Flamestrike).GetFlameLength();
			}

			// The pillar runs up the stack from the chosen tower.
			List<Tower> _towers = new List<Tower>();
			cacheTowerInfo.DoUpperStickTower(HIT_Towers[0], delegate (Tower tower)
			{
				_towers.Add(tower);
				return _towers.Count >= _length;
			});

			// One tower burns every 0.1 seconds, from the bottom of the pillar up.
			for (int i = 0; i < _towers.Count; i++)
			{
				Tower _tower = _towers[i];
				if (_tower.isLiving)
				{
					HitResult _result = _tower.HitTheActor(this, mDamage, _tower.position, Vector3.up);
					// A tower under fire protection is not hurt and shows no fire.
					if (_result.state != HitResultState.None)
					{
						BeatEffect.Spawn<FireBeatEffect>(_tower).Config(_tower.position);
					}
				}

				float _time = 0.1f;
				while (_time > 0.0f)
				{
					_time -= Timer.deltaTime;
					yield return 0;
				}
			}

			Stop();
			yield return 0;
		}
	}
}
