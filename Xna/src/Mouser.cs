/*
 * Keeps the current and previous mouse snapshots so callers can tell single-frame clicks from held
 * buttons and measure movement and wheel change. Poll must run once per frame before any query,
 * since every query reads the snapshots it leaves behind.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Xna
{
    /// <summary>
    /// Mouse input state management
    /// </summary>
    public static class Mouser
    {
        static MouseState oldState;
        static MouseState state;

        static int scrollWheelStep = Input.DefaultMouseScrollWheelStep;

        public static MouseState State
        {
            get { return Mouser.state; }
            set { Mouser.state = value; }
        }

        public static int ScrollWheelStep
        {
            get { return Mouser.scrollWheelStep; }
            set { Mouser.scrollWheelStep = value; }
        }

        /// <summary>
        /// Once per frame, retrieve the latest state of the mouse
        /// Previous state is also accessable for comparison.
        /// </summary>
        /// <returns></returns>
        static public bool Poll()
        {
            try
            {
                // The old snapshot is taken before fetching, so after a successful poll the two
                // states span exactly one frame.
                oldState = State;
                State = Microsoft.Xna.Framework.Input.Mouse.GetState();
                return true;
            }
            catch
            {
                // If fetching fails, oldState already equals State, so until the next good poll
                // every Pressed check is false and all deltas are zero.
                return false;
            }
        }

        static public bool GetLeftButtonPressed()
        {
            // True only on the frame the button goes from released to pressed; holding it down
            // returns false on later frames.
            return (State.LeftButton == ButtonState.Pressed &&
                oldState.LeftButton == ButtonState.Released);
        }
        static public bool GetRightButtonPressed()
        {
            return (State.RightButton == ButtonState.Pressed &&
                oldState.RightButton == ButtonState.Released);
        }
        static public bool GetMiddleButtonPressed()
        {
            return (State.MiddleButton == ButtonState.Pressed &&
                oldState.MiddleButton == ButtonState.Released);
        }
        static public bool GetLeftButtonHeld()
        {
            return State.LeftButton == ButtonState.Pressed;
        }
        static public bool GetRightButtonHeld()
        {
            return State.RightButton == ButtonState.Pressed;
        }
        static public bool GetMiddleButtonHeld()
        {
            return State.MiddleButton == ButtonState.Pressed;
        }
        static public bool GetAnyButtonPressed()
        {
            return (GetLeftButtonPressed() || GetRightButtonPressed() || GetMiddleButtonPressed());
        }
        static public int GetScrollWheelDelta()
        {
            // Integer division turns raw wheel units into steps, truncating toward zero: a change
            // of 240 with a step of 120 gives 2, a change of 60 gives 0; a step of 0 throws
            // DivideByZeroException.
            return (State.ScrollWheelValue - oldState.ScrollWheelValue)/ScrollWheelStep;
        }
        static public Vector2 GetXYDelta()
        {
            MouseState state = State;
            return new Vector2(state.X - oldState.X, state.Y - oldState.Y);
        }
    }
}
