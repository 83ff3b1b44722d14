using System.Collections;
using Com.Game.Spell;

namespace Code.Actor
{
    /// <summary>
    /// The change of weather (变天): the weather the player picks holds for the magic's duration,
    /// longer with the weather mastery rune. The change ends with the magic; a magic stopped early
    /// takes its change back.
    /// </summary>
    public class MagicActor_Wind_ChangeOfWeather : MagicActor
    {
        /// <summary>
        /// Seconds the changed weather holds without a rune (持续时间 of the spell's data).
        /// </summary>
        public float duration;

        public float GetDuration()
        {
            WeatherMastery rune = spell.rune as WeatherMastery;
            return rune != null ? duration + rune.GetAddDuration() : duration;
        }

        public override void UpdateConfig()
        {
            base.UpdateConfig();
            duration = spell.config.GetFloatParam("持续时间", spell.level);
        }

        protected override IEnumerator MagicActionUpdate()
        {
            float _time = 0f;
            while (_time < GetDuration())
            {
                _time += Timer.deltaTime;
                yield return 0;
            }
            Stop();
        }

        public override void Stop()
        {
            cacheRuntimeGame.environment.ClearWeatherChange(this);
            base.Stop();
        }
    }
}
