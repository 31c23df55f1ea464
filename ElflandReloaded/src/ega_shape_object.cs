using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ElflandReloaded
{
    /// <summary>
    /// One shape: its size in 8-pixel cells, its texture (drawn at 4 screen pixels per EGA pixel)
    /// and, for creatures, the texture's pixels for collision tests. The put methods draw inside
    /// the sprite batch that ega_object.clear begins.
    /// </summary>
    public class ega_shape_object
    {
        public byte x_size;
        public byte y_size;
        public Texture2D texture;
        public Color[] pixels;

        /// <summary>
        /// One flag per EGA pixel, true where the texture is not transparent. Built from pixels
        /// on the first collision test.
        /// </summary>
        private bool[] mask;

        /// <summary>
        /// The EGA card needed a shadow mask per shape; the collision mask is built from the
        /// pixels instead, when first needed.
        /// </summary>
        public void shadow()
        {
        }

        /// <summary>
        /// The screen position of an EGA point, as Draw.draw_info places the score icon.
        /// Coordinates are taken as signed, so a shape can start left of or above the screen.
        /// </summary>
        private void put(ushort x, ushort y, Color color)
        {
            if (texture != null)
            {
                Vector2 position = new Vector2(((short)x - Global.ega.x_offset - 8) * 4, ((short)y - Global.ega.y_offset - 16) * 4) * Global.options.safe_scale;
                ElflandReloaded.Instance.SpriteBatch.Draw(texture, position, null, color, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
            }
        }

        public void put_mem_normal(ushort x, ushort y)
        {
            put(x, y, Global.color);
        }

        public void put_mem_overlay(ushort x, ushort y)
        {
            put(x, y, Global.color);
        }

        /// <summary>
        /// Tiles the shape x_count times across and y_count times down.
        /// </summary>
        public void put_mem_normal_repeat(ushort x, ushort y, ushort x_count, ushort y_count)
        {
            for (int j = 0; j < y_count; j++)
            {
                for (int i = 0; i < x_count; i++)
                {
                    put((ushort)(x + i * (x_size << 3)), (ushort)(y + j * (y_size << 3)), Global.color);
                }
            }
        }

        /// <summary>
        /// Draws the shape in one EGA palette colour, dimmed with the light.
        /// </summary>
        public void put_text(ushort x, ushort y, byte color)
        {
            put(x, y, Global.light_color(Global.ega.get_rgb_color(color)));
        }

        /// <summary>
        /// On the EGA card these blitted the two shapes' masks into a work area that the collision
        /// test then read; get_image_collision reads the pixels directly, so they draw nothing.
        /// </summary>
        public void put_white(ushort x, ushort y)
        {
        }

        public void put_shadow(ushort x, ushort y)
        {
        }

        public void put_shadow_or(ushort x, ushort y)
        {
        }

        /// <summary>
        /// True when a non-transparent pixel of this shape, placed at the origin, meets one of the
        /// other shape placed at (delta_x, delta_y). A shape without pixels counts as its whole
        /// box.
        /// </summary>
        public bool get_image_collision(ega_shape_object other, short delta_x, short delta_y)
        {
            int width = x_size << 3;
            int height = y_size << 3;
            int other_width = other.x_size << 3;
            int other_height = other.y_size << 3;
            bool[] own = get_mask();
            bool[] others = other.get_mask();
            for (int y = System.Math.Max(0, (int)delta_y); y < System.Math.Min(height, delta_y + other_height); y++)
            {
                for (int x = System.Math.Max(0, (int)delta_x); x < System.Math.Min(width, delta_x + other_width); x++)
                {
                    if ((own == null || own[y * width + x]) && (others == null || others[(y - delta_y) * other_width + (x - delta_x)]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool[] get_mask()
        {
            if (mask == null && pixels != null && texture != null)
            {
                int width = x_size << 3;
                int height = y_size << 3;
                int scale_x = System.Math.Max(1, texture.Width / width);
                int scale_y = System.Math.Max(1, texture.Height / height);
                bool[] new_mask = new bool[width * height];
                for (int y = 0; y < texture.Height && y / scale_y < height; y++)
                {
                    for (int x = 0; x < texture.Width && x / scale_x < width; x++)
                    {
                        if (pixels[y * texture.Width + x].A != 0)
                        {
                            new_mask[(y / scale_y) * width + x / scale_x] = true;
                        }
                    }
                }
                mask = new_mask;
            }
            return mask;
        }
    }
}
