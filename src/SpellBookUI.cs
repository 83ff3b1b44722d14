/*
 * Drives a spell book panel with two modes: a view mode that lists the player's spells of one type
 * across up to eight slots, and an edit mode that shows one spell's level, cost, texts and
 * socketed rune. Start builds a new Player holding one spell per magic config entry and then calls
 * Play, which opens view mode on type 0 and clones a badge icon for each rune. Button handlers
 * switch modes through GotoSpellEdit and GotoSpellView, with mFlag and mIsCanControl gating most
 * of them. A rune is socketed by dragging its badge through a DragSprite onto the BCC_SpellUpgrade
 * collider, and the widget positions for each mode are restored on every switch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Code.Tool;
using Com.Game.Spell;

public class SpellBookUI : MenuUI
{
    /// <summary>
    /// Which of the two modes is showing; handlers use it to ignore clicks meant for the other
    /// mode.
    /// </summary>
    private enum Flag
    {
        SpellEdit,      // 技能编辑
        SpellView       // 技能浏览
    }
    /// <summary>
    /// Template sprite: hidden in Start and cloned in Play for each rune badge.
    /// </summary>
    [Comment("魔法技能Sprite的源")]
    public UISprite SP_spellSource;

    [Comment("面板的背景")]
    public UISprite SP_BG;
    [Comment("技能浏览面板的背景")]
    public UISprite SP_SpellViewBG;
    [Comment("咒文槽的背景")]
    public UISprite SP_BadgeSlotBG;
    [Comment("咒文的说明的背景")]
    public UISprite SP_BadgeCommentBG;
    [Comment("魔法书图标")]
    public UISprite SP_TitleLogo;
    [Comment("魔法书文字")]
    public UITTFLabel TL_TitleName;
    [Comment("徽章图标")]
    public UISprite SP_MoneyLogo;
    [Comment("徽章文字")]
    public UITTFLabel TL_MoneyName;
    [Comment("获取徽章按钮")]
    public UISprite SP_GetMoneyButton;
    [Comment("获取徽章文字")]
    public UITTFLabel TL_GetMoneyButton;

    /// <summary>
    /// Fixed badge positions; runes beyond this array's length get no badge.
    /// </summary>
    public UISprite[] SP_BadgeSlot;

    public UISprite SP_SeletedBadge;

    /// <summary>
    /// Detail fields for the picked badge; OnBadgeClick needs at least four entries and fills them
    /// with name, type, gold marker and comment text.
    /// </summary>
    public UITTFLabel[] SP_SeletedBadge_Content;

    #region 技能浏览
    // 技能类型
    public UISprite[] SP_SpellTypeButton;

    /// <summary>
    /// Clickable backgrounds; index i opens mViewSpells[i] in OnSpellButtonClick.
    /// </summary>
    public UISprite[] SP_SpellView_BG;

    // 技能槽
    public UISprite[] SP_SpellView_SpellSlot;

    /// <summary>
    /// Parallel to SP_SpellView_SpellSlot index for index; SelectSpellType fills both together.
    /// </summary>
    public UITTFLabel[] SP_SpellView_SpellName;
    #endregion

    #region 技能编辑
    // 技能
    public UISprite[] SP_SpellUpgrade_Spell;

    // 背景
    public UISprite[] SP_SpellUpgrade_BG;

    // 等级
    public UISprite[] SP_SpellUpgrade_Level;

    //魔法升级右上角的 徽章数
    [Comment("升级的徽章数图标")]
    public UISprite SP_SpellUpgrade_Money;

    /// <summary>
    /// Shows the edited spell's cost rounded to a whole number, refreshed after each upgrade.
    /// </summary>
    [Comment("升级的徽章数文本")]
    public UITTFLabel TL_SpellUpgrade_Money;

    [Comment("升级按钮背景")]
    public UISprite SP_SpellUpgrade_UpgradeButton;
    [Comment("升级按钮文本")]
    public UITTFLabel TL_SpellUpgrade_UpgradeButton;

    // 内容如：元素    风
    public UITTFLabel[] TL_SpellUpgrade_Content;

    [Comment("返回按钮背景")]
    //面板右下角地  返回按钮
    public UISprite SP_SpellUpgrade_Return;

    [Comment("返回按钮文本")]
    public UITTFLabel TL_SpellUpgrade_Return;

    [Comment("卸载按钮背景")]
    public UISprite SP_SpellUpgrade_Sell;

    [Comment("卸载按钮文本")]
    public UITTFLabel TL_SpellUpgrade_Sell;

    /// <summary>
    /// Drop target: a rune badge released inside these bounds, judged on x and y only, is socketed
    /// into the spell being edited.
    /// </summary>
    [Comment("嵌入咒文的碰撞体")]
    public Collider BCC_SpellUpgrade;

    #endregion

    /// <summary>
    /// Start replaces this with a new Player, so any value set beforehand is overwritten.
    /// </summary>
    public Player mPlayer;

    private Flag mFlag;
    /// <summary>
    /// Spells shown in view mode, in slot order; never more than eight.
    /// </summary>
    private List<BaseSpell> mViewSpells = new List<BaseSpell>();
    /// <summary>
    /// Runs the badge drag and reports selection and drop back through callbacks that OnBadgeClick
    /// sets.
    /// </summary>
    private DragSprite mDragSprite = new DragSprite();

    /// <summary>
    /// Type index last chosen in SelectSpellType; GotoSpellView recounts slots from it.
    /// </summary>
    private int mEditSpellType;
    /// <summary>
    /// Spell opened in edit mode; the upgrade button and the rune drop both act on it.
    /// </summary>
    private BaseSpell mEditSpell;
    /// <summary>
    /// Widgets moved per mode; index i pairs with the same index of the matching POINT array.
    /// </summary>
    [SerializeField]
    GameObject[] TRANS_SpellView_0;
    [SerializeField]
    GameObject[] TRANS_SpellView_1;

    [SerializeField]
    GameObject[] TRANS_SpellEdit_0;
    [SerializeField]
    GameObject[] TRANS_SpellEdit_1;

    /// <summary>
    /// World positions copied from the TRANS arrays by InitSpellBook; each must be at least as long
    /// as its TRANS array, or the restore loops index past its end.
    /// </summary>
    [SerializeField]
    public Vector3[] POINT_SpellView_0;

    [SerializeField]
    public Vector3[] POINT_SpellView_1;

    [SerializeField]
    public Vector3[] POINT_SpellEdit_0;

    [SerializeField]
    public Vector3[] POINT_SpellEdit_1;

    /// <summary>
    /// Debug fields, each paired through CallFunction with a method of this class and, for the
    /// toggles, the bool to pass it.
    /// </summary>
    [SerializeField]
    [CallFunction("ToggleSpellEdit", "显示魔法属性", true)]
    bool DEBUG_ActiveSpellEdit;
    [SerializeField]
    [CallFunction("ToggleSpellEdit", "不显示魔法属性", false)]
    bool DEBUG_InactiveSpellEdit;
    [SerializeField]
    [CallFunction("ToggleSpellView", "显示魔法面板", true)]
    bool DEBUG_ActiveSpellViewt;
    [SerializeField]
    [CallFunction("ToggleSpellView", "不显示魔法面板", false)]
    bool DEBUG_InactiveSpellView;
    [SerializeField]
    [CallFunction("InitSpellBook", "初始化参数")]
    bool DEUBG_InitData;

    /// <summary>
    /// Copies the current world position of every TRANS widget into the matching POINT array; run
    /// it while the layout is in place, because GotoSpellEdit and GotoSpellView write these
    /// positions back.
    /// </summary>
    void InitSpellBook()
    {
        POINT_SpellView_0 = new Vector3[TRANS_SpellView_0.Length];
        for (int i = 0; i < POINT_SpellView_0.Length; i++)
        {
            POINT_SpellView_0[i] = TRANS_SpellView_0[i].transform.position;
        }
        POINT_SpellView_1 = new Vector3[TRANS_SpellView_1.Length];
        for (int i = 0; i < POINT_SpellView_1.Length; i++)
        {
            POINT_SpellView_1[i] = TRANS_SpellView_1[i].transform.position;
        }
        POINT_SpellEdit_0 = new Vector3[TRANS_SpellEdit_0.Length];
        for (int i = 0; i < TRANS_SpellEdit_0.Length; i++)
        {
            POINT_SpellEdit_0[i] = TRANS_SpellEdit_0[i].transform.position;
        }
        POINT_SpellEdit_1 = new Vector3[TRANS_SpellEdit_1.Length];
        for (int i = 0; i < POINT_SpellEdit_1.Length; i++)
        {
            POINT_SpellEdit_1[i] = TRANS_SpellEdit_1[i].transform.position;
        }
    }

    /// <summary>
    /// Shows or hides every edit-mode widget at once; the mode switches call this and
    /// ToggleSpellView with opposite values.
    /// </summary>
    void ToggleSpellEdit(bool isToggle)
    {
        for (int i = 0; i < SP_SpellUpgrade_Spell.Length; i++)
        {
            SP_SpellUpgrade_Spell[i].gameObject.SetActive(isToggle);
        }
        for (int i = 0; i < SP_SpellUpgrade_BG.Length; i++)
        {
            SP_SpellUpgrade_BG[i].gameObject.SetActive(isToggle);
        }
        for (int i = 0; i < SP_SpellUpgrade_Level.Length; i++)
        {
            SP_SpellUpgrade_Level[i].gameObject.SetActive(isToggle);
        }
        SP_SpellUpgrade_Money.gameObject.SetActive(isToggle);
        TL_SpellUpgrade_Money.gameObject.SetActive(isToggle);
        SP_SpellUpgrade_UpgradeButton.gameObject.SetActive(isToggle);
        TL_SpellUpgrade_UpgradeButton.gameObject.SetActive(isToggle);
        for (int i = 0; i < TL_SpellUpgrade_Content.Length; i++)
        {
            TL_SpellUpgrade_Content[i].gameObject.SetActive(isToggle);
        }
        SP_SpellUpgrade_Return.gameObject.SetActive(isToggle);
        TL_SpellUpgrade_Return.gameObject.SetActive(isToggle);
        SP_SpellUpgrade_Sell.gameObject.SetActive(isToggle);
        TL_SpellUpgrade_Sell.gameObject.SetActive(isToggle);
    }

    void ToggleSpellView(bool isToggle)
    {
        for (int i = 0; i < SP_SpellView_BG.Length; i++)
        {
            SP_SpellView_BG[i].gameObject.SetActive(isToggle);
        }
        for (int i = 0; i < SP_SpellView_SpellSlot.Length; i++)
        {
            SP_SpellView_SpellSlot[i].gameObject.SetActive(isToggle);
        }
        for (int i = 0; i < SP_SpellView_SpellName.Length; i++)
        {
            SP_SpellView_SpellName[i].gameObject.SetActive(isToggle);
        }
    }

    protected override void Start()
    {
        // The template is hidden first so it never shows up as a badge itself.
        SP_spellSource.gameObject.SetActive(false);
        base.Start();
        mPlayer = new Player();

        // Each config entry yields one spell, created by name, so the spell list follows the order
        // of magicConfig.
        for (int i = 0; i < GameManager.IN.magicConfig.Count; i++)
        {
            mPlayer.spellPackage.CreateSpell(GameManager.IN.magicConfig[i].name);//产生 

        }

        // Badge slots stay hidden; Play lays clones over them instead.
        for (int i = 0; i < SP_BadgeSlot.Length; i++)
        {
            SP_BadgeSlot[i].gameObject.SetActive(false);
        }

        // The detail area stays hidden until a badge is selected.
        SP_SeletedBadge.gameObject.SetActive(false);
        SP_SeletedBadge_Content[0].gameObject.SetActive(false);
        SP_SeletedBadge_Content[1].gameObject.SetActive(false);
        SP_SeletedBadge_Content[2].gameObject.SetActive(false);
        SP_SeletedBadge_Content[3].gameObject.SetActive(false);

        this.Play();
    }

    public override void Play()
    {
        base.Play();
        this.gameObject.SetActive(true);

        ToggleSpellView(true);
        ToggleSpellEdit(false);
        mFlag = Flag.SpellView;

        // Type 0 is selected first, filling up to eight slots.
        SelectSpellType(0);

        // One clone per rune, placed on the badge slot with the same index; runes past the last
        // slot are skipped.
        for (int i = 0; i < mPlayer.spellPackage.runeCount; i++)
        {
            Rune rune = mPlayer.spellPackage.GetRuneAt(i);

            if (i < SP_BadgeSlot.Length)
            {
                //装备槽
                UISprite slot = SP_BadgeSlot[i];

                GameObject clone = (GameObject)GameObject.Instantiate(SP_spellSource.gameObject);
                // The suffix after the last underscore is the rune index that OnBadgeClick parses
                // back; for example, rune 3 gives a name ending in "_3".
                clone.name = rune.spriteName + "_" + i;
                // Copying the parent and the local transform puts the clone exactly where the slot
                // widget sits.
                clone.transform.parent = slot.cachedTransform.parent;
                clone.transform.localPosition = slot.cachedTransform.localPosition;
                clone.transform.localEulerAngles = slot.cachedTransform.localEulerAngles;
                clone.transform.localScale = slot.cachedTransform.localScale;
                UISprite cloneSprite = clone.GetComponent<UISprite>();
                UIButtonMessage udb = clone.AddComponent<UIButtonMessage>();
                udb.target = this.gameObject;
                // Triggering on press lets the drag begin while the finger is still down.
                udb.trigger = UIButtonMessage.Trigger.OnPress;
                udb.functionName = "OnBadgeClick";

                //先有 碰撞器 再 添加 这个 BoxCollider 
                udb.gameObject.AddComponent<BoxCollider>();

                cloneSprite.spriteName = rune.spriteName;
                clone.SetActive(true);
            }
        }

        // Handlers accept input only from here on; Stop clears the flag again.
        mIsCanControl = true;
        if (OnPlayComplete != null)
        {
            OnPlayComplete();
        }
    }

    /// <summary>
    /// Closes the panel, fires the stop callback and gives control back to the campaign menu.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        mIsCanControl = false;
        this.gameObject.SetActive(false);
        if (OnStopComplete != null)
        {
            OnStopComplete();
        }
        MainMenuManager.IN.campaignMenuUI.SetControlable(true);
    }

    protected override void Update()
    {
        base.Update();
        // The drag sprite ticks after the base update each frame.
        mDragSprite.Update();
    }

    /// <summary>
    /// Counts every spell of the given type, without the cap of eight that SelectSpellType applies.
    /// </summary>
    int GetSpellCount(int index)
    {
        int count = 0;
        for (int i = 0; i < mPlayer.spellPackage.spells.Count; i++)
        {
            BaseSpell cur = mPlayer.spellPackage.spells[i];
            if (cur.typeIdx == index)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Marks the chosen type button, then lists that type's spells in package order into
    /// consecutive slots. For example, with spells typed 0, 1, 0 and index 0, slots 0 and 1 get the
    /// first and third spells, mViewSpells holds the same two, and every slot from 2 on is hidden.
    /// </summary>
    public void SelectSpellType(int index)
    {
        mEditSpellType = index;
        //满足条件
        for (int i = 0; i < SP_SpellTypeButton.Length; i++)
        {
            // Swapping the marker inside the existing sprite name keeps each button's own art and
            // changes only its state.
            if (i != index)
            {
                string spriteName = SP_SpellTypeButton[i].spriteName;
                spriteName = spriteName.Replace("（选中）", "（未选中）");
                SP_SpellTypeButton[i].spriteName = spriteName;
            }
            else
            {
                string spriteName = SP_SpellTypeButton[i].spriteName;
                spriteName = spriteName.Replace("（未选中）", "（选中）");
                SP_SpellTypeButton[i].spriteName = spriteName;
            }
        }

        mViewSpells.Clear();
        int counter = 0;
        for (int i = 0; i < mPlayer.spellPackage.spells.Count; i++)
        {
            BaseSpell cur = mPlayer.spellPackage.spells[i];
            if (cur.typeIdx == index)
            {
                SP_SpellView_SpellSlot[counter].gameObject.SetActive(true);
                SP_SpellView_SpellName[counter].gameObject.SetActive(true);
                SP_SpellView_SpellName[counter].text = cur.name;
                SP_SpellView_SpellSlot[counter].spriteName = cur.spriteName;
                counter++;
                mViewSpells.Add(cur);
            }
            // Listing stops after eight, so a ninth spell of one type is never shown.
            if (counter >= 8)
            {
                break;
            }
        }

        // Hides the remaining slots; SP_SpellView_SpellName must be at least as long as the slot
        // array.
        for (int i = counter; i < SP_SpellView_SpellSlot.Length; i++)
        {
            SP_SpellView_SpellSlot[i].gameObject.SetActive(false);
            SP_SpellView_SpellName[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches to edit mode for one spell, restores the edit layout and fills the icon, rune,
    /// level and text fields from that spell.
    /// </summary>
    void GotoSpellEdit(BaseSpell spell)
    {
        mEditSpell = spell;
        ToggleSpellView(false);
        ToggleSpellEdit(true);
        mFlag = Flag.SpellEdit;

        for (int i = 0; i < TRANS_SpellEdit_0.Length; i++)
        {
            TRANS_SpellEdit_0[i].transform.position = POINT_SpellEdit_0[i];
            UIWidget widget = TRANS_SpellEdit_0[i].GetComponent<UIWidget>();
        }
        for (int i = 0; i < TRANS_SpellEdit_1.Length; i++)
        {
            TRANS_SpellEdit_1[i].transform.position = POINT_SpellEdit_1[i];
            UIWidget widget = TRANS_SpellEdit_1[i].GetComponent<UIWidget>();
        }

        SP_SpellUpgrade_Spell[0].spriteName = mEditSpell.spriteName;
        //设置 符文
        if (mEditSpell.rune == null || string.IsNullOrEmpty(mEditSpell.rune.name))
        {
            // A rune whose name is empty counts as no rune, so both rune sprites are hidden.
            SP_SpellUpgrade_Spell[1].gameObject.SetActive(false);
            SP_SpellUpgrade_Spell[2].gameObject.SetActive(false);
        }
        else
        {
            SP_SpellUpgrade_Spell[1].gameObject.SetActive(true);
            SP_SpellUpgrade_Spell[2].gameObject.SetActive(true);
            // Slot 1 shows the rune sprite with a suffix picked by isGold; slot 2 shows the plain
            // rune sprite.
            SP_SpellUpgrade_Spell[1].spriteName = (mEditSpell.rune.spriteName + (mEditSpell.rune.config.isGold ? "（镶）" : "（镶-金）"));
            SP_SpellUpgrade_Spell[2].spriteName = (mEditSpell.rune.spriteName);
        }

        // Indicators 0 through level are shown: level 0 shows one, level 2 shows all three.
        for (int i = 0; i < 3; i++)
        {
            if (i <= mEditSpell.level)
            {
                SP_SpellUpgrade_Level[i].gameObject.SetActive(true);
            }
            else
            {
                SP_SpellUpgrade_Level[i].gameObject.SetActive(false);
            }
        }

        TL_SpellUpgrade_Money.text = Mathf.RoundToInt(mEditSpell.cost) + string.Empty;
        TL_SpellUpgrade_Content[0].text = mEditSpell.name + string.Empty;    //法术名称
        TL_SpellUpgrade_Content[1].text = mEditSpell.config.localizationClass + string.Empty;   //法术职业
        TL_SpellUpgrade_Content[2].text = mEditSpell.config.localizationWeather + string.Empty;    //天气影响类型;
        TL_SpellUpgrade_Content[3].text = Mathf.RoundToInt(mEditSpell.cost) + string.Empty;        // 法术施行花费
        TL_SpellUpgrade_Content[4].text = mEditSpell.cooldown + string.Empty;         // 法术施行时间
        TL_SpellUpgrade_Content[5].text = mEditSpell.upgradeCommentText + string.Empty;     // 法术升级(效果)
        TL_SpellUpgrade_Content[6].text = mEditSpell.commentText + string.Empty;            // 法术施行描述
        // The last two content lines are cleared so text from an earlier spell does not linger.
        TL_SpellUpgrade_Content[7].text = string.Empty;
        TL_SpellUpgrade_Content[8].text = string.Empty;
    }

    /// <summary>
    /// Returns to view mode for the last chosen type, hides the slots past that type's count and
    /// restores the view layout.
    /// </summary>
    void GotoSpellView()
    {
        ToggleSpellEdit(false);
        ToggleSpellView(true);
        mFlag = Flag.SpellView;

        // The count is uncapped, so with eight or more spells of the type the hiding loop does not
        // run.
        int counter = GetSpellCount(mEditSpellType);
        for (int i = counter; i < SP_SpellView_BG.Length; i++)
        {
            SP_SpellView_SpellName[i].gameObject.SetActive(false);
            SP_SpellView_SpellSlot[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < TRANS_SpellView_0.Length; i++)
        {
            TRANS_SpellView_0[i].transform.position = POINT_SpellView_0[i];
        }
        for (int i = 0; i < TRANS_SpellView_1.Length; i++)
        {
            TRANS_SpellView_1[i].transform.position = POINT_SpellView_1[i];
        }
    }

    /// <summary>
    /// Works only in edit mode with control enabled; it raises the level by one up to 2, then
    /// refreshes the indicators and the cost. For example, level 1 becomes 2 and all three
    /// indicators show, and a further click changes nothing.
    /// </summary>
    void OnSpellUpgradeButtonClick(GameObject go)
    {
        if (mIsCanControl == false)
        {
            return;
        }
        if (mFlag == Flag.SpellView)
        {
            return;
        }
        if (mEditSpell.level < 2)
        {
            mEditSpell.level++;
            for (int i = 0; i < 3; i++)
            {
                if (i <= mEditSpell.level)
                {
                    SP_SpellUpgrade_Level[i].gameObject.SetActive(true);
                }
                else
                {
                    SP_SpellUpgrade_Level[i].gameObject.SetActive(false);
                }
            }
            TL_SpellUpgrade_Money.text = Mathf.RoundToInt(mEditSpell.cost) + string.Empty;
        }
    }

    /// <summary>
    /// Leaves edit mode; ignored in view mode or without control.
    /// </summary>
    void OnSpellEditReturnClick(GameObject go)
    {
        if (mIsCanControl == false)
        {
            return;
        }
        if (mFlag == Flag.SpellView)
        {
            return;
        }
        GotoSpellView();
    }

    /// <summary>
    /// Acts only in edit mode: it finds the index of the pressed type button, leaves edit mode and
    /// lists that type.
    /// </summary>
    void OnSpellTypeClick(GameObject go)
    {
        if (mIsCanControl == false)
        {
            return;
        }
        if (mFlag == Flag.SpellView)
        {
            return;
        }
        for (int i = 0; i < SP_SpellTypeButton.Length; i++)
        {
            if (SP_SpellTypeButton[i].gameObject == go)
            {
                GotoSpellView();
                SelectSpellType(i);
            }
        }
    }

    /// <summary>
    /// Opens edit mode for the spell behind the pressed background; backgrounds at or past
    /// mViewSpells.Count are ignored.
    /// </summary>
    void OnSpellButtonClick(GameObject go)
    {
        for (int i = 0; i < SP_SpellView_BG.Length; i++)
        {
            if (SP_SpellView_BG[i].gameObject == go &&
                i < mViewSpells.Count)
            {
                GotoSpellEdit(mViewSpells[i]);
            }
        }
    }

    /// <summary>
    /// Reads the rune index from the clone's name, sets the drag callbacks once, then hands the
    /// sprite and index to DragSprite.
    /// </summary>
    void OnBadgeClick(GameObject go)
    {
        UISprite sprite = go.GetComponent<UISprite>();
        string name = sprite.gameObject.name;
        // For example, for "rune_12" the last underscore is at 4 and the length is 7, so
        // Substring(5, 2) yields "12".
        int pos = name.LastIndexOf("_");
        int idx = int.Parse(name.Substring(pos + 1, name.Length - 1 - pos));

        // Callbacks are assigned only the first time; they read mEditSpell and the package when
        // they run, so later changes still apply.
        if (mDragSprite.OnSelect == null)
        {
            mDragSprite.OnSelect = delegate (int _idx){
                // The detail area shows only for an index inside the rune list.
                bool isCanShow = _idx < mPlayer.spellPackage.runeCount;

                SP_SeletedBadge.gameObject.SetActive(isCanShow);
                SP_SeletedBadge_Content[0].gameObject.SetActive(isCanShow);
                SP_SeletedBadge_Content[1].gameObject.SetActive(isCanShow);
                SP_SeletedBadge_Content[2].gameObject.SetActive(isCanShow);
                SP_SeletedBadge_Content[3].gameObject.SetActive(isCanShow);

                if (isCanShow)
                {
                    Rune rune = mPlayer.spellPackage.GetRuneAt(_idx);
                    Debug.Log("选择咒文->" + rune.name);

                    SP_SeletedBadge.spriteName = rune.spriteName;

                    SP_SeletedBadge_Content[0].text = rune.name + string.Empty;
                    SP_SeletedBadge_Content[1].text = rune.config.type + string.Empty;
                    SP_SeletedBadge_Content[2].text = (rune.config.isGold ? "金符文" : string.Empty) + string.Empty;
                    SP_SeletedBadge_Content[3].text = rune.commentText + string.Empty;
                }
            };
        }
        if (mDragSprite.OnDragComplete == null)
        {
            mDragSprite.OnDragComplete = delegate (int _idx) {
                // The touch point is turned into world space and its z is set to the collider's
                // center, so Contains compares only x and y.
                Vector3 pos2 = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
                Bounds bounds = BCC_SpellUpgrade.bounds;
                pos2.z = bounds.center.z;
                // Returning true tells DragSprite the drop landed; the rune is socketed into the
                // edited spell and its sprites are set as in GotoSpellEdit.
                if (bounds.Contains(pos2))
                {
                    mEditSpell.rune = mPlayer.spellPackage.GetRuneAt(_idx);
                    SP_SpellUpgrade_Spell[1].gameObject.SetActive(true);
                    SP_SpellUpgrade_Spell[2].gameObject.SetActive(true);
                    SP_SpellUpgrade_Spell[1].spriteName = (mEditSpell.rune.spriteName + (mEditSpell.rune.config.isGold ? "（镶）" : "（镶-金）"));
                    SP_SpellUpgrade_Spell[2].spriteName = (mEditSpell.rune.spriteName);
                    return true;
                }
                return false;
            };
        }
        mDragSprite.OnClickSprite(sprite, idx);
    }

    void OnBadgeUnload(GameObject go)
    {
        if (mDragSprite.state == DragSprite.State.None)
        {
        }
    }

    /// <summary>
    /// Ignored until Play has enabled control; otherwise it closes the panel through Stop.
    /// </summary>
    void OnQuit(GameObject go)
    {
        if (mIsCanControl == false)
        {
            return;
        }

        this.Stop();
    }
}
