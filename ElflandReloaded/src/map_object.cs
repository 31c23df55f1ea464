namespace ElflandReloaded
{
    /// <summary>
    /// The current map: a grid of terrain numbers, the shape drawn for each tile, and the creatures
    /// on it (slot 0 the player). A map file holds x_size and y_size as Int16, the grid as one byte
    /// per tile row by row, then the creature list; the shapes are rebuilt from the terrain on
    /// load, and Change.change_terrain then picks the variants.
    /// </summary>
    public class map_object
    {
        public byte[,] grid;
        public short[,] shape_grid;
        public short x_size;
        public short y_size;
        public creature_list_object list = new creature_list_object();

        /// <summary>
        /// Where the terrain shapes start in EGA memory; the textures need no such place.
        /// </summary>
        public static short ega_terrain_pointer;

        /// <summary>
        /// The animation frame each tile is on, counted from its shape in shape_grid.
        /// </summary>
        private byte[,] shape_count;
        private int animation_tick;

        /// <summary>
        /// Starts with an empty START_MAP_X by START_MAP_Y map of wall, so the map can be drawn
        /// before the first one is loaded.
        /// </summary>
        public static void init_map()
        {
            Global.map.set_size((short)MapCons.START_MAP_X, (short)MapCons.START_MAP_Y);
            Global.map.list.init();
        }

        private void set_size(short x_size_value, short y_size_value)
        {
            x_size = x_size_value;
            y_size = y_size_value;
            grid = new byte[x_size, y_size];
            shape_grid = new short[x_size, y_size];
            shape_count = new byte[x_size, y_size];
            for (short y = 0; y < y_size; y++)
            {
                for (short x = 0; x < x_size; x++)
                {
                    shape_grid[x, y] = Data.terrain[(int)Terrain.WALL].shape_number;
                }
            }
        }

        /// <summary>
        /// Returns false with Global.error set when the file cannot be opened or read.
        /// </summary>
        public bool load(string file_name)
        {
            if (!Global.map_file.init_read(file_name))
            {
                Global.error.init("Error: Unable to load map " + file_name);
                return false;
            }
            try
            {
                set_size(Global.map_file.reader.ReadInt16(), Global.map_file.reader.ReadInt16());
                for (short y = 0; y < y_size; y++)
                {
                    for (short x = 0; x < x_size; x++)
                    {
                        put(Global.map_file.reader.ReadByte(), x, y);
                    }
                }
                list.load();
            }
            catch
            {
                Global.error.init("Error: Unable to load map " + file_name);
            }
            Global.map_file.close();
            return !Global.error.error();
        }

        public bool save(string file_name)
        {
            if (!Global.map_file.init_write(file_name))
            {
                Global.error.init("Error: Unable to save map " + file_name);
                return false;
            }
            try
            {
                Global.map_file.writer.Write(x_size);
                Global.map_file.writer.Write(y_size);
                for (short y = 0; y < y_size; y++)
                {
                    for (short x = 0; x < x_size; x++)
                    {
                        Global.map_file.writer.Write(grid[x, y]);
                    }
                }
                list.save();
            }
            catch
            {
                Global.error.init("Error: Unable to save map " + file_name);
            }
            Global.map_file.close();
            return !Global.error.error();
        }

        /// <summary>
        /// Draws the 320x180 view whose top left tile is (x_tile, y_tile), scrolled by the pixel
        /// offsets, and sets the EGA offsets that all HUD and text positions read. Tiles whose
        /// terrain has second_pass are put behind the creatures, the rest in front of them; the
        /// player in slot 0 is drawn last. Terrain animates only while animate is true.
        /// </summary>
        public void draw(short x_tile, short y_tile, byte x_offset, byte y_offset, bool animate)
        {
            Global.ega.x_offset = x_offset;
            Global.ega.y_offset = y_offset;
            if (animate)
            {
                animation_tick++;
            }

            draw_terrain(x_tile, y_tile, true, animate);

            for (short c = (short)(list.total_creatures - 1); c >= 0; c--)
            {
                creature_list_node_object node = list.list[c];
                if (node.creature_number >= 0 && node.draw)
                {
                    short x = (short)(node.x - (x_tile << 4) + 8);
                    short y = (short)(node.y - (y_tile << 4) + 16);
                    if (x > -64 && x < 360 && y > -64 && y < 220)
                    {
                        Shapes.creature_shape.shape[node.shape_number].put_mem_overlay((ushort)x, (ushort)y);
                    }
                }
            }

            draw_terrain(x_tile, y_tile, false, animate);
        }

        private void draw_terrain(short x_tile, short y_tile, bool second_pass, bool animate)
        {
            for (short row = 0; row <= 12; row++)
            {
                short y = (short)(y_tile + row);
                for (short column = 0; column <= 20; column++)
                {
                    short x = (short)(x_tile + column);
                    if (x < 0 || y < 0 || x >= x_size || y >= y_size)
                    {
                        continue;
                    }
                    terrain_type terrain = Data.terrain[grid[x, y]];
                    if (terrain.second_pass != second_pass)
                    {
                        continue;
                    }
                    // animation_number is the number of frames each animation frame is held.
                    if (animate && terrain.animation_number > 0 && terrain.animation_shapes > 1 && animation_tick % terrain.animation_number == 0)
                    {
                        shape_count[x, y] = (byte)((shape_count[x, y] + 1) % terrain.animation_shapes);
                    }
                    short shape = (short)(shape_grid[x, y] + (terrain.animation_number > 0 ? shape_count[x, y] : 0));
                    Shapes.terrain_shape.shape[shape].put_mem_normal((ushort)((column << 4) + 8), (ushort)((row << 4) + 16));
                }
            }
        }

        /// <summary>
        /// Puts terrain on a tile with the terrain's own shape, its animation starting again.
        /// </summary>
        public void put(byte terrain, short x, short y)
        {
            grid[x, y] = terrain;
            shape_grid[x, y] = Data.terrain[terrain].shape_number;
            shape_count[x, y] = 0;
        }

        /// <summary>
        /// Finds the first tile of the terrain, column by column from the left and each column
        /// from the top.
        /// </summary>
        public bool find(byte terrain, ref short x, ref short y)
        {
            x = 0;
            y = 0;
            return continue_find(terrain, ref x, ref y);
        }

        /// <summary>
        /// Goes on in find's order from (x, y) itself, which the callers have changed since it was
        /// found, and leaves x and y on the next tile of the terrain. False when there is none.
        /// </summary>
        public bool continue_find(byte terrain, ref short x, ref short y)
        {
            for (short i = x; i < x_size; i++)
            {
                for (short j = (i == x) ? y : (short)0; j < y_size; j++)
                {
                    if (grid[i, j] == terrain)
                    {
                        x = i;
                        y = j;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the animation of every tile again; called once change_terrain has set the
        /// shapes.
        /// </summary>
        public void init_shape_count()
        {
            shape_count = new byte[x_size, y_size];
        }

        /// <summary>
        /// Starts the animation of one row's tiles again, after their shapes were changed.
        /// </summary>
        public void init_shape_count_line(short y)
        {
            for (short x = 0; x < x_size; x++)
            {
                shape_count[x, y] = 0;
            }
        }
    }
}
