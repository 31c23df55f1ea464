/*
 * Buckets items into a uniform grid of cells so that rectangle queries visit only nearby cells.
 * Add registers an item in every cell its bounding Rect touches, and Remove clears only the cells
 * under the rect it is given. Queries turn a rect into an inclusive cell range with GetGridXY,
 * then either pass each cell's list to a callback or gather each distinct item once. Cell indices
 * are not clamped, so rects must stay inside the area given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Math
{
    public class UniformSpace2<T>
    {
        public delegate void GridHandler(List<T> grid);
        public delegate void ItemHandler(T item);

        private const int DefaultCapacity = 100;
        private List<T>[,] grids;
        private Vector2 origin;
        private IntVector2 size;
        private Vector2 gridSize;

        public List<T>[,] Grids { get { return this.grids; } set { this.grids = value; } }

        public Vector2 Origin { get { return this.origin; } set { this.origin = value; } }

        public IntVector2 Size { get { return this.size; } set { this.size = value; } }

        public Vector2 GridSize { get { return this.gridSize; } set { this.gridSize = value; } }

        /// <summary>
        /// The cell count per axis rounds up, so the grid can reach past origin + size. For
        /// example, size 10 with cell size 3 gives 4 cells covering 12 units.
        /// </summary>
        public UniformSpace2(Vector2 origin, Vector2 size, Vector2 gridSize)
        {
            this.Origin = origin;
            this.GridSize = gridSize;
            this.Size = new IntVector2((int)System.Math.Ceiling(size.X / gridSize.X), (int)System.Math.Ceiling(size.Y / gridSize.Y));
            
            this.Grids = new List<T>[this.Size.X, this.Size.Y];
            for (int x = 0; x < this.Size.X; x++)
            {
                for (int y = 0; y < this.Size.Y; y++)
                {
                    this.Grids[x, y] = new List<T>(DefaultCapacity);
                }
            }
        }

        /// <summary>
        /// Floor sends points just below the origin to index -1 rather than 0. With origin 0 and
        /// cell size 3, x = 7.5 gives column 2.
        /// </summary>
        public IntVector2 GetGridXY(Vector2 xy)
        {
            return new IntVector2((int)System.Math.Floor((xy.X - this.Origin.X) / this.GridSize.X), (int)System.Math.Floor((xy.Y - this.Origin.Y) / this.GridSize.Y));
        }

        /// <summary>
        /// Passes the live cell lists, so an item spanning several cells is seen once per cell, and
        /// edits the handler makes to a list change the grid.
        /// </summary>
        public void ForEachGrid(Rect rect, GridHandler gridHandler)
        {
            IntVector2 xy0 = this.GetGridXY(rect.XY0);
            IntVector2 xy1 = this.GetGridXY(rect.XY1);
            for (int x = xy0.X; x <= xy1.X; x++)
            {
                for (int y = xy0.Y; y <= xy1.Y; y++)
                {
                    gridHandler(this.Grids[x, y]);
                }
            }
        }

        /// <summary>
        /// Collects distinct items before calling the handler, so each item is handled once. The
        /// handler can also add or remove items without altering the cell lists while they are
        /// being enumerated.
        /// </summary>
        public void ForEachItem(Rect rect, ItemHandler itemHandler)
        {
            List<T> items = new List<T>();
            IntVector2 xy0 = this.GetGridXY(rect.XY0);
            IntVector2 xy1 = this.GetGridXY(rect.XY1);
            for (int x = xy0.X; x <= xy1.X; x++)
            {
                for (int y = xy0.Y; y <= xy1.Y; y++)
                {
                    foreach (T item in this.Grids[x, y])
                    {
                        if (!items.Contains(item))
                        {
                            items.Add(item);
                        }
                    }
                }
            }
            foreach (T item in items)
            {
                itemHandler(item);
            }
        }

        /// <summary>
        /// Fills a list supplied by the caller, cleared first so it can be reused between calls.
        /// The rect is passed by ref but is not modified.
        /// </summary>
        public void GetItems(ref Rect rect, List<T> items)
        {
            items.Clear();
            IntVector2 xy0 = this.GetGridXY(rect.XY0);
            IntVector2 xy1 = this.GetGridXY(rect.XY1);
            for (int x = xy0.X; x <= xy1.X; x++)
            {
                for (int y = xy0.Y; y <= xy1.Y; y++)
                {
                    foreach (T item in this.Grids[x, y])
                    {
                        if (!items.Contains(item))
                        {
                            items.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Contains check stops an item from appearing twice in one cell when it is added again
        /// with an overlapping rect.
        /// </summary>
        public void Add(Rect rect, T item)
        {
            IntVector2 xy0 = this.GetGridXY(rect.XY0);
            IntVector2 xy1 = this.GetGridXY(rect.XY1);
            for (int x = xy0.X; x <= xy1.X; x++)
            {
                for (int y = xy0.Y; y <= xy1.Y; y++)
                {
                    List<T> grid = this.Grids[x, y];
                    if (!grid.Contains(item))
                    {
                        grid.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Only cells under this rect are cleared, so copies added through a larger or shifted rect
        /// remain elsewhere.
        /// </summary>
        public void Remove(Rect rect, T item)
        {
            IntVector2 xy0 = this.GetGridXY(rect.XY0);
            IntVector2 xy1 = this.GetGridXY(rect.XY1);
            for (int x = xy0.X; x <= xy1.X; x++)
            {
                for (int y = xy0.Y; y <= xy1.Y; y++)
                {
                    this.Grids[x, y].Remove(item);
                }
            }
        }

        /// <summary>
        /// Scans every cell, so the cost grows with the whole grid rather than with any rect.
        /// </summary>
        public bool GetExists(T item)
        {

             for (int x = 0; x < this.Size.X; x++)
            {
                for (int y = 0; y < this.Size.Y; y++)
                {
                    if (this.Grids[x, y].Contains(item))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
