/*
 * Builds and runs the in-game enemy information menu, which shows two scrolling lists: one with a
 * node per tower the player has met, and one with a node per balloon. StartEnterAnimation fills
 * both scroll panels, shows the tower list, and fades and slides the menu in. When that tween
 * finishes, the state becomes Update and OnUpdateState takes over. Per-language expanded heights
 * for tower nodes come from nodeDataConfigs, which InitConfigData builds ahead of time by
 * measuring each tower's description text. StartExitAnimation fades and slides the menu out, then
 * resets the panels, and Stop clears them.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.Motion.LeapLibrary;
using Holoville.HOTween;
using Com.Game;
using Com.Data.Database;
using Code.Tool;
using EaseType = Holoville.HOTween.EaseType;

public class NRuntimeEnemyInformation : NMenuUI
{
    public UIPanel[] panel;

    [CallFunction("InitConfigData", "Init Config Data")]
    public List<NodeDataConfig> nodeDataConfigs;

    public List<InformationData> informationDatas;

    public UILabel informationTypeLabel;

    private int m_informantionIndex = 0;

    [SerializeField]
    public float m_towerInformationOffset = 0;

    private int m_localizationLanguage = 0;

    /// <summary>
    /// Only panel[0] is read, while the setter writes every panel. HOTween animates this property
    /// by the name "globalAlpha", so renaming it breaks the fades.
    /// </summary>
    public override float globalAlpha
    {
        get
        {
            return this.panel[0].alpha;
        }
        set
        {
            for (int i = 0; i < this.panel.Length; i++)
            {
                this.panel[i].alpha = value;
            }
        }
    }

    public string towerTypeName
    {
        get
        {
            return DataLibrary.IN.FindParam("本地化.敌人信息.楼层标题").stringValue;
        }
    }

    public string balloonTypeName
    {
        get
        {
            return DataLibrary.IN.FindParam("本地化.敌人信息.飞行器标题").stringValue;
        }
    }

    public override MenuSoundType soundType
    {
        get { return MenuSoundType.Menu; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The menu stays hidden until it is opened.
        gameObject.SetActive(false);
    }

    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        // This is captured before any tower node is built, because GetNodeScaleConfig reads it to
        // pick each node's expanded height.
        this.m_localizationLanguage = DataLibrary.activeLocalizationLanguage;

        // Every opening starts on the tower list, index 0, with its matching title.
        m_informantionIndex = 0;
        this.informationTypeLabel.text = towerTypeName;

        Player player = GameManager.IN.player;

        NScrollPanel scrollPanel = this.informationDatas[0].scrollPanel;
        scrollPanel.direction = NScrollPanel.ScrollDirection.vertical;

        for (int i = 0; i < player.towerInfos.Count; i++)
        {
            ActorInfo actorInfo = player.towerInfos[i];
            // If no config matches, config is null and the node constructor below throws. The
            // catch logs the actor and skips that tower.
            TowerConfig config = GameManager.IN.towerConfig.Find(con => con.name == actorInfo.name);

            try
            {
                // The sprite name is config.name and the displayed name is localizationName.
                // BalloonNode takes these two arguments in the opposite order. The collapsed
                // height is 158, and the expanded height is the measured config height plus
                // m_towerInformationOffset.
                TowerNode node = new TowerNode(this, config.name, config.localizationName,config.localizationLife, ParseComment(config.localizationComment), 158, GetNodeScaleConfig(config.name) + m_towerInformationOffset, actorInfo);
                scrollPanel.AddNode(node);
            }
            catch (System.Exception)
            {
                Debug.LogError("Error->" + actorInfo.name + " " + config);
            }
        }

        // The tower list is the one shown first, so it starts enabled, visible and fully opaque at
        // scroll position 0.
        scrollPanel.enabled = true;
        scrollPanel.ScrollNow(0f);
        scrollPanel.gameObject.SetActive(true);
        scrollPanel.panel.alpha = 1;
        scrollPanel.scrollSpeed = GameSetting.info.enemyInfoMenuScrollSpeed;
        scrollPanel.smoothSpeed = GameSetting.info.enemyInfoMenuSmoothSpeed;

        scrollPanel = this.informationDatas[1].scrollPanel;
        scrollPanel.direction = NScrollPanel.ScrollDirection.vertical;

        for (int i = 0; i < player.balloonInfos.Count; i++)
        {
            ActorInfo actorInfo = player.balloonInfos[i];
            BalloonConfig config = GameManager.IN.balloonConfig.Find(con => con.name == actorInfo.name);
            // A null config is logged and that entry is skipped.
            if (config == null)
            {
                Debug.Log(actorInfo.name);
                continue;
            }
            BalloonNode node = new BalloonNode(this, config.localizationName, config.name,config.localizationLife, ParseComment(config.localizationComment), actorInfo);
            scrollPanel.AddNode(node);
        }

        // The balloon list is filled now but kept inactive and transparent until
        // OnInforamtionTypeSwitch selects it.
        scrollPanel.enabled = false;
        scrollPanel.ScrollNow(0f);
        scrollPanel.gameObject.SetActive(false);
        scrollPanel.panel.alpha = 0;
        scrollPanel.scrollSpeed = GameSetting.info.enemyInfoMenuScrollSpeed;
        scrollPanel.smoothSpeed = GameSetting.info.enemyInfoMenuSmoothSpeed;

        float offset = 0;

        this.globalAlpha = 0;
        // The menu starts 200 units below its resting Y and fully transparent, then tweens up to
        // offset while fading in.
        TransformHelper.LocalPositionY(transform, -200f + offset);

        // Killing earlier tweens first stops a half-finished exit animation from fighting this
        // one.
        HOTween.Kill(this);
        HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("globalAlpha", 1));

        HOTween.Kill(transform);
        HOTween.To(transform, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(offset)).Ease(EaseType.EaseOutExpo).OnComplete(() =>
        {
            // Input in OnUpdateState is handled only after the slide-in has finished.
            m_state = MenuState.Update;
        }));
    }

    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();

        HOTween.Kill(this);
        HOTween.To(this, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("globalAlpha", 0));

        HOTween.Kill(transform);
        // Both panels are reset and Stop runs only once the slide-out completes, so the lists stay
        // visible while the menu fades.
        HOTween.To(transform, GameSetting.info.menuFadeSpeed, new TweenParms().Prop("localPosition", new Holoville.HOTween.Plugins.PlugVector3Y(-200)).Ease(EaseType.EaseOutExpo).OnComplete(() =>
        {
            this.informationDatas[0].scrollPanel.Reset();
            this.informationDatas[1].scrollPanel.Reset();
            Stop();
        }));
    }

    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        // Escape starts the exit animation and skips the rest of this frame's work.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Exit();
            return;
        }

        float offset = 0;
        // The Y position is pinned to the resting offset every frame while the menu is open.
        TransformHelper.LocalPositionY(transform, offset);

        UIToken.IN.ToggleSingleToken(GameToken.EnemyInformation);
    }

    public override void Stop()
    {
        // Both lists are emptied so the next StartEnterAnimation can refill them without
        // duplicates.
        this.informationDatas[0].scrollPanel.Clear();
        this.informationDatas[1].scrollPanel.Clear();
        base.Stop();
    }

    /// <summary>
    /// Finds the last position of any of three marker strings, since Mathf.Max picks the largest
    /// index and -1 means none was found. From that position onward the trimmed text is wrapped in
    /// NGUI colour markup. For example, "abc Specific xyz " becomes "abc [FFFF00]Specific xyz[-]".
    /// Text with no marker is only trimmed.
    /// </summary>
    private string ParseComment(string comment)
    {
        int index = Mathf.Max(comment.IndexOf("特点"), comment.IndexOf("Specific"), comment.IndexOf("特點"));
        if (index == -1)
        {
            return comment.TrimEnd();
        }
        comment = comment.TrimEnd();
        comment = comment.Insert(index, "[FFFF00]");
        comment = comment + "[-]";
        return comment;
    }

    [System.Serializable]
    public class InformationData
    {
        public NScrollPanel scrollPanel;
    }

    /// <summary>
    /// Builds one entry per tower holding a height for each language, measured by the scroll
    /// panel's prototype slot on the localized description text. Balloons get a single zero entry
    /// because their nodes use a fixed height.
    /// </summary>
    private void InitConfigData()
    {
        int languageCount = DataLibrary.IN.languageCount;
        this.nodeDataConfigs = new List<NodeDataConfig>();
        NRuntimeEnemyInformationSlot protoType = informationDatas[0].scrollPanel.itemProtoType as NRuntimeEnemyInformationSlot;

        for (int i = 0; i < GameManager.IN.towerConfig.Count; ++i)
        {
            TowerConfig tower = GameManager.IN.towerConfig[i];
            NodeDataConfig config = new NodeDataConfig();
            config.name = tower.name;
            config.scale = new float[languageCount];
            for (int j = 0; j < languageCount; j++)
            {
                try
                {
                    config.scale[j] = protoType.CalculateVolume(DataLibrary.IN.FindParam("楼层." + tower.name + ".信息菜单_说明").context[j]);
                }
                catch (System.Exception)
                {
                    Debug.LogError(string.Format("解析错误 {0} Lan {1}", tower.name, j));
                    // Any parse failure is logged with the tower and language index and then
                    // rethrown, so the whole build stops.
                    throw;
                }
            }
            nodeDataConfigs.Add(config);
        }

        for (int i = 0; i < GameManager.IN.balloonConfig.Count; ++i)
        {
            BalloonConfig balloon = GameManager.IN.balloonConfig[i];
            nodeDataConfigs.Add(new NodeDataConfig() { name = balloon.name, scale = new float[1] });
        }
    }

    [System.Serializable]
    public class NodeDataConfig
    {
        public string name;
        public float[] scale;
    }

    /// <summary>
    /// Looks the entry up by config name and clamps the language index to the last stored height.
    /// For example, with language 2 a tower storing 3 heights uses index 2, while a balloon storing
    /// 1 height uses index 0. An unknown name throws.
    /// </summary>
    public float GetNodeScaleConfig(string name)
    {
        NodeDataConfig config = nodeDataConfigs.Find(o => o.name == name);
        if (config != null)
        {
            return config.scale[Mathf.Min(m_localizationLanguage, config.scale.Length - 1)];
        }
        throw new System.Exception();
    }

    /// <summary>
    /// Flips between list 0 (towers) and list 1 (balloons), updates the title, and shows only the
    /// selected scroll panel.
    /// </summary>
    private void OnInforamtionTypeSwitch(GameObject go)
    {
        GameAudioManager.PlaySound("确定按钮");
        if (m_informantionIndex == 0)
        {
            m_informantionIndex = 1;
        }
        else
        {
            m_informantionIndex = 0;
        }

        if (m_informantionIndex == 0)
        {
            informationTypeLabel.text = towerTypeName;
        }
        else
        {
            informationTypeLabel.text = balloonTypeName;
        }

        for (int i = 0; i < 2; i++)
        {
            InformationData data = informationDatas[i];
            if (i != m_informantionIndex)
            {
                data.scrollPanel.gameObject.SetActive(false);
                data.scrollPanel.enabled = false;
            }
            else
            {
                data.scrollPanel.gameObject.SetActive(true);
                data.scrollPanel.panel.alpha = 1;
                data.scrollPanel.enabled = true;
            }
        }
    }

    private void OnQuit(GameObject go)
    {
        Exit();
    }

    #region TowerNode
    /// <summary>
    /// A tower entry whose height eases between a collapsed and an expanded size as its progress
    /// moves between 0 and 1.
    /// </summary>
    public class TowerNode : NScrollNode
    {
        public TowerNode(NRuntimeEnemyInformation information, string spriteName, string name, string life, string comment, float minScale, float maxScale, ActorInfo actorInfo)
        {
            this.information = information;
            this.spriteName = spriteName;
            this.name = name;
            this.life = life;
            this.comment = comment;
            this.m_minScale = minScale;
            this.m_maxScale = maxScale;
            this.expand = false;
            this.m_progress = 0;
            this.actorInfo = actorInfo;
            this.isSleep = false;
        }

        public NRuntimeEnemyInformation information { get; private set; }

        public ActorInfo actorInfo { get; private set; }

        public string spriteName { get; private set; }

        public string name { get; private set; }

        public string life { get; private set; }

        public string comment { get; private set; }

        public bool expand { get; set; }

        private float m_progress = 0;

        public float progress
        {
            get
            {
                return m_progress;
            }
        }

        private float m_minScale;
        private float m_maxScale;

        private float m_color;

        /// <summary>
        /// Only a visible actor can toggle its expanded state; a hidden actor is forced closed.
        /// Clearing isSleep lets progress move again after UpdateNodeVolume set it at either end.
        /// </summary>
        public void Expand()
        {
            if (this.actorInfo.visible)
            {
                this.expand = !this.expand;
                GameAudioManager.PlaySound("楼层信息展开");
            }
            else
            {
                this.expand = false;
                GameAudioManager.PlaySound("楼层信息展开");
            }
            this.isSleep = false;
        }

        public override void UpdateNodeVolume()
        {
            base.UpdateNodeVolume();

            if (!string.IsNullOrEmpty(name))
            {
                if (this.expand)
                {
                    // Progress changes by twice the frame time, so a full open or close takes
                    // about half a second.
                    m_progress += Timer.appDeltaTime * 2.0f;
                }
                else
                {
                    m_progress -= Timer.appDeltaTime * 2.0f;
                }
            }
            else
            {
                // A node with no name can never expand.
                this.expand = false;
                m_progress = 0;
            }
            
            m_progress = Mathf.Clamp01(m_progress);
            if (m_progress >= 1 || m_progress <= 0)
            {
                // The node sleeps once progress reaches fully open or fully closed.
                this.isSleep = true;
            }

            this.volume = Com.Motion.LeapLibrary.Ease.InOutExpo(m_minScale, m_maxScale, progress);
        }

        public override void UpdateScrollItemLook()
        {
            base.UpdateScrollItemLook();
            NRuntimeEnemyInformationSlot slot = item as NRuntimeEnemyInformationSlot;

            // Actors that are not visible show an empty frame sprite, blank text, a hidden life
            // prefix and grey tint.
            if (this.actorInfo.visible)
            {
                slot.spriteSymbol.spriteName = this.spriteName;
                slot.nameLabel.text = this.name;
                slot.lifeLabel.text = this.life;
                slot.commentLabel.text = this.comment;
                slot.color = Color.white;

                if (!slot.lifePreLabel.enabled)
                {
                    slot.lifePreLabel.enabled = true;
                }
            }
            else
            {
                slot.spriteSymbol.spriteName = "空的框";
                slot.nameLabel.text = string.Empty;
                slot.lifeLabel.text = string.Empty;
                slot.commentLabel.text = string.Empty;

                if (slot.lifePreLabel.enabled)
                {
                    slot.lifePreLabel.enabled = false;
                }
                slot.color = Color.gray;
            }

            slot.UpdateNode(this);
            // This passes the same min, max and progress values used for volume, so the slot's
            // background matches the node's height.
            slot.UpdateProgress(m_minScale, m_maxScale, m_progress);
        }
    }
    #endregion

    #region BalloonNode
    /// <summary>
    /// A balloon entry with a fixed height of 277 that never expands, which is why it starts
    /// asleep.
    /// </summary>
    public class BalloonNode : NScrollNode
    {
        public BalloonNode(NRuntimeEnemyInformation information, string name, string spriteName, string life, string comment, ActorInfo actorInfo)
        {
            this.information = information;
            this.name = name;
            this.spriteName = spriteName;
            this.life = life;
            this.comment = comment;
            this.actorInfo = actorInfo;
            this.isSleep = true;
        }

        public NRuntimeEnemyInformation information { get; private set; }

        public ActorInfo actorInfo { get; private set; }

        public string name { get; private set; }

        public string spriteName { get; private set; }

        public string life { get; private set; }

        public string comment { get; private set; }

        private float m_color;

        public override void UpdateNodeVolume()
        {
            base.UpdateNodeVolume();
            this.volume = 277;
        }

        public override void UpdateScrollItemLook()
        {
            base.UpdateScrollItemLook();
            NRuntimeEnemyInformationSlot slot = item as NRuntimeEnemyInformationSlot;

            if (this.actorInfo.visible)
            {
                slot.spriteSymbol.spriteName = this.spriteName;
                slot.nameLabel.text = this.name;
                slot.lifeLabel.text = this.life;
                slot.commentLabel.text = this.comment;
                slot.color = Color.white;

                if (!slot.lifePreLabel.enabled)
                {
                    slot.lifePreLabel.enabled = true;
                }
            }
            else
            {
                slot.spriteSymbol.spriteName = "气球空框";
                slot.nameLabel.text = string.Empty;
                slot.lifeLabel.text = string.Empty;
                slot.commentLabel.text = string.Empty;

                if (slot.lifePreLabel.enabled)
                {
                    slot.lifePreLabel.enabled = false;
                }
                slot.color = Color.gray;
            }

            slot.UpdateNode(this);
        }
    }
    #endregion
}
