/*
 * Keeps previous and current keyboard snapshots so callers can tell a fresh press from a held key;
 * Poll should run once per frame before queries.
 */
using Microsoft.Xna.Framework.Input;

namespace Xna
{
    public static class Keypad
    {
        private static KeyboardState oldState;
        private static KeyboardState state;
        public static KeyboardState State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// Both snapshots start empty, so keys held at the first Poll count as newly pressed.
        /// </summary>
        static Keypad()
        {
            oldState = new KeyboardState();
            State = oldState;
        }

        public static bool Poll()
        {
            try
            {
                // Old state shifts before the read; if it throws, both snapshots match, so nothing
                // reads as newly pressed.
                oldState = State;
                State = Keyboard.GetState();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool GetPressed(Keys key)
        {
            return State.IsKeyDown(key) && oldState.IsKeyUp(key);
        }

        public static bool GetHeld(Keys key)
        {
            return State.IsKeyDown(key);
        }

        public static bool GetPressed()
        {
            foreach (Keys key in State.GetPressedKeys())
                if (oldState.IsKeyUp(key))
                    return true;

            return false;
        }
    }
}
