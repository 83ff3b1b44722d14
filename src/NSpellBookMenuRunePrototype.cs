/*
 * Scroll list item for one rune slot that tells a horizontal swipe from a vertical drag. A press
 * records where the touch started. While the touch is held, Update passes control to the scroll
 * panel once horizontal movement passes 3% of screen width, or starts a rune drag in the spell
 * book once vertical movement passes 3% of screen height. Release resets the press state, and a
 * click without a drag asks the spell book for rune info. RuneNode holds the rune and the book
 * reference and redraws the prototype.
 */
using UnityEngine;
using Holoville.HOTween;
using Com.Game.Spell;

public class NSpellBookMenuRunePrototype : NNScrollPrototype
{
	public UISprite spellSprite;

	public UILabel slotLabel;

	private bool m_isPress;

	private bool m_isDrag;

	private float m_pressTime;

	private Vector3 m_pressMouse;

	public override void AddToPanel(UIPanel panel)
	{
		base.AddToPanel(panel);
	}

	public override void Initialize()
	{
		base.Initialize();
	}

	/// <summary>
	/// 长按拖动选项。
	/// </summary>
	/// <param name="go"></param>
	private void OnRunePress(GameObject go)
	{
		if (m_isPress == false) {
			m_isPress = true;
			m_pressTime = 0f;
			m_pressMouse = Toucher.mousePosition;
		}
	}

	/// <summary>
	/// 点击阅读符文信息。
	/// </summary>
	/// <param name="go"></param>
	private void OnRuneClick(GameObject go)
	{
		if (m_isDrag == false) {
			var node = this.node as RuneNode;
			if (node != null) {
				node.spellBook.ShowRuneInformation(this);
			}
			
		}
	}

	/// <summary>
	/// 咒文界面拖动，咒文列表按钮总是会屏蔽咒文界面滚动栏绘制的碰撞器。
	/// </summary>
	/// <param name="go"></param>
	private void OnScrollPanelPress(GameObject go)
	{
		if (m_isPress == false) {
			m_isPress = true;
			m_pressTime = 0f;
			m_pressMouse = Toucher.mousePosition;
		}

	}

	private void Update()
	{
		if (m_isPress) {
			m_pressTime += Timer.deltaTime;
			if (Toucher.isTouch) {


				if (m_isDrag == false) {
					Vector3 curPos = Toucher.mousePosition;
					// Horizontal movement is checked first, so a diagonal move past both limits
					// scrolls; on a 1000-pixel-wide screen the limit is 30 pixels.
					if (Mathf.Abs(curPos.x - m_pressMouse.x) > Screen.width * 0.03f) {
						// 咒文滚动栏滑动。
						if (node != null && node.scrollPanel != null) {
							m_isDrag = true;
							node.scrollPanel.OnScrollPanelPress(gameObject);
						}
					}
					else if (Mathf.Abs(curPos.y - m_pressMouse.y) > Screen.height * 0.03f) {
						// 咒文拖动。
						var runeNode = this.node as RuneNode;
											
						if (runeNode != null) {							
							m_isDrag = true;
							runeNode.spellBook.DragRune(this);

						}						
					}
				}
			}
			else {
				// Clearing m_isDrag here lets the click that follows a release still count as a
				// tap only if no drag began.
				m_isPress = false;
				m_isDrag = false;
				m_pressTime = 0f;
			}
		}
	}

	#region Nested

	/// <summary>
	/// 可能静态且初始化可以使该类型的对象能使用到上下文状态
	/// </summary>
	public class RuneNode : NNScrollPanel.Node
	{
		public RuneNode(NNScrollPanel scrollPanel, NSpellBookMenu spellBook, Rune rune)
			: base(scrollPanel)
		{
			this.spellBook = spellBook;
			m_rune = rune;
		}

		public bool isToggle
		{
			get {
				// Usable when the node has a rune and either no spell page is open, the page holds
				// no spell, or the rune config matches the spell's name.
				if (rune != null) {                    
					if (spellBook.editPaperButton != null) {
						BaseSpell spell = spellBook.editPaperButton.spell;
						if (spell == null)
							return true;

						if (rune.config.IsMatch(spell.name))
							return true;
					}
					else {
						return true;
					}
				}
				return false;
			}
		}

		public bool isStartDrag
		{
			get { return m_isStartDrag; }
			set {
				m_isStartDrag = value;
				// Both setters redraw at once so the slot reflects drag and rune changes.
				Refresh();
			}
		}

		/// <summary>
		/// 索引。
		/// </summary>
		public int index
		{
			get;
			set;
		}
		
		/// <summary>
		/// 符文的咒文书界面。
		/// </summary>
		public NSpellBookMenu spellBook
		{
			get;
			private set;
		}

		public Rune rune
		{
			get { return m_rune; }
			set {
				m_rune = value;
				Refresh();
			}
		}


		private Rune m_rune;

		private bool m_isStartDrag = false;
		
		public override float volume
		{
			// Fixed space each node takes in the scroll list.
			get { return 60f; }
		}

		public override void UpdateNodeInformation(int index, NNScrollPanel.Node previous)
		{
			base.UpdateNodeInformation(index, previous);
			this.index = index;
		}

		public override void DrawPrototype(float scrollOffset)
		{
			base.DrawPrototype(scrollOffset);

			NSpellBookMenuRunePrototype prototype = this.prototype as NSpellBookMenuRunePrototype;

			// 这种情况表示这个咒文符文节点不是可用的。
			if (isToggle == false) {
				prototype.spellSprite.color = Color.gray;
				prototype.slotLabel.color = Color.gray;
			}
			else {
				prototype.spellSprite.color = Color.white;
				prototype.slotLabel.color = Color.white;
			}

			// An empty or dragged slot draws its icon black and keeps the previous sprite name.
			if (m_rune == null || m_isStartDrag) {
				prototype.spellSprite.color = Color.black;
			}
			else {
				prototype.spellSprite.spriteName = m_rune.spriteName;
			}

			// Labels are 1-based and two digits, so index 0 shows "01".
			prototype.slotLabel.text = string.Format("{0:00}", index + 1);
		}

		public override void Dispose()
		{
			// Drops the rune and book references before base disposal.
			m_rune = null;
			spellBook = null;
			base.Dispose();
		}
	}
	#endregion

}
