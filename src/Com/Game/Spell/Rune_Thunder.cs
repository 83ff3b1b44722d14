/*
 * Rune subclasses built on the same UpdateConfig and commentText pattern as the base rune:
 * parameters are looked up by name when passed true and rolled through RandomArr on each call.
 * FlashShock, StormPower and RollingThunder add a flat rolled amount to damage, and CallOfThunder
 * lowers cooldown once for each actor of two specific types found in the running game's magic
 * collection; the rest only hold values for other code to read.
 */
using Code.Actor;

namespace Com.Game.Spell
{
	using Com.Data.Database;

	public class CallOfThunder : Rune
	{
		public float cooldownReduce;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			// Passing false re-rolls cooldownReduce from the entries already held, so it relies on
			// an earlier true call.
			if (updareParam )
			{
				FindParam("冷却时间缩短");
			}
			cooldownReduce = RandomArr(mParameters[0].floatArrValue);
		}

		/// <summary>
		/// Outside a running game the cooldown comes back unchanged. Otherwise each actor handed to
		/// the delegate that is a MagicActor_L_XiaoXingYuYun or MagicActor_L_HugeNimbus lowers it
		/// once: two such actors with a reduction of 1.5 turn 10 into 7.
		/// </summary>
		public override float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			if (BaseGame.runtimeGame != null)
			{
				// The delegate captures cooldown, so its subtractions carry into the value
				// returned below; it returns true only for a matching actor.
				BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate(MagicActor m)
				{
					if (m is MagicActor_L_XiaoXingYuYun || m is MagicActor_L_HugeNimbus)
					{
						cooldown -= cooldownReduce;
						return true;
					}
					
					return false;
				});
			}
			return cooldown;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.cooldownReduce); 
			}
		}
	}

	public class Chaining : Rune
	{
		public int jumpCount;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("跳跃次数");
			}
			// The int overload rounds the roll, giving a whole jump count.
			jumpCount = RandomArr(mParameters[0].intArrValue);
		}

		public int GetJumpCount()
		{
			return jumpCount;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.jumpCount); 
			}
		}

	}

	public class Charging : Rune
	{
		public float duration;
		public float secondDamageReduce;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				// Key order fixes mParameters[0] as the duration source and [1] as the per-second
				// reduction source.
				FindParam("持续时间","每秒伤害降低");
			}
			duration = RandomArr(mParameters[0].floatArrValue);
			secondDamageReduce = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetDuration()
		{
			return duration;
		}

		public float GetSecondDamageReduce()
		{
			return secondDamageReduce;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.duration, this.secondDamageReduce); 
			}
		}
	}

	public class Conduction : Rune
	{
		public float jumpDamage;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("跳跃伤害继承");
			}
			jumpDamage = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetJumpDamage()
		{
			return jumpDamage;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.jumpDamage); 
			}
		}
	}

	public class FlashShock : Rune
	{
		public float damageUp;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("伤害提升");
			}
			damageUp = RandomArr(mParameters[0].floatArrValue);

		}

		public override float ChangeDamage(BaseSpell spell, float damage)
		{
			// Flat addition: damage 40 with a roll of 6 gives 46.
			return damage + damageUp;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.damageUp); 
			}
		}

	}

	public class HeatSeeker : Rune
	{
		public float hitRenge;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("撞击范围");
			}
			hitRenge = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetHitRenge()
		{
			return hitRenge;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.hitRenge); 
			}
		}

	}
	
	public class LightningForked : Rune
	{
		public float chanceRate;
		public float spreadDamageInherit;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("触发几率","分叉继承伤害");
			}
			chanceRate = RandomArr(mParameters[0].floatArrValue);
			// Chance and inherited damage are rolled independently, so a rune can be high on one
			// and low on the other.
			spreadDamageInherit = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetChanceRate()
		{
			return chanceRate;
		}

		public float GetSpreadDamageInherit()
		{
			return spreadDamageInherit;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.chanceRate, this.spreadDamageInherit); 
			}
		}

	}
	
	public class Refraction : Rune
	{
		public int jumpCount;
		public float damageReduce;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("跳跃次数","伤害损失");
			}
			// The jump count is rounded by the int overload; the damage loss stays a float.
			jumpCount = RandomArr(mParameters[0].intArrValue);
			damageReduce = RandomArr(mParameters[1].floatArrValue);
		}

		public int GetJumpCount()
		{
			return jumpCount;
		}

		public float GetDamageReduce()
		{
			return damageReduce;
		}
		
		public override string commentText 
		{
			get { 
				// Placeholders are filled jump count first, then damage loss, matching the lookup
				// order.
				return CommentResolver.Resolve(base.commentText, this.jumpCount, this.damageReduce); 
			}
		}

	}
	
	public class RollingThunder : Rune
	{
		public float secondDamageUp;
		public float totalDamageUp;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("每秒伤害提高","伤害最大值提升");
			}
			secondDamageUp = RandomArr(mParameters[0].floatArrValue);
			totalDamageUp = RandomArr(mParameters[1].floatArrValue);

		}

		public float GetSecondDamageUp()
		{
			return secondDamageUp;
		}

		public override float ChangeDamage(BaseSpell spell, float damage)
		{
			// Only the maximum-damage bonus is applied here; the per-second bonus is read through
			// GetSecondDamageUp.
			return damage + totalDamageUp;
		}
		
		public override string commentText 
		{
			get { 
				// Both bonuses fill the text even though only totalDamageUp changes damage.
				return CommentResolver.Resolve(base.commentText, this.secondDamageUp, this.totalDamageUp); 
			}
		}

	}
	
	public class Spread : Rune
	{
		public float damageInherit;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("继承伤害");
			}
			damageInherit = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetDamageInherit()
		{
			return damageInherit;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.damageInherit); 
			}
		}

	}

	public class StaticEcho : Rune
	{
		public float secondDamage;
		public float duration;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("每秒伤害","持续时间");
			}
			secondDamage = RandomArr(mParameters[0].floatArrValue);
			duration = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetSecondDamage()
		{
			return secondDamage;
		}

		public float GetDuration()
		{
			return duration;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.secondDamage, this.duration); 
			}
		}
	}

	public class StaticField : Rune
	{
		public float missRate;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("Miss几率");
			}
			missRate = RandomArr(mParameters[0].floatArrValue);

		}

		public float GetMissRate()
		{
			return missRate;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.missRate); 
			}
		}

	}

	public class StormPower : Rune
	{
		public float extraDamage;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("额外伤害");
			}
			extraDamage = RandomArr(mParameters[0].floatArrValue);

		}

		public override float ChangeDamage(BaseSpell spell, float damage)
		{
			// Same flat addition as FlashShock, using the extra-damage roll.
			return damage + extraDamage;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.extraDamage); 
			}
		}

	}

	public class UnleashedLightning : Rune
	{
		public float bombRadius;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("爆炸半径");
			}
			bombRadius = RandomArr(mParameters[0].floatArrValue);

		}

		public float GetBombRadius()
		{
			return bombRadius;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.bombRadius); 
			}
		}

	}
}
