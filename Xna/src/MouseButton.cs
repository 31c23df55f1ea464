/*
 * Lists three mouse buttons: left, middle and right.
 */
namespace Xna
{
    public enum MouseButton
    {
        Left,
        Middle,
        Right,
    }
}
