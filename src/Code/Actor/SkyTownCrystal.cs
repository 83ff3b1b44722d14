/*
 * Animates one crystal of the floating town: the sprite bobs on a sine wave, and requested type
 * changes are shown by cross-fading. SetType only records the requested type. Update then fades
 * the main sprite out at 5 per second while fadeSprite fades in, switches the sprite's animation
 * through SetCrystalType once alpha reaches 0, and fades back in. Start has to run first, because
 * it fetches both animation lists and stores the resting local position used by the bob.
 */
using UnityEngine;

public enum SkyTownCrystalType : int
{
    Normal = 0,
    RanShaoZhiHun = 1,
    HanBingZhiChu = 2,
}

namespace Code.Actor
{ 
    public class SkyTownCrystal : MonoBehaviour
    {
        /// <summary>
        /// The requested type; mType below is the type currently shown. The cross-fade runs while
        /// the two differ.
        /// </summary>
        public SkyTownCrystalType type;
        public UISprite sprite;
        public UISprite fadeSprite;
        public SkyTownActor skyTown;
        public string ranShaoZhiHunAnimationName;
        public string hanBingZhiChuAnimationName;
        /// <summary>
        /// Amplitude and angular speed of the bob. With intension 5 and frequency 2, the sprite
        /// moves up to 5 units either side of rest and repeats every pi seconds.
        /// </summary>
        public float intension;
        public float frequency;
        private float mTime;
        private Vector3 mDefaultPosition;
        private SkyTownCrystalType mType;
        [SerializeField]
        private string[] mANIM_RanShaoZhiHun;
        [SerializeField]
        private string[] mANIM_HanBingZhiChu;

        void Start()
        {
            mANIM_RanShaoZhiHun = sprite.FindAnimationList(ranShaoZhiHunAnimationName);
            mANIM_HanBingZhiChu = sprite.FindAnimationList(hanBingZhiChuAnimationName);
            mDefaultPosition = sprite.cachedTransform.localPosition;
            // Starts by showing the Normal type, with the overlay hidden.
            SetCrystalType(SkyTownCrystalType.Normal);
            fadeSprite.alpha = 0f;
        }
        void Update()
        {
            Vector3 pos = mDefaultPosition;
            float fre = frequency;
            float intes = intension;
            pos.y += (Mathf.Sin(Timer.time * fre) * intes);
            sprite.cachedTransform.localPosition = pos;
            // Both sprites share the bobbing position, so the cross-fade stays aligned.
            fadeSprite.cachedTransform.localPosition = pos;

            if (mType != type)
            {
                float a = sprite.alpha;
                if( a > 0f )
                {
                    // Starting from alpha 1 with frames of 0.02 s, alpha drops 0.1 per frame and
                    // reaches 0 after 0.2 s; the overlay alpha is always the complement.
                    a -= 5f * Timer.deltaTime;
                    if( a < 0f )
                    {
                        a = 0f;
                    }

                    sprite.alpha = a;
                    fadeSprite.alpha = 1f - a;
                    // The exact compare works because alpha is clamped to 0 just above, and the
                    // animation swap happens only at full fade-out.
                    if( a == 0f )
                    {
                        SetCrystalType(type);
                    }
                }
            }
            else
            {
                float a = sprite.alpha;
                if (a < 1f)
                {
                    a += 5f * Timer.deltaTime;
                    if (a > 1f)
                    {
                        a = 1f;
                    }

                    sprite.alpha = a;
                    fadeSprite.alpha = 1f - a;
                }
            }
        }

        /// <summary>
        /// Only the request changes here; the visible switch waits for Update's fade.
        /// </summary>
        public void SetType( SkyTownCrystalType type )
        {
            this.type = type;
            mTime = 0f;
        }
        void SetCrystalType( SkyTownCrystalType type )
        {
            mType = type;
            switch( type )
            {
                case SkyTownCrystalType.Normal:
                    sprite.ClearAnimation();
                    // The Normal look uses the GameObject's own name as the sprite name, sized
                    // pixel-perfect.
                    sprite.spriteName = gameObject.name;
                    sprite.MakePixelPerfect();
                    break;
                case SkyTownCrystalType.RanShaoZhiHun:
                    sprite.SetAnimationDirect(mANIM_RanShaoZhiHun);
                    sprite.GotoAndPlay(0);
                    sprite.wrap = WrapMode.Loop;
                    break;
                case SkyTownCrystalType.HanBingZhiChu:
                    sprite.SetAnimationDirect(mANIM_HanBingZhiChu);
                    sprite.GotoAndPlay(0);
                    sprite.wrap = WrapMode.Loop;
                    break;
            }
        }
    }
}
