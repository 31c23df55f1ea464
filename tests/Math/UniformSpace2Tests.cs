/*
 * Checks how UniformSpace2 stores items in grid cells by rectangle and finds them by area. The
 * space field is rebuilt for each test, so every test starts empty, and a cell index is the offset
 * from the origin divided by the cell size, floored.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Math;
using Xunit;

namespace MathTests
{
    public class UniformSpace2Tests
    {
        // 10 x 9 area at (10, 20) in 3 x 3 cells: 4 x 3 cells.
        private readonly UniformSpace2<string> space = new UniformSpace2<string>(new Vector2(10, 20), new Vector2(10, 9), new Vector2(3, 3));

        private static Rect R(float x0, float y0, float x1, float y1)
        {
            return new Rect(new Vector2(x0, y0), new Vector2(x1, y1));
        }

        [Fact]
        public void AddGetRemove_FindsItemsByArea()
        {
            space.Add(R(11, 21, 17, 24), "a");
            space.Add(R(19, 28, 19, 28), "b");
            List<string> items = new List<string> { "stale" };
            Rect query = R(16, 24, 19, 28);
            // Item "a" fills cells x 0–2, y 0–1 and "b" fills cell (3,2); the query covers x 2–3,
            // y 1–2, so it reaches both, and the stale entry shows the list is cleared first.
            space.GetItems(ref query, items);
            Assert.Equal(new[] { "a", "b" }, items);
            space.Remove(R(11, 21, 17, 24), "a");
            Assert.False(space.GetExists("a"));
            Assert.True(space.GetExists("b"));
        }

        [Theory]
        [InlineData(10, 3, 4)]
        [InlineData(9, 3, 3)]
        [InlineData(0.5f, 1, 1)]
        public void CellCount_RoundsUp(float size, float cell, int expected)
        {
            UniformSpace2<int> grid = new UniformSpace2<int>(Vector2.Zero, new Vector2(size, 1), new Vector2(cell, 1));
            // 10 / 3 rounds up to 4, 9 / 3 is exactly 3, and 0.5 / 1 still needs one cell.
            Assert.Equal(expected, grid.Size.X);
            Assert.Equal(expected, grid.Grids.GetLength(0));
        }

        [Theory]
        [InlineData(12.99f, 22.9f, 0, 0)]
        [InlineData(13, 23, 1, 1)]
        [InlineData(9.5f, 30, -1, 3)]
        public void GetGridXY_FloorsWithoutClamping(float x, float y, int expectedX, int expectedY)
        {
            // (9.5,30) is offset (-0.5,10), which gives (-1,3): negative offsets floor downward,
            // and row 3 is past the last row, 2.
            IntVector2 cell = space.GetGridXY(new Vector2(x, y));
            Assert.Equal(expectedX, cell.X);
            Assert.Equal(expectedY, cell.Y);
        }

        [Fact]
        public void ItemOverManyCells_IsStoredOncePerCell_AndReportedOnce()
        {
            space.Add(R(11, 21, 17, 24), "a");
            space.Add(R(11, 21, 12, 22), "a");
            int cells = 0;
            int filled = 0;
            space.ForEachGrid(R(10, 20, 19.9f, 28.9f), grid => { cells++; filled += grid.Count; });
            Assert.Equal(12, cells);
            // The second rect falls inside cell (0,0), which already holds "a", so the six cells
            // of the first rect hold one entry each.
            Assert.Equal(6, filled);
            List<string> seen = new List<string>();
            space.ForEachItem(R(10, 20, 19.9f, 28.9f), seen.Add);
            Assert.Equal(new[] { "a" }, seen);
        }

        [Fact]
        public void Remove_WithAnotherRect_LeavesItemBehind()
        {
            space.Add(R(11, 21, 17, 24), "a");
            space.Remove(R(11, 21, 12, 22), "a");
            // Removing by the small rect clears only cell (0,0); the other five cells keep "a".
            Assert.Empty(space.Grids[0, 0]);
            Assert.True(space.GetExists("a"));
        }

        [Fact]
        public void RectOutsideArea_Throws()
        {
            // x = 5 maps to cell -2 and x = 30 to cell 6, both outside the 4 columns.
            Assert.Throws<IndexOutOfRangeException>(() => space.Add(R(5, 21, 12, 22), "a"));
            Assert.Throws<IndexOutOfRangeException>(() => space.ForEachItem(R(11, 21, 30, 22), item => { }));
        }
    }
}
