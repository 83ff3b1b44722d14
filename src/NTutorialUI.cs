/*
 * A tutorial overlay that shows one panel, chosen by TutorialType, over a shared background.
 * Enter(type) picks and activates the panel. The fade tween then moves the menu into its update
 * state, where any touch starts the exit fade. Stop hides both panels when the exit fade ends.
 */
using UnityEngine;
using Holoville.HOTween;
using Com.Game;

public class NTutorialUI : NMenuUI
{
    public UIPanel backgroundPanel;
    private UIPanel m_panel;


    public UIPanel tutorialRoot_1_0;
    public UIPanel tutorialRoot_1_1;
    public UIPanel tutorialRoot_3;
    public UIPanel tutorialRoot_6;
    public UIPanel tutorialRoot_Rune;

    /// <summary>
    /// Fades the background and, when one is chosen, the current tutorial panel together.
    /// </summary>
    public override float globalAlpha
    {
        get
        {
            return backgroundPanel.alpha;
        }
        set
        {
            backgroundPanel.alpha = value;
            if (m_panel)
            {
                m_panel.alpha = value;
            }
        }
    }

    /// <summary>
    /// A type that matches no case leaves m_panel null, so nothing is activated and the menu is not
    /// entered.
    /// </summary>
    public void Enter(TutorialType type)
    {
        m_panel = null;
        switch (type)
        {
            case TutorialType.Chapter1:
                m_panel = tutorialRoot_1_0;
                break;
            case TutorialType.Chapter1_NoMana:
                m_panel = tutorialRoot_1_1;
                break;
            case TutorialType.Chapter3:
                m_panel = tutorialRoot_3;
                break;
            case TutorialType.Chapter6:
                m_panel = tutorialRoot_6;
                break;
            case TutorialType.FirstRune:
                m_panel = tutorialRoot_Rune;
                break;
        }

        if (m_panel)
        {
            m_panel.gameObject.SetActive(true);
            backgroundPanel.gameObject.SetActive(true);
            Enter();
        }

        
    }

    protected override void StartEnterAnimation()
    {
        base.StartEnterAnimation();

        globalAlpha = 0f;

        Holoville.HOTween.Core.TweenDelegate.TweenCallback onComplte = () =>
        {
            m_state = MenuState.Update;
        };

        Hotweener.MoveTo(this, GameSetting.info.menuFadeSpeed, "globalAlpha", 1, EaseType.EaseInExpo, 0f, onComplte, null);
    }

    protected override void StartExitAnimation()
    {
        base.StartExitAnimation();


        Holoville.HOTween.Core.TweenDelegate.TweenCallback onComplte = () =>
        {
            Stop();
        };
        Hotweener.MoveTo(this, GameSetting.info.menuFadeSpeed, "globalAlpha", 0, EaseType.EaseInExpo, 0f, onComplte, null);
    }

    public override void Stop()
    {
        if (m_panel)
        {
            m_panel.gameObject.SetActive(false);
            m_panel = null;
        }
        backgroundPanel.gameObject.SetActive(false);
        base.Stop();
    }

    /// <summary>
    /// Any touch during the update state dismisses the tutorial; the Tutorial token is kept active
    /// each frame until then.
    /// </summary>
    protected override void OnUpdateState()
    {
        base.OnUpdateState();

        Singleton<UIToken>.IN.ToggleSingleToken(GameToken.Tutorial);
        if (Toucher.isTouch)
        {
            Exit();
        }

    }
}
