/*
 * Checks the piece table of BlockSetting and the timing of Popup. Every piece must have the cell
 * count named in its enum member, distinct cells in every turn, cells joined edge to edge, and a
 * spawn at (3, 0) inside a 10-column field. Each turn must be a quarter turn clockwise that keeps
 * cell order, and the extreme-position helpers must match the turned shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace VellaLin.Tests
{
    public class BlockSettingTests
    {
        /// <summary>
        /// Enum.GetValues lists every member, so a piece added to the enum is checked without
        /// changing the tests.
        /// </summary>
        static IEnumerable<BlockSetting.block> pieces = Enum.GetValues<BlockSetting.block>();

        [Fact]
        public void EveryPieceHasItsCellCountAndSpawnsInsideTheField()
        {
            foreach (BlockSetting.block piece in pieces)
            {
                // The count comes from the middle part of the name: BLOCK_5_10 splits into BLOCK,
                // 5 and 10, giving 5.
                int cells = int.Parse(piece.ToString().Split('_')[1]);
                Assert.Equal(cells, BlockSetting.blockNum(piece));
                Assert.InRange(cells, 1, BlockSetting.MaxElemInBlock);
                for (int rot = 0; rot < 4; rot++)
                {
                    List<Vector2> shape = BlockSetting.blockApperence(piece, rot);
                    Assert.Equal(cells, shape.Count);
                    // Vector2 compares by value, so two cells turned onto one spot would make
                    // Distinct return fewer than cells.
                    Assert.Equal(cells, shape.Distinct().Count());
                }
                // The cells are joined side to side into one piece.
                List<Vector2> reached = new List<Vector2> { BlockSetting.blockApperence(piece, 0)[0] };
                // The list reached grows while it is walked, so the loop also visits cells added
                // on later passes; a distance of exactly 1 admits side neighbours only, as
                // diagonal ones are √2 apart.
                for (int i = 0; i < reached.Count; i++)
                {
                    reached.AddRange(BlockSetting.blockApperence(piece, 0).Where(E => !reached.Contains(E) && Vector2.Distance(E, reached[i]) == 1));
                }
                // A piece in two parts stops the flood early and leaves fewer cells reached.
                Assert.Equal(cells, reached.Count);
                // Spawned at (3, 0), every cell lies in the 10 columns and at or below row 0.
                Assert.All(BlockSetting.blockApperence(piece, 0), E =>
                {
                    Assert.InRange(E.X + 3, 0, 9);
                    Assert.True(E.Y >= 0);
                });
            }
        }

        [Fact]
        public void EachTurnIsAQuarterClockwiseAndFourGiveThePieceBackCellForCell()
        {
            foreach (BlockSetting.block piece in pieces)
            {
                List<Vector2> start = BlockSetting.blockApperence(piece, 0);
                for (int rot = 1; rot < 4; rot++)
                {
                    List<Vector2> before = BlockSetting.blockApperence(piece, rot - 1);
                    List<Vector2> after = BlockSetting.blockApperence(piece, rot);
                    // Cell j stays cell j: right (1,0) turns to down (0,1) on the screen.
                    for (int j = 0; j < before.Count; j++)
                    {
                        Assert.Equal(new Vector2(-before[j].Y, before[j].X), after[j]);
                    }
                }
                List<Vector2> last = BlockSetting.blockApperence(piece, 3);
                // Turning rotation 3 once more must give rotation 0 in the same order, so four
                // turns return the piece.
                Assert.Equal(start, last.Select(E => new Vector2(-E.Y, E.X)));
            }
        }

        [Fact]
        public void TheMostPositionsAreTheExtremesOfTheShape()
        {
            foreach (BlockSetting.block piece in pieces)
            {
                // Every turn is checked because the extremes move with it: BLOCK_4_1 turned once
                // has cells (0,-1) to (0,2), so its top is -1.
                for (int rot = 0; rot < 4; rot++)
                {
                    List<Vector2> shape = BlockSetting.blockApperence(piece, rot);
                    Assert.Equal(shape.Min(E => E.X), BlockSetting.mostLeftPos(piece, rot));
                    Assert.Equal(shape.Max(E => E.X), BlockSetting.mostRightPos(piece, rot));
                    Assert.Equal(shape.Min(E => E.Y), BlockSetting.mostTopPos(piece, rot));
                    Assert.Equal(shape.Max(E => E.Y), BlockSetting.mostBottomPos(piece, rot));
                }
            }
        }

    }

    public class PopupTests
    {
        [Fact]
        public void APopupEndsAfterItsTime()
        {
            Popup popup = new Popup(null, null, new Vector2(460, 180), 5000, "50％到達!!");
            // Started at 5000 with a 2000 ms life, at 6900 it is 1900 ms in: fading, with alpha
            // 255 × 100 / 500 = 51, but not ended.
            popup.Update(6900);
            Assert.False(popup.IsEnd);
            popup.Update(7100);
            Assert.True(popup.IsEnd);
        }
    }
}
