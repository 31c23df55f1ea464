/*
 * Checks map_object and map_change_object on the maps that ship with the game. It covers a save
 * and load round trip up to a full creature list, load failures that set Global.error, the
 * column-first tile search, start points, and the edge links between maps. It also checks that
 * creature shapes collide by their images. Tests that need Global.map swap in their own map and
 * put the shown one back in finally. The reachability test follows edge links outward from VILLAGE
 * and requires each arrival cell to be open.
 */
using System.IO;
using ElflandReloaded;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// map_object's files, its tile search, and the map links of map_change_object, on the maps
    /// that ship with the game.
    /// </summary>
    [Collection("Elfland")]
    public class MapTests
    {
        [Fact]
        public void SavedMapLoadsBackWithItsTilesAndCreatures()
        {
            ElflandHost.Run(game =>
            {
                // A storage device is chosen before the temporary file is saved and loaded back.
                ElflandHost.ChooseDevice(game);
                map_object map = new map_object();
                Assert.True(map.load("VILLAGE.MAP"));
                // One changed tile and one added creature with stat 9 set to 7 give the copy
                // something to match beyond the shipped data.
                map.put(66, 5, 5);
                map.list.add_generic(29, 100, 200);
                map.list.list[map.list.total_creatures - 1].stats[9].value = 7;
                Assert.True(map.save("ROUNDTRIP.TMP"));

                map_object copy = new map_object();
                Assert.True(copy.load("ROUNDTRIP.TMP"));
                Assert.Equal(map.x_size, copy.x_size);
                Assert.Equal(map.y_size, copy.y_size);
                Assert.Equal(map.grid, copy.grid);
                // shape_grid is checked only at the changed cell, where after load it must hold
                // terrain 66's shape number.
                Assert.Equal(Data.terrain[66].shape_number, copy.shape_grid[5, 5]);
                Assert.Equal(map.list.total_creatures, copy.list.total_creatures);
                creature_list_node_object snake = copy.list.list[copy.list.total_creatures - 1];
                Assert.Equal(new short[] { 29, 100, 200, 7 }, new[] { snake.creature_number, snake.x, snake.y, snake.stats[9].value });

                // A full list of 256 creatures is saved and loaded whole.
                while (map.list.add_generic(29, 100, 200) >= 0)
                {
                }
                // The loop ends when add_generic returns a negative value, which happens here once
                // the list is full.
                Assert.True(map.save("ROUNDTRIP.TMP"));
                Assert.True(copy.load("ROUNDTRIP.TMP"));
                Assert.Equal(256, copy.list.total_creatures);
            });
        }

        [Fact]
        public void MissingOrUnreadableMapFailsWithTheErrorSet()
        {
            ElflandHost.Run(game =>
            {
                map_object map = new map_object();
                Assert.False(map.load("NOSUCH.MAP"));
                // Each failed load leaves Global.error set; restore resets it so the next check
                // and later tests do not see the old error.
                Assert.True(Global.error.error());
                Global.error.restore();

                ElflandHost.ChooseDevice(game);
                // A five-byte file exists but is too short to load as a map, so load must fail
                // just as for a missing name.
                File.WriteAllBytes(Path.Combine(ElflandHost.StorageFolder, "SHORT.TMP"), new byte[] { 4, 0, 4, 0, 1 });
                Assert.False(map.load("SHORT.TMP"));
                Assert.True(Global.error.error());
                Global.error.restore();
            });
        }

        [Fact]
        public void FindGoesDownEachColumnFromTheLeftAndContinueFindGoesOnFromThere()
        {
            ElflandHost.Run(game =>
            {
                map_object map = new map_object();
                Assert.True(map.load("VILLAGE.MAP"));
                // Tile 79 is put at 9,3, 4,7 and 4,2. find scans columns from the left and each
                // column from the top, so 4,2 comes first though it was put last, then 4,7, then
                // 9,3.
                map.put(79, 9, 3);
                map.put(79, 4, 7);
                map.put(79, 4, 2);
                // The passed 50,50 does not limit the search: find still returns 4,2.
                short x = 50, y = 50;
                Assert.True(map.find(79, ref x, ref y));
                Assert.Equal("4,2", x + "," + y);
                // Each found cell is overwritten with tile 1 before continue_find, so that cell
                // cannot be returned again.
                map.put(1, x, y);
                Assert.True(map.continue_find(79, ref x, ref y));
                Assert.Equal("4,7", x + "," + y);
                map.put(1, x, y);
                Assert.True(map.continue_find(79, ref x, ref y));
                Assert.Equal("9,3", x + "," + y);
                map.put(1, x, y);
                // With all three replaced, no tile 79 is found after 9,3 and the result is false.
                Assert.False(map.continue_find(79, ref x, ref y));
            });
        }

        [Theory]
        [InlineData("VILLAGE", 320, 472)]
        [InlineData("GORGIMER", 2016, 472)]
        [InlineData("BOARD", 16, 280)]
        [InlineData("NOWHERE", -1, 472)]
        public void MapStartIsTheMapsStartPointEightPixelsUp(string map, short x, short y)
        {
            ElflandHost.Run(game =>
            {
                map_change_object change = new map_change_object();
                change.init_game_info();
                change.map_name = map;
                // For NOWHERE, which has no start, x comes back as -1 and y stays at the 472 set
                // here.
                change.player_y = 472;
                change.find_map_start();
                Assert.Equal((x, y), (change.player_x, change.player_y));
            });
        }

        [Theory]
        [InlineData("VILLAGE", 'L', "COUNTRY")]
        [InlineData("COUNTRY", 'R', "VILLAGE")]
        [InlineData("GORGIMER", 'D', "ROPE")]
        [InlineData("ROPE", 'L', "INVENTOR")]
        [InlineData("PET", 'D', "INVENTOR")]
        [InlineData("BALLOON", 'U', "INVENTOR")]
        [InlineData("TITLE", 'L', "TITLE")]
        public void BoundaryLeadsToTheMapLinkedAtTheEdgeLeft(string map, char edge, string next)
        {
            ElflandHost.Run(game =>
            {
                // The map under test goes into Global.map while the check runs; finally puts back
                // the map the running game shows.
                map_object shown = Global.map;
                try
                {
                    Global.map = new map_object();
                    Assert.True(Global.map.load(map + ".MAP"));
                    map_change_object change = new map_change_object();
                    change.init_game_info();
                    change.map_name = map;
                    // The elf sits just inside the tested edge: 8 pixels from the left or top, or
                    // 20 pixels short of the far edge. For a 40-tile-wide map that is 40*16-20 =
                    // 620; the other coordinate is 100.
                    change.player_x = (short)(edge == 'L' ? 8 : edge == 'R' ? Global.map.x_size * 16 - 20 : 100);
                    change.player_y = (short)(edge == 'U' ? 8 : edge == 'D' ? Global.map.y_size * 16 - 20 : 100);
                    change.find_boundary_start();
                    Assert.Equal(next, change.map_name);
                }
                finally
                {
                    Global.map = shown;
                }
            });
        }
        /// <summary>
        /// Terrain programs that block movement; a cell is open when its program's method name is
        /// none of these.
        /// </summary>
        static readonly string[] Solid = { "wall_program", "gate_program", "door_program", "forcefld_program", "bombwall_program" };

        static bool Open(map_object map, int x, int y)
        {
            // Cells outside the map count as closed. Otherwise the tile number at x,y selects a
            // terrain program, and its delegate's method name decides.
            return x >= 0 && y >= 0 && x < map.x_size && y < map.y_size
                && System.Array.IndexOf(Solid, Programs.terrain_programs[map.grid[x, y]].Method.Name) < 0;
        }

        [Fact]
        public void EveryPlayMapIsReachedThroughTheEdgesAndArrivalsAreOpen()
        {
            ElflandHost.Run(game =>
            {
                map_object shown = Global.map;
                // reached is also the work queue: next walks it while new names are appended. Each
                // linked map is therefore loaded once, and the loop ends when no new name appears.
                System.Collections.Generic.List<string> reached = new System.Collections.Generic.List<string> { "VILLAGE" };
                try
                {
                    for (int next = 0; next < reached.Count; next++)
                    {
                        string name = reached[next];
                        Global.map = new map_object();
                        Assert.True(Global.map.load(name + ".MAP"));
                        map_object map = Global.map;
                        // A standing spot at each open edge cell: open there and above, solid below.
                        for (int side = 0; side < 4; side++)
                        {
                            // Sides run top (0), right (1), bottom (2), left (3). Even sides go
                            // along x and odd sides along y, and the corner cells k = 0 and
                            // length-1 are skipped.
                            int length = side % 2 == 0 ? map.x_size : map.y_size;
                            for (int k = 1; k < length - 1; k++)
                            {
                                int x = side == 3 ? 0 : side == 1 ? map.x_size - 1 : k;
                                int y = side == 0 ? 0 : side == 2 ? map.y_size - 1 : k;
                                // A top or bottom cell only needs to be open itself; only the left
                                // and right edges ask for footing.
                                bool standing = side == 0 || side == 2 ? Open(map, x, y) : Open(map, x, y) && Open(map, x, y - 1) && !Open(map, x, y + 1);
                                if (!standing)
                                    continue;
                                map_change_object change = new map_change_object();
                                change.init_game_info();
                                change.map_name = name;
                                change.player_x = (short)(side == 3 ? 8 : side == 1 ? map.x_size * 16 - 20 : x * 16);
                                // On the left and right edges y is (y+1)*16-24, so row 10 gives
                                // 11*16-24 = 152. Top and bottom use the same 8 and 20 pixel
                                // insets as the boundary test.
                                change.player_y = (short)(side == 0 ? 8 : side == 2 ? map.y_size * 16 - 20 : (y + 1) * 16 - 24);
                                change.find_boundary_start();
                                map_object linked = new map_object();
                                Assert.True(linked.load(change.map_name + ".MAP"));
                                // The arrival cell is one inside the opposite edge of the linked
                                // map. Leaving left lands at column x_size-2, right at column 1,
                                // top at row y_size-2 and bottom at row 1, with the along-edge
                                // coordinate kept.
                                int ax = side == 3 ? linked.x_size - 2 : side == 1 ? 1 : x;
                                int ay = side == 0 ? linked.y_size - 2 : side == 2 ? 1 : y;
                                Assert.True(Open(linked, ax, ay), name + " side " + side + " at " + k + " arrives in a wall of " + change.map_name);
                                if (!reached.Contains(change.map_name))
                                    reached.Add(change.map_name);
                            }
                        }
                    }
                }
                finally
                {
                    Global.map = shown;
                }
                // Sorting makes the comparison ignore discovery order; the list is every map
                // reachable from VILLAGE.
                reached.Sort();
                Assert.Equal(new[] { "ARMOR", "BALLOON", "BOARD", "COUNTRY", "COUNTRY2", "GORGIMER", "INVENTOR", "PET", "ROPE", "VILLAGE" }, reached);
            });
        }

        [Fact]
        public void CreaturesCollideWhereTheirPicturesMeetAndNotInsideTheirHollows()
        {
            ElflandHost.Run(game =>
            {
                ega_shape_object player = Shapes.creature_shape.shape[Data.creature[0].shape_number];
                ega_shape_object gem = Shapes.creature_shape.shape[Data.creature[(int)Creature.GEMOBJ].shape_number];
                // The first argument is the gem's offset from the player's shape. At -4,10 and 0,0
                // the images meet; at 4,8, 16,0 and -8,30 they do not.
                Assert.True(player.get_image_collision(gem, -4, 10));
                Assert.True(player.get_image_collision(gem, 0, 0));
                Assert.False(player.get_image_collision(gem, 4, 8));
                Assert.False(player.get_image_collision(gem, 16, 0));
                Assert.False(player.get_image_collision(gem, -8, 30));
                ega_shape_object box = new ega_shape_object();
                box.x_size = 1;
                box.y_size = 1;
                // A fresh ega_shape_object with only its size set to 1 by 1 still registers a hit
                // at -4,8.
                Assert.True(player.get_image_collision(box, -4, 8));
            });
        }
    }
}
