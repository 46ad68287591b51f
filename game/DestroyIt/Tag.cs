/*
 * Fourteen tag values; none has an explicit number, so each takes its position from zero.
 */
namespace DestroyIt
{
    public enum Tag
    {
        ClingingDebris,
        Concrete,
        Glass,
        MaterialTransferred,
        Metal,
        Paper,
        Wood,
        ClingPoint,
        Powered,
        Pooled,
        Untagged,
        DestructibleGroup,
        Rubber,
        Stuffing
    }
}
