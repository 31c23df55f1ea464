// One MonoGame game for the whole test run, owned by one dedicated thread: MonoGame's GL device
// accepts graphics calls only on the thread that created it, and xunit runs tests on many threads.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;

// MonoGame allows one game per process, so tests that use it must not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Host
{
    /// <summary>
    /// The game the host runs: a 1280x720 window cleared to ClearColor each frame. AfterDraw runs
    /// after the components have drawn and before the frame is presented, so a test can read the
    /// back buffer there.
    /// </summary>
    public class HostGame : Game
    {
        public GraphicsDeviceManager Graphics { get; private set; }
        public Color ClearColor { get; set; }
        public Action<GameTime> AfterDraw { get; set; }

        public HostGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            Graphics.PreferredBackBufferWidth = 1280;
            Graphics.PreferredBackBufferHeight = 720;
            // One Update and one Draw per Tick, however long a test paused between frames.
            IsFixedTimeStep = false;
            ClearColor = Color.Black;
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(ClearColor);
            base.Draw(gameTime);
            AfterDraw?.Invoke(gameTime);
        }
    }

    public static class GameHost
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        static Thread thread;
        static Game game;
        static MethodInfo pumpEvents;
        static readonly MethodInfo runQueued = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
            .GetMethod("Run", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static);
        static object platform;

        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_ShowWindow(IntPtr window);

        /// <summary>
        /// Runs action on the game's thread and waits for it; its exception is rethrown here.
        /// Components the action adds are removed and disposed afterwards, and AfterDraw and
        /// ClearColor are reset, so each test starts from an empty game.
        /// </summary>
        public static void Run(Action<HostGame> action)
        {
            Run(() => new HostGame(), action);
        }

        /// <summary>
        /// Runs action on the game's thread with a game of type T, made by create (after the game
        /// of another type, if any, is disposed) and run for its first frame.
        /// </summary>
        public static void Run<T>(Func<T> create, Action<T> action) where T : Game
        {
            Start();
            ExceptionDispatchInfo error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    int count = 0;
                    try
                    {
                        if (!(game is T))
                        {
                            Create(create);
                        }
                        count = game.Components.Count;
                        action((T)game);
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    finally
                    {
                        for (int i = game.Components.Count - 1; i >= count; i--)
                        {
                            IGameComponent component = game.Components[i];
                            game.Components.RemoveAt(i);
                            (component as IDisposable)?.Dispose();
                        }
                        if (game is HostGame host)
                        {
                            host.AfterDraw = null;
                            host.ClearColor = Color.Black;
                        }
                        done.Set();
                    }
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>
        /// Runs whole frames as Game.Run would: window events (keys, mouse wheel) are taken in,
        /// then one Update and one Draw, then the work other threads queued for this one. Call it
        /// on the game's thread, inside Run.
        /// </summary>
        public static void Step(this Game host, int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                pumpEvents.Invoke(platform, null);
                // The time a test spent between frames is not caught up on, so each tick is one
                // Update, and a key's press is seen by the frame after it.
                host.ResetElapsedTime();
                host.Tick();
                // Runs what other threads queued for this one, such as the textures a loading
                // thread makes.
                runQueued.Invoke(null, null);
            }
        }

        /// <summary>
        /// Steps frames until condition holds, for input sent from outside (xdotool) to arrive;
        /// false if maxFrames pass first.
        /// </summary>
        public static bool StepUntil(this Game host, Func<bool> condition, int maxFrames = 60)
        {
            for (int i = 0; i < maxFrames && !condition(); i++)
                host.Step();
            return condition();
        }

        /// <summary>
        /// Runs xdotool with args against the game's display (e.g. "keydown q") and waits for it.
        /// Key commands go to the game's window, which is given the focus first, since another
        /// program's window may have had it.
        /// </summary>
        public static void Xdotool(string args)
        {
            if (args.StartsWith("key"))
            {
                string[] windows = Run("search --onlyvisible --pid " + Environment.ProcessId).Split('\n');
                args = "windowfocus --sync " + windows[windows.Length - 1] + " " + args;
            }
            Run(args);
        }

        /// <summary>
        /// Runs xdotool and returns what it printed.
        /// </summary>
        public static string Run(string args)
        {
            ProcessStartInfo info = new ProcessStartInfo("xdotool", args) { RedirectStandardOutput = true };
            using (Process process = Process.Start(info))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("xdotool " + args + " failed");
                return output;
            }
        }

        static void Start()
        {
            lock (work)
            {
                if (thread != null)
                    return;
                using (ManualResetEventSlim ready = new ManualResetEventSlim())
                {
                    thread = new Thread(() => Loop(ready)) { IsBackground = true, Name = "GameHost" };
                    thread.Start();
                    ready.Wait();
                }
            }
        }

        static void Loop(ManualResetEventSlim ready)
        {
            ready.Set();
            foreach (Action item in work.GetConsumingEnumerable())
                item();
        }

        static void Create<T>(Func<T> create) where T : Game
        {
            if (game != null)
                game.Dispose();
            game = null;
            T created = create();
            // The first frame creates the device and window and initializes the game.
            created.RunOneFrame();
            SDL_ShowWindow(created.Window.Handle);
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            platform = typeof(Game).GetField("Platform", flags).GetValue(created);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", flags);
            game = created;
        }
    }
}
