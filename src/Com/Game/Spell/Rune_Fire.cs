/*
 * Five rune subclasses that share one pattern: UpdateConfig looks up named parameters when passed
 * true, then rolls each value through RandomArr, and commentText hands the rolls to
 * CommentResolver to fill the configured text. None of them override the Change* hooks, so their
 * values take effect only where other code reads the getters or fields.
 */
namespace Com.Game.Spell
{
	using System.Text;
	using Com.Data.Database;
	using UnityEngine;
	
	public class Flamestrike : Rune
	{
		public float flameLength;

		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam  )
			{
				FindParam("长度");
			}
			// Rolled on every call, even when the lookup is skipped, so false relies on
			// mParameters from an earlier true call.
			flameLength = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetFlameLength()
		{
			return this.flameLength;
		}

		public override string commentText 
		{
			get { 
				// Shows the gain over the base flame length: a rolled 5 against a base of 3 fills
				// the text with 2.
				return CommentResolver.Resolve(base.commentText, this.flameLength - DataLibrary.IN.FindParam("魔法.火柱.基础长度").floatValue); 
			}
		}
	}

	public class Pyroblast : Rune
	{
		public float touchDamage;
		public float touchCost;
		
		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("点击伤害","点击耗魔");
			}
			// Keys are looked up in order, so mParameters[0] feeds touchDamage and [1] feeds
			// touchCost.
			touchDamage = RandomArr(mParameters[0].floatArrValue);
			touchCost = RandomArr(mParameters[1].floatArrValue);

		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.touchDamage, this.touchCost); 
			}
		}

	}
	
	public class Pyromaniac : Rune
	{
		public float cooldownReduce;
		
		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("冷却减少");
			}
			cooldownReduce = RandomArr(mParameters[0].floatArrValue);	
		}

		public float GetCoolDownReduce()
		{
			return this.cooldownReduce;
		}

		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.cooldownReduce); 
			}
		}
	}

	public class Rouse : Rune
	{
		public float addDuration;
	
		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("持续时间增加");
			}
			addDuration = RandomArr(mParameters[0].floatArrValue);	
		}

		public float GetAddDuration()
		{
			return this.addDuration;
		}

		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.addDuration); 
			}
		}
	}

	public class SearingFlames : Rune
	{
		public float damagePerSecond;
		
		public override void UpdateConfig(bool updareParam=true)
		{
			base.UpdateConfig(updareParam);
			if (updareParam )
			{
				FindParam("每秒伤害");
			}
			damagePerSecond = RandomArr(mParameters[0].floatArrValue);
		}

		public float GetDamagePS()
		{
			return this.damagePerSecond;
		}
		
		public override string commentText 
		{
			get { 
				return CommentResolver.Resolve(base.commentText, this.damagePerSecond); 
			}
		}
	}
}
