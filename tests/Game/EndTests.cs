/*
 * Plays whole games through ElflandHost to check how a run ends: a hit from a creature, death with
 * the game-over popup and the high-score step after it, and the ending reached with the crystal.
 * Trial mode is shared static state that decides whether a high score can be saved. The
 * bought-game test turns it off and sets it back in finally, so later tests in the Elfland
 * collection meet trial mode again. Die is the common route to the popup.
 */
using System.IO;
using ElflandReloaded;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Media;
using Tests.Host;
using Xunit;
using static Tests.Host.PlayHost;

namespace GameTests
{
    /// <summary>
    /// Hits, death and the high score that follows, and winning.
    /// </summary>
    [Collection("Elfland")]
    public class EndTests
    {
        /// <summary>
        /// Sets life to 1 and stat 12 to 0, puts tile 73 at 30,30 and places the elf at pixel
        /// 480,472, which is tile column 30 at 16 pixels a tile. It then waits up to 40 frames for
        /// the game-over popup and dismisses it with Escape.
        /// </summary>
        static void Die(ElflandReloaded.ElflandReloaded game)
        {
            Player.stats[9].value = 1;
            Player.stats[12].value = 0;
            Global.map.put(73, 30, 30);
            Place(30 * 16, 472);
            Assert.True(game.FramesUntil(() => Global.game_over_popup, 40));
            game.Key("Escape");
        }

        [Fact]
        public void HitCostsLifeWithRumbleAndTheOuchAtTheElfsPitch()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "COUNTRY");
                // Turned on for this test only; finally turns it off even when an assert fails, so
                // later tests see the option as before.
                Global.options.joystick_on = true;
                try
                {
                    short life = Player.stats[9].value;
                    int snake = Find((int)Creature.SPRING);
                    Player.stats[12].value = 0;
                    // The elf is put 8 pixels above the first SPRING in the map's creature list,
                    // so contact must come within the next 10 frames.
                    Place(Global.map.list.list[snake].x, Global.map.list.list[snake].y - 8);
                    Assert.True(game.FramesUntil(() => Player.stats[9].value < life, 10));
                    Assert.True(Global.vibration > 0);
                    Assert.True(Find((int)Creature.REDBANG) > 0);
                    // The sound list keeps its cues in a private field, read here by reflection to
                    // confirm an OUCH cue was started.
                    System.Collections.Generic.List<Microsoft.Xna.Framework.Audio.Cue> cues = (System.Collections.Generic.List<Microsoft.Xna.Framework.Audio.Cue>)
                        typeof(sound_list_object).GetField("cues", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Global.sound_list);
                    Assert.Contains(cues, cue => cue.Name == "OUCH");
                }
                finally
                {
                    Global.options.joystick_on = false;
                }
            });
        }

        [Fact]
        public void DeathShowsGameOverAndTheTrialRefusesTheHighScore()
        {
            ElflandHost.Run(game =>
            {
                Start(game);
                // This score must then be missing from easy_high, because trial mode refuses to
                // save it.
                Player.stats[15].value = 777;
                Die(game);
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("You cannot save high scores in trial mode!")));
                game.Choose("Continue Without Saving");
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Start New Game")));
                Assert.DoesNotContain(777L, Global.easy_high.score);
            });
        }

        [Fact]
        public void BoughtGameRecordsTheHighScoreUnderTheTypedName()
        {
            ElflandHost.Run(game =>
            {
                // Trial mode is static and shared by every test in the collection, hence the reset
                // to true in finally.
                Guide.SetTrialModeForTest(false);
                try
                {
                    Start(game);
                    // Removing the table file first means the load below can only find what this
                    // death wrote at rank 0.
                    File.Delete(Path.Combine(ElflandHost.StorageFolder, "ELFLAND1.EAS"));
                    Player.stats[15].value = 888;
                    // The next Guide keyboard call returns this text, standing for the player
                    // typing the name.
                    Guide.QueueKeyboardInputForTest("Fastest Elf");
                    Die(game);
                    Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Normal Difficulty High Score List")));
                    Assert.Contains(ElflandHost.WindowLines(), line => line.Contains("Fastest Elf") && line.EndsWith("888"));
                    // Return leaves the list, and a fresh high_score_object then reads the saved
                    // table back from the file.
                    game.Key("Return");
                    high_score_object table = new high_score_object();
                    table.load("ELFLAND1.EAS");
                    Assert.Equal("Fastest Elf", table.name[0]);
                    Assert.Equal(888, table.score[0]);
                    Assert.Equal("Fastest Elf 888 on Normal", Global.lastHighScoreString);
                }
                finally
                {
                    Guide.SetTrialModeForTest(true);
                }
            });
        }

        [Fact]
        public void CrystalAtTheEndBringsTheKidWhoEndsTheGame()
        {
            ElflandHost.Run(game =>
            {
                Start(game, "COUNTRY");
                Give((int)Creature.CRYSTAL);
                short score = Player.stats[15].value;
                // With the crystal held, the elf starts at tile column 114 and walks right for 8
                // frames. That must bring an FMALEKID at pixel 2016 (column 126) and set grid cell
                // 116,10 to 1.
                Place(114 * 16, 472);
                game.Hold("Right", 8);
                int kid = Find((int)Creature.FMALEKID);
                Assert.True(kid > 0);
                Assert.Equal(2016, Global.map.list.list[kid].x);
                Assert.Equal(1, Global.map.grid[116, 10]);
                // The key is held through xdotool so it stays down across the up to 60 frames
                // until play stops. keyup follows whether or not play stopped in time.
                GameHost.Xdotool("keydown Right");
                game.FramesUntil(() => !Playing(game), 60);
                GameHost.Xdotool("keyup Right");
                Assert.Same(game.WinSong, MediaPlayer.Queue.ActiveSong);
                Assert.True(Read(game, "Congratulations"));
                // The score is read as value plus maximum times 20000, so the 5000 bonus is found
                // even when it carries into maximum. For example, 18000 plus 5000 reads back as
                // value 3000 with maximum 1.
                Assert.Equal(score + 5000, Player.stats[15].value + Player.stats[15].maximum * 20000);
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("You cannot save high scores in trial mode!")));
                game.Choose("Continue Without Saving");
            });
        }
    }
}
