/*
 * Holds the state the whole game shares: player defaults, screen and menu flags, the single
 * subsystem objects, direction tables and fade colors. It also holds the helpers that hand frames
 * between game logic and drawing. EnterDraw waits on enterDraw and takes the graphics device,
 * ExitDraw gives it back and signals exitDraw, and inDraw makes each pair act once per frame.
 * Modal loops such as UnlockGame, TellFriend and ClearButtons spend one such frame per pass, so
 * drawing and the Guide keep running while they wait. The signed-in gamer is shared under
 * signedInGamerLock, and input is read under a lock on the Input object.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Math;

namespace ElflandReloaded
{
    public static class Global
    {
        public const int SplashLoadCountMax = 663;

        // 1280 x 720
        public const int ScreenWidth = 1280;
        /// <summary>
        /// ega_object.switch_page resets the viewport to ScreenWidth by ScreenHeight at the end of
        /// each frame.
        /// </summary>
        public const int ScreenHeight = 720;

        public static string AppName = "ElflandReloaded";

        /// <summary>
        /// init_global resets these to "Elfie", Creature.ELFIE and Cons.NORMAL_DIFFICULTY, so
        /// player_level holds a difficulty value.
        /// </summary>
        public static string player_name;
        public static Int16 player_kind;
        public static Int16 player_level;

        // these need to be nailed up or they are not constants.
        public static sbyte[] dir_x;
        /// <summary>
        /// dir_x and dir_y are nine-entry step tables built by init_global and null before it runs.
        /// Indices 0 to 7 go clockwise on screen starting from up: 0 is (0,-1), 2 is (1,0), 4 is
        /// (0,1) and 6 is (-1,0). Index 8 is (0,0), for no step.
        /// </summary>
        public static sbyte[] dir_y;
        /// <summary>
        /// Set by init_global to 1 for directions 0 to 3, 0 for 4 to 7, and -1 for the no-step
        /// entry 8.
        /// </summary>
        public static sbyte[] dir_move;

        /* Upper left corner of viewframe */
        public static Int16 screen_x;
        public static Int16 screen_y;

        /// <summary>
        /// init_global resets every flag in this group to false except light_on, which it sets to
        /// true.
        /// </summary>
        public static bool cheat_mode;
        public static bool player_dead;
        public static bool currently_in_game;
        public static bool title_page;
        public static bool bring_up_main_menu;
        public static bool light_on;
        public static bool inventory_page;
        public static bool bring_up_inventory;
        public static bool game_over_popup;

        public static Int16 cheat_mode_teleport;

        /// <summary>
        /// file_object records failed opens, seeks, closes and deletes here through error.init.
        /// </summary>
        public static error_object error = new error_object();
        public static ega_object ega = new ega_object();
        public static heap_object heap;
        public static talk_window_object talk_window = new talk_window_object();
        public static shape_object info = new shape_object();
        public static joystick_object joystick = new joystick_object();
        public static map_object map = new map_object();
        public static map_change_object map_change = new map_change_object();
        public static mouse_object mouse;
        public static options_object options = new options_object();
        public static high_score_object normal_high = new high_score_object();
        public static high_score_object easy_high = new high_score_object();
        public static high_score_object very_easy_high = new high_score_object();
        public static keyboard_object keyboard = new keyboard_object();
        public static bool keypress;
        /// <summary>
        /// readkey returns this once and then resets it to -1, so -1 means no key is waiting.
        /// </summary>
        public static sbyte lastKey;

        public static List<sbyte> keyBuffer = new List<sbyte>();

        public static blaster_object blaster = new blaster_object();

        public static sound_list_object sound_list = new sound_list_object();

        public static bool initialized;
        public static bool runFullScreen;
        public static IntVector2 fullScreenSize;

        public static file_object map_file = new file_object();
        public static timer_object elf_timer = new timer_object();

        /// <summary>
        /// Both events start unsignalled and reset themselves after releasing one waiter; EnterDraw
        /// waits on enterDraw and ExitDraw sets exitDraw.
        /// </summary>
        public static System.Threading.AutoResetEvent enterDraw = new System.Threading.AutoResetEvent(false);
        public static System.Threading.AutoResetEvent exitDraw = new System.Threading.AutoResetEvent(false);
        public static volatile bool allDone = false;
        /// <summary>
        /// True from when EnterDraw takes the device until ExitDraw releases it, so repeated calls
        /// within one frame neither wait again nor release twice.
        /// </summary>
        public static bool inDraw = false;

        /// <summary>
        /// ega_object.clear moves color toward targetColor by 25 per channel each frame and keeps
        /// the result in savedColor; light_color scales by color.R.
        /// </summary>
        public static Color targetColor = Color.White;
        public static Color color = Color.White;
        public static Color savedColor = Color.White;

        /// <summary>
        /// TimeSpan counts 100-nanosecond ticks: 500000 ticks is 50 ms, one frame at 20 per second,
        /// and 166667 ticks is about 16.67 ms, one frame at 60 per second.
        /// </summary>
        public static readonly TimeSpan TwentyFPS = new TimeSpan(500000);
        public static readonly TimeSpan SixtyFPS = new TimeSpan(166667);

        public static float vibration = 0;
        public static readonly float VibrationMultiplier = 0.8f;

        public static object splashLock = new object();
        public static int splashLoadCount = 0;
        public static string highScoreName = null;
        public static string lastGamerName = null;
        public static string saveGameName = null;
        /// <summary>
        /// FindSignedInGamer stores signedInGamer under this lock, and UnlockGame and TellFriend
        /// copy it out under the same lock before using it.
        /// </summary>
        public static object signedInGamerLock = new object();
        public static SignedInGamer signedInGamer = null;

        /// <summary>
        /// 128 by 72 is one tenth of the 1280 by 720 screen on each axis.
        /// </summary>
        public static Vector2 SafeOffset = new Vector2(128, 72);
        public static float SafeScale;
        public static bool WindowsTrialMode = false;
        public static Texture2D screenShot0 = null;
        public static Texture2D screenShot1 = null;
        public static string lastHighScoreString = null;
        public static bool drawDisconnected = false;
        public static Texture2D disconnectImage = null;
        public static volatile bool warnPlayer = false;
        public static bool replayMusic = false;

        public static volatile bool trialOver = false;
        public static volatile bool trialOverOnce = false;
        /// <summary>
        /// Both conditions must hold, so once Guide stops reporting trial mode, a trialOver flag
        /// left set is ignored.
        /// </summary>
        public static bool IsTrialOver()
        {
            return IsTrialMode() && trialOver;
        }

        /// <summary>
        /// Scans every signed-in gamer for the one whose PlayerIndex equals the input's
        /// ActivePlayerIndex; with no active player or no match it stores null. The search fills a
        /// local so that the shared field changes in a single locked assignment.
        /// </summary>
        public static void FindSignedInGamer()
        {
            // This local hides the field, which is why the store below has to name
            // Global.signedInGamer.
            SignedInGamer signedInGamer = null;
            for (int i = 0; i < SignedInGamer.SignedInGamers.Count; ++i)
            {
                if (SignedInGamer.SignedInGamers[i].PlayerIndex == ElflandReloaded.Instance.Input.ActivePlayerIndex)
                {
                    signedInGamer = SignedInGamer.SignedInGamers[i];
                }
            }
            lock (signedInGamerLock)
            {
                Global.signedInGamer = signedInGamer;
            }
        }

        /// <summary>
        /// Does nothing while no gamer has been found; the two-argument overload also sets the
        /// presence value.
        /// </summary>
        public static void SetPresence(GamerPresenceMode presenceMode)
        {
            if (signedInGamer != null)
            {
                signedInGamer.Presence.PresenceMode = presenceMode;
            }
        }

        public static void SetPresence(GamerPresenceMode presenceMode, int value)
        {
            if (signedInGamer != null)
            {
                signedInGamer.Presence.PresenceMode = presenceMode;
                signedInGamer.Presence.PresenceValue = value;
            }
        }

        public static bool IsTrialMode()
        {
            return Guide.IsTrialMode;
        }

        /// <summary>
        /// Loops one frame per pass until a message has been shown or trial mode ends. The first
        /// pass with the Guide closed either shows a refusal in the talk window or opens the
        /// marketplace. After that, passes keep drawing while the Guide is visible, and the first
        /// pass after it closes ends the loop. cancel_option picks whether the talk window is
        /// redrawn with an empty string or null.
        /// </summary>
        public static void UnlockGame(bool cancel_option)
        {
            bool dialogShown = false;
            bool shownMessage = false;
            while (!shownMessage && Global.IsTrialMode())
            {
                // ega.clear also calls EnterDraw, but inDraw makes that second call return at
                // once.
                EnterDraw();

                ega.clear(0);
                talk_window.redraw(cancel_option ? "" : null);

                if (!Guide.IsVisible)
                {
                    if (!dialogShown)
                    {
                        SignedInGamer gamer = null;

                        lock (Global.signedInGamerLock)
                        {
                            gamer = Global.signedInGamer;
                        }
                        if (gamer == null || !gamer.Privileges.AllowPurchaseContent)
                        {
                            // Fail, no signed in gamer or not allowed to purchase content.
                            talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
                            talk_window.add("", 2);
                            talk_window.add("Cannot unlock game!", 6);
                            talk_window.add("", 2);
                            if (gamer == null)
                            {
                                talk_window.add("To unlock the game, sign in with a gamer", 4);
                                talk_window.add("that is allowed to purchase content from", 4);
                                talk_window.add("LIVE marketplace.", 4);
                            }
                            else
                            {
                                talk_window.add(gamer.Gamertag + " cannot purchase content from", 4);
                                talk_window.add("LIVE marketplace.", 4);
                                talk_window.add("", 2);
                                talk_window.add("To unlock the game, switch to a gamer", 4);
                                talk_window.add("that is allowed to purchase content from", 4);
                                talk_window.add("LIVE marketplace.", 4);
                            }
                            talk_window.add("", 2);
                            talk_window.add("Ok", 7);
                            talk_window.interaction("");
                            // The refusal ends the loop after this pass without opening the
                            // marketplace.
                            shownMessage = true;
                        }
                        else
                        {
                            try
                            {
                                // Show marketplace.
                                lock (ElflandReloaded.Instance.Input)
                                {
                                    // ActivePlayerIndex.Value throws when no player is active; the
                                    // catch below swallows that along with any Guide failure.
                                    Guide.ShowMarketplace(ElflandReloaded.Instance.Input.ActivePlayerIndex.Value);
                                }
                            }
                            catch
                            {
                                // ignore failure.
                            }
                            // Set even if opening failed, so the next pass with the Guide hidden
                            // ends the loop instead of retrying.
                            dialogShown = true;
                        }
                    }
                    else
                    {
                        // shown message.
                        shownMessage = true;
                    }
                }
                // Each pass is one frame, so the host draws again, and the guide gets updated,
                // before the next pass waits for it.
                ExitDraw();
            }
        }

        /// <summary>
        /// Follows the same one-frame-per-pass loop as UnlockGame. It runs whether or not the game
        /// is in trial mode, and it opens the Guide's message composer with message as the text.
        /// </summary>
        public static void TellFriend(String message, bool cancel_option)
        {
            bool dialogShown = false;
            bool shownMessage = false;
            while (!shownMessage)
            {
                EnterDraw();

                ega.clear(0);
                talk_window.redraw(cancel_option ? "" : null);

                if (!Guide.IsVisible)
                {
                    if (!dialogShown)
                    {
                        SignedInGamer gamer = null;

                        lock (Global.signedInGamerLock)
                        {
                            gamer = Global.signedInGamer;
                        }
                        if (gamer == null || !gamer.Privileges.AllowPurchaseContent)
                        {
                            // Fail, no signed in gamer or not allowed to purchase content.
                            talk_window.start((short)Creature.ELFLAND, 0, window_types.multiple_choice, -1);
                            talk_window.add("", 2);
                            talk_window.add("Cannot tell a friend!", 6);
                            talk_window.add("", 2);
                            if (gamer == null)
                            {
                                talk_window.add("To tell a friend, sign in with a gamer", 4);
                                talk_window.add("that is allowed to send messages.", 4);
                            }
                            else
                            {
                                talk_window.add(gamer.Gamertag + " is not allowed to", 4);
                                talk_window.add("send messages.", 4);
                                talk_window.add("", 2);
                                talk_window.add("To tell a friend, switch to a gamer", 4);
                                talk_window.add("that is allowed to send messages.", 4);
                            }
                            talk_window.add("", 2);
                            talk_window.add("Ok", 7);
                            talk_window.interaction("");
                            shownMessage = true;
                        }
                        else
                        {
                            try
                            {
                                // Show message composer.
                                lock (ElflandReloaded.Instance.Input)
                                {
                                    Guide.ShowComposeMessage(
                                            ElflandReloaded.Instance.Input.ActivePlayerIndex.Value, message, null);
                                }
                            }
                            catch
                            {
                                // ignore failure.
                            }
                            // As in UnlockGame, a failed open still counts as shown, so the loop
                            // ends on the next pass.
                            dialogShown = true;
                        }
                    }
                    else
                    {
                        // shown message.
                        shownMessage = true;
                    }
                }
                // Each pass is one frame, so the host draws again, and the guide gets updated,
                // before the next pass waits for it.
                ExitDraw();
            }
        }

        /// <summary>
        /// Returns true only when d-pad up and both thumbsticks pushed up are all held in the same
        /// input state, read under the input lock.
        /// </summary>
        public static bool cheat_mode_check()
        {
            bool result = false;
            lock (ElflandReloaded.Instance.Input)
            {
                Xna.Input input = ElflandReloaded.Instance.Input;

                if (input.GetGamePadButtonsHeld(Buttons.DPadUp) &&
                    input.GetGamePadButtonsHeld(Buttons.LeftThumbstickUp) &&
                    input.GetGamePadButtonsHeld(Buttons.RightThumbstickUp))
                {
                    result = true;
                }
            }
            return result;
        }

        // drain all buttons until they are not being pressed anymore.
        public static void ClearButtons()
        {
            bool result = false;
            do
            {
                // Each pass spends a whole frame before sampling, so drawing runs between checks;
                // the method returns on the first frame with no key and no gamepad button held.
                EnterDraw();
                ExitDraw();
                result = false;

                lock (ElflandReloaded.Instance.Input)
                {
                    result = ElflandReloaded.Instance.Input.GetAnyKeyHeld()
                            || ElflandReloaded.Instance.Input.GetAnyGamePadButtonHeld();
                }
            } while (result);
        }

        /// <summary>
        /// Scales red, green and blue by color.R / 255 and keeps alpha; the casts truncate, so with
        /// color.R at 150 a channel of 100 becomes 58.8, stored as 58.
        /// </summary>
        public static Color light_color(Color colorToLight)
        {
            float mul = (float)color.R / 255;
            return new Color((byte)((float)colorToLight.R * mul),
                    (byte)((float)colorToLight.G * mul),
                    (byte)((float)colorToLight.B * mul), colorToLight.A);
        }

        /// <summary>
        /// Updates sound on every call, even repeat calls within a frame, and restarts music once
        /// the game regains the media player. Only the first call of a frame waits for enterDraw
        /// and takes the device.
        /// </summary>
        public static void EnterDraw()
        {
            // keep sound system updated, since drawing waits now...

            Xna.Sounder.Update();

            if (replayMusic)
            {
                if (!MediaPlayer.GameHasControl)
                {
                    // eh, wait a bit...
                }
                else
                {
                    // Plays the light or dark tune to match light_on, then clears the flag so it
                    // restarts only once.
                    sound_list.play_music(light_on ? (short)Music.LIGHTMUS : (short)Music.DARKMUS);
                    replayMusic = false;
                }
            }
            else if (!MediaPlayer.GameHasControl)
            {
                replayMusic = true;
            }

            if (!inDraw)
            {
                enterDraw.WaitOne();
                inDraw = true;
                ElflandReloaded.Instance.TakeDevice();
            }
        }

        /// <summary>
        /// Releasing the device before Set means whatever waits on exitDraw resumes with the device
        /// already handed back.
        /// </summary>
        public static void ExitDraw()
        {
            if (inDraw)
            {
                ElflandReloaded.Instance.ReleaseDevice();
                exitDraw.Set();
                inDraw = false;
            }
        }

        /// <summary>
        /// Resets player defaults and flags and builds the direction tables; dir_x, dir_y and
        /// dir_move stay null until this runs, and each call replaces them with new arrays.
        /// </summary>
        public static void init_global()
        {
            bring_up_inventory = false;
            inventory_page = false;

            title_page = false;
            player_dead = false;
            player_level = (short)Cons.NORMAL_DIFFICULTY;
            player_name = "Elfie";
            player_kind = (short)Creature.ELFIE;

            cheat_mode = false;
            cheat_mode_teleport = -1;

            bring_up_main_menu = false;
            light_on = true;
            currently_in_game = false;
            game_over_popup = false;
            /* init other stuff */

            dir_x = new sbyte[9];
            dir_y = new sbyte[9];
            dir_move = new sbyte[9];

            dir_x[8] = 0;
            dir_y[8] = 0;
            dir_move[8] = -1;

            dir_x[0] = 0;
            dir_y[0] = -1;
            dir_move[0] = 1;

            dir_x[1] = 1;
            dir_y[1] = -1;
            dir_move[1] = 1;

            dir_x[2] = 1;
            dir_y[2] = 0;
            dir_move[2] = 1;

            dir_x[3] = 1;
            dir_y[3] = 1;
            dir_move[3] = 1;

            dir_x[4] = 0;
            dir_y[4] = 1;
            dir_move[4] = 0;

            dir_x[5] = -1;
            dir_y[5] = 1;
            dir_move[5] = 0;

            dir_x[6] = -1;
            dir_y[6] = 0;
            dir_move[6] = 0;

            dir_x[7] = -1;
            dir_y[7] = -1;
            dir_move[7] = 0;
        }

        /// <summary>
        /// Asks the input object, under its lock, whether any key was pressed.
        /// </summary>
        public static bool keypressed()
        {
            bool result;
            lock (ElflandReloaded.Instance.Input)
            {
                result = ElflandReloaded.Instance.Input.GetAnyKeyPressed();
            }
            return result;
        }

        /// <summary>
        /// Consumes the pending key: if lastKey is 65, this returns 65 and later calls return -1
        /// until lastKey is set again.
        /// </summary>
        public static sbyte readkey()
        {
            sbyte result = lastKey;
            lastKey = -1;
            return result;
        }
    }
}
