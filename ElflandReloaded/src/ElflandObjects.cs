/*
 * Keeps the game's settings, moves the player between maps, manages save slots, turns gamepad
 * state into button and direction values, and draws and reads text with a bitmap font.
 * options_object reads and writes the settings file and turns safe_scale into a centred viewport.
 * map_change_object keeps the table of maps and save slots: init() queues a request, change()
 * carries it out through Global.map, and the new-game, restore and save paths rebuild the .TMP and
 * numbered-slot map files around it. joystick_object caches one snapshot of the shared input per
 * input timestamp, and the other code reads that snapshot through its accessors. These classes
 * share state through Global, including the error flag that the file paths set, test and reset.
 */
using System;
using System.Globalization;

namespace ElflandReloaded
{
	/// <summary>
	/// Holds the settings and writes them as a bool, three Int64 values, a bool and three doubles.
	/// load() reads the same eight fields in the same order, so the two methods must change
	/// together.
	/// </summary>
	public class options_object
	{
		public const string OPTIONS_FILE_NAME = "ELFLAND1.CFG";
		public bool joystick_on;
		public Int64 joystick_left;
		public Int64 joystick_right;
		public Int64 joystick_up;
		public Int64 joystick_down;
		public bool rumble_on;
		public float sound_volume;
		public float music_volume;
		public Microsoft.Xna.Framework.Vector2 safe_offset;
		/// <summary>
		/// Fraction of the 1280x720 screen that the viewport covers; safe_offset must be recomputed
		/// whenever it changes.
		/// </summary>
		public float safe_scale;

		/// <summary>
		/// Sets the defaults that load() falls back on when the file is missing or unreadable, and
		/// refreshes the offset so it matches safe_scale.
		/// </summary>
		public bool init()
		{
			rumble_on = true;
			sound_volume = 1.0f;
			music_volume = 0.8f;
			safe_scale = 1.0f;
			update_safe_offset();
			return true;
		}

		public void update_safe_offset()
		{
			// Centres the scaled screen by splitting the unused width and height equally between
			// the two sides. At a scale of 0.8 this gives (1 - 0.8) / 2 * 1280 = 128 and 0.1 * 720
			// = 72. Round absorbs float drift, such as 127.99999, before update_viewport truncates
			// the value to int.
			safe_offset = new Microsoft.Xna.Framework.Vector2((float)System.Math.Round((1 - safe_scale) / 2 * 1280f), (float)System.Math.Round((1 - safe_scale) / 2 * 720f));
		}

		/// <summary>
		/// Viewport is a struct, so the code changes a copy and then assigns it back; writing to
		/// the fields of GraphicsDevice.Viewport directly would have no effect. At a scale of 0.8
		/// the result is X=128, Y=72, 1024x576.
		/// </summary>
		public void update_viewport()
		{
			Microsoft.Xna.Framework.Graphics.Viewport viewport = ElflandReloaded.Instance.GraphicsDevice.Viewport;
			viewport.X = (int)safe_offset.X;
			viewport.Y = (int)safe_offset.Y;
			viewport.Width = (int)(1280f * safe_scale);
			viewport.Height = (int)(720f * safe_scale);
			ElflandReloaded.Instance.GraphicsDevice.Viewport = viewport;
		}

		public bool exists(string file_name)
		{
			return new file_object().exists(file_name);
		}

		public void load(string file_name)
		{
			file_object file_temp = new file_object();
			if (file_temp.init_read(file_name))
			{
				// Captures the volume before reading, so that music is only restarted or stopped
				// when the loaded value really differs.
				float music_volume_old = music_volume;
				try
				{
					// The fields are read in the order save() writes them; if any read throws, the
					// catch records the error and resets everything to the defaults.
					file_temp.reader.ReadBoolean();
					joystick_left = file_temp.reader.ReadInt64();
					joystick_up = file_temp.reader.ReadInt64();
					joystick_down = file_temp.reader.ReadInt64();
					rumble_on = file_temp.reader.ReadBoolean();
					sound_volume = (float)file_temp.reader.ReadDouble();
					music_volume = (float)file_temp.reader.ReadDouble();
					safe_scale = (float)file_temp.reader.ReadDouble();
				}
				catch
				{
					Global.error.init("Unable to load options.");
					init();
				}

				// Only the zoom settings from 80% to 100% are supported; anything else is reset to
				// 80%. The margin takes in the drift of the 5% steps.
				if (safe_scale < 0.79f || safe_scale > 1.01f)
				{
					safe_scale = 0.8f;
				}

				// Runs after the clamp, so the offset always matches the scale that is finally
				// kept.
				update_safe_offset();

				if (music_volume != music_volume_old)
				{
					// A volume of zero stops the music. A positive volume reinitialises it and
					// plays the light or dark track that matches the current Global.light_on.
					if (music_volume > 0)
					{
						Global.sound_list.init_music();
						if (Global.light_on)
						{
							Global.sound_list.play_music((short)Music.LIGHTMUS);
						}
						else
						{
							Global.sound_list.play_music((short)Music.DARKMUS);
						}
					}
					else
					{
						Global.sound_list.stop_music();
					}
				}

				file_temp.close();
				// An error raised by the read or by close() discards anything partly loaded and
				// returns to the defaults.
				if (Global.error.error())
				{
					init();
				}
			}
			else
			{
				init();
			}
			// Resets the shared error flag so a failed load does not make later file operations
			// look as if they failed.
			Global.error.restore();
			// When the gamepad fails to initialise, joystick_on is cleared so the rest of the game
			// treats it as absent; otherwise the saved calibration is applied.
			if (joystick_on)
			{
				if (!Global.joystick.init())
				{
					joystick_on = false;
				}
				else
				{
					Global.joystick.calibrate(joystick_left, joystick_right, joystick_up, joystick_down);
				}
			}
		}

		/// <summary>
		/// Returns false when the file cannot be opened, and otherwise returns whether the shared
		/// error flag is still clear after writing and closing. This method does not reset that
		/// flag itself.
		/// </summary>
		public bool save(string file_name)
		{
			file_object file_temp = new file_object();
			bool return_value;
			if (file_temp.init_write(file_name))
			{
				try
				{
					file_temp.writer.Write(joystick_on);
					file_temp.writer.Write(joystick_left);
					file_temp.writer.Write(joystick_up);
					file_temp.writer.Write(joystick_down);
					file_temp.writer.Write(rumble_on);
					file_temp.writer.Write((double)sound_volume);
					file_temp.writer.Write((double)music_volume);
					file_temp.writer.Write((double)safe_scale);
				}
				catch
				{
					Global.error.init("Unable to save options.");
				}
				file_temp.close();
				return_value = !Global.error.error();
			}
			else
			{
				return_value = false;
			}
			return return_value;
		}
	}

	/// <summary>
	/// Carries out map transitions and the save slots. Each map has an index in maps;
	/// find_map_start and find_boundary_start depend on the order in which init_game_info fills
	/// that table. State in use during the session lives in MAP.TMP files, and saved slots live in
	/// files whose extension is the slot number.
	/// </summary>
	public class map_change_object
	{
		public const string GAME_INFO_FILE_NAME = "ELFLAND1.SAV";

		/// <summary>
		/// Name of the map being moved to, set by init() and possibly replaced by
		/// find_boundary_start or a cheat teleport.
		/// </summary>
		public string map_string;
		public string save_string;
		/// <summary>
		/// Extension of the slot the current game came from; it is ".MAP" for a new game, so that
		/// unvisited maps load their pristine files.
		/// </summary>
		public string extension_string;
		public string[] save_game_name;
		public string[] save_game_start_map;
		public string[] maps;
		public bool[] maps_start_light;
		/// <summary>
		/// Marks maps whose current state lives in a .TMP file that save_game must copy into the
		/// slot.
		/// </summary>
		public bool[] map_visited;
		/// <summary>
		/// When true, change() carries the existing player node across the transition instead of
		/// creating a new one.
		/// </summary>
		public bool keep_player;
		public string map_name;
		public sbyte player_message;
		public sbyte direction;
		public Int16 player_x;
		public Int16 player_y;
		public string extension;

		public map_change_object()
		{
			save_game_name = new string[(int)MapChangeCons.NUMBER_SAVE_GAMES];
			save_game_start_map = new string[(int)MapChangeCons.NUMBER_SAVE_GAMES];
			maps = new string[(int)MapChangeCons.NUMBER_MAPS];
			maps_start_light = new bool[(int)MapChangeCons.NUMBER_MAPS];
			map_visited = new bool[(int)MapChangeCons.NUMBER_MAPS];
			extension = ".MAP";
		}

		/// <summary>
		/// Queues a map change for change() to carry out. The request is refused, returning false,
		/// when the player is to be kept and the first creature on the current map is creature
		/// DEATH.
		/// </summary>
		public bool init(string name, sbyte message, Int16 x, Int16 y, bool keep_player_value)
		{
			if ((keep_player_value == false) || (Global.map.list.list[0].creature_number != (short)Creature.DEATH))
			{
				map_name = name;
				player_x = x;
				player_y = y;
				player_message = message;
				keep_player = keep_player_value;
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Searches maps for map_name. The loop tests the bound first, so an unknown name leaves i
		/// at NUMBER_MAPS without reading past the array. Each known index has its own start tile;
		/// otherwise player_x stays -1, which change() reads as no start found. For example,
		/// VILLAGE (index 1) gives (320, 480) plus the player deltas.
		/// </summary>
		public void find_map_start()
		{
			Int16 i = -1;
			do
			{
				i++;
			}
			while (!((i == (Int16)MapChangeCons.NUMBER_MAPS) || (maps[i] == map_name)));
			player_x = -1;
			switch (i)
			{
				case 0:
					player_x = 152;
					player_y = 112;
					break;
				case 1:
					player_x = 320;
					player_y = 480;
					break;
				case 2:
					player_x = 1968;
					player_y = 480;
					break;
				case 3:
					player_x = 2016;
					player_y = 480;
					break;
				case 4:
					player_x = 2016;
					player_y = 480;
					break;
				case 5:
					player_x = 48;
					player_y = 32;
					break;
				case 6:
					player_x = 16;
					player_y = 288;
					break;
				case 7:
					player_x = 16;
					player_y = 32;
					break;
				case 8:
					player_x = 768;
					player_y = 464;
					break;
				case 9:
					player_x = 768;
					player_y = 464;
					break;
				case 10:
					player_x = 48;
					player_y = 256;
					break;
			}

			if (player_x != -1)
			{
				player_x += (Int16)MapChangeCons.PLAYER_DELTA_X;
				player_y += (Int16)MapChangeCons.PLAYER_DELTA_Y;
			}
		}

		/// <summary>
		/// Works out which edge the player is crossing. The checks run left, up, right, down, and a
		/// later match overrides an earlier one, so a bottom-right corner counts as MAP_DOWN. If no
		/// check matches, direction keeps its previous value. With x_size 40 the right edge is (40
		/// - 1) * 16 = 624, so any player_x above 608 means right.
		/// </summary>
		public void find_boundary_start()
		{
			if (player_x < 16)
			{
				direction = (sbyte)MapChangeCons.MAP_LEFT;
			}
			if (player_y < 16)
			{
				direction = (sbyte)MapChangeCons.MAP_UP;
			}
			if (player_x + 16 > (Global.map.x_size - 1) * 16)
			{
				direction = (sbyte)MapChangeCons.MAP_RIGHT;
			}
			if (player_y + 24 > (Global.map.y_size - 1) * 16)
			{
				direction = (sbyte)MapChangeCons.MAP_DOWN;
			}
			Int16 i = -1;
			do
			{
				i++;
			}
			while (!((i == (Int16)MapChangeCons.NUMBER_MAPS) || (maps[i] == map_name)));
			Int16 j = -1;

			// The map graph: the current map's index and the edge being crossed choose the
			// neighbour. For example, COUNTRY (2) leads to VILLAGE (1) when leaving right, and to
			// COUNTRY2 (3) in every other direction. For TITLE or an unknown name j stays -1 and
			// map_name is left unchanged.
			switch (i)
			{
				case 1:
					if (direction == (sbyte)MapChangeCons.MAP_LEFT)
					{
						j = 2;
					}
					break;
				case 2:
					if (direction == (sbyte)MapChangeCons.MAP_RIGHT)
					{
						j = 1;
					}
					else
					{
						j = 3;
					}
					break;
				case 3:
					if (direction == (sbyte)MapChangeCons.MAP_RIGHT)
					{
						j = 2;
					}
					else
					{
						j = 4;
					}
					break;
				case 4:
					if (direction == (sbyte)MapChangeCons.MAP_RIGHT)
					{
						j = 3;
					}
					else if (direction == (sbyte)MapChangeCons.MAP_DOWN)
					{
						j = 5;
					}
					else
					{
						j = 10;
					}
					break;
				case 5:
					if (direction == (sbyte)MapChangeCons.MAP_UP)
					{
						j = 4;
					}
					else if (direction == (sbyte)MapChangeCons.MAP_LEFT)
					{
						j = 8;
					}
					else
					{
						j = 6;
					}
					break;
				case 6:
					if (direction == (sbyte)MapChangeCons.MAP_LEFT)
					{
						j = 5;
					}
					else
					{
						j = 7;
					}
					break;
				case 7:
					j = 6;
					break;
				case 8:
					if (direction == (sbyte)MapChangeCons.MAP_UP)
					{
						j = 10;
					}
					else if (direction == (sbyte)MapChangeCons.MAP_RIGHT)
					{
						j = 5;
					}
					else
					{
						j = 9;
					}
					break;
				case 9:
					j = 8;
					break;
				case 10:
					if (direction == (sbyte)MapChangeCons.MAP_DOWN)
					{
						j = 8;
					}
					else
					{
						j = 4;
					}
					break;
			}
			if (j >= 0)
			{
				map_name = maps[j];
			}
		}

		/// <summary>
		/// Carries out the request queued by init(). It first resolves the target position for the
		/// message type, then stores the map being left, picks which file to load, loads it, fixes
		/// the light state and the player's position, and finally puts the player back into the
		/// creature list at index 0.
		/// </summary>
		public void change()
		{
			creature_list_node_object temp_node = null;
			Int16 i;
			string temp, load_file_name;
			file_object file_temp = new file_object();

			// Keeps the name of the map being left, since find_boundary_start and the teleport can
			// overwrite map_name.
			temp = map_name;

			switch ((MapChangeCons)player_message)
			{
				case MapChangeCons.PLAYER_CHEAT_TELEPORT:
					map_name = maps[Global.cheat_mode_teleport];
					find_map_start();
					break;
				case MapChangeCons.PLAYER_AT_MAP_START:
					find_map_start();
					break;
				case MapChangeCons.PLAYER_AT_BOUNDARY:
					find_boundary_start();
					break;
			}

			// PLAYER_ALREADY_THERE restores a saved position, so it goes ahead with player_x at -1.
			if ((player_x != -1) || (player_message == (sbyte)MapChangeCons.PLAYER_ALREADY_THERE))
			{
				if (keep_player)
				{
					// Takes the player out of slot 0 before the old map is saved, so that the
					// map's .TMP holds its other creatures without the player; temp_node is later
					// inserted into the new map.
					Global.map.list.delete_and_put(0, ref temp_node);
					Global.map.list.pack();
					if (!Global.map.save(temp + ".TMP"))
					{
						HaltHelp.restore_halt();
					}
					// Marks the map being left as visited so that save_game copies its .TMP into
					// the slot.
					i = -1;
					do
					{
						i++;
					}
					while (maps[i] != temp);
					map_visited[i] = true;
				}
				// The file is chosen in this order: the session's .TMP, then the current slot's
				// file, then the pristine .MAP. init_read only serves to test whether a file
				// exists, and each open is closed at once.
				if (file_temp.init_read(map_name + ".TMP"))
				{
					load_file_name = map_name + ".TMP";
					file_temp.close();
				}
				else
				{
					if (file_temp.init_read(map_name + extension))
					{
						load_file_name = map_name + extension;
						file_temp.close();
					}
					else
					{
						load_file_name = map_name + ".MAP";
						file_temp.close();
					}
				}
				// A failed existence probe can set the shared error flag, so it is reset before
				// the real load.
				Global.error.restore();
				if (Global.map.load(load_file_name))
				{
					Change.change_terrain();
					// Only a start or teleport changes the light state to the map's start setting;
					// a boundary crossing keeps the current light.
					if ((player_message == (sbyte)MapChangeCons.PLAYER_AT_MAP_START) || (player_message == (sbyte)MapChangeCons.PLAYER_CHEAT_TELEPORT))
					{
						i = -1;
						do
						{
							i++;
						}
						while (maps[i] != map_name);
						if (Global.light_on)
						{
							if (!maps_start_light[i])
							{
								Global.light_on = false;
								Global.ega.light_to_dark();
								Global.sound_list.play_music((short)Music.DARKMUS);
							}
						}
						else
						{
							if (maps_start_light[i])
							{
								Global.light_on = true;
								Global.ega.dark_to_light();
								Global.sound_list.play_music((short)Music.LIGHTMUS);
							}
						}
					}
					if (player_message == (sbyte)MapChangeCons.PLAYER_AT_BOUNDARY)
					{
						// Places the player on the opposite edge of the new map. In C# subtraction
						// binds tighter than <<, so x_size - 1 << 4 means (x_size - 1) * 16.
						// Leaving left on a map with x_size 40 puts the player at 39 * 16 - 16 =
						// 608.
						switch ((MapChangeCons)direction)
						{
							case MapChangeCons.MAP_DOWN:
								player_y = 16;
								break;
							case MapChangeCons.MAP_LEFT:
								player_x = (Int16)((Global.map.x_size - 1 << 4) - 16);
								break;
							case MapChangeCons.MAP_UP:
								player_y = (Int16)((Global.map.y_size - 1 << 4) - 24);
								break;
							case MapChangeCons.MAP_RIGHT:
								player_x = 16;
								break;
						}
					}
					// Clamps the player inside a 16-pixel border, with 24 pixels at the bottom, so
					// that a bad start or saved position cannot place the player off the map.
					if (player_x < 16)
					{
						player_x = 16;
					}
					if (player_y < 16)
					{
						player_y = 16;
					}
					if (player_x + 16 > (Global.map.x_size - 1 << 4))
					{
						player_x = (Int16)((Global.map.x_size - 1 << 4) - 16);
					}
					if (player_y + 24 > (Global.map.y_size - 1 << 4))
					{
						player_y = (Int16)((Global.map.y_size - 1 << 4) - 24);
					}
					// The player node comes from one of three places: the node carried over, the
					// one already stored in a restored map (whose position then drives the
					// screen), or a new node of Global.player_kind.
					if (keep_player)
					{
						temp_node.x = player_x;
						temp_node.y = player_y;
						Global.map.list.add_specific_front(temp_node);
					}
					else if (player_message == (sbyte)MapChangeCons.PLAYER_ALREADY_THERE)
					{
						player_x = Global.map.list.list[0].x;
						player_y = Global.map.list.list[0].y;
					}
					else
					{
						Global.map.list.add_generic_front((byte)Global.player_kind, (UInt16)player_x, (UInt16)player_y);
					}
					Draw.figure_draw_boundaries(ref player_x, ref player_y);
					Global.screen_x = player_x;
					Global.screen_y = player_y;
				}
				else
				{
					// A load failure halts through restore_halt instead of leaving a half-loaded
					// map in place.
					HaltHelp.restore_halt();
				}
			}
		}

		/// <summary>
		/// Starts a fresh session: it clears all .TMP state and the visited marks, uses the
		/// pristine .MAP files, and places a new player at the map's start. The return value
		/// reflects the error flag before the flag is reset.
		/// </summary>
		public bool start_new_game(string start_map)
		{
			Int16 i;
			file_object file_temp = new file_object();

			for (i = 0; i < (Int16)MapChangeCons.NUMBER_MAPS; i++)
			{
				map_visited[i] = false;
				// Removing a file that does not exist can set the error flag, which is why the
				// flag is reset right after this loop.
				file_temp.init_delete(maps[i] + ".TMP");
			}
			Global.error.restore();
			extension = ".MAP";

			init(start_map, (sbyte)MapChangeCons.PLAYER_AT_MAP_START, -1, -1, false);
			change();

			// The scaling is done after change(), so list[0] is the newly placed player. LIFE is
			// multiplied by the player level and BEHAVIOR is set to it.
			Global.map.list.list[0].stats[(int)Stat.LIFE].maximum = (Int16)(Global.map.list.list[0].stats[(int)Stat.LIFE].maximum * Global.player_level);
			// For example, a LIFE maximum of 10 at level 3 becomes 30.
			Global.map.list.list[0].stats[(int)Stat.LIFE].value = (Int16)(Global.map.list.list[0].stats[(int)Stat.LIFE].value * Global.player_level);
			Global.map.list.list[0].stats[(int)Stat.BEHAVIOR].value = Global.player_level;

			bool return_value = !Global.error.error();
			if (!Global.error.error())
			{
				Global.currently_in_game = true;
			}
			Global.error.restore();
			return return_value;
		}

		/// <summary>
		/// Loads slot number_game. The slot's own files are used (extension ".3" for slot 3), and
		/// the player stored in the map becomes list[0].
		/// </summary>
		public bool restore_game(Int16 number_game)
		{
			string temp;
			Int16 i;
			file_object file_temp = new file_object();

			for (i = 0; i < (Int16)MapChangeCons.NUMBER_MAPS; i++)
			{
				map_visited[i] = false;
				file_temp.init_delete(maps[i] + ".TMP");
			}
			Global.error.restore();
			temp = number_game.ToString(CultureInfo.InvariantCulture);
			extension = "." + temp;

			// PLAYER_ALREADY_THERE with player_x -1 makes change() take the position from the
			// saved player node.
			init(save_game_start_map[number_game], (sbyte)MapChangeCons.PLAYER_ALREADY_THERE, -1, -1, false);
			change();

			// Reads back the level that start_new_game stored in BEHAVIOR.
			Global.player_level = Global.map.list.list[0].stats[(int)Stat.BEHAVIOR].value;
			Global.player_dead = false;
			if (Global.map.list.list[0].flags[(int)Flag.SEXMALE])
			{
				Global.player_name = "Elfie";
				Global.player_kind = (byte)Creature.ELFIE;
			}
			else
			{
				Global.player_name = "Elfita";
				Global.player_kind = (byte)Creature.ELFITA;
			}

			// The target is for light to be the opposite of NOLIGHT, so the state flips only when
			// the two are equal; for example, light on together with NOLIGHT set switches to dark.
			if (Global.light_on == Global.map.list.list[0].flags[(int)Flag.NOLIGHT])
			{
				Global.light_on = !Global.light_on;
				if (Global.light_on)
				{
					Global.ega.dark_to_light();
					Global.sound_list.play_music((short)Music.LIGHTMUS);
				}
				else
				{
					Global.ega.light_to_dark();
					Global.sound_list.play_music((short)Music.DARKMUS);
				}
			}

			bool return_value = !Global.error.error();
			if (!Global.error.error())
			{
				Global.currently_in_game = true;
			}
			Global.error.restore();
			return return_value;
		}

		/// <summary>
		/// Writes the session into slot number_game. Global.map serves as a scratch buffer while
		/// each map is copied, so the current map is saved first and reloaded at the end. Once an
		/// error is raised, the later copy steps are skipped.
		/// </summary>
		public bool save_game(Int16 number_game)
		{
			string temp;
			Int16 i;
			file_object file_temp = new file_object();

			temp = number_game.ToString(CultureInfo.InvariantCulture);
			// The slot remembers the map the player is on, because restore_game starts there.
			save_game_start_map[number_game] = map_name;
			Global.map_change.save_game_info(GAME_INFO_FILE_NAME);
			// The current map is saved with its player still in the list, which is how
			// restore_game later finds the player.
			Global.map.save(map_name + ".TMP");
			i = -1;
			do
			{
				i++;
			}
			while (map_name != maps[i]);
			map_visited[i] = true;
			i = 0;

			for (; i < (Int16)MapChangeCons.NUMBER_MAPS; i++)
			{
				// Old slot files are deleted only when the slot being saved is not the slot the
				// game came from; saving back to the same slot keeps its files for maps not
				// visited. A failed delete, for example of a file that does not exist, is reset
				// and ignored.
				if ((!Global.error.error()) && (("." + temp) != extension))
				{
					file_temp.init_delete(maps[i] + "." + temp);
					if (Global.error.error())
					{
						Global.error.restore();
					}
				}
				// Visited maps are copied from .TMP into the slot, and their .TMP is then deleted
				// and the visited mark cleared.
				if (map_visited[i])
				{
					if (!Global.error.error())
					{
						Global.map.load(maps[i] + ".TMP");
						Global.map.save(maps[i] + "." + temp);
						if (!Global.error.error())
						{
							file_temp.init_delete(maps[i] + ".TMP");
							map_visited[i] = false;
						}
					}
				}
				else
				{
					// Unvisited maps are copied from the previous slot when the game came from a
					// different one. From a new game (.MAP) nothing is copied, and later loads
					// fall back to the pristine file.
					if ((extension != ".MAP") && (("." + temp) != extension) && (!Global.error.error()))
					{
						Global.map.load(maps[i] + extension);
						if (!Global.error.error())
						{
							Global.map.save(maps[i] + "." + temp);
						}
						else
						{
							Global.error.restore();
						}
					}
				}
			}

			// Later loads now use the new slot, since the .TMP files were cleared.
			extension = "." + temp;

			// The result is taken before the flag is reset, and then the current map is reloaded
			// because the copy loop left another map in Global.map.
			bool return_value = !Global.error.error();
			Global.error.restore();
			init(map_name, (sbyte)MapChangeCons.PLAYER_ALREADY_THERE, -1, -1, false);
			change();
			return return_value;
		}

		/// <summary>
		/// Always fills the defaults first, so that the maps table is set even if the file is
		/// absent. It then overwrites the slot names and start maps with pairs read in slot order,
		/// and goes back to the defaults if any read fails.
		/// </summary>
		public void load_game_info(string file_name)
		{
			file_object file_temp = new file_object();
			init_game_info();
			if (file_temp.init_read(file_name))
			{
				try
				{
					for (Int32 i = 0; i < (int)MapChangeCons.NUMBER_SAVE_GAMES; i++)
					{
						save_game_name[i] = file_temp.reader.ReadString();
						save_game_start_map[i] = file_temp.reader.ReadString();
					}

				}
				catch
				{
					Global.error.init("Error: Unable to load game info.");
				}
				file_temp.close();
				if (Global.error.error())
				{
					init_game_info();
				}
			}
			else
			{
				init_game_info();
			}
			Global.error.restore();
		}

		/// <summary>
		/// Writes the same name and start-map pairs that load_game_info reads. Returns false when
		/// the file cannot be opened, and otherwise returns whether the error flag is clear.
		/// </summary>
		public bool save_game_info(string file_name)
		{
			file_object file_temp = new file_object();
			bool return_value;
			if (file_temp.init_write(file_name))
			{
				try
				{
					for (Int32 i = 0; i < (int)MapChangeCons.NUMBER_SAVE_GAMES; i++)
					{
						file_temp.writer.Write(save_game_name[i]);
						file_temp.writer.Write(save_game_start_map[i]);
					}
				}
				catch
				{
					Global.error.init("Error: Unable to save game info.");
				}
				file_temp.close();
				return_value = !Global.error.error();
			}
			else
			{
				return_value = false;
			}
			return return_value;
		}

		/// <summary>
		/// Clears the visited marks, fills the map table and sets up unused slots. The order of
		/// maps sets the indices that find_map_start, find_boundary_start and the slot code use.
		/// </summary>
		public bool init_game_info()
		{
			Int16 i = 0;
			for (; i < (Int16)MapChangeCons.NUMBER_MAPS; i++)
			{
				map_visited[i] = false;
			}
			maps[0] = "TITLE";
			maps[1] = "VILLAGE";
			maps[2] = "COUNTRY";
			maps[3] = "COUNTRY2";
			maps[4] = "GORGIMER";
			maps[5] = "ROPE";
			maps[6] = "BOARD";
			maps[7] = "ARMOR";
			maps[8] = "INVENTOR";
			maps[9] = "BALLOON";
			maps[10] = "PET";
			maps_start_light[0] = true;
			maps_start_light[1] = true;
			maps_start_light[2] = true;
			maps_start_light[3] = true;
			maps_start_light[4] = true;
			maps_start_light[5] = true;
			maps_start_light[6] = false;
			maps_start_light[7] = true;
			maps_start_light[8] = false;
			maps_start_light[9] = true;
			maps_start_light[10] = true;
			i = 0;
			for (; i < (Int16)MapChangeCons.NUMBER_SAVE_GAMES; i++)
			{
				// Slot labels are one-based for display: slot 0 is shown as "Unused 1".
				string temp = (i + 1).ToString(CultureInfo.InvariantCulture);
				save_game_name[i] = "Unused " + temp;
				save_game_start_map[i] = maps[0];
			}
			return true;
		}

	}

	/// <summary>
	/// Caches one gamepad snapshot per read() call; the accessors below only return the stored
	/// values.
	/// </summary>
	public class joystick_object
	{
		public Int64 x_position;
		public Int64 y_position;
		public Int64 left_position;
		public Int64 right_position;
		public Int64 up_position;
		public Int64 down_position;
		public bool first_button_value;
		public bool second_button_value;
		public bool third_button_value;
		public bool fourth_button_value;
		public bool esc_button_value;
		public bool first_button_held_value;
		public bool second_button_held_value;
		public bool third_button_held_value;
		public bool fourth_button_held_value;
		public bool esc_button_held_value;
		/// <summary>
		/// While a flag is true, the held value for that button stays false until a new press is
		/// seen.
		/// </summary>
		public bool first_button_wait_for_press;
		public bool second_button_wait_for_press;
		public bool third_button_wait_for_press;
		public bool fourth_button_wait_for_press;
		public bool esc_button_wait_for_press;
		public sbyte direction_value;
		/// <summary>
		/// Timestamp of the last snapshot processed; read() only updates the cached values when
		/// this differs.
		/// </summary>
		public TimeSpan lastInputTime;
		public bool any_button_value;
		public bool armor_button_value;
		public bool next_level_button_value;
		public bool previous_level_button_value;
		public bool menu_enter_button_value;
		public bool menu_back_button_value;
		public bool menu_back_during_game_button_value;
		public bool inventory_back_button_value;
		public bool read_previous_button_value;
		public bool read_next_button_value;
		public bool read_quit_button_value;

		public bool init()
		{
			return true;
		}

		/// <summary>
		/// Called so that a button already down when a screen opens does not count as held until it
		/// is pressed again.
		/// </summary>
		public void wait_for_press_before_hold()
		{
			first_button_wait_for_press = true;
			second_button_wait_for_press = true;
			third_button_wait_for_press = true;
			fourth_button_wait_for_press = true;
			esc_button_wait_for_press = true;
			first_button_held_value = false;
			second_button_held_value = false;
			third_button_held_value = false;
			fourth_button_held_value = false;
			esc_button_held_value = false;
		}

		public void read()
		{
			int horizontal = 0;
			int vertical = 0;
			byte direction_index = 0;

			Xna.Input input;

			// Locks the shared input object so the snapshot and its timestamp are read together.
			lock (ElflandReloaded.Instance.Input)
			{

				// If the input has not changed since the last read, or no player is active, every
				// cached value keeps its previous state.
				if (lastInputTime != ElflandReloaded.Instance.InputTime)
				{
					input = ElflandReloaded.Instance.Input;
					lastInputTime = ElflandReloaded.Instance.InputTime;

					if (input.ActivePlayerIndex != null)
					{
						first_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.A);
						second_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.LeftTrigger)
						                       || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.RightTrigger));
						third_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.LeftShoulder)
						                      || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.RightShoulder));
						fourth_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Y);
						esc_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Start));
						any_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.A)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.LeftShoulder)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.LeftTrigger)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.RightShoulder)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.RightTrigger)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Start)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.X)
						                    || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Y));
						armor_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.X);
						next_level_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.RightStick);
						previous_level_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.LeftStick);
						menu_enter_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.A);
						menu_back_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B)
						                          || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back));
						menu_back_during_game_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B)
						                                      || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back)
						                                      || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Start));
						inventory_back_button_value = (input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B)
						                               || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back)
						                               || input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Y));
						read_previous_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.B);
						read_next_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.A);
						read_quit_button_value = input.GetGamePadButtonsPressed(Microsoft.Xna.Framework.Input.Buttons.Back);

						// The same gating is repeated for each button: a press releases the wait
						// but still reports held as false for that read, and held reports come
						// from later reads.
						if (first_button_wait_for_press == true)
						{
							if (first_button_value == true)
							{
								first_button_wait_for_press = false;
							}
							first_button_held_value = false;
						}
						else
						{
							first_button_held_value = input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.A);
						}

						if (second_button_wait_for_press == true)
						{
							if (second_button_value == true)
							{
								second_button_wait_for_press = false;
							}
							second_button_held_value = false;
						}
						else
						{
							second_button_held_value = (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.LeftTrigger)
							                            || input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.RightTrigger));
						}

						if (third_button_wait_for_press == true)
						{
							if (third_button_value == true)
							{
								third_button_wait_for_press = false;
							}
							third_button_held_value = false;
						}
						else
						{
							third_button_held_value = (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.LeftShoulder)
							                           || input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.RightShoulder));
						}

						if (fourth_button_wait_for_press == true)
						{
							if (fourth_button_value == true)
							{
								fourth_button_wait_for_press = false;
							}
							fourth_button_held_value = false;
						}
						else
						{
							fourth_button_held_value = input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.Y);
						}

						if (esc_button_wait_for_press == true)
						{
							if (esc_button_value == true)
							{
								esc_button_wait_for_press = false;
							}
							esc_button_held_value = false;
						}
						else
						{
							esc_button_held_value = (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.B)
							                         || input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.Back)
							                         || input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.Start));
						}

						Microsoft.Xna.Framework.Vector2 left_stick_position = input.GetGamePadState().ThumbSticks.Left;
						Microsoft.Xna.Framework.Vector2 right_stick_position = input.GetGamePadState().ThumbSticks.Right;

						// The D-pad or either stick past 0.4 counts. Stick Y is positive when
						// pushed up, while vertical uses screen direction, so up decrements it.
						// Opposite inputs cancel, for example left and right together give 0.
						if (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.DPadLeft)
						   || left_stick_position.X <= -0.4f
						   || right_stick_position.X <= -0.4f)
						{
							horizontal--;
						}

						if (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.DPadRight)
						   || left_stick_position.X >= 0.4f
						   || right_stick_position.X >= 0.4f)
						{
							horizontal++;
						}

						if (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.DPadUp)
						   || left_stick_position.Y >= 0.4f
						   || right_stick_position.Y >= 0.4f)
						{
							vertical--;
						}

						if (input.GetGamePadButtonsHeld(Microsoft.Xna.Framework.Input.Buttons.DPadDown)
							|| left_stick_position.Y <= -0.4f
							|| right_stick_position.Y <= -0.4f)
						{
							vertical++;
						}

						// Builds a bit code: 1 for left, 2 for right, 4 for up, 8 for down;
						// up-left gives 5. Any code not listed in elf_directions gives no
						// direction.
						if (horizontal < 0)
						{
							direction_index++;
						}
						if (horizontal > 0)
						{
							direction_index += 2;
						}
						if (vertical < 0)
						{
							direction_index += 4;
						}
						if (vertical > 0)
						{
							direction_index += 8;
						}

						{
							switch (direction_index)
							{
								case (byte)elf_directions.WEST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_LEFT;
									break;
								case (byte)elf_directions.EAST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_RIGHT;
									break;
								case (byte)elf_directions.NORTH:
									direction_value = (sbyte)JoystickCons.JOYSTICK_UP;
									break;
								case (byte)elf_directions.NORTHWEST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_UP_LEFT;
									break;
								case (byte)elf_directions.NORTHEAST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_UP_RIGHT;
									break;
								case (byte)elf_directions.SOUTH:
									direction_value = (sbyte)JoystickCons.JOYSTICK_DOWN;
									break;
								case (byte)elf_directions.SOUTHWEST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_DOWN_LEFT;
									break;
								case (byte)elf_directions.SOUTHEAST:
									direction_value = (sbyte)JoystickCons.JOYSTICK_DOWN_RIGHT;
									break;
								default:
									direction_value = (sbyte)JoystickCons.JOYSTICK_NO_DIRECTION;
									break;
							}
						}
					}
				}
			}
		}

		public Int64 x()
		{
			return x_position;
		}

		public Int64 y()
		{
			return y_position;
		}

		public sbyte direction()
		{
			return direction_value;
		}

		public bool first_button()
		{
			return first_button_value;
		}

		public bool second_button()
		{
			return second_button_value;
		}

		public bool third_button()
		{
			return third_button_value;
		}

		public bool fourth_button()
		{
			return fourth_button_value;
		}

		public bool esc_button()
		{
			return esc_button_value;
		}

		public bool any_button()
		{
			return any_button_value;
		}

		public bool armor_button()
		{
			return armor_button_value;
		}

		public bool next_level_button()
		{
			return next_level_button_value;
		}

		public bool previous_level_button()
		{
			return previous_level_button_value;
		}

		public bool menu_enter_button()
		{
			return menu_enter_button_value;
		}

		public bool menu_back_button()
		{
			return menu_back_button_value;
		}

		public bool menu_back_during_game_button()
		{
			return menu_back_during_game_button_value;
		}

		public bool inventory_back_button()
		{
			return inventory_back_button_value;
		}

		public bool read_previous_button()
		{
			return read_previous_button_value;
		}

		public bool read_next_button()
		{
			return read_next_button_value;
		}

		public bool read_quit_button()
		{
			return read_quit_button_value;
		}

		public bool first_button_held()
		{
			return first_button_held_value;
		}

		public bool second_button_held()
		{
			return second_button_held_value;
		}

		public bool third_button_held()
		{
			return third_button_held_value;
		}

		public bool fourth_button_held()
		{
			return fourth_button_held_value;
		}

		public bool esc_button_held()
		{
			return esc_button_held_value;
		}

		/// <summary>
		/// Only stores the bounds; nothing in read() uses them.
		/// </summary>
		public void calibrate(Int64 left_pos, Int64 right_pos, Int64 up_pos, Int64 down_pos)
		{
			left_position = left_pos;
			right_position = right_pos;
			up_position = up_pos;
			down_position = down_pos;
		}
	}

	/// <summary>
	/// Draws text with one 8-pixel-wide glyph per printable character, taken from a shape set
	/// loaded by init().
	/// </summary>
	public class text_object
	{
		public shape_object font;

		public bool init(string font_file_name)
		{
			return font.init(font_file_name, -1);
		}

		public void print_string(string what, UInt16 x, UInt16 y)
		{
			int i;
			byte temp_char;
			int length = what.Length;

			for (i = 0; i < length; i++)
			{
				// The byte cast keeps only the low 8 bits of the character; anything outside
				// PRINT_START..PRINT_DEL is drawn with the space key's glyph.
				temp_char = (byte)what[i];
				if ((temp_char < (byte)Characters.PRINT_START) || (temp_char > (byte)Characters.PRINT_DEL))
				{
					temp_char = (byte)KeyCons.SPACE_BAR_KEY;
				}
				// The glyph index is the character code minus PRINT_START.
				font.shape[temp_char - (byte)Characters.PRINT_START].put_mem_normal(x, y);
				x += 8;
			}
		}

		public void print_integer(Int64 what, UInt16 x, UInt16 y)
		{
			print_string(what.ToString(CultureInfo.InvariantCulture), x, y);
		}

		public void print_boolean(bool what, UInt16 x, UInt16 y)
		{
			if (what)
			{
				print_string("True", x, y);
			}
			else
			{
				print_string("False", x, y);
			}
		}

		public string read_string(UInt16 x, UInt16 y, UInt16 str_length)
		{
			string return_str, temp_str;
			Int16 i;
			sbyte key;

			// Clears str_length + 1 cells, one more than the input can fill, so the cursor after
			// the last character is also cleared. For a length of 6 this is 7 cells, 56 pixels.
			temp_str = " ";
			for (i = 0; i < str_length; i++)
			{
				temp_str += " ";
			}
			print_string(temp_str, x, y);
			return_str = "";
			i = 0;
			bool done = false;
			do
			{
				print_string("_", (UInt16)(x + i * 8), y);
				// Busy-waits until a key is available.
				do
				{
				}
				while (!Global.keypressed());
				key = Global.readkey();
				// When a second code is waiting, it replaces the first.
				if (Global.keypressed())
				{
					key = Global.readkey();
				}
				// Backspace erases the cursor cell and steps back one character; it does nothing
				// at the start of the field.
				if (key == (byte)KeyCons.BACKSPACE_KEY)
				{
					if (i > 0)
					{
						print_string(" ", (UInt16)(x + i * 8), y);
						i--;
						return_str = return_str.Substring(0, return_str.Length - 1);
					}
				}
				else if (key == (byte)KeyCons.ENTER_KEY)
				{
					print_string(" ", (UInt16)(x + i * 8), y);
					done = true;
				}
				else if ((key >= (byte)Characters.PRINT_START) && (key <= (byte)Characters.PRINT_DEL) && (i < str_length))
				{
					return_str += (char)key;
					print_string(((char)key).ToString(CultureInfo.InvariantCulture), (UInt16)(x + i * 8), y);
					i++;
				}
			}
			while (!done);

			return return_str;
		}

		/// <summary>
		/// Reads up to 6 characters; text that fails to parse, including an empty entry, gives 0.
		/// </summary>
		public Int64 read_integer(UInt16 x, UInt16 y)
		{
			string str_temp;
			Int64 return_int = 0;

			str_temp = read_string(x, y, 6);
			try
			{
				return_int = Int64.Parse(str_temp);
			}
			catch
			{
			}

			return return_int;
		}

		/// <summary>
		/// Only "f" or "F" gives false; any other entry, including an empty one, gives true.
		/// </summary>
		public bool read_boolean(UInt16 x, UInt16 y)
		{
			string str_temp;

			str_temp = read_string(x, y, 1);
			if ((str_temp == "f") || (str_temp == "F"))
			{
				return false;
			}

			return true;
		}

	}
}
