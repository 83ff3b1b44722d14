/*
 * Declares a tower subclass that adds nothing to the base Tower behaviour.
 */
namespace Code.Actor.Boss
{
    public class Tower_FlyingCitadel : Tower
    {
    }
}
