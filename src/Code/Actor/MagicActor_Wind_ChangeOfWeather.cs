using Com.Game.Spell;

namespace Code.Actor
{
    /// <summary>
    /// The change of weather (变天): the weather the player picks holds for the magic's duration,
    /// longer with the weather mastery rune.
    /// </summary>
    public class MagicActor_Wind_ChangeOfWeather : MagicActor
    {
        /// <summary>
        /// Seconds the changed weather holds without a rune.
        /// </summary>
        public float duration;

        public float GetDuration()
        {
            WeatherMastery rune = spell.rune as WeatherMastery;
            return rune != null ? duration + rune.GetAddDuration() : duration;
        }
    }
}
