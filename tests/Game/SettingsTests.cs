/*
 * Round-trips options_object and high_score_object through files on the chosen storage device.
 * Each test fills an object, saves it under a test name, and loads it into a fresh object to
 * compare. Other tests load a missing, short or out-of-range file and check what comes back.
 * ElflandHost.ChooseDevice runs first wherever a file is read or written. Global.error must stay
 * clear after these loads.
 */
using System.IO;
using ElflandReloaded;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The options file and the high score tables.
    /// </summary>
    [Collection("Elfland")]
    public class SettingsTests
    {
        [Fact]
        public void OptionsSaveAndLoadBack()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                options_object options = new options_object();
                options.init();
                options.rumble_on = false;
                options.sound_volume = 0.4f;
                // Both objects take music_volume from Global.options before save and load, as the
                // other options tests here also do.
                options.music_volume = Global.options.music_volume;
                options.safe_scale = 0.9f;
                Assert.True(options.save("TEST.CFG"));

                options_object loaded = new options_object();
                loaded.init();
                loaded.music_volume = options.music_volume;
                loaded.load("TEST.CFG");
                Assert.False(loaded.rumble_on);
                Assert.Equal(0.4f, loaded.sound_volume);
                Assert.Equal(0.9f, loaded.safe_scale);
                // Both asserted offsets fit (1 - scale) * 640: 0.1 * 640 = 64 here, and 0.2 * 640
                // = 128 after the zoom test's fallback to 0.8.
                Assert.Equal(64, loaded.safe_offset.X);
                Assert.False(Global.error.error());
            });
        }

        [Theory]
        [InlineData("NONE.CFG", null)]
        [InlineData("SHORT.CFG", new byte[] { 1, 2, 3 })]
        public void UnreadableOptionsFallBackToTheDefaults(string name, byte[] content)
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                // The null row leaves no file at all, and the other row writes a file of only
                // three bytes.
                if (content != null)
                    File.WriteAllBytes(Path.Combine(ElflandHost.StorageFolder, name), content);
                // init() is not called, and rumble_on and safe_scale are set away from true and
                // 1.0, so the asserts show that load itself restored the defaults.
                options_object options = new options_object();
                options.rumble_on = false;
                options.safe_scale = 0.9f;
                options.music_volume = Global.options.music_volume;
                options.load(name);
                Assert.True(options.rumble_on);
                Assert.Equal(1.0f, options.safe_scale);
                Assert.False(Global.error.error());
            });
        }

        [Fact]
        public void ZoomOutsideItsRangeLoadsAsEightyPercent()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                options_object options = new options_object();
                options.init();
                // A zoom of 0.5 is saved as is, and loading turns it into 0.8 with the matching
                // offset rather than keeping it.
                options.safe_scale = 0.5f;
                options.music_volume = Global.options.music_volume;
                Assert.True(options.save("ZOOM.CFG"));
                options.load("ZOOM.CFG");
                Assert.Equal(0.8f, options.safe_scale);
                Assert.Equal(128, options.safe_offset.X);
            });
        }

        [Fact]
        public void HighScoreTakesItsRankKeepsTheOrderAndSurvivesSaving()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                high_score_object table = new high_score_object();
                table.init();
                // Ranks are 1-based: 500 enters first and 300 second.
                Assert.Equal(1, table.add(500));
                Assert.Equal(2, table.add(300));
                // check_add reports a rank without inserting. 400 would be second, and a tie with
                // the stored 300 ranks below it, at third.
                Assert.Equal(2, table.check_add(400));
                Assert.Equal(3, table.check_add(300));
                Assert.Equal(2, table.add(400));
                // A name is set so that the load compares names as well as scores.
                table.name[1] = "Elfita";
                // Slots not yet used hold 0.
                Assert.Equal(new long[] { 500, 400, 300, 0 }, table.score[0..4]);
                Assert.True(table.save("TEST.NOR"));

                high_score_object loaded = new high_score_object();
                loaded.load("TEST.NOR");
                Assert.Equal(table.score, loaded.score);
                Assert.Equal(table.name, loaded.name);
            });
        }

        [Fact]
        public void FullTableTakesOnlyABetterScoreAndDropsTheLast()
        {
            ElflandHost.Run(game =>
            {
                high_score_object table = new high_score_object();
                table.init();
                // Adds 1000 down to 100, filling all ten slots.
                for (int i = 10; i > 0; i--)
                    table.add(i * 100);
                // A result of 0 means the score does not enter. A tie with the last 100 and a
                // lower 50 are both refused, while 150 takes rank 10 and pushes 100 out.
                Assert.Equal(0, table.check_add(100));
                Assert.Equal(0, table.add(50));
                Assert.Equal(10, table.add(150));
                Assert.Equal(150, table.score[9]);
            });
        }

        [Fact]
        public void MissingTableLoadsTheDefaultRows()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                high_score_object table = new high_score_object();
                // The 999 added first shows that loading a missing file replaces the rows: all ten
                // scores return to 0, and name[0] holds the default name.
                table.add(999);
                table.load("NONE.EAS");
                Assert.Equal(new long[10], table.score);
                Assert.Equal("Pinewood Pixel Studio", table.name[0]);
            });
        }
    }
}
