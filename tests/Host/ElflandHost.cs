// Runs the game itself in the test host: GameHost's thread is the program's main thread (it
// ticks the game as Game.Run would), and the game's own thread plays between the ticks. The
// storage device folder is a fresh temporary one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Elfland = ElflandReloaded.ElflandReloaded;

namespace Tests.Host
{
    public static class ElflandHost
    {
        public static readonly string DataHome = Path.Combine(Path.GetTempPath(), "elfland-tests-" + Environment.ProcessId);

        static ElflandHost()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
        }

        /// <summary>
        /// The storage container's folder, where the game writes its save and setting files.
        /// </summary>
        public static string StorageFolder
        {
            get { return Path.Combine(DataHome, "StorageDevice", ElflandReloaded.Global.AppName); }
        }

        /// <summary>
        /// Runs action on the main thread of the game, which is made and loaded on first use; by
        /// then its game thread waits at the title screen.
        /// </summary>
        public static void Run(Action<Elfland> action)
        {
            GameHost.Run(() => new Elfland(), game =>
            {
                if (!ElflandReloaded.Global.initialized)
                {
                    Directory.CreateDirectory(DataHome);
                    for (int i = 0; i < 6000 && !ElflandReloaded.Global.initialized; i++)
                        game.Step();
                    game.Frames(1);
                }
                action(game);
            });
        }

        /// <summary>
        /// Has the game's storage component choose the device now, as the title screen does once
        /// a player is found, if it has none.
        /// </summary>
        public static void ChooseDevice(Elfland game)
        {
            if (game.Storage.Device == null)
            {
                game.Storage.PromptForDevice();
                game.Frames(1);
            }
        }

        /// <summary>
        /// Ticks the game frames times; after each tick it waits until the game thread has run
        /// on to its next wait, so the game's state can be read.
        /// </summary>
        public static void Frames(this Elfland game, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                game.Step();
                WaitForGameThread(game);
            }
        }

        /// <summary>
        /// Ticks until condition holds, false if maxFrames pass first.
        /// </summary>
        public static bool FramesUntil(this Elfland game, Func<bool> condition, int maxFrames = 200)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                game.Frames(1);
            return condition();
        }

        static void WaitForGameThread(Elfland game)
        {
            Thread thread = (Thread)typeof(Elfland).GetProperty("ElflandThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
            int quiet = 0;
            for (int i = 0; i < 2000 && thread != null && thread.IsAlive && quiet < 3; i++)
            {
                quiet = (thread.ThreadState & ThreadState.WaitSleepJoin) != 0 ? quiet + 1 : 0;
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Runs the game's Update as at the given total game time, then one frame.
        /// </summary>
        public static void UpdateAt(Elfland game, TimeSpan total)
        {
            typeof(Elfland).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(game, new object[] { new Microsoft.Xna.Framework.GameTime(total, TimeSpan.FromMilliseconds(50)) });
            game.Frames(1);
        }

        /// <summary>
        /// Holds a key on the game's window for two frames, then lets it go.
        /// </summary>
        public static void Key(this Elfland game, string xdotoolKey)
        {
            GameHost.Xdotool("keydown " + xdotoolKey);
            game.Frames(2);
            GameHost.Xdotool("keyup " + xdotoolKey);
            game.Frames(2);
        }

        /// <summary>
        /// Holds a button of the pad stand-in for two frames, then lets it go.
        /// </summary>
        public static void Press(this Elfland game, Buttons button)
        {
            VirtualGamePad.SetButton(button, true);
            game.Frames(2);
            VirtualGamePad.SetButton(button, false);
            game.Frames(2);
        }

        /// <summary>
        /// The lines of a talk window, by default the game's, as the game thread last filled it.
        /// </summary>
        public static List<ElflandReloaded.text_line_node> WindowNodes(ElflandReloaded.talk_window_object window = null)
        {
            List<ElflandReloaded.text_line_node> lines = new List<ElflandReloaded.text_line_node>();
            object line = typeof(ElflandReloaded.talk_window_object).GetField("first_line", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(window ?? ElflandReloaded.Global.talk_window);
            for (ElflandReloaded.text_line_node node = (ElflandReloaded.text_line_node)line; node != null; node = node.next)
                lines.Add(node);
            return lines;
        }

        public static List<string> WindowLines()
        {
            return WindowNodes().ConvertAll(node => node.text);
        }

        /// <summary>
        /// Waits for a window line, moves the pointer to it with Down and selects it with Enter.
        /// </summary>
        public static void Choose(this Elfland game, string line)
        {
            if (!game.FramesUntil(() => WindowLines().Contains(line)))
                throw new InvalidOperationException("No line " + line + " in " + string.Join("|", WindowLines()));
            for (int i = 0; i < 30 && WindowLines()[ElflandReloaded.Global.talk_window.current_line] != line; i++)
                game.Key("Down");
            game.Key("Return");
        }

        /// <summary>
        /// From wherever the game is to its main menu from the title, with the keyboard player.
        /// </summary>
        public static void ToMainMenu(Elfland game)
        {
            BackToTitle(game);
            game.Key("Return");
            game.FramesUntil(() => WindowLines().Contains("Start New Game") || WindowLines().Contains("Continue"));
            if (WindowLines().Contains("Continue"))
                game.Choose("Continue");
            game.FramesUntil(() => WindowLines().Contains("Start New Game"));
        }

        /// <summary>
        /// Starts a new game from the title, as the main menu does.
        /// </summary>
        public static void NewGame(Elfland game, string elf = "Elfie", string level = "Normal")
        {
            ToMainMenu(game);
            game.Choose("Start New Game");
            game.Choose(elf);
            game.Choose(level);
            game.FramesUntil(() => ElflandReloaded.Global.currently_in_game && !ElflandReloaded.Global.title_page);
            game.Frames(2);
        }

        /// <summary>
        /// Brings the game back to a fresh title screen, with no player chosen, the way the game
        /// itself restarts when its storage device is lost: the device is pulled out until the
        /// new game thread waits at the title, then put back.
        /// </summary>
        public static void BackToTitle(Elfland game)
        {
            if (ElflandReloaded.Global.title_page && game.Input.ActivePlayerIndex == null)
                return;
            ChooseDevice(game);
            game.Storage.Device.SetConnectedForTest(false);
            game.FramesUntil(() => ElflandReloaded.Global.title_page && game.Input.ActivePlayerIndex == null
                && !ElflandReloaded.Global.warnPlayer, 400);
            game.Storage.Device.SetConnectedForTest(true);
            game.Frames(1);
        }
    }
}
