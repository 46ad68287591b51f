/*
 * Lists three facing options: None, FollowedObject and FixedPosition, numbered zero to two.
 */
namespace DestroyIt
{
    public enum FacingDirection
    {
        None,

        FollowedObject, 

        FixedPosition
    }
}
