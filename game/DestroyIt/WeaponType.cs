/*
 * Four weapon kinds, Cannonball, Rocket, Gun and Nuke, numbered zero to three.
 */
namespace DestroyIt
{
    public enum WeaponType
    {
        Cannonball,

        Rocket,

        Gun,

        Nuke
    }
}
