/*
 * Drives per-frame drawing through a screen-style interface. The first clear of a frame takes the
 * device through Global.EnterDraw, clears to black, sets the viewport, begins the shared
 * SpriteBatch and steps the global fade. switch_page then ends the batch and restores the
 * full-screen viewport, and inFrame pairs the two so each frame begins and ends once.
 * light_to_dark and dark_to_light steer the fade by setting Global.targetColor. get_rgb_color maps
 * a color index through a sixteen-color table.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElflandReloaded
{
    public class ega_object
    {
        public ega_object()
        {
            // from cover of the game.
            colors = new byte[(int)EgaCons.NUMBER_OF_COLORS] {
                0, 1, 2, 3, 4, 5, 6, 7, 16, 17, 18, 19, 20, 21, 22, 23
            };
            // get_rgb_color indexes this table directly, so only color bytes 0 to 15 are valid;
            // the sixteen-entry initializer above fixes NUMBER_OF_COLORS at 16.
            ega_default_colors = new Color[(int)EgaCons.NUMBER_OF_COLORS];
            ega_default_colors[0] = new Color(0, 0, 0);
            ega_default_colors[1] = new Color(0, 0, 170);
            ega_default_colors[2] = new Color(0, 170, 0);
            ega_default_colors[3] = new Color(0, 170, 170);
            ega_default_colors[4] = new Color(170, 0, 0);
            ega_default_colors[5] = new Color(170, 0, 170);
            ega_default_colors[6] = new Color(170, 85, 0);
            ega_default_colors[7] = new Color(170, 170, 170);
            ega_default_colors[8] = new Color(85, 85, 85);
            ega_default_colors[9] = new Color(85, 85, 255);
            ega_default_colors[10] = new Color(215, 215, 215);
            ega_default_colors[11] = new Color(77, 204, 85);
            ega_default_colors[12] = new Color(255, 85, 85);
            ega_default_colors[13] = new Color(255, 85, 255);
            ega_default_colors[14] = new Color(216, 195, 75);
            ega_default_colors[15] = new Color(196, 166, 131);
        }
        public const bool EGA_FORCE = true;
        public const bool NO_EGA_FORCE = false;
        public ushort ega_pointer;
        public ushort page_address;
        public ushort page_address_offset;
        public ushort x_window_position;
        public ushort y_window_position;
        public ushort page_size;
        public byte old_mode;
        public byte old_page;
        public byte bytes_per_line;
        public byte offset_bytes;
        public byte page;
        public byte write_mode;
        public byte x_offset;
        public byte y_offset;
        public byte[] colors;
        public Microsoft.Xna.Framework.Color[] ega_default_colors;
        /* default ega palette */

        public void set_up_renderer()
        {
        }
        public void set_up_renderer_mini()
        {
        }
        /// <summary>
        /// Always reports success and ignores the force flag.
        /// </summary>
        public bool init(bool ega_force_value)
        {
            return true;
        }
        public void restore()
        {
        }
        /// <summary>
        /// Starts a frame only once: the first call after switch_page clears the screen, begins the
        /// sprite batch and moves the fade one step. Later calls in the same frame do nothing.
        /// A frame is drawn while the game thread holds the device, so a frame that goes on after a
        /// talk window has let go of it waits for it again.
        /// </summary>
        public void clear(byte color)
        {
            if (!inFrame)
            {
                // Returns at once if the device is already held for this frame.
                Global.EnterDraw();
                ElflandReloaded.Instance.GraphicsDevice.Clear(Color.Black);
                Global.options.update_viewport();

                // Color changes are applied when clear is called, so that
                // content can be drawn that doesn't fade out.
                ElflandReloaded.Instance.SpriteBatch.Begin(SpriteSortMode.Deferred,
                        BlendState.AlphaBlend);

                // Global.color is reloaded from savedColor here, so anything written to it during
                // a frame is dropped; only the stepped value stored back below carries on.
                Global.color = Global.savedColor;
                // Red alone picks the step direction, and green and blue move with it. Going from
                // White to the 150 grey set by light_to_dark, red runs 255, 230, 205, 180, 155,
                // then falls within 25 and snaps to 150, five frames in all.
                if (Global.targetColor != Global.color)
                {
                    if (Global.color.R < Global.targetColor.R)
                    {
                        // Snapping when within one step keeps red from overshooting the target.
                        if (Global.targetColor.R - Global.color.R <= 25)
                        {
                            Global.color = Global.targetColor;
                        }
                        else
                        {
                            Global.color.R += 25;
                            Global.color.G += 25;
                            Global.color.B += 25;
                        }
                    }
                    else
                    {
                        if (Global.color.R - Global.targetColor.R <= 25)
                        {
                            Global.color = Global.targetColor;
                        }
                        else
                        {
                            Global.color.R -= 25;
                            Global.color.G -= 25;
                            Global.color.B -= 25;
                        }
                    }
                }
                // Stored so the next frame's clear continues the fade from here.
                Global.savedColor = Global.color;
                // Later clear calls in this frame now skip everything above.
                inFrame = true;
            }
        }
        public void copy_page()
        {
        }
        public void set_offset_bytes(byte ega_offset_bytes, ushort ega_lines)
        {
        }
        public void set_write_mode(byte new_write_mode)
        {
        }
        public void increment_ega_offset(ushort size)
        {
        }
        public void set_overscan_color(byte color)
        {
        }

        public void set_palette(byte index, byte color)
        {
        }

        /// <summary>
        /// Set by the first clear of a frame and reset by switch_page; switch_page ends the sprite
        /// batch only while this is true, so a switch_page with no clear does nothing.
        /// </summary>
        public bool inFrame;

        /// <summary>
        /// The visible dimming comes from Global.targetColor: grey 150 darkens the screen over the
        /// following frames, and light_color then scales colors by 150 / 255, about 0.59.
        /// </summary>
        public void light_to_dark()
        {
            set_palette(1, 0);
            set_palette(2, 0);
            set_palette(3, 1);
            set_palette(4, 0);
            set_palette(5, 0);
            set_palette(6, 0);
            set_palette(7, 8);
            set_palette(8, 0);
            set_palette(9, 1);
            set_palette(10, 2);
            set_palette(11, 3);
            set_palette(12, 4);
            set_palette(13, 5);
            set_palette(14, 6);
            set_palette(15, 7);

            Global.targetColor = new Color(150, 150, 150);
        }

        /// <summary>
        /// Targets White, which brings the fade back to full brightness and makes light_color's
        /// factor 1.
        /// </summary>
        public void dark_to_light()
        {
            set_palette(15, 15);
            set_palette(14, 14);
            set_palette(13, 13);
            set_palette(12, 12);
            set_palette(11, 11);
            set_palette(10, 10);
            set_palette(9, 9);
            set_palette(8, 8);
            set_palette(7, 7);
            set_palette(6, 6);
            set_palette(5, 5);
            set_palette(4, 4);
            set_palette(3, 3);
            set_palette(2, 2);
            set_palette(1, 1);

            Global.targetColor = Color.White;
        }

        public void fade_from_dark_out()
        {
            set_palette(3, 0);
            set_palette(7, 0);
            set_palette(9, 0);
            set_palette(10, 0);
            set_palette(11, 0);
            set_palette(12, 0);
            set_palette(13, 0);
            set_palette(14, 0);
            set_palette(15, 0);
        }

        /// <summary>
        /// Neither fade_out nor fade_in_to_dark changes Global.targetColor; fade_in reaches it only
        /// through dark_to_light, which sets White.
        /// </summary>
        public void fade_out()
        {
            set_palette(1, 0);
            set_palette(2, 0);
            set_palette(3, 1);
            set_palette(4, 0);
            set_palette(5, 0);
            set_palette(6, 0);
            set_palette(7, 8);
            set_palette(8, 0);
            set_palette(9, 1);
            set_palette(10, 2);
            set_palette(11, 3);
            set_palette(12, 4);
            set_palette(13, 5);
            set_palette(14, 6);
            set_palette(15, 7);

            fade_from_dark_out();
        }

        public void fade_in_to_dark()
        {
            set_palette(15, 7);
            set_palette(14, 6);
            set_palette(13, 5);
            set_palette(12, 4);
            set_palette(11, 3);
            set_palette(10, 2);
            set_palette(9, 1);
            set_palette(7, 8);
            set_palette(3, 1);
        }

        public void fade_in()
        {
            // assumes you are faded in to dark!
            fade_in_to_dark();
            dark_to_light();
        }

        /// <summary>
        /// Ends the frame opened by clear; the device stays held, since releasing it is left to
        /// ExitDraw.
        /// </summary>
        public void switch_page()
        {
            if (inFrame)
            {
                ElflandReloaded.Instance.SpriteBatch.End();

                // Viewport is a struct, so these edits change a copy, which must be assigned back
                // below to take effect.
                Viewport viewport = ElflandReloaded.Instance.GraphicsDevice.Viewport;
                viewport.X = 0;
                viewport.Y = 0;
                viewport.Width = Global.ScreenWidth;
                viewport.Height = Global.ScreenHeight;
                ElflandReloaded.Instance.GraphicsDevice.Viewport = viewport;

                inFrame = false;
            }
        }
        public void fix_page()
        {
        }
        public void set_window(ushort x, ushort y)
        {
            x_window_position = x;
            y_window_position = y;
        }
        public void retrace_wait()
        {
        }
        public void set_pixel(ushort x, ushort y, byte color)
        {
        }
        public byte get_pixel(ushort x, ushort y)
        {
            return 0;
        }

        /// <summary>
        /// Returns the table entry for the index, so 6 gives (170, 85, 0); only indices 0 to 15
        /// exist.
        /// </summary>
        public Color get_rgb_color(byte color)
        {
            return ega_default_colors[color];
        }
    }
}
