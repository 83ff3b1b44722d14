namespace Com.Game.State
{
    /// <summary>
    /// One part of a running level that the game steps each frame (floor spawning, balloon
    /// spawning). The game creates it, calls OnPlay when the level starts and Update every frame.
    /// </summary>
    public class BaseStateInfo
    {
        /// <summary>
        /// The running game.
        /// </summary>
        protected BaseGame game;

        /// <summary>
        /// The level starts.
        /// </summary>
        public virtual void OnPlay()
        {
            game = BaseGame.runtimeGame;
            LoadSetting();
        }

        /// <summary>
        /// Reads the settings the state needs from the level.
        /// </summary>
        protected virtual void LoadSetting()
        {
        }

        public virtual void Update()
        {
        }
    }
}
