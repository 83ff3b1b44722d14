using System.Collections;
using UnityEngine;
using Com.Game;
using Com.Game.Spell;

namespace Code.Actor
{
    /// <summary>
    /// The floating crystal (浮空结晶): a wind magic that floats where it is put and draws the
    /// floors' rockets, birds and the citadel's orbs, which hit it instead of the sky town. It
    /// floats until a hit takes its life (耐久 of the spell's data); then it bursts, and the
    /// sacrifice rune gives mana back.
    /// </summary>
    public class MagicActor_Wind_FloatingCrystal : MagicActor
    {
        public override void UpdateConfig()
        {
            base.UpdateConfig();
            mLife = spell.config.GetFloatParam("耐久", spell.level);
        }

        protected override IEnumerator HandleMagicSelector()
        {
            return SelectPlacement();
        }

        protected override IEnumerator MagicActionUpdate()
        {
            GameAudioManager.PlaySound("浮空结晶-放置");
            while (true)
            {
                yield return 0;
            }
        }

        public override bool HitTheMagicActor(object source, float damage)
        {
            Vector3 _pos = position;
            bool _isBlock = base.HitTheMagicActor(source, damage);
            if (!_isBlock && mLife <= 0f)
            {
                CrystalBombHelper _bomb = PoolKit.ResPool("Other/魔法_浮空结晶_爆炸").SpawnMono<CrystalBombHelper>();
                UIPanelManager.AddWidgetToPanel("Other", _bomb.transform);
                GameTools.Move(_bomb.transform, (Vector2)_pos);
                _bomb.Play();
                GameAudioManager.PlaySound("浮空结晶死亡");
                if (mRuneType == 0f)
                {
                    Singleton<GameManager>.IN.player.IncreaseMana(((Sacrifice)spell.rune).GetMagicPowerRecovery());
                }
            }
            return _isBlock;
        }
    }
}
