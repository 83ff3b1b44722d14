/*
 * Drives the magic book menu. It lists the player's spells of one type across eight book slots,
 * shows rune elements in a grid, opens an edit view where runes are dragged onto a spell to equip
 * them, raises the spell level, and opens the badge store. Play builds the rune elements, fills
 * the book view, runs staggered entrance tweens and sets mIsReady when its last tween completes.
 * Every input handler returns early unless the menu is playing, mIsReady is set and
 * requestMenuHelper is not showing a dialog. Stop fades everything out, then disposes the rune
 * elements and gives control back to the campaign menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Game;
using Com.Game.Spell;
using Com.Motion.LeapLibrary;
using Easing = Com.Tween.TweenKit.Ease.Easing;

public class MagicBookMenuUI : MenuUI 
{
	public UIPanel Panel_Backgroud;
	public UILabel TL_PlayerBadgeNumber;
	public UIPanel Panel_ViewBackground;
	public UISprite SP_MagicBookViewBG;
	public UISprite SP_RuneViewBG;
	public UISprite SP_RunePropertyViewBG;
	public UIPanel Panel_MagicBookButtonView;
	public UISprite[] SP_MagicBookButton;
	public UISprite SP_GotoBadgetStoreButton;
	public UILabel TL_GotoBadgetStoreButton;
	public UIPanel Panel_MagicBookView;
	/// <summary>
	/// Play and UpdateMagicBookView index entries 0 to 7 of SP_MagicBook_BG, SP_MagicBook_Spell and
	/// TL_MagicBook_SpellName, so each array needs at least eight entries.
	/// </summary>
	public UISprite[] SP_MagicBook_BG;
	public UISprite[] SP_MagicBook_Spell;
	public UILabel[] TL_MagicBook_SpellName;
	public UIPanel Panel_MagicPropertyView;
	/// <summary>
	/// Entry 0 shows the spell, entry 1 the rune's equip sprite and entry 2 the rune's own sprite.
	/// </summary>
	public UISprite[] SP_MagicProperty_Spell;
	public UISprite[] SP_MagicProperty_Level;
	public UILabel TL_MagicProperty_UpgradePrice;
	public UISprite SP_MagicProperty_UpgradeButton;
	public UILabel TL_MagicProperty_UpgradeText;
	public UISprite SP_MagicProperty_BG;
	public UISprite SP_MagicProperty_DividingLine; 
	public UILabel[] TL_MagicProperty_PropertyField;
	public UILabel TL_MagicProperty_ReturnButton;
	public UILabel TL_MagicProperty_UnloadButton;
	public UISprite SP_MagicProperty_ReturnButton;
	public UISprite SP_MagicProperty_UnloadButton;
	public UIPanel Panel_RuneView;
	public UISprite SP_RuneSource;
	/// <summary>
	/// Indexed both by an element's slot and by its index in menuElements, so the two must line up.
	/// </summary>
	public UISprite[] SP_RuneSlot;
	public UISprite SP_SelectedSprite;
	public UIPanel Panel_RunePropertyView;
	public UISprite SP_RuneProperty_Rune;
	/// <summary>
	/// Entries 0 to 3 receive the rune's name, type, comment and gold text, in that order.
	/// </summary>
	public UILabel[] TL_RuneProperty_RuneComment;

	/// <summary>
	/// While this dialog is playing, Update skips element updates and every handler ignores input.
	/// </summary>
	public RequestMenuHelper requestMenuHelper;

	/// <summary>
	/// Gates input: cleared by Stop, UpdateSpellSprite and the badge store, and set again when
	/// their tweens or callbacks finish.
	/// </summary>
	private bool mIsReady = false;
	/// <summary>
	/// Index of the selected type button; only spells whose typeIdx equals it are listed.
	/// </summary>
	private int mMagicType = 0;
	/// <summary>
	/// Filtered spells, where index i is shown in book slot i.
	/// </summary>
	private List<BaseSpell> mSpells;
	/// <summary>
	/// True while the property (edit) view is shown; runes are then dragged instead of only
	/// selected.
	/// </summary>
	private bool mIsSpellEditView = false;
	private BaseSpell mEditSpell{get; set;}
	public BaseSpell editSpell{
		get {return mEditSpell;}
	}
	/// <summary>
	/// Released by Update as soon as no touch is active.
	/// </summary>
	private MagicBookMenuElement mDragElement = null;
	private MagicBookMenuElement mSelectedElement = null;

	public MagicBookMenuElement[] menuElements;
	/// <summary>
	/// Updated each frame with the live elements, disposed and cleared in Stop, and recreated in
	/// Play.
	/// </summary>
	public List<MagicBookMenuElement> destoryElements;

	void Awake() 
	{
		// Keeps the menu hidden until Play activates it.
		gameObject.SetActive(false);	
	}
	
	public override void Play()
	{
		base.Play();
		gameObject.SetActive(true);
		
		TL_PlayerBadgeNumber.text = Singleton<GameManager>.IN.player.money+string.Empty;
		// Stop moves the menu 50 units up, so y is reset to 0 here before the entrance.
		Vector3 pos = transform.localPosition;
		pos.y = 0;
		transform.localPosition = pos;
		
		// Stop leaves these panels at alpha 0, so they are restored before their tweens run.
		Panel_Backgroud.alpha=1;
		Panel_ViewBackground.alpha=1;
		Panel_MagicBookButtonView.alpha=1;
		Panel_MagicBookView.alpha=1;
		Panel_MagicPropertyView.alpha=1;
		Panel_RuneView.alpha=1;
		Panel_RunePropertyView.alpha=1;
		
		mSpells = new List<BaseSpell>();
		
		gameObject.SetActive(true);
		
		mIsReady = false;
		mIsSpellEditView = false;
		mMagicType = 0;
		
		// A fresh 20-slot array each time. Play never writes into it itself, and the elements from
		// the last run were disposed in Stop.
		menuElements = new MagicBookMenuElement[20];
		// Clears the selection first, so the rune property panel stays hidden when the player owns
		// no runes.
		SelectMenuElement(null);
		bool isFirst = false;
		for (int i = 0; i < Singleton<GameManager>.IN.player.spellPackage.runeCount; i++) 
		{
			Rune rune = Singleton<GameManager>.IN.player.spellPackage.GetRuneAt(i);
			var element = new MagicBookMenuElement();
			element.Initialize(this, rune);
			// FindSlot runs before selection because SelectMenuElement reads element.slot to place
			// the highlight.
			element.FindSlot();
			
			// Only the first rune is selected.
			if(!isFirst)
			{
				isFirst = true;
				SelectMenuElement(element);				
			}
		}
		destoryElements = new List<MagicBookMenuElement>();
		UpdateMagicBookView();
		
		// Each group starts 0.1 s after the previous one with a 0.4 s duration. The background
		// starts at 0, the book view at 0.1, the rune view at 0.2 and the rune property view at
		// 0.3.
		float d=0.4f;
		float delay=0.0f;
		Easing ease = new Easing(Ease.OutBack);
		LeapTween tl;
		
		tl = Leap.Move<UIPanelResolver>(Panel_Backgroud, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		tl = Leap.Move<UIPanelResolver>(Panel_Backgroud, "localPosition", d, new Vector2(0, -100), new Vector2(0, 0), ease).Delay(delay);
		tl.SimulateStartState();
		
		delay+=0.1f;
		
		tl = Leap.Move<UIWidgetResolver>(SP_MagicBookViewBG, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		// Slides the background up 100 units into its resting place.
		tl = Leap.Move<UIWidgetResolver>(SP_MagicBookViewBG, "localPosition", d, new Vector2(0, 31.7825f), new Vector2(0, 131.7825f), ease).Delay(delay);
		tl.SimulateStartState();
		
		delay+=0.1f;
		
		tl = Leap.Move<UIWidgetResolver>(SP_RuneViewBG, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		tl = Leap.Move<UIWidgetResolver>(SP_RuneViewBG, "localPosition", d, new Vector2(0, -293.1087f), new Vector2(0, -193.1087f), ease).Delay(delay);
		tl.SimulateStartState();
		
		delay+=0.1f;
		
		tl = Leap.Move<UIWidgetResolver>(SP_RunePropertyViewBG, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		tl = Leap.Move<UIWidgetResolver>(SP_RunePropertyViewBG, "localPosition", d, new Vector2(0, -447.2582f), new Vector2(0, -347.2582f), ease).Delay(delay);
		tl.SimulateStartState();
		
		for(int i=0; i < SP_MagicBookButton.Length; ++i)
		{
			var button = SP_MagicBookButton[i];		
			delay+=0.1f;

			tl = Leap.Move<UIWidgetResolver>(button, "alpha", d, 0, 1f, ease).Delay(delay);
			tl.SimulateStartState();

			Vector2 pos2 = button.cachedTransform.localPosition;
			
			// Each type button slides in from 20 units to the right of its placed position.
			tl = Leap.Move<UIWidgetResolver>(button, "localPosition", d, pos2+new Vector2(20, 0), pos2, ease).Delay(delay);
			tl.SimulateStartState();
		}
		
		delay+=0.1f;
		
		tl = Leap.Move<UIWidgetResolver>(SP_GotoBadgetStoreButton, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		tl = Leap.Move<UIWidgetResolver>(TL_GotoBadgetStoreButton, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		for(int i=0; i < 8; ++i)
		{
			var bgSprite = SP_MagicBook_BG[i];
			var spellSprite = SP_MagicBook_Spell[i];
			var label = TL_MagicBook_SpellName[i];

			delay+=0.1f;

			tl = Leap.Move<UIWidgetResolver>(bgSprite, "alpha", d, 0, 1f, ease).Delay(delay);
			tl.SimulateStartState();
			
			// Book slots shrink from twice their size to normal. Each name label fades in only
			// after its slot's 0.4 s grow has ended.
			tl = Leap.Move<UIWidgetResolver>(bgSprite, "pixelScale", d, new Vector2(2, 2), Vector2.one, ease).Delay(delay);
			tl.SimulateStartState();
			
			tl = Leap.Move<UIWidgetResolver>(spellSprite, "alpha", d, 0, 1f, ease).Delay(delay);
			tl.SimulateStartState();
			
			tl = Leap.Move<UIWidgetResolver>(spellSprite, "pixelScale", d, new Vector2(2, 2), Vector2.one, ease).Delay(delay);
			tl.SimulateStartState();
			
			tl = Leap.Move<UIWidgetResolver>(label, "alpha", d, 0, 1f, ease).Delay(delay+d);
			tl.SimulateStartState();
		}
		
		delay+=0.1f;
		
		for(int i=0; i<menuElements.Length; ++i)
		{
			MagicBookMenuElement element = menuElements[i];
			if(element != null)
			{
				tl = Leap.Move<UIWidgetResolver>(element.sprite, "alpha", d, 0, 1f, ease).Delay(delay);
				tl.SimulateStartState();
				
				// Uses the world position of SP_RuneSlot[i], so rune i rises 0.05 world units into
				// its slot.
				Vector2 pos2 = SP_RuneSlot[i].cachedTransform.position;
				tl = Leap.Move<UIWidgetResolver>(element.sprite, "position", d, pos2+new Vector2(0, -0.05f), pos2, ease).Delay(delay);
				tl.SimulateStartState();
			}
		}

		tl = Leap.Move<UIWidgetResolver>(SP_SelectedSprite, "alpha", d, 0, 1f, ease).Delay(delay+d);
		tl.SimulateStartState();
		
		delay+=0.1f;
		
		tl = Leap.Move<UIPanelResolver>(Panel_RunePropertyView, "alpha", d, 0, 1f, ease).Delay(delay);
		tl.SimulateStartState();
		
		// The completion hook sits on the tween created just above, the rune property panel fade.
		// With n buttons it ends at 1.8 + 0.1n s, while the last name label ends at 2.0 + 0.1n s,
		// so input opens a little before every tween has finished.
		tl = Leap.lastTween;
		tl.CompleteEvent(tween => 
        {
			mIsReady = true;
		});
	}
	
	public override void Stop()
	{
		// Blocks input for the whole exit animation.
		mIsReady = false;
		
		float d=0.2f;
		float delay=0.0f;
		Easing ease = new Easing(Ease.InBack);		
		
		Vector3 startPos = transform.localPosition;
		// Subtracting (0, -50, 0) adds 50 to y, so the menu rises 50 units as it fades.
		LeapTween tl = Leap.Move<TransformResolver>(transform, "localPosition", d, startPos, startPos-new Vector3(0, -50, 0), ease).Delay(delay);

		tl = Leap.Move<UIPanelResolver>(Panel_Backgroud, "alpha", d, 1, 0, ease).Delay(delay);
		tl = Leap.Move<UIPanelResolver>(Panel_ViewBackground, "alpha", d, 1, 0, ease).Delay(delay);

		tl = Leap.Move<UIPanelResolver>(Panel_MagicBookButtonView, "alpha", d, 1, 0, ease).Delay(delay);

		tl = Leap.Move<UIPanelResolver>(Panel_MagicBookView, "alpha", d, 1, 0, ease).Delay(delay);
		
		tl = Leap.Move<UIPanelResolver>(Panel_MagicPropertyView, "alpha", d, 1, 0, ease).Delay(delay);
		
		tl = Leap.Move<UIPanelResolver>(Panel_RuneView, "alpha", d, 1, 0, ease).Delay(delay);
		tl = Leap.Move<UIPanelResolver>(Panel_RunePropertyView, "alpha", d, 1, 0, ease).Delay(delay);
		
		// Every exit tween shares the same duration and delay, so cleanup waits for the last one
		// created.
		tl = Leap.lastTween;
		tl.CompleteEvent(tween => 
        {
			gameObject.SetActive(false);
			mSpells.Clear();
			base.Stop();
			
			for (int i = 0; i < menuElements.Length; i++) 
			{
				MagicBookMenuElement element = menuElements[i];
				if (element != null) 
				{
					element.Dispose();
					// Slots are nulled so later loops over menuElements skip the disposed
					// elements.
					menuElements[i] = null;
				}
			}	
			
			for (int i = 0; i < destoryElements.Count; i++) 
			{
				MagicBookMenuElement element = destoryElements[i];
				if (element != null)
					element.Dispose();
			}	
			destoryElements.Clear();

			// Hands input back to the campaign menu.
			Singleton<MainMenuManager>.IN.campaignMenuUI.SetControlable(true);
		});
	}
	
	protected override void Update()
	{
		base.Update();
		if(isPlaying)
		{
			// The badge count refreshes every frame, even before the menu is ready.
			TL_PlayerBadgeNumber.text = Singleton<GameManager>.IN.player.money+string.Empty;

			if(!mIsReady)
				return;
			
			if(requestMenuHelper.isPlaying)
				return;
			
			foreach(MagicBookMenuElement element in menuElements)
			{
				if(element != null)
					element.Update();			
			}	
			
			// Iterates a copy, so the list can change during the loop without breaking
			// enumeration.
			MagicBookMenuElement[] destoryArray = destoryElements.ToArray();;
			foreach(MagicBookMenuElement element in destoryArray)
			{
				if(element != null)
					element.Update();			
			}	
			
			// A drag ends once no touch is active.
			if(mDragElement != null && !Toucher.isTouch)
			{
				mDragElement.StopDrag();
				mDragElement = null;
			}
		}
	}

	public void UpdateMagicBookView()
	{
		// Shows the book view and hides the property view.
		Panel_MagicBookView.gameObject.SetActive(true);
		Panel_MagicPropertyView.gameObject.SetActive(false);

		mSpells.Clear();
		for(int i=0; i < Singleton<GameManager>.IN.player.spellPackage.spells.Count; ++i)
		{
			var spell = Singleton<GameManager>.IN.player.spellPackage.spells[i];
			if(spell.typeIdx == mMagicType)
			{
				mSpells.Add(spell);
			}
		}
		
		for(int i=0; i < SP_MagicBookButton.Length; ++i)
		{
			UISprite buttonSprite = SP_MagicBookButton[i];
			// Swaps each button sprite between its selected and unselected name variants. If
			// mMagicType is 1, button 1 gets the selected variant and all others the unselected
			// one. Replace does nothing when a name is already in the target state.
			if(i != mMagicType)
			{
				string selectedName = buttonSprite.spriteName;
				selectedName = selectedName.Replace("（选中）", "（未选中）");
				buttonSprite.spriteName = selectedName;
			}
			else
			{
				string selectedName = buttonSprite.spriteName;
				selectedName = selectedName.Replace("（未选中）", "（选中）");
				buttonSprite.spriteName = selectedName;
			}
		}
		
		// Only the first eight matching spells are shown; empty slots hide their sprite and clear
		// their label.
		for(int i=0; i < 8; ++i)
		{
			UISprite spellSprite = SP_MagicBook_Spell[i];
			UILabel spellNameLabel = TL_MagicBook_SpellName[i];
			if(i < mSpells.Count)
			{
				BaseSpell spell = mSpells[i];
				spellSprite.gameObject.SetActive(true);
				spellSprite.spriteName = spell.spriteName;
				spellSprite.MakePixelPerfect();
				spellNameLabel.text = spell.config.name;
			}
			else
			{
				spellSprite.gameObject.SetActive(false);
				spellNameLabel.text = string.Empty;
			}
		}
		
		// In the book view every rune is white and draggable, undoing the greying done by the
		// property view.
		foreach(MagicBookMenuElement element in menuElements)
		{
			if(element != null)
			{
				element.sprite.color = Color.white;
				element.SetIsCanDrag(true);
			}
		}	

		Debug.Log("UpdateMagicBookView");
	}
	
	public UISprite CloneRuneSprite()
	{
		// Clones the rune template into the rune panel at the template's scale. It starts at alpha
		// 0, so the caller must fade it in.
		GameObject clone = (GameObject)Instantiate(SP_RuneSource.gameObject);
		UISprite cloneSprite = clone.GetComponent<UISprite>();
		Panel_RuneView.AddWidgetToPanel(cloneSprite);
		cloneSprite.cachedTransform.localScale = SP_RuneSource.cachedTransform.localScale;
		cloneSprite.alpha = 0;
		cloneSprite.gameObject.SetActive(true);
		return cloneSprite;
	}
	
	/// <summary>
	/// Stores the spell as the edit target and switches to the property view. Runes the spell
	/// cannot equip are greyed out and locked against dragging.
	/// </summary>
	public void UpdateMagicPropertyView(Com.Game.Spell.BaseSpell spell)
	{
		this.mEditSpell =spell;
		
		Panel_MagicBookView.gameObject.SetActive(false);
		Panel_MagicPropertyView.gameObject.SetActive(true);
		
		SP_MagicProperty_Spell[0].spriteName = spell.spriteName;
		var rune = spell.rune;
		// Without a rune, both rune sprites are hidden by alpha rather than deactivated, so
		// UpdateSpellSprite can fade them back in.
		if(rune != null)
		{
			SP_MagicProperty_Spell[1].alpha = 1;
			SP_MagicProperty_Spell[2].alpha = 1;
			SP_MagicProperty_Spell[1].spriteName = rune.equipSpriteName;
			SP_MagicProperty_Spell[2].spriteName = rune.spriteName;
		}
		else
		{
			SP_MagicProperty_Spell[1].alpha = 0;
			SP_MagicProperty_Spell[2].alpha = 0;	
		}

		UpdateSpellLevel();
		TL_MagicProperty_UpgradePrice.text = spell.config.price+string.Empty;
		
		foreach(MagicBookMenuElement element in menuElements)
		{
			if(element != null)
			{
				if(mEditSpell.IsCanEquip(element.rune))
				{
					element.sprite.color = Color.white;
					element.SetIsCanDrag(true);						
				}
				else
				{
					element.sprite.color = new Color32(40,40,40,255);	
					element.SetIsCanDrag(false);
				}
			}
		}							
	}
	
	/// <summary>
	/// Shows level sprites 0 to level. Level 0 shows one sprite and level 2 shows all three.
	/// </summary>
	private void UpdateSpellLevel()
	{
		int currentLv = mEditSpell.level;
		
		for(int i=0; i < 3; ++i)
		{
			UISprite levelSprite = SP_MagicProperty_Level[i];
			if(i <= currentLv)
			{
				levelSprite.gameObject.SetActive(true);				
			}
			else
			{
				levelSprite.gameObject.SetActive(false);
			}

		}
	}
	
	
	/// <summary>
	/// Passing null clears the selection, the rune property panel and the highlight.
	/// </summary>
	public void SelectMenuElement(MagicBookMenuElement element)
	{
		mSelectedElement = element;
		if(element != null)
		{	
			UpdateRunePropertyView(element.rune);
			Panel_RunePropertyView.enabled = true;
			SP_SelectedSprite.enabled = true;
			Vector3 pos = SP_RuneSlot[element.slot].cachedTransform.position;
			// Moves the highlight to the element's slot but keeps the highlight's own depth.
			pos.z = SP_SelectedSprite.cachedTransform.position.z;
			SP_SelectedSprite.cachedTransform.position = pos;
		}
		else
		{
			UpdateRunePropertyView(null);
			Panel_RunePropertyView.enabled = false;
			SP_SelectedSprite.enabled = false;
		}		
	}
	
	public void UpdateRunePropertyView(Rune rune)
	{
		if(rune != null)
		{
			SP_RuneProperty_Rune.gameObject.SetActive(true);
			for(int i=0; i < TL_RuneProperty_RuneComment.Length; ++i)
			{
				TL_RuneProperty_RuneComment[i].gameObject.SetActive(true);
			}
			
			SP_RuneProperty_Rune.spriteName = rune.spriteName;
			TL_RuneProperty_RuneComment[0].text = rune.nameText;
			TL_RuneProperty_RuneComment[1].text = rune.typeText;
			TL_RuneProperty_RuneComment[2].text = rune.commentText;
			TL_RuneProperty_RuneComment[3].text = rune.goldText;
		}
		else
		{			
			SP_RuneProperty_Rune.gameObject.SetActive(false);
			for(int i=0; i < TL_RuneProperty_RuneComment.Length; ++i)
			{
				TL_RuneProperty_RuneComment[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Copies the background's depth into the point, so the check tests only x and y against the
	/// property background.
	/// </summary>
	public bool IsTouchRuneLoadSlot(Vector3 wpos)
	{
		Bounds bounds = SP_MagicProperty_BG.bounds;
		wpos.z = bounds.center.z;
		return bounds.Contains(wpos);
	}
	
	public void EquipRuneToSpell(Rune rune)
	{
		// Does nothing when no spell is being edited. A null rune is passed by the unequip handler
		// to clear the spell's rune.
		if(mEditSpell != null)
		{
			this.mEditSpell.EquipRune(rune);
			UpdateMagicPropertyView(mEditSpell);
		}		
	}
	
	/// <summary>
	/// Animates the rune sprites in the property view and blocks input until the animation ends.
	/// isContainRune is read when this runs, so the branch follows whether the spell holds a rune
	/// at that moment.
	/// </summary>
	public void UpdateSpellSprite(Rune rune)
	{
		if(mEditSpell != null)
		{
			mIsReady = false;
			
			Easing ease = new Easing(Ease.InOutQuint);
			// Stops earlier tweens on both sprites so overlapping fades cannot fight.
			Leap.KillTweenOf(SP_MagicProperty_Spell[1]);
			Leap.KillTweenOf(SP_MagicProperty_Spell[2]);
            if(rune != null)
            {
                // Replacing a rune fades the old sprites out in 0.1 s and swaps the names when
                // that fade ends. The new ones fade in over the next 0.1 s.
                if (mEditSpell.isContainRune) {
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [1], "alpha", 0.1f, SP_MagicProperty_Spell [1].alpha, 0, ease);
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [2], "alpha", 0.1f, SP_MagicProperty_Spell [2].alpha, 0, ease).CompleteEvent (tween => {
                        SP_MagicProperty_Spell [1].spriteName = rune.equipSpriteName;
                        SP_MagicProperty_Spell [2].spriteName = rune.spriteName;
                    });
	
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [1], "alpha", 0.1f, 0, 1, ease).Delay (0.1f);
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [2], "alpha", 0.1f, 0, 1, ease).Delay (0.1f).CompleteEvent (tween => {
                        mIsReady = true;
                    }); 
                } 
                else 
                {
				
                    // There is nothing to fade out, so the sprites are swapped at once and faded
                    // in.
                    SP_MagicProperty_Spell [1].spriteName = rune.equipSpriteName;
                    SP_MagicProperty_Spell [2].spriteName = rune.spriteName;
				
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [1], "alpha", 0.1f, 0, 1, ease);
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [2], "alpha", 0.1f, 0, 1, ease).CompleteEvent (tween => {
                        mIsReady = true;
						Debug.Log ("mIsReady");
                    });
                }
            }
            else
            {
                // Removing a rune fades the sprites out if one was shown; otherwise input is
                // released at once.
                if (mEditSpell.isContainRune) {
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [1], "alpha", 0.1f, SP_MagicProperty_Spell [1].alpha, 0, ease);
                    Leap.Move<UIWidgetResolver> (SP_MagicProperty_Spell [2], "alpha", 0.1f, SP_MagicProperty_Spell [2].alpha, 0, ease).CompleteEvent (tween => {
                        mIsReady = true;
                    });
                }
                else
                {
                    mIsReady = true;
                }
            }
		}
	}
	
	private void OnRuneClick(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// In the edit view a tap on a rune starts dragging it and selects it. Otherwise it only
		// selects the rune.
		if(mIsSpellEditView)
		{
			foreach(MagicBookMenuElement element in menuElements)
			{
				if(element != null && element.sprite.gameObject == go)
				{
					element.StartDrag();
					mDragElement = element;
					SelectMenuElement(element);
					return;
				}
			}
		}
		else
		{
			foreach(MagicBookMenuElement element in menuElements)
			{
				if(element != null && element.sprite.gameObject == go)
				{
					UpdateRunePropertyView(element.rune);
					SelectMenuElement(element);
					return;
				}				
			}	
		}
	}
	
	private void OnSpellTypeClick(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// Maps the tapped button to its index, makes that the spell type and returns to the book
		// view.
		for(int i=0; i < SP_MagicBookButton.Length; ++i)
		{
			UISprite buttonSprite = SP_MagicBookButton[i];
			if(buttonSprite.gameObject == go)
			{
				this.mMagicType = i;
				mIsSpellEditView = false;
				
				UpdateMagicBookView();
				return;
			}
		}
	}
	
	private void OnSpellEdit(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		for(int i=0; i < SP_MagicBook_BG.Length; ++i)
		{
			// Taps on empty book slots are ignored. With 3 spells, the loop returns at i = 3
			// before reaching a tapped slot 5.
			if(i >= mSpells.Count)
				return;
			
			UISprite UISprite = SP_MagicBook_BG[i];
			if(UISprite.gameObject == go)
			{
				mIsSpellEditView = true;
				UpdateMagicPropertyView(mSpells[i]);
				return;
			}
		}
	}
	
	private void OnSpellUpgrade(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		if(mEditSpell != null)
		{
			// Level stops at 2, which matches the three level sprites.
			if(mEditSpell.level < 2)
			{
				mEditSpell.level++;
				UpdateSpellLevel();
			}
		}
	}
	
	private void OnSpellEditReturn(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// Only acts in the edit view; it returns to the book view.
		if(mIsSpellEditView)
		{
			mIsSpellEditView = false;
			UpdateMagicBookView();			
		}
	}
	
	private void OnSpellEditUnequip(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// Asks for confirmation before removing the rune. On yes, the spell's rune is cleared and
		// the view refreshed, and then DestoryEquipRune is called on the spell.
		if(mIsSpellEditView && mEditSpell.isContainRune)
		{
			requestMenuHelper.Play("确定要卸下咒文？被替换的咒文将完全消失。", "是", "否", ()=>{
				this.EquipRuneToSpell(null);
				mEditSpell.DestoryEquipRune();
			}, null);			
		}
	}
	
	private void OnSpellRuneSlotPress(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// When the spell has no rune, tapping its slot explains that a rune must be dragged there.
		if(mIsSpellEditView && !mEditSpell.isContainRune)
		{
			requestMenuHelper.Play("将咒文拖动到此处进行镶嵌。", "好的", null);
		}
	}
	
	private void OnBadgeStorePlay(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		// This menu stays locked while the badge store is open and unlocks when the store's stop
		// completes.
		mIsReady = false;
		Singleton<MainMenuManager>.IN.badgeStoreMenuUI.Play();
		Singleton<MainMenuManager>.IN.badgeStoreMenuUI.OnStopComplete = new System.Action(()=>{
			mIsReady = true;
		});
	}
	
	private void OnQuitButton(GameObject go)
	{
		if(!isPlaying)
			return;
		if(!mIsReady)
			return;
		if(requestMenuHelper.isPlaying)
			return;
		
		Stop();
	}
}
