/*
 * Plays scripted dialogue for levels and tutorials. A text resource is parsed into a queue of NPC,
 * floating-text and paragraph entries, and Update drives the head of that queue once per frame.
 * Each entry types its text out at mDialogueSpeed characters per second, lets a touch reveal the
 * rest, and ends on a click once the shared mNextWaitTime has run out. Update disposes a finished
 * entry and starts the next; after the last one it hides the background and invokes
 * OnAllDialogueCompleteEvent. autoComplete decides whether End actually marks an entry complete,
 * and Next forces it on for one external advance.
 */
using UnityEngine;
using System.Collections.Generic;
using Com.Game;
using Com.Data.Database;
using Code.Tool;

public class DialogueUI : MenuUI
{
    /// <summary>
    /// Holds one portrait slot: the portrait texture, whose parent object is shown or hidden as the
    /// whole panel, plus the name and text labels.
    /// </summary>
    [System.Serializable]
    public class NPCDialogue
    {
        public UITexture npc;
        public UILabel name;
        public UILabel context;

        /// <summary>
        /// Hides the slot's panel and unloads the portrait so the next Show loads it again. The
        /// texture reference is only nulled when it was a Texture2D.
        /// </summary>
        public void Clear()
        {
            npc.cachedTransform.parent.gameObject.SetActive(false);

            var t = npc.mainTexture as Texture2D;
            if (t != null)
            {
                Resources.UnloadAsset(t);
                npc.mainTexture = null;
            }
        }

        /// <summary>
        /// The portrait is loaded from Data/NPC/ only when none is set or the loaded texture's name
        /// differs from spriteName. Calling this on every frame of typing therefore keeps reusing
        /// one texture.
        /// </summary>
        public void Show(string name, string spriteName, string context)
        {
            if(npc.cachedTransform.parent.gameObject.activeSelf == false)
                npc.cachedTransform.parent.gameObject.SetActive(true);
            this.name.text = name;
            this.context.text = context;
            if (npc.mainTexture == null || npc.mainTexture.name != spriteName)
            {
                if (npc.mainTexture)
                    Debug.Log(npc.mainTexture.name + " " + spriteName);
                npc.mainTexture = Resources.Load("Data/NPC/" + spriteName) as Texture2D;
            }
        }
    }

    [System.Serializable]
    public class Data
    {
        /// <summary>
        /// Portrait slots, indexed by GetNpcDialogue as slots 0 to 3.
        /// </summary>
        public NPCDialogue[] npcDialogues;
        /// <summary>
        /// 人物对话框(左上)
        /// </summary>
        public UISprite dialogueBackground;
        /// <summary>
        /// 文本对话(右上)
        /// </summary>
        public UILabel textDialogue;
        /// <summary>
        /// 段落对话(底)
        /// </summary>
        public UILabel[] paragraphDialogue;
    }

    [ReferenceFinder]
    public Data data;

    /// <summary>
    /// The attribute names ClearNPCDialogue as the method tied to this flag.
    /// </summary>
    [CallFunction("ClearNPCDialogue")]
    public bool _DEBUG_1;

    /// <summary>
    /// Typing speed in characters per second. Each frame an entry adds deltaTime times this value
    /// to its position, so at 6 a 12-character line reaches its last index at mTime 10.5, after
    /// about 1.75 seconds.
    /// </summary>
    public float mDialogueSpeed = 6;
    /// <summary>
    /// Countdown shared by all entries. It is held at 1 while text is still typing, then reduced by
    /// deltaTime each frame, and a click can end an entry only once it is at or below zero.
    /// </summary>
    private float mNextWaitTime;

    /// <summary>
    /// Invoked by Update after the last queued entry finishes; it is replaced on each successful
    /// script load.
    /// </summary>
    public System.Action OnAllDialogueCompleteEvent;

    /// <summary>
    /// Pending entries in script order, with index 0 the active one. Update sets this to null once
    /// the last entry finishes, which stops further updates.
    /// </summary>
    private List<DialogueContext> mDialogueQueue;

    public DialogueUI()
    {
        autoComplete = true;
    }

    /// <summary>
    /// When false, End leaves an entry incomplete, so it stays on screen after its text finishes
    /// until Next is called.
    /// </summary>
    public bool autoComplete
    {
        get;
        set;
    }

    /// <summary>
    /// Endless levels have no lose script: the background is hidden and onComplete runs at once.
    /// Other levels load Level/&lt;localization name&gt;/[P][LOSE] for Pass levels and [S][LOSE]
    /// for every other type.
    /// </summary>
    public void PlayLoseDialogue(GameLevelConfig level, System.Action onComplete)
    {
        autoComplete = true;
        if (level.type == GameLevelType.Endless)
        {
            data.dialogueBackground.gameObject.SetActive(false);
            if (onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            string path = string.Format("Level/{0}/[{1}][LOSE]",
                DataLibrary.IN.localization.name,
                level.type == GameLevelType.Pass ? "P" : "S");
            PlayDialogueFromResource(path, onComplete);
        }
    }

    /// <summary>
    /// Loads Level/&lt;localization name&gt;/[&lt;level number&gt;][START] or [END]; for example,
    /// level 3 at start reads the [3][START] resource in the current localization folder.
    /// </summary>
    public void PlayDialogue(GameLevelConfig level, bool isStart, System.Action onComplete)
    {
        autoComplete = true;
        string path = string.Format("Level/{0}/[{1}][{2}]",
                       DataLibrary.IN.localization.name, level.level,
                       isStart ? "START" : "END");
        PlayDialogueFromResource(path, onComplete);
    }

    /// <summary>
    /// Tutorial scripts have no completion callback, and passing autoComplete false keeps each
    /// entry on screen until Next advances it.
    /// </summary>
    public void PlayTutorialDialogue(string name, bool autoComplete)
    {
        string path = string.Format("Data/Tutorial/{0}/{1}", DataLibrary.IN.localization.name, name);
        this.autoComplete = autoComplete;
        PlayDialogueFromResource(path, null);
    }

    /// <summary>
    /// Ends the active entry with autoComplete forced on, then restores the caller's setting and
    /// drops the entry. Unlike Update, this neither disposes the entry nor starts the next one,
    /// which starts itself on its first UpdateDialogue. Emptying the queue here does not invoke
    /// OnAllDialogueCompleteEvent.
    /// </summary>
    public void Next()
    {
        if (mDialogueQueue.Count > 0)
        {
            var auto = autoComplete;
            //强制使用自动完毕
            autoComplete = true;
            mDialogueQueue[0].End(this);
            autoComplete = auto;
            mDialogueQueue.RemoveAt(0);
        }
    }

    /// <summary>
    /// Only text inside angle brackets counts. '&lt;' starts a new token, '&gt;' closes it, and
    /// characters outside tokens are dropped when the next '&lt;' resets temp. Each token is split
    /// on ':' into a tag and its fields.
    /// </summary>
    private void PlayDialogueFromResource(string path, System.Action onComplete)
    {
        gameObject.SetActive(true);
        if (mDialogueQueue == null)
        {
            mDialogueQueue = new List<DialogueContext>();
        }
        else
        {
            mDialogueQueue.Clear();
        }
        var txtAsset = Resources.Load(path) as TextAsset;
        if (txtAsset != null)
        {
            var text = txtAsset.text;
            int length = text.Length;
            string temp = null;
            for (int i = 0; i < length; ++i)
            {
                var c = text[i];
                if (c == '<')
                {
                    temp = string.Empty;
                }
                else if (c == '>')
                {
                    var param = temp.Split(':');
                    var funcName = param[0].Trim();
                    // Tag 人物 takes a key and a line, as in <人物:key:text>. The key selects both the
                    // localized display name and the portrait slot.
                    if (funcName == "人物")
                    {
                        DialogueContext context = new NPCDialogueContext(GetNpcName(param[1].Trim()), param[1].Trim(), param[2].Trim());
                        mDialogueQueue.Add(context);
                    }
                    else if (funcName == "对白")
                    {
                        // Tag 对白 takes a single line of floating text.
                        DialogueContext context = new TextDialogueContext(param[1].Trim());
                        mDialogueQueue.Add(context);
                    }
                    else
                    {
                        // Any other tag is read as a paragraph, with the title and body taken from
                        // its second and third fields.
                        DialogueContext context = new ParagraphDialogueContext(param[1].Trim(), param[2].Trim());
                        mDialogueQueue.Add(context);
                    }
                    param = null;
                }
                else
                {
                    temp += c;
                }
            }
            // The text has been copied into the queue entries, so the asset can be unloaded right
            // after parsing.
            Resources.UnloadAsset(txtAsset);
            this.OnAllDialogueCompleteEvent = onComplete;
        }
        else
        {
            // A missing script hides the background and calls onComplete immediately.
            // OnAllDialogueCompleteEvent is left as it was, and the queue stays empty.
            Debug.Log("无法读取文档:" + path);
            data.dialogueBackground.gameObject.SetActive(false);
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// 根据人物姓名得到人物立绘及人物姓名和对话UI
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public NPCDialogue GetNpcDialogue(string name)
    {
        // Maps a portrait key from the script to a slot in data.npcDialogues. Four fixed keys give
        // slots 0 to 3, and any other key gives null.
        switch (name)
        {
            case "守护者":
                return data.npcDialogues[0];
            case "大铁锤":
                return data.npcDialogues[1];
            case "士兵":
                return data.npcDialogues[2];
            case "雷德曼特尔":
                return data.npcDialogues[3];//失忆前
            default:
                return null;
        }
    }

    /// <summary>
    /// Looks up the display name for a script key under the 本地化.剧情菜单 parameter path, so one key
    /// serves as both the localization key and the portrait key.
    /// </summary>
    public string GetNpcName(string name)
    {
        return DataLibrary.IN.FindParam("本地化.剧情菜单." + name).stringValue;
    }

    /// <summary>
    /// Resets every portrait slot and hides the background, returning early while data is
    /// unassigned.
    /// </summary>
    private void ClearNPCDialogue()
    {
        if (data == null)
            return;
        data.dialogueBackground.cacheGameObject.SetActive(false);
        for (int i = 0; i < data.npcDialogues.Length; ++i)
        {
            var d = data.npcDialogues[i];
            d.Clear();
        }
        autoComplete = true;
    }

    /// <summary>
    /// Disposes every pending entry, which clears any portrait an NPC entry still holds, then
    /// empties the queue without setting it to null.
    /// </summary>
    public override void Stop()
    {
        base.Stop();
        if (mDialogueQueue == null)
            return;
        for (int i = 0; i < mDialogueQueue.Count; ++i)
        {
            mDialogueQueue[i].Dispose();
        }
        mDialogueQueue.Clear();
    }

    /// <summary>
    /// Each frame drives only the head entry, and the background is re-shown while entries remain.
    /// </summary>
    private void Update()
    {
        if (mDialogueQueue != null)
        {
            if (mDialogueQueue.Count > 0)
            {
                data.dialogueBackground.gameObject.SetActive(true);
                var dc = mDialogueQueue[0];
                // UpdateDialogue starts an entry lazily, so the first entry needs no explicit
                // Start call.
                dc.UpdateDialogue(this);
                if (dc.isComplete)
                {
                    // Disposal is skipped only when more than two entries are queued and the next
                    // one has the same type as the finished one.
                    if (mDialogueQueue.Count > 2)
                    {
                        if (mDialogueQueue[0].GetType() != mDialogueQueue[1].GetType())
                        {
                            dc.Dispose();
                        }
                    }
                    else
                    {
                        dc.Dispose();
                    }

                    mDialogueQueue.RemoveAt(0);

                    // Nulling the queue before the callback stops Update. A callback that loads a
                    // new script gets a fresh list from PlayDialogueFromResource.
                    if (mDialogueQueue.Count == 0)
                    {
                        mDialogueQueue = null;
                        data.dialogueBackground.gameObject.SetActive(false);
                        if (OnAllDialogueCompleteEvent != null)
                        {
                            OnAllDialogueCompleteEvent();
                        }
                    }
                    else
                    {
                        dc = mDialogueQueue[0];
                        // The next entry is started here, one frame before its first
                        // UpdateDialogue.
                        dc.Start(this);
                    }
                }
            }
        }
    }

    #region 对话基类

    /// <summary>
    /// Base of all queue entries. It tracks typing progress and completion, and End only marks
    /// completion while the UI's autoComplete is on.
    /// </summary>
    public abstract class DialogueContext
    {
        protected bool mIsInit;
        protected bool mIsComplete;
        protected float mTime;
        /// <summary>
        /// Debounce after a touch: while positive, touches are ignored and it counts down by
        /// deltaTime.
        /// </summary>
        protected float mTouchTime;
        /// <summary>
        /// Index of the last visible character; the shown text is the substring up to and including
        /// it.
        /// </summary>
        protected int mTextIndex;

        public bool isComplete
        {
            get { return mIsComplete; }
        }

        public virtual void Start(DialogueUI ui)
        {
            mIsInit = true;
            mTextIndex = 0;
            mTime = 0;
            mIsComplete = false;
        }

        public virtual void End(DialogueUI ui)
        {
            if (ui.autoComplete)
            {
                mIsInit = false;
                mIsComplete = true;
            }
        }


        /// <summary>
        /// Calls Start on the first update, so entries start themselves.
        /// </summary>
        public virtual void UpdateDialogue(DialogueUI ui)
        {
            if (!mIsInit)
            {
                Start(ui);
            }
        }


        public virtual void Dispose()
        { }
    }

    #endregion

    #region 人物对白类

    /// <summary>
    /// Entry that shows a portrait, a name and a typed line in the slot chosen by spriteName.
    /// </summary>
    public class NPCDialogueContext : DialogueContext
    {
        public string npcName;
        public string spriteName;
        public string context;

        private NPCDialogue mActiveDialogue;

        public NPCDialogueContext(string name, string spriteName, string context)
        {
            npcName = name;
            this.spriteName = spriteName;
            this.context = context;
        }

        public override void Start(DialogueUI ui)
        {
            base.Start(ui);
            // The slot is looked up by spriteName, not by the localized npcName.
            mActiveDialogue = ui.GetNpcDialogue(spriteName);
        }

        /// <summary>
        /// If the next queued entry is an NPC entry with the same sprite, the portrait stays shown
        /// and the reference is dropped so Dispose does not hide it. Otherwise the portrait is
        /// cleared. Index 1 is the next entry because End runs while this one is still at index 0.
        /// </summary>
        public override void End(DialogueUI ui)
        {
            base.End(ui);
            if (ui.autoComplete)
            {
                if (ui.mDialogueQueue.Count >= 2
                    && ui.mDialogueQueue[1] is NPCDialogueContext)
                {
                    var next = ui.mDialogueQueue[1] as NPCDialogueContext;
                    if (next.spriteName == this.spriteName)
                    {
                        mActiveDialogue = null;
                        return;
                    }
                }

                if (mActiveDialogue != null)
                {
                    mActiveDialogue.Clear();
                    mActiveDialogue = null;
                }
            }
        }


        public override void UpdateDialogue(DialogueUI ui)
        {
            base.UpdateDialogue(ui);

            mTime += Timer.appDeltaTime * ui.mDialogueSpeed;
            if (mTouchTime > 0)
            {
                mTouchTime -= Timer.appDeltaTime;
            }
            else if (Toucher.isTouch)
            {
                // A touch while typing jumps to the full text and restarts the 1-second wait. A
                // touch after the text is complete clears the wait, so the next click ends the
                // entry.
                mTouchTime = 0.1f;
                if (mTime < this.context.Length)
                {
                    mTime = this.context.Length;
                    ui.mNextWaitTime = 1f;
                }
                else {
                    ui.mNextWaitTime = 0f;
                }
            }

            // Rounds the position to a character index, and t == 0 forces a refresh on the first
            // frame, when mTextIndex is also 0. For example, mTime 2.6 gives index 3, so four
            // characters show.
            var t = Mathf.RoundToInt(mTime);
            if (t == 0 || t != mTextIndex)
            {
                mTextIndex = t;
                mTextIndex = Mathf.Clamp(mTextIndex, 0, this.context.Length - 1);
                mActiveDialogue.Show(this.npcName, this.spriteName, this.context.Substring(0, mTextIndex + 1));
            }

            // The wait stays at 1 until the last character is visible, then counts down.
            if (mTextIndex != context.Length - 1)
            {
                ui.mNextWaitTime = 1;
            }
            else
            {
                ui.mNextWaitTime -= Timer.appDeltaTime;
            }

            // Ending needs the full text, an expired wait and a click; after a skip by touch, a
            // click is accepted about 1 second later.
            if (mTextIndex == context.Length - 1 && ui.mNextWaitTime <= 0 && Toucher.isClick)
            {
                End(ui);
            }
        }

        /// <summary>
        /// Hides and unloads this entry's portrait unless End has already released it.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (mActiveDialogue != null)
            {
                mActiveDialogue.Clear();
                mActiveDialogue = null;
            }
        }
    }

    #endregion

    #region 对白类

    /// <summary>
    /// Entry that types one line into the floating text label, which is shown only while this entry
    /// runs.
    /// </summary>
    public class TextDialogueContext : DialogueContext
    {
        public string context;

        public TextDialogueContext(string context)
        {
            this.context = context;
        }

        public override void Start(DialogueUI ui)
        {
            base.Start(ui);
            ui.data.textDialogue.cachedTransform.parent.gameObject.SetActive(true);
            ui.data.textDialogue.text = string.Empty;
        }

        public override void End(DialogueUI ui)
        {
            base.End(ui);
            if (ui.autoComplete)
            {
                ui.data.textDialogue.cachedTransform.parent.gameObject.SetActive(false);
            }
        }


        public override void UpdateDialogue(DialogueUI ui)
        {
            base.UpdateDialogue(ui);

            mTime += Timer.appDeltaTime * ui.mDialogueSpeed;
            if (mTouchTime > 0)
            {
                mTouchTime -= Timer.appDeltaTime;
            }
            else if (Toucher.isTouch)
            {
                mTouchTime = 0.1f;
                if (mTime < this.context.Length)
                {
                    mTime = this.context.Length;
                    ui.mNextWaitTime = 1f;
                }
                else
                {
                    ui.mNextWaitTime = 0f;
                }
            }

            var t = Mathf.RoundToInt(mTime);
            if (t == 0 || t != mTextIndex)
            {
                mTextIndex = t;
                mTextIndex = Mathf.Clamp(mTextIndex, 0, this.context.Length - 1);
                ui.data.textDialogue.text = this.context.Substring(0, mTextIndex + 1);
                // Shifts the label left by half of localScale.x for each hidden character,
                // reaching x = 0 once the whole line shows. For example, 10 characters at index 3
                // with scale 20 give x = -(20 × 6) × 0.5 = -60.
                var pos = ui.data.textDialogue.cachedTransform.localPosition;
                pos.x = -(ui.data.textDialogue.cachedTransform.localScale.x * (context.Length - 1 - mTextIndex)) * 0.5f;
                ui.data.textDialogue.cachedTransform.localPosition = pos;
            }

            if (mTextIndex != context.Length - 1)
            {
                ui.mNextWaitTime = 1;
            }
            else
            {
                ui.mNextWaitTime -= Timer.appDeltaTime;
            }

            if (mTextIndex == context.Length - 1 && ui.mNextWaitTime <= 0 && Toucher.isClick)
            {
                End(ui);
            }
        }
    }
    #endregion

    #region 段落对话类

    /// <summary>
    /// Entry with two phases: mStep 0 types the title into paragraphDialogue[0], and mStep 1 types
    /// the body into paragraphDialogue[1] and waits for a click.
    /// </summary>
    public class ParagraphDialogueContext : DialogueContext
    {
        private int mStep;

        public string title;
        public string context;

        public ParagraphDialogueContext(string title, string context)
        {
            this.title = title;
            this.context = context;
        }

        /// <summary>
        /// Only the first label's parent is activated, while both labels are emptied.
        /// </summary>
        public override void Start(DialogueUI ui)
        {
            base.Start(ui);
            mStep = 0;
            ui.data.paragraphDialogue[0].cachedTransform.parent.gameObject.SetActive(true);
            ui.data.paragraphDialogue[0].text = string.Empty;
            ui.data.paragraphDialogue[1].text = string.Empty;
        }

        public override void End(DialogueUI ui)
        {
            base.End(ui);
            if (ui.autoComplete)
            {
                ui.data.paragraphDialogue[0].cachedTransform.parent.gameObject.SetActive(false);
            }
        }

        public override void UpdateDialogue(DialogueUI ui)
        {
            base.UpdateDialogue(ui);
            switch (mStep)
            {
                case 0:
                    mTime += Timer.appDeltaTime * ui.mDialogueSpeed;
                    if (mTouchTime > 0)
                    {
                        mTouchTime -= Timer.appDeltaTime;
                    }
                    else if (Toucher.isTouch)
                    {
                        mTouchTime = 0.1f;
                        // A touch during the title moves to the body phase at once. mTime is reset
                        // to zero only if the title-complete branch below also fires in this
                        // frame; otherwise the body begins with mTime at the title length.
                        mStep = 1;
                        if (mTime < this.title.Length)
                        {
                            mTime = this.title.Length;
                            ui.mNextWaitTime = 1f;
                        }
                        else
                        {
                            ui.mNextWaitTime = 0f;
                        }
                    }
                    var t = Mathf.RoundToInt(mTime);
                    if (t == 0 || t != mTextIndex)
                    {
                        mTextIndex = t;
                        mTextIndex = Mathf.Clamp(mTextIndex, 0, this.title.Length - 1);
                        ui.data.paragraphDialogue[0].text = this.title.Substring(0, mTextIndex + 1);
                        var pos = ui.data.paragraphDialogue[0].cachedTransform.localPosition;
                        // Same left shift as the text entry, based on the title's hidden
                        // characters.
                        pos.x = -(ui.data.paragraphDialogue[0].cachedTransform.localScale.x * (title.Length - 1 - mTextIndex)) * 0.5f;
                        ui.data.paragraphDialogue[0].cachedTransform.localPosition = pos;
                    }

                    if (mTextIndex != title.Length - 1)
                    {
                        ui.mNextWaitTime = 1;
                    }
                    else
                    {
                        ui.mNextWaitTime -= Timer.appDeltaTime;
                    }

                    // Once the title is complete and its wait has run out, the body starts from
                    // zero without needing a click.
                    if (mTextIndex == title.Length - 1 && ui.mNextWaitTime <= 0)
                    {
                        mStep = 1;
                        mTime = 0f;
                    }
                    break;
                case 1:
                    mTime += Timer.appDeltaTime * ui.mDialogueSpeed;
                    if (mTouchTime > 0)
                    {
                        mTouchTime -= Timer.appDeltaTime;
                    }
                    else if (Toucher.isTouch)
                    {
                        mTouchTime = 0.1f;
                        if (mTime < this.context.Length)
                        {
                            mTime = this.context.Length;
                            ui.mNextWaitTime = 1f;
                        }
                        else
                        {
                            ui.mNextWaitTime = 0f;
                        }
                    }
                    var t1 = Mathf.RoundToInt(mTime);
                    if (t1 == 0 || t1 != mTextIndex)
                    {
                        mTextIndex = t1;
                        mTextIndex = Mathf.Clamp(mTextIndex, 0, this.context.Length - 1);
                        ui.data.paragraphDialogue[1].text = this.context.Substring(0, mTextIndex + 1);
                    }

                    if (mTextIndex != context.Length - 1)
                    {
                        ui.mNextWaitTime = 1;
                    }
                    else
                    {
                        ui.mNextWaitTime -= Timer.appDeltaTime;
                    }

                    // Only the body phase can end the entry, again requiring an expired wait and a
                    // click.
                    if (mTextIndex == context.Length - 1 && ui.mNextWaitTime <= 0 && Toucher.isClick)
                    {
                        End(ui);
                    }
                    break;
            }
        }
    }
    #endregion
}
