/*
 * Checks how talk_window_object.add lays out text on a private window, run on the game's main
 * thread after the host has loaded the game and its font. Type 2 fragments are running text: they
 * join into one flow and wrap at spaces to fit the window, and an empty one ends that flow. Any
 * other type is added as a whole line with its own font, cutting off the running text around it.
 */
using System.Collections.Generic;
using ElflandReloaded;
using Tests.Host;
using Xunit;

namespace GameTests
{
    /// <summary>
    /// talk_window_object.add on a window of its own, with the game's font loaded.
    /// </summary>
    [Collection("Elfland")]
    public class TalkWindowTests
    {
        /// <summary>
        /// Each test gets a fresh window, so lines from one test never carry into the next.
        /// </summary>
        static talk_window_object Window()
        {
            talk_window_object window = new talk_window_object();
            window.init(talk_window_object.TALK_FONT, 1, 1, 38, 21);
            window.start(-1, 0, 0, -1);
            return window;
        }

        [Fact]
        public void RunningTextJoinsAndWrapsAtTheWindowWidth()
        {
            ElflandHost.Run(game =>
            {
                talk_window_object window = Window();
                string[] words = { "     Hello, ", "Elfie. ", "The Grand Elf would like to see ", "you. It sounds urgent. I fear that Elfland is ",
                    "in trouble! Birds bite, trolls storm the gates, and the berries hang high in the tallest tree of the village." };
                foreach (string fragment in words)
                    window.add(fragment, 2);
                // The nodes are read from the window's private linked list, in order.
                List<text_line_node> lines = ElflandHost.WindowNodes(window);
                Assert.True(lines.Count >= 3);
                Assert.Equal(lines.Count, window.total_lines);
                // The two first fragments and the start of the third share one line, leading
                // spaces included, which shows the fragments join instead of each starting its own
                // line.
                Assert.StartsWith("     Hello, Elfie. The Grand Elf", lines[0].text);
                foreach (text_line_node line in lines)
                    Assert.True(Draw.measure_string(line.text).X <= window.max_line * 32, line.text);
                // Joining the lines with single spaces gives back the exact input, so each break
                // falls on a space, that space is dropped, and no other text is lost.
                Assert.Equal(string.Concat(words), string.Join(" ", lines.ConvertAll(line => line.text)));
            });
        }

        [Fact]
        public void EmptyRunningTextBreaksTheLine()
        {
            ElflandHost.Run(game =>
            {
                talk_window_object window = Window();
                // With no running text open, an empty fragment adds an empty line.
                window.add("", 2);
                window.add("By unlocking the game, you can:", 6);
                window.add("1. Play as long as you like", 2);
                // This empty fragment only closes the "1. Play" line, so no empty line appears
                // after it.
                window.add("", 2);
                window.add("2. Save games", 2);
                window.add("", 2);
                // The second empty fragment in a row adds the only empty line between "2. Save
                // games" and "Unlock Game".
                window.add("", 2);
                window.add("Unlock Game", 3);
                window.add("", 2);
                window.add("Exit", 7);
                Assert.Equal(new[] { "", "By unlocking the game, you can:", "1. Play as long as you like", "2. Save games", "", "Unlock Game", "", "Exit" },
                    ElflandHost.WindowNodes(window).ConvertAll(line => line.text));
            });
        }

        [Theory]
        [InlineData(3, 0)]
        [InlineData(7, 0)]
        [InlineData(4, 0)]
        [InlineData(6, 2)]
        [InlineData(1, 1)]
        [InlineData(5, 1)]
        public void OtherLinesStayWholeWithTheirTypesFont(int question, int font)
        {
            ElflandHost.Run(game =>
            {
                talk_window_object window = Window();
                // This text is wider than the window, yet it stays one node because only type 2
                // text wraps.
                string text = "Tell a Friend Your Last High Score, which is a line far wider than the window can hold on one line";
                window.add("running ", 2);
                // Each type is mapped to its font: 1 and 5 use font 1, 6 uses font 2, and 3, 4 and
                // 7 use font 0.
                window.add(text, (sbyte)question);
                window.add("more", 2);
                List<text_line_node> lines = ElflandHost.WindowNodes(window);
                Assert.Equal(new[] { "running ", text, "more" }, lines.ConvertAll(line => line.text));
                Assert.Equal(question, lines[1].question);
                Assert.Equal(font, lines[1].font_type);
            });
        }
    }
}
