// The host's part for Xna: a game with the overlay stack and the safe-zone display, one
// overlay of its own, the controller simulated from keyboard and mouse, and an avatar view.
// It prints what the library reports and closes itself after four seconds.
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xna;

class Banner : Overlay
{
    readonly Texture2D pixel;
    bool shown;

    public Banner(Texture2D pixel)
    {
        this.pixel = pixel;
    }

    public override void Update(float gameSeconds, bool visible, bool onTop)
    {
        if (!shown)
            Console.WriteLine("Banner overlay: visible " + visible + ", on top " + onTop);
        shown = true;
    }

    public override void Draw(float gameSeconds, bool onTop)
    {
        // The manager has already begun its SpriteBatch.
        OverlayManager.SpriteBatch.Draw(pixel, new Rectangle(440, 160, 400, 80), Color.CornflowerBlue);
    }
}

class ExampleGame : Game
{
    readonly OverlayManager overlays;
    Avatar avatar;
    AvatarBoneMesh bone;

    public ExampleGame()
    {
        GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
        graphics.PreferredBackBufferWidth = 1280;
        graphics.PreferredBackBufferHeight = 720;
        Window.Title = "XnaExample";
        overlays = new OverlayManager(this);
        Components.Add(overlays);
        Components.Add(new SafeZoneComponent(this));
    }

    protected override void LoadContent()
    {
        Texture2D pixel = new Texture2D(GraphicsDevice, 1, 1);
        pixel.SetData(new[] { Color.White });
        overlays.Push(new Banner(pixel));
        Console.WriteLine("Action safe area: " + SafeZone.GetTitleSafeArea(GraphicsDevice, 0.8f));
        Console.WriteLine("Title safe area:  " + SafeZone.GetTitleSafeArea(GraphicsDevice, 0.9f));
        Controller.Mode = Controller.SimulateMode.KeypadMouse;
        avatar = new Avatar(GraphicsDevice);
        bone = new AvatarBoneMesh(GraphicsDevice);
        Console.WriteLine("Avatar skeleton: " + Avatar.ParentBones.Count + " bones");
    }

    protected override void Update(GameTime gameTime)
    {
        bool connected = Controller.Poll();
        if (Controller.GetAnyPressed())
            Console.WriteLine("Pressed: " + Controller.GetState().Buttons);
        avatar.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
        if (gameTime.TotalGameTime.TotalSeconds >= 4)
        {
            Console.WriteLine("Controller (" + Controller.Mode + "): connected " + connected
                + ", A held " + Controller.GetHeld(Buttons.A));
            Console.WriteLine("Avatar view, right axis after orbiting: " + avatar.Renderer.View.Right);
            Exit();
        }
        base.Update(gameTime);
    }

    protected override void Draw(GameTime gameTime)
    {
        GraphicsDevice.Clear(Color.DarkSlateGray);
        avatar.Draw(null);
        // The stand-in renderer draws nothing, so one bone shows the orbiting camera.
        bone.Draw(GraphicsDevice, avatar.Renderer.World, avatar.Renderer.View, avatar.Renderer.Projection);
        base.Draw(gameTime);
    }
}

static class Program
{
    static void Main()
    {
        using (ExampleGame game = new ExampleGame())
            game.Run();
    }
}
