/*
 * Checks how keys, mouse clicks, the wheel and the mouse position become gamepad buttons, sticks
 * and triggers. Controller, Keypad and Mouser keep static state, so Simulate resets the mode, the
 * mouse options, the wheel multiplier and the keyboard before each test, and SetMouse sets both
 * the old and the new mouse state that wheel steps are measured between. Most tests call
 * GetKeypadMouseState directly; the last one sets Controller.States[0] by hand to test the pressed
 * queries.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tests.Host;
using Xna;
using Xunit;

namespace XnaTests
{
    /// <summary>
    /// Controller in KeypadMouse mode. The first test types on the Xvfb window and polls the real
    /// devices; the others set Keypad.State and Mouser.State and ask GetKeypadMouseState.
    /// </summary>
    public class ControllerTests
    {
        /// <summary>
        /// These are the ten buttons AssertButtons checks, and each must be down exactly when it is
        /// in the expected mask.
        /// </summary>
        static readonly Buttons[] Checked =
        {
            Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.Start,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
        };

        static void Simulate(bool mouseInWindow, bool mouseRightStick)
        {
            Controller.Mode = Controller.SimulateMode.KeypadMouse;
            Controller.MouseWindowActive = mouseInWindow;
            Controller.MouseRightThumbStick = mouseRightStick;
            Controller.MouseWindowTransform = Vector2.One;
            Controller.MouseWheelMultiplier = 1f;
            Controller.MouseWheelMultiplierActive = false;
            Keypad.State = new KeyboardState();
        }

        // Mouser keeps the state before its last Poll as the old one; this sets both.
        static void SetMouse(MouseState old, MouseState now)
        {
            Mouser.State = old;
            Mouser.Poll();
            Mouser.State = now;
        }

        static MouseState MouseAt(int x, int y, int wheel, bool left, bool right)
        {
            return new MouseState(x, y, wheel, left ? ButtonState.Pressed : ButtonState.Released,
                ButtonState.Released, right ? ButtonState.Pressed : ButtonState.Released,
                ButtonState.Released, ButtonState.Released);
        }

        static void AssertButtons(GamePadState state, Buttons down)
        {
            foreach (Buttons button in Checked)
                Assert.True(state.IsButtonDown(button) == ((down & button) != 0), button.ToString());
        }

        [Fact]
        public void PollReportsAKeyAsPressedOnceThenHeld()
        {
            GameHost.Run(game =>
            {
                Simulate(false, false);
                try
                {
                    // StepUntil runs frames until the real keyboard state reports Q down.
                    GameHost.Xdotool("mousemove 640 360 keydown q");
                    Assert.True(game.StepUntil(() => Keyboard.GetState().IsKeyDown(Keys.Q)));

                    Assert.True(Controller.Poll());
                    Assert.True(Controller.GetPressed(Buttons.A) && Controller.GetHeld(Buttons.A));
                    Assert.True(Controller.GetAStartPressed() && Keypad.GetPressed(Keys.Q));
                    Controller.Poll();
                    // Pressed holds only for the Poll where the key went down, while Held stays
                    // true as long as it is down.
                    Assert.False(Controller.GetPressed(Buttons.A) || Keypad.GetPressed(Keys.Q));
                    Assert.True(Controller.GetHeld(Buttons.A));
                    Assert.True(Controller.Poll(PlayerIndex.Two));
                    // The keyboard also drives player two, and SetVibration returns false here.
                    Assert.True(Controller.GetHeld(PlayerIndex.Two, Buttons.A));
                    Assert.False(Controller.SetVibration(1f, 1f));
                }
                finally
                {
                    // Released in finally so that a failed assert does not leave Q held for later
                    // tests.
                    GameHost.Xdotool("keyup q");
                }
                Assert.True(game.StepUntil(() => Keyboard.GetState().IsKeyUp(Keys.Q)));
                Controller.Poll();
                Assert.False(Controller.GetHeld(Buttons.A));
            });
        }

        [Theory]
        [InlineData(Keys.Home, Buttons.A)]
        [InlineData(Keys.E, Buttons.B)]
        [InlineData(Keys.End, Buttons.X)]
        [InlineData(Keys.NumPad3, Buttons.Y)]
        [InlineData(Keys.Escape, Buttons.Back)]
        [InlineData(Keys.Enter, Buttons.Start)]
        [InlineData(Keys.NumPad8, Buttons.DPadUp)]
        [InlineData(Keys.X, Buttons.DPadDown)]
        [InlineData(Keys.Left, Buttons.DPadLeft)]
        [InlineData(Keys.D, Buttons.DPadRight)]
        public void KeysMapToOneButtonAndLeaveTheSticksAlone(Keys key, Buttons button)
        {
            GameHost.Run(game =>
            {
                Simulate(false, false);
                Keypad.State = new KeyboardState(key);
                GamePadState state = Controller.GetKeypadMouseState(PlayerIndex.One);
                // Each key sets exactly its one button; Home and Q both give A, so a button can
                // have several keys.
                AssertButtons(state, button);
                Assert.Equal(Vector2.Zero, state.ThumbSticks.Left);
            });
        }

        [Theory]
        [InlineData(true, true, false, Buttons.A | Buttons.DPadRight)]
        [InlineData(true, false, true, Buttons.DPadLeft)]
        [InlineData(false, true, true, (Buttons)0)]
        public void MouseClicksAddToTheDPadWhileTheMouseIsInTheWindow(bool inWindow, bool left,
            bool right, Buttons down)
        {
            GameHost.Run(game =>
            {
                Simulate(inWindow, false);
                SetMouse(MouseAt(640, 360, 0, false, false), MouseAt(640, 360, 0, left, right));
                // With the mouse in the window, a left click gives A and DPadRight and a right
                // click gives DPadLeft; outside the window, clicks add nothing.
                AssertButtons(Controller.GetKeypadMouseState(PlayerIndex.One), down);
            });
        }

        [Fact]
        public void WheelRunDoublesTheMultiplierUntilTheWheelStops()
        {
            GameHost.Run(game =>
            {
                Simulate(true, false);
                int[] wheel = { 0, 120, 240, 360, 240, 240 };
                float[] multiplier = { 1f, 2f, 4f, 8f, 1f };
                Buttons[] dpad = { Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadRight, Buttons.DPadLeft, 0 };
                for (int i = 0; i < multiplier.Length; i++)
                {
                    SetMouse(MouseAt(0, 0, wheel[i], false, false), MouseAt(0, 0, wheel[i + 1], false, false));
                    // Each step is the change between the old and new wheel values: up 120 gives
                    // DPadRight, a drop gives DPadLeft, and no change gives no button.
                    AssertButtons(Controller.GetKeypadMouseState(PlayerIndex.One), dpad[i]);
                    // The multiplier read after each call doubles for every step in a run, down as
                    // well as up, going 1, 2, 4, 8, and drops back to 1 when the wheel stops.
                    Assert.Equal(multiplier[i], Controller.MouseWheelMultiplier);
                }

                // A run does not carry over while the mouse is outside the window.
                SetMouse(MouseAt(0, 0, 0, false, false), MouseAt(0, 0, 120, false, false));
                Controller.GetKeypadMouseState(PlayerIndex.One);
                Assert.True(Controller.MouseWheelMultiplierActive);
                Controller.MouseWindowActive = false;
                Controller.GetKeypadMouseState(PlayerIndex.One);
                // A new step starts a run, and the next call with the mouse outside the window
                // clears it.
                Assert.False(Controller.MouseWheelMultiplierActive);
            });
        }

        // Centre (640, 360), dead zone box 64 x 36, in coordinates scaled by MouseWindowTransform.
        [Theory]
        [InlineData(740, 360, 1f, true, false, 1f, 0f, 0f)]
        [InlineData(640, 300, 1f, true, false, 0f, 1f, 0f)]
        [InlineData(740, 460, 1f, true, false, 0.7071f, -0.7071f, 0f)]
        [InlineData(700, 390, 1f, true, false, 0f, 0f, 0f)]
        [InlineData(370, 180, 2f, true, false, 1f, 0f, 0f)]
        [InlineData(740, 360, 1f, false, true, 0f, 0f, 1f)]
        public void MouseDrivesTheRightStickAndTriggerInRightStickMode(int x, int y, float scale,
            bool left, bool right, float stickX, float stickY, float trigger)
        {
            GameHost.Run(game =>
            {
                Simulate(true, true);
                Controller.MouseWindowTransform = new Vector2(scale, scale);
                SetMouse(MouseAt(x, y, 0, false, false), MouseAt(x, y, 0, left, right));
                GamePadState state = Controller.GetKeypadMouseState(PlayerIndex.One);
                // The stick is the offset of the scaled pointer from the centre (640,360), with y
                // flipped and the direction normalized: (100,100) gives (0.7071,-0.7071), (60,30)
                // falls inside the dead zone, and (370,180) scaled by 2 becomes (740,360).
                Assert.Equal(stickX, state.ThumbSticks.Right.X, 3);
                Assert.Equal(stickY, state.ThumbSticks.Right.Y, 3);
                // The stick follows the pointer only while the left button is held; the right
                // button instead sets the right trigger to 1, and clicks add no buttons in this
                // mode.
                Assert.Equal(trigger, state.Triggers.Right);
                AssertButtons(state, 0);
            });
        }

        [Theory]
        [InlineData(new[] { Keys.W, Keys.D }, 0.7071f, 0.7071f)]
        [InlineData(new[] { Keys.Left, Keys.Right }, 0f, 0f)]
        [InlineData(new[] { Keys.S }, 0f, -1f)]
        public void KeysDriveANormalizedLeftStickInRightStickMode(Keys[] keys, float x, float y)
        {
            GameHost.Run(game =>
            {
                Simulate(false, true);
                Keypad.State = new KeyboardState(keys);
                Vector2 stick = Controller.GetKeypadMouseState(PlayerIndex.One).ThumbSticks.Left;
                Assert.Equal(x, stick.X, 3);
                // W and D combine into a unit diagonal, Left and Right cancel, and S alone points
                // straight down.
                Assert.Equal(y, stick.Y, 3);
            });
        }

        [Fact]
        public void AnyPressedCountsButtonsButNotTheDPad()
        {
            GameHost.Run(game =>
            {
                Simulate(false, false);
                // An empty state is set and Poll is called before the W state, so DPadUp reads as
                // newly pressed.
                Controller.States[0] = Controller.GetKeypadMouseState(PlayerIndex.One);
                Controller.Poll();
                Keypad.State = new KeyboardState(Keys.W);
                Controller.States[0] = Controller.GetKeypadMouseState(PlayerIndex.One);
                Assert.True(Controller.GetPressed(Buttons.DPadUp));
                // A D-pad press alone does not count for GetAnyPressed.
                Assert.False(Controller.GetAnyPressed());

                Keypad.State = new KeyboardState(Keys.Space);
                Controller.States[0] = Controller.GetKeypadMouseState(PlayerIndex.One);
                Assert.True(Controller.GetAnyPressed() && Controller.GetABBackStartPressed());
                Assert.False(Controller.GetBBackPressed());
            });
        }
    }
}
