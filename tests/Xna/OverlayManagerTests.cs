/*
 * Tests the overlay stack manager inside a running game host. Each test builds a manager and
 * pushes Layer overlays that record their LoadContent, Update and Draw calls in a shared list. It
 * then drives updates and draws and compares the joined log. Updates run from the top of the stack
 * down and draws from the bottom up. One test also reads back the frame's pixels to check what the
 * overlays drew through the SpriteBatch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tests.Host;
using Xna;
using Xunit;

namespace XnaTests
{
    /// <summary>
    /// A caller's overlay: logs its calls and, when given a texture, fills a rectangle through the
    /// manager's shared SpriteBatch.
    /// </summary>
    class Layer : Overlay
    {
        /// <summary>
        /// Tag written into every log entry, so the order of entries shows which overlay was called
        /// when.
        /// </summary>
        readonly string name;
        readonly List<string> log;
        public Texture2D Pixel { get; set; }
        public Rectangle Area { get; set; }
        public Color Color { get; set; }

        /// <summary>
        /// The popup flag goes to the base Overlay's Popup; in these tests a non-popup hides every
        /// overlay below it, while a popup leaves them visible.
        /// </summary>
        public Layer(string name, List<string> log, bool popup)
        {
            this.name = name;
            this.log = log;
            Popup = popup;
        }

        public override void LoadContent()
        {
            log.Add("L" + name);
        }

        public override void Update(float gameSeconds, bool visible, bool onTop)
        {
            // Entries look like U1TF: U, the name, then T or F for visible and then for onTop, so
            // one string records both flags.
            log.Add("U" + name + (visible ? "T" : "F") + (onTop ? "T" : "F"));
        }

        public override void Draw(float gameSeconds, bool onTop)
        {
            log.Add("D" + name + (onTop ? "T" : "F"));
            // Without a pixel the overlay only logs, which is all the stack-order tests need.
            if (Pixel != null)
                OverlayManager.SpriteBatch.Draw(Pixel, Area, Color);
        }
    }

    public class OverlayManagerTests
    {
        static Texture2D WhitePixel(GraphicsDevice device)
        {
            // A 1x1 white texture, stretched to Area and tinted by Color in SpriteBatch.Draw,
            // gives a solid rectangle.
            Texture2D pixel = new Texture2D(device, 1, 1);
            pixel.SetData(new[] { Color.White });
            return pixel;
        }

        [Fact]
        public void PushedOverlaysLoadUpdateAndDrawWithTheGame()
        {
            GameHost.Run(game =>
            {
                List<string> log = new List<string>();
                OverlayManager manager = new OverlayManager(game);
                Texture2D pixel = WhitePixel(game.GraphicsDevice);
                Layer screen = new Layer("0", log, false)
                {
                    Pixel = pixel, Area = new Rectangle(0, 0, 20, 10), Color = Color.Red
                };
                Layer popup = new Layer("1", log, true)
                {
                    Pixel = pixel, Area = new Rectangle(10, 0, 20, 10), Color = Color.Lime
                };
                // screen is pushed before the manager is added to the game's components and popup
                // after it; the assertion below checks which of them got LoadContent.
                manager.Push(screen);
                game.Components.Add(manager);
                manager.Push(popup);
                // The index is y * 1280 + x, which assumes the host's back buffer is 1280x720; the
                // copy is taken after the drawn frame.
                Color[] pixels = new Color[1280 * 720];
                game.AfterDraw = time => game.GraphicsDevice.GetBackBufferData(pixels);
                // Only the overlay pushed before the manager loaded got LoadContent.
                Assert.Equal("L0", string.Join(" ", log));
                log.Clear();

                game.Step();

                // After a frame the overlay refers back to the manager it was pushed onto.
                Assert.Same(manager, popup.OverlayManager);
                // The screen is drawn first and the popup over it, where they overlap too.
                Assert.Equal("U1TT U0TF D0F D1T", string.Join(" ", log));
                // On row 5, x 5 is only in the screen's 0-20 span, x 15 is in both, x 25 is only
                // in the popup's 10-30 span, and x 35 is in neither, so it shows the black
                // background.
                Assert.Equal(Color.Red, pixels[5 * 1280 + 5]);
                Assert.Equal(Color.Lime, pixels[5 * 1280 + 15]);
                Assert.Equal(Color.Lime, pixels[5 * 1280 + 25]);
                Assert.Equal(Color.Black, pixels[5 * 1280 + 35]);
                pixel.Dispose();
            });
        }

        // Popup flags are given from the bottom of the stack to the top; "P" is a popup.
        [Theory]
        [InlineData("NNP", "U2TT U1TF U0FF", "D1F D2T")]
        [InlineData("PPP", "U2TT U1TF U0TF", "D0F D1F D2T")]
        [InlineData("NPN", "U2TT U1FF U0FF", "D2T")]
        public void NonPopupHidesAndStopsDrawingTheLayersBelowAndTheRestDrawBottomUp(string popups, string updates, string draws)
        {
            GameHost.Run(game =>
            {
                List<string> log = new List<string>();
                OverlayManager manager = new OverlayManager(game);
                // For NPN, the top overlay 2 is a non-popup, so 1 and 0 are logged as not visible
                // and only 2 is drawn. For NNP, popup 2 leaves 1 visible, but non-popup 1 hides 0,
                // giving D1F D2T.
                for (int i = 0; i < popups.Length; i++)
                    manager.Push(new Layer(i.ToString(), log, popups[i] == 'P'));
                game.Components.Add(manager);
                // Clears the LoadContent entries from adding the manager, so only Update and Draw
                // calls are compared.
                log.Clear();

                // Update and Draw are called directly with a fresh GameTime instead of stepping
                // the game, so one pass of each is logged.
                manager.Update(new GameTime());
                Assert.Equal(updates, string.Join(" ", log));
                log.Clear();
                manager.Draw(new GameTime());
                Assert.Equal(draws, string.Join(" ", log));
            });
        }

        [Fact]
        public void PushIgnoresAnOverlayAlreadyInTheStack()
        {
            GameHost.Run(game =>
            {
                List<string> log = new List<string>();
                OverlayManager manager = new OverlayManager(game);
                Layer first = new Layer("0", log, true);
                manager.Push(first);
                manager.Push(new Layer("1", log, true));
                // The repeat push is ignored, so first stays at the bottom rather than moving to
                // the top, as the U1TT U0TF order shows.
                manager.Push(first);

                manager.Update(new GameTime());
                Assert.Equal("U1TT U0TF", string.Join(" ", log));
                manager.Pop();
                manager.Pop();
                // With both overlays gone the stack is empty, and a further Pop throws.
                Assert.Throws<InvalidOperationException>(() => manager.Pop());
            });
        }

        // Stack 0, 1, 2 from the bottom; -1 pops an overlay that was never pushed.
        [Theory]
        [InlineData(2, "U1TT U0TF")]
        [InlineData(1, "U0TT")]
        [InlineData(0, "")]
        [InlineData(-1, "")]
        public void PopOverlayRemovesItAndEverythingAbove(int target, string remaining)
        {
            GameHost.Run(game =>
            {
                List<string> log = new List<string>();
                OverlayManager manager = new OverlayManager(game);
                List<Layer> layers = new List<Layer>();
                for (int i = 0; i < 3; i++)
                {
                    layers.Add(new Layer(i.ToString(), log, true));
                    manager.Push(layers[i]);
                }

                // An overlay that was never pushed is expected to empty the whole stack, the same
                // result as target 0.
                manager.Pop(target < 0 ? new Layer("x", log, true) : layers[target]);
                // Update logs one entry per remaining overlay, top first, so the log lists what
                // survived the pop.
                manager.Update(new GameTime());
                Assert.Equal(remaining, string.Join(" ", log));
            });
        }
    }
}
