using UnityEngine;

namespace Code.Actor.Helper
{
    /// <summary>
    /// Base of the rocket sprites a floor fires: it keeps the rocket's sprite, object and transform,
    /// the panel it draws on, and whether it has blown up. Play puts it at a place facing a way,
    /// Stop takes it out of the level; subclasses fly it in Update.
    /// </summary>
    public class RocketHelper : MonoBehaviour
    {
        protected UISprite cacheSprite;
        protected GameObject cacheGameObject;
        protected Transform cacheTransform;

        /// <summary>
        /// The panel the rocket draws on.
        /// </summary>
        protected UIPanel mPanel;

        /// <summary>
        /// True once the rocket hit and plays its blast.
        /// </summary>
        protected bool mIsBomb;

        /// <summary>
        /// Depth of the rocket's panel, where the rocket is kept.
        /// </summary>
        protected float mPanelZ
        {
            get { return mPanel != null ? mPanel.cachedTransform.position.z : 0f; }
        }

        /// <summary>
        /// Shows the rocket at wpos, its up axis along up.
        /// </summary>
        public virtual void Play(Vector3 wpos, Vector3 up)
        {
            if (cacheSprite == null)
            {
                cacheSprite = GetComponent<UISprite>();
                cacheGameObject = gameObject;
                cacheTransform = transform;
            }
            cacheGameObject.SetActive(true);
            mIsBomb = false;
            cacheTransform.position = wpos;
            cacheTransform.up = up;
        }

        /// <summary>
        /// Takes the rocket out of the level.
        /// </summary>
        public virtual void Stop()
        {
            mIsBomb = false;
            if (cacheGameObject != null)
            {
                cacheGameObject.SetActive(false);
            }
        }

        protected virtual void Update()
        {
        }
    }
}
