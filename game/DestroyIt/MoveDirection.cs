/*
 * Two move directions, Up and Down, with default values zero and one.
 */
namespace DestroyIt
{
    public enum MoveDirection
    {
        Up,

        Down
    }
}
