/*
 * Checks the Xna library's Input and Sounder inside a running game. It covers a pad button's
 * pressed, held and released states across polls on VirtualGamePad, and that every game sound name
 * plays as a cue. It also checks that a category volume is set by its name.
 */
using System.Reflection;
using ElflandReloaded;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Tests.Host;
using Xna;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Xna.Input on the pad stand-in, and Xna.Sounder on the game's XACT banks.
    /// </summary>
    [Collection("Elfland")]
    public class InputSoundTests
    {
        [Fact]
        public void PadButtonIsPressedOnceThenHeldThenReleased()
        {
            ElflandHost.Run(game =>
            {
                Input input = new Input();
                input.ActivePlayerIndex = PlayerIndex.One;
                // One game frame runs between each button change and the Poll that must see it.
                VirtualGamePad.SetButton(Buttons.DPadUp, true);
                game.Frames(1);
                input.Poll();
                Assert.True(input.GetGamePadButtonsPressed(Buttons.DPadUp));
                // A second Poll with the button still down turns pressed into held. Pressed is
                // true only for the first poll that finds it down.
                input.Poll();
                Assert.False(input.GetGamePadButtonsPressed(Buttons.DPadUp));
                Assert.True(input.GetGamePadButtonsHeld(Buttons.DPadUp));
                Assert.False(input.GetAnyGamePadButtonPressed());
                VirtualGamePad.SetButton(Buttons.DPadUp, false);
                game.Frames(1);
                input.Poll();
                Assert.True(input.GetGamePadButtonsReleased(Buttons.DPadUp));
                Assert.True(input.GetGamePadState().IsConnected);
            });
        }

        [Fact]
        public void EverySoundOfTheGameIsACueThatPlays()
        {
            ElflandHost.Run(game =>
            {
                // Walks every Sound value from PURPSND up to the COUNT end marker. A cue that
                // already finished counts as well as one still playing, and each is stopped before
                // the next.
                for (Sound sound = Sound.PURPSND; sound < Sound.COUNT; sound++)
                {
                    Cue cue = Sounder.Play(sound.ToString());
                    Assert.True(cue.IsPlaying || cue.IsStopped, sound.ToString());
                    Sounder.Stop(cue);
                }
                Assert.Throws<System.ArgumentException>(() => Sounder.SetActiveSoundBank("None.xsb"));
            });
        }

        [Fact]
        public void CategoryVolumeIsSetByName()
        {
            ElflandHost.Run(game =>
            {
                // The engine and the category's volume array are private, so they are read by
                // reflection to see what SetVolume stored. finally restores the option's volume so
                // later tests keep the game's setting.
                AudioEngine engine = (AudioEngine)typeof(Sounder).GetField("audioEngine", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                AudioCategory category = engine.GetCategory(sound_list_object.SOUND_CATEGORY);
                float[] volume = (float[])typeof(AudioCategory).GetField("_volume", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(category);
                try
                {
                    Sounder.SetVolume(sound_list_object.SOUND_CATEGORY, 0.4f);
                    Assert.Equal(0.4f, volume[0]);
                }
                finally
                {
                    Sounder.SetVolume(sound_list_object.SOUND_CATEGORY, Global.options.sound_volume);
                }
                // An unknown category name must throw, whatever the exception type.
                Assert.ThrowsAny<System.Exception>(() => Sounder.SetVolume("NoSuchCategory", 0.5f));
            });
        }
    }
}
