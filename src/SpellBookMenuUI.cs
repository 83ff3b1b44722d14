/*
 * Drives a two-page spell book menu: a book page listing the player's spells of one type in up to
 * eight slots, and an edit page where a spell can be upgraded or fitted with a rune dragged from
 * the rune slots. Play builds a draggable helper for each of the player's runes, runs a staged
 * intro timeline and unlocks input when it finishes. Stop reverses the same timeline and hides the
 * menu once it has run backward. mFlag records which page is shown, mCurrentSpellList maps book
 * slots to spells, and mPlayerRuneList maps rune slots to helpers, with null for empty or used
 * slots. Most input handlers first check the inherited mIsCanControl gate, which dialogs and
 * animations clear and then restore through their callbacks.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using Com.Game;
using Com.Game.Spell;
using Rune = Com.Game.Spell.Rune;
using Com.Tween.TweenKit;

#pragma warning disable 649

/// <summary>
/// Most fields are references assigned in the inspector, which the 649 warning suppression above
/// covers; the private fields below hold the runtime state built in Play.
/// </summary>
public class SpellBookMenuUI : MenuUI
{
	/// <summary>
	/// Parents of the two pages; GotoBookView and GotoSpellEdit each activate one root and
	/// deactivate the other.
	/// </summary>
	public GameObject Root_BookView;
	public GameObject Root_SpellEdit;
	
	public UISprite SP_Backgroud;
	public UISprite SP_SpellBookViewBackground;
	public UISprite SP_RuneSlotViewBackground;
	public UISprite SP_RunePropertyBackground;
	public UISprite SP_QuitButton;
	public UISprite SP_SpellBookLogo;
	public UILabel TL_SpellBookTitle;
	public UISprite SP_BadgeLogo;
	public UILabel TL_BadgeNumber;
	public UISprite SP_StoreBadge;
	public UILabel TL_StoreBadgeLabel;
	
	/// <summary>
	/// A button's position in this list is the spell type it selects, and CreateTimelineTween reads
	/// indices 0 to 4, so at least five entries are needed.
	/// </summary>
	public List<UISprite> SP_SpellTypeButton;
	/// <summary>
	/// Book slots, filled in order by SelectSpellType; CreateTimelineTween reads indices 0 to 7 of
	/// this list, TL_SpellBookLabel and SP_SpellBookBG, so each needs at least eight entries.
	/// </summary>
	public List<UISprite> SP_SpellBookSprite;
	public List<UILabel> TL_SpellBookLabel;
	/// <summary>
	/// Clickable slot backgrounds; OnSpellEdit turns the clicked one's list index into a spell
	/// index.
	/// </summary>
	public List<UISprite> SP_SpellBookBG;
	
    /// <summary>
    /// Edit page icons: index 0 shows the spell, while 1 and 2 show the fitted rune and are hidden
    /// when none is fitted.
    /// </summary>
    public UISprite[] SP_SpellUpgrade_Spell;
    /// <summary>
    /// Level markers; UpdateSpellProperty toggles the first three.
    /// </summary>
    public UISprite[] SP_SpellUpgrade_Level;
    public UILabel TL_SpellUpgrade_Money;
    public UISprite SP_SpellUpgrade_UpgradeButton;
    /// <summary>
    /// UpdateSpellProperty writes indices 0 through 8, so at least nine labels are needed.
    /// </summary>
    public UILabel[] TL_SpellUpgrade_Content;
    /// <summary>
    /// Hidden template that Play clones once per rune.
    /// </summary>
    public UISprite SP_SpellSpriteSource;
    /// <summary>
    /// Rune slot anchors; their count caps how many runes get helpers, and Awake hides them, so
    /// they only pass positions to each helper.
    /// </summary>
    public UISprite[] SP_SlotSprite;
    public UISprite SP_RuneLogo;
    /// <summary>
    /// UpdateRuneProperty fills indices 0 to 3 and toggles every entry.
    /// </summary>
    public UILabel[] TL_RuneProperty;
	/// <summary>
	/// Drop target: OnStopDrag fits the dragged rune only when the pointer ends inside this
	/// collider's bounds.
	/// </summary>
	public BoxCollider BBC_SpellUpgradeRuneSlot;
	
	/// <summary>
	/// Shared confirm dialog; each call here passes callbacks that set mIsCanControl back to true.
	/// </summary>
	public RequestMenuHelper requestMenuHelper;
	
	/// <summary>
	/// Which page is shown; edit-only handlers return early unless the flag is SpellEdit.
	/// </summary>
	enum Flag
	{
		BookView,
		SpellEdit,
	}
	
	/// <summary>
	/// Builds the intro timeline once here, so later Play calls reuse it and only the rune tweens
	/// are rebuilt.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake ();
		
		SP_SpellSpriteSource.gameObject.SetActive(false);
		for(int i = 0; i < SP_SlotSprite.Length; ++i)
		{
			SP_SlotSprite[i].gameObject.SetActive(false);	
		}
		
		CreateTimelineTween();
	}
	
    /// <summary>
    /// Holds BookView, the first enum value, until a Goto method sets it.
    /// </summary>
    private Flag mFlag;

	private Player mPlayer;
	/// <summary>
	/// Type last passed to SelectSpellType; Stop and the edit page's return button go back to it.
	/// </summary>
	private int mCurrentSpellType;
    /// <summary>
    /// Spells shown on the book page in slot order, so index n is the spell in slot n;
    /// SelectSpellType rebuilds it and Stop's completion callback clears it.
    /// </summary>
    private List<BaseSpell> mCurrentSpellList = new List<BaseSpell>();
    /// <summary>
    /// Spell opened by GotoSpellEdit, which the edit page's handlers act on.
    /// </summary>
    private BaseSpell mCurrentEditSpell;

    /// <summary>
    /// One entry per rune slot; the index equals the id passed to the helper's Init, and fitting a
    /// rune sets its entry to null so the loops over this array skip used runes.
    /// </summary>
    private DragSpriteHelper[] mPlayerRuneList;

    /// <summary>
    /// Single timeline for opening and closing: Play runs it forward from 0, Stop reverses it.
    /// </summary>
    private TimelineKit mTimeline;

    /// <summary>
    /// Removes earlier tweens tagged Rune, then inserts a fade and a scale tween for each remaining
    /// helper after the rest of the timeline, so the rune tweens match the runes that still exist.
    /// </summary>
    private void UpdateRuneTween()
    {
        mTimeline.Kill("Rune");
        var startPoint = mTimeline.duration;
        int count = 0;
        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            var rune = mPlayerRuneList[i];
            if (rune != null)
            {
                float delay = startPoint + count * 0.1f;
                mTimeline.Insert(delay, mTimeline.NewTween("Rune", rune.sprite, "alpha").Move(0, 1).ConfigProperty(0.5f));
                mTimeline.Insert(delay, mTimeline.NewTween("Rune", rune.transform, "localScale").Move(new Vector3(-50f, -50f, 1f), Vector3.zero, true).ConfigProperty(0.5f, Ease.OutBack));
            }
        }
    }

    /// <summary>
    /// Lays out the intro in stages: header items start at time 0, and each later stage is inserted
    /// 0.2 before the timeline's current end so it overlaps the one before. Worked: if the header
    /// stage ends at 1.0, the panels start at 0.8; if they push the end to 1.6, the type buttons
    /// start at 1.4.
    /// </summary>
    private void CreateTimelineTween()
    {
        if (mTimeline == null)
            mTimeline = new TimelineKit();

        float ease = 0.5f;

        // Set once on the timeline, so it applies to the intro and to the rune tweens inserted
        // later.
        mTimeline.speed = 2.5f;

        // Each AllTween call pairs a target list and a spacing (0.01 here, 0.2 in later stages)
        // with a template tween whose own target is the list's first item.
        mTimeline.AppendMultiple(0f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_Backgroud, 
            SP_QuitButton, 
            SP_SpellBookLogo, 
            TL_SpellBookTitle,
            SP_BadgeLogo, 
            TL_BadgeNumber
        }, 0.01f, mTimeline.NewTween(SP_Backgroud, "alpha").Move(0, 1).ConfigProperty(ease)));

        // Read once after the header stage so the next two stages share a start point and the
        // panels fade and move on Y together.
        var startPoint = mTimeline.duration;

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookViewBackground, 
            SP_RuneSlotViewBackground, 
            SP_RunePropertyBackground, 
        }, 0.2f, mTimeline.NewTween(SP_SpellBookViewBackground, "alpha").Move(0, 1).ConfigProperty(ease)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookViewBackground.cachedTransform, 
            SP_RuneSlotViewBackground.cachedTransform, 
            SP_RunePropertyBackground.cachedTransform, 
        }, 0.2f, mTimeline.NewTween(SP_SpellBookViewBackground.cachedTransform, "localPositionY").Move(-100, 0, true).ConfigProperty(ease, Ease.OutBack)));

        // Each stage re-reads duration, so the chain follows whatever length the stages before it
        // reached.
        startPoint = mTimeline.duration;

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellTypeButton[0], 
            SP_SpellTypeButton[1], 
            SP_SpellTypeButton[2], 
            SP_SpellTypeButton[3], 
            SP_SpellTypeButton[4], 
        }, 0.2f, mTimeline.NewTween(SP_SpellTypeButton[0], "alpha").Move(0, 1).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellTypeButton[0].cachedTransform, 
            SP_SpellTypeButton[1].cachedTransform, 
            SP_SpellTypeButton[2].cachedTransform, 
            SP_SpellTypeButton[3].cachedTransform, 
            SP_SpellTypeButton[4].cachedTransform, 
        }, 0.2f, mTimeline.NewTween(SP_SpellTypeButton[0].cachedTransform, "localScale").Move(new Vector3(20f, 20f, 1), new Vector3(), true).ConfigProperty(ease, Ease.OutBack)));

		startPoint = mTimeline.duration;

		mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_StoreBadge, 
			TL_StoreBadgeLabel,
        }, 0.2f, mTimeline.NewTween(SP_StoreBadge, "alpha").Move(0, 1).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_StoreBadge.cachedTransform, 
			TL_StoreBadgeLabel.cachedTransform,
			
        }, 0.2f, mTimeline.NewTween(SP_StoreBadge.cachedTransform, "localScale").Move(new Vector3(10f, 10f, 1), new Vector3(), true).ConfigProperty(ease, Ease.OutBack)));
	
		startPoint = mTimeline.duration;
		
        // The eight book slots' sprite, scale, background and label stages below all start from
        // this one point.
        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookSprite[0], 
            SP_SpellBookSprite[1], 
            SP_SpellBookSprite[2], 
            SP_SpellBookSprite[3],
            SP_SpellBookSprite[4],
            SP_SpellBookSprite[5],
            SP_SpellBookSprite[6],
            SP_SpellBookSprite[7],
        }, 0.2f, mTimeline.NewTween(SP_SpellBookSprite[0], "alpha").Move(0, 1).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookSprite[0].cachedTransform, 
            SP_SpellBookSprite[1].cachedTransform, 
            SP_SpellBookSprite[2].cachedTransform, 
            SP_SpellBookSprite[3].cachedTransform,
            SP_SpellBookSprite[4].cachedTransform,
            SP_SpellBookSprite[5].cachedTransform,
            SP_SpellBookSprite[6].cachedTransform,
            SP_SpellBookSprite[7].cachedTransform,
        }, 0.2f, mTimeline.NewTween(SP_SpellBookSprite[0].cachedTransform, "localScale").Move(new Vector3(20f, 20f, 1), new Vector3(), true).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookBG[0], 
            SP_SpellBookBG[1], 
            SP_SpellBookBG[2], 
            SP_SpellBookBG[3],
            SP_SpellBookBG[4],
            SP_SpellBookBG[5],
            SP_SpellBookBG[6],
            SP_SpellBookBG[7],
        }, 0.2f, mTimeline.NewTween(SP_SpellBookBG[0], "alpha").Move(0, 1).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            SP_SpellBookBG[0].cachedTransform, 
            SP_SpellBookBG[1].cachedTransform, 
            SP_SpellBookBG[2].cachedTransform, 
            SP_SpellBookBG[3].cachedTransform,
            SP_SpellBookBG[4].cachedTransform,
            SP_SpellBookBG[5].cachedTransform,
            SP_SpellBookBG[6].cachedTransform,
            SP_SpellBookBG[7].cachedTransform,
        }, 0.2f, mTimeline.NewTween(SP_SpellBookBG[0].cachedTransform, "localScale").Move(new Vector3(20f, 20f, 1), new Vector3(), true).ConfigProperty(ease, Ease.OutBack)));

        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            TL_SpellBookLabel[0], 
            TL_SpellBookLabel[1], 
            TL_SpellBookLabel[2],
            TL_SpellBookLabel[3],
            TL_SpellBookLabel[4],
            TL_SpellBookLabel[5],
            TL_SpellBookLabel[6],
            TL_SpellBookLabel[7],
        }, 0.2f, mTimeline.NewTween(TL_SpellBookLabel[0], "alpha").Move(0, 1).ConfigProperty(ease, Ease.OutBack)));
	
        mTimeline.InsertMultiple(startPoint - 0.2f, mTimeline.AllTween(new UnityEngine.Object[] 
        { 
            TL_SpellBookLabel[0].cachedTransform, 
            TL_SpellBookLabel[1].cachedTransform, 
            TL_SpellBookLabel[2].cachedTransform,
            TL_SpellBookLabel[3].cachedTransform,
            TL_SpellBookLabel[4].cachedTransform,
            TL_SpellBookLabel[5].cachedTransform,
            TL_SpellBookLabel[6].cachedTransform,
            TL_SpellBookLabel[7].cachedTransform,
        }, 0.2f, mTimeline.NewTween(TL_SpellBookLabel[0].cachedTransform, "localScale").Move(new Vector3(5f, 5f, 1), new Vector3(), true).ConfigProperty(ease, Ease.OutBack)));
    }

    /// <summary>
    /// Order matters here: the player must be set before GotoBookView, and the rune helpers must
    /// exist before UpdateRuneTween targets them.
    /// </summary>
    public override void Play()
    {
        base.Play();

        // Input stays locked until the intro's forward completion callback.
        mIsCanControl = false;

        // SelectSpellType, reached through GotoBookView, reads this player's spells.
        mPlayer = Singleton<GameManager>.IN.player;

        gameObject.SetActive(true);
        GotoBookView(0);

        // Helpers from an earlier Play are disposed before the array is replaced.
        if (mPlayerRuneList != null)
        {
            for (int i = 0; i < mPlayerRuneList.Length; ++i)
            {
                if (mPlayerRuneList[i] != null)
                    mPlayerRuneList[i].Dispose();
            }
        }
        // Sized by slots, not runes: with 3 runes and 6 slots, entries 3 to 5 stay null; with 8
        // runes and 6 slots, the loop below stops after 6.
        mPlayerRuneList = new DragSpriteHelper[SP_SlotSprite.Length];

        for (int i = 0; i < mPlayer.spellPackage.runeCount; ++i)
        {
            if (i >= SP_SlotSprite.Length)
                break;

            // Clones the hidden template under the same parent and activates the copy; i becomes
            // the helper's id, which OnStopDrag uses to clear this array entry.
            var go = UnityEngine.Object.Instantiate(SP_SpellSpriteSource.gameObject) as GameObject;
            go.transform.parent = SP_SpellSpriteSource.cachedTransform.parent;
            go.SetActive(true);

            var rune = mPlayer.spellPackage.GetRuneAt(i);
            var slot = SP_SlotSprite[i].cachedTransform;

            var helper = go.AddComponent<DragSpriteHelper>();
            helper.Init(i, slot, rune);
            mPlayerRuneList[i] = helper;

            helper.onSelected = OnSelected;
            helper.onStartDrag = OnStartDrag;
            helper.onStopDrag = OnStopDrag;
        }
		
		// Marks every type button selected during the intro; SelectSpellType(0) in the completion
		// callback switches all but the first back.
		for(int i = 0; i < SP_SpellTypeButton.Count; ++i)
		{
			var sprite = SP_SpellTypeButton[i];
			var name = sprite.spriteName;
			name = name.Replace("（未选中）", "（选中）");
			sprite.spriteName = name;
		}

        // No rune is selected yet, so the property panel starts hidden.
        UpdateRuneProperty(null);

        UpdateRuneTween();

        // The completion callback is reassigned on each Play, replacing any earlier one.
        mTimeline.GotoAndPlay(0);
        mTimeline.OnForwardComplete = (tl) =>
        {
            SelectSpellType(0);
			mIsCanControl = true;
        };
    }

    /// <summary>
    /// Closing plays the timeline backward; the menu is hidden only in the backward completion
    /// callback, which also clears the spell list and gives control back to the campaign menu.
    /// </summary>
    public override void Stop()
    {
        base.Stop();

        // Switches back to the book page so the reverse runs with that page shown.
        if (mFlag != Flag.BookView)
        {
            GotoBookView(mCurrentSpellType);
        }

        // Rebuilt because fitted runes' helpers were disposed and set to null, and the rebuild
        // skips those entries.
        UpdateRuneTween();

        mTimeline.Reverse();
        mTimeline.OnBackwardComplete = (tl) =>
        {
            mIsCanControl = false;

            gameObject.SetActive(false);
            mCurrentSpellList.Clear();

			Singleton<MainMenuManager>.IN.campaignMenuUI.SetControlable(true);
        };
    }
	
	protected override void Update ()
	{
		base.Update ();
		
		// Refreshed every frame so upgrades and store purchases show at once; relies on mPlayer
		// set in Play.
		TL_BadgeNumber.text = mPlayer.money + string.Empty;
	}

    /// <summary>
    /// Also reached from the type buttons, so a type click both shows the book page and refills its
    /// slots.
    /// </summary>
    public void GotoBookView(int spellType)
    {
        mFlag = Flag.BookView;
        Root_BookView.SetActive(true);
        Root_SpellEdit.SetActive(false);

        SelectSpellType(spellType);
    }

    /// <summary>
    /// spellIndex must be a valid index into mCurrentSpellList; OnSpellEdit checks it before
    /// calling.
    /// </summary>
    public void GotoSpellEdit(int spellIndex)
    {
        mFlag = Flag.SpellEdit;
        Root_BookView.SetActive(false);
        Root_SpellEdit.SetActive(true);

        mCurrentEditSpell = mCurrentSpellList[spellIndex];
        UpdateSpellProperty(mCurrentEditSpell);
    }

    /// <summary>
    /// Each button's sprite name has its selected or unselected marker swapped; Replace leaves a
    /// name already in the wanted state unchanged, so repeated calls give the same result.
    /// </summary>
    public void SelectSpellType(int type)
    {
        mCurrentSpellType = type;
		
		for(int i = 0; i < SP_SpellTypeButton.Count; ++i)
		{
			if(i != type)
			{
				var sprite = SP_SpellTypeButton[i];
				var name = sprite.spriteName;
				name = name.Replace("（选中）", "（未选中）");
				sprite.spriteName = name;
			}
			else
			{
				var sprite = SP_SpellTypeButton[i];
				var name = sprite.spriteName;
				name = name.Replace("（未选中）", "（选中）");
				sprite.spriteName = name;
			}
		}
		
        // Walks all spells in package order, filling slots with those of the chosen type. Worked:
        // with types [0,1,0,0] and type 0, spells 0, 2 and 3 fill slots 0 to 2, slots 3 to 7 are
        // hidden, and mCurrentSpellList holds those three.
        mCurrentSpellList.Clear();
        int idx = 0;
        for (int i = 0; i < mPlayer.spellPackage.spells.Count; ++i)
        {
            var spell = mPlayer.spellPackage.spells[i];

            if (spell.typeIdx == type)
            {
                SP_SpellBookSprite[idx].gameObject.SetActive(true);
                TL_SpellBookLabel[idx].gameObject.SetActive(true);
                
				TL_SpellBookLabel[idx].text = spell.name;
                SP_SpellBookSprite[idx].spriteName = spell.spriteName;
                idx++;

                mCurrentSpellList.Add(spell);
            }

            // Stops at eight, the number of book slots; further matching spells are neither shown
            // nor listed.
            if (idx >= 8)
                break;
        }

        // Only sprites and labels are hidden, so the backgrounds stay clickable, which is why
        // OnSpellEdit bounds-checks the clicked index.
        for (int i = idx; i < SP_SpellBookSprite.Count; ++i)
        {
            SP_SpellBookSprite[i].gameObject.SetActive(false);
            TL_SpellBookLabel[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the whole edit page from the spell; called on entry and after an upgrade.
    /// </summary>
    private void UpdateSpellProperty(BaseSpell spell)
    {
        SP_SpellUpgrade_Spell[0].spriteName = spell.spriteName;
		// A rune with an empty name counts as no rune, hiding both rune icons.
		if(spell.rune == null || string.IsNullOrEmpty(spell.rune.name))
		{
			SP_SpellUpgrade_Spell[1].gameObject.SetActive(false);
			SP_SpellUpgrade_Spell[2].gameObject.SetActive(false);
		}
		else
		{
			SP_SpellUpgrade_Spell[1].gameObject.SetActive(true);
			SP_SpellUpgrade_Spell[2].gameObject.SetActive(true);
			SP_SpellUpgrade_Spell[1].spriteName = spell.rune.spriteName + (spell.rune.config.isGold ? "（镶）" :  "（镶-金）");
        	SP_SpellUpgrade_Spell[2].spriteName = spell.rune.spriteName;
		}
        
        // Markers 0 up to the level are shown: level 0 shows one, level 2 all three, and level 1
        // shows markers 0 and 1 and hides 2.
        for (int i = 0; i < 3; ++i)
        {
            if (i <= spell.level)
            {
                SP_SpellUpgrade_Level[i].gameObject.SetActive(true);
            }
            else
            {
                SP_SpellUpgrade_Level[i].gameObject.SetActive(false);
            }
        }
        
        // RoundToInt rounds halves to the even integer, so a cost of 12.5 shows as 12.
        TL_SpellUpgrade_Money.text =  Mathf.RoundToInt(spell.cost) + string.Empty;
        
        TL_SpellUpgrade_Content[0].text = spell.name + string.Empty;
        TL_SpellUpgrade_Content[1].text = spell.config.localizationClass + string.Empty;
        TL_SpellUpgrade_Content[2].text = spell.config.localizationWeather + string.Empty;
        TL_SpellUpgrade_Content[3].text = Mathf.RoundToInt(spell.cost) + string.Empty;
        TL_SpellUpgrade_Content[4].text = spell.cooldown + string.Empty;
        TL_SpellUpgrade_Content[5].text = spell.upgradeCommentText + string.Empty;
        TL_SpellUpgrade_Content[6].text = spell.commentText + string.Empty;
        // The last two labels are blanked so no text from an earlier spell stays on screen.
        TL_SpellUpgrade_Content[7].text = string.Empty;
        TL_SpellUpgrade_Content[8].text = string.Empty;
    }
	
	/// <summary>
	/// Null hides the logo and every label; a rune shows them all and fills the first four.
	/// </summary>
	private void UpdateRuneProperty(Rune rune)
	{
		if(rune != null)
		{
			SP_RuneLogo.gameObject.SetActive(true);
			
			for(int i = 0; i < TL_RuneProperty.Length; ++i)
			{
				TL_RuneProperty[i].gameObject.SetActive(true);
			}
			
			SP_RuneLogo.spriteName = rune.spriteName;
			TL_RuneProperty[0].text = rune.name + string.Empty;
			TL_RuneProperty[1].text = rune.config.type + string.Empty;
			TL_RuneProperty[2].text = (rune.config.isGold ? "金符文" : string.Empty) + string.Empty;
			TL_RuneProperty[3].text = rune.commentText + string.Empty;
		}
		else
		{
			SP_RuneLogo.gameObject.SetActive(false);
			
			for(int i = 0; i < TL_RuneProperty.Length; ++i)
			{
				TL_RuneProperty[i].gameObject.SetActive(false);
			}
		}
	}

    /// <summary>
    /// Resumes every live helper; paired with StopAllSpriteHelper around the replace dialog.
    /// </summary>
    private void PlayAllSpriteHelper()
    {
        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            var helper = mPlayerRuneList[i];
            if (helper != null)
                helper.isPause = false;
        }
    }

    /// <summary>
    /// Pauses every live helper while a dialog is open; null entries from fitted runes are skipped.
    /// </summary>
    private void StopAllSpriteHelper()
    {
        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            var helper = mPlayerRuneList[i];
            if (helper != null)
                helper.isPause = true;
        }
    }

    /// <summary>
    /// Shows the chosen rune's details and deselects any other selected helper, leaving at most one
    /// selected.
    /// </summary>
    private void OnSelected(DragSpriteHelper helper)
    {
        UpdateRuneProperty((helper.linkTarget as Rune));

        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            var item = mPlayerRuneList[i];
            if (item != null && item != helper)
            {
                if (item.isSelected)
                    item.UnSelected();
            }
        }
    }

    /// <summary>
    /// Sets draw depth: the dragged helper gets 2, other helpers in the Frame state get 0 and the
    /// rest get 1, so the dragged one draws on top.
    /// </summary>
    private void OnStartDrag(DragSpriteHelper helper)
    {
		if(!mIsCanControl) return;
		
        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            DragSpriteHelper spr = mPlayerRuneList[i];
            if (spr != null)
            {
                if (spr != helper)
                {
                    if (spr.type == DragSpriteHelper.DragType.Frame)
                    {
                        spr.sprite.depth = 0;
                    }
                    else
                    {
                        spr.sprite.depth = 1;
                    }
                }
                else
                {
                    spr.sprite.depth = 2;
                }
            }
        }
    }

    private void OnStopDrag(DragSpriteHelper helper)
    {
		if(!mIsCanControl) return;
		
        if (mFlag != Flag.SpellEdit)
            return;

        // Converts the pointer to world space and copies the slot's center z, so Contains
        // effectively tests only x and y.
        var pos = UICamera.mainCamera.ScreenToWorldPoint((Vector3)Toucher.mousePosition);

        var bounds = BBC_SpellUpgradeRuneSlot.bounds;
        pos.z = bounds.center.z;

        if (bounds.Contains(pos))
        {
            // An occupied slot asks first, pausing helpers and locking input until either answer.
            if (mCurrentEditSpell.rune != null)
            {
                StopAllSpriteHelper();
                mIsCanControl = false;
                requestMenuHelper.Play("替换已镶嵌的咒文？被替换的咒文将完全消失。", "是", "否", () =>
                {
                    // Clearing the entry before Dispose makes later loops and UpdateRuneTween skip
                    // this helper.
                    mPlayerRuneList[helper.id] = null;
                    mCurrentEditSpell.rune = helper.linkTarget as Rune;
                    helper.Dispose();
                    SP_SpellUpgrade_Spell[1].gameObject.SetActive(true);
                    SP_SpellUpgrade_Spell[2].gameObject.SetActive(true);
                    SP_SpellUpgrade_Spell[1].spriteName = mCurrentEditSpell.rune.spriteName + (mCurrentEditSpell.rune.config.isGold ? "（镶）" :  "（镶-金）");
        			SP_SpellUpgrade_Spell[2].spriteName = mCurrentEditSpell.rune.spriteName;
					// Both paths re-enable control and resume the helpers.
					PlayAllSpriteHelper();
					mIsCanControl = true;
                }, () =>
                {
					PlayAllSpriteHelper();
					mIsCanControl = true;
                });
            }
            else
            {
                // An empty slot takes the rune at once, with the same steps as a confirmed
                // replace.
                mPlayerRuneList[helper.id] = null;
                mCurrentEditSpell.rune = helper.linkTarget as Rune;
                helper.Dispose();
                SP_SpellUpgrade_Spell[1].gameObject.SetActive(true);
                SP_SpellUpgrade_Spell[2].gameObject.SetActive(true);
                SP_SpellUpgrade_Spell[1].spriteName = mCurrentEditSpell.rune.spriteName + (mCurrentEditSpell.rune.config.isGold ? "（镶）" :  "（镶-金）");
        		SP_SpellUpgrade_Spell[2].spriteName = mCurrentEditSpell.rune.spriteName;
            }
        }
    }

    /// <summary>
    /// Shows a hint when the empty rune slot is pressed, unless any helper is in the Drag state.
    /// </summary>
    private void OnSpellRuneSlotPress(GameObject go)
    {
		if(!mIsCanControl) return;
		
        if (mCurrentEditSpell.rune != null)
            return;

        DragSpriteHelper drag;
        for (int i = 0; i < mPlayerRuneList.Length; ++i)
        {
            drag = mPlayerRuneList[i];
            // The implicit bool test on the component is false for null and for destroyed Unity
            // objects.
            if (drag && drag.type == DragSpriteHelper.DragType.Drag)
                return;
        }

		mIsCanControl = false;
        requestMenuHelper.Play("将咒文拖动到此处进行镶嵌。", "好的", () =>
        {
			mIsCanControl = true;
        });
    }
	
	private void OnSpellTypeClick(GameObject go)
	{
		if(!mIsCanControl) return;
		
		// The clicked sprite's position in SP_SpellTypeButton is the spell type.
		int i = SP_SpellTypeButton.IndexOf(go.GetComponent<UISprite>());
		GotoBookView(i);
	}
	
	/// <summary>
	/// Input stays locked until the store menu reports that it has stopped.
	/// </summary>
	private void OnBadgeStorePlay(GameObject go)
	{
		if(!mIsCanControl) return;
		
		mIsCanControl = false;
		Singleton<MainMenuManager>.IN.badgeStoreMenuUI.Play();
		Singleton<MainMenuManager>.IN.badgeStoreMenuUI.OnStopComplete = ()=>
		{
			mIsCanControl = true;
		};
	}
    #region 编辑界面的按钮
	
	private void OnSpellEdit(GameObject go)
	{
		if(!mIsCanControl) return;

		// A click on a background past the filled slots gives an index at or past the list count
		// and is ignored.
		int idx = SP_SpellBookBG.IndexOf(go.GetComponent<UISprite>());
		if (idx < 0 || idx >= mCurrentSpellList.Count)
			return;
		GotoSpellEdit(idx);
	}

    /// <summary>
    /// Upgrades cost a fixed 10000 and stop at level 2, matching the three level markers.
    /// </summary>
    private void OnSpellUpgrade(GameObject go)
    {
		if(!mIsCanControl) return;
		
        if (mFlag != Flag.SpellEdit)
            return;

        if (mCurrentEditSpell.level < 2)
        {
            // With too little money the store is offered; on yes, input stays locked until the
            // store closes.
            if (Singleton<GameManager>.IN.player.money <= 10000)
            {
				mIsCanControl = false;
                requestMenuHelper.Play("你没有足够的徽章，需要获得更多的徽章吗？", "是", "否", () =>
                {
                    Singleton<MainMenuManager>.IN.badgeStoreMenuUI.Play();
                    Singleton<MainMenuManager>.IN.badgeStoreMenuUI.OnStopComplete = ()=>
                    {
                        mIsCanControl = true;
                    };
                }, () =>
                {
					mIsCanControl = true;
                });
            }
            else
            {
                // Pays, raises the level and redraws the page so markers and texts follow.
                Singleton<GameManager>.IN.player.money -= 10000;
                mCurrentEditSpell.level += 1;
                UpdateSpellProperty(mCurrentEditSpell);
            }
        }
    }

    private void OnSpellEditReturn(GameObject go)
    {
		if(!mIsCanControl) return;
		
        if (mFlag != Flag.SpellEdit)
            return;

        // Returns to the book page of the type shown before editing.
        GotoBookView(mCurrentSpellType);
    }

    /// <summary>
    /// Removing a rune disposes it rather than returning it to the rune slots; the rune icons are
    /// hidden to match.
    /// </summary>
    private void OnSpellEditUnequip(GameObject go)
    {
		if(!mIsCanControl) return;
		
        if (mFlag != Flag.SpellEdit)
            return;

        if (mCurrentEditSpell.rune == null)
            return;
        
		mIsCanControl = false;
        requestMenuHelper.Play("确定要卸下咒文？被替换的咒文将完全消失。", "是", "否", () =>
        {
            mCurrentEditSpell.rune.Dispose();
            mCurrentEditSpell.rune = null;

            SP_SpellUpgrade_Spell[1].gameObject.SetActive(false);
            SP_SpellUpgrade_Spell[2].gameObject.SetActive(false);
			
			mIsCanControl = true;
        }, () =>
        {
			mIsCanControl = true;
        });
    }
    #endregion
    
    #region 老的一些方法
    /// <summary>
    /// Close button; Stop then plays the intro timeline backward and hides the menu at its end.
    /// </summary>
    private void OnQuitButton(GameObject go)
    {
		if(!mIsCanControl) return;
		
        Stop();
    }
    #endregion
}
