using UnityEngine;

namespace Com.Game
{
    /// <summary>
    /// The objects of the game scene that the code reaches by name; the scene fills them in.
    /// </summary>
    public class GameObjectReference : Singleton<GameObjectReference>
    {
        public UICameraController cameraController;
        public Camera mainUICamera;
        public BlackHoleHelper blackHoleHelper;
        public UFOHelper ufoHelper;
        /// <summary>
        /// Colliders of the UI that block camera drags.
        /// </summary>
        public BoxCollider[] BCC_UIBlockCollider;
        /// <summary>
        /// The two background textures the environment cross-fades.
        /// </summary>
        public UITexture[] enviourmentTexture;
        public ParticleSystem bingBaoParticles;
        public UIPanel SpellPointerTutorialPanel;
        public UIPanel DragTargetSpellTutorialPanel;
        public UIPanel DragSunShineTutorialPanel;
    }
}
