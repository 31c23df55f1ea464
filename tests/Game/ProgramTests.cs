using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// The program itself, started as a user starts it and driven by keys on its window.
    /// </summary>
    [Collection("Elfland")]
    public class ProgramTests
    {
        static string Windows(int process)
        {
            try
            {
                return GameHost.Run("search --onlyvisible --pid " + process);
            }
            catch (InvalidOperationException)
            {
                return "";
            }
        }

        [Fact]
        public void KeysTakeTheProgramFromTheTitleToTheMainMenuAndOutWritingItsFiles()
        {
            string dataHome = Path.Combine(Path.GetTempPath(), "elfland-program-" + Guid.NewGuid().ToString("N"));
            string settings = Path.Combine(dataHome, "StorageDevice", "ElflandReloaded", "ELFLAND1.CFG");
            ProcessStartInfo start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, "ElflandReloaded"));
            start.Environment["XDG_DATA_HOME"] = dataHome;
            start.Environment["ALSOFT_DRIVERS"] = "null";
            using (Process program = Process.Start(start))
            {
                try
                {
                    // Return at the title picks the keyboard player and the device; Return again
                    // takes the first-run zoom prompt's Continue, which writes the settings. The
                    // program's window is the last one it made.
                    for (int i = 0; i < 400 && !File.Exists(settings); i++)
                    {
                        string[] windows = Windows(program.Id).Split('\n');
                        if (windows[0] != "")
                            GameHost.Run("windowfocus --sync " + windows[windows.Length - 1] + " keydown Return");
                        Thread.Sleep(150);
                        GameHost.Run("keyup Return");
                        Thread.Sleep(850);
                    }
                    Assert.True(File.Exists(settings));
                    Thread.Sleep(500);
                    using (BinaryReader reader = new BinaryReader(File.OpenRead(settings)))
                    {
                        reader.ReadBytes(1 + 3 * 8 + 1 + 2 * 8);
                        Assert.Equal(0.8, System.Math.Round(reader.ReadDouble(), 3));
                    }
                    // Up from the first entry wraps to Exit; Esc on the trial's upsell is its Exit.
                    foreach (string key in new[] { "Up", "Return", "Escape" })
                    {
                        GameHost.Run("keydown " + key);
                        Thread.Sleep(150);
                        GameHost.Run("keyup " + key);
                        Thread.Sleep(1000);
                    }
                    Assert.True(program.WaitForExit(60000));
                    foreach (string name in new[] { "ELFLAND1.SAV", "ELFLAND1.NOR", "ELFLAND1.EAS", "ELFLAND1.VER" })
                        Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(settings), name)), name);
                }
                finally
                {
                    if (!program.HasExited)
                        program.Kill();
                    program.WaitForExit();
                }
            }
        }
    }
}
