/*
 * Each slot in the enemy information scroll list displays a node's sprite, name, life and comment.
 * For tower nodes it draws the expand animation: the background height, two arrow symbols and the
 * comment fade follow the node's progress. CalculateVolume measures the height a slot needs for a
 * given comment, and the menu stores that result as a tower's expanded size. Clicks on the expand
 * control toggle only visible tower nodes.
 */
using System.Collections.Generic;
using Com.Motion.LeapLibrary;
using UnityEngine;

public class NRuntimeEnemyInformationSlot : NScrollItem
{
    public UISprite spriteSymbol;

    public UILabel nameLabel;

    public UILabel lifePreLabel;

    public UILabel lifeLabel;

    public UILabel commentLabel;

    public UISprite background;

    public UISprite[] symbolSprite;

    public BoxCollider boxCollider;

    public List<UIWidget> widgets;

    private NRuntimeEnemyInformation m_information;

    [SerializeField]
    private float m_expandOffset;

    /// <summary>
    /// The getter reads the background, while the setter writes every widget in widgets, and only
    /// when the background colour differs.
    /// </summary>
    public Color color
    {
        get { 
            return this.background.color; }
        set
        {
            if (this.background.color != value)
            {
                for (int i = 0, count = widgets.Count; i < count; i++)
                {
                    this.widgets[i].color = value;
                }
            }
        }
    }

    public NRuntimeEnemyInformation information
    {
        get
        {
            if (m_information == null)
            {
                m_information = SingletonBehavirour.GetInstance<NRuntimeEnemyInformation>();
            }
            return m_information;
        }
    }

    /// <summary>
    /// Each listed widget is attached to, enabled on and registered with the panel the slot is
    /// placed in.
    /// </summary>
    public override void AddToPanel(UIPanel panel)
    {
        base.AddToPanel(panel);

        for (int i = 0, count = widgets.Count; i < count; i++)
        {
            UIWidget widget = this.widgets[i];
            widget.panel = panel;
            widget.enabled = true;
            panel.AddWidget(widget);
        }
    }

    /// <summary>
    /// Progress is always in 0 to 1, so -1 forces the first UpdateProgress after creation or Reset
    /// to redraw.
    /// </summary>
    private float m_progress = -1;
    public override void Reset()
    {
        base.Reset();
        m_progress = -1;
    }
    
    public void UpdateProgress(float minScale, float maxScale, float progress)
    {
        if (m_progress != progress)
        {
            m_progress = progress;
            float defaultVolume = Com.Motion.LeapLibrary.Ease.InOutExpo(minScale, maxScale, progress);
            // The background keeps a width of 558, and its height is the eased value between
            // minScale and maxScale.
            background.cachedTransform.localScale = new Vector3(558, defaultVolume, 1);

            for (int i = 0; i < 2; i++)
            {
                UISprite sprite = this.symbolSprite[i];
                Vector3 position = sprite.cachedTransform.localPosition;
                // Both symbols sit on the background's bottom edge, half its height below its
                // centre.
                position.y = (background.cachedTransform.localPosition.y) - defaultVolume * 0.5f;
                sprite.cachedTransform.localPosition = position;

                // As progress goes from 0 to 1, the first symbol turns to 180 degrees and the
                // second to -180.
                float rotate = Com.Motion.LeapLibrary.Ease.OutExpo(0, 180 * ((i == 1) ? -1 :1), progress);
                sprite.cachedTransform.localEulerAngles = new Vector3(0, 0, rotate);
            }

            // The comment stays invisible until progress 0.7, then fades over the last 0.3. For
            // example, progress 0.85 feeds 0.5 into the ease.
            float alpha = Com.Motion.LeapLibrary.Ease.InOutExpo(0, 1, progress <0.7f ? 0 : (progress - 0.7f) / (0.3f));
            commentLabel.alpha = alpha;
        }
    }

    public float CalculateVolume(string comment)
    {
        Vector3 defaultRelativeVolume = Vector3.zero;

        Vector3 relativeSize = commentLabel.CalculateRelativeSize(comment);
        Vector2 pivotOffset = this.commentLabel.pivotOffset;

        Vector4 relativePadding = commentLabel.relativePadding;

        float startX = pivotOffset.x * relativeSize.x;
        float startY = pivotOffset.y * relativeSize.y;

        float endX = startX + relativeSize.x;
        float endY = startY - relativeSize.y;

        defaultRelativeVolume.x = (startX + endX) * 0.5f;
        defaultRelativeVolume.y = (startY + endY) * 0.5f;

        relativeSize.x = Mathf.Abs(endX - startX);
        relativeSize.y = Mathf.Abs(endY - startY);

        // The needed height is the comment's distance below the slot origin, plus the label's
        // scaled text height, plus m_expandOffset.
        return -commentLabel.cachedTransform.localPosition.y + commentLabel.cachedTransform.localScale.y * relativeSize.y + this.m_expandOffset;
    }

    private void OnExpandClick(GameObject go)
    {
        if (node != null && node is NRuntimeEnemyInformation.TowerNode)
        {
            NRuntimeEnemyInformation.TowerNode towerNode = node as NRuntimeEnemyInformation.TowerNode;
            if (towerNode.actorInfo != null && towerNode.actorInfo.visible)
            {
                towerNode.Expand();
            }
        }
    }
}
