/*
 * Drives the main menu through the test host the way a player would, with key presses and menu
 * choices, and checks what each entry does: continuing, saving, restoring, starting anew, options,
 * reading pages, the entries kept for the bought game, and the ways the program ends. Each test
 * runs inside ElflandHost.Run. Tests that need the in-game menu first start a game and open it
 * with InGameMenu. Trial mode is on by default, and Bought turns it off for one action only. Tests
 * that change static Global flags reset them in finally blocks, because later tests in the same
 * collection see the same Global state.
 */
using System.IO;
using ElflandReloaded;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The jobs of the main menu, chosen with the keys as a player does.
    /// </summary>
    [Collection("Elfland")]
    public class MenuTests
    {
        /// <summary>
        /// Starts a new game, presses Escape, and waits frames until the window lists "Continue
        /// Game", so callers can choose menu entries at once. The result of the wait is not
        /// asserted here, so a menu that never opens shows up as a failure in the caller's next
        /// step.
        /// </summary>
        static void InGameMenu(ElflandReloaded.ElflandReloaded game)
        {
            ElflandHost.NewGame(game);
            game.Key("Escape");
            game.FramesUntil(() => ElflandHost.WindowLines().Contains("Continue Game"));
        }

        /// <summary>
        /// Turns trial mode off while play runs. The finally turns it back on even when an
        /// assertion inside play throws, so a failing test cannot leave later tests in the bought
        /// state.
        /// </summary>
        static void Bought(System.Action play)
        {
            Guide.SetTrialModeForTest(false);
            try
            {
                play();
            }
            finally
            {
                Guide.SetTrialModeForTest(true);
            }
        }

        /// <summary>
        /// Returns whether the window lists the line within FramesUntil's frame limit; callers wrap
        /// the result in Assert.True.
        /// </summary>
        static bool Shows(ElflandReloaded.ElflandReloaded game, string line)
        {
            return game.FramesUntil(() => ElflandHost.WindowLines().Contains(line));
        }

        [Fact]
        public void ContinueGameGoesBackToThePlay()
        {
            ElflandHost.Run(game =>
            {
                InGameMenu(game);
                // Entry 0 of the creature list is the player. Its x is recorded before continuing,
                // so any movement after Right is held for six frames proves play resumed.
                short x = Global.map.list.list[0].x;
                game.Choose("Continue Game");
                // Right is sent as a separate key-down and key-up through xdotool, so the game
                // sees the key held across several frames rather than a single tap.
                GameHost.Xdotool("keydown Right");
                game.Frames(6);
                GameHost.Xdotool("keyup Right");
                game.Frames(2);
                Assert.True(Global.map.list.list[0].x > x);
            });
        }

        [Fact]
        public void SaveInTrialModeIsRefused()
        {
            ElflandHost.Run(game =>
            {
                InGameMenu(game);
                game.Choose("Save Game");
                // In trial mode, choosing the first save slot must be refused and unlocking
                // offered instead. After "Continue Without Saving", no VILLAGE.0 map file may
                // exist in storage.
                game.Choose(Global.map_change.save_game_name[0]);
                Assert.True(Shows(game, "You cannot save games in trial mode!"));
                Assert.Contains("Unlock Game", ElflandHost.WindowLines());
                game.Choose("Continue Without Saving");
                Assert.True(Shows(game, "Continue Game"));
                Assert.False(File.Exists(Path.Combine(ElflandHost.StorageFolder, "VILLAGE.0")));
            });
        }

        [Fact]
        public void SaveWritesTheVisitedMapsAndTheSlotUnderAFilteredUniqueName()
        {
            ElflandHost.Run(game => Bought(() =>
            {
                InGameMenu(game);
                // VILLAGE.1 is deleted first, so the later File.Exists check proves that this save
                // wrote it.
                File.Delete(Path.Combine(ElflandHost.StorageFolder, "VILLAGE.1"));
                // Slot 0 is renamed "Taken", and two answers are queued for the name prompt. The
                // first answer, "Taken", repeats slot 0 and must be rejected as not unique. After
                // Return, the second answer is taken.
                Global.map_change.save_game_name[0] = "Taken";
                Guide.QueueKeyboardInputForTest("Taken");
                Guide.QueueKeyboardInputForTest("My \u00e9lf game!");
                game.Choose("Save Game");
                game.Choose(Global.map_change.save_game_name[1]);
                Assert.True(Shows(game, "Name of save game must be unique!"));
                game.Key("Return");
                Assert.True(game.FramesUntil(() => Global.map_change.save_game_name[1] == "My lf game!"));
                Assert.True(Shows(game, "Continue Game"));
                Assert.True(File.Exists(Path.Combine(ElflandHost.StorageFolder, "VILLAGE.1")));
                // In ELFLAND1.SAV, the first two strings are read only to move past them. The
                // third string must be the new slot name, and the fourth must be the map name
                // "VILLAGE".
                using (BinaryReader reader = new BinaryReader(File.OpenRead(Path.Combine(ElflandHost.StorageFolder, "ELFLAND1.SAV"))))
                {
                    reader.ReadString();
                    reader.ReadString();
                    Assert.Equal("My lf game!", reader.ReadString());
                    Assert.Equal("VILLAGE", reader.ReadString());
                }
            }));
        }

        [Fact]
        public void SaveThatCannotWriteSaysSo()
        {
            ElflandHost.Run(game => Bought(() =>
            {
                InGameMenu(game);
                // A directory is created at the path where VILLAGE.2 would be written, so writing
                // that map file fails and the menu must say "Unable to save game!". The finally
                // removes the directory so the slot can be written by later tests.
                string blocked = Path.Combine(ElflandHost.StorageFolder, "VILLAGE.2");
                File.Delete(blocked);
                Directory.CreateDirectory(blocked);
                try
                {
                    game.Choose("Save Game");
                    game.Choose(Global.map_change.save_game_name[2]);
                    Assert.True(Shows(game, "Unable to save game!"));
                }
                finally
                {
                    Directory.Delete(blocked);
                }
            }));
        }

        [Fact]
        public void NewGameAsksBeforeEndingOneAndStartsAtTheVillage()
        {
            ElflandHost.Run(game =>
            {
                InGameMenu(game);
                // A COUNTRY.TMP file is written before the new game is confirmed. The last
                // assertion checks that starting the new game removed it.
                File.WriteAllBytes(Path.Combine(ElflandHost.StorageFolder, "COUNTRY.TMP"), new byte[] { 1 });
                game.Choose("Start New Game");
                Assert.True(Shows(game, "Continue and destroy current game?"));
                game.Choose("Yes");
                Assert.True(Shows(game, "Select an elf"));
                // portrait reads the talk window's private creature_number field by reflection.
                // This is the elf shown on the selection screen: 0 at first, and 1 after one Down.
                object portrait() => typeof(talk_window_object).GetField("creature_number", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Global.talk_window);
                Assert.True(game.FramesUntil(() => (short)portrait() == 0));
                game.Key("Down");
                Assert.True(game.FramesUntil(() => (short)portrait() == 1));
                game.Key("Return");
                // Return picks the elf shown, then Easy is chosen. The wait ends once play has
                // begun and the title page is gone.
                game.Choose("Easy");
                Assert.True(game.FramesUntil(() => Global.currently_in_game && !Global.title_page));
                creature_list_node_object player = Global.map.list.list[0];
                Assert.Equal("VILLAGE", Global.map_change.map_name);
                // The five shorts are compared in one assertion. The player must be creature 1 at
                // (320, 472) on VILLAGE, with stats 9 and 10 at 18 and 3.
                Assert.Equal(new short[] { 1, 320, 472, 18, 3 }, new[] { player.creature_number, player.x, player.y, player.stats[9].value, player.stats[10].value });
                Assert.Equal("Elfita", Global.player_name);
                Assert.False(File.Exists(Path.Combine(ElflandHost.StorageFolder, "COUNTRY.TMP")));
            });
        }

        [Fact]
        public void RestoreBringsBackTheSavedGameAndAnEmptySlotIsRefused()
        {
            ElflandHost.Run(game => Bought(() =>
            {
                InGameMenu(game);
                game.Choose("Continue Game");
                game.Frames(2);
                // The x position, the light and the player's NOLIGHT flag are changed before
                // saving. This lets the restore be recognised, since x 400 and light_on false
                // differ from what a new game sets up.
                Global.map.list.list[0].x = 400;
                Global.light_on = false;
                Global.map.list.list[0].flags[(int)Flag.NOLIGHT] = true;
                game.Key("Escape");
                // "Restore me" is queued as the name typed when slot 4 is saved, and it is the
                // entry chosen later on the restore list.
                Guide.QueueKeyboardInputForTest("Restore me");
                game.Choose("Save Game");
                game.Choose(Global.map_change.save_game_name[4]);
                Assert.True(Shows(game, "Continue Game"));
                // A fresh game with another elf on Hard replaces the current state, so the values
                // checked after the restore can only come from the save.
                game.Choose("Start New Game");
                game.Choose("Yes");
                game.Choose("Elfie");
                game.Choose("Hard");
                game.FramesUntil(() => Global.currently_in_game);
                game.Key("Escape");
                game.Choose("Restore Game");
                game.Choose("Yes");
                game.Choose("Restore me");
                Assert.True(game.FramesUntil(() => Global.map.list.list[0].x == 400));
                // Name, level, map and light are compared together in one assertion.
                Assert.Equal(new object[] { "Elfie", (short)2, "VILLAGE", false }, new object[] { Global.player_name, Global.player_level, Global.map_change.map_name, Global.light_on });

                game.Key("Escape");
                game.Choose("Restore Game");
                game.Choose("Yes");
                // Slot 7 is taken as a slot with no save behind it, so restoring it must report
                // "Unable to restore game!".
                game.Choose(Global.map_change.save_game_name[7]);
                Assert.True(Shows(game, "Unable to restore game!"));
            }));
        }

        [Fact]
        public void OptionsStepTheVolumesAndZoomAndAreWrittenOnLeaving()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ToMainMenu(game);
                game.Choose("Options");
                // The options list shows no Rumble line when the keyboard is used.
                Assert.DoesNotContain(ElflandHost.WindowLines(), line => line.StartsWith("Rumble"));
                float music = Global.options.music_volume;
                // The entry text is built from the current volume as a rounded percent: a volume
                // of 0.8 gives "Music Volume: 80%". Choosing it steps the volume down by 0.2, and
                // MediaPlayer.Volume must follow within 0.01.
                game.Choose("Music Volume: " + (int)System.Math.Round(music * 100) + "%");
                Assert.True(game.FramesUntil(() => System.Math.Abs(MediaPlayer.Volume - (music - 0.2f)) < 0.01f));
                // Return is pressed until the volume is near zero. At that level the music must be
                // stopped. One more press sets the volume back to 1.0 and starts playing again.
                while (Global.options.music_volume > 0.05f)
                    game.Key("Return");
                game.Frames(2);
                Assert.Equal(MediaState.Stopped, MediaPlayer.State);
                game.Key("Return");
                Assert.True(game.FramesUntil(() => MediaPlayer.State == MediaState.Playing));
                Assert.Equal(1.0f, MediaPlayer.Volume);

                // Sound volume starts at 100% here, and one choice steps it to 80%.
                game.Choose("Sound Volume: 100%");
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Sound Volume: 80%")));
                game.Choose("Zoom: " + (int)System.Math.Round(Global.options.safe_scale * 100) + "%");
                game.Frames(2);
                float zoom = Global.options.safe_scale;
                // The horizontal offset centres the zoomed screen on a width of 1280: a safe_scale
                // of 0.9 gives (1 - 0.9) / 2 * 1280 = 64.
                Assert.Equal(System.Math.Round((1 - zoom) / 2 * 1280), Global.options.safe_offset.X);
                game.Choose("Back");
                Assert.True(Shows(game, "Start New Game"));

                // A separate options_object loads ELFLAND1.CFG, so the assertions check what
                // leaving the options wrote to the file rather than the live values. Its
                // music_volume is copied from the live options before loading.
                options_object written = new options_object();
                written.music_volume = Global.options.music_volume;
                written.load("ELFLAND1.CFG");
                Assert.Equal(0.8f, written.sound_volume, 3);
                Assert.Equal(zoom, written.safe_scale, 3);

                // Going back to the main menu keeps the sound volume at the 0.8 that was chosen.
                ElflandHost.ToMainMenu(game);
                Assert.Equal(0.8f, Global.options.sound_volume, 3);
            });
        }

        [Fact]
        public void RumbleIsListedForThePadPlayer()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.BackToTitle(game);
                // After Start, either the main menu or a "Continue" prompt may appear. The prompt
                // is dismissed with A. Once the pad has been used, joystick_on must be set.
                game.Press(Buttons.Start);
                Assert.True(Shows(game, "Options") || Shows(game, "Continue"));
                if (ElflandHost.WindowLines().Contains("Continue"))
                    game.Press(Buttons.A);
                Assert.True(Shows(game, "Options"));
                Assert.True(Global.options.joystick_on);
                // DPadDown moves the selection until the current line is "Options". The loop stops
                // after 12 presses, so a missing entry cannot make it loop forever.
                for (int i = 0; i < 12 && ElflandHost.WindowLines()[Global.talk_window.current_line] != "Options"; i++)
                    game.Press(Buttons.DPadDown);
                game.Press(Buttons.A);
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Exists(line => line.StartsWith("Rumble"))));
                // B leaves the options and must go back to the main menu.
                game.Press(Buttons.B);
                Assert.True(Shows(game, "Start New Game"));
            });
        }

        [Theory]
        [InlineData("How to Play", "Keyboard control")]
        [InlineData("Credits", "Credits")]
        [InlineData("High Scores", "Hard Difficulty High Score List")]
        public void ReadingPagesTurnForwardAndBackAndClose(string entry, string heading)
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ToMainMenu(game);
                game.Choose(entry);
                Assert.True(Shows(game, heading));
                // Each reading page has more than one page. Down turns forward to page 1, Up turns
                // back to page 0, and Return closes the page to the main menu.
                Assert.True(Global.talk_window.total_pages > 1);
                game.Key("Down");
                Assert.Equal(1, Global.talk_window.current_page);
                game.Key("Up");
                Assert.Equal(0, Global.talk_window.current_page);
                game.Key("Return");
                Assert.True(Shows(game, "Start New Game"));
            });
        }

        [Fact]
        public void HighScoreTablesShowTheirDefaultRows()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ToMainMenu(game);
                game.Choose("High Scores");
                Assert.True(Shows(game, "Easy Difficulty High Score List"));
                // Row 1 of the default Easy table must end with a score of 0.
                Assert.Contains(ElflandHost.WindowLines(), line => line.StartsWith("1.  Pinewood Pixel Studio") && line.EndsWith(" 0"));
                game.Key("Return");
            });
        }

        [Fact]
        public void CheatModeHelpAndHintsAreForTheBoughtGame()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ToMainMenu(game);
                // In trial mode the main menu lists neither Cheat Mode nor Hints. Both are chosen
                // only after Bought has turned trial mode off and the menu has been passed through
                // Options and Back.
                Assert.DoesNotContain("Cheat Mode", ElflandHost.WindowLines());
                Assert.DoesNotContain("Hints", ElflandHost.WindowLines());
                Bought(() =>
                {
                    game.Choose("Options");
                    game.Choose("Back");
                    game.Choose("Cheat Mode");
                    // The cheat page is recognised by having more than three lines and no "Start
                    // New Game".
                    Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Count > 3 && !ElflandHost.WindowLines().Contains("Start New Game")));
                    game.Key("Return");
                    game.Choose("Hints");
                    Assert.True(game.FramesUntil(() => !ElflandHost.WindowLines().Contains("Start New Game")));
                    game.Key("Return");
                    Assert.True(Shows(game, "Start New Game"));
                });
            });
        }

        [Theory]
        [InlineData("Unlock Game", "Cannot unlock game!")]
        [InlineData("Tell a Friend", "Cannot tell a friend!")]
        public void WithNoGamerSignedInUnlockAndTellAFriendSayWhy(string entry, string refusal)
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ToMainMenu(game);
                game.Choose(entry);
                // With no gamer signed in, each entry shows its refusal along with a line
                // beginning "To ". Choosing Ok returns to the main menu, and the game must still
                // be in trial mode.
                Assert.True(Shows(game, refusal));
                Assert.Contains(ElflandHost.WindowLines(), line => line.StartsWith("To "));
                game.Choose("Ok");
                Assert.True(Shows(game, "Start New Game"));
                Assert.True(Guide.IsTrialMode);
            });
        }

        [Fact]
        public void TellAFriendOffersTheLastHighScore()
        {
            ElflandHost.Run(game =>
            {
                // Setting the last high score makes the main menu offer the entry that tells a
                // friend about it. The finally clears it so the entry does not appear in the menus
                // of later tests.
                Global.lastHighScoreString = "Elfie 1200 on Easy";
                try
                {
                    ElflandHost.ToMainMenu(game);
                    game.Choose("Tell a Friend Your Last High Score");
                    Assert.True(Shows(game, "Cannot tell a friend!"));
                    game.Choose("Ok");
                }
                finally
                {
                    Global.lastHighScoreString = null;
                }
            });
        }

        [Fact]
        public void ExitAsksInAGameShowsTheUpsellAndWritesTheFilesAsTheProgramEnds()
        {
            ElflandHost.Run(game =>
            {
                InGameMenu(game);
                // These four files are deleted so the checks after exiting prove that ending the
                // program wrote them. ELFLAND1.CFG is checked too, but it is not deleted first.
                foreach (string name in new[] { "ELFLAND1.SAV", "ELFLAND1.NOR", "ELFLAND1.EAS", "ELFLAND1.VER" })
                    File.Delete(Path.Combine(ElflandHost.StorageFolder, name));
                try
                {
                    game.Choose("Exit");
                    Assert.True(Shows(game, "Continue and destroy current game?"));
                    game.Choose("Yes");
                    Assert.True(Shows(game, "By unlocking the first volume of Elfland, you can:"));
                    // The upsell page must show screenshots, read from the talk window's private
                    // show_screen_shots field by reflection.
                    Assert.True((bool)typeof(talk_window_object).GetField("show_screen_shots", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(Global.talk_window));
                    game.Choose("Exit");
                    Assert.True(game.FramesUntil(() => Global.allDone));
                    foreach (string name in new[] { "ELFLAND1.SAV", "ELFLAND1.CFG", "ELFLAND1.NOR", "ELFLAND1.EAS", "ELFLAND1.VER" })
                        Assert.True(File.Exists(Path.Combine(ElflandHost.StorageFolder, name)), name);
                }
                finally
                {
                    // Resets the ended flag so later tests do not start with the program marked as
                    // done.
                    Global.allDone = false;
                }
            });
        }

        [Fact]
        public void TrialEndForcesTheMenuAndTheProgramEnds()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.NewGame(game);
                try
                {
                    // Moves game time to 7.4 minutes, which must end the trial, set trialOverOnce,
                    // and force the trial-over menu.
                    ElflandHost.UpdateAt(game, System.TimeSpan.FromMinutes(7.4));
                    Assert.True(Global.trialOverOnce);
                    Assert.True(Shows(game, "The trial is over. Unlock the first volume of Elfland to:"));
                    game.Choose("Exit");
                    Assert.True(game.FramesUntil(() => Global.allDone));
                }
                finally
                {
                    // All three trial and ending flags are reset so later tests start in a trial
                    // that is still running.
                    Global.allDone = false;
                    Global.trialOver = false;
                    Global.trialOverOnce = false;
                }
            });
        }

        [Fact]
        public void LostStorageDeviceRestartsAtTheTitleAndAsksForADeviceAgain()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.NewGame(game);
                // Disconnecting storage during play must send the game back to the TITLE map, with
                // no active player, no warning shown, and no game running. The finally reconnects
                // the device even if an assertion fails.
                game.Storage.Device.SetConnectedForTest(false);
                try
                {
                    Assert.True(game.FramesUntil(() => Global.title_page && game.Input.ActivePlayerIndex == null && !Global.warnPlayer));
                    Assert.Equal("TITLE", Global.map_change.map_name);
                    Assert.False(Global.currently_in_game);
                }
                finally
                {
                    game.Storage.Device.SetConnectedForTest(true);
                }
                // With storage back, Return at the title must reach the main menu and leave the
                // device connected.
                game.Key("Return");
                Assert.True(Shows(game, "Start New Game"));
                Assert.True(game.Storage.Device.IsConnected);
            });
        }

        [Fact]
        public void LostPadPausesUnderTheMenuUntilItIsBack()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.NewGame(game);
                // Detaching the pad during play must open the in-game menu and set
                // drawDisconnected. The finally reattaches the pad. The notice must then clear,
                // and play must respond to Right again.
                VirtualGamePad.Detach();
                try
                {
                    Assert.True(Shows(game, "Continue Game"));
                    Assert.True(Global.drawDisconnected);
                }
                finally
                {
                    VirtualGamePad.Attach();
                }
                Assert.True(game.FramesUntil(() => !Global.drawDisconnected));
                game.Choose("Continue Game");
                short x = Global.map.list.list[0].x;
                GameHost.Xdotool("keydown Right");
                game.Frames(6);
                GameHost.Xdotool("keyup Right");
                Assert.True(Global.map.list.list[0].x > x);
            });
        }
    }
}
