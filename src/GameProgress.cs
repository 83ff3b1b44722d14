/// <summary>
/// Whether a level is in play: it is, once the game has started, while no menu is open and no
/// ending animation plays. Menus count their opens and closes, so nested menus keep it paused.
/// </summary>
public static class GameProgress
{
    private static bool m_isStarted;
    private static int m_menuCount;
    private static bool m_isAnimationPlaying;

    /// <summary>
    /// 游戏进行中
    /// </summary>
    public static bool isGamePlaying
    {
        get { return m_isStarted && m_menuCount == 0 && !m_isAnimationPlaying; }
    }

    /// <summary>
    /// 是否可以打开菜单: not while an ending animation plays.
    /// </summary>
    public static bool isMenuCanOpen
    {
        get { return !m_isAnimationPlaying; }
    }

    /// <summary>
    /// A level starts: nothing open, nothing playing, not yet in play.
    /// </summary>
    public static void Reset()
    {
        m_isStarted = false;
        m_menuCount = 0;
        m_isAnimationPlaying = false;
    }

    /// <summary>
    /// The level comes into play (after the spell book before the level is closed).
    /// </summary>
    public static void StartGame()
    {
        m_isStarted = true;
    }

    public static void OpenMenu()
    {
        m_menuCount++;
    }

    public static void CloseMenu()
    {
        if (m_menuCount > 0)
        {
            m_menuCount--;
        }
    }

    public static void PlayAnimation()
    {
        m_isAnimationPlaying = true;
    }

    public static void StopAnimation()
    {
        m_isAnimationPlaying = false;
    }
}
