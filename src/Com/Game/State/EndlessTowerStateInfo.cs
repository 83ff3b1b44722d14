/*
 * Endless tower mode reuses NormalTowerStateInfo's floor generation without changes.
 */
namespace Com.Game.State
{
    public class EndlessTowerStateInfo : NormalTowerStateInfo
    {
    }
}
