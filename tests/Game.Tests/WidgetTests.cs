/*
 * Builds each widget in code, steps the engine host frame by frame, and checks the positions,
 * alphas, depths, widths and texts that result. Every test starts from the 960 x 640 screen set in
 * the constructor, so a press at (480, 320) is the screen centre, where the UI camera sees the
 * world origin. Shared helpers build a checkbox under a UI camera, a five-node scroll panel and a
 * one-sprite atlas. Click and the EngineHost touch and mouse setters feed input, and a Step or Run
 * has to follow each input change before an assertion can see its effect.
 */
using System.Collections.Generic;
using System.Reflection;
using Com.Tween.TweenKit;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's widget layer on the NGUI stand-in: buttons and input tokens, scroll panel, panel
    /// layers, tweens of widgets and panels, screen fitting, the TTF label.
    /// </summary>
    public class WidgetTests : EngineTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets this screen size. The
        /// centre point used by Click and by the scroll drag depends on it, and so does the 720
        /// worked out in RootHeightFollowsTheScreenAspect.
        /// </summary>
        public WidgetTests()
        {
            EngineHost.SetScreenSize(960, 640);
        }

        /// <summary>Sets a field the inspector fills in the game.</summary>
        static void Inspect(object target, string field, object value)
        {
            // If no field has this name, GetField returns null and SetValue throws a
            // NullReferenceException, so a renamed inspector field makes the test fail at once.
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>A camera with UICamera over the world origin, and a checkbox button of size 1 there.</summary>
        static NGCheckBox NewCheckBox()
        {
            GameObject cam = new GameObject("UI Camera");
            cam.AddComponent<Camera>();
            // The click tests depend on this UICamera to turn a mouse press at the screen centre
            // into a hit on the collider at the origin.
            cam.AddComponent<UICamera>();

            GameObject go = new GameObject("CheckBox");
            // The collider is what the centre click hits; without it neither click test can reach
            // the box.
            go.AddComponent<BoxCollider>();
            NGCheckBox box = go.AddComponent<NGCheckBox>();
            // Nothing here adds the sprite or the button, so these lookups depend on parts that
            // adding NGCheckBox puts on the object; the token test uses box.button directly.
            box.sprite = go.GetComponent<UISprite>();
            box.button = go.GetComponent<NGButton>();
            return box;
        }

        /// <summary>Presses and releases the mouse at the screen centre (the world origin).</summary>
        static void Click()
        {
            // The press and the release happen in separate frames, one Step each, so the widgets
            // see a button-down frame followed by a button-up frame.
            Vector3 centre = new Vector3(480f, 320f, 0f);
            EngineHost.SetMouse(centre, true);
            EngineHost.Step();
            EngineHost.SetMouse(centre, false);
            EngineHost.Step();
        }

        [Fact]
        public void ClickReachesCheckBoxThroughUICameraAndButtonMessage()
        {
            NGCheckBox box = NewCheckBox();
            UIButtonMessage message = box.gameObject.AddComponent<UIButtonMessage>();
            message.functionName = "OnToggleClick";
            // One Step runs the start-up code before the first assertion, which expects the box to
            // start checked; the click should then send OnToggleClick and flip it to false.
            EngineHost.Step();
            Assert.True(box.toggle);

            Click();

            Assert.False(box.toggle);
        }

        [Fact]
        public void ButtonSendsItsClickOnlyWithItsToken()
        {
            NGCheckBox box = NewCheckBox();
            NGButton button = box.button;
            // The button answers only while GamePause is among the active tokens, and the test
            // checks that with three clicks under different token sets.
            button.token = GameToken.GamePause;
            button.clickState.enable = true;
            button.clickState.functionName = "OnToggleClick";
            EngineHost.Step();

            UIToken.IN.ToggleToken(GameToken.Game);
            Click();
            // With only Game active the click is dropped: the toggle keeps its start value and the
            // button's type stays Out.
            Assert.True(box.toggle);
            Assert.Equal(NGButton.EventType.Out, button.type);

            UIToken.IN.ToggleToken(GameToken.Game, GameToken.GamePause);
            Click();
            Assert.False(box.toggle);

            // An overlay token takes over from every other token.
            UIToken.IN.ToggleOverlayToken(GameToken.InQuire);
            // The toggle is already false, so if this click got through it would flip back to
            // true. Staying false shows the overlay token blocked it.
            Click();
            Assert.False(box.toggle);
        }

        /// <summary>
        /// A vertical scroll panel 200 high holding five nodes 50 high: with top padding 20 and
        /// spacing 20 they start at 20, 90, 160, 230, 300.
        /// </summary>
        static NScrollPanel NewScrollPanel(NScrollNode[] nodes)
        {
            GameObject prefab = new GameObject("Item");
            prefab.AddComponent<NScrollItem>();
            // The template stays inactive and is not a child of the scroll object, so the child
            // counts below see only the items the panel creates.
            prefab.SetActive(false);

            GameObject go = new GameObject("Scroll");
            UIPanel clip = go.AddComponent<UIPanel>();
            clip.clipping = UIPanel.Clipping.HardClip;
            // The clip window is 200 high. Node 2 spans 160..210 and still overlaps it, but node 3
            // starts at 230, so only three items exist at first.
            clip.clipRange = new Vector4(0f, 0f, 300f, 200f);
            NScrollPanel panel = go.AddComponent<NScrollPanel>();
            Inspect(panel, "m_scrollItemPrefab", prefab.GetComponent<NScrollItem>());
            panel.direction = NScrollPanel.ScrollDirection.vertical;
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = new NScrollNode();
                nodes[i].volume = 50f;
                panel.AddNode(nodes[i]);
            }
            return panel;
        }

        [Fact]
        public void ScrollPanelPlacesVisibleItemsAndReusesThem()
        {
            NScrollNode[] nodes = new NScrollNode[5];
            NScrollPanel panel = NewScrollPanel(nodes);
            GameObject go = panel.gameObject;

            EngineHost.Step();
            // Items sit at the negative of their offset from the top, so offsets of 20, 90 and 160
            // become y values of -20, -90 and -160.
            Assert.Equal(-20f, nodes[0].item.transform.localPosition.y);
            Assert.Equal(-90f, nodes[1].item.transform.localPosition.y);
            Assert.Equal(-160f, nodes[2].item.transform.localPosition.y);
            Assert.Null(nodes[3].item);
            NScrollItem first = nodes[0].item;

            // Scrolling 100 moves the window to 100..300. Node 0 (20..70) drops out, node 1 goes
            // to 100 - 90 = 10, and node 4 goes to 100 - 300 = -200. Four items remain, for nodes
            // 1 to 4.
            panel.ScrollNow(100f);
            EngineHost.Step();
            Assert.Null(nodes[0].item);
            Assert.Equal(10f, nodes[1].item.transform.localPosition.y);
            Assert.Equal(-200f, nodes[4].item.transform.localPosition.y);
            // The item node 0 gave up is reused for one of the nodes that came into view, not
            // destroyed and made again.
            Assert.True(first == nodes[3].item || first == nodes[4].item);
            Assert.Equal(4, go.GetComponentsInChildren<NScrollItem>().Length);

            // A shown node taken out gives its item back; the rest move up into view.
            NScrollItem removed = nodes[1].item;
            // The later nodes move up by 70, so nodes 2, 3 and 4 sit at 90, 160 and 230. Against
            // the 100..300 window all three are visible, which gives three items.
            panel.RemoveNode(nodes[1]);
            EngineHost.Step();
            Assert.Equal(3, go.GetComponentsInChildren<NScrollItem>().Length);
            // Once its node is removed, nodes[1] may hold no item at all; NotSame passes either
            // way, provided the old item is no longer attached to it.
            Assert.NotSame(removed, nodes[1].item);
        }

        [Fact]
        public void ScrollPanelFollowsADragOnlyWithItsToken()
        {
            NScrollNode[] nodes = new NScrollNode[5];
            NScrollPanel panel = NewScrollPanel(nodes);
            panel.token = GameToken.SpellStore;
            EngineHost.Step();
            // The touch stays set across the Run calls, so the same upward move of 30 repeats
            // every frame until it is cleared.
            Touch drag = new Touch { position = new Vector2(480f, 320f), deltaPosition = new Vector2(0f, 30f), phase = TouchPhase.Moved };

            UIToken.IN.ToggleToken(GameToken.Game);
            EngineHost.SetTouches(drag);
            EngineHost.Run(3);
            // The panel's token is SpellStore, so while only Game is active the first item stays
            // at its start position of -20.
            Assert.Equal(-20f, nodes[0].item.transform.localPosition.y);

            UIToken.IN.ToggleToken(GameToken.SpellStore);
            EngineHost.Run(3);
            Assert.True(nodes[0].item.transform.localPosition.y > -20f);
        }

        [Fact]
        public void MotionFadesAWidgetInAfterItsDelay()
        {
            UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();

            UIMotion.AlphaTo(0.5f, sprite, 1f, 0f, 1f);

            Assert.Equal(0f, sprite.alpha);
            Assert.Equal(1.2f, UIMotion.pivot, 4);
            // The middle check uses a wide range, so the exact frame length and easing do not
            // matter; only the fade's start and end are pinned exactly.
            EngineHost.Run(30);
            Assert.InRange(sprite.alpha, 0.3f, 0.7f);
            EngineHost.Run(20);
            Assert.Equal(1f, sprite.alpha, 4);
        }

        [Fact]
        public void TweenAlphaFadesThePanelNotTheWidgetBelowIt()
        {
            GameObject go = new GameObject("Panel");
            go.AddComponent<UIPanel>();
            GameObject child = new GameObject("Label");
            child.transform.parent = go.transform;
            UILabel label = child.AddComponent<UILabel>();

            // The tween is started on the panel's object and fades to 0 over 0.5 seconds. The
            // label under it keeps its own alpha of 1, so the fade is not written into the child
            // widgets.
            TweenAlpha tween = TweenAlpha.Begin(go, 0.5f, 0f);
            EngineHost.Run(30);

            Assert.Equal(0f, tween.alpha);
            Assert.Equal(1f, label.alpha);
        }

        [Fact]
        public void WidgetFilterTweensAWidgetColour()
        {
            UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();

            Com.Tween.eTween.eTween.To<Com.Tween.eTween.UIWidgetFilter>(sprite, "color", 0.5f, Color.red, new Com.Tween.eTween.Ease.Easing(Com.Tween.eTween.Ease.linear), 0f);
            EngineHost.Run(30);

            // The comparison is exact, so after the 30 frames the linear tween must have reached
            // red exactly, not just come close.
            Assert.Equal(Color.red, sprite.color);
        }

        [Fact]
        public void PanelManagerKeepsLayersInDepthOrder()
        {
            UIPanelManager manager = new GameObject("Panels").AddComponent<UIPanelManager>();
            manager.AddPanel("Other");
            manager.AddPanel("Top");
            // The depths are set in the opposite order to the one the layers were added in, so the
            // first layer after SortPanel shows whether the sort goes by depth or by add order.
            manager.FindPanelLayer("Top").depth = 10;
            manager.FindPanelLayer("Other").depth = 20;
            manager.SortPanel();

            UISprite sprite = new GameObject("Effect").AddComponent<UISprite>();
            sprite.transform.localPosition = new Vector3(5f, 6f, 7f);
            UIPanelManager.AddWidgetToPanel("Other", sprite);

            Assert.Equal("Top", manager.layer[0].name);
            Assert.Equal(20f, UIPanelManager.GetPanelZ("Other"));
            Assert.Same(UIPanelManager.FindPanelByName("Other"), sprite.panel);
            // The widget's z of 7 is reset to 0 when it joins the layer, while its panel becomes
            // the layer found by name.
            Assert.Equal(0f, sprite.transform.localPosition.z);
        }

        [Fact]
        public void LayerSorterOrdersPanelsByLayerThenDepth()
        {
            UIPanelLayerSorter sorter = new GameObject("Layers").AddComponent<UIPanelLayerSorter>();
            sorter.AddLayer("Game");
            sorter.AddLayer("Menu");
            sorter.RemoveLayer("Default");
            Assert.Same(sorter, UIPanelLayerSorter.instance);
            // The expected list still starts with Default after RemoveLayer("Default"), so the
            // test fixes that this name stays.
            Assert.Equal(new[] { "Default", "Game", "Menu" }, sorter.layerList);

            UIPanel menu = new GameObject("Menu").AddComponent<UIPanel>();
            menu.sortLayerIndex = sorter.GetIndex("Menu");
            UIPanel back = new GameObject("Back").AddComponent<UIPanel>();
            back.sortLayerIndex = sorter.GetIndex("Game");
            back.depth = 5;
            UIPanel front = new GameObject("Front").AddComponent<UIPanel>();
            front.sortLayerIndex = sorter.GetIndex("Game");
            front.depth = 1;
            List<UIPanel> panels = new List<UIPanel> { menu, back, front };

            // The comparer orders by layer index first and then by depth within a layer: front
            // (Game, 1) comes before back (Game, 5), and both come before menu (Menu).
            panels.Sort(UIPanelLayerSorter.SortCompareFunc);

            Assert.Equal(new[] { front, back, menu }, panels);
        }

        [Fact]
        public void PanelSorterMovesAPanelToItsDepth()
        {
            Com.UIPanelSorter sorter = Singleton<Com.UIPanelSorter>.IN;
            sorter.NewPanel("Game");
            sorter.NewPanel("Menu");
            sorter.NewPanel("Dialogue");

            // Putting Dialogue at depth 0 pushes Menu from 1 to 2, and the assertion pairs depth 2
            // with a z of -20 on Menu's transform.
            sorter.SetPanelDepth("Dialogue", 0);

            Assert.Equal(0, sorter.GetPanelDepth("Dialogue"));
            Assert.Equal(2, sorter.GetPanelDepth("Menu"));
            Assert.Equal(-20f, sorter.transform.Find("Menu").localPosition.z);
        }

        [Fact]
        public void RootHeightFollowsTheScreenAspect()
        {
            GameObject go = new GameObject("Root");
            UIRoot root = go.AddComponent<UIRoot>();
            NGRoot.ScreenSetting wide = new NGRoot.ScreenSetting { name = "16:9", width = 1136, height = 640 };
            NGRoot.ScreenSetting square = new NGRoot.ScreenSetting { name = "4:3", width = 1024, height = 768 };
            // The object is deactivated before NGRoot is added so the private settings list can be
            // filled before its start-up code runs on activation.
            go.SetActive(false);
            NGRoot ngRoot = go.AddComponent<NGRoot>();
            Inspect(ngRoot, "m_screenSettings", new System.Collections.Generic.List<NGRoot.ScreenSetting> { wide, square });

            // 960 x 640 lies 37.5% of the way from 4:3 to 16:9.
            go.SetActive(true);

            // The aspects are 4:3 = 1.333, 960/640 = 1.5 and 1136/640 = 1.775. Interpolating the
            // height gives 768 - 0.375 x (768 - 640) = 720.
            Assert.Equal(720, root.manualHeight);
        }

        [Fact]
        public void StretchLabelCentresOneLineAndLeftAlignsMore()
        {
            UILabel label = new GameObject("Label").AddComponent<UILabel>();
            label.font = new UIFont();
            label.transform.localScale = new Vector3(20f, 20f, 1f);
            NGStretchLabel stretch = label.gameObject.AddComponent<NGStretchLabel>();
            stretch.label = label;
            // The allowed range is -100..300, so its centre is 100. A single line is centred
            // there, and wrapped text is pinned to the left edge at -100.
            stretch.minX = -100;
            stretch.maxX = 300;

            label.text = "Fire";
            EngineHost.Step();
            Assert.Equal(UIWidget.Pivot.Center, label.pivot);
            Assert.Equal(100f, label.transform.localPosition.x);

            label.text = "The tower of fire burns every balloon that flies past it, and more of them each level";
            EngineHost.Step();
            Assert.Equal(UIWidget.Pivot.Left, label.pivot);
            Assert.Equal(-100f, label.transform.localPosition.x);
        }

        /// <summary>An atlas in pixel coordinates holding one 40 x 20 sprite named "fire".</summary>
        static UIAtlas NewAtlas()
        {
            UIAtlas atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
            UIAtlas.Sprite fire = new UIAtlas.Sprite();
            fire.name = "fire";
            // The sprite's outer rectangle is 40 x 20 pixels, which NewSprite turns into a local
            // scale of (40, 20, 1).
            fire.outer = new Rect(0f, 0f, 40f, 20f);
            atlas.spriteList.Add(fire);
            return atlas;
        }

        [Fact]
        public void NewSpriteTakesItsAtlasSpriteAtPixelSize()
        {
            UISprite sprite = NGUIUtility.NewSprite(NewAtlas(), "fire");

            Assert.Equal("fire", sprite.gameObject.name);
            Assert.Equal("fire", sprite.spriteName);
            Assert.Equal(new Vector3(40f, 20f, 1f), sprite.transform.localScale);
        }

        [Fact]
        public void TweenKitScalesASpriteAndFadesAPanel()
        {
            UISprite sprite = NGUIUtility.NewSprite(NewAtlas(), "fire");
            UIPanel panel = new GameObject("Panel").AddComponent<UIPanel>();

            // The assertions show the moved values are multiples of the sprite's 40-pixel width:
            // after one frame the x scale is above 60 as it heads down from 80, and after the run
            // it ends at 40.
            TweenKit.NewTween(sprite, "localScale").Move<UISpriteWapper>(new Vector3(2f, 2f, 1f), new Vector3(1f, 1f, 1f)).ConfigProperty(0.3f);
            TweenKit.NewTween(panel, "alpha").Move(1f, 0f).ConfigProperty(0.3f);
            EngineHost.Step();
            Assert.True(sprite.transform.localScale.x > 60f);

            EngineHost.Run(20);
            Assert.Equal(40f, sprite.transform.localScale.x, 3);
            Assert.Equal(0f, panel.alpha, 4);
        }

        [Fact]
        public void AnimatedAlphaAndColourReachTheirWidgets()
        {
            GameObject go = new GameObject("Title");
            UIPanel panel = go.AddComponent<UIPanel>();
            UILabel label = go.AddComponent<UILabel>();
            AnimatedAlpha alpha = go.AddComponent<AnimatedAlpha>();
            AnimatedColor colour = go.AddComponent<AnimatedColor>();

            alpha.alpha = 0.25f;
            colour.color = Color.yellow;
            EngineHost.Step();

            // AnimatedColor runs after AnimatedAlpha here, so the label shows the whole colour.
            Assert.Equal(Color.yellow, label.color);
            Assert.Equal(0.25f, panel.alpha);
        }

        [Fact]
        public void ViewportFitsItsCameraBetweenTheAnchors()
        {
            Camera main = new GameObject("Main").AddComponent<Camera>();
            GameObject go = new GameObject("Viewport");
            go.AddComponent<Camera>();
            UIViewport viewport = go.AddComponent<UIViewport>();
            viewport.sourceCamera = main;
            // The anchors cover x 0..1.5 and y 0..1, which is the top-right quarter of the main
            // view, so the rect is (0.5, 0.5, 0.5, 0.5). Half of the full size of 2 gives an
            // orthographic size of 1.
            viewport.fullSize = 2f;
            viewport.topLeft = new GameObject("TopLeft").transform;
            viewport.bottomRight = new GameObject("BottomRight").transform;
            // The main camera shows x -1.5..1.5 and y -1..1.
            viewport.topLeft.position = new Vector3(0f, 1f, 0f);
            viewport.bottomRight.position = new Vector3(1.5f, 0f, 0f);

            EngineHost.Step();

            Camera cam = go.GetComponent<Camera>();
            Assert.Equal(new Rect(0.5f, 0.5f, 0.5f, 0.5f), cam.rect);
            Assert.Equal(1f, cam.orthographicSize);
        }

        [Fact]
        public void LabelStretchFitsTheLabelInsideItsContainer()
        {
            UISprite container = new GameObject("Box").AddComponent<UISprite>();
            container.transform.localScale = new Vector3(300f, 80f, 1f);
            UILabel label = new GameObject("Text").AddComponent<UILabel>();
            NGLabelStretch stretch = label.gameObject.AddComponent<NGLabelStretch>();
            stretch.label = label;
            stretch.widgetContainer = container;
            // A left padding of 10 and a right padding of 15 leave 300 - 25 = 275 for the line
            // width.
            stretch.padding = new RectOffset(10, 15, 0, 0);

            EngineHost.Step();

            Assert.Equal(275, label.lineWidth);
        }

        [Fact]
        public void LocalizationLabelShowsTheActiveLanguage()
        {
            // The scene's data library reads the data file when it starts.
            Com.Data.Database.DataLibrary.activeLocalizationLanguage = 1;
            Com.Data.Database.DataLibrary.IN.Load();
            NGLocalizationWidget.Refresh();
            GameObject go = new GameObject("Raid");
            go.SetActive(false);
            UILabel label = go.AddComponent<UILabel>();
            NGLocalizationLabel localization = go.AddComponent<NGLocalizationLabel>();
            localization.group = "主菜单";
            localization.objectName = "奇袭";
            // Both the width entry and the position entry are given for language 1 only, the
            // language active when the object is activated.
            localization.labelInfo = new List<NGLocalizationLabel.LabelInfo> { new NGLocalizationLabel.LabelInfo { language = 1, maxWidth = 300 } };
            localization.transformDatas = new List<NGLocalizationWidget.TransformData> { new NGLocalizationWidget.TransformData { language = 1, localPosition = new Vector3(0f, 40f, 0f) } };

            go.SetActive(true);

            // With language 1 active, the label takes the text stored under this group and object
            // name, along with that language's width and position.
            Assert.Equal("Raid", label.text);
            Assert.Equal(300, label.lineWidth);
            Assert.Equal(40f, go.transform.localPosition.y);

            // After switching to language 0, the text becomes the same string as objectName, and
            // the width stays at 300 even though labelInfo has no entry for language 0.
            Com.Data.Database.DataLibrary.IN.UpdateLocallization(0);
            NGLocalizationWidget.UpdateAllLocalizationWidget();

            Assert.Equal("奇袭", label.text);
            Assert.Equal(300, label.lineWidth);
        }

        [Fact]
        public void LocalizationSpriteRestoresTheSpriteSavedForEachLanguage()
        {
            Com.Data.Database.DataLibrary.activeLocalizationLanguage = 0;
            GameObject go = new GameObject("Title");
            go.SetActive(false);
            UISprite sprite = go.AddComponent<UISprite>();
            sprite.atlas = NewAtlas();
            NGLocalizationSprite localization = go.AddComponent<NGLocalizationSprite>();
            go.SetActive(true);

            sprite.spriteName = "title_cn";
            localization.SaveLocalizationInfo(0);
            sprite.spriteName = "title_en";
            localization.SaveLocalizationInfo(1);
            // Saving language 1 twice still leaves two entries, so a second save for the same
            // language replaces the first instead of adding another.
            localization.SaveLocalizationInfo(1);

            localization.UpdateLocalization();
            // Language 0 is active, so UpdateLocalization puts back the sprite name saved for it,
            // even though title_en was the last one set.
            Assert.Equal("title_cn", sprite.spriteName);
            Assert.Equal(2, localization.spriteDatas.Count);
        }

        [Fact]
        public void TtfLabelMeasuresItsTextWhenThePanelBuildsIt()
        {
            Font font = new Font();
            font.material = new Material(Shader.Find("Unlit/Transparent"));
            UITTFLabel label = new GameObject("Label").AddComponent<UITTFLabel>();
            label.font = font;
            label.fontSize = 30;
            label.lineSpacing = 5;
            // The text has three lines with a font size of 30 and a spacing of 5, so the height is
            // 3 x 30 + 2 x 5 = 100. The relative size is the area divided by the font size.
            label.text = "ABC\nDE\nF";

            // Two frames are run so the panel has built the label, which is when its area gets
            // measured.
            EngineHost.Run(2);

            // Three lines of 30 with 5 between them.
            Assert.Equal(100f, label.area.y);
            Assert.True(label.area.x > 0f);
            Assert.Equal(label.area / 30f, label.relativeSize);
        }
    }
}
