using UnityEngine;
using System.Collections;
using Com.Game;
using Com.Game.Spell;

namespace Code.Actor
{
    /// <summary>
    /// The icicle (冰锥): an ice magic the player places on the field. The icicle grows where it is
    /// put and falls on what lies below; the Icicle Fall rune drops more icicles of its own damage,
    /// each after the first paid with its cost, and the Pillar of Frost rune makes them longer and
    /// slower. It hangs with a life, so sniper towers can shoot it down.
    /// </summary>
    public class MagicActor_I_BingZhui : MagicActor
    {
        public UISprite SP_Icicle;

        protected override IEnumerator HandleMagicSelector()
        {
            return SelectPlacement();
        }

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            mLife = Com.Data.Database.DataLibrary.IN.FindParam("魔法.冰锥.生命").floatValue;
        }

        protected override IEnumerator MagicActionUpdate()
        {
            int _count = 1;
            float _damage = mDamage;
            float _cost = 0.0f;
            float _speedDown = 0.0f;
            SP_Icicle.pixelScale = Vector3.one;
            if (mRuneType == 0f)
            {
                IcicleFall _icicleFall = spell.rune as IcicleFall;
                _count = _icicleFall.GetIcicleCount();
                _damage = _icicleFall.GetIcicleDamage();
                _cost = _icicleFall.GetIcicleCost();
            }
            else if (mRuneType == 1f)
            {
                PillarOfFrost _pillar = spell.rune as PillarOfFrost;
                // The length is a fraction added to the icicle's height; the icicles copy it.
                SP_Icicle.pixelScale = new Vector3(1.0f, 1.0f + _pillar.GetIcicleLength(), 1.0f);
                _speedDown = _pillar.GetSpeedDown();
            }

            GameAudioManager.PlaySound("冰锥伸出和消失");
            SP_Icicle.enabled = true;
            for (int i = 0; i < _count; i++)
            {
                if (i > 0)
                {
                    if (!Singleton<GameManager>.IN.player.IsManaEnouge(_cost))
                    {
                        break;
                    }
                    Singleton<GameManager>.IN.player.DecreaseMana(_cost);
                }

                // Each icicle grows through the sprite's animation, then falls.
                SP_Icicle.GotoAndPlay(0);
                SP_Icicle.wrap = WrapMode.ClampForever;
                while (SP_Icicle.time < SP_Icicle.length)
                {
                    yield return 0;
                }

                IcicleHelper _icicle = PoolKit.ResPool("Other/魔法_冰锥_冰锥").SpawnMono<IcicleHelper>();
                _icicle.speedDown = _speedDown;
                _icicle.Play(SP_Icicle, _damage);
            }

            GameAudioManager.PlaySound("冰锥伸出和消失");
            SP_Icicle.enabled = false;
            Stop();
            yield return 0;
        }
    }
}
