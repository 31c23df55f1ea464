// Stand-in for the Xbox 360 controller (a device). This machine has none, and the game needs pad
// one connected every frame even when it is played from the keyboard, so one SDL virtual game
// controller is attached when no pad is connected. SDL maps it like a real controller and
// MonoGame's GamePad reports it connected. It stays idle; a test's own calls press its buttons,
// detach it and attach it again.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework.Input
{
    public static class VirtualGamePad
    {
        const string SdlLibrary = "libSDL2-2.0.so.0";
        const int SdlJoystickTypeGameController = 1;
        const int AxisCount = 6;
        const int ButtonCount = 15;
        const int HatCount = 1;

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickDetachVirtual(int deviceIndex);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern void SDL_JoystickClose(IntPtr joystick);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        [DllImport(SdlLibrary, CallingConvention = CallingConvention.Cdecl)]
        static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static int deviceIndex = -1;
        static IntPtr joystick = IntPtr.Zero;

        public static bool IsAttached
        {
            get { return deviceIndex >= 0; }
        }

        /// <summary>
        /// Called once the window exists; a real pad, if there is one, is left alone.
        /// </summary>
        public static void AttachIfNoPad()
        {
            if (!GamePad.GetState(PlayerIndex.One).IsConnected)
            {
                Attach();
            }
        }

        public static void Attach()
        {
            if (deviceIndex < 0)
            {
                deviceIndex = SDL_JoystickAttachVirtual(SdlJoystickTypeGameController, AxisCount, ButtonCount, HatCount);
                if (deviceIndex >= 0)
                {
                    joystick = SDL_JoystickOpen(deviceIndex);
                }
            }
        }

        public static void Detach()
        {
            if (deviceIndex >= 0)
            {
                SDL_JoystickClose(joystick);
                SDL_JoystickDetachVirtual(deviceIndex);
                joystick = IntPtr.Zero;
                deviceIndex = -1;
            }
        }

        /// <summary>
        /// Holds (true) or releases (false) a button; the triggers are pulled all the way.
        /// </summary>
        public static void SetButton(Buttons button, bool pressed)
        {
            switch (button)
            {
                case Buttons.LeftTrigger:
                    SDL_JoystickSetVirtualAxis(joystick, 4, pressed ? short.MaxValue : (short)0);
                    return;
                case Buttons.RightTrigger:
                    SDL_JoystickSetVirtualAxis(joystick, 5, pressed ? short.MaxValue : (short)0);
                    return;
            }
            // SDL's game controller button order.
            Buttons[] order = {
                Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
                Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
                Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
            SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(order, button), pressed ? (byte)1 : (byte)0);
        }
    }
}
