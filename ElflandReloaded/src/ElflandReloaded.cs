/*
 * Sets up graphics, input, storage, gamer services and audio, then shows a splash screen with a
 * loading percentage while a background thread loads fonts, songs and textures. Once loading ends,
 * that thread starts a separate game thread running Elf1.init_elf. From then on each Draw hands
 * the GL context to the game thread through the enterDraw/exitDraw events and takes it back
 * afterwards. Update polls input under a lock on the Input object, decays rumble, flags a lost
 * controller, ends the trial after a time limit and exits on Global.allDone. A storage disconnect
 * ends the game thread, resets the handshake and starts a fresh thread.
 */
using System;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

using Microsoft.Xna.Framework.GamerServices;

namespace ElflandReloaded
{
  //-----------------------------------------------------------------------------------
  public class ElflandReloaded : Game
  {
    //---------------------------------------------------------------------------------
    private static ElflandReloaded instance;

    GraphicsDeviceManager graphics;
    SpriteBatch spriteBatch;

    Xna.Input input;
    Xna.Storage storage;

    SpriteFont spriteFont;

    Song lightSong, darkSong, winSong;

    Texture2D splashTexture;
    Thread splashThread;
    /// <summary>
    /// Written by the loading thread and read by Draw on this thread, so it is volatile to make the
    /// write visible there. It turns true only after the game thread has started, so Draw never
    /// signals enterDraw with no game thread to answer.
    /// </summary>
    volatile bool splashDone = false;

    //---------------------------------------------------------------------------------
    public static ElflandReloaded Instance
    {
      // Null until the constructor runs.
      get { return instance; }
    }

    //---------------------------------------------------------------------------------
    public SpriteBatch SpriteBatch
    {
      get { return spriteBatch; }
    }

    public Xna.Input Input
    {
      get { return input; }
    }

    public Xna.Storage Storage
    {
      get { return storage; }
    }

    /// <summary>
    /// Total game time of the most recent input poll, written under the Input lock in Update.
    /// </summary>
    public TimeSpan InputTime { get; set; }
    public SpriteFont SpriteFont { get { return this.spriteFont; } }
    public Song LightSong { get { return this.lightSong; } }
    public Song DarkSong { get { return this.darkSong; } }
    public Song WinSong { get { return this.winSong; } }

    //---------------------------------------------------------------------------------
    private Thread ElflandThread { get; set; }

    /// <summary>
    /// Both imports bind to the SDL2 shared library and are used only to read and switch the
    /// current GL context.
    /// </summary>
    [DllImport("libSDL2-2.0.so.0")]
    private static extern IntPtr SDL_GL_GetCurrentContext();
    [DllImport("libSDL2-2.0.so.0")]
    private static extern int SDL_GL_MakeCurrent(IntPtr window, IntPtr context);

    /// <summary>
    /// MonoGame's internal static main-thread id; TakeDevice overwrites it so MonoGame accepts GL
    /// calls from whichever thread holds the context.
    /// </summary>
    private static readonly FieldInfo mainThreadIdField = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading")
      .GetField("_mainThreadId", BindingFlags.NonPublic | BindingFlags.Static);
    private IntPtr glContext;

    //---------------------------------------------------------------------------------
    // MonoGame's GL device works only on the thread whose GL context is current, which it also
    // takes for its UI thread. The draw handshake hands both over: the game thread holds them
    // from EnterDraw to ExitDraw, this thread the rest of the time.
    public void TakeDevice()
    {
      // The context must be current on this thread before MonoGame is told this is its main
      // thread, or the first GL call would have no context.
      SDL_GL_MakeCurrent(this.Window.Handle, this.glContext);
      mainThreadIdField.SetValue(null, Thread.CurrentThread.ManagedThreadId);
    }

    public void ReleaseDevice()
    {
      // Making no context current detaches it here; a GL context can be current on only one thread
      // at a time, so the game thread can make it current only after this.
      SDL_GL_MakeCurrent(this.Window.Handle, IntPtr.Zero);
    }

    //---------------------------------------------------------------------------------
    // The game thread; ending it (storage device lost) interrupts its wait for the next frame.
    private void RunElfland()
    {
      try
      {
        // An interrupt raised while this runs is swallowed, so the thread simply ends.
        Elf1.init_elf();
      }
      catch (ThreadInterruptedException)
      {
      }
    }

    //---------------------------------------------------------------------------------
    public ElflandReloaded()
    {
      ElflandReloaded.instance = this;

      this.graphics = new GraphicsDeviceManager(this);
      this.input = new Xna.Input();

      // Content paths below are relative to this root.
      Content.RootDirectory = "Content";

      // Frame and pixel quality. MonoGame DesktopGL asks the window for 32 samples when
      // multisampling is preferred before the device exists, which no display here offers, and
      // the sprites are all axis-aligned, so multisampling stays off.
      this.graphics.PreferMultiSampling = false;

      // Resolution
      this.graphics.PreferredBackBufferWidth = 1280;
      this.graphics.PreferredBackBufferHeight = 720;

      // Sign-in and sign-out both rescan for the signed-in gamer instead of tracking which one
      // changed.
      Components.Add(new GamerServicesComponent(this));
      SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(this.SignedIn);
      SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(this.SignedOut);

      // Added as a component so the framework updates it along with the game.
      this.storage = new Xna.Storage(this);
      Components.Add(this.storage);
      this.storage.DeviceSelectorCanceled += new EventHandler<Xna.StorageEventArgs>(this.DeviceSelectorCanceled);
      this.storage.DeviceDisconnected += new EventHandler<Xna.StorageEventArgs>(this.DeviceDisconnected);

      this.IsFixedTimeStep = true;
      // Twenty updates and draws a second.
      this.TargetElapsedTime = Global.TwentyFPS;
      // The game thread reads the input once a drawn frame, so a slow frame is not caught up
      // with extra updates, whose polls would lose the key presses made in between.
      this.MaxElapsedTime = Global.TwentyFPS;
    }

    //---------------------------------------------------------------------------------
    private void SignedIn(object sender, SignedInEventArgs e)
    {
      Global.FindSignedInGamer();
    }

    //---------------------------------------------------------------------------------
    private void SignedOut(object sender, SignedOutEventArgs e)
    {
      Global.FindSignedInGamer();
    }

    //---------------------------------------------------------------------------------
    private void DeviceDisconnected(object sender, Xna.StorageEventArgs e)
    {
      //.............................................................................
      this.ElflandThread.Interrupt();
      // The interrupted thread must have fully ended before the draw handshake events are reset and a
      // new thread is started.
      while (!this.ElflandThread.Join(TimeSpan.Zero))
        Thread.Sleep(TimeSpan.FromMilliseconds(1));

      //.............................................................................
      Global.enterDraw.Reset();
      // A signal left over from the ended thread would let the new thread or Draw skip a wait, so
      // both events start unsignaled.
      Global.exitDraw.Reset();

      Global.warnPlayer = true;

      // The lock is shared with readers on the game thread.
      lock (Global.signedInGamerLock)
      {
        Global.signedInGamer = null;
      }

      //.............................................................................
      this.Input.ActivePlayerIndex = null;
      // Same setup as the first game thread started at the end of loading.
      this.ElflandThread = new Thread(this.RunElfland);
      this.ElflandThread.IsBackground = true;
      this.ElflandThread.Start();

      //.............................................................................
      e.EventResponse = Xna.StorageSelectorEventResponse.Prompt;
    }

    //---------------------------------------------------------------------------------
    private void DeviceSelectorCanceled(object sender, Xna.StorageEventArgs e)
    {
      // Cancelling the device selector answers Force instead of the Prompt used after a
      // disconnect.
      e.EventResponse = Xna.StorageSelectorEventResponse.Force;
    }

    //---------------------------------------------------------------------------------
    protected override void Initialize()
    {
      // Audio is set up before base.Initialize, which initializes the components and calls
      // LoadContent.
      Xna.Sounder.Initialize("Content\\Audio\\ElflandReloaded.xgs");

      Xna.Sounder.AddWaveBank("Content\\Audio\\All.xwb");
      Xna.Sounder.AddSoundBank("Content\\Audio\\All.xsb");

      base.Initialize();
    }

    //---------------------------------------------------------------------------------
    protected override void LoadContent()
    {
      // Create a new SpriteBatch, which can be used to draw textures.
      this.spriteBatch = new SpriteBatch(this.GraphicsDevice);

      // The window's one GL context, current on this thread now, is the one the draw handshake
      // hands over.
      this.glContext = SDL_GL_GetCurrentContext();

      // Loaded here, synchronously, so the splash can be drawn on the very first frame.
      this.splashTexture = this.Content.Load<Texture2D>("Textures\\Splash");

      // A background thread does not keep the process alive if the game exits mid-load.
      this.splashThread = new Thread(this.ThreadLoadContent);
      this.splashThread.IsBackground = true;
      this.splashThread.Start();
    }

    //---------------------------------------------------------------------------------
    protected void ThreadLoadContent()
    {
      // The font loads first; Draw shows the percentage only once the count is above zero, which
      // means the font it needs is already loaded.
      this.spriteFont = this.Content.Load<SpriteFont>("Fonts\\MinyaNouvelle");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      this.lightSong = this.Content.Load<Song>("Audio\\Sheep May Safely Graze - BWV 208");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      this.darkSong = this.Content.Load<Song>("Audio\\Netherworld Shanty");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      this.winSong = this.Content.Load<Song>("Audio\\Running Fanfare");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      Texture.LoadContent();

      Global.screenShot0 = this.Content.Load<Texture2D>("Textures\\Screen0");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      Global.screenShot1 = this.Content.Load<Texture2D>("Textures\\Screen1");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      Global.disconnectImage = this.Content.Load<Texture2D>("Textures\\Disconnect");
      lock (Global.splashLock)
        Global.splashLoadCount++;

      // The game thread starts only after every asset is loaded, and splashDone turns true only
      // after it has started.
      ElflandThread = new Thread(this.RunElfland);
      ElflandThread.IsBackground = true;
      ElflandThread.Start();

      //--------------------------
      this.splashDone = true;
    }

    //---------------------------------------------------------------------------------
    protected override void UnloadContent()
    {
    }

    //---------------------------------------------------------------------------------
    protected override void Update(GameTime gameTime)
    {
      //.............................................................................
      if (!Global.trialOverOnce && Global.IsTrialMode())
      {
        TimeSpan game = gameTime.TotalGameTime;
        // 7.3 minutes is 438 seconds of game time; setting trialOverOnce stops the check from
        // running again.
        if (game.TotalMinutes >= 7.3)
          Global.trialOver = Global.trialOverOnce = true;
      }

      // The game thread reads input under the same lock, so a poll never changes state halfway
      // through its read.
      lock (this.Input)
      {
        // Cleared each update and set again below only while the active pad stays disconnected.
        Global.drawDisconnected = false;

        //.........................
        if (!Global.options.rumble_on)
          Global.vibration = 0f;

        //.........................
        this.Input.Poll();
        // Recorded with the poll so readers can tell which update the state came from.
        this.InputTime = gameTime.TotalGameTime;

        //.........................
        if (this.Input.ActivePlayerIndex != null)
        {
          if (this.Input.GetGamePadState().IsConnected)
          {
            // Rumble is applied, then scaled by VibrationMultiplier each update, and snapped to
            // zero once under 0.1 so it does not linger at tiny strengths.
            this.Input.SetGamePadVibration(Global.vibration, Global.vibration);
            Global.vibration *= Global.VibrationMultiplier;
            if (Global.vibration < 0.1f)
              Global.vibration = 0f;
          }

          // The controller disconnected somehow, but not an explicit user action
          else
            Global.drawDisconnected = true;
        }
      }

      //.............................................................................
      if (Global.allDone)
        Exit();

      //.............................................................................
      base.Update(gameTime);
    }

    //---------------------------------------------------------------------------------
    protected override void Draw(GameTime gameTime)
    {
      // Handshake order: release the context, let the game thread draw, block until it signals
      // exitDraw, then take the context back for base.Draw.
      if (this.splashDone)
      {
        this.ReleaseDevice();
        Global.enterDraw.Set();
        Global.exitDraw.WaitOne();
        this.TakeDevice();
      }
      else
      {
        //...........................................................................
        this.GraphicsDevice.Clear(Color.CornflowerBlue);
        // Deferred sorting draws in call order, so the text drawn later appears over the splash.
        this.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
        this.SpriteBatch.Draw(this.splashTexture, Vector2.Zero, Color.White);

        int loadPercent;
        bool drawLoad = false;
        lock (Global.splashLock)
        {
          // Zero means even the font is not loaded yet, so no text can be drawn.
          if (Global.splashLoadCount > 0)
            drawLoad = true;

          // 663 is the expected final count. For a count of 331, 100 × 331 / 663 is 49.92,
          // truncated to 49. The cap keeps the value at 100 if the count goes past 663.
          loadPercent = (int)(100f * Global.splashLoadCount / 663f);
          if (loadPercent > 100)
            loadPercent = 100;
        }

        if (drawLoad)
        {
          string msg = "Loading..." + loadPercent.ToString(CultureInfo.InvariantCulture) + "%";
          Vector2 loadSize = this.SpriteFont.MeasureString(msg);
          // Centred on (640, 365), just below the middle of the 1280×720 back buffer.
          Vector2 pos = new Vector2(640 - loadSize.X / 2, 365 - loadSize.Y / 2);
          // Four black copies offset one pixel left, right, up and down make an outline behind the
          // light blue text drawn last.
          this.SpriteBatch.DrawString(this.SpriteFont, msg, pos + new Vector2(1, 0), Color.Black);
          this.SpriteBatch.DrawString(this.SpriteFont, msg, pos + new Vector2(-1, 0), Color.Black);
          this.SpriteBatch.DrawString(this.SpriteFont, msg, pos + new Vector2(0, 1), Color.Black);
          this.SpriteBatch.DrawString(this.SpriteFont, msg, pos + new Vector2(0, -1), Color.Black);
          this.SpriteBatch.DrawString(this.SpriteFont, msg, pos, new Color(173, 201, 255));
        }

        this.SpriteBatch.End();
      }

      // MonoGame makes each texture the loading thread loads on this thread, one a frame, so the
      // frames run unthrottled until loading is done and at the fixed step after that.
      this.IsFixedTimeStep = this.splashDone;

      //.............................................................................
      base.Draw(gameTime);
    }
  }
}
