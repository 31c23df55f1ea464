namespace Xna;
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using Math;

/// <summary>
/// Helper for polling controllers, with simulation.
/// NOTE: If Xna.Update or Xna.Draw are not running, controller input can get out of sync.
/// </summary>
public static class Controller
{
    /// <summary>
    /// Enumeration of controller simulation modes.
    /// </summary>
    public enum SimulateMode
    {
        /// <summary>
        /// No simulation.
        /// </summary>
        None = 0,
        /// <summary>
        /// Simulate controller using the keypad (WSAD/Arrow Keys/Numpad) and mouse.
        /// </summary>
        KeypadMouse = 1
    }

    /// <summary>
    /// Max player count, for the 4 controllers allowed in XNA.
    /// </summary>
    public const int MaxPlayerCount = 4;

    private static SimulateMode mode;
    private static Vector2 mouseWindowTransform;
    private static Vector2 mouseCenter;
    private static Vector2 mouseDeadZone;
    private static bool mouseRightThumbStick;
    private static float mouseAngle;
    private static float mouseWheelMultiplier;
    private static bool mouseWheelMultiplierActive;
    private static bool mouseWindowActive;
    /// <summary>
    /// Holds each player's state from the poll before the last one; GetPressed compares it with
    /// States.
    /// </summary>
    private static List<GamePadState> oldStates;
    private static List<GamePadState> states;
    private static float triggerDownValue;

    /// <summary>
    /// Gets or sets the Mode.
    /// </summary>
    public static SimulateMode Mode
    {
        get { return mode; }
        set { mode = value; }
    }

    /// <summary>
    /// Mouse simulate transform from window to viewport.
    /// </summary>
    public static Vector2 MouseWindowTransform
    {
        get { return mouseWindowTransform; }
        set { mouseWindowTransform = value; }
    }

    /// <summary>
    /// Mouse simulate center of the window, in transformed coordinates.
    /// </summary>
    public static Vector2 MouseCenter
    {
        get { return mouseCenter; }
        set { mouseCenter = value; }
    }

    /// <summary>
    /// Mouse simulate dead zone.
    /// </summary>
    public static Vector2 MouseDeadZone
    {
        get { return mouseDeadZone; }
        set { mouseDeadZone = value; }
    }

    /// <summary>
    /// Uses the right thumb stick if true.
    /// </summary>
    public static bool MouseRightThumbStick
    {
        get { return mouseRightThumbStick; }
        set { mouseRightThumbStick = value; }
    }

    /// <summary>
    /// Angle of last mouse joystick simulation, make it public so drawing can use it.
    /// </summary>
    public static float MouseAngle
    {
        get { return mouseAngle; }
        set { mouseAngle = value;}
    }

    /// <summary>
    /// Mouse wheel multiplier for faster transition.
    /// </summary>
    public static float MouseWheelMultiplier
    {
        get { return mouseWheelMultiplier; }
        set { mouseWheelMultiplier = value; }
    }

    /// <summary>
    /// The mouse wheel was used to get a Dpad/thumb stick control.
    /// </summary>
    public static bool MouseWheelMultiplierActive
    {
        set { mouseWheelMultiplierActive = value; }
        get { return mouseWheelMultiplierActive; }
    }

    /// <summary>
    /// Whether the mouse is active in the window for simulation.
    /// </summary>
    public static bool MouseWindowActive
    {
        set { mouseWindowActive = value; }
        get { return mouseWindowActive; }
    }

    /// <summary>
    /// Gets or sets the controller states.
    /// </summary>
    public static List<GamePadState> States
    {
        // A replacement list needs at least four entries, because Poll and GetState index it by
        // PlayerIndex and List throws outside its range.
        set { states = value; }
        get { return states; }
    }

    /// <summary>
    /// Gets or sets the basic trigger -> button down value, before it is considered a button being held or not.
    /// </summary>
    public static float TriggerDownValue
    {
        get { return triggerDownValue; }
        set { triggerDownValue = value; }
    }

    static Controller()
    {
        // Simulation is off by default. MouseCenter and MouseDeadZone are in coordinates after
        // MouseWindowTransform, which starts as identity.
        Mode = SimulateMode.None;
        MouseWindowTransform = new Vector2(1.0f, 1.0f);
        MouseCenter = new Vector2(640.0f, 360.0f);
        // Each dead-zone default is one tenth of the matching center coordinate.
        MouseDeadZone = new Vector2(64.0f, 36.0f);
        MouseRightThumbStick = false;
        MouseAngle = 0.0f;
        MouseWheelMultiplier = 1.0f;
        MouseWheelMultiplierActive = false;
        MouseWindowActive = false;
        // Both lists start with four current states so that any PlayerIndex is valid before the
        // first Poll. Because old and new start equal, GetPressed reports nothing until a Poll
        // sees a change.
        oldStates = new List<GamePadState>(MaxPlayerCount);
        States = new List<GamePadState>(MaxPlayerCount);
        for (var i = 0; i < MaxPlayerCount; ++i)
        {
            oldStates.Add(GamePad.GetState((PlayerIndex)i));
            States.Add(GamePad.GetState((PlayerIndex)i));
        }
        TriggerDownValue = 0.8f;
    }

    /// <summary>
    /// Polls the first controller.
    /// </summary>
    /// <returns>true if the controller is connected, false otherwise.</returns>
    public static bool Poll()
    {
        return Poll(PlayerIndex.One);
    }

    /// <summary>
    /// Polls the first controller with a dead zone.
    /// </summary>
    /// <param name="deadZone">GamePadDeadZone enumeration to use.</param>
    /// <returns>
    /// true if the controller is connected, false otherwise.
    /// </returns>
    public static bool Poll(GamePadDeadZone deadZone)
    {
        return Poll(PlayerIndex.One, deadZone);
    }

    /// <summary>
    /// Polls the specific controller.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to get.</param>
    /// <returns>
    /// true if the controller is connected, false otherwise.
    /// </returns>
    public static bool Poll(PlayerIndex playerIndex)
    {
        // PlayerIndex One to Four map to list slots 0 to 3.
        var i = (int)playerIndex;
        // The previous state is saved before it is overwritten so that GetPressed can see an
        // up-to-down edge. Polling the same player twice in one frame makes old and new equal and
        // loses that edge.
        oldStates[i] = States[i];
        switch (Mode)
        {
            case SimulateMode.None:
                States[i] = GamePad.GetState(playerIndex);
                break;
            case SimulateMode.KeypadMouse:
                // Keypad and Mouser are polled before GetKeypadMouseState reads them.
                Keypad.Poll();
                Mouser.Poll();
                // playerIndex does not select different keys, so every player index polled in this
                // mode gets the same simulated state.
                States[i] = GetKeypadMouseState(playerIndex);
                break;
        }
        return States[i].IsConnected;
    }

    /// <summary>
    /// Polls the specified controller with a dead zone.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to get.</param>
    /// <param name="deadZone">GamePadDeadZone enumeration to use.</param>
    /// <returns>
    /// true if the controller is connected, false otherwise.
    /// </returns>
    public static bool Poll(PlayerIndex playerIndex, GamePadDeadZone deadZone)
    {
        var i = (int)playerIndex;
        // The same ordering rule applies as in the overload without a dead zone.
        oldStates[i] = States[i];
        switch (Mode)
        {
            case SimulateMode.None:
                States[i] = GamePad.GetState(playerIndex, deadZone);
                break;
            case SimulateMode.KeypadMouse:
                Keypad.Poll();
                Mouser.Poll();
                States[i] = GetKeypadMouseState(playerIndex, deadZone);
                break;
        }
        return States[i].IsConnected;
    }

    /// <summary>
    /// Gets the Keypad/Mouse GamePad state.
    /// </summary>
    /// <param name="playerIndex">The PlayerIndex to get.</param>
    /// <returns>The GamePadState.</returns>
    public static GamePadState GetKeypadMouseState(PlayerIndex playerIndex)
    {
        return GetKeypadMouseState(playerIndex, GamePadDeadZone.IndependentAxes);
    }

    /// <summary>
    /// Gets the Keypad/Mouse GamePad state.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to get.</param>
    /// <param name="deadZone">GamePadDeadZone enumeration to use.</param>
    /// <returns>
    /// Simulated GamePad state.
    /// </returns>
    public static GamePadState GetKeypadMouseState(PlayerIndex playerIndex, GamePadDeadZone deadZone)
    {
        // Buttons is a flags enum, and each matching key ORs its flag in, so several keys mapped
        // to one button add nothing extra.
        Buttons buttons = 0;

        // A - Left click
        if (Keypad.GetHeld(Keys.Q) || Keypad.GetHeld(Keys.NumPad7) || Keypad.GetHeld(Keys.Home))
        {
            buttons |= Buttons.A;
        }
        // B
        if (Keypad.GetHeld(Keys.E) || Keypad.GetHeld(Keys.NumPad9) || Keypad.GetHeld(Keys.PageUp))
        {
            buttons |= Buttons.B;
        }
        // Back - Esc
        if (Keypad.GetHeld(Keys.Escape))
        {
            buttons |= Buttons.Back;
        }
        // Start - Space
        if (Keypad.GetHeld(Keys.Space) || Keypad.GetHeld(Keys.Enter))
        {
            buttons |= Buttons.Start;
        }
        // X
        if (Keypad.GetHeld(Keys.Z) || Keypad.GetHeld(Keys.NumPad1) || Keypad.GetHeld(Keys.End))
        {
            buttons |= Buttons.X;
        }

        // Y
        if (Keypad.GetHeld(Keys.C) || Keypad.GetHeld(Keys.NumPad3) || Keypad.GetHeld(Keys.PageDown))
        {
            buttons |= Buttons.Y;
        }

        // D-Pad Down
        ButtonState dpadDown =
            Keypad.GetHeld(Keys.Down) || Keypad.GetHeld(Keys.S) || Keypad.GetHeld(Keys.X)
                || Keypad.GetHeld(Keys.NumPad5) || Keypad.GetHeld(Keys.NumPad2) ? ButtonState.Pressed : ButtonState.Released;

        // D-Pad Left
        ButtonState dpadLeft =
            Keypad.GetHeld(Keys.Left) || Keypad.GetHeld(Keys.A) || Keypad.GetHeld(Keys.NumPad4) ? ButtonState.Pressed : ButtonState.Released;

        // D-Pad Right
        ButtonState dpadRight =
            Keypad.GetHeld(Keys.Right) || Keypad.GetHeld(Keys.D) || Keypad.GetHeld(Keys.NumPad6) ? ButtonState.Pressed : ButtonState.Released;

        // D-Pad Up
        ButtonState dpadUp =
            Keypad.GetHeld(Keys.Up) || Keypad.GetHeld(Keys.W) || Keypad.GetHeld(Keys.NumPad8) ? ButtonState.Pressed : ButtonState.Released;

        // Mouse clicks and the scroll wheel add to the dpad
        if (MouseWindowActive && !MouseRightThumbStick)
        {
            // Have to emulate other buttons, mouse doesn't have that many buttons
            if (Mouser.State.LeftButton == ButtonState.Pressed)
            {
                // A left click reports A and D-pad right in the same state.
                buttons |= Buttons.A;
            }

            // Left Click
            if (Mouser.State.LeftButton == ButtonState.Pressed)
            {
                dpadRight = ButtonState.Pressed;
            }

            // Right Click
            if (Mouser.State.RightButton == ButtonState.Pressed)
            {
                dpadLeft = ButtonState.Pressed;
            }

            // Scroll Wheel - Up/Down
            int scrollWheelDelta = Mouser.GetScrollWheelDelta();
            // Either wheel direction doubles MouseWheelMultiplier on each consecutive frame the
            // wheel keeps turning; the first such frame only marks it active. Three wheel frames
            // in a row give 1, 2, 4.
            if (scrollWheelDelta > 0)
            {
                dpadRight = ButtonState.Pressed;
                if(MouseWheelMultiplierActive)
                {
                    MouseWheelMultiplier *= 2.0f;
                }
                else
                {
                    MouseWheelMultiplierActive = true;
                }
            }
            else if (scrollWheelDelta < 0)
            {
                dpadLeft = ButtonState.Pressed;
                if(MouseWheelMultiplierActive)
                {
                    MouseWheelMultiplier *= 2.0f;
                }
                else
                {
                    MouseWheelMultiplierActive = true;
                }
            }
            else
            {
                // A frame with no wheel movement ends the run, so the next scroll starts again at
                // 1.
                MouseWheelMultiplier = 1.0f;
                MouseWheelMultiplierActive = false;
            }
        }
        else
        {
            // Resetting here keeps a run from carrying over while the mouse is outside the window
            // or driving the right stick.
            MouseWheelMultiplier = 1.0f;
            MouseWheelMultiplierActive = false;
        }

        // Left thumb stick (from keypad)
        Vector2 thumbLeft = new Vector2(0.0f, 0.0f);

        // The left stick is filled only in right-stick mode. Otherwise it stays at zero and the
        // D-pad carries direction.
        if (MouseRightThumbStick)
        {
            // Opposite keys cancel, so holding left and right together gives 0 on X.
            thumbLeft = new Vector2(
                (dpadLeft == ButtonState.Pressed ? -1 : 0) + (dpadRight == ButtonState.Pressed ? 1 : 0),
                (dpadUp == ButtonState.Pressed ? 1 : 0) + (dpadDown == ButtonState.Pressed ? -1 : 0));
            float thumbLeftMagnitude = thumbLeft.Length();

            // Convert to normalized vector
            if (!Common.GetFuzzyZero(thumbLeftMagnitude))
            {
                // Dividing by the length keeps diagonals at unit length: (1, 1) has length about
                // 1.414 and becomes about (0.707, 0.707). With no keys held the length is zero and
                // the vector stays zero.
                thumbLeft /= thumbLeftMagnitude;
            }
        }

        // Right thumb stick (from mouse)
        Vector2 thumbRight = new Vector2(0.0f, 0.0f);
        if (MouseWindowActive && MouseRightThumbStick)
        {
            if (Mouser.State.LeftButton == ButtonState.Pressed)
            {
                // Mouse coordinates are scaled by MouseWindowTransform into the same space as
                // MouseCenter before the comparison.
                Vector2 mousePosition = new Vector2(Mouser.State.X * MouseWindowTransform.X, Mouser.State.Y * MouseWindowTransform.Y);
                Vector2 diff = mousePosition - MouseCenter;
                // The dead zone is a box checked per axis, and leaving it on either axis is
                // enough. With the defaults, a mouse at (740, 360) gives a diff of (100, 0), which
                // is past 64 on X, so the stick reads (1, 0).
                if (System.Math.Abs(diff.X) > MouseDeadZone.X || System.Math.Abs(diff.Y) > MouseDeadZone.Y)
                {
                    // Mouse is past dead zone
                    float thumbRightMagnitude = diff.Length();

                    // Convert to normalized vector
                    if (!Common.GetFuzzyZero(thumbRightMagnitude))
                    {
                        // Outside the dead zone the stick is always fully deflected; only its
                        // direction follows the mouse.
                        thumbRight = diff / thumbRightMagnitude;
                        // Screen Y grows downward while stick Y is positive upward, so Y is
                        // flipped.
                        thumbRight.Y = -thumbRight.Y;
                        // The stick's direction as Common.GetUnitVectorFromAngle reads it.
                        MouseAngle = (float)System.Math.Atan2(thumbRight.Y, thumbRight.X);
                    }
                }
            }
        }

        // Mouse triggers
        float leftTrigger = 0.0f;

        // Right click the screen to get the right trigger value without the middle button
        float rightTrigger = 0.0f;
        // In right-stick mode the right mouse button drives the right trigger instead of the
        // D-pad.
        if (MouseWindowActive && MouseRightThumbStick)
        {
            // The trigger is only ever 0 or 1, never a partial value.
            rightTrigger = Mouser.State.RightButton == ButtonState.Pressed ? 1 : 0;
        }

        return new GamePadState(
            new GamePadThumbSticks(thumbLeft, thumbRight),
            new GamePadTriggers(leftTrigger, rightTrigger),
            new GamePadButtons(buttons),
            new GamePadDPad(dpadUp, dpadDown, dpadLeft, dpadRight));
    }

    /// <summary>
    /// Gets the GamePad state.
    /// </summary>
    /// <returns>GamePadState instance.</returns>
    public static GamePadState GetState()
    {
        return GetState(PlayerIndex.One);
    }

    /// <summary>
    /// Gets the specified GamePad state.
    /// </summary>
    /// <param name="playerIndex">Index of the player.</param>
    /// <returns>The specified GamePadState.</returns>
    public static GamePadState GetState(PlayerIndex playerIndex)
    {
        // Returns the state stored by the last Poll, not a fresh read.
        var i = (int)playerIndex;
        return States[i];
    }

    /// <summary>
    /// Returns a boolean indicating whether the given button is in
    /// a set of buttons considered to be "being pressed".
    /// This is meant for edge-triggered applications.
    /// </summary>
    /// <param name="buttons">The button to check.</param>
    /// <returns>Whether button is in a set of button being pressed.</returns>
    public static bool GetPressed(Buttons buttons)
    {
        return GetPressed(PlayerIndex.One, buttons);
    }

    /// <summary>
    /// Returns a boolean indicating whether the given button is in
    /// a set of buttons considered to be "being pressed".
    /// This is meant for edge-triggered applications.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <param name="buttons">Buttons to check for.</param>
    /// <returns>
    /// Button in a set of button being pressed.
    /// </returns>
    public static bool GetPressed(PlayerIndex playerIndex, Buttons buttons)
    {
        var i = (int)playerIndex;
        GamePadState current = States[i];
        // This is true only on the poll where the button goes from up to down. Holding the button
        // reports false on later polls.
        return current.IsButtonDown(buttons) && oldStates[i].IsButtonUp(buttons);
    }

    /// <summary>
    /// Checks if any of a group of buttons are pressed.
    /// </summary>
    /// <returns>
    /// Whether any of the specified buttons are pressed.
    /// </returns>
    public static bool GetAnyPressed()
    {
        // D-pad and stick directions are not in this list, so they never count as a press here.
        return GetPressed(Buttons.A) || GetPressed(Buttons.B)
               || GetPressed(Buttons.Back) || GetPressed(Buttons.LeftShoulder)
               || GetPressed(Buttons.LeftStick) || GetPressed(Buttons.LeftTrigger)
               || GetPressed(Buttons.RightShoulder) || GetPressed(Buttons.RightStick)
               || GetPressed(Buttons.RightTrigger) || GetPressed(Buttons.Start)
               || GetPressed(Buttons.X) || GetPressed(Buttons.Y);
    }

    /// <summary>
    /// Checks if any of a group of buttons are pressed.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <returns>
    /// Whether any of the specified buttons are pressed.
    /// </returns>
    public static bool GetAnyPressed(PlayerIndex playerIndex)
    {
        return GetPressed(playerIndex, Buttons.A) || GetPressed(playerIndex, Buttons.B)
               || GetPressed(playerIndex, Buttons.Back) || GetPressed(playerIndex, Buttons.LeftShoulder)
               || GetPressed(playerIndex, Buttons.LeftStick) || GetPressed(playerIndex, Buttons.LeftTrigger)
               || GetPressed(playerIndex, Buttons.RightShoulder) || GetPressed(playerIndex, Buttons.RightStick)
               || GetPressed(playerIndex, Buttons.RightTrigger) || GetPressed(playerIndex, Buttons.Start)
               || GetPressed(playerIndex, Buttons.X) || GetPressed(playerIndex, Buttons.Y);
    }

    /// <summary>
    /// Checks if A or Start have been pressed.
    /// </summary>
    /// <returns>State of the A or Start button.</returns>
    public static bool GetAStartPressed()
    {
        return GetPressed(Buttons.A) || GetPressed(Buttons.Start);
    }

    /// <summary>
    /// Checks if A or Start have been pressed.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <returns>
    /// State of the A or Start button.
    /// </returns>
    public static bool GetAStartPressed(PlayerIndex playerIndex)
    {
        return GetPressed(playerIndex, Buttons.A) || GetPressed(playerIndex, Buttons.Start);
    }

    /// <summary>
    /// Checks if A, B, or Back have been pressed.
    /// </summary>
    /// <returns>State of the A, B, or Back button.</returns>
    public static bool GetABBackPressed()
    {
        return GetPressed(Buttons.A) || GetPressed(Buttons.B) || GetPressed(Buttons.Back);
    }

    /// <summary>
    /// Checks if A, B, or Back have been pressed.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <returns>
    /// State of the A, B, or Back button.
    /// </returns>
    public static bool GetABBackPressed(PlayerIndex playerIndex)
    {
        return GetPressed(playerIndex, Buttons.A) || GetPressed(playerIndex, Buttons.B) || GetPressed(playerIndex, Buttons.Back);
    }

    /// <summary>
    /// Checks if A, B, Back, or Start have been pressed.
    /// </summary>
    /// <returns>State of the A, B, Back, or Start button.</returns>
    public static bool GetABBackStartPressed()
    {
        return GetPressed(Buttons.A) || GetPressed(Buttons.B)
            || GetPressed(Buttons.Back) || GetPressed(Buttons.Start);
    }

    /// <summary>
    /// Checks if A, B, Back, or Start have been pressed.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <returns>
    /// State of the A, B, Back, or Start button.
    /// </returns>
    public static bool GetABBackStartPressed(PlayerIndex playerIndex)
    {
        return GetPressed(playerIndex, Buttons.A) || GetPressed(playerIndex, Buttons.B)
            || GetPressed(playerIndex, Buttons.Back) || GetPressed(playerIndex, Buttons.Start);
    }

    /// <summary>
    /// Checks if B or Back have been pressed.
    /// </summary>
    /// <returns>State of the B or Back button.</returns>
    public static bool GetBBackPressed()
    {
        return GetPressed(Buttons.B) || GetPressed(Buttons.Back);
    }

    /// <summary>
    /// Checks if B or Back have been pressed.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <returns>
    /// State of the B or Back button.
    /// </returns>
    public static bool GetBBackPressed(PlayerIndex playerIndex)
    {
        return GetPressed(playerIndex, Buttons.B) || GetPressed(playerIndex, Buttons.Back);
    }

    /// <summary>
    /// Returns a boolean indicating whether the given button is in
    /// a set of buttons considered to be "being held".
    /// </summary>
    /// <param name="buttons">The button to check.</param>
    /// <returns>
    /// Button in set of buttons being pressed.
    /// </returns>
    public static bool GetHeld(Buttons buttons)
    {
        return GetHeld(PlayerIndex.One, buttons);
    }

    /// <summary>
    /// Returns a boolean indicating whether the given button is in
    /// a set of buttons considered to be "being held".
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <param name="buttons">Buttons to check for.</param>
    /// <returns>
    /// Button in a set of button being pressed.
    /// </returns>
    public static bool GetHeld(PlayerIndex playerIndex, Buttons buttons)
    {
        var i = (int)playerIndex;
        // This is level-triggered: it is true on every poll while the button stays down, as of the
        // last Poll.
        return States[i].IsButtonDown(buttons);
    }

    /// <summary>
    /// Sets one of the two controller's vibration motor speeds.
    /// </summary>
    /// <param name="leftVibration">Left vibration value (0 to 1).</param>
    /// <param name="rightVibration">Right vibration value (0 to 1).</param>
    /// <returns>True if it worked, false otherwise.</returns>
    public static bool SetVibration(float leftVibration, float rightVibration)
    {
        return SetVibration(PlayerIndex.One, leftVibration, rightVibration);
    }

    /// <summary>
    /// Sets one of the two controller's vibration motor speeds.
    /// </summary>
    /// <param name="playerIndex">PlayerIndex to check for.</param>
    /// <param name="leftVibration">Left vibration value (0 to 1).</param>
    /// <param name="rightVibration">Right vibration value (0 to 1).</param>
    /// <returns>
    /// True if it worked, false otherwise.
    /// </returns>
    public static bool SetVibration(PlayerIndex playerIndex, float leftVibration, float rightVibration)
    {
        // In simulation mode this returns false without calling GamePad.SetVibration, because &&
        // stops at the mode check.
        return Mode == SimulateMode.None && GamePad.SetVibration(playerIndex, leftVibration, rightVibration);
    }
}
