/*
 * Runs a timed spell effect that pushes a damage bonus into the shared runtime game state every
 * frame until its duration ends, then Stop restores neutral values. On start it stops any other
 * hitable burning-soul or icy-touch actor. Rune type 0 adds strike rate and multiplier; rune type
 * 1 lengthens the duration.
 */
using UnityEngine;
using System.Collections;

namespace Code.Actor
{
	/// <summary>
	/// 燃烧之魂, Burning soul.
	/// </summary>
	public class MagicActor_F_BurningSoul : MagicActor 
	{

		private float   PARAM_Duration;
		private	float 	PARAM_DamageUp;	
	
		public MagicActor_F_BurningSoul ()
		{
		}

		public override void UpdateConfig ()
		{
			base.UpdateConfig ();
			// Both values must be set here before MagicActionUpdate reads them; duration scales
			// with spell level.
			PARAM_Duration = Com.Data.Database.DataLibrary.IN.FindParam("魔法.燃烧之魂.持续时间").GetFloatValue(spell.level);
			PARAM_DamageUp = spell.damage;	
		}
	
	
		protected override IEnumerator MagicActionUpdate ()
		{
			//	开始音效	
			GameAudioManager.PlaySound("燃烧之魂");
	
			//	中断对方的的技能.
			MagicActor.cacheMagicInfo.DoAllHitable(
				delegate(MagicActor m){
				// Skipping itself keeps the new cast from stopping its own effect.
				if(m!=this){
					if(m is MagicActor_F_BurningSoul ||
						m is MagicActor_I_IcyTouch)
						m.Stop();
				}
				
				return false;
			});
		
			float _time = PARAM_Duration;
			if(this.mRuneType == 0f)
			{
				MagicActor.cacheRuntimeGame.BurningSoulStrikeRate = ((Com.Game.Spell.BurningWrath)(spell.rune)).GetChanceRate();
				MagicActor.cacheRuntimeGame.BurningSoulStrikeMul = ((Com.Game.Spell.BurningWrath)(spell.rune)).GetDamageMul();
			}
			else if(this.mRuneType == 1f)
			{
				_time += ((Com.Game.Spell.Rouse)(spell.rune)).GetAddDuration();
			}
			// Example: duration 5 plus rune bonus 2 lasts 7 seconds; state is rewritten each
			// frame.
			while(true){
					_time -= Timer.deltaTime;
					if(_time>=0)
					{
						NRuntimeMessage.SendMessageOrContinue(null,NRuntimeMessage.MessageType.BurningSoul,0.5f);
						MagicActor.cacheRuntimeGame.isBurningSoul = true;
						MagicActor.cacheRuntimeGame.BurningSoulDamageUp= PARAM_DamageUp;
					}
					else
					{
						Stop();break;
					}	
			
				yield return 0;
			}
		}
	
		public override void Stop()
		{
			GameAudioManager.PlaySound("收功（燃烧之魂or冰冷之触）");
			MagicActor.cacheRuntimeGame.isBurningSoul = false;
			// Rate 0, multiplier 1 and bonus 0 act as the neutral values.
			MagicActor.cacheRuntimeGame.BurningSoulStrikeRate = 0;
			MagicActor.cacheRuntimeGame.BurningSoulStrikeMul = 1;
			MagicActor.cacheRuntimeGame.BurningSoulDamageUp = 0;
			base.Stop ();
		}
	}
}
