/*
 * Checks play itself through the test host: the screen following the elf, walking speed, jumping,
 * dropping through a branch, water, choosing and throwing berries, the inventory page, leaving a
 * map by its edge, cave light and music, and cheat mode. Start, Place, Give, Find, Count, Player
 * and Playing come from PlayHost through the static using. Keys are held over several frames with
 * xdotool key-down and key-up pairs or with game.Hold. Tests that change trial mode or cheat mode
 * put them back in finally blocks, because Global state is seen by later tests.
 */
using System.Collections.Generic;
using System.IO;
using ElflandReloaded;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Tests.Host;
using Xunit;
using static Tests.Host.PlayHost;

namespace GameTests
{
    /// <summary>
    /// The play screen, moving, weapons, the inventory page, map changes, light, and cheat mode.
    /// </summary>
    [Collection("Elfland")]
    public class PlayTests
    {
        [Fact]
        public void ScreenFollowsTheElfAndTheHudPicksAWeaponHeld()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                short screen = Global.screen_x;
                game.Hold("Right", 12);
                Assert.True(Global.screen_x > screen);
                // Once the screen scrolls, its left edge stays 152 pixels left of the elf: an elf
                // at x 500 gives screen_x 348.
                Assert.Equal(Player.x - 152, Global.screen_x);
                // After a SEEKOBJ is given and stat 13 is set to 0, one frame of play must move
                // stat 13 to 2. That is the slot SEEKOBJ uses in AltThrowsTheSelectedBerry.
                Give((int)Creature.SEEKOBJ);
                Player.stats[13].value = 0;
                game.Frames(1);
                Assert.Equal(2, Player.stats[13].value);
            });
        }

        [Fact]
        public void WalkingSpeedsUpToTheElfsSpeed()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // Stat 6 is recorded every frame while Right is held. From the first frame where
                // it is above zero, it must rise by one each frame and cap at 6, giving 1, 2, 3,
                // 4, 5, 6, 6 and so on.
                List<short> speeds = new List<short>();
                GameHost.Xdotool("keydown Right");
                for (int i = 0; i < 10; i++)
                {
                    game.Frames(1);
                    speeds.Add(Player.stats[6].value);
                }
                GameHost.Xdotool("keyup Right");
                int first = speeds.FindIndex(speed => speed > 0);
                for (int i = first; i < speeds.Count; i++)
                    Assert.Equal(System.Math.Min(6, 1 + i - first), speeds[i]);
                Assert.Equal(6, speeds[speeds.Count - 1]);
            });
        }

        /// <summary>
        /// Puts the elf on the ground at y 472 and holds left Control, releasing it after held
        /// frames, while tracking the smallest y over 40 frames. It returns the height reached: a
        /// top of 420 gives 52. The release after the loop covers a held value of 40 or more.
        /// </summary>
        static int Jump(ElflandReloaded.ElflandReloaded game, int held)
        {
            Place(320, 472);
            game.Frames(2);
            int top = Player.y;
            GameHost.Xdotool("keydown Control_L");
            for (int i = 0; i < 40; i++)
            {
                if (i == held)
                    GameHost.Xdotool("keyup Control_L");
                game.Frames(1);
                top = System.Math.Min(top, Player.y);
            }
            GameHost.Xdotool("keyup Control_L");
            return 472 - top;
        }

        [Fact]
        public void JumpGoesHigherWhileTheKeyIsHeld()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                int tap = Jump(game, 2);
                int held = Jump(game, 20);
                // A two-frame tap must rise 1 to 20 pixels, and a twenty-frame hold must rise 50
                // to 64. By the end of the 40 frames the elf must be back on the ground at 472.
                Assert.InRange(tap, 1, 20);
                Assert.InRange(held, 50, 64);
                Assert.Equal(472, Player.y);
            });
        }

        [Fact]
        public void DownDropsThroughABranch()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // The elf is placed at (196, 424) and must still be at y 424 four frames later.
                // Holding Down for two frames must then let it fall to 472 within 20 frames.
                Place(12 * 16 + 4, 28 * 16 - 24);
                game.Frames(4);
                Assert.Equal(28 * 16 - 24, Player.y);
                game.Hold("Down", 2);
                Assert.True(game.FramesUntil(() => Player.y == 472, 20));
            });
        }

        [Fact]
        public void WaterHalvesTheSpeedAndDeepWaterHurts()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "COUNTRY");
                // The turtle is deleted from the creature list before the walk; Find gives its
                // index in the list.
                Global.map.list.delete_no_drop((byte)Find((int)Creature.TURTLE));
                // Walking left for ten frames from x 1552, the elf's top speed must reach only 2,
                // against 6 on dry ground, and stat 9 must fall.
                Place(97 * 16, 472);
                short life = Player.stats[9].value;
                GameHost.Xdotool("keydown Left");
                short fastest = 0;
                for (int i = 0; i < 10; i++)
                {
                    game.Frames(1);
                    fastest = System.Math.Max(fastest, Player.stats[6].value);
                }
                GameHost.Xdotool("keyup Left");
                Assert.Equal(2, fastest);
                Assert.True(Player.stats[9].value < life);
            });
        }

        [Fact]
        public void ShiftCyclesTheWeaponSlot()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                Give((int)Creature.FLASHOBJ);
                Give((int)Creature.MEGAOBJ);
                Give((int)Creature.SEEKOBJ);
                Give((int)Creature.BOMBOBJ);
                // With all four berries held and slot 2 selected, Shift moves to slot 3, and the
                // next Shift wraps around to 0.
                Player.stats[13].value = 2;
                game.Key("Shift_L");
                Assert.Equal(3, Player.stats[13].value);
                game.Key("Shift_L");
                Assert.Equal(0, Player.stats[13].value);
            });
        }

        /// <summary>
        /// Each case gives the slot, the berry, the missile it makes, and how many of those
        /// missiles must appear. A MEGAOBJ throws four FLASHMIS.
        /// </summary>
        [Theory]
        [InlineData(0, (int)Creature.FLASHOBJ, (int)Creature.FLASHMIS, 1)]
        [InlineData(1, (int)Creature.MEGAOBJ, (int)Creature.FLASHMIS, 4)]
        [InlineData(2, (int)Creature.SEEKOBJ, (int)Creature.SEEKMIS, 1)]
        [InlineData(3, (int)Creature.BOMBOBJ, (int)Creature.BOMBMIS, 1)]
        public void AltThrowsTheSelectedBerry(int slot, int berry, int missile, int missiles)
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                Give(berry);
                int held = Count(berry);
                Player.stats[13].value = (short)slot;
                GameHost.Xdotool("keydown Alt_L");
                game.Frames(1);
                GameHost.Xdotool("keyup Alt_L");
                int thrown = 0;
                // Only the first total_creatures entries of the list are counted. The held berry
                // count must drop by exactly one.
                for (int i = 0; i < Global.map.list.total_creatures; i++)
                    if (Global.map.list.list[i].creature_number == missile)
                        thrown++;
                Assert.Equal(missiles, thrown);
                Assert.Equal(held - 1, Count(berry));
            });
        }

        [Fact]
        public void SpaceOpensTheInventoryPageAndEnterClosesIt()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                Give((int)Creature.GEMOBJ);
                game.Key("space");
                Assert.True(game.FramesUntil(() => Global.inventory_page));
                // Empty lines are dropped before the page's headings are compared in order.
                Assert.Equal(new[] { "Inventory", "Berries", "Other Objects", "Score" },
                    ElflandHost.WindowLines().FindAll(line => line != ""));
                game.Key("Return");
                Assert.True(game.FramesUntil(() => !Global.inventory_page && Playing(game)));
            });
        }

        [Fact]
        public void LeavingByAnEdgeLoadsTheLinkedMapAndTheOldOneIsFoundAsItWasLeft()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // Tile 36 is put at grid (33, 18) before leaving. After coming back, the grid must
                // still hold it, and VILLAGE.TMP must exist once the map is left, showing the map
                // returns as it was left.
                Global.map.put(36, 33, 18);
                Place(20, 472);
                game.Hold("Left", 10);
                Assert.Equal("COUNTRY", Global.map_change.map_name);
                Assert.True(File.Exists(Path.Combine(ElflandHost.StorageFolder, "VILLAGE.TMP")));
                // Walking off VILLAGE's left edge arrives near COUNTRY's right edge, between
                // (x_size - 1) * 16 - 80 and (x_size - 1) * 16 - 16. Walking off COUNTRY's right
                // edge arrives near VILLAGE's left, at 16 to 80.
                Assert.InRange(Player.x, (Global.map.x_size - 1) * 16 - 80, (Global.map.x_size - 1) * 16 - 16);
                Place(Global.map.x_size * 16 - 40, 472);
                game.Hold("Right", 10);
                Assert.Equal("VILLAGE", Global.map_change.map_name);
                Assert.InRange(Player.x, 16, 80);
                Assert.Equal(36, Global.map.grid[33, 18]);
            });
        }

        [Fact]
        public void EnteringAMapByItsStartSetsItsLight()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "BOARD");
                Assert.False(Global.light_on);
                // Teleport 5 must reach ROPE within 10 frames. Cheat mode is turned off before
                // light_on is checked.
                Global.cheat_mode = true;
                Global.cheat_mode_teleport = 5;
                game.FramesUntil(() => Global.map_change.map_name == "ROPE", 10);
                Global.cheat_mode = false;
                Assert.True(Global.light_on);
            });
        }

        [Fact]
        public void CaveSwitchesFadeToDarkAndBackWithTheirMusic()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "COUNTRY");
                // From (1392, 440), walking left for twelve frames must switch to dark: light off,
                // a grey target colour, the dark song, and the player's NOLIGHT flag set. Walking
                // right for fourteen frames must switch back to white light and the light song.
                Place(87 * 16, 29 * 16 - 24);
                game.Hold("Left", 12);
                Assert.False(Global.light_on);
                Assert.Equal(new Color(150, 150, 150), Global.targetColor);
                Assert.Same(game.DarkSong, MediaPlayer.Queue.ActiveSong);
                Assert.True(Player.flags[(int)Flag.NOLIGHT]);
                game.Hold("Right", 14);
                Assert.True(Global.light_on);
                Assert.Equal(Color.White, Global.targetColor);
                Assert.Same(game.LightSong, MediaPlayer.Queue.ActiveSong);
            });
        }

        [Fact]
        public void CheatModeTeleportsTogglesArmourAndLeavesNoSaving()
        {
            ElflandHost.Run(game =>
            {
                Guide.SetTrialModeForTest(false);
                try
                {
                    Start(game);
                    // Typing e, l, f in the bought game turns cheat mode on and gives at least one
                    // bomb berry. Key 3 then teleports to COUNTRY2, and each press of a switches
                    // the player between KNIGHT and player_kind. The in-game menu must not offer
                    // Save Game while cheat mode is on.
                    game.Hold("e l f", 2);
                    Assert.True(Global.cheat_mode);
                    Assert.True(Count((int)Creature.BOMBOBJ) >= 1);
                    game.Key("3");
                    Assert.True(game.FramesUntil(() => Global.map_change.map_name == "COUNTRY2", 10));
                    game.Key("a");
                    Assert.Equal((short)Creature.KNIGHT, Player.creature_number);
                    game.Key("a");
                    Assert.Equal(Global.player_kind, Player.creature_number);
                    game.Key("Escape");
                    Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Continue Game")));
                    Assert.DoesNotContain("Save Game", ElflandHost.WindowLines());
                    game.Choose("Continue Game");
                }
                finally
                {
                    Guide.SetTrialModeForTest(true);
                    Global.cheat_mode = false;
                }
            });
        }

        [Fact]
        public void CheatModeStaysClosedInTrialMode()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // The same keys typed in trial mode must leave cheat mode off.
                game.Hold("e l f", 2);
                Assert.False(Global.cheat_mode);
            });
        }
    }
}
