using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace VellaLin
{
    /// <summary>
    /// The falling pieces: their shapes as whole-cell offsets from currentBlockPos (X = column to
    /// the right, Y = row downward) and their turns. The middle number of a name is the piece's cell
    /// count. In order: BLOCK_3_1 I, 3_2 V (the bent tromino); BLOCK_4_1 I, 4_2 O, 4_3 T, 4_4 S,
    /// 4_5 Z, 4_6 L; the pentominoes are numbered by their letters in alphabetical order (F I L N P
    /// T U V W X Y Z), so BLOCK_5_1 F, 5_3 L, 5_7 U and 5_10 X.
    /// </summary>
    public class BlockSetting
    {
        // ブロックの種類
        public enum block
        {
            BLOCK_3_1,
            BLOCK_3_2,
            BLOCK_4_1,
            BLOCK_4_2,
            BLOCK_4_3,
            BLOCK_4_4,
            BLOCK_4_5,
            BLOCK_4_6,
            BLOCK_5_1,
            BLOCK_5_3,
            BLOCK_5_7,
            BLOCK_5_10
        }

        // 1個のブロックを構成するマスの最大数
        private static int maxElemInBlock = 5;
        public static int MaxElemInBlock
        {
            get { return maxElemInBlock; }
        }

        /// <summary>
        /// Cells at rotation 0, in the order of the piece's colour slots. Every row is 0 or more and
        /// every column lies in -3..6, so a piece spawned at (3, 0) starts inside the field.
        /// </summary>
        private static Point[][] apperences = {
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(1, 0) },
            new Point[] { new Point(0, 0), new Point(1, 0), new Point(0, 1) },
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(1, 0), new Point(2, 0) },
            new Point[] { new Point(0, 0), new Point(1, 0), new Point(0, 1), new Point(1, 1) },
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(1, 0), new Point(0, 1) },
            new Point[] { new Point(0, 0), new Point(1, 0), new Point(-1, 1), new Point(0, 1) },
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(0, 1), new Point(1, 1) },
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(1, 0), new Point(-1, 1) },
            new Point[] { new Point(0, 0), new Point(1, 0), new Point(-1, 1), new Point(0, 1), new Point(0, 2) },
            new Point[] { new Point(-1, 0), new Point(0, 0), new Point(1, 0), new Point(2, 0), new Point(-1, 1) },
            new Point[] { new Point(-1, 0), new Point(1, 0), new Point(-1, 1), new Point(0, 1), new Point(1, 1) },
            new Point[] { new Point(0, 0), new Point(-1, 1), new Point(0, 1), new Point(1, 1), new Point(0, 2) }
        };

        /// <summary>
        /// ブロックのマス数
        /// </summary>
        public static int blockNum(block _block)
        {
            return apperences[(int)_block].Length;
        }

        /// <summary>
        /// The piece's cells turned rot × 90° clockwise about offset (0, 0), as a new list on every
        /// call. Cell j stays cell j in every rotation, because colour slot j belongs to it.
        /// </summary>
        public static List<Vector2> blockApperence(block _block, int rot)
        {
            List<Vector2> cells = new List<Vector2>();
            foreach (Point cell in apperences[(int)_block])
            {
                Point turned = cell;
                for (int i = 0; i < rot; ++i)
                {
                    // 時計回りに90°: 右 (1,0) が下 (0,1) になる
                    turned = new Point(-turned.Y, turned.X);
                }
                cells.Add(new Vector2(turned.X, turned.Y));
            }
            return cells;
        }

        public static int mostLeftPos(block _block, int rot)
        {
            return (int)blockApperence(_block, rot).Min(E => E.X);
        }

        public static int mostRightPos(block _block, int rot)
        {
            return (int)blockApperence(_block, rot).Max(E => E.X);
        }

        public static int mostTopPos(block _block, int rot)
        {
            return (int)blockApperence(_block, rot).Min(E => E.Y);
        }

        public static int mostBottomPos(block _block, int rot)
        {
            return (int)blockApperence(_block, rot).Max(E => E.Y);
        }
    }
}
