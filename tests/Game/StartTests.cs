using System.IO;
using Tests.Host;
using Xunit;

namespace GameTests
{
    [Collection("Elfland")]
    public class StartTests
    {
        [Fact]
        public void KeyAtTitlePicksTheKeyboardPlayerAndTheDevice()
        {
            ElflandHost.Run(game =>
            {
                game.Key("Return");
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Continue")));
                Assert.Contains("Zoom: 80%", ElflandHost.WindowLines());
                game.Key("Return");
                Assert.True(game.FramesUntil(() => ElflandHost.WindowLines().Contains("Start New Game")));
            });
        }
    }
}
