/*
 * Base type for runes that are equipped on spells and carry randomly rolled parameters. CreateRune
 * picks a subclass by the rune's name, sets the name, gold flag and config index, then calls
 * InitOnCreate so the subclass can look up its parameters and roll values. CreateInfoString and
 * CreateRune(string info) save and restore a rune as one semicolon-separated string. Text, sprite
 * names and prices are read from the config entry at runeConfigIndex, and the Change* hooks let
 * subclasses adjust a spell's cost, cooldown or damage.
 */
namespace Com.Game.Spell
{
	using System;
	using System.Text;
	using UnityEngine;
	using Com.Data.Database;
	
	[Serializable]
	public class Rune : IConfigUpdate
	{
		/// <summary>
		/// 标志咒文的字符串表头
		/// </summary>
		public const string PREFIX = "咒文_";
		
		public const string GOLD_RUNE = "[GOLD]";
		public const string RUNE_EQUIP = "[EQUIP]";
		public const string GOLD_RUNE_EQUIP = "[EQUIP-GOLD]";

		/// <summary>
		/// Index into GameManager.IN.runeConfig, looked up by name in CreateRuneByName; it is -1
		/// when no entry has the rune's name, and config reads through it on every access.
		/// </summary>
		public int runeConfigIndex;

		public string name = string.Empty;

		public bool isGold;

		protected BaseSpell m_equipSpell;
		
		protected int mUpdateCount = -1;

		/// <summary>
		/// Parameter entries filled by FindParam in the order the names were given; InitOnCreate
		/// checks it for null to decide whether a subclass must look them up before rolling.
		/// </summary>
		protected DLParam[] mParameters;

		public Rune()
		{
		}

		/// <summary>
		/// 根据信息生成指定类型的rune
		/// </summary>
		/// <param name="info">Info.</param>
		public static Rune CreateRune(string info)
		{
			// Fields follow CreateInfoString: config index, gold flag as 1 or 0, equipped spell
			// index (empty when unequipped), then the parameter string. Example: "3;0;;..." is a
			// normal rune from config entry 3 that is not equipped.
			string[] paramStrings = info.Split(';');
			// The index only supplies a name; runeConfigIndex is then looked up again by that
			// name, and any flag other than "1" means not gold.
			Rune rune = CreateRune(GameManager.IN.runeConfig[int.Parse(paramStrings[0])].name, paramStrings[1] == "1");
			
			float spellConfigIndex;
			
			string temp = paramStrings[2];
			
			// An empty third field fails TryParse, so the rune stays unattached.
			if (float.TryParse(temp, out spellConfigIndex))
			{
				BaseSpell spell = GameManager.IN.player.spellPackage.spells.Find(sp => sp.magicConfigIndex == spellConfigIndex);
				spell.EquipRune(rune);
			}
			
			// Saved parameter text is applied last, after InitOnCreate has already rolled values.
			SpellTools.ParseRuneParamString(rune, paramStrings[3]);	
			return rune;
		}
		
		
		/// <summary>
		/// 根据类型生成符文
		/// </summary>
		/// <returns>符文.</returns>
		/// <param name="name">Name.</param>
		public static Rune CreateRune(string name, bool isGold)
		{
			// name is set inside CreateRuneByName before InitOnCreate runs, which FindParam needs
			// because it builds its keys from name.
			Rune rune = CreateRuneByName(name, isGold);
			rune.InitOnCreate();
			return rune;
		}

		public string CreateInfoString()
		{
			// Gives e.g. "3;1;12;<params>;" for a gold rune from config entry 3 equipped on spell
			// 12; the trailing semicolon leaves an empty last field that CreateRune(string) never
			// reads.
			return string.Format("{0};{1};{2};{3};",runeConfigIndex, isGold == true ? 1 : 0,
			                                equipSpellIndex, SpellTools.ParseRuneParamString(this));
		}
		
		/// <summary>
		/// 根据字符串生成指定符文
		/// </summary>
		/// <returns>符文.</returns>
		/// <param name="name">Name.</param>
		static Rune CreateRuneByName(string name, bool isGold)
		{
			Rune rune = null;
			switch (name)
			{
				// Cases that reset isGold make those runes never gold whatever the caller passes;
				// the others keep the argument, and unknown names fall back to a plain Rune whose
				// UpdateConfig does nothing.
				case "永无休止":
					rune = new HammerInAnEndlessStream();
					isGold = false;
					break;
				
				case "陨石爆炸":
					rune = new MeteorExplosion();
					isGold = false;
					break;
				
				case "怒不可遏":
					rune = new Furious();
					isGold = false;
					break;
				
				case "冲击波":
					rune = new BlastWave();
					isGold = false;
					break;
				
				case "再来一锤":
					rune = new OneMoreChance();
					isGold = false;
					break;
				
				case "十字回旋镖":
					rune = new CrossBoomerang();
					isGold = false;
					break;
				
				case "强拆":
					rune = new Demolition();
					isGold = false;
					break;

				case "降级":
					rune = new Downgrade();
					break;
				
				case "燃烧余烬":
					rune = new BurningEmbers();
					break;
				
				case "火焰长矛":
					rune = new FireLance();
					break;
				
				case "灼烧":
					rune = new Cauterize();
					break;
				
				case "炎爆术":
					rune = new Pyroblast();
					break;
				
				case "灼热烈焰":
					rune = new SearingFlames();
					break;
				
				case "烈焰打击":
					rune = new Flamestrike();
					break;
				
				case "火焰之息":
					rune = new BreathOfFire();
					break;
				
				case "火焰冲击":
					rune = new FireBlast();
					break;
				
				case "纵火狂人":
					rune = new Pyromaniac();
					break;
				
				case "燃烧之怒":
					rune = new BurningWrath();
					break;
				
				case "振奋":
					rune = new Rouse();
					break;
				
				case "雷霆释放":
					rune = new UnleashedLightning();
					break;
				
				case "热能追踪":
					rune = new HeatSeeker();
					break;
				
				case "折射":
					rune = new Refraction();
					break;
				
				case "闪光冲击":
					rune = new FlashShock();
					break;
				
				case "连锁":
					rune = new Chaining();
					break;
				
				case "传导":
					rune = new Conduction();
					break;
				
				case "滚雷":
					rune = new RollingThunder();
					break;
				
				case "充能":
					rune = new Charging();
					break;
				
				case "闪电分叉":
					rune = new LightningForked();
					break;
				
				case "蔓延":
					rune = new Spread();
					break;
				
				case "静电力场":
					rune = new StaticField();
					break;
				
				case "风暴之力":
					rune = new StormPower();
					break;
				
				case "雷霆召唤":
					rune = new CallOfThunder();
					break;
				
				case "静电回音":
					rune = new StaticEcho();
					break;
				
				case "冰霜冲击":
					rune = new FrostBlast();
					break;
				
				case "深度冻结":
					rune = new DeepFreeze();
					break;
				
				case "绝对零度":
					rune = new AbsoluteZero();
					break;
				
				case "刺骨寒意":
					rune = new PiercingChill();
					break;
				
				case "穿透":
					rune = new Pierce();
					break;
				
				case "霜之祝福":
					rune = new FrostBless();
					break;
				
				case "寒霜":
					rune = new HeavyFrost();
					break;
				
				case "冰霜之力":
					rune = new FrozenPower();
					break;
				
				case "冰锥下落":
					rune = new IcicleFall();
					break;
				
				case "冰柱":
					rune = new PillarOfFrost();
					break;
				
				case "冰冷血脉":
					rune = new IcyVeins();
					break;
				
				case "霜冻之心":
					rune = new HeartOfFrost();
					break;
				
				case "快速冷却":
					rune = new ColdSnap();
					break;
				
				case "法力冻结":
					rune = new ManaFreeze();
					break;
				
				case "冰霜灵气":
					rune = new FrostPresence();
					break;
				
				case "冰冷智慧":
					rune = new BrainFreeze();
					break;

				case "风之恩赐":
					rune = new GraceOfAir();
					isGold = false;
					break;
				
				case "牺牲":
					rune = new Sacrifice();
					isGold = false;
					break;
				
				case "气候主宰":
					rune = new WeatherMastery();
					isGold = false;
					break;
				
				case "心灵惊骇":
					rune = new PsychicHorror();
					isGold = false;
					break;
				
				case "神秘领域":
					rune = new ArcaneField();
					isGold = false;
					break;
				
				case "祈愿":
					rune = new Invocation();
					isGold = false;
					break;
				
				case "气流":
					rune = new Airflow();
					isGold = false;
					break;
				
				default:
					rune = new Rune();
					break;
			}
			rune.name = name;
			rune.isGold = isGold;
			rune.runeConfigIndex = GameManager.IN.runeConfig.FindIndex(o => o.name == name);
			return rune;
		}
		
		public RuneConfig config
		{
			get {
				return GameManager.IN.runeConfig[runeConfigIndex];
			}
		}

		public string equipSpellIndex
		{
			get {
				if (m_equipSpell != null)
				{
					return m_equipSpell.magicConfigIndex + string.Empty;
				}
				return string.Empty;
			}
		}

		public BaseSpell equipSpell
		{
			get {
				return m_equipSpell;
			}
			set {
				m_equipSpell = value;
			}
		}

		public string nameText
		{
			get {
				return name;
			}
		}

		public string typeText
		{
			get {
				return config.type;
			}
		}

		public virtual string commentText
		{
			get {
				// A gold rune without gold-specific text falls back to the normal comment.
				if (isGold && !string.IsNullOrEmpty(config.localizationGoldComment))
				{
					return config.localizationGoldComment;
				}
				return config.localizationComment;
			}
		}

		public string goldText 
		{
			get {
				// Keyed on the config entry's isGold flag, not on this rune's isGold field.
				return config.isGold ? "金符文" : string.Empty;
			}
		}

		public string spriteName
		{
			get {
				// Same prefix as PREFIX; e.g. a gold 灼烧 gives "咒文_灼烧[GOLD]".
				return string.Format("咒文_{0}{1}", name, isGold ? GOLD_RUNE : string.Empty);
			}
		}

		public string equipSpriteName
		{
			get {
				return string.Format("镶嵌咒文_{0}{1}", name, isGold ? "-金" : string.Empty);
			}
		}

		public string type
		{
			get {
				return config.type;
			}
		}

		/// <summary>
		/// 金符文价格会更贵
		/// </summary>
		/// <value>The price.</value>
		public int price
		{
			get {
				if (isGold)
				{
					// Badge 10 gives 75 for a gold rune; a normal rune costs the badge value
					// itself.
					return Mathf.RoundToInt(config.badge * 7.5f);
				}
				return config.badge;
			}
		}
		
		public int sellPrice
		{
			get {
				// One percent of badge, rounded, at least 1 and the same for gold: badge 380 gives
				// 4, while badge 40 rounds to 0 and is raised to 1.
				return Mathf.Max(1, Mathf.RoundToInt(config.badge * 0.01f)); 
			}
		}
		
		/// <summary>
		/// 符文消失，仅仅是从背包里移除，可用在合成的过程中
		/// </summary>
		public void DestoryFromPackage()
		{
			GameManager.IN.player.spellPackage.RemoveRune(this);
			Dispose();
		}
		
		public virtual void Dispose()
		{
			m_equipSpell = null;
		}

		public override string ToString()
		{
			if (isGold)
			{
				return "金符文'" + name + "'";
			}
			return "符文'" + name + "'";
		}

		protected virtual void InitOnCreate()
		{
			// On first creation mParameters is null, so true tells the subclass to look up its
			// parameters before rolling; the base overload does nothing.
			UpdateConfig(mParameters==null);
		}

		#region 扩展接口

		public virtual void UpdateConfig()
		{
			
		}

		/// <summary>
		/// Subclasses override this: true looks up parameters by name and rolls, false re-rolls
		/// with the entries already in mParameters.
		/// </summary>
		public virtual void UpdateConfig(bool updareParam)
		{
			
		}

		/// <summary>
		/// 属性改变：耗魔改变
		/// </summary>
		/// <param name="spell"></param>
		/// <param name="cost"></param>
		public virtual float ChangeSpellCost(BaseSpell spell, float cost)
		{
			// Each Change* hook returns its input unchanged; subclasses override to add or
			// subtract their rolled amount.
			return cost;
		}

		/// <summary>
		/// 属性改变：CD改变
		/// </summary>
		/// <param name="spell"></param>
		/// <param name="cooldown"></param>
		public virtual float ChangeCooldown(BaseSpell spell, float cooldown)
		{
			return cooldown;
		}

		/// <summary>
		/// 属性改变：伤害改变
		/// </summary>
		/// <param name="spell"></param>
		/// <param name="damage"></param>
		public virtual float ChangeDamage(BaseSpell spell, float damage)
		{
			return damage;
		}

		protected void FindParam(params string[] paramName)
		{
			// Replaces the whole array, so index i matches the i-th name; keys read as
			// 咒文.<name>.<param>.
			mParameters = new DLParam[paramName.Length];
			for(int i = 0; i < paramName.Length; i++)
			{
				mParameters[i] = DataLibrary.IN.FindParam("咒文." + name + "." + paramName[i]);
			}
		}

		/// <summary>
		/// 根据随机的金/普通来获取随机值
		/// </summary>
		/// <returns>The arr.</returns>
		/// <param name="arr">Arr.</param>
		protected float RandomArr(float[] arr)
		{
			// Normal runes roll between the first two entries and gold runes between the last two:
			// {2,4,6,8} gives 2 to 4 for normal and 6 to 8 for gold, while a two-entry array gives
			// both the same range.
			if(!isGold)
			{
				return StoreKeeper.RandomParam(arr[0],arr[1]);
			}
			else
			{
				return StoreKeeper.RandomParam(arr[arr.Length-2], arr[arr.Length -1]);
			}
		}

		/// <summary>
		/// 根据随机的金/普通来获取随机值
		/// </summary>
		/// <returns>The arr.</returns>
		/// <param name="arr">Arr.</param>
		protected int RandomArr(int[] arr)
		{
			if(!isGold)
			{
				// Same bound choice as the float version, with the roll rounded to the nearest
				// int.
				return Mathf.RoundToInt(StoreKeeper.RandomParam(arr[0],arr[1]));
			}
			else
			{
				return Mathf.RoundToInt(StoreKeeper.RandomParam(arr[arr.Length-2], arr[arr.Length -1]));
			}
		}
		#endregion
	}
}
