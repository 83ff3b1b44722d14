/*
 * Hits one selected floor with the spell's damage. UpdateConfig caches the Furious rune's chance
 * and multiplier, which MagicActionUpdate then rolls before the hit and the effect.
 */
using UnityEngine;
using System.Collections;
using Com.Game.Effect;
using Com.Game.Spell;

namespace Code.Actor
{
	/// <summary>
	/// 愤怒的小鸟, Angry bird: dragged onto one floor, which takes the spell's damage; the Furious
	/// rune may multiply the hit.
	/// </summary>
	public class MagicActor_T_FenNuXiaoNiao : MagicActor
	{
		/// <summary>
		/// Both stay zero unless rune type is 0, the same check that guards their use.
		/// </summary>
		private float PARAM_ChanceRate;
		private float PARAM_DamageMul;

		public override void UpdateConfig()
		{
			base.UpdateConfig();
			if (mRuneType == 0f)
			{
				Furious _rune = spell.rune as Furious; //怒不可遏
				PARAM_ChanceRate = _rune.GetChanceRate();
				PARAM_DamageMul = _rune.GetDamageMul();
			}
		}

		protected override IEnumerator HandleMagicSelector()
		{
			return SelectSingleTarget(false);
		}

		protected override IEnumerator MagicActionUpdate()
		{
			GameAudioManager.PlaySound("愤怒的小鸟");

			float _damage = mDamage;
			// With chance 0.25 and multiplier 2, about one hit in four deals 200 instead of 100.
			if (mRuneType == 0f && Random.value < PARAM_ChanceRate)
			{
				_damage *= PARAM_DamageMul;
			}

			Tower _tower = HIT_Towers[0];
			// A hit state of None means nothing landed, so no effect is shown.
			if (_tower.HitTheActor(this, _damage, _tower.position, Vector3.down).state != HitResultState.None)
			{
				BeatEffect.Spawn<ThrowBeatEffect>(_tower).Config(_tower.position);
			}

			Stop();
			yield return 0;
		}
	}
}
