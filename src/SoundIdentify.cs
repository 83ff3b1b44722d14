using UnityEngine;








/// <summary>

/// 音效队列的识别

/// </summary>

public class SoundIdentify : MonoBehaviour
{

    #region 主菜单音效

    /// <summary>

    /// 主菜单——主菜单按钮

    /// </summary>

    public const string MainMenu_MainMenuButton = "主菜单按钮";

    /// <summary>

    /// 主菜单——开始游戏

    /// </summary>

    public const string MainMenu_StartGame = "开始游戏";

    /// <summary>

    /// 主菜单——换页

    /// </summary>

    public const string MainMenu_PageChange = "换页";

    /// <summary>

    /// 主菜单——[系别]切换

    /// </summary>

    public const string MainMenu_MagicTypeChange = "系别切换";

    /// <summary>

    /// 主菜单——镶嵌咒文

    /// </summary>

    public const string MainMenu_EquipRune = "镶嵌咒文";

    /// <summary>

    /// 主菜单——卸下咒文

    /// </summary>

    public const string MainMenu_UnEquipRune = "卸下咒文";

    #endregion



    #region 公共类音效

    /// <summary>

    /// 公共类——天气转换

    /// </summary>

    public const string Common_WeatherChange = "天气转换";

    /// <summary>

    /// 公共类——金钱变更（加或减）

    /// </summary>

    public const string Common_MoneyChange = "金钱变更（加或减）";

    /// <summary>

    /// 公共类——窗口出现（消失）

    /// </summary>

    public const string Common_MenuFadeInOut = "窗口出现（消失）";

    /// <summary>

    /// 公共类——战斗号角

    /// </summary>

    public const string Common_BattleHorn = "战斗号角";

    /// <summary>

    /// 公共类——楼层信息展开

    /// </summary>

    public const string Common_ActorInfoExpand = "楼层信息展开";

    /// <summary>

    /// 公共类——确定按钮

    /// </summary>

    public const string Common_OKButton = "确定按钮";

    /// <summary>

    /// 公共类——拾起（拖动时）

    /// </summary>

    public const string Common_PickOrDrag = "拾起（拖动时）";

    /// <summary>

    /// 公共类——弹出信息框

    /// </summary>

    public const string Common_CommentMenuFadeIn = "弹出信息框";

    /// <summary>

    /// 公共类——弹出询问框

    /// </summary>

    public const string Common_InquireMenuFadeIn = "弹出询问框";

    /// <summary>

    /// 公共类——否按钮

    /// </summary>

    public const string Common_CancleButton = "否按钮";

    /// <summary>

    /// 公共类——加魔法

    /// </summary>

    public const string Common_MagicUp = "加魔法";

    /// <summary>

    /// 公共类——NPC大铁锤

    /// </summary>

    public const string Common_NPC_Hammer = "大铁锤";

    /// <summary>

    /// 公共类——NPC士兵

    /// </summary>

    public const string Common_NPC_Soldier = "士兵";

    /// <summary>

    /// 公共类——NPC雷德曼特尔

    /// </summary>

    public const string Common_NPC_Doctor = "雷德曼特尔";

    /// <summary>

    /// 公共类——NPC守护者

    /// </summary>

    public const string Common_NPC_Keepper = "守护者";

    #endregion



    #region 敌方音效

    /// <summary>

    /// 敌方队列_队伍类_通道上升-快速-循环

    /// </summary>

    public const string Enemy_Common_TowerClimbSpeed = "通天塔上升-快速-循环";

    /// <summary>

    /// 敌方队列_队伍类_通道上升-慢速-循环

    /// </summary>

    public const string Enemy_Common_TowerClimbSlow = "通天塔上升-慢速-循环";

    /// <summary>

    /// 敌方队列_队伍类_通道上升-正常-循环

    /// </summary>

    public const string Enemy_Common_TowerClimbNormal = "通天塔上升-正常-循环";

    /// <summary>

    /// 敌方队列_队伍类_层数死亡（爆炸）-1

    /// </summary>

    public const string Enemy_Common_TowerBomb_1 = "楼层死亡1";

    /// <summary>

    /// 敌方队列_队伍类_层数死亡（爆炸）-2

    /// </summary>

    public const string Enemy_Common_TowerBomb_2 = "楼层死亡2";

    /// <summary>

    /// 敌方队列_队伍类_层数死亡（爆炸）-3

    /// </summary>

    public const string Enemy_Common_TowerBomb_3 = "楼层死亡3";

    /// <summary>

    /// 敌方队列_队伍类_层数死亡（爆炸）-4

    /// </summary>

    public const string Enemy_Common_TowerBomb_4 = "楼层死亡4";

    /// <summary>

    /// 敌方队列_队伍类_人飞出声-1

    /// </summary>

    public const string Enemy_Common_TowerBombPeople_1 = "人飞出声1";

    /// <summary>

    /// 敌方队列_队伍类_人飞出声-2

    /// </summary>

    public const string Enemy_Common_TowerBombPeople_2 = "人飞出声2";

    /// <summary>

    /// 敌方队列_队伍类_人飞出声-3

    /// </summary>

    public const string Enemy_Common_TowerBombPeople_3 = "人飞出声3";

    /// <summary>

    /// 敌方队列_队伍类_人飞出声-4

    /// </summary>

    public const string Enemy_Common_TowerBombPeople_4 = "人飞出声4";

    /// <summary>

    /// 敌方队列_队伍类_楼层砸下来时的声音

    /// </summary>

    public const string Enemy_Common_TowerFallDown = "楼层砸下来时的声音";

    /// <summary>

    /// 敌方队列_队伍类_灾厄汽球——导弹爆炸|中招时立刻播放：命中声+导弹爆炸声

    /// </summary>

    public const string Enemy_Common_RocketBomb = "导弹爆炸";

    /// <summary>

    /// 敌方队列_队伍类_灾厄楼层——开枪声|发射时播放

    /// </summary>

    public const string Enemy_Common_Fire = "开枪声";

    /// <summary>

    /// 敌方队列_队伍类_自动移动楼层（云梯）伸出（包括要塞）

    /// </summary>

    public const string Enemy_Common_LadderExpand = "云梯伸出（包括要塞）";

    /// <summary>

    /// 敌方队列_队伍类_进入隐形

    /// </summary>

    public const string Enemy_Common_Hide = "隐形音效";

    /// <summary>

    /// 敌方队列_队伍类_发射光球

    /// </summary>

    public const string Enemy_Common_LightBolt = "发射光球";

    /// <summary>

    /// 敌方队列_队伍类_气球类死亡

    /// </summary>

    public const string Enemy_Common_BalloonBomb = "气球死亡";

    /// <summary>

    /// 机械魔枪_队伍类_导弹发射

    /// </summary>

    public const string Enemy_Common_RocketFire = "导弹发射";

    /// <summary>

    /// 机械魔枪_队伍类_导弹飞行音效（循环）

    /// </summary>

    public const string Enemy_Common_RocketFly = "导弹飞行-循环";

    /// <summary>

    /// 魔镜_队伍类_飞碟吸魔法，循环(要塞魔力轮盘类似音效)

    /// </summary>

    public const string Enemy_Common_UFO_Absorb = "飞碟吸魔法";

    /// <summary>

    /// 魔镜_队伍类_飞碟(UFO死亡)

    /// </summary>

    public const string Enemy_Common_UFO = "飞碟";

    /// <summary>

    /// 敌方队列_火箭层_喷射-火箭层（球）（循环）

    /// </summary>

    public const string Enemy_Common_HuoJian = "喷射-火箭层（球）-循环";

    /// <summary>

    /// 敌方队列_魔力层_魔力层吸魔法声

    /// </summary>

    public const string Enemy_MoliFloor = "魔力层吸魔法声";

    /// <summary>

    /// 敌方队列_喷水层_喷水层-循环

    /// </summary>

    public const string Enemy_PenShuiFloor = "喷水层-循环";

    /// <summary>

    /// 敌方队列_封印层级

    /// </summary>

    public const string Enemy_FengYinFloor = "封印层";

    /// <summary>

    /// 敌方队列_鼓风层_鼓风层-循环

    /// </summary>

    public const string Enemy_GuFengFloor = "鼓风层-循环";

    /// <summary>

    /// 敌方队列_磁石层

    /// </summary>

    public const string Enemy_CiShiFloor = "磁石层";

    /// <summary>

    /// 敌方队列_烟雾层_烟雾层-循环

    /// </summary>

    public const string Enemy_YanWuFloor = "烟雾层-循环";

    /// <summary>

    /// 敌方队列_诅咒层_诅咒层--循环

    /// </summary>

    public const string Enemy_ZuZhouFloor = "诅咒层--循环";

    /// <summary>

    /// 敌方队列_工程层

    /// </summary>

    public const string Enemy_GongChengFloor = "工程层";

    /// <summary>

    /// 敌方队列_飞空层_飞空层-扇翅膀

    /// </summary>

    public const string Enemy_FeiKongFloor = "飞空层-扇翅膀";

    /// <summary>

    /// 敌方队列_驯鸟层_驯鸟层-发射

    /// </summary>

    public const string Enemy_XunNiaoFloor = "驯鸟层-发射";

    /// <summary>

    /// 敌方队列_分裂层_分裂层分裂

    /// </summary>

    public const string Enemy_FenLieFloor = "分裂层分裂";

    /// <summary>

    ///  敌方队列_浮空层_浮空层-循环

    /// </summary>

    public const string Enemy_FuKongFloor = "浮空层-循环";

    /// <summary>

    /// 敌方队列_祭坛层_祭坛层-循环

    /// </summary>

    public const string Enemy_JiTanFloor = "祭坛层-循环";

    /// <summary>

    /// 敌方队列_平衡层_平衡层射激光

    /// </summary>

    public const string Enemy_PingHengFloor = "平衡层射激光";

    /// <summary>

    /// 敌方队列_飞空层倒计时_飞空层倒计时，读秒

    /// </summary>

    public const string Enemy_FeiKongFloor_Count = "飞空层倒计时-循环";

    /// <summary>

    /// 敌方队列_信号层_信号层

    /// </summary>

    public const string Enemy_XinHaoFloor = "信号层-循环";

    /// <summary>

    /// 敌方队列_护卫球_护卫球施放护盾

    /// </summary>

    public const string Enemy_HuWeiBalloon_Shield = "护卫球施放护盾";

    /// <summary>

    /// 敌方队列_召唤球_召唤球召唤

    /// </summary>

    public const string Enemy_ZhaoHuanBalloon = "召唤球召唤";

    /// <summary>

    /// 敌方队列_温暖层（球）

    /// </summary>

    public const string Enemy_WenNuanBalloon = "温暖层（球）";

    /// <summary>

    /// 敌方队列_飞艇死亡

    /// </summary>

    public const string Enemy_FeiTingBalloon_Bomb = "飞艇死亡";

    /// <summary>

    /// 敌方队列_空中堡垒死亡（死机器人）

    /// </summary>

    public const string Enemy_Citadel_Bomb = "空中堡垒-死亡";

    /// <summary>

    /// 敌方队列_空中堡垒变形

    /// </summary>

    public const string Enemy_Citadel_Transform = "空中堡垒变形";

    /// <summary>

    /// 敌方队列_要塞死亡

    /// </summary>

    public const string Enemy_Fortress_bomb = "要塞楼层死亡";

    /// <summary>

    /// 敌方队列_要塞变形

    /// </summary>

    public const string Enemy_Fortress_Transform = "要塞变形";

    #endregion



    #region 我方音效 

    /// <summary>

    /// 我方队列_公共__魔法被清除时

    /// </summary>

    public const string Magic_Common_MagicKill = "魔法被清除时";

    /// <summary>

    /// 我方队列_公共_会心一击

    /// </summary>

    public const string Magic_Common_StrikeAttack = "会心一击";

    /// <summary>

    /// 我方队列_公共_战斗号角

    /// </summary>

    public const string Magic_Common_BattleHorn = "战斗号角";

    /// <summary>

    /// 我方队列_公共_禁止放置

    /// </summary>

    public const string Magic_Common_NonPlace = "禁止放置";

    /// <summary>

    /// 我方队列_公共_miss

    /// </summary>

    public const string Magic_Common_Miss = "miss";

    /// <summary>

    /// 我方队列_公共___魔法结束-收功（燃烧之魂or冰冷之触）

    /// </summary>

    public const string Magic_Common_MagicFadeOut = "收功（燃烧之魂or冰冷之触）";

    /// <summary>

    /// 我方队列_天气转换

    /// </summary>

    public const string Magic_Common_WeatherChange = "天气转换";

    #endregion

    #region 投射系

    /// <summary>

    /// 我方队列_投掷—愤怒的小鸟

    /// </summary>

    public const string Magic_Throw_FenNuXiaoNiao = "愤怒的小鸟";

    /// <summary>

    /// 我方队列_投射系（回旋镖飞的声音）循环

    /// </summary>

    public const string Magic_Throw_HuiXuanBiao = "回旋镖飞行-循环";

    /// <summary>

    /// 我方队列_投射系（回旋镖打击特效的声音）

    /// </summary>

    public const string Magic_Throw_HuiXuanBiao_Strike = "回旋镖打击";

    /// <summary>

    /// 我方队列_投射系抛锚

    /// </summary>

    public const string Magic_Throw_PaoMao = "抛锚-施放";

    /// <summary>

    /// 我方队列_投射系（挥舞破碎球挥舞声）

    /// </summary>

    public const string Magic_Throw_PoShuiQiu = "破碎球-挥舞";

    /// <summary>

    /// 我方队列_投射系（一锤必杀）失败

    /// </summary>

    public const string Magic_Throw_YiChuiBiSha_Fail = "一锤必杀-失败";

    /// <summary>

    /// 我方队列_投射系（打击）

    /// </summary>

    public const string Magic_Throw_ThrowStrike = "投射系打击";

    /// <summary>

    /// 我方队列_投射系（陨石）飞

    /// </summary>

    public const string Magic_Throw_YunShi = "陨石飞";

    /// <summary>

    /// 我方队列_投射系（陨石）爆炸

    /// </summary>

    public const string Magic_Throw_YunShiBomb = "陨石爆炸";

    #endregion

    #region 火系音效

    /// <summary>

    /// 我方队列_火系 火焰长矛

    /// </summary>

    public const string Magic_Fire_HuoYanChaoMao = "火焰长矛";

    /// <summary>

    /// 我方队列_火系 火柱

    /// </summary>

    public const string Magic_Fire_HuoZhu = "火柱";

    /// <summary>

    /// 我方队列_火系（打击）

    /// </summary>

    public const string Magic_Fire_FireStrike = "火系打击";

    /// <summary>

    /// 我方队列_火系 高温射线

    /// </summary>

    public const string Magic_Fire_GaoWen = "高温射线";

    /// <summary>

    /// 我方队列_火系 炎爆术

    /// </summary>

    public const string Magic_Fire_YanBaoShu = "炎爆术";

    /// <summary>

    /// 我方队列_火系 点燃

    /// </summary>

    public const string Magic_Fire_DianRan = "点燃-循环";

    /// <summary>

    /// 我方队列_火系 火球

    /// </summary>

    public const string Magic_Fire_HuoQiu = "火球";

    /// <summary>

    /// 我方队列_火系 燃烧之魂

    /// </summary>

    public const string Magic_Fire_RanShaoZhiHun = "燃烧之魂";

    /// <summary>

    /// 我方队列_火系 火箭

    /// </summary>

    public const string Magic_Fire_HuoJian = "火箭";

    #endregion

    #region 雷系音效

    /// <summary>

    /// 我方队列_雷系（大小雨云伸出时播放射电效果）

    /// </summary>

    public const string Magic_Lightnint_Lightnting = "大小雨云射电";

    /// <summary>

    /// 我方队列_雷系（雷伸出后‘啪’的一声）

    /// </summary>

    public const string Magic_Lightnint_LuoLei = "落雷";

    /// <summary>

    /// 我方队列_雷系 球型雷

    /// </summary>

    public const string Magic_Lightnint_QiuXingLei = "球形雷-循环";

    /// <summary>

    /// 我方队列_雷系 电网护盾，开启

    /// </summary>

    public const string Magic_Lightnint_DianWangHuDian_FadeIn = "电网护盾-启动";

    /// <summary>

    /// 我方队列_雷系 小雨云，球形雷出场

    /// </summary>

    public const string Magic_Lightnint_QiuXingLei_FadeIn = "小雨云球形雷出场";

    /// <summary>

    /// 我方队列_雷系 球形雷爆炸

    /// </summary>

    public const string Magic_Lightnint_QiuXingLei_Bomb = "球形雷爆炸";

    /// <summary>

    /// 我方队列_雷系 闪电链弹射

    /// </summary>

    public const string Magic_Lightnint_ShanDianLian_Spread = "闪电链-弹射";

    /// <summary>

    /// 我方队列_雷系 电网护盾，循环

    /// </summary>

    public const string Magic_Lightnint_DianWanHuDun = "电网护盾-循环";

    /// <summary>

    /// 我方队列_雷系 大型雨云-出现

    /// </summary>

    public const string Magic_Lightnint_DaXingYuYun_FadeIn = "大型雨云-出现";

    /// <summary>

    /// 我方队列_雷系 闪电链，出现

    /// </summary>

    public const string Magic_Lightnint_ShanDianLian_FadeIn = "闪电链触发";

    /// <summary>

    /// 我方队列_雷系 雷电打击特效

    /// </summary>

    public const string Magic_Lightnint_LightningStrike = "雷电打击特效";

    /// <summary>

    /// 我方队列_雷系 雷神之锤，出现

    /// </summary>

    public const string Magic_Lightnint_LeiShenZhiChui_FadeIn = "雷神之锤-出现";

    /// <summary>

    /// 我方队列_雷系 雷神之锤，攻击

    /// </summary>

    public const string Magic_Lightnint_LeiShenZhiChui = "雷神之锤-攻击";

    #endregion

    #region 冰系

    /// <summary>

    /// 我系队列_冰系 冰锥

    /// </summary>

    public const string Magic_Ice_BingZhui = "冰锥伸出和消失";

    /// <summary>

    /// 我系队列_冰系 冰棱体

    /// </summary>

    public const string Magic_Ice_BingLingTi = "冰棱体-放置";

    /// <summary>

    /// 我方队列_冰系（打击）

    /// </summary>

    public const string Magic_Ice_IceStrike = "冰系打击";

    /// <summary>

    /// 我系队列_冰系 绝对零度

    /// </summary>

    public const string Magic_Ice_Zero = "绝对零度";

    /// <summary>

    /// 我系队列_冰系 冰雹

    /// </summary>

    public const string Magic_Ice_BingBao = "冰雹";

    /// <summary>

    /// 我系队列_冰系 急冻

    /// </summary>

    public const string Magic_Ice_JiDong = "急冻";

    /// <summary>

    /// 我系队列_冰系 冻结

    /// </summary>

    public const string Magic_Ice_DongJie = "冻结";

    /// <summary>

    /// 我系队列_冰系 冰棱体  发射

    /// </summary>

    public const string Magic_Ice_BingLingTi_Fire = "冰棱体发射";

    /// <summary>

    /// 我系队列_冰系 霜冻新星

    /// </summary>

    public const string Magic_Ice_ShangDongXinXing = "霜冻新星";

    /// <summary>

    /// 我系队列_冰系 冰冷之触

    /// </summary>

    public const string Magic_Ice_BingLengZhiCu = "冰冷之触-开始";

    /// <summary>

    /// 我系队列_冰系 冰霜漩涡

    /// </summary>

    public const string Magic_Ice_BingShangXuanWo = "冰霜漩涡-循环";

    #endregion

    #region 风系

    /// <summary>

    /// 我系队列_风系 吹

    /// </summary>

    public const string Magic_Wind_Chui = "吹";

    /// <summary>

    /// 我系队列_风系 黑洞开启

    /// </summary>

    public const string Magic_Wind_BlackHole_FadeIn = "黑洞开启";

    /// <summary>

    /// 我系队列_风系 鬼哭

    /// </summary>

    public const string Magic_Wind_Ghost = "鬼哭";

    /// <summary>

    /// 我系队列_风系 黑洞结束

    /// </summary>

    public const string Magic_Wind_BlackHole_FadeOut = "黑洞结束";

    /// <summary>

    /// 我系队列_风系 风之护盾

    /// </summary>

    public const string Magic_Wind_WindShield = "风之护盾-放置";

    /// <summary>

    /// 我系队列_风系 黑洞

    /// </summary>

    public const string Magic_Wind_BlackHole = "黑洞循环";

    /// <summary>

    /// 我系队列_风系 黑洞；过程音效

    /// </summary>

    public const string Magic_Wind_BlackHolePlaying = "黑洞过程";

    /// <summary>

    /// 我系队列_风系 浮空结晶消失

    /// </summary>

    public const string Magic_Wind_Crystal_Bomb = "浮空结晶死亡";

    /// <summary>

    /// 我系队列_风系 挪移

    /// </summary>

    public const string Magic_Wind_NuoYi = "挪移";

    /// <summary>

    /// 我系队列_风系 浮空结晶

    /// </summary>

    public const string Magic_Wind_Crystal = "浮空结晶-放置";

    /// <summary>

    /// 我系队列_风系 风之护盾格挡

    /// </summary>

    public const string Magic_Wind_WindShield_Block = "风之护盾-格挡";

    #endregion

    #region 公用背景音效

    /// <summary>

    /// 公用背景音效_天气系统_雪天的环境音效

    /// </summary>

    public const string Common_Enviourment_Snow = "雪-循环";

    /// <summary>

    /// 公用背景音效_天气系统_雨天环境音效

    /// </summary>

    public const string Common_Enviourment_Rain = "雨-循环";

    #endregion

}
