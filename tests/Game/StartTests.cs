/*
 * Goes back to the title screen and checks what the first press binds. Return on the keyboard and
 * Start on the pad both make player one active, and Global.options.joystick_on follows the device
 * used.
 */
using System.Diagnostics;
using System.IO;
using ElflandReloaded;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// From the title screen to the main menu.
    /// </summary>
    [Collection("Elfland")]
    public class StartTests
    {
        [Fact]
        public void KeyAtTitlePicksTheKeyboardPlayerAndTheDevice()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.BackToTitle(game);
                Assert.Contains("TITLE", Global.map_change.map_name);
                game.Key("Return");
                // Passes once the device is chosen and the title page left, or once the menu shows
                // Start New Game or Continue.
                Assert.True(game.FramesUntil(() => game.Storage.Device != null && !Global.title_page
                    || ElflandHost.WindowLines().Contains("Start New Game") || ElflandHost.WindowLines().Contains("Continue")));
                Assert.Equal(PlayerIndex.One, game.Input.ActivePlayerIndex);
                Assert.False(Global.options.joystick_on);
                Assert.True(game.Storage.Device.IsConnected);
            });
        }

        [Fact]
        public void StartOnThePadPicksThePadPlayer()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.BackToTitle(game);
                // The pad's Start also picks player one, but leaves joystick_on set.
                game.Press(Buttons.Start);
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Start New Game") || ElflandHost.WindowLines().Contains("Continue")));
                Assert.Equal(PlayerIndex.One, game.Input.ActivePlayerIndex);
                Assert.True(Global.options.joystick_on);
            });
        }
    }
}
