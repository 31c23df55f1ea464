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
                ElflandHost.ChooseDevice(game);
                map_object map = new map_object();
                Assert.True(map.load("VILLAGE.MAP"));
                map.put(66, 5, 5);
                map.list.add_generic(29, 100, 200);
                map.list.list[map.list.total_creatures - 1].stats[9].value = 7;
                Assert.True(map.save("ROUNDTRIP.TMP"));

                map_object copy = new map_object();
                Assert.True(copy.load("ROUNDTRIP.TMP"));
                Assert.Equal(map.x_size, copy.x_size);
                Assert.Equal(map.y_size, copy.y_size);
                Assert.Equal(map.grid, copy.grid);
                Assert.Equal(Data.terrain[66].shape_number, copy.shape_grid[5, 5]);
                Assert.Equal(map.list.total_creatures, copy.list.total_creatures);
                creature_list_node_object snake = copy.list.list[copy.list.total_creatures - 1];
                Assert.Equal(new short[] { 29, 100, 200, 7 }, new[] { snake.creature_number, snake.x, snake.y, snake.stats[9].value });
            });
        }

        [Fact]
        public void MissingOrUnreadableMapFailsWithTheErrorSet()
        {
            ElflandHost.Run(game =>
            {
                map_object map = new map_object();
                Assert.False(map.load("NOSUCH.MAP"));
                Assert.True(Global.error.error());
                Global.error.restore();

                ElflandHost.ChooseDevice(game);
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
                map.put(79, 9, 3);
                map.put(79, 4, 7);
                map.put(79, 4, 2);
                short x = 50, y = 50;
                Assert.True(map.find(79, ref x, ref y));
                Assert.Equal("4,2", x + "," + y);
                map.put(1, x, y);
                Assert.True(map.continue_find(79, ref x, ref y));
                Assert.Equal("4,7", x + "," + y);
                map.put(1, x, y);
                Assert.True(map.continue_find(79, ref x, ref y));
                Assert.Equal("9,3", x + "," + y);
                map.put(1, x, y);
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
                map_object shown = Global.map;
                try
                {
                    Global.map = new map_object();
                    Assert.True(Global.map.load(map + ".MAP"));
                    map_change_object change = new map_change_object();
                    change.init_game_info();
                    change.map_name = map;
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
    }
}
