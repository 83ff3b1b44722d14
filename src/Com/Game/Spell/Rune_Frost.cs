/*
 * Rune subclasses that follow the base pattern: UpdateConfig(true) looks up named parameters,
 * every call rolls values from them through RandomArr, and commentText passes the rolls to
 * CommentResolver. Most only store their values for other code to read through getters; ColdSnap
 * and FrozenPower lower cooldown, IcyVeins lowers spell cost and HeavyFrost raises damage through
 * the Change* hooks, each by a flat rolled amount. AbsoluteZero is the one whose count is read
 * directly instead of rolled.
 */
using System.Text;

namespace Com.Game.Spell
{
	using Com.Data.Database;
	using Code.Actor;

	public class AbsoluteZero : Rune
	{
		public int vortexCount;
		public float freezeDuration;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				// Passing false skips this lookup and re-rolls from the entries already held, so
				// false relies on an earlier true call.
				FindParam("漩涡数量","冻结时间");
			}
			// Read straight from the int value, so the vortex count is neither rolled nor
			// different for gold runes.
			vortexCount = mParameters[0].intValue;
			freezeDuration = RandomArr(mParameters[1].floatArrValue);

		}

		public int GetVortexCount()
		{
			return this.vortexCount;
		}

		public float GetFreezeDuration()
		{
			return this.freezeDuration;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.vortexCount, this.freezeDuration); 
			}
		}

	}

	public class BrainFreeze : Rune
	{
		public float chanceRate;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("触发几率");
			}
			chanceRate = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetChanceRate()
		{
			return this.chanceRate;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.chanceRate); 
			}
		}

	}

	public class ColdSnap : Rune
	{
		public float cooldownReduce;
		
		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("冷却时间减少");
			}
			cooldownReduce = RandomArr(mParameters[0].floatArrValue);
		}

		public override float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			// Flat subtraction with no lower bound here: cooldown 10 with a reduction of 2 gives
			// 8.
			return cooldown - cooldownReduce;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.cooldownReduce); 
			}
		}

	}

	public class DeepFreeze : Rune
	{
		public float extraDamage;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("额外伤害");
			}
			// Only stored; this rune leaves ChangeDamage at its default, so the bonus applies
			// where GetExtraDamage is read.
			extraDamage = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetExtraDamage()
		{
			return extraDamage;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.extraDamage); 
			}
		}

	}

	public class FrostBlast : Rune
	{
		public float m_hitRangeMul;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("扩大冻结范围");
			}
			m_hitRangeMul = RandomArr(mParameters[0].floatArrValue);

		}

		public float GetHitRangeMul()
		{
			return this.m_hitRangeMul;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.m_hitRangeMul); 
			}
		}

	}

	public class FrostBless : Rune
	{
		public float powerRecovery;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("回复魔法");
			}
			powerRecovery = RandomArr(mParameters[0].floatArrValue);

		}

		public float GetPowerRecovery()
		{
			return this.powerRecovery;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.powerRecovery); 
			}
		}

	}

	public class FrostPresence : Rune
	{
		public float chanceRate;
		public float duration;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("触发几率","持续时间");
			}
			// Chance and duration are separate rolls, each taken from the gold or normal range.
			chanceRate = RandomArr(mParameters[0].floatArrValue);
			duration = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetChanceRate()
		{
			return this.chanceRate;
		}

		public float GetDuration()
		{
			return this.duration;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.chanceRate, this.duration); 
			}
		}

	}

	public class FrozenPower : Rune
	{
		public float cooldownReduce;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("冷却时间");
			}
			cooldownReduce = RandomArr(mParameters[0].floatArrValue);
		}

		public override float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			// Same flat subtraction as ColdSnap, also with no lower bound.
			return cooldown - cooldownReduce;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.cooldownReduce); 
			}
		}

	}

	public class HeartOfFrost : Rune
	{
		public float speenDownMul;
		public float speedDownDuration;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("目标速度下降","持续时间");
			}
			speenDownMul = RandomArr(mParameters[0].floatArrValue);
			speedDownDuration = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetSpeenDownMul()
		{
			return this.speenDownMul;
		}

		public float GetSpeedDownDuration()
		{
			return this.speedDownDuration;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.speenDownMul, this.speedDownDuration); 
			}
		}

	}

	public class HeavyFrost : Rune
	{
		public float damageUp;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("伤害提升");
			}
			damageUp = RandomArr(mParameters[0].floatArrValue);

		}

		public override float ChangeDamage(BaseSpell spell, float damage)
		{
			// Flat addition: damage 30 with a roll of 5 gives 35.
			return damage + damageUp;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.damageUp); 
			}
		}

	}

	public class IcicleFall : Rune
	{
		public int icicleCount;
		public float icicleDamage;
		public float icicleCost;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("冰锥数量","冰锥伤害","耗魔");
			}
			// The int overload rounds this roll, giving a whole icicle count.
			icicleCount = RandomArr(mParameters[0].intArrValue);
			icicleDamage = RandomArr(mParameters[1].floatArrValue);
			icicleCost = RandomArr(mParameters[2].floatArrValue);
		}
		
		public int GetIcicleCount()
		{
			return icicleCount;
		}
		
		public float GetIcicleDamage()
		{
			return icicleDamage;
		}
		
		public float GetIcicleCost()
		{
			return icicleCost;
		}
		
		public override string commentText 
		{
			get { 
				// Placeholders are filled in the order damage, cost, count, which differs from the
				// lookup order of count, damage, cost.
				return CommentResolver.Resolve(base.commentText, this.icicleDamage, this.icicleCost, this.icicleCount); 
			}
		}


	}
	
	public class IcyVeins : Rune
	{
		public float costReduce;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("耗魔减少");
			}
			costReduce = RandomArr(mParameters[0].floatArrValue);

		}

		public override float ChangeSpellCost(BaseSpell spell, float cost)
		{
			// Flat reduction: a cost of 20 with a roll of 3 gives 17; no lower bound is applied
			// here.
			return cost - costReduce;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.costReduce); 
			}
		}

	}

	public class ManaFreeze : Rune
	{
		public float duration;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("持续时间");
			}
			duration = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetDuration()
		{
			return this.duration;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.duration); 
			}
		}

	}

	public class Pierce : Rune
	{
		public float strikeFactor;
		public int strikeCount;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam)
			{
				FindParam("穿透几率","穿透次数");
			}
			strikeFactor = RandomArr(mParameters[0].floatArrValue);
			// The count uses the int overload and is rounded; the factor stays a float.
			strikeCount = RandomArr(mParameters[1].intArrValue);
		}

		public float GetStrikeFactor()
		{
			return this.strikeFactor;
		}

		public int GetStrikeCount()
		{
			return this.strikeCount;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.strikeFactor, this.strikeCount); 
			}
		}

	}

	public class PiercingChill : Rune
	{
		public float freezeChanceRate;
		

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("冻结几率");
			}
			freezeChanceRate = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetFreezeChanceRate()
		{
			return this.freezeChanceRate;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.freezeChanceRate); 
			}
		}

	}

	public class PillarOfFrost : Rune
	{
		public float icicleLength;
		public float speedDown;


		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("冰锥长度延长","速度下降");
			}
			// Lookup order fixes mParameters[0] as the source for icicleLength and [1] for
			// speedDown.
			icicleLength = RandomArr(mParameters[0].floatArrValue);
			speedDown = RandomArr(mParameters[1].floatArrValue);
		}

		public float GetIcicleLength()
		{
			return this.icicleLength;
		}

		public float GetSpeedDown()
		{
			return this.speedDown;
		}
		
		public override string commentText 
		{
			get { 
				// Only speedDown fills the text; icicleLength is reached through GetIcicleLength.
				return CommentResolver.Resolve(base.commentText, this.speedDown); 
			}
		}

	}
}
