/*
 * Drives conversations in a live game. Each test starts a map and puts the player against a
 * talking creature or item. It then checks the window text through Read, picks answers with
 * Choose, and checks the effects on inventory, stats, tiles or the creature's stats[8]. WalkInto
 * holds Right through xdotool until Playing turns false, which is when a window has taken over.
 * Creatures are found by kind with Find and read from Global.map.list.list by index.
 */
using ElflandReloaded;
using Tests.Host;
using Xunit;
using static Tests.Host.PlayHost;

namespace GameTests
{
    /// <summary>
    /// Touching a creature that talks opens its window, and what it says does what it says.
    /// </summary>
    [Collection("Elfland")]
    public class TalkTests
    {
        /// <summary>
        /// Puts the player on a creature's floor, over it, and walks on until a window opens.
        /// </summary>
        static void WalkInto(ElflandReloaded.ElflandReloaded game, int index)
        {
            creature_list_node_object creature = Global.map.list.list[index];
            // stats[14] is reset to 0 before each approach, so repeated WalkInto calls on one
            // creature start from the same state.
            creature.stats[14].value = 0;
            // Takes shape y_size times 8 as the creature's height and sets the player's y 24 above
            // that bottom. For example, y_size 4 gives creature.y + 8.
            Place(creature.x, creature.y + Shapes.creature_shape.shape[creature.shape_number].y_size * 8 - 24);
            GameHost.Xdotool("keydown Right");
            // Waits at most 20 frames, and Right is released whether or not a window opened.
            game.FramesUntil(() => !Playing(game), 20);
            GameHost.Xdotool("keyup Right");
        }

        [Fact]
        public void GrandElfGivesTheGatePassOnce()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                WalkInto(game, Find((int)Creature.GRANDELF));
                Assert.True(Read(game, "I'm glad you came"));
                Assert.Equal(1, Count((int)Creature.GATEPASS));
                // A second talk shows the same words and leaves one pass, not two.
                WalkInto(game, Find((int)Creature.GRANDELF));
                Assert.True(Read(game, "I'm glad you came"));
                Assert.Equal(1, Count((int)Creature.GATEPASS));
            });
        }

        [Fact]
        public void BerryRequestTakesABerryForItsSecret()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                int elf = -1;
                // Picks the creature whose stats[8] is 4, starting from index 1; if several match,
                // the last one wins.
                for (int i = 1; i < Global.map.list.total_creatures; i++)
                    if (Global.map.list.list[i].stats[8].value == 4)
                        elf = i;
                WalkInto(game, elf);
                Assert.True(Read(game, "retrieve"));
                // The first talk moves stats[8] from 4 to 15.
                Assert.Equal(15, Global.map.list.list[elf].stats[8].value);
                Give((int)Creature.FLASHOBJ);
                int berries = Count((int)Creature.FLASHOBJ);
                long score = Player.stats[15].value;
                WalkInto(game, elf);
                // The second talk offers a choice, and Yes trades one berry for at least 25 points
                // and sets stats[8] to 0.
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Yes")));
                game.Choose("Yes");
                Assert.True(Read(game, "For your kindness"));
                Assert.Equal(berries - 1, Count((int)Creature.FLASHOBJ));
                Assert.True(Player.stats[15].value >= score + 25);
                Assert.Equal(0, Global.map.list.list[elf].stats[8].value);
            });
        }

        [Fact]
        public void CloudManBlessesWithMoreLife()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                short life = Player.stats[9].maximum;
                WalkInto(game, Find((int)Creature.CLOUDMAN));
                Assert.True(Read(game, ""));
                // The maximum of stats[9] rises by exactly the player level.
                Assert.Equal(life + Global.player_level, Player.stats[9].maximum);
            });
        }

        [Fact]
        public void TollmanLowersTheBridgeForTenGems()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "GORGIMER");
                short x = 0, y = 0;
                // Global.map.find reports a tile 35 cell through x and y, and fails the test if
                // there is none.
                Assert.True(Global.map.find(35, ref x, ref y));
                Give((int)Creature.GEMOBJ, 10);
                WalkInto(game, Find((int)Creature.TOLLMAN));
                game.Choose("10 Gems");
                // After the choice, frames run until play resumes or another window opens.
                Assert.True(game.FramesUntil(() => Playing(game) || ElflandHost.WindowLines().Count > 0));
                Read(game, "");
                Assert.Equal(0, Count((int)Creature.GEMOBJ));
                // The cell above the found tile becomes 36 and the cell to its right becomes 34.
                Assert.Equal(36, Global.map.grid[x, y - 1]);
                Assert.Equal(34, Global.map.grid[x + 1, y]);
            });
        }

        [Fact]
        public void GoodRatTradesATipForCheese()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "ROPE");
                int rat = Find((int)Creature.GOODRAT);
                WalkInto(game, rat);
                Assert.True(Read(game, "find me some cheese"));
                Give((int)Creature.CHEESE);
                WalkInto(game, rat);
                // Waits up to 20 frames for the cheese to go or the rat's stats[8] to reach 2,
                // before reading what follows.
                game.FramesUntil(() => Count((int)Creature.CHEESE) == 0 || Global.map.list.list[rat].stats[8].value == 2, 20);
                Read(game, "");
                Assert.Equal(0, Count((int)Creature.CHEESE));
                // A third talk gives the tip.
                WalkInto(game, rat);
                Assert.True(Read(game, "jump directly on top of its biggest"));
            });
        }

        [Theory]
        [InlineData("COUNTRY", (int)Creature.TURTLE)]
        [InlineData("ROPE", (int)Creature.SQUID)]
        public void RidesOfferTheirBackAndCarryThePlayer(string map, int rider)
        {
            ElflandHost.Run(game =>
            {
                Start(game, map);
                int index = Find(rider);
                creature_list_node_object ride = Global.map.list.list[index];
                // Standing 30 pixels above the ride shows its offer, and 24 above puts the player
                // on its back.
                Place(ride.x + 4, ride.y - 30);
                Assert.True(Read(game, "ride on"));
                Place(ride.x + 4, ride.y - 24);
                game.Frames(1);
                // The start positions are copied, so the later checks measure movement from this
                // frame.
                int x = ride.x, y = ride.y, px = Player.x, py = Player.y;
                // Waits up to 60 frames for the ride to move 4 pixels, counting both axes. The
                // player's movement must then have the same sign as the ride's on each axis.
                game.FramesUntil(() => System.Math.Abs(ride.x - x) + System.Math.Abs(ride.y - y) >= 4, 60);
                Assert.Equal(System.Math.Sign(ride.x - x), System.Math.Sign(Player.x - px));
                Assert.Equal(System.Math.Sign(ride.y - y), System.Math.Sign(Player.y - py));
            });
        }

        [Fact]
        public void ArmourFitsAndMakesTheElfAKnight()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "ARMOR");
                int armour = Find((int)Creature.ARMOR);
                creature_list_node_object piece = Global.map.list.list[armour];
                // Touching the armour from 8 pixels to its left turns the player into a KNIGHT and
                // removes the armour from the creature list.
                Place(piece.x - 8, piece.y);
                Assert.True(Read(game, "Gorgimer's armor"));
                Assert.Equal((short)Creature.KNIGHT, Player.creature_number);
                Assert.Equal(-1, Find((int)Creature.ARMOR));
            });
        }

        [Fact]
        public void GorgimerThrowsTheElfDownAndTradesTheCrystalForTheArmour()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "GORGIMER");
                int gorgimer = Find((int)Creature.GORGIMER);
                creature_list_node_object him = Global.map.list.list[gorgimer];
                Place(him.x - 15, him.y);
                Assert.True(Read(game, "Visitors NOT Welcome"));
                // Within 20 frames the player ends at least 80 pixels below Gorgimer's y, and his
                // stats[8] reads 2.
                Assert.True(game.FramesUntil(() => Player.y >= him.y + 80, 20));
                Assert.Equal(2, Global.map.list.list[gorgimer].stats[8].value);

                // The KNIGHT form is set directly instead of fetching the armour first.
                Player.creature_number = (short)Creature.KNIGHT;
                Place(him.x - 15, him.y);
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Yes")));
                game.Choose("Yes");
                Read(game, "");
                // Stops at x 928 or once the crystal arrives. The crystal must be there, and the
                // player's form must be back to Global.player_kind.
                Assert.True(game.FramesUntil(() => Player.x == 928 || Count((int)Creature.CRYSTAL) == 1, 20));
                Assert.Equal(1, Count((int)Creature.CRYSTAL));
                Assert.Equal(Global.player_kind, Player.creature_number);
            });
        }

        [Fact]
        public void InventorBuildsTheBalloonFromItsParts()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "INVENTOR");
                // The creature found as Creature.TOLLMAN is the one talked to on this map.
                int inventor = Find((int)Creature.TOLLMAN);
                WalkInto(game, inventor);
                Assert.True(Read(game, ""));
                Give((int)Creature.ROPE);
                Give((int)Creature.BOARD);
                Give((int)Creature.BALLOON);
                WalkInto(game, inventor);
                // With rope, board and balloon given, the next talk sets its stats[8] to 4 within
                // 20 frames.
                Assert.True(game.FramesUntil(() => Global.map.list.list[inventor].stats[8].value == 4, 20));
                WalkInto(game, inventor);
                Assert.True(Read(game, "You got the air balloon parts"));
                // The built parts are consecutive list entries, AIR1 and AIR2 just before AIR3, so
                // AIR3 must lie past index 2 for both earlier indexes to be checked.
                int board = Find((int)Creature.AIR3);
                Assert.True(board > 2);
                Assert.Equal(new[] { (short)Creature.AIR1, (short)Creature.AIR2 },
                    new[] { Global.map.list.list[board - 2].creature_number, Global.map.list.list[board - 1].creature_number });
                Assert.Equal(0, Count((int)Creature.ROPE));
            });
        }
    }
}
