using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    /// <summary>
    /// A square of the board by column and row (rows grow upward), or an offset between squares. The
    /// level's squares, and a margin around them, are made once by Init and shared, each with its
    /// hash, the board area it lies in and its square.
    /// </summary>
    public class SquarePosition
    {
        public static readonly SquarePosition Self = new SquarePosition(0, 0);
        public static readonly SquarePosition Up = new SquarePosition(0, 1);
        public static readonly SquarePosition Down = new SquarePosition(0, -1);
        public static readonly SquarePosition Left = new SquarePosition(-1, 0);
        public static readonly SquarePosition Right = new SquarePosition(1, 0);
        public static readonly SquarePosition TopLeft = new SquarePosition(-1, 1);
        public static readonly SquarePosition TopRight = new SquarePosition(1, 1);
        public static readonly SquarePosition BottomLeft = new SquarePosition(-1, -1);
        public static readonly SquarePosition BottomRight = new SquarePosition(1, -1);

        private static SquarePosition[,] _positions = new SquarePosition[0, 0];
        private static int _margin;

        public readonly int col;
        public readonly int row;
        public int hash;
        public int boardIndex = -1;
        public SquareModel squareModel;

        private SquarePosition(int col, int row)
        {
            this.col = col;
            this.row = row;
        }

        /// <summary>
        /// Makes the level's squares and a margin of that many squares around them. A square lies in
        /// the board area of the level data that holds it, or in area 0 when on the board.
        /// </summary>
        public static void Init(LevelData levelData, int margin)
        {
            _margin = margin;
            int width = levelData.width + 2 * margin;
            int height = levelData.height + 2 * margin;
            _positions = new SquarePosition[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    SquarePosition pos = new SquarePosition(x - margin, y - margin);
                    pos.hash = y * width + x;
                    if (pos.col >= 0 && pos.col < levelData.width && pos.row >= 0 && pos.row < levelData.height)
                    {
                        BoardAreaData area = levelData.boardAreas.Find(a => pos.col >= a.startX && pos.col <= a.endX && pos.row >= a.startY && pos.row <= a.endY);
                        pos.boardIndex = area != null ? area.index : 0;
                    }
                    _positions[x, y] = pos;
                }
            }
        }

        public static bool Contains(int col, int row)
        {
            int x = col + _margin;
            int y = row + _margin;
            return x >= 0 && y >= 0 && x < _positions.GetLength(0) && y < _positions.GetLength(1);
        }

        /// <summary>
        /// The shared square there, or a new position outside the level's margin.
        /// </summary>
        public static SquarePosition New(int col, int row)
        {
            return Contains(col, row) ? _positions[col + _margin, row + _margin] : new SquarePosition(col, row) { hash = -1 };
        }

        public static SquarePosition operator +(SquarePosition a, SquarePosition b)
        {
            return New(a.col + b.col, a.row + b.row);
        }

        public static SquarePosition operator -(SquarePosition a, SquarePosition b)
        {
            return New(a.col - b.col, a.row - b.row);
        }

        public static SquarePosition operator *(SquarePosition a, int times)
        {
            return New(a.col * times, a.row * times);
        }

        public static bool operator ==(SquarePosition a, SquarePosition b)
        {
            return ReferenceEquals(a, b) || !ReferenceEquals(a, null) && a.Equals(b);
        }

        public static bool operator !=(SquarePosition a, SquarePosition b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Steps apart counting a diagonal step as one (so the eight neighbours are at 1).
        /// </summary>
        public int SingleDistanceTo(SquarePosition other)
        {
            return Mathf.Max(Mathf.Abs(col - other.col), Mathf.Abs(row - other.row));
        }

        public float EuclideanDistanceTo(SquarePosition other)
        {
            return Mathf.Sqrt((col - other.col) * (col - other.col) + (row - other.row) * (row - other.row));
        }

        public override bool Equals(object obj)
        {
            SquarePosition other = obj as SquarePosition;
            return !ReferenceEquals(other, null) && other.col == col && other.row == row;
        }

        public override int GetHashCode()
        {
            return col * 397 ^ row;
        }

        public override string ToString()
        {
            return "[" + col + "," + row + "]";
        }
    }
}
