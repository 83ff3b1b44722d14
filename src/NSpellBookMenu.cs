/*
 * Shows the player's spells of one magic type on up to eight paper buttons, opens a detail page
 * for a chosen spell, and lets a rune from a scroll list be dragged onto that spell's rune slot.
 * Entering the menu selects type 0 and fills the scroll panel with one RuneNode per rune slot, up
 * to the configured limit. The rune prototypes report presses back through DragRune and
 * ShowRuneInformation. OnUpdateState follows the active drag each frame and, on release, either
 * shows rune info for a short tap or equips the rune if it was released over the rune slot.
 * m_editPaperButton is the shared state: OnBookPaperClick sets it, SelectMagicType clears it, and
 * several actions and RuneNode.isToggle depend on it.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game.Spell;
using Com.Data.Database;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using Com.Game;


public class NSpellBookMenu : NMenuUI
{
	#region Field

	/// <summary>
	/// Panels faded together by the alpha property; index 0 is read back as the current alpha, so
	/// the array must not be empty.
	/// </summary>
	public UIPanel[] panels;

	/// <summary>
	/// 这里高亮符文拖动到尚未启用编辑页面时，不显示作用。
	/// </summary>
	public UIPanel dragPanel;

	/// <summary>
	/// Scroll list of rune slots; its mouseEnabled is switched off while a drag or a popup is open
	/// and switched on again when they end.
	/// </summary>
	public NNScrollPanel runeScrollPanel;

	/// <summary>
	/// One entry per magic type, indexed by the type number passed to SelectMagicType.
	/// </summary>
	public List<MagicTypeButton> magicTypeButtons;

	/// <summary>
	/// 这页里的装备按钮设计的不好，尤其是原型节点的结构，太DANGER了。
	/// </summary>
	public List<SpellPaperButton> paperButtons;

	/// <summary>
	/// Visible in the paper list view and hidden in the spell detail view; spellContentRoot is
	/// toggled the opposite way.
	/// </summary>
	public GameObject paperRoot;

	public GameObject spellContentRoot;

	public UILabel spellNameLabel;

	public UISprite spellSymbol;

	/// <summary>
	/// 附魔的符文图片。
	/// </summary>
	public UISprite runeSymbol;

	/// <summary>
	/// 显示咒文等级的孔。
	/// </summary>
	public UISprite[] spellLevel;

	public UILabel upgradgeLabel;

	public UILabel spellComment;

	public UILabel spellType;

	public UILabel weatherType;

	public UILabel cost;

	public UILabel cooldown;

	/// <summary>
	/// Greyed out and made unclickable once the shown spell reaches level 5.
	/// </summary>
	public NGButton upgradgeButton;

	/// <summary>
	/// Shown below level 5, while upgradgeMaxRoot is shown at level 5 and above.
	/// </summary>
	public GameObject upgradgeRoot;

	public GameObject upgradgeMaxRoot;

	/// <summary>
	/// Index of the shown magic type, 0 to 4 as mapped by the object names in OnMagicTypeClick.
	/// </summary>
	private int m_magicType;

	private SpellPaperButton m_editPaperButton;

	/// <summary>
	/// A non-null value means a drag is in progress, which blocks new drags and rune info popups.
	/// </summary>
	private NSpellBookMenuRunePrototype m_dragRunePrototype;

	/// <summary>
	/// Pooled drag image spawned in DragRune and stopped and cleared when the touch ends.
	/// </summary>
	private NSpellBookMenuDragRune m_dragRune;

	/// <summary>
	/// Seconds since the drag began; a release before 0.2 counts as a tap and shows rune info
	/// instead.
	/// </summary>
	private float m_dragRuneTime = 0f;

	#endregion

	#region Property

	public float alpha
	{
		get 
		{ 
			return panels[0].alpha; 
		}
		set 
		{
			// The setter lets HOTween fade every panel at once by animating this one property.
			for (int i = 0; i < panels.Length; ++i) {
				panels[i].alpha = value; 
			}
		}
	}	

	public SpellPaperButton editPaperButton
	{
		get { return m_editPaperButton; }
	}

	public NSpellBookMenuRunePrototype dragRunePrototype
	{
		get { return m_dragRunePrototype; }
	}

	public NMenuUI returnMenuUI
	{
		get;
		set;
	}

	public override MenuSoundType soundType
	{
		get { return MenuSoundType.Menu; }
	}

	#endregion

	#region Method
	
	#region SuperMethod
	
	protected override void StartEnterAnimation()
	{
		base.StartEnterAnimation();

		// Forced, so the paper buttons are filled on every entry even when type 0 is already
		// selected.
		SelectMagicType(0, true);

		
		// 创建咒文滑动界面上的符文节点。
		int runeCount = GameSetting.info.runeLimit;

		SpellPackage pack = GameManager.IN.player.spellPackage;
		// Slots past pack.runeCount get a null rune and draw as empty; with a limit of 20 and 3
		// runes, nodes 1 to 3 hold runes and 17 are empty.
		for (int i = 0; i < runeCount; ++i) {			
			Rune rune = null;
			if (i < pack.runeCount) {
				rune = pack.GetRuneAt(i);
			}
			var node = new NSpellBookMenuRunePrototype.RuneNode(this.runeScrollPanel, this, rune);			
			this.runeScrollPanel.AddNode(node);
		}

		this.runeScrollPanel.ScrollToNow(0f);
		this.runeScrollPanel.DisableNodeFadeOut();
		this.runeScrollPanel.scrollSpeed = GameSetting.info.spellBookMenuScrollSpeed;
		this.runeScrollPanel.lerpSpeed = GameSetting.info.spellBookMenuSmoothSpeed;
		this.runeScrollPanel.nodeSpeed = GameSetting.info.spellBookMenuNodeSpeed;

		float destY = 0f;
		float time = GameSetting.info.menuFadeSpeed;

		// Starts 200 units below rest and slides up to destY, while alpha tweens from its current
		// value to 1.
		TransformHelper.LocalPositionY(this.transform, -200f + destY);
		HOTween.To(this.transform, time, new TweenParms()
		.Prop("localPosition", new PlugVector3Y(destY))
		.Ease(EaseType.EaseOutExpo));

		// Only when the fade-in finishes does the state switch to Update, so OnUpdateState input
		// waits for the animation.
		HOTween.To(this, time, "alpha", 1)
		.ApplyCallback(CallbackType.OnComplete, delegate 
		{ 
			m_state = MenuState.Update; 
		});
	
	}

	protected override void StartExitAnimation()
	{
		base.StartExitAnimation();

		float time = GameSetting.info.menuFadeSpeed;

		// Mirrors the entry animation; Stop runs only when the fade-out completes.
		HOTween.To(this.transform, time, new TweenParms()
		.Prop("localPosition", new PlugVector3Y(-200f))
		.Ease(EaseType.EaseOutExpo));

		HOTween.To(this, time, "alpha", 0)
		.ApplyCallback(CallbackType.OnComplete, delegate 
		{ 
			Stop(); 
		});


	}

	public override void Stop()
	{
		// Nodes are added again on every entry in StartEnterAnimation, so they are removed here.
		runeScrollPanel.Clear();
		base.Stop();
	}

	protected override void OnUpdateState()
	{
		base.OnUpdateState();

		if (Input.GetKeyDown(KeyCode.Escape)) {
			Exit();
			return;
		}

		float destY = 0f;

		// Pins the menu at its rest height every frame while updating.
		TransformHelper.LocalPositionY(this.transform, destY);

		UIToken.IN.ToggleSingleToken(GameToken.SpellBook);

		if (m_dragRunePrototype) {
			m_dragRuneTime += Timer.appDeltaTime;
			runeScrollPanel.mouseEnabled = false;
			// The drag image stays hidden for the first 0.2 seconds so a quick tap does not flash
			// it.
			if (m_dragRuneTime >= 0.2f && m_dragRune.gameObject.activeSelf == false) {
				m_dragRune.gameObject.SetActive(true);			
			}			

			// Releasing the touch ends the drag within this same frame.
			if (Toucher.isTouch == false) {
				GameAudioManager.PlaySound("拾起（拖动时）");
				runeScrollPanel.mouseEnabled = true;
				var node = m_dragRunePrototype.node as NSpellBookMenuRunePrototype.RuneNode;
				// A short press becomes an info popup, and scroll input stays off until that popup
				// closes.
				if (node != null && m_dragRuneTime < 0.2f) {
					runeScrollPanel.mouseEnabled = false;
					var menu = NCommentMenu.ShowMenu();
					menu.ShowRuneInformationView(m_dragRunePrototype.cacheTransform.position, node.rune, false).SetExitEvent(delegate 
					{
						runeScrollPanel.mouseEnabled = true;
					});
				}

				// A rune is equipped only when a spell page is open and the release point falls
				// inside the rune slot sprite's bounds.
				if (m_editPaperButton != null) {
					// 鼠标在咒文列表上放开，判断是否放在咒文栏的符文。
					
					var spell = m_editPaperButton.spell;

					Bounds bounds = runeSymbol.GetGlobalBounds();
					if (GameTools.BoundTest(bounds, UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition))) {
						// If a rune is already equipped, a confirmation dialog opens; on confirm,
						// the old rune is unloaded before the new one is equipped, and cancel only
						// re-enables scroll input.
						if (spell.rune != null) {
							NInquiryMenu.Show(NInquiryMenu.Mode.EquipRune, delegate 
							{
								spell.UnloadRune();
								spell.EquipRune(node.rune);
								GameAudioManager.PlaySound("镶嵌咒文");
								GameManager.IN.player.spellPackage.RemoveRune(node.rune);
								node.rune = null;							
								UpdateSpellInformationView();							
							}, delegate 
							{
								runeScrollPanel.mouseEnabled = true;
							}, spell.rune.config.localizationName);
						}
						else {
							// An empty slot equips the rune at once; the rune leaves the package,
							// and setting node.rune to null redraws the list slot as empty.
							spell.EquipRune(node.rune);
							GameAudioManager.PlaySound("镶嵌咒文");
							GameManager.IN.player.spellPackage.RemoveRune(node.rune);
							node.rune = null;							
							UpdateSpellInformationView();							
						}
					
					}

				}

				// Clearing m_dragRunePrototype ends the drag and lets the next DragRune call start
				// a new one.
				node.isStartDrag = false;
				m_dragRune.Stop();
				m_dragRune = null;
				m_dragRunePrototype = null;

			}

		}

	}
	#endregion
	
	/// <summary>
	/// 切换魔法书界面的魔法类型。
	/// </summary>
	/// <param name="type"></param>
	public void SelectMagicType(int type, bool force)
	{
		/// 强制切换魔法类型。
		if (!force && m_magicType == type) 
			return;
		
		// Dropping the edit button leaves the detail page, and rune nodes will no longer be
		// filtered by a spell.
		m_magicType = type;
		m_editPaperButton = null;
		// Only the button at index type is enabled; all others are dimmed.
		for (int i = 0; i < magicTypeButtons.Count; ++i) {
			if (i == type) {
				magicTypeButtons[i].enable = true;
			}
			else {
				magicTypeButtons[i].enable = false;
			}
		}

		// 更改纸的界面。
		paperRoot.SetActive(true);

		// Always returns to the paper list view.
		spellContentRoot.SetActive(false);

		int cnt = 0;
		SpellPackage pack = GameManager.IN.player.spellPackage;
		// Matching spells fill the paper buttons in package order; if spells 2 and 5 have typeIdx
		// 1, they land in paperButtons[0] and paperButtons[1].
		for (int i = 0; i < pack.spells.Count; ++i) {
			var spell = pack.spells[i];
			if (spell.typeIdx == type) {
				SpellPaperButton button = paperButtons[cnt];
				button.Update(spell);
				++cnt;
			}
		}
		// 可用的咒文不足8种，剩下的咒文都是空白。
		for (int i = cnt; i < 8; ++i) {
			// Remaining buttons up to the eighth are cleared to blank paper.
			paperButtons[i].Update(null);
		}
	}

	public void UpdateSpellInformationView()
	{
		// Refreshes the detail page only while a spell page is open.
		if (m_editPaperButton != null && m_editPaperButton.spell != null) {
			UpdateSpellInformation(m_editPaperButton.spell);
		}
	}

	public void DragRune(NSpellBookMenuRunePrototype prototype)
	{
		// A drag starts only with a spell page open and no drag already running; isToggle rejects
		// empty slots and runes that do not match the spell.
		if (m_editPaperButton != null && m_dragRunePrototype == null) {
			var node = prototype.node as NSpellBookMenuRunePrototype.RuneNode;
			// 过滤无法使用的符文。
			if (node.isToggle) {
				m_dragRunePrototype = prototype;


				m_dragRune = PoolKit.ResPool("MenuElement/SpellBook/SpellBookMenuDragRune").SpawnMono<NSpellBookMenuDragRune>();
				// The drag image is parented to dragPanel and its scale is reset after spawning.
				m_dragRune.transform.parent = dragPanel.cachedTransform; // 这里拖动到除了这个之外的UI面板，无法显示咒文拖动图片。
				m_dragRune.transform.localScale = Vector3.one;
				m_dragRune.sprite.spriteName = node.rune.spriteName;
				m_dragRune.sprite.MakePixelPerfect();
				// Play fades the image in and marks the node as dragging when the fade completes.
				m_dragRune.Play(m_dragRunePrototype);

				m_dragRuneTime = 0f;

				GameAudioManager.PlaySound("拾起（拖动时）");
			}			
			
		}
	}

	public void ShowRuneInformation(NSpellBookMenuRunePrototype prototype)
	{
		// Ignored during a drag; empty slots open nothing.
		if (m_dragRunePrototype != null) {
			return;
		}

		var node = prototype.node as NSpellBookMenuRunePrototype.RuneNode;

		// 这里查看未解锁的符文信息。
		if (node.rune != null) {		
			runeScrollPanel.mouseEnabled = false;

			var menu = NCommentMenu.ShowMenu();
			menu.ShowRuneInformationView(prototype.cacheTransform.position, node.rune, false).SetExitEvent(delegate 
			{
				runeScrollPanel.mouseEnabled = true;
			});
		}
	}

	#endregion

	/// <summary>
	/// 更新咒文信息界面。
	/// </summary>
	/// <param name="spell"></param>
	private void UpdateSpellInformation(BaseSpell spell)
	{
		spellSymbol.spriteName = spell.spriteName;
		spellNameLabel.text = spell.config.localizationName;
		// Level 5 is treated as the cap: the upgrade button is disabled and the max-level root is
		// shown.
		if (spell.level >= 5) {
			upgradgeButton.mouseEnabled = false;
			upgradgeButton.sprite.color = Color.gray;
		}
		else {
			upgradgeButton.mouseEnabled = true;
			upgradgeButton.sprite.color = Color.white;
		}

		// The first spell.level of the five level holes are lit; level 3 lights holes 0 to 2.
		for (int i = 0; i < 5; ++i) {
			if (i < spell.level) {
				spellLevel[i].enabled = true;
			}
			else {
				spellLevel[i].enabled = false;
			}
		}   

		upgradgeRoot.SetActive(spell.level < 5);
		upgradgeMaxRoot.SetActive(spell.level >= 5);
		upgradgeLabel.text = spell.upgradgePrice + string.Empty;

		spellComment.text = spell.commentText;
		if (spell.rune != null) {
			runeSymbol.enabled = true;
			runeSymbol.spriteName = spell.rune.spriteName;
		}
		else {
			runeSymbol.enabled = false;
		}
		spellType.text = spell.config.localizationClass;
		spellType.color = spellType.color;
		// Types 0 and 4 show a fixed weather text from DataLibrary, and the other types use the
		// spell config's weather.
		if (spell.typeIdx == 0 || spell.typeIdx == 4) {
			weatherType.text = DataLibrary.IN.FindParam("本地化.天气类型.全天候").stringValue;
		}
		else {
			weatherType.text = spell.config.localizationWeather;
		}
		// Cost and cooldown are rounded to the nearest integer for display.
		cost.text = Mathf.RoundToInt(spell.cost) + string.Empty;
		cooldown.text = Mathf.RoundToInt(spell.cooldown) + string.Empty;
	}

	private void OnMagicTypeClick(GameObject go)
	{
		int current = m_magicType;
		// Maps the clicked object's name to a type index; an unknown name leaves the type
		// unchanged.
		switch(go.name) {
		case "魔法书_投射系":
			SelectMagicType(0, false);
			break;
		case "魔法书_火系":
			SelectMagicType(1, false);
			break;
		case "魔法书_雷系":
			SelectMagicType(2, false);
			break;
		case "魔法书_冰系":
			SelectMagicType(3, false);
			break;
		case "魔法书_风系":
			SelectMagicType(4, false);
			break;
		}

		// Only an actual change refreshes the rune list, because node greying depends on the edit
		// button.
		if (current != m_magicType) {
			// 这里释放了不应该释放的情况，很可能咒文编辑界面下会更新咒文列表。
			m_editPaperButton = null;
			runeScrollPanel.Refresh();
			GameAudioManager.PlaySound("系别切换");
		}
	}

	private void OnBookPaperClick(GameObject go)
	{
		// The paper index comes from the last character of the object name, 1-based: a name ending
		// in 3 selects paperButtons[2]. The name must end in a digit from 1 to 9.
		int idx = int.Parse(go.name[go.name.Length-1] + string.Empty) - 1;
		SpellPaperButton button = paperButtons[idx];
		// Blank papers are ignored.
		if (button.spell != null) {
			paperRoot.SetActive(false);
			spellContentRoot.SetActive(true);
			UpdateSpellInformation(button.spell);
			m_editPaperButton = button;
			// Redraws the rune nodes so their greying matches the newly chosen spell.
			runeScrollPanel.Refresh();
			GameAudioManager.PlaySound("换页");
		}
	}

	private void OnReturnSpellPaperView(GameObject go)
	{
		// Forcing the same type rebuilds the paper view and leaves the detail page.
		SelectMagicType(m_magicType, true);
		go.GetComponent<NGButton>().Reset();
		runeScrollPanel.Refresh();
		GameAudioManager.PlaySound("确定按钮");
	}

	private void OnRuneUnequip(GameObject go)
	{
		// The confirmation opens only when a rune is equipped, but the button sound below plays in
		// every case.
		if (m_editPaperButton != null && m_editPaperButton.spell != null && m_editPaperButton.spell.rune != null) {
			NInquiryMenu.Show(NInquiryMenu.Mode.UnEquipRune, delegate 
			{
				GameAudioManager.PlaySound("卸下咒文");
				m_editPaperButton.spell.DestoryEquipRune();
				UpdateSpellInformation(m_editPaperButton.spell);
			}, null, m_editPaperButton.spell.rune.config.localizationName);
		}

		GameAudioManager.PlaySound("确定按钮");
	}

	private void OnUpgradgeButtonClick(GameObject go)
	{
		if (m_editPaperButton != null && m_editPaperButton.spell != null && m_editPaperButton.spell.level < 5) {
			GameAudioManager.PlaySound("确定按钮");
			NInquiryMenu.Show(NInquiryMenu.Mode.Upgrade, delegate 
			{
				// Money is checked when the player confirms, not when the dialog opens; if it
				// falls short, the GetMoney dialog opens instead.
				if (GameManager.IN.player.money >= m_editPaperButton.spell.upgradgePrice) {
					GameManager.IN.player.money -= m_editPaperButton.spell.upgradgePrice;
					m_editPaperButton.spell.Upgrade();
					UpdateSpellInformation(m_editPaperButton.spell);
				}
				else {
					NInquiryMenu.Show(NInquiryMenu.Mode.GetMoney);
				}
			}, null, m_editPaperButton.spell.upgradeCommentText, m_editPaperButton.spell.upgradgePrice);
		}
	}


	private void OnLevelSlotClick(GameObject go)
	{
		// The upgrade description popup is offered only below level 5.
		if (m_editPaperButton != null && m_editPaperButton.spell != null && m_editPaperButton.spell.level < 5) {
			runeScrollPanel.mouseEnabled = false;
			var menu = NCommentMenu.ShowMenu();
			menu.ShowUpgradeView(go.transform.position, m_editPaperButton.spell.upgradeCommentText).SetExitEvent(delegate 
			{
				runeScrollPanel.mouseEnabled = true;
			});
		}
	}

	private void OnRuneSlotClick(GameObject go)
	{
		// An equipped rune shows its info, and an empty slot opens the ClickRuneSlot dialog; both
		// keep scroll input off until they close.
		if (m_editPaperButton != null && m_editPaperButton.spell != null) {
			if (m_editPaperButton.spell.rune != null) {
				runeScrollPanel.mouseEnabled = false;

				var menu = NCommentMenu.ShowMenu();
				menu.ShowRuneInformationView(go.transform.position, m_editPaperButton.spell.rune, false).SetExitEvent(delegate 
				{
					runeScrollPanel.mouseEnabled = true;
				});
			}
			else {
				runeScrollPanel.mouseEnabled = false;
				NInquiryMenu.Show(NInquiryMenu.Mode.ClickRuneSlot, delegate 
				{
					runeScrollPanel.mouseEnabled = true;
				});
			}
			
		}
	}

	private void OnBadgeStoreClick(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");

		// Scroll input comes back through the badge store's stop event.
		runeScrollPanel.mouseEnabled = false;
		NBadgeStoreMenu badgStoreMenu = SingletonBehavirour.GetInstance<NBadgeStoreMenu>();
		badgStoreMenu.Enter();
		badgStoreMenu.OnStopEvent = delegate 
		{
			runeScrollPanel.mouseEnabled = true;
		};
	}

	private void OnQuit(GameObject go)
	{
		GameAudioManager.PlaySound("确定按钮");
		Exit();
	}

	#region Nested

	[System.Serializable]
	public class MagicTypeButton
	{
		public bool enable
		{
			get { return button.color.a >= 1f; }
			// True paints the background, label and button white, and false paints all three dark
			// grey.
			set {				
				if (value) {
					background.color = Color.white;
					name.color = button.color = Color.white;
				}
				else {
					background.color = new Color(0.3f, 0.3f, 0.3f, 1f);
					name.color = button.color = background.color;
				}
			}
		}

		public UILabel name;

		public UISprite button;

		//背景se。
		public UISprite background;
	}

	/// <summary>
	/// 对咒文装载和显示做了简单封装，正是因为如此导致，下面很多方法似乎不是属于这个类的方法。
	/// </summary>
	[System.Serializable]
	public class SpellPaperButton 
	{

		public BaseSpell spell
		{
			get;
			private set;
		}

		public UISprite spellSprite;

		public UILabel spellName;

		public UILabel spellNameEn;

		/// <summary>
		/// A null spell shows the empty paper sprite and hides the icon and both names; otherwise
		/// English uses a separate upper-case label.
		/// </summary>
		public void Update(BaseSpell spell)
		{
			this.spell = spell;
			if (spell != null) {
				spellSprite.enabled = true;
				if (DataLibrary.activeLocalizationLanguage != LocalizationLanguage.English) {
					spellNameEn.enabled = false;
					spellName.enabled = true;
					spellName.text = spell.config.localizationName;
				}
				else {
					spellName.enabled = false;
					spellNameEn.enabled = true;
					spellNameEn.text = spell.config.localizationName.ToUpper();
				}
				
				spellSprite.spriteName = spell.spriteName;
				paperSprite.spriteName = "魔法书_有的卷";
			}
			else {
				spellSprite.enabled = false;
				spellNameEn.enabled = false;
				spellName.enabled = false;
				paperSprite.spriteName = "魔法书_空的卷";
			}
		}

		public void Dispose()
		{
			// Only releases the spell reference; the sprites keep their last state.
			spell = null;
		}

		public UISprite paperSprite;
	}

	#endregion
}
