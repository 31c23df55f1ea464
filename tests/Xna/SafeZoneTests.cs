/*
 * Tests the title-safe area helper and the component that shades outside it, each inside a running
 * game host. The component test draws one frame and reads back the back buffer. The helper tests
 * set a temporary viewport, compare the rectangle returned for a percent, and then restore the
 * full viewport.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Tests.Host;
using Xna;
using Xunit;

namespace XnaTests
{
    // SafeZone caches by percent for the whole process, so each percent below is used by one
    // case only (0.8 and 0.9 also by SafeZoneComponent, on the same 1280x720 viewport).
    public class SafeZoneTests
    {
        [Fact]
        public void ComponentShadesTheBandsOutsideTheSafeAreas()
        {
            GameHost.Run(game =>
            {
                // With the default 1280x720 viewport, the 80% area starts at x 128, y 72, and the
                // 90% area starts at x 64, y 36 and ends at y 684.
                game.Components.Add(new SafeZoneComponent(game));
                Color[] pixels = new Color[1280 * 720];
                game.AfterDraw = time => game.GraphicsDevice.GetBackBufferData(pixels);

                game.Step();

                // Over black: inside 80% untouched, 80%-90% yellow at alpha 150, outside 90% red.
                AssertNear(new Color(0, 0, 0), pixels[360 * 1280 + 640]);
                // x 100 lies between 64 and 128, so it is in the yellow band; x 10 is below 64 and
                // y 700 is past 684, so both are red. Alpha 150 over black leaves each lit channel
                // near 150.
                AssertNear(new Color(150, 150, 0), pixels[360 * 1280 + 100]);
                AssertNear(new Color(150, 0, 0), pixels[360 * 1280 + 10]);
                AssertNear(new Color(150, 0, 0), pixels[700 * 1280 + 640]);
            });
        }

        /// <summary>
        /// Compares only R, G and B, within 2 each, to allow for rounding in blending; alpha is not
        /// checked.
        /// </summary>
        static void AssertNear(Color expected, Color actual)
        {
            Assert.True(System.Math.Abs(expected.R - actual.R) <= 2 && System.Math.Abs(expected.G - actual.G) <= 2
                && System.Math.Abs(expected.B - actual.B) <= 2, "expected " + expected + ", got " + actual);
        }

        // The viewport's own X and Y are ignored: the area is relative to the viewport origin.
        [Theory]
        [InlineData(0.8f, 0, 0, 1280, 720, 128, 72, 1024, 576)]
        [InlineData(0.9f, 0, 0, 1280, 720, 64, 36, 1152, 648)]
        [InlineData(0.5f, 100, 50, 640, 360, 160, 90, 320, 180)]
        [InlineData(0.75f, 0, 0, 1000, 600, 125, 75, 750, 450)]
        public void TitleSafeAreaIsTheCentredPercentOfTheViewport(float percent, int vx, int vy,
            int vw, int vh, int x, int y, int w, int h)
        {
            // Worked case: 0.5 of 640x360 is 320x180, centred at (640-320)/2 = 160 and (360-180)/2
            // = 90, with the viewport's 100, 50 origin not added.
            GameHost.Run(game =>
            {
                Viewport full = game.GraphicsDevice.Viewport;
                game.GraphicsDevice.Viewport = new Viewport(vx, vy, vw, vh);
                // The finally puts the full viewport back even when the assertion fails.
                try
                {
                    Assert.Equal(new Rectangle(x, y, w, h),
                        SafeZone.GetTitleSafeArea(game.GraphicsDevice, percent));
                }
                finally
                {
                    game.GraphicsDevice.Viewport = full;
                }
            });
        }

        [Fact]
        public void TitleSafeAreaFollowsViewportChanges()
        {
            GameHost.Run(game =>
            {
                Viewport full = game.GraphicsDevice.Viewport;
                // 0.25 of 1280x720 is 320x180 at 480, 270, taken before the viewport changes.
                Rectangle first = SafeZone.GetTitleSafeArea(game.GraphicsDevice, 0.25f);
                game.GraphicsDevice.Viewport = new Viewport(0, 0, 640, 360);
                try
                {
                    Assert.Equal(new Rectangle(480, 270, 320, 180), first);
                    // The same percent on 640x360 gives 160x90 at 240, 135, so the result for 0.25
                    // is not carried over from the larger viewport.
                    Assert.Equal(new Rectangle(240, 135, 160, 90), SafeZone.GetTitleSafeArea(game.GraphicsDevice, 0.25f));
                }
                finally
                {
                    game.GraphicsDevice.Viewport = full;
                }
            });
        }
    }
}
