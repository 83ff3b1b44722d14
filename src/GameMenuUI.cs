/*
 * Runs the in-game spell bar, where each SpellElement in allSpells is drawn as a button and its
 * list index decides which slot sprite it glides to. Each OnUpdate refreshes the mana and crystal
 * labels, lets UpdateSlot settle buttons on their slots, lets HandleDragState move or drop the
 * held button, then updates every element. Button presses reach OnSpellButtonClick, which either
 * picks up a button while spellMenuUI is playing or casts its spell. Removing a button disposes it
 * and re-sorts the list by x so the rest close the gap.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game;
using Code.Tool;
using Com.Game.Spell;
using Com.Motion.LeapLibrary;
using Code.Actor;



public class GameMenuUI : MenuUI
{
    public Com.Game.BaseGame game
    {
        get
        {
            return Com.Game.BaseGame.runtimeGame;
        }
    }

    
    public RuntimeSpellMenuUI spellMenuUI;

	public UILabel   TL_PlayerMagic;
	public UILabel   TL_PlayerMagicAdd;
    public UILabel   TL_PlayerCrystalCount;

    public UISprite SP_SpellSlotBG;
    [CallFunction("SortSlot", "自动排列魔法槽")]
    public UISprite[] SP_SpellSlot;
    /// <summary>
    /// 技能BUTTON显示，拖拽的超出技能菜单栏时的容器
    /// </summary>
    public UIPanel PANEL_SpellRoot;

    /// <summary>
    /// Pairs a RuntimeSpellMenuElement with its bar sprite and a pooled SpellElementHelper that
    /// draws cooldown, cost, block state and weather bar; timers only advance in Update.
    /// </summary>
    [System.Serializable]
    public class SpellElement
    {
        private RuntimeSpellMenuElement mElement;
        private UISprite _mSpellSprite;
        private SpellElementHelper mHelper;
        /// <summary>
        /// Seconds left of the block set by Block(); Update keeps decrementing it past zero, so
        /// isBlock is just a positive check.
        /// </summary>
        private float mBlockTime;
        private bool mToggle;
        private float mCooldownDuration;
        private float mCooldownTime;

        /// <summary>
        /// Set true by UpdateSlot once the button has snapped onto its slot; cleared on every
        /// re-sort so the button animates again.
        /// </summary>
        public bool isStatic { get; set; }
        
        public bool isBlock
        {
            get
            {
                return mBlockTime > 0f;
            }
        }

        public RuntimeSpellMenuElement spellElement
        {
            get
            {
                return mElement;
            }
        }

        public UISprite spellSprite
        {
            get
            {
                return _mSpellSprite;
            }
        }

        public Com.Game.Spell.BaseSpell spell
        {
            get
            {
                return mElement.spell;
            }
        }

        public bool isCooldowning
        {
            get
            {
                return mCooldownDuration > 0;
            }
        }

        public bool IsShowWeatherBar
        {
            get { return mHelper.isShowWeather; }

            set { mHelper.isShowWeather = value; }
        }


        /// <summary>
        /// Spawns the helper from the resource pool, binds it to panel, sprite and spell, and
        /// routes its weather buttons back into this element.
        /// </summary>
        public SpellElement(UIPanel panel,RuntimeSpellMenuElement element, UISprite spellSprite)
        {
            mElement = element;
            _mSpellSprite = spellSprite;
            mHelper = PoolKit.ResPool("Other/技能菜单栏魔法按钮控件").SpawnMono<SpellElementHelper>();
            mHelper.Init(panel,spellSprite, mElement.spell);
            mHelper.OnWeatherBtnClick = this.OnWeatherBtnClick;
        }

        /// <summary>
        /// Ignored while blocked, cooling down or refused by SpellTools. Otherwise spawns the spell
        /// and queues a weather change for the spawned actor's duration; the index is shifted by
        /// one, so type 0 becomes WeatherType value 1.
        /// </summary>
        private void OnWeatherBtnClick(int type)
        {
            if (isBlock || !SpellTools.IsSpellCanSpawn(spell) || isCooldowning)
            {
                return;
            }


            MagicActor_Wind_ChangeOfWeather windChangeOfWeather =
                spell.Spawn(this) as MagicActor_Wind_ChangeOfWeather;

            Environment env = Com.Game.BaseGame.runtimeGame.environment;

            env.AddWeatherChange(this, (WeatherType)(type+1), windChangeOfWeather.GetDuration());
        }

        public void Block()
        {
            mBlockTime = 0.5f;
        }

        /// <summary>
        /// Only sets the duration; mCooldownTime returns to 0 when a cooldown completes in Update,
        /// not here.
        /// </summary>
        public void CoolDown(float time)
        {
            mCooldownDuration = time;
        }

        public void SetAutoMode(bool isToggle)
        {
            this.mHelper.SetAutoMode(isToggle);
        }

        /// <summary>
        /// Shortens a running cooldown to 0.01 s so it ends once accumulated time passes that, and
        /// resets the helper's skill display.
        /// </summary>
        public void StopCooldown()
        {
            if (isCooldowning)
            {
                CoolDown(0.01f);
                mHelper.ResetSkill();
            }
        }

        /// <summary>
        /// Re-places the helper on the sprite's world position every frame because UpdateSlot and
        /// HandleDragState keep moving the sprite.
        /// </summary>
        public void Update()
        {
            GameTools.Move(mHelper.transform, _mSpellSprite.cachedTransform.position);
            if (mHelper.cacheGameObject.activeSelf == false)
            {
                mHelper.cacheGameObject.SetActive(true);
            }
            
            if (mCooldownDuration != 0)
            {
                mCooldownTime += Timer.appDeltaTime;
                // Progress is elapsed over duration clamped to 0..1; a 2 s cooldown at 0.5 s gives
                // 0.25, and past 2 s both counters reset so isCooldowning turns false.
                float p = mCooldownTime / mCooldownDuration;
                p = Mathf.Clamp01(p);
                mHelper.UpdateMaskProgress(p);
                if (mCooldownTime > mCooldownDuration)
                {
                    mCooldownDuration = 0;
                    mCooldownTime = 0;
                }
            }
            else
            {
                mHelper.UpdateMaskProgress(0);
            }

            mHelper.UpdateCostText(Mathf.RoundToInt(mElement.spell.cost));

            mBlockTime -= Timer.appDeltaTime;

            mHelper.UpdateBlock(mBlockTime > 0f);



            mHelper.UpdateWeatherBar();

            mHelper.UpdateSpell();

            mHelper.Update();
        }

        /// <summary>
        /// The sprite is tweened on alpha and pixelScale, and its GameObject is destroyed when the
        /// tween held in Leap.lastTween after both Move calls completes.
        /// </summary>
        public void Dispose()
        {
            if (mHelper != null)
            {
                mHelper.Dispose();
                mHelper = null;
            }

            Leap.Move<UIWidgetResolver>(_mSpellSprite, "alpha", 0.5f, 1f, 0f, new Ease.Easing(Ease.InOutBack));
            Leap.Move<UIWidgetResolver>(_mSpellSprite, "pixelScale", 0.5f, new Vector2(1f, 1f), new Vector2(0.01f, 0.01f), new Ease.Easing(Ease.InOutBack));
            
            Leap.lastTween.CompleteEvent(delegate(LeapTween tween)
            {
                Destroy(_mSpellSprite.gameObject);
                _mSpellSprite = null;
            });
        }
    }

    /// <summary>
    /// 存储技能组件的集合
    /// </summary>
    public List<SpellElement> allSpells;

    /// <summary>
    /// 已经选择的技能
    /// </summary>
    private SpellElement m_SelectedSpell;
    private float m_SelectedTime;

    /// <summary>
    /// 拉倒魔法槽的技能
    /// </summary>
    private SpellElement m_DragToBarSpell;


    /// <summary>
    /// Press handler wired by DragToBar; ignored during the spell ready phase or while the black
    /// hole helper plays. While spellMenuUI is playing it selects the pressed button for
    /// HandleDragState at depth 100, above all others.
    /// </summary>
    private void OnSpellButtonClick(GameObject go)
    {
        if (Com.Game.BaseGame.runtimeGame.isSpellReadyPhase)
        {
            return;
        }


        //如果黑洞正在运作，将不会进行操作
        BlackHoleHelper blackHoleHelper = Singleton<GameObjectReference>.IN.blackHoleHelper;
        if (blackHoleHelper.isPlaying) return;

        if (spellMenuUI.isPlaying)
        {
            for (int i = 0; i < allSpells.Count; i++)
            {
                SpellElement e = allSpells[i];
                if (e.spellSprite.gameObject == go)
                {
                    m_SelectedSpell = e;
                    break;
                }
            }

            if (m_SelectedSpell != null)
            {
                m_SelectedTime = 0;
                m_SelectedSpell.spellSprite.depth = 100;
                m_SelectedSpell.isStatic = false;
            }
        }
        else
        {
            SpellElement spellElement = allSpells.Find(o => o.spellSprite.gameObject == go);
            if (spellElement != null)
            {
                // The spell named 变天 never casts here; it only toggles its weather bar when
                // neither blocked nor cooling down, and casting happens in OnWeatherBtnClick.
                if (spellElement.spell.name == "变天")
                {
                    if (spellElement.isBlock == false && spellElement.isCooldowning == false)
                    {
                        spellElement.IsShowWeatherBar = !spellElement.IsShowWeatherBar;
                    }
                    
                    return;
                }



                if (!spellElement.isBlock)
                {
                    // 秤砣 with rune 锤出不穷 toggles: a found MagicActor_T_ChuiZi is stopped, tinted
                    // white and auto mode turned off; otherwise the spell spawns, tinted green,
                    // with auto mode on. This branch skips the IsSpellCanSpawn and cooldown
                    // checks.
                    if (spellElement.spell.name == "秤砣" && spellElement.spell.rune != null && spellElement.spell.rune.name == "锤出不穷")
                    {
                        Code.Actor.MagicActor_T_ChuiZi cz = null;
                        Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate(MagicActor m)
                        {
                            if (m is MagicActor_T_ChuiZi)
                            {
                                cz = m as MagicActor_T_ChuiZi;
                                return true;
                            }

                            return false;
                        });
                        if (cz != null)
                        {
                            spellElement.spellSprite.color = Color.white;
                            cz.Stop();
                            spellElement.SetAutoMode(false);
                            return;
                        }

                        spellElement.spellSprite.color = Color.green;
                        spellElement.spell.Spawn(spellElement);
                        OnSpellSpawnSuccess = null;
                        spellElement.SetAutoMode(true);
                    }
                    else
                    {
                        if (SpellTools.IsSpellCanSpawn(spellElement.spell) && !spellElement.isCooldowning)
                        {
                            // The callback clears itself when invoked, so it serves one spawn
                            // only.
                            OnSpellSpawnSuccess = delegate { OnSpellSpawnSuccess = null; };
                            spellElement.spell.Spawn(spellElement);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 处理技能状态  当技能已经被选中 且 手指还在按压屏幕时，就会根据手指触碰点发送移动命令
    /// </summary>
    private void HandleDragState()
    {
        if (m_SelectedSpell != null)
        {
            // Tested every frame against the slot background's collider bounds, with the pointer
            // converted to world space.
            bool isInBuffArea = GameTools.BoundTest(SP_SpellSlotBG.collider.bounds,
                                UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition));
            if (Toucher.isTouch)
            {
                #region 正在拖动技能按钮

                Vector3 pos = m_SelectedSpell.spellSprite.cachedTransform.position;
                Vector3 target = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
                target.z = pos.z;

                // Covers 10×deltaTime of the remaining gap per frame, 20% at 50 fps, keeping the
                // button's own z.
                pos = Vector3.Lerp(pos, target, 10 * Timer.appDeltaTime);
                GameTools.Move(m_SelectedSpell.spellSprite.cachedTransform, pos);


                #endregion
            }
            else
            {
                #region 放下技能按钮

                // Dropped inside the bar: back on the spell panel at depth 0, and once deselected
                // UpdateSlot pulls it to its slot index.
                if (isInBuffArea)
                {
                    //仍然在菜单栏中
                    //原地复位
                    PANEL_SpellRoot.AddWidgetToPanel(m_SelectedSpell.spellSprite);
                    m_SelectedSpell.spellSprite.depth = 0;
                    m_SelectedSpell = null;
                }
                else
                {
                    //已经拖到菜单栏外
                    //从菜单栏消失
                    m_SelectedSpell.spellSprite.depth = 5;
                    // Dropped outside: the press message is redirected to OnPressEvent with no
                    // target, the menu element released, the SpellElement faded out and removed,
                    // and the rest re-sorted and marked non-static so they slide into the freed
                    // slot.
                    UIButtonMessage msg = m_SelectedSpell.spellSprite.GetComponent<UIButtonMessage>();
                    msg.target = null;
                    msg.trigger = UIButtonMessage.Trigger.OnPress;
                    msg.functionName = "OnPressEvent";
                    m_SelectedSpell.spellElement.Release();
                    m_SelectedSpell.Dispose();
                    allSpells.Remove(m_SelectedSpell);
                    m_SelectedSpell = null;
                    allSpells.Sort((x, y) => x.spellSprite.cachedTransform.position.x.CompareTo(y.spellSprite.cachedTransform.position.x));
                    for (int i = 0; i < allSpells.Count; i++)
                    {
                        allSpells[i].isStatic = false;
                    }
                }
                #endregion
            }

            // While the pointer is over the bar the list is re-sorted by x every frame, so
            // dragging the first button past the second's x gives the second index 0 and it glides
            // to slot 0.
            if (isInBuffArea)
            {
                allSpells.Sort((x, y) => x.spellSprite.cachedTransform.position.x.CompareTo(y.spellSprite.cachedTransform.position.x));
                for (int i = 0; i < allSpells.Count; i++)
                {
                    allSpells[i].isStatic = false;
                }
            }
        }
    }

    /// <summary>
    /// 技能图标的总槽数
    /// </summary>
    public UISprite[] blockSprites;

    public System.Action OnSpellSpawnSuccess;

    protected override void Awake()
    {
		base.Awake();
        allSpells = new List<SpellElement>();
        Play();
		for (int i = 0; i < blockSprites.Length; ++i)
		{
			blockSprites[i].gameObject.SetActive(false);
			blockSprites[i].wrap = WrapMode.ClampForever;
			blockSprites[i].GotoAndStop(0);
		}
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        
        // Player status
		TL_PlayerMagic.text = Singleton<GameManager>.IN.player.manaText;
		int crystalNum = 0;
		// The delegate returns false for each actor and only counts floating crystals; the label
		// reads count/limit, such as 3/5.
		Com.Game.BaseGame.runtimeGame.magicCollection.DoAllHitable(delegate (MagicActor m) {
			if (m is MagicActor_Wind_FloatingCrystal)
				crystalNum++;
			return false;
		});
		TL_PlayerCrystalCount.text = crystalNum + "/" + GameSetting.info.floatingCrystalLimit;

        // UpdateSlot moves the resting buttons before HandleDragState moves the held one, and
        // element Updates then place helpers on the sprites' new positions.
        UpdateSlot();
        HandleDragState();
        for (int i = 0; i < allSpells.Count; i++)
        {
            allSpells[i].Update();
        }
    }

    /// <summary>
    /// Spaces the inner slot sprites evenly between the first and last, which stay put; 5 slots
    /// from x=0 to x=8 put slots 1..3 at 2, 4 and 6. Needs at least two slots.
    /// </summary>
    private void SortSlot()
    {
        int slotCount = SP_SpellSlot.Length;
        float x1 = SP_SpellSlot[0].cachedTransform.position.x;
        float x2 = SP_SpellSlot[slotCount - 1].cachedTransform.position.x;
        float dist = (x2 - x1) / (slotCount - 1);
        for (int i = 1; i < slotCount - 1; i++)
        {
            Vector3 t = SP_SpellSlot[i].cachedTransform.position;
            t.x = x1 + dist * i;
            GameTools.Move(SP_SpellSlot[i].cachedTransform, t);
        }
    }

    /// <summary>
    /// Moves each unselected button toward the slot at its list index, or one further when an
    /// insert index is set and reached, leaving a gap. The lookup assumes no more buttons than
    /// slots; DragToBar caps the list at 8.
    /// </summary>
    private void UpdateSlot()
    {
        // A button being dragged onto the bar follows the pointer exactly in x and y, and the
        // re-sort by x opens room around it.
        if (m_DragToBarSpell != null)
        {
            Vector3 p = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
            Vector3 t = m_DragToBarSpell.spellSprite.transform.position;
            t.x = p.x;
            t.y = p.y;
            m_DragToBarSpell.spellSprite.transform.position = t;

            allSpells.Sort(delegate(SpellElement x, SpellElement y)
                           {
								Vector3 sortTemp = x.spellSprite.cachedTransform.position;
                                return sortTemp.x.CompareTo(y.spellSprite.cachedTransform.position.x);
                           });
			for (int i = 0; i < allSpells.Count; i++)
			{
				allSpells[i].isStatic = false;
			}
        }
        
        int insertIndex = -1;
        DragSpriteHelper h = null;
        if (h != null)
        {
            if (allSpells.Count < 8)
            {
                Vector3 p = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);


                bool isInArea = GameTools.BoundTest(SP_SpellSlotBG.collider.bounds, p);
                if (isInArea)
                {
                    //以下代码是插入处理
                    //首先搜索菜单栏中最接近左右两侧

                    float minDistance = float.MaxValue;
                    for (int i = 0; i < SP_SpellSlot.Length; i++)
                    {
                        UISprite s = SP_SpellSlot[i];
                        float distance = Mathf.Abs(s.cachedTransform.position.x - p.x);
                        if (distance < minDistance)
                        {
                            insertIndex = i;
                            minDistance = distance;
                        }
                    }
                }

            }
        }

        for (int i = 0; i < allSpells.Count; i++)
        {
            
            SpellElement e = allSpells[i];
            if (m_SelectedSpell == e) continue;
			
			if (e.spell != null && e.spellSprite != null)
			{
				e.spellSprite.depth = 5;
				int targetIndex = i;
                if (insertIndex != -1 && targetIndex >= insertIndex)
                {
                    targetIndex += 1;
                }

                UISprite template = SP_SpellSlot[targetIndex];

                Vector3 target = template.cachedTransform.position;
				Vector3 origin = e.spellSprite.cachedTransform.position;
				origin = Vector3.Lerp(origin, target, 10f * Timer.appDeltaTime);
				GameTools.Move(e.spellSprite.cachedTransform, origin);


                Vector3 detetime = target - origin;
                detetime.z = 0;
                // Within 0.02 world units in x/y the button snaps onto the slot at depth 0 and
                // becomes static until the next re-sort.
                if (detetime.sqrMagnitude < (0.02f * 0.02f))
                {
                    if (e.isStatic == false)
                    {
						e.spellSprite.depth = 0;
                        e.isStatic = true;
                        GameTools.Move(e.spellSprite.cachedTransform, target);
                    }
                }
			}
        }
    }

    /// <summary>
    /// Adds a menu spell only if absent, under 8 buttons exist and the pointer is over the bar. The
    /// drag sprite is cloned, its press message aimed at OnSpellButtonClick, sized like slot 0 and
    /// wrapped in a new SpellElement.
    /// </summary>
    public bool DragToBar(RuntimeSpellMenuElement element)
    {
        for (int i = 0; i < allSpells.Count; i++)
        {
            if (allSpells[i].spellElement == element)
            {
                //技能已经存在于魔法槽
                return false;
            }
        }

        if (allSpells.Count < 8)
        {
            Vector3 pos = Toucher.mousePosition;
            pos = UICamera.mainCamera.ScreenToWorldPoint(pos);
            Bounds boundGlyphA = SP_SpellSlotBG.gameObject.collider.bounds;
            if (GameTools.BoundTest(boundGlyphA, pos))
            {
                UISprite sprite = GameTools.CloneSprite(element.dragHelper.sprite);
                UIButtonMessage msg = sprite.GetComponent<UIButtonMessage>();
                msg.target = gameObject;
                msg.trigger = UIButtonMessage.Trigger.OnPress;
                msg.functionName = "OnSpellButtonClick";
                sprite.depth = 0;
                PANEL_SpellRoot.AddWidgetToPanel(sprite);
                sprite.pixelScale = SP_SpellSlot[0].pixelScale;
                SpellElement ele = new SpellElement(PANEL_SpellRoot, element, sprite);
				
				//2.由拖动点决定插入位置
				int insertIndex = -1;
				Vector3 p = UICamera.mainCamera.ScreenToWorldPoint(Toucher.mousePosition);
				
				bool isInArea = GameTools.BoundTest(SP_SpellSlotBG.collider.bounds,p);
				if (isInArea)
				{
					//以下代码是插入处理
				    //首先搜索菜单栏中最接近左右两侧

                    float minDistance = float.MaxValue;
				    // Picks the slot nearest the pointer in x, so slots at 0, 2, 4 and pointer at
				    // 2.9 give index 1; an index past the count appends, so the list never gets
				    // holes.
				    for (int i = 0; i < SP_SpellSlot.Length; i++)
				    {
				        UISprite s = SP_SpellSlot[i];
				        float distance = Mathf.Abs(s.cachedTransform.position.x - p.x);
				        if (distance < minDistance)
				        {
				            insertIndex = i;
				            minDistance = distance;
				        }
				    }
				}
				
				if (insertIndex != -1 && insertIndex < allSpells.Count)
				{
				    allSpells.Insert(insertIndex, ele);
				}
				else
				{
				    allSpells.Add(ele);
				}
				
                
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes a pending drag-to-bar button, re-sorts the rest by x and marks them non-static so
    /// they re-settle, then disposes it.
    /// </summary>
    public void StopDrag()
    {
        if (m_DragToBarSpell != null)
        {
            allSpells.Remove(m_DragToBarSpell);
			allSpells.Sort(delegate (SpellElement x, SpellElement y) 
			{
				Vector3 sortTemp = x.spellSprite.cachedTransform.position;
				return sortTemp.x.CompareTo(y.spellSprite.cachedTransform.position.x);
			});
			for (int i = 0; i < allSpells.Count; i++)
			{
				allSpells[i].isStatic = false;
			}
            m_DragToBarSpell.Dispose();
            m_DragToBarSpell = null;
        }
        
    }


    /// <summary>
    /// Opens the spell menu unless in the spell ready phase or already playing.
    /// </summary>
    private void OnMagicBookClick(GameObject go)
    {
        if (Com.Game.BaseGame.runtimeGame.isSpellReadyPhase)
        {
            return;
        }

		if (spellMenuUI.isPlaying)
		{
			return;
		}
		
		spellMenuUI.Play();
    }


    public void Cooldown(SpellElement unit, float duration)
    {
        unit.CoolDown(duration);
    }


    #region Public Data
	public Vector2 Offset_Cost;
    public Vector2 Offset_CostText;
    
    #endregion
}
