/*
 * Shows an info panel for one selected actor at a time, using a single scene instance reached
 * through static methods. ShowInfo records the actor and activates the panel. Each Update then
 * picks a sub-panel by the actor's runtime type: the actor panel for towers and balloons, the
 * magic panel for magic actors. It refreshes that sub-panel's labels, its shield icon and the
 * selector marker. StopInfo only acts for the actor currently shown. Clear hides both sub-panels
 * without forgetting the actor.
 */
using Code.Actor;
using UnityEngine;

public class NActorInfoUI : SingletonBehavirour
{
    public GameObject actorRoot;
    public UILabel actorNameLabel;
    public UISprite balloonShieldSprite;
    public UILabel actorLifeLabel;

    public GameObject magicRoot;
    public UILabel magicNameLabel;
    public UISprite magicShieldSprite;
    public UILabel magicTimeLabel;

    /// <summary>
    /// Hides both sub-panels but keeps the recorded actor, so if one is still set the next Update
    /// turns the matching sub-panel back on.
    /// </summary>
    static public void Clear()
    {
        NActorInfoUI inst = SingletonBehavirour.GetInstance<NActorInfoUI>();
        inst.actorRoot.SetActive(false);
        inst.magicRoot.SetActive(false);
    }

    /// <summary>
    /// The actor currently shown, compared by reference; while it is null, Update does nothing.
    /// </summary>
    object m_actor;
    /// <summary>
    /// Both sub-panels start hidden; Update enables the right one only once an actor has been set.
    /// </summary>
    void Awake()
    {
        actorRoot.SetActive(false);
        magicRoot.SetActive(false);
    }

    static public void ShowInfo(object actor)
    {
        NActorInfoUI inst = SingletonBehavirour.GetInstance<NActorInfoUI>();
        // A repeated call with the same actor is ignored, so sub-panel positions are reset to zero
        // only when the target changes.
        if (inst.m_actor != actor)
        {
            inst.m_actor = actor;
            inst.gameObject.SetActive(true);

            inst.actorRoot.transform.localPosition = Vector3.zero;
            inst.magicRoot.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 停止actor对象的显示
    /// </summary>
    /// <param name="actor"></param>
    static public void StopInfo(object actor)
    {
        NActorInfoUI inst = SingletonBehavirour.GetInstance<NActorInfoUI>();
        // Stopping an actor that a later ShowInfo call has already replaced does nothing, so the
        // newer actor stays displayed.
        if (inst.m_actor == actor)
        {
            inst.m_actor = null;

            // The selector marker for this actor is hidden before both sub-panels are hidden.
            ActorSelectorUI.Hide(actor);
            Clear();
        }
    }

    void Update()
    {
        if (m_actor != null)
        {
            // Tower is checked first, then Balloon, then MagicActor; any other type leaves both
            // sub-panels as they are.
            if (m_actor is Tower)
            {
                // SetActive is called only when the state differs, not every frame.
                if (!actorRoot.gameObject.activeSelf)
                {
                    actorRoot.SetActive(true);
                }

                if (magicRoot.gameObject.activeSelf)
                {
                    magicRoot.SetActive(false);
                }

                Tower tower = m_actor as Tower;
                // Towers never show the shield icon.
                balloonShieldSprite.enabled = false;

                // Life is shown as rounded current/max, e.g. life 12.6 and maxLife 40 give
                // "13/40".
                actorLifeLabel.text = Mathf.RoundToInt(tower.life) + "/" + Mathf.RoundToInt(tower.maxLife);
                actorNameLabel.text = tower.config.localizationName;

                // The marker goes at the tower's x and z, at a height halfway between minY and
                // maxY, with paddingRight plus 0.1 as its offset; the flag is false here and true
                // for magic actors.
                ActorSelectorUI.ShowOnActor(tower, false, new Vector3(tower.position.x, (tower.maxY + tower.minY)*0.5f,tower.position.z), tower.paddingRight + 0.1f);
            }
            else if (m_actor is Balloon)
            {
                if (!actorRoot.gameObject.activeSelf)
                {
                    actorRoot.SetActive(true);
                }

                if (magicRoot.gameObject.activeSelf)
                {
                    magicRoot.SetActive(false);
                }

                Balloon balloonActor = m_actor as Balloon;
                // The shield icon follows isShieldProtect, and enabled changes only when it
                // differs from the flag.
                if (balloonActor.isShieldProtect&&balloonShieldSprite.enabled==false)
                {
                    balloonShieldSprite.enabled = true;
                }
                else if(!balloonActor.isShieldProtect&&balloonShieldSprite.enabled==true)
                {
                    balloonShieldSprite.enabled = false;
                }

                actorLifeLabel.text = Mathf.RoundToInt(balloonActor.life) + "/" + Mathf.RoundToInt(balloonActor.maxLife);
                actorNameLabel.text = balloonActor.config.localizationName;

                ActorSelectorUI.ShowOnActor(balloonActor, false, new Vector3(balloonActor.position.x, (balloonActor.maxY + balloonActor.minY) * 0.5f, balloonActor.position.z), balloonActor.paddingRight + 0.1f);
            }
            else if (m_actor is MagicActor) {
                if (actorRoot.gameObject.activeSelf)
                {
                    actorRoot.SetActive(false);
                }
                if (!magicRoot.gameObject.activeSelf)
                {
                    magicRoot.SetActive(true);
                }
                MagicActor magicActor = m_actor as MagicActor;
                if (magicActor.isWindShieldProtect && magicShieldSprite.enabled == false)
                {
                    magicShieldSprite.enabled = true;
                }
                else if (!magicActor.isWindShieldProtect && magicShieldSprite.enabled == true)
                {
                    magicShieldSprite.enabled = false;
                }
                // A remaining time under 1000 is printed as its number, and 1000 or more shows the
                // infinity sign; e.g. 250 shows "250" and 5000 shows "∞".
                if (magicActor.remainLifeTime < 1000)
                {
                    magicTimeLabel.text = magicActor.remainLifeTime + "";
                }
                else {
                    magicTimeLabel.text = "∞";
                }
                magicNameLabel.text = magicActor.spell.config.localizationName;

                // Magic actors use their own position and selectorOffset instead of a computed
                // centre.
                ActorSelectorUI.ShowOnActor(magicActor, true, magicActor.position, magicActor.selectorOffset);
            }
        }
    }
}
