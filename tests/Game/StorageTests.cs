/*
 * Drives Xna.Storage's device prompt by calling Update with a fixed tick and counting the events
 * it raises. SetConnectedForTest disconnects the game's device, and each test reconnects it in a
 * finally block so later tests in the shared collection find it connected. The last test checks
 * file_object's split: save-type names are written to ElflandHost.StorageFolder, while map and
 * content data are read from the program's folder even with the device gone.
 */
using System;
using System.IO;
using ElflandReloaded;
using Microsoft.Xna.Framework;
using Tests.Host;
using Xna;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// Xna.Storage on the stand-in device selector, and file_object's choice between the storage
    /// device and the program's folder.
    /// </summary>
    [Collection("Elfland")]
    public class StorageTests
    {
        /// <summary>
        /// A 50 ms step with zero total time, passed to every Storage.Update call here.
        /// </summary>
        static readonly GameTime Tick = new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(50));

        [Fact]
        public void PromptChoosesTheDeviceAtTheNextUpdate()
        {
            ElflandHost.Run(game =>
            {
                Storage storage = new Storage(game);
                // PromptForDevice only requests a device, and Device is set during the next
                // Update.
                storage.PromptForDevice();
                Assert.Null(storage.Device);
                storage.Update(Tick);
                Assert.NotNull(storage.Device);
                Assert.True(storage.Device.IsConnected);
            });
        }

        [Theory]
        [InlineData(StorageSelectorEventResponse.None, 1)]
        [InlineData(StorageSelectorEventResponse.Prompt, 3)]
        [InlineData(StorageSelectorEventResponse.Force, 3)]
        public void CancelledSelectorAsksAgainUnlessTheResponseIsNone(StorageSelectorEventResponse response, int cancels)
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                Storage storage = new Storage(game);
                int raised = 0;
                storage.DeviceSelectorCanceled += (sender, e) => { raised++; e.EventResponse = response; };
                try
                {
                    // With the game's device disconnected, the new Storage's selector cancels each
                    // time it is shown.
                    game.Storage.Device.SetConnectedForTest(false);
                    storage.PromptForDevice();
                    // Three updates: a None response stops after the first cancel, while Prompt
                    // and Force show the selector again on each update and cancel all three times.
                    for (int i = 0; i < 3; i++)
                        storage.Update(Tick);
                    Assert.Equal(cancels, raised);
                    Assert.Null(storage.Device);
                }
                finally
                {
                    game.Storage.Device.SetConnectedForTest(true);
                }
            });
        }

        [Theory]
        [InlineData(StorageSelectorEventResponse.None, false)]
        [InlineData(StorageSelectorEventResponse.Prompt, true)]
        public void LostDeviceIsReportedOnceAndPromptedForAgainOnRequest(StorageSelectorEventResponse response, bool asked)
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                Storage storage = new Storage(game);
                int lost = 0, cancelled = 0;
                storage.DeviceDisconnected += (sender, e) => { lost++; e.EventResponse = response; };
                storage.DeviceSelectorCanceled += (sender, e) => cancelled++;
                // The first prompt and update connect a device before it is taken away.
                storage.PromptForDevice();
                storage.Update(Tick);
                try
                {
                    storage.Device.SetConnectedForTest(false);
                    // Three updates after the disconnect raise DeviceDisconnected only once. With
                    // Prompt the selector runs again and cancels, because the device is still
                    // gone.
                    storage.Update(Tick);
                    storage.Update(Tick);
                    storage.Update(Tick);
                    Assert.Equal(1, lost);
                    Assert.Equal(asked, cancelled > 0);
                }
                finally
                {
                    game.Storage.Device.SetConnectedForTest(true);
                }
            });
        }

        [Fact]
        public void SaveFilesGoToTheDeviceAndDataFilesComeFromTheProgramsFolder()
        {
            ElflandHost.Run(game =>
            {
                ElflandHost.ChooseDevice(game);
                file_object file = new file_object();
                // Every one of the eight names, including the numbered ones, must land in
                // StorageFolder.
                foreach (string name in new[] { "A.SAV", "A.CFG", "A.NOR", "A.EAS", "A.VER", "A.TMP", "A.0", "A.7" })
                {
                    Assert.True(file.init_write(name));
                    file.close();
                    Assert.True(File.Exists(Path.Combine(ElflandHost.StorageFolder, name)), name);
                }
                Assert.True(file.exists("Content\\Data\\TERRAIN1.DAT"));
                Assert.True(file.exists("VILLAGE.MAP"));
                // A TMP name is looked up in the storage folder, so deleting it there makes exists
                // return false.
                File.Delete(Path.Combine(ElflandHost.StorageFolder, "VILLAGE.TMP"));
                Assert.False(file.exists("VILLAGE.TMP"));

                game.Storage.Device.SetConnectedForTest(false);
                try
                {
                    // Without the device, reading a save-type name fails while the map still reads
                    // from the program's folder.
                    Assert.False(file.init_read("A.SAV"));
                    Assert.True(file.init_read("VILLAGE.MAP"));
                    file.close();
                }
                finally
                {
                    game.Storage.Device.SetConnectedForTest(true);
                }
            });
        }
    }
}
