/*
 * Shows a panel for one watched MagicActor: Watch stores the actor and activates the panel, each
 * Update copies its spell name, shield flag and remaining life into the labels, and once the
 * reference is cleared the next Update deactivates the panel.
 */
using UnityEngine;
using Com.Game;

namespace Code.Actor
{
    public class MagicInformationUI : MonoBehaviour
    {
        [System.Serializable]
        public class Data
        {
            public UILabel name;
            public UISprite shield;
            public UISprite lifeLogo;
            public UILabel life;
        }


        public GameObject cacheGameObject;
        [ReferenceFinder]
        public Data data;

        private MagicActor mMagic;

        public void Clear()
        {
            mMagic = null;
        }

        public void Watch(MagicActor magic)
        {
            mMagic = magic;
            cacheGameObject.SetActive(true);
        }

        /// <summary>
        /// Clears only when the given actor is the one being watched, so a StopWatch for an older
        /// actor cannot hide a newer one.
        /// </summary>
        public void StopWatch(MagicActor magic)
        {
            if (mMagic == magic) mMagic = null;
        }

        private void Update()
        {
            if (mMagic == null)
            {
                if (cacheGameObject.activeSelf)
                    cacheGameObject.SetActive(false);
            }
            else
            {
                data.name.text = mMagic.spell.name;
                data.shield.enabled = mMagic.isWindShieldProtect;
                // Values at or above 99999999 display as ∞ instead of the number.
                if (mMagic.remainLifeTime >= 99999999)
                {
                    data.life.text = "∞";
                }
                else
                {
                    data.life.text = mMagic.remainLifeTime + string.Empty;
                }

				UpdatePosition();
            }
        }

		/// <summary>
		/// Lays the row out leftwards from x=188 with 5-unit gaps, taking width as relativeSize
		/// times x scale; life text 40 wide and logo 20 wide put the logo at 143 and the shield at
		/// 118.
		/// </summary>
		private void UpdatePosition()
		{
			// 这里搞的ugly，因为lifeLogo的图片不适合完美锚点，也不确定以后会不会就是这样了
		    float lifeTextWidth = data.life.relativeSize.x*data.life.cachedTransform.localScale.x;
		    data.life.cachedTransform.localPosition = new Vector3(188, 0);

            float lifeLogoWidth = data.lifeLogo.relativeSize.x * data.lifeLogo.cachedTransform.localScale.x;
            data.lifeLogo.cachedTransform.localPosition = new Vector3(188 - lifeTextWidth-5, 0);

            float shieldWidth = data.shield.relativeSize.x * data.shield.cachedTransform.localScale.x;
            data.shield.cachedTransform.localPosition = new Vector3(188 - lifeTextWidth - 5 - lifeLogoWidth-5, 0);
		}
    }
}
