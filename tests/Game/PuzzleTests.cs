/*
 * Drives a live game through the PlayHost helpers. Each test starts a map, then sets up the
 * situation directly: it places the player, sets stats or gives items. It then runs frames or
 * holds keys, and checks map tiles, player stats and inventory counts. Grid cells are 16-pixel
 * columns and rows, and Global.map.grid is indexed [column, row]. Touch turns a cell into a player
 * position, so several tests reuse its y formula for the row they stand on.
 */
using ElflandReloaded;
using Tests.Host;
using Xunit;
using static Tests.Host.PlayHost;

namespace GameTests
{
    /// <summary>
    /// Pick-ups, hazards and the puzzles, on the maps that hold them.
    /// </summary>
    [Collection("Elfland")]
    public class PuzzleTests
    {
        /// <summary>
        /// Places the player over a cell. x is the cell's left edge and y is 24 above the cell's
        /// bottom, so cell (33, 18) gives (528, 280). Two frames let the game react to the contact.
        /// </summary>
        static void Touch(ElflandReloaded.ElflandReloaded game, int column, int row)
        {
            Place(column * 16, row * 16 + 16 - 24);
            game.Frames(2);
        }

        [Fact]
        public void GemGoesToTheInventoryWithItsScoreAndLeavesTheBackground()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // The gem cell must hold tile 66 before the touch and something else after it,
                // while stats[15] grows by exactly 25.
                Assert.Equal(66, Global.map.grid[33, 18]);
                short score = Player.stats[15].value;
                Touch(game, 33, 18);
                Assert.Equal(1, Count((int)Creature.GEMOBJ));
                Assert.Equal(score + 25, Player.stats[15].value);
                Assert.NotEqual(66, Global.map.grid[33, 18]);
            });
        }

        /// <summary>
        /// Each row gives a tile, the per-level change to stats[9] and the per-level change to its
        /// maximum. Tile 68 instead expects stats[9] to reach the maximum.
        /// </summary>
        [Theory]
        [InlineData(67, 1, 0)]
        [InlineData(68, 0, 0)]
        [InlineData(71, 2, 0)]
        [InlineData(72, 1, 1)]
        [InlineData(73, -2, 0)]
        public void PotionsAndFruitHealOrPoisonByTheLevel(int tile, int healed, int grown)
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // Starting stats[9] at 6 and stats[12] at 0 lets the expected value be worked out
                // from known numbers.
                Player.stats[9].value = 6;
                Player.stats[12].value = 0;
                short most = Player.stats[9].maximum;
                Global.map.put((byte)tile, 30, 30);
                Touch(game, 30, 30);
                int level = Global.player_level;
                // At level 2, tile 72 expects min(6 + 2, most + 2) and tile 73 expects 6 - 4 = 2.
                // The min covers a heal that would pass the raised maximum.
                int expected = tile == 68 ? most : System.Math.Min(6 + healed * level, most + grown * level);
                Assert.Equal(expected, Player.stats[9].value);
                Assert.Equal(most + grown * level, Player.stats[9].maximum);
            });
        }

        [Fact]
        public void SpikesHurtAndTheHurtElfIsSafeForAWhile()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "COUNTRY");
                short life = Player.stats[9].value;
                Touch(game, 71, 30);
                Assert.Equal(life - 1, Player.stats[9].value);
                // After Touch's two frames, stats[12] lies 0 to 3 below ten times the level, for
                // example 17 to 20 at level 2.
                Assert.InRange(Player.stats[12].value, 10 * Global.player_level - 3, 10 * Global.player_level);
                // Three more frames standing on the spikes must not take stats[9] any lower.
                game.Frames(3);
                Assert.Equal(life - 1, Player.stats[9].value);
            });
        }

        [Fact]
        public void GateOpensForTheElfWithThePass()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // x 66 is two pixels right of column 3, and y 472 is row 30 by Touch's formula (30
                // * 16 + 16 - 24). Six frames of Left without the pass leave tile 9 in place.
                Place(4 * 16 + 2, 472);
                game.Hold("Left", 6);
                Assert.Equal(9, Global.map.grid[3, 30]);
                Give((int)Creature.GATEPASS);
                game.Hold("Left", 8);
                Assert.Equal(14, Global.map.grid[3, 30]);
                // Player.x below 48 means the player got past the right edge of the gate's column.
                Assert.True(Player.x < 3 * 16);
            });
        }

        [Fact]
        public void WhiteDoorTakesOneKeyAndOpensItsColumn()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "ROPE");
                // x 161 is one pixel into column 10, and y 24 is row 2 by Touch's formula.
                Place(10 * 16 + 1, 24);
                game.Hold("Left", 6);
                Assert.Equal(45, Global.map.grid[9, 2]);
                // Two keys are given, so a count of one afterwards shows that exactly one was
                // used.
                Give((int)Creature.WHITEKEY, 2);
                game.Hold("Left", 12);
                Assert.Equal(42, Global.map.grid[9, 2]);
                // The cell above the door, (9, 1), must change with it.
                Assert.Equal(42, Global.map.grid[9, 1]);
                Assert.Equal(1, Count((int)Creature.WHITEKEY));
                Assert.True(Player.x < 9 * 16);
            });
        }

        [Fact]
        public void RedSwitchOpensAndClosesAndBlueOpensTheMaze()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "BOARD");
                // The first touch sets (12, 17) to 54 while (23, 17) is 36. The second touch sets
                // (12, 17) back to 36 and also sets (31, 21) to 36.
                Touch(game, 10, 8);
                Assert.Equal(54, Global.map.grid[12, 17]);
                Assert.Equal(36, Global.map.grid[23, 17]);
                Touch(game, 29, 22);
                Assert.Equal(36, Global.map.grid[12, 17]);
                Assert.Equal(36, Global.map.grid[31, 21]);
            });
        }

        [Fact]
        public void BombBreaksTheBombWall()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "BOARD");
                Give((int)Creature.BOMBOBJ);
                // (512, 344) is column 32, row 22 by Touch's formula, two columns left of the wall
                // at (34, 22). Direction and stats[13] are set directly before the Alt_L press.
                Place(32 * 16, 23 * 16 - 24);
                Player.direction = 2;
                Player.stats[13].value = 3;
                game.Hold("Alt_L", 2);
                // Frames run until (34, 22) reads 36, up to 30 of them. The cell above it must
                // change as well.
                Assert.True(game.FramesUntil(() => Global.map.grid[34, 22] == 36, 30));
                Assert.Equal(36, Global.map.grid[34, 21]);
            });
        }

        [Fact]
        public void ForceFieldHurtsAndGivesWayToFourHits()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "ARMOR");
                short life = Player.stats[9].value;
                // (416, 120) is column 26, row 8 by Touch's formula, beside the field at (27, 8).
                // Four frames of Right take one from stats[9].
                Place(26 * 16, 9 * 16 - 24);
                game.Hold("Right", 4);
                Assert.Equal(life - 1, Player.stats[9].value);
                Give((int)Creature.FLASHOBJ);
                Place(25 * 16, 9 * 16 - 24);
                Player.direction = 2;
                Player.stats[13].value = 0;
                // Cell (27, 8) is recorded before each of four Alt_L presses and once after the
                // last. The array therefore shows each hit's step: 51, 56, 57, 58 and then 36.
                byte[] steps = new byte[5];
                for (int i = 0; i < 4; i++)
                {
                    steps[i] = Global.map.grid[27, 8];
                    game.Hold("Alt_L", 2);
                    game.Frames(6);
                }
                steps[4] = Global.map.grid[27, 8];
                Assert.Equal(new byte[] { 51, 56, 57, 58, 36 }, steps);
            });
        }

        [Fact]
        public void ButtonsInTheirOrderOpenTheMagicDoorAndAWrongOneStartsAgain()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "BALLOON");
                // Button(k) assumes the buttons follow the first REDBUT entry in the creature
                // list, in their order.
                int first = Find((int)Creature.REDBUT);
                creature_list_node_object Button(int k) => Global.map.list.list[first + k];
                void Jump(int k)
                {
                    // y 456 is row 29 by Touch's formula. Control_L is held for six frames, and 16
                    // more frames let the jump finish.
                    Place(Button(k).x, 480 - 24);
                    game.Hold("Control_L", 6);
                    game.Frames(16);
                }
                Jump(0);
                // Hitting button 2 right after button 0 puts button 0's stats[14] back to 0.
                Jump(2);
                Assert.Equal(0, Button(0).stats[14].value);
                // Hit in order, each button's stats[14] becomes 1, and after the fifth the cells
                // (10, 4) and (10, 5) read 36.
                for (int k = 0; k < 5; k++)
                {
                    Jump(k);
                    Assert.Equal(1, Button(k).stats[14].value);
                }
                Assert.Equal(36, Global.map.grid[10, 4]);
                Assert.Equal(36, Global.map.grid[10, 5]);
            });
        }

        [Fact]
        public void TwentyThousandPointsBankALife()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // 19990 plus the gem's 25 is 20015. stats[15].maximum counts one banked life, and
                // the value keeps the 15 left over.
                Player.stats[15].value = 19990;
                Touch(game, 33, 18);
                Assert.Equal(1, Player.stats[15].maximum);
                Assert.Equal(15, Player.stats[15].value);
            });
        }
    }
}
