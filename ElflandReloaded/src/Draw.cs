/*
 * Draws the game view and its heads-up display. draw_screen finds a 320x180 view window around the
 * first map list entry, draws the map from it, then adds the hearts, score and selected weapon
 * through draw_info, and a game-over message when that popup is set. inventory draws one held
 * item, moves its animation on a frame, and advances a shared x cursor, so items that are not held
 * leave no gap. All text goes through draw_outline_text, which splits on '@' and draws known
 * button names as textures; measure_string follows the same rules so centred text lines up.
 * init_draw must run first so the info shapes have textures and pixels.
 */
namespace ElflandReloaded {
	using System;
	using System.Globalization;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class Draw {
		public const string INFO_FILE = "INFO1.EGA";
		enum Life {
			MAX_DRAW_LIFE = 5
		};
		enum Start {
			WEAPON_START_X = 84,
			WEAPON_START_Y = 64,
			OTHER_START_X = 72,
			OTHER_START_Y = 96,
			SCORE_START_X = 140,
			SCORE_START_Y = 128
		};
		/// <summary>
		/// Places the view so the first list entry sits 152 px right of and 78 px below its
		/// top-left corner, then clamps to the map, which is x_size*16 by y_size*16 pixels. For
		/// example, an entry at x=100 gives -52, clamped to 0; on a 40-tile-wide map (640 px) an
		/// entry at x=600 gives 448, clamped to 640-320=320. The upper clamp runs last, so it wins
		/// whenever both apply.
		/// </summary>
		public static void figure_draw_boundaries(ref short x, ref short y) {
			x = (short) (Global.map.list.list[0].x - 152);
			y = (short) (Global.map.list.list[0].y - 78);
			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;
			if (x > (Global.map.x_size << 4) - 320)
				x = (short) ((Global.map.x_size << 4) - 320);
			if (y > (Global.map.y_size << 4) - 180)
				y = (short) ((Global.map.y_size << 4) - 180);
    	}
        /// <summary>
        /// The cap applies only when max is zero or more, so callers pass -1 to print any value.
        /// Text uses EGA colour 10 and starts 8 px left of x.
        /// </summary>
        public static void print_number(short x, short y, long max, long number) {
            if ((max >= 0) && (number > max))
                number = max;
            var s = number.ToString(CultureInfo.InvariantCulture);
            Draw.draw_outline_text_in_main(s, x - 8, y, Global.ega.get_rgb_color(10)); 
        }
        /// <summary>
        /// Same capping as print_number, but the text is centred on x-8 instead of starting there.
        /// </summary>
        public static void print_center_number(short x, short y, long max, long number) {
            if ((max >= 0) && (number > max))
                number = max;
            var s = number.ToString(CultureInfo.InvariantCulture);
            Draw.draw_centered_outline_text_in_main(s, x - 8, y, Global.ega.get_rgb_color(10)); 
        }
        /// <summary>
        /// Returns false and draws nothing when the first list entry does not hold item. Otherwise
        /// it draws the item's current animation frame, offset left and up by four times its shape
        /// size less one. It then advances draw_x by 32 when a count is printed, or by 16 when it
        /// is not.
        /// </summary>
        public static bool inventory(ref short draw_x, short draw_y, short x_offset, short y_offset, short item, bool print_num, ega_shape_object shape) {
            var node = Global.map.list.list[0].search(item);
            if(node != null) {
                var x = (short) (Shapes.creature_shape.shape[Data.creature[item].shape_number].x_size - 1);
    		    var y = (short) (Shapes.creature_shape.shape[Data.creature[item].shape_number].y_size - 1); 
			    // Moves on one animation frame per call, wrapping at the node's TOTALSHP value, so frames
			    // change each time the HUD is drawn.
			    node.animation++;
			    if (node.animation >= node.stats[(int)Stat.TOTALSHP].value)
			    	node.animation = 0;
			    if (shape != null) {
				    // Snaps the background origin down to a multiple of 8 relative to the offset.
				    // For example, draw_x=100, x=1, x_offset=5 gives 100-4-5=91, which becomes 88,
				    // then 93.
				    var temp_x = (short) (((draw_x - (x << 2) - x_offset) >> 3) << 3) + x_offset;
				    var temp_y = (short) (((draw_y - (y << 2) - y_offset) >> 3) << 3) + y_offset;
                    shape.put_mem_normal_repeat((ushort)temp_x, (ushort)temp_y, (ushort)(x+2), (ushort)(y+2));
                }
			    // The frame drawn is the creature's base shape number plus the node's animation
			    // index.
			    Shapes.creature_shape.shape[Data.creature[item].shape_number + node.animation].put_mem_overlay((ushort) (draw_x - (x << 2)), (ushort) (draw_y - (y << 2)));
			    if (print_num) {
				    // The count shown is the item's LIFE stat, with no cap.
				    print_number((short) (draw_x + 12), draw_y, long.MaxValue, node.stats[(int)Stat.LIFE].value);
				    draw_x += 32;
                }
			    else
				    draw_x += 16;
			    return true;
            }
		    return false;
        }
		/// <summary>
		/// Lays out three rows from fixed start points: four weapons with counts, then gems with a
		/// count and six other items without, then the centred score. Each present item adds 8 px
		/// of spacing on top of what inventory adds.
		/// </summary>
		public static void draw_inventory(short x, short y, ega_shape_object shape) {
			short draw_x = (short) (x + (short)Start.WEAPON_START_X), draw_y	= (short)(y + (short)Start.WEAPON_START_Y + 4);
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.FLASHOBJ, true, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.MEGAOBJ, true, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.SEEKOBJ, true, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.BOMBOBJ, true, shape))
				draw_x += 8;	
			draw_x = (short) (x + (short)Start.OTHER_START_X); 
			draw_y	= (short) (y + (short)Start.OTHER_START_Y + 4);
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.GEMOBJ, true, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.WHITEKEY, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.PURPKEY, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.ROPE, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.BOARD, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.BALLOON, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.CHEESE, false, shape))
				draw_x += 8;	
			if (inventory(ref draw_x, draw_y, x, y, (short)Creature.CRYSTAL, false, shape))
				draw_x += 8;	
			draw_x = (short) (x + (short)Start.SCORE_START_X);
			draw_y = (short) (y + (short)Start.SCORE_START_Y);
			// The score spans two fields; maximum counts whole units of 20000, and the long cast keeps
			// the product in long.
			var score = Global.map.list.list[0].stats[(int)Stat.SCORE].value + Global.map.list.list[0].stats[(int)Stat.SCORE].maximum * (long)Cons.WRAP_AROUND_SCORE;
			// A max of -1 turns off capping, so the full combined score is printed.
			print_center_number((short) (draw_x + 19), draw_y, -1, score);
		}
		/// <summary>
		/// Draws the cheat or life label, the score label and score, up to MAX_DRAW_LIFE hearts,
		/// and the selected weapon. It may also change the WEAPON stat when the current weapon is
		/// no longer held.
		/// </summary>
		public static void draw_info(short x, short y) {
			var temp = Global.map.list.list[0].stats[(int)Stat.LIFE].value;
			var life = Global.map.list.list[0].stats[(int)Stat.LIFE].maximum;
			short draw_x = (short) (x - 6);
		    if (Global.cheat_mode)
                Global.info.shape[(int)DrawCons.CHEAT_SHAPE].put_text((ushort) (draw_x - 8), (ushort) (y + 2), (byte)DrawCons.INFO_CHEAT_COLOR); //CHEAT
            else
                Global.info.shape[(int)DrawCons.LIFE_SHAPE].put_text((ushort) (draw_x - 8), (ushort) (y + 2), (byte)DrawCons.INFO_LIFE_COLOR);
            // Converts EGA coordinates to screen space the same way the text helpers do: subtract
            // the EGA offsets and the 8/16 margins, multiply by 4, then scale by safe_scale.
            ElflandReloaded.Instance.SpriteBatch.Draw(Texture.GetCreature(Texture.CreatureImage.Score), new Vector2((draw_x + 280 - Global.ega.x_offset - 8) * 4, (y + 2 - Global.ega.y_offset - 16) * 4) * Global.options.safe_scale, null, Global.light_color(Global.ega.get_rgb_color((byte)DrawCons.INFO_SCORE_COLOR)), 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
			var score = Global.map.list.list[0].stats[(int)Stat.SCORE].value + Global.map.list.list[0].stats[(int)Stat.SCORE].maximum * (long)Cons.WRAP_AROUND_SCORE;
		    Draw.print_center_number((short) (draw_x + 302), (short) (y + 2 + 8), -1, score);	
			var draw_y = (short) (2 + y + 8);
			short i = 0;
			// Each heart covers 2*player_level points. A full heart is shown if more than one
			// level is left, else a half heart, else an empty one; HALF_FULL_LIFE and HALF_NO_LIFE
			// mark the last heart of the maximum.
			do {
				// The do-while always draws at least one heart, and never more than MAX_DRAW_LIFE
				// (5), however large the maximum is.
				i++;
				draw_x = (short) (draw_x + 8);
				if (temp <= 0) {
					if (life <= Global.player_level)
						Global.info.shape[(int)DrawCons.HALF_NO_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
					else
						Global.info.shape[(int)DrawCons.NO_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
				}
				else {
					if (temp > Global.player_level)
						Global.info.shape[(int)DrawCons.FULL_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
					else {
						if (temp <= Global.player_level) {  
							if (life <= Global.player_level)
								Global.info.shape[(int)DrawCons.HALF_FULL_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
							else
								Global.info.shape[(int)DrawCons.HALF_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
						}
						else
							Global.info.shape[(int)DrawCons.FULL_LIFE].put_mem_overlay((ushort) draw_x, (ushort) draw_y);
					}
				}
				// Worked case with player_level 2, value 5 and maximum 10. Heart 1: 5>2 gives
				// full; the values become 1 and 6. Heart 2: 1<=2 with 6>2 gives HALF_LIFE; the
				// values become -3 and 2. Heart 3: -3<=0 with 2<=2 gives HALF_NO_LIFE; the maximum
				// becomes -2 and the loop ends.
				temp = (short) (temp - 2 * Global.player_level); 
				life = (short) (life - 2 * Global.player_level); 
			} while ((life > 0) && (i < (short)Life.MAX_DRAW_LIFE));
			draw_x = (short) (x + 40 + 6);
			draw_y = (short) (y + 2 + 4);
			short weapon = Global.map.list.list[0].stats[(int)Stat.WEAPON].value;
			// A null search result means that weapon's object is not held, and the weapon is then
			// skipped in the cycle below.
			var flash_node = Global.map.list.list[0].search((short)Creature.FLASHOBJ);
            var seek_node = Global.map.list.list[0].search((short)Creature.SEEKOBJ);
            var bomb_node = Global.map.list.list[0].search((short)Creature.BOMBOBJ);
            var mega_node = Global.map.list.list[0].search((short)Creature.MEGAOBJ);
			var find = false;
			i = 0;
			var temp_weapon = weapon;
			// Decremented so that the first pass of the loop tests the current weapon itself
			// before it moves on to the next ones.
			temp_weapon--;
			do {
				i++;
				temp_weapon++;
				// Wraps around, so the search covers every weapon index once, starting at the
				// current one. It stops after NUMBER_WEAPONS tries if none is held.
				if (temp_weapon >= (short)Cons.NUMBER_WEAPONS)
					temp_weapon = 0;
				switch (temp_weapon) { 
				    case (short)Cons.FLASH_WEAPON:
					    if (flash_node != null)
						    find = true;
					    break;
				    case (short)Cons.SEEK_WEAPON:
					    if (seek_node != null)
						    find = true;
					    break;
				    case (short)Cons.BOMB_WEAPON:
					    if (bomb_node != null)
						    find = true;
					    break;
				    case (short)Cons.MEGA_WEAPON:
					    if (mega_node != null)
						    find = true;
					    break;
				} /* end of switch */
			} while (!find && (i != (short)Cons.NUMBER_WEAPONS));
			weapon = temp_weapon;
			if (!find)
				weapon = -1;	/*to not draw weapon called inventory*/
			else
				Global.map.list.list[0].stats[(int)Stat.WEAPON].value = weapon; /*in case compass gives weapon that has run out*/
			// Only the chosen weapon is drawn, with its count and no background, since shape is
			// null. A weapon value of -1 matches no case and draws nothing.
			switch (weapon) {
			    case (short)Cons.FLASH_WEAPON:
				    inventory(ref draw_x, draw_y, x, y, (short)Creature.FLASHOBJ, true, null);
				    break;
			    case (short)Cons.SEEK_WEAPON:
				    inventory(ref draw_x, draw_y, x, y, (short)Creature.SEEKOBJ, true, null);
				    break;
			    case (short)Cons.BOMB_WEAPON:
				    inventory(ref draw_x, draw_y, x, y, (short)Creature.BOMBOBJ, true, null);
				    break;
			    case (short)Cons.MEGA_WEAPON:
				    inventory(ref draw_x, draw_y, x, y, (short)Creature.MEGAOBJ, true, null);
				    break;
			}
		}
		public static void draw_screen() {
			short x = 0, y = 0;
			short ega_x_offset;
			short ega_y_offset;
			Draw.figure_draw_boundaries(ref x, ref	y);	/* don't pass Global.map.list.list[0].x,y because that will cause problems when checking for pixel on,etc. */
			// Splits the view's pixel origin into a tile index (>>4) and a remainder within the
			// tile (&15). For example, x=100 gives tile 6 and offset 4.
			ega_x_offset = (short) (x & 15);
			ega_y_offset = (short) (y & 15);
			Global.map.draw((short) (x >> 4), (short) (y >> 4), (byte) ega_x_offset, (byte) ega_y_offset,true);
			if (!Global.title_page)
				Draw.draw_info((short) (ega_x_offset + 16), (short) (ega_y_offset + 16));
			if (Global.game_over_popup) {
				ega_x_offset = (short) (12 + ega_x_offset);
				Global.talk_window.center_string("Game Over", 2, ega_x_offset, (short) (ega_x_offset + 320), (short) (ega_y_offset + 61 + 36));
				// The '@'-wrapped words are button names that draw_outline_text draws as button
				// images.
				Global.talk_window.center_string("Press @ButtonB@, @Back@ or @Start@ to Continue", 0, ega_x_offset, (short) (ega_x_offset + 320), (short) (ega_y_offset + 61 + 52));
			}
			// Records the view origin computed above in the globals.
			Global.screen_x = x;
			Global.screen_y = y;
       }	
		public static void init_draw() {
			// Each shape gets shadow applied before create_alpha_meshes is called. After that,
			// shape i takes the creature texture and pixels at Number0 + i.
			Global.info.init(Draw.INFO_FILE, (short)DrawCons.INFO_SHAPE_NUMBER);
			short i;
			for (i = 0; i < Global.info.number_shapes; i++) {
				Global.info.shape[i].shadow();
			}
            Global.info.create_alpha_meshes();
			    
			for (i = 0; i < Global.info.number_shapes; i++) {
				var n = (int)Texture.CreatureImage.Number0 + i;
				Global.info.shape[i].texture = Texture.GetCreature(n);
				Global.info.shape[i].pixels = Texture.GetCreaturePixels(n);
			}
		}
		public static void draw_outline_text(string text, Vector2 xy, Color color) {
		    Vector2 offset = Vector2.Zero;
		    var texts = text.Split(new[] { '@' });
		    bool lastFragmentWasButton = false;
		    for (int i = 0; i < texts.Length; i++)
		    {
		        Texture2D button = GetButtonTexture(texts[i]);
                if (i == 0 || i == texts.Length - 1 || button == null)
                {
                    // Puts back the '@' that Split removed when a text fragment follows another
                    // text fragment. This way "a@b" draws as "a@b", while text after a button gets
                    // no '@'.
                    if (!lastFragmentWasButton && i > 0)
                    {
                        texts[i] = "@" + texts[i];
                    }
                    // Four black copies, each shifted one pixel left, right, up or down, form the
                    // outline. The coloured copy drawn last sits on top of them.
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, texts[i], (xy + offset + new Vector2(1, 0)) * Global.options.safe_scale, Color.Black, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, texts[i], (xy + offset + new Vector2(-1, 0)) * Global.options.safe_scale, Color.Black, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, texts[i], (xy + offset + new Vector2(0, 1)) * Global.options.safe_scale, Color.Black, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, texts[i], (xy + offset + new Vector2(0, -1)) * Global.options.safe_scale, Color.Black, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    ElflandReloaded.Instance.SpriteBatch.DrawString(ElflandReloaded.Instance.SpriteFont, texts[i], (xy + offset) * Global.options.safe_scale, Global.light_color(color), 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    offset += new Vector2(ElflandReloaded.Instance.SpriteFont.MeasureString(texts[i]).X, 0);

                    lastFragmentWasButton = false;
                }
                else
	            {
                    // Centres the button vertically against a 40 px line, using integer division.
                    // For example, a 48 px tall button is raised by 4.
                    ElflandReloaded.Instance.SpriteBatch.Draw(button, (xy + offset + new Vector2(0, -((button.Height - 40) / 2))) * Global.options.safe_scale, null, Global.color, 0f, Vector2.Zero, Global.options.safe_scale, SpriteEffects.None, 0f);
                    offset += new Vector2(button.Width, 0);

                    lastFragmentWasButton = true;
	            }
		    }
		}

		public static void draw_outline_text_in_text_window(String text, int x, int y, Color color)
		{
			// Uses the same EGA-to-screen conversion as the other helpers. The text window then
			// shifts 16 px left and 4 up, while the main-screen helpers shift 8 px right and 4 up.
			Vector2 xy = new Vector2((x-Global.ega.x_offset-8), (y-Global.ega.y_offset-16));
			xy *= 4;
			xy.X -= 16;
 			xy.Y -= 4;
			draw_outline_text(text, xy, color);	
		}
		
		public static void draw_centered_outline_text_in_text_window(string text, int centerX, int y, Color color)
		{
			Vector2 xy = new Vector2((centerX-Global.ega.x_offset-8), (y-Global.ega.y_offset-16));
			xy *= 4;
            // A trailing space is measured as '_' in its place when computing the half width used
            // for centring.
            if (text.EndsWith(" "))
		        xy.X -= Draw.measure_string(text.Substring(0, text.Length - 1) + "_").X/2;
            else
			    xy.X -= Draw.measure_string(text).X/2;
			xy.X -= 16;
 			xy.Y -= 4;
			draw_outline_text(text, xy, color);	
		}

        public static void draw_outline_text_in_main(String text, int x, int y, Color color)
        {
			Vector2 xy = new Vector2((x-Global.ega.x_offset-8), (y-Global.ega.y_offset-16));
			xy *= 4;
        	xy += new Vector2(8,-4);
			draw_outline_text(text, xy, color);
        }

        public static void draw_centered_outline_text_in_main(String text, int x, int y, Color color)
        {
			Vector2 xy = new Vector2((x-Global.ega.x_offset-8), (y-Global.ega.y_offset-16));
			xy *= 4;
			xy += new Vector2(8,-4);
			// Centres by subtracting half the width from measure_string, which includes any button
			// images.
			xy.X -= Draw.measure_string(text).X/2;
            draw_outline_text(text, xy, color);
        }

        /// <summary>
        /// Returns null for any string that is not exactly one of the listed names; the match is
        /// case-sensitive. Callers then draw that fragment as text.
        /// </summary>
        public static Texture2D GetButtonTexture(string buttonText)
        {
            Texture2D res = null;
            switch (buttonText)
            {
                case "Back":
                    res = Texture.GetButton(Texture.ButtonImage.Back);
                    break;
                case "ButtonA":
                    res = Texture.GetButton(Texture.ButtonImage.ButtonA);
                    break;
                case "ButtonB":
                    res = Texture.GetButton(Texture.ButtonImage.ButtonB);
                    break;
                case "ButtonX":
                    res = Texture.GetButton(Texture.ButtonImage.ButtonX);
                    break;
                case "ButtonY":
                    res = Texture.GetButton(Texture.ButtonImage.ButtonY);
                    break;
                case "DPad":
                    res = Texture.GetButton(Texture.ButtonImage.DPad);
                    break;
                case "LeftShoulder":
                    res = Texture.GetButton(Texture.ButtonImage.LeftShoulder);
                    break;
                case "LeftThumbstick":
                    res = Texture.GetButton(Texture.ButtonImage.LeftThumbstick);
                    break;
                case "LeftTrigger":
                    res = Texture.GetButton(Texture.ButtonImage.LeftTrigger);
                    break;
                case "RightShoulder":
                    res = Texture.GetButton(Texture.ButtonImage.RightShoulder);
                    break;
                case "RightThumbstick":
                    res = Texture.GetButton(Texture.ButtonImage.RightThumbstick);
                    break;
                case "RightTrigger":
                    res = Texture.GetButton(Texture.ButtonImage.RightTrigger);
                    break;
                case "Start":
                    res = Texture.GetButton(Texture.ButtonImage.Start);
                    break;
            }

            return res;
        }

        /// <summary>
        /// Applies the same fragment and '@' rules as draw_outline_text, so widths match what is
        /// drawn. Text fragments add their full MeasureString vector, height included, while
        /// buttons add only their width.
        /// </summary>
        public static Vector2 measure_string(String text) {
			Vector2 offset = Vector2.Zero;
			var texts = text.Split(new[] { '@' });
			bool lastFragmentWasButton = false;
			for (int i = 0; i < texts.Length; i++)
			{
				Texture2D button = GetButtonTexture(texts[i]);
				if (i == 0 || i == texts.Length - 1 || button == null)
				{
					if (!lastFragmentWasButton && i > 0)
					{
						texts[i] = "@" + texts[i];
					}
					offset += ElflandReloaded.Instance.SpriteFont.MeasureString(texts[i]);

					lastFragmentWasButton = false;
				}
				else
				{
					offset += new Vector2(button.Width, 0);

					lastFragmentWasButton = true;
				}
			}
			return offset;
        }
    }
}
