/*
 * Represents one campaign level bar. It keeps the bar's level index, chapter, title and badge
 * count, and writes them into UI references created through a ReferenceFinder. Config creates that
 * reference data on first use and reuses it on later calls; OnDestroy releases it. The campaign
 * menu reads height to stack the bars, sets alpha to fade them, and receives their clicks.
 */
using UnityEngine;

using Com.Game;

public class CampaignLevelBarHelper : MonoBehaviour
{
    public  const string NormalLevelKey = "CampaignMenu/普通关卡";
    public const string SpecialLevelKey = "CampaignMenu/特殊关卡";
    public const string EndlessLevelKey = "CampaignMenu/无尽关卡";

    [ComponentDependent]
    public ReferenceFinder reference;

    ReferenceData data;

    public int level { get; private set; }
    public string chapter { get; private set; }
    public string name { get; private set; }
    public int badgeCount { get; private set; }

    public float alpha
    {
        // Reads and writes the root panel's alpha, so Config must have run first to create data.
        get { return data.root.alpha; }
        set { data.root.alpha = value; }
    }

    /// <summary>
    /// Vertical extent used by CampaignMenuUI to stack and cull bars. It is also drawn as a
    /// 1.5-wide gizmo box.
    /// </summary>
    public float height;



    /* Impl */
    public void OnDestroy()
    {
        if (null != data)
        {
            ReferenceFinder.DestoryObject(data);
        }
        data = null;
    }

    public void Config(int level, string chapter, string name, int badgeCount)
    {
        if (null == data)
        {
            data = reference.CreateInstance<ReferenceData>();
        }

        // config property
        this.level = level;
        this.chapter = chapter;
        this.name = name;
        this.badgeCount = badgeCount;

        // config ref
        data.title.text = chapter;
        data.name.text = name;

        // if badge available
        for (int i = 0; i < data.badge.Length; i++)
        {
            // With badgeCount 2 and four badge sprites, the first two are shown and the other two
            // hidden. A count of zero hides them all.
            if (i < badgeCount)
            {
                data.badge[i].gameObject.SetActive(true);
            }
            else
            {
                data.badge[i].gameObject.SetActive(false);
            }
        }
    }

    void OnLevelClick(GameObject go)
    {
        // Forwards the button object. The menu then reaches this helper through the button
        // message's target.
        MainMenuManager.IN.campaignMenuUI.OnLevelClick(go);
    }

    /* Editor */
    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(
            transform.position, 
            new Vector3(
            1.5f,
            height,
            0
            )
            );
    }

    /* Implement */
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }

    public class ReferenceData
    {
        public UIPanel root;

        // background.
        public UISprite background;

        // title
        public UILabel title;
        public UILabel name;

        // badge list
        public UISprite[] badge;

        // click
        public UISprite button;
    }
}
