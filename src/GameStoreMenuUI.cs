/*
 * Runs an in-game shop screen where store items and the player's runes are shown in slots,
 * selected, dragged, bought and sold. Play builds fresh slot arrays, turns the player's runes into
 * elements and rolls seven random store items, then staggers fade-in tweens; input stays blocked
 * until the last tween's completion sets mIsReady. While playing, Update refreshes the money
 * label, ticks every element and ends drags when the touch is released. Stop fades everything out
 * and, from the final tween's completion callback, destroys all elements, drops the arrays and
 * returns control to the campaign menu.
 */
using UnityEngine;
using Com.Game.Spell;
using Com.Game;
using Code.Tool;
using Com.Motion;
using Com.Motion.LeapLibrary;
using Easing = Com.Tween.TweenKit.Ease.Easing;

public class GameStoreMenuUI : MenuUI
{

    [Comment("背景")]
    public UISprite SP_Backgroud;
    [Comment("退出按钮")]
    public UISprite SP_QuitButton;
    [Comment("标题图标")]
    public UISprite SP_Titie;
    [Comment("标题文字")]
    public UILabel TL_TitleName;
    [Comment("徽章的图标")]
    public UISprite SP_BadgeNumber;
    [Comment("徽章的数量")]
    public UILabel TL_BadgeNumber;
    [Comment("商店背景")]
    public UISprite SP_StoreBackgroud;
    [Comment("人物")]
    public UISprite SP_NPCBackground;
    /// <summary>
    /// Selection marker that SelectElement moves and scales to match the chosen element's sprite.
    /// </summary>
    public UISprite SP_SelectedElement;
    [Comment("魔法的Logo")]
    public UISprite SP_MagicLogo;
    [Comment("魔法的名称")]
    public UILabel TL_MagicName;
    [Comment("魔法属性0")]
    public UILabel TL_MagicProperty_0;
    [Comment("魔法属性1")]
    public UILabel TL_MagicProperty_1;
    [Comment("魔法属性2")]
    public UILabel TL_MagicProperty_2;
    /// <summary>
    /// Price label filled by UpdatePropertyView.
    /// </summary>
    public UILabel TL_MagicMoney;
    [Comment("购买按钮背景")]
    public UISprite SP_BuyButtonBG;
    [Comment("购买按钮名称")]
    public UILabel TL_BuyButtonName;
    [Comment("获取徽章按钮背景")]
    public UISprite SP_GetBadgeBG;
    [Comment("获取徽章按钮名称")]
    public UILabel TL_GetBadgeName;
    [Comment("物品栏的背景")]
    public UISprite SP_ItemSlotBG;
    [Comment("咒文技能的源")]
    public UISprite SP_BadgeSource;
    [Comment("图片panel")]
    public UIPanel Panel_Image;
    [Comment("文字panel")]
    public UIPanel Panel_Text;
    [Comment("拖动panel")]
    public UIPanel Panel_Drag;
    [Comment("拥有的绘制区域的碰撞器，用来检查是否拖动绘制到这里")]
    public BoxCollider BCC_BadgePanel;
    /// <summary>
    /// While this helper reports isPlaying, Update stops ticking elements and watching drags.
    /// </summary>
    public PoetMenuRequestHelper requestMenuHelper;

    /// <summary>
    /// Editor-facing trigger whose attribute names FindAllCompoentn, which fills the two slot
    /// position arrays below.
    /// </summary>
    [CallFunction("FindAllCompoentn", "设置所有组件")]
    public bool CALL_FindAllCompoentn;

    /// <summary>
    /// World positions of the seven store slots; Play indexes it 0..6 in step with storeElements,
    /// so its length must be at least seven.
    /// </summary>
    public Vector3[] POS_STORE_SLOT;
    /// <summary>
    /// World positions of the twenty player slots, indexed in step with playerElements.
    /// </summary>
    public Vector3[] POS_PLAYER_SLOT;

    /// <summary>
    /// Rebuilt on every Play and set to null when Stop completes, so no state survives between
    /// openings.
    /// </summary>
    [System.NonSerialized]
    public GameStoreElement[] storeElements;
    [System.NonSerialized]
    public GameStoreElement[] playerElements;
    /// <summary>
    /// Extra elements outside the two slot arrays; Update ticks them and Stop fades and destroys
    /// them.
    /// </summary>
    [System.NonSerialized]
    public System.Collections.Generic.List<GameStoreElement> destoryElements;
    GameObject cacheGameObject;


    [System.NonSerialized]
    public GameStoreElement dragElement;
    [System.NonSerialized]
    public GameStoreElement selectedElement;

    /// <summary>
    /// Last money value written to the label; Update compares against it so text is only rebuilt on
    /// change.
    /// </summary>
    float mPlayerBadge;

    /// <summary>
    /// Gate for Update and every input handler; false from the start of Play until the opening
    /// tweens finish, and again from the start of Stop.
    /// </summary>
    bool mIsReady;

    public override void Play()
    {
        base.Play();
        mIsReady = false;
        // Shows the starting money now; mPlayerBadge is not set here, so the first ready Update
        // rewrites the label only if the money differs from the cached value.
        TL_BadgeNumber.text = GameManager.IN.player.money + string.Empty;
        //正常的位置
        Vector3 pos = transform.localPosition;
        // Stop tweens the root upward by 50 units, so the local y is put back to 0 before showing
        // again.
        pos.y = 0;
        transform.localPosition = pos;
        //隐藏文字\图片
        ClearPropertyView();
        //缓存对象
        if (cacheGameObject == null)
        {
            cacheGameObject = gameObject;
        }
        //初始化
        storeElements = new GameStoreElement[7];
        playerElements = new GameStoreElement[20];
        destoryElements = new System.Collections.Generic.List<GameStoreElement>();
        //把bx的物品取出放到选项栏
        SpellPackage sp = GameManager.IN.player.spellPackage;
        // Each rune is wrapped as a non-store element; FindSlot is left to place it, since the
        // element is not kept here.
        for (int i = 0; i < sp.runeCount; i++)
        {
            Rune rune = sp.GetRuneAt(i);
            var element = new GameStoreElement(this, GameStoreElementType.Rune, rune, null, false);
            element.FindSlot();
        }
        //显示
        cacheGameObject.SetActive(true);

        var easing0 = new Easing(Ease.OutBack);
        // Header widgets fade from alpha 0 to 1 over 0.3 s with OutBack easing and no delay,
        // before the delayed groups below.
        Leap.Move<UIWidgetResolver>(SP_Backgroud, "alpha", 0.3f, 0, 1, easing0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_Titie, "alpha", 0.3f, 0, 1, easing0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_TitleName, "alpha", 0.3f, 0, 1, easing0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_BadgeNumber, "alpha", 0.3f, 0, 1, easing0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_BadgeNumber, "alpha", 0.3f, 0, 1, easing0)
            .SimulateStartState();
        //背景
        Leap.Move<UIWidgetResolver>(SP_StoreBackgroud, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.1f)
            .SimulateStartState();
        //npc
        Leap.Move<UIWidgetResolver>(SP_NPCBackground, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.2f)
            .SimulateStartState();
        //背包
        Leap.Move<UIWidgetResolver>(SP_ItemSlotBG, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.3f)
            .SimulateStartState();
        // Store background, NPC and item slot panel each rise 100 units into their resting local
        // positions, delayed 0.1, 0.2 and 0.3 s to match their fades.
        Leap.Move<TransformResolver>(SP_StoreBackgroud.cachedTransform, "localPosition", 0.3f, new Vector3(0.00f, +196.8934f, 0.00f), new Vector3(0.00f, +196.8934f + 100, 0.00f), easing0)
            .Delay(0.1f)
            .SimulateStartState();
        Leap.Move<TransformResolver>(SP_NPCBackground.cachedTransform, "localPosition", 0.3f, new Vector3(36.15612f, -109.66437f, 0.00f), new Vector3(36.15612f, -9.664368f, 0.00f), easing0)
            .Delay(0.2f).SimulateStartState();
        //背包
        Leap.Move<TransformResolver>(SP_ItemSlotBG.cachedTransform, "localPosition", 0.3f, new Vector3(0.00f, -440.4194f, -0.0002593994f), new Vector3(0.00f, -440.4194f + 100, -0.0002593994f), easing0)
            .Delay(0.3f).SimulateStartState();

        // Property widgets start invisible here and fade in later with the selection, at delayT.
        TL_MagicName.alpha = 0f;
        SP_MagicLogo.alpha = 0f;
        TL_MagicProperty_0.alpha = 0f;
        TL_MagicProperty_1.alpha = 0f;
        TL_MagicProperty_2.alpha = 0f;
        TL_MagicMoney.alpha = 0f;

        Leap.Move<UIWidgetResolver>(TL_BuyButtonName, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.2f)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_BuyButtonBG, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.2f)
            .SimulateStartState();

        Leap.Move<UIWidgetResolver>(TL_GetBadgeName, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.2f)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_GetBadgeBG, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.2f)
            .SimulateStartState();
        
        // Both buttons rise 100 units while fading in, all delayed 0.2 s.
        Leap.Move<TransformResolver>(TL_BuyButtonName.cachedTransform, "localPosition", 0.3f, new Vector3(-70, -256, 0), new Vector3(-70, -256 + 100, 0), easing0)
            .Delay(0.2f)
            .SimulateStartState();
         Leap.Move<TransformResolver>(SP_BuyButtonBG.cachedTransform, "localPosition", 0.3f, new Vector3(-69.63556f, -258.4681f, 0), new Vector3(-69.63556f, -258.4681f + 100, 0), easing0)
            .Delay(0.2f)
            .SimulateStartState();
         Leap.Move<TransformResolver>(TL_GetBadgeName.cachedTransform, "localPosition", 0.3f, new Vector3(-197, -340, 0), new Vector3(-197, -340 + 100, 0), easing0)
            .Delay(0.2f)
            .SimulateStartState();
         Leap.Move<TransformResolver>(SP_GetBadgeBG.cachedTransform, "localPosition", 0.3f, new Vector3(-197.8608f, -340.7088f, -0.0002593994f), new Vector3(-197.8608f, -340.7088f + 100, -0.0002593994f), easing0)
            .Delay(0.2f)
            .SimulateStartState();

        //快速释放物品栏的效果
        
        if(playerElements.Length>0)
        for (int i = 0; i < playerElements.Length; i++)
        {
            // Empty player slots are skipped; occupied ones fade in at 0.4 s while moving up 0.1
            // world units into their slot.
            GameStoreElement element = playerElements[i];
            if(element == null)
            {
                continue;
            }
            Leap.Move<UIWidgetResolver>(element.sprite, "alpha", 0.3f, 0, 1, easing0)
                .Delay(0.4f)
                .SimulateStartState();
            Leap.Move<TransformResolver>(element.sprite.cachedTransform, "position", 0.3f, POS_PLAYER_SLOT[i] - new Vector3(0,0.1f,0), POS_PLAYER_SLOT[i], easing0)
                .Delay(0.4f)
                .SimulateStartState();
        }

        //快速释放商品栏的效果
        for (int i = 0; i < 7; i++)
        {
            // Each call fills one store slot; the loop below reads storeElements[i] without a null
            // check, so it relies on all seven slots being occupied.
            NewStoreElement();
        }
        for (int i = 0; i < storeElements.Length; i++)
        {
            GameStoreElement element = storeElements[i];
            // Position and transform are set to the slot before the tween, then the element is put
            // in the Wait state, which drag handling requires.
            element.position = POS_STORE_SLOT[i];
            GameTools.Move(element.sprite.cachedTransform,
                POS_STORE_SLOT[i]);
            element.GotoState(GameStoreElementState.Wait);

            Leap.Move<UIWidgetResolver>(element.sprite, "alpha", 0.3f, 0, 1, easing0)
            .Delay(0.5f)
            .SimulateStartState();
            // Store items shrink from scale 140 to 71 at 0.5 s; 71 is also the scale the selection
            // marker is given below.
            Leap.Move<TransformResolver>(element.sprite.cachedTransform, "localScale", 0.3f, new Vector3(140, 140, 0), new Vector3(71, 71, 0), easing0)
                .Delay(0.5f)
                .SimulateStartState();
        }

        // One second delay for the selection group, so it appears after every slot animation (0.5
        // s delay plus 0.3 s) has finished.
        float delayT = 1f;

        //更新选定控件
        SelectElement(storeElements[0]);

        // SelectElement may already have shown and placed the marker; it is reset to invisible at
        // store slot 0 and scale 71 so it can fade in with the rest.
        SP_SelectedElement.alpha = 0;
        GameTools.Move(SP_SelectedElement.cachedTransform,
                POS_STORE_SLOT[0]);
        SP_SelectedElement.cachedTransform.localScale = new Vector3(71, 71, 0);
        Leap.Move<UIWidgetResolver>(SP_SelectedElement, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicName, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_MagicLogo, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();

        Leap.Move<UIWidgetResolver>(TL_MagicProperty_0, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicProperty_1, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicProperty_2, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState();
        // The opening is complete once this last fade ends, about 1.3 s after Play, which is when
        // mIsReady lets input and updates through.
        Leap.Move<UIWidgetResolver>(TL_MagicMoney, "alpha", 0.3f, 0, 1, easing0)
            .Delay(delayT)
            .SimulateStartState()
            .CompleteEvent(new System.Action<Com.Motion.LeapLibrary.LeapTween>((tween) => {
                mIsReady = true;
            }));

    }

    /// <summary>
    /// Creates one random store item. Rune versus spell is weighted by the config list sizes, so
    /// with 6 rune configs and 4 magic configs a rune appears 6 / 10 = 60% of the time; an empty
    /// rune list gives 0 and always picks a spell.
    /// </summary>
    public void NewStoreElement()
    {
        var runeConfigList = GameManager.IN.runeConfig;
        var magicConfigList = GameManager.IN.magicConfig;
        float chance = (float)runeConfigList.Count / (float)(runeConfigList.Count + magicConfigList.Count);
        if (Random.value < chance)
        {
            bool gold = false;
            // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count
            // - 1 can be picked.
            Com.Game.RuneConfig rc = runeConfigList[Random.Range(0, runeConfigList.Count)];
            // Only configs flagged isGold can roll the gold variant, and then with about a 50%
            // chance.
            if(rc.isGold && Random.value > 0.5f)
            {
                gold = true;
            }
            Rune spawnRune = Com.Game.Spell.Rune.CreateRune(rc.name, gold);
            var element = new GameStoreElement(this, GameStoreElementType.Rune, spawnRune, null, true);
            element.FindSlot();
        }
        else
        {
            Com.Game.MagicConfig mc = magicConfigList[Random.Range(0, magicConfigList.Count)];
            // Spell elements carry a BaseSpell built from the config name and no rune; the true
            // flag marks store items, as opposed to the player's runes in Play.
            var element = new GameStoreElement(this, GameStoreElementType.Spell, null, new BaseSpell(mc.name), true);
            element.FindSlot();
        }
    }

    /// <summary>
    /// Fades the whole screen out and defers all teardown to the completion of the badge-number
    /// fade, so elements stay alive while they are still animating.
    /// </summary>
    public override void Stop()
    {
        mIsReady = false;
        float duration = 0.2f;
        float delayT = 0f;

        var easing = new Easing(Ease.InBack);

        Vector3 pos = transform.localPosition;
        // Subtracting (0, -50, 0) raises the root by 50 units over 0.2 s; Play sets the y back to
        // 0 on the next opening.
        Leap.Move<TransformResolver>(transform, "localPosition", duration, pos, pos - new Vector3(0, -50, 0), easing)
            .Delay(delayT);

        //快速释放物品栏的效果
        for (int i = 0; i < playerElements.Length; i++)
        {
            GameStoreElement element = playerElements[i];
            if (element == null)
            {
                continue;
            }
            // Player, store and extra elements all fade from 1 to 0 over 0.3 s with InBack easing
            // and no delay.
            Leap.Move<UIWidgetResolver>(element.sprite, "alpha", 0.3f, 1, 0, easing)
            .SimulateStartState()
            .Delay(0);
        }

        //快速释放商品栏的效果
        for (int i = 0; i < storeElements.Length; i++)
        {
            GameStoreElement element = storeElements[i];
            if (element == null)
            {
                continue;
            }
            Leap.Move<UIWidgetResolver>(element.sprite, "alpha", 0.3f, 1, 0, easing)
            .SimulateStartState()
            .Delay(0);
        }
        //销毁物品，则停止
        for (int i = 0; i < destoryElements.Count; i++)
        {
            GameStoreElement element = destoryElements[i];
            if (element == null)
            {
                continue;
            }
            Leap.Move<UIWidgetResolver>(element.sprite, "alpha", 0.3f, 1, 0, easing)
            .SimulateStartState()
            .Delay(0);
        }
        Leap.Move<UIWidgetResolver>(SP_SelectedElement, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicName, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_MagicLogo, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();

        Leap.Move<UIWidgetResolver>(TL_MagicProperty_0, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicProperty_1, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicProperty_2, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_MagicMoney, "alpha", 0.3f, 1, 0, easing)
        .Delay(0)
        .SimulateStartState();

        Leap.Move<UIWidgetResolver>(TL_BuyButtonName, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_BuyButtonBG, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();

        Leap.Move<UIWidgetResolver>(TL_GetBadgeName, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_GetBadgeBG, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();

        Leap.Move<UIWidgetResolver>(SP_StoreBackgroud, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_NPCBackground, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_ItemSlotBG, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(SP_Backgroud, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();

        Leap.Move<UIWidgetResolver>(SP_Titie, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();
        Leap.Move<UIWidgetResolver>(TL_TitleName, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();


        Leap.Move<UIWidgetResolver>(SP_BadgeNumber, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState();

        // This tween shares its 0.3 s duration and zero delay with the other fades, so its
        // completion callback serves as the point where the whole fade-out is done.
        Leap.Move<UIWidgetResolver>(TL_BadgeNumber, "alpha", 0.3f, 1, 0, easing)
            .Delay(0)
            .SimulateStartState()
            .CompleteEvent(new System.Action<Com.Motion.LeapLibrary.LeapTween>((tween) => {
                // Teardown order: base Stop, hide the root, destroy every remaining element in all
                // three collections, then null the collections and hand control back to the
                // campaign menu.
                base.Stop();
                cacheGameObject.gameObject.SetActive(false);
                for (int i = 0; i < playerElements.Length; i++)
                {
                    if(playerElements[i] != null)
                    {
                        playerElements[i].Destory();
                        playerElements[i] = null;
                    }
                }
                for (int i = 0; i < storeElements.Length; i++)
                {
                    if (storeElements[i] != null)
                    {
                        storeElements[i].Destory();
                        storeElements[i] = null;
                    }
                }
                for (int i = 0; i < destoryElements.Count; i++)
                {
                    if (destoryElements[i] != null)
                    {
                        destoryElements[i].Destory();
                        destoryElements[i] = null;
                    }
                }
                // After this, Update, the handlers and SelectElement must not reach the arrays
                // until the next Play rebuilds them.
                playerElements = null;
                storeElements = null;
                destoryElements.Clear();
                destoryElements = null;
                MainMenuManager.IN.campaignMenuUI.SetControlable(true);
            })); 
    }

    /// <summary>
    /// Does nothing until Play's opening finishes; the money label is kept current even while the
    /// request helper is playing, but element ticking and drag release wait for it.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (!isPlaying)
            return;
        if (!mIsReady)
            return;
        // Money is compared against the cached float, so the label text is only rebuilt when the
        // value changes.
        if (GameManager.IN.player.money != mPlayerBadge)
        {
            mPlayerBadge = GameManager.IN.player.money;
            TL_BadgeNumber.text = mPlayerBadge + string.Empty;
        }
        if (requestMenuHelper.isPlaying)
            return;
        //更新所有对象
        if(storeElements != null)
        for (int i = 0; i < storeElements.Length; i++)
        {
            GameStoreElement element = storeElements[i];
            if (element != null)
            {
                element.Update();
            }
        }
        if (playerElements != null)
            for (int i = 0; i < playerElements.Length; i++)
            {
                GameStoreElement element = playerElements[i];
                if (element != null)
                {
                    element.Update();
                }
            }
        if (dragElement != null)
        {
            // A drag ends as soon as the touch is released; StopDrag runs before the reference is
            // cleared so the element can settle itself.
            if (Toucher.isTouch == false)
            {
                dragElement.StopDrag();
                dragElement = null;
            }
        }
        // Iterates a copy, so element updates may add to or remove from destoryElements without
        // breaking the loop.
        foreach (GameStoreElement element in destoryElements.ToArray())
        {
            element.Update();
        }
    }

    /// <summary>
    /// Duplicates the SP_BadgeSource template under the same parent with the same local position
    /// and scale; the caller positions the copy afterwards.
    /// </summary>
    public GameObject CloneElementObject()
    {
        GameObject go = (GameObject)Instantiate(SP_BadgeSource.gameObject);
        go.transform.parent = SP_BadgeSource.cachedTransform.parent;
        go.transform.localPosition = SP_BadgeSource.cachedTransform.localPosition;
        go.transform.localScale = SP_BadgeSource.cachedTransform.localScale;
        return go;
    }
 
    /// <summary>
    /// Starts a drag only for an element in the Wait state whose GameObject is the touched one, and
    /// never while another drag is active; player slots are searched before store slots.
    /// </summary>
    void OnElementDrag(GameObject go)
    {
        if (!mIsReady)
            return;
        if (dragElement != null)
            return;
        for (int i = 0; i < playerElements.Length; i++)
        {
            GameStoreElement element = playerElements[i];
            if (element != null && element.gameObject == go && element.state == GameStoreElementState.Wait)
            {
                element.StartDrag();
                dragElement = element;
            }
        }
        for (int i = 0; i < storeElements.Length; i++)
        {
            GameStoreElement element = storeElements[i];
            if (element != null && element.gameObject == go && element.state == GameStoreElementState.Wait)
            {
                element.StartDrag();
                dragElement = element;
            }
        }
    }

    /// <summary>
    /// The same button buys a selected store item or sells a selected player item, matching the
    /// label UpdatePropertyView sets.
    /// </summary>
    void OnBuyButtonClick(GameObject go)
    {
        if (!mIsReady)
            return;
        if (dragElement != null)
            return;
        if (selectedElement != null)
        {
            if (selectedElement.isStore)
            {
                selectedElement.Buy();
            }
            else
            {
                selectedElement.Sell();
            }
        }
    }
    void OnGetBadge(GameObject go)
    {
        if (!isPlaying)
            return;
        if (!mIsReady)
            return;
        if (dragElement != null)
            return;
        // Clearing isPlaying makes Update and the other handlers ignore input while the badge
        // store is open; the callback set on that menu's stop restores it.
        isPlaying = false;
        if (dragElement != null)
        {
            dragElement.ClearDrag();
            dragElement = null;
        }
        MainMenuManager.IN.badgeStoreMenuUI.Play();
        MainMenuManager.IN.badgeStoreMenuUI.OnStopComplete = () =>
        {
            isPlaying = true;
        };
    }

    
    void OnQuitButtonClick(GameObject go)
    {
        if (!isPlaying)
            return;
        if (!mIsReady)
            return;
        if (dragElement != null)
            return;
        Stop();
    }

    /// <summary>
    /// Reads world positions of child transforms whose names end in the slot index, 0..6 for store
    /// slots and 0..19 for player slots; a missing child makes Find return null and the read fails.
    /// </summary>
    void FindAllCompoentn()
    {
        POS_STORE_SLOT = new Vector3[7];
        for (int i = 0; i < 7; i++)
        {
            POS_STORE_SLOT[i] = transform.Find("Panel/咒文Item_" + i).position;
        }
        POS_PLAYER_SLOT = new Vector3[20];
        for (int i = 0; i < 20; i++)
        {
            POS_PLAYER_SLOT[i] = transform.Find("Panel/咒文ItemSlot_" + i).position;
        }
    }

    /// <summary>
    /// With a non-null element, shows its properties and lays the marker over its sprite with the
    /// same scale. With null, falls back to the first occupied store slot, then the first occupied
    /// player slot, recursing once with that element; if every slot is empty the property view is
    /// cleared.
    /// </summary>
    public void SelectElement(GameStoreElement element)
    {
        selectedElement = null;
        if (element != null)
        {
            selectedElement = element;
            selectedElement.UpdatePropertyView();
            SP_SelectedElement.gameObject.SetActive(true);
            SP_SelectedElement.cachedTransform.localScale = element.sprite.cachedTransform.localScale;
            GameTools.Move(SP_SelectedElement.cachedTransform, element.sprite.cachedTransform.position);
        }
        else
        {
            SP_SelectedElement.gameObject.SetActive(false);
            for (int i = 0; i < storeElements.Length; i++)
            {
                GameStoreElement e = storeElements[i];
                if (e != null)
                {
                    SelectElement(e);
                    return;
                }
            }
            for (int i = 0; i < playerElements.Length; i++)
            {
                GameStoreElement e = playerElements[i];
                if (e != null)
                {
                    SelectElement(e);
                    return;
                }
            }
            ClearPropertyView();
        }
    }

    /// <summary>
    /// Only property label 2 is used, for the comment; labels 0 and 1 stay hidden. The price is
    /// turned into text by concatenation, so 25f shows as 25.
    /// </summary>
    public void UpdatePropertyView(string spriteName,
        string name,
        string comment,
        float price,
        bool isStore)
    {
        SP_MagicLogo.gameObject.SetActive(true);
        TL_MagicName.gameObject.SetActive(true);
        TL_MagicProperty_0.gameObject.SetActive(false);
        TL_MagicProperty_1.gameObject.SetActive(false);
        TL_MagicProperty_2.gameObject.SetActive(true);
        TL_MagicMoney.gameObject.SetActive(true);
        SP_MagicLogo.spriteName = spriteName;
        SP_MagicLogo.MakePixelPerfect();
        TL_MagicName.text = name;
        TL_MagicProperty_2.text = comment;
        TL_MagicMoney.text = price + string.Empty;
        // The button label follows isStore, as OnBuyButtonClick does: store items get the buy
        // label, player items the sell label.
        if (!isStore)
        {
            TL_BuyButtonName.text = "贩卖"; 
        }
        else
        {
            TL_BuyButtonName.text = "购买";
        }
        // Refreshes the text panel after the label changes.
        Panel_Text.Refresh();
    }

    /// <summary>
    /// Hides the property widgets without clearing their text or sprite; UpdatePropertyView shows
    /// and fills them again.
    /// </summary>
    public void ClearPropertyView()
    {
        SP_MagicLogo.gameObject.SetActive(false);
        TL_MagicName.gameObject.SetActive(false);
        TL_MagicProperty_0.gameObject.SetActive(false);
        TL_MagicProperty_1.gameObject.SetActive(false);
        TL_MagicProperty_2.gameObject.SetActive(false);
        TL_MagicMoney.gameObject.SetActive(false);
    }
}
