using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Xna
{
    /// <summary>
    /// Display the title and action safezone for SD and HDTVs.
    /// 
    /// Place a renderstate line in the Draw method of the game you wish to use SafeZone with.
    /// spriteBatch.GraphicsDevice.RenderState.ScissorTestEnable = true;
    /// 
    /// For more information on Xbox can be viewd in HUD Panel adn Graphic Overscan
    /// http://msdn.microsoft.com/en-us/library/bb464883.aspx
    /// </summary>
    public static class SafeZone
    {
        /// <summary>
        /// Keyed by percent and viewport size, so a changed viewport gets its own rectangle.
        /// </summary>
        private readonly static Dictionary<(float, int, int), Rectangle> prevValues =
            new Dictionary<(float, int, int), Rectangle>();

        /// <summary>
        /// Obtains a safe zone of a percentage from the view port.
        /// </summary>
        public static Rectangle GetTitleSafeArea(GraphicsDevice device, float percent)
        {
            Rectangle safeArea;

            // Have we computed the percent for this viewport size before?
            var key = (percent, device.Viewport.Width, device.Viewport.Height);
            if (prevValues.TryGetValue(key, out safeArea))
            {
                return safeArea;
            }

            safeArea = new Rectangle(device.Viewport.X, device.Viewport.Y,
                device.Viewport.Width, device.Viewport.Height);

            // Margin on each side as a fraction; for 0.8 on a 1280x720 viewport this gives X=128,
            // Y=72, Width=1024, Height=576.
            float halfWidth = (1.0f - percent) / 2.0f;
            // The offset ignores the viewport's own X and Y, so the rectangle is relative to the
            // viewport origin.
            safeArea.X = (int)System.Math.Round(halfWidth * safeArea.Width);
            safeArea.Y = (int)System.Math.Round(halfWidth * safeArea.Height);
            safeArea.Width = (int)(percent * safeArea.Width);
            safeArea.Height = (int)(percent * safeArea.Height);

            // Cache the result
            prevValues.Add(key, safeArea);
            return safeArea;
        }
    }

    /// <summary>
    /// Response Overlay to display the title safe and action safe zones.
    /// </summary>
    public class SafeZoneComponent : DrawableGameComponent
    {
        SpriteBatch spriteBatch;
        Texture2D safeZoneTexture;
        Texture2D failZoneTexture;

        public SafeZoneComponent(Game game)
            : base(game)
        {
            // Highest draw order so the overlay paints after every other component.
            base.DrawOrder = int.MaxValue;
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(base.GraphicsDevice);

            // Textures are sized to the viewport at load time and are not rebuilt if it changes
            // later.
            int w = base.GraphicsDevice.Viewport.Width;
            int h = base.GraphicsDevice.Viewport.Height;
            safeZoneTexture = new Texture2D(base.GraphicsDevice, w, h, false,
                SurfaceFormat.Color);
            failZoneTexture = new Texture2D(base.GraphicsDevice, w, h, false,
                SurfaceFormat.Color);

            Color[] safe = new Color[w * h];
            Color[] fail = new Color[w * h];

            Rectangle actionArea = SafeZone.GetTitleSafeArea(base.GraphicsDevice, 0.8f);
            Rectangle titleArea = SafeZone.GetTitleSafeArea(base.GraphicsDevice, 0.9f);

            // Row-major indexing: pixel (x, y) lives at y * w + x, matching the layout SetData
            // expects.
            for (int x = 0; x < w; x++)
            {
                for (int y = 0; y < h; y++)
                {
                    int idx = y * w + x;
                    // Yellow marks the band between the 80% action area and the 90% title area;
                    // inside 80% is transparent.
                    safe[idx] = actionArea.Contains(x, y) ? new Color(255, 255, 255, 0) :
                        (titleArea.Contains(x, y) ? new Color(255, 255, 0, 150) :
                        new Color(255, 255, 255, 0));
                    // Red marks everything outside the 90% title area.
                    fail[idx] = titleArea.Contains(x, y) ? new Color(255, 255, 255, 0) :
                        new Color(255, 0, 0, 150);
                }
            }
            safeZoneTexture.SetData<Color>(safe);
            failZoneTexture.SetData<Color>(fail);
            base.LoadContent();
        }

        public override void Draw(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            spriteBatch.Draw(safeZoneTexture, Vector2.Zero, Color.White);
            spriteBatch.Draw(failZoneTexture, Vector2.Zero, Color.White);
            spriteBatch.End();
            base.Draw(gameTime);
        }
    }
}
