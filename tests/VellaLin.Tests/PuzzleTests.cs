/*
 * Drives the whole game through TestGame to each puzzle: the prologue from the title, or a stage
 * chosen on the map. Once a puzzle reaches play, the tests rewrite its fields by reflection to
 * build a board and a falling piece, then run game time with keys held. They check the puzzle's
 * end message, the saved clear counts and the chain of scenes that follows. The helpers are meant
 * to be chained: newGamePuzzle or mapPuzzle, then a board setup, then finish, then throughScenes
 * and throughNewStamp.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VellaLin.Tests
{
    public class PuzzleTests
    {
        // The puzzles' and scenes' own fields, read and set as a test sets up a board.
        static FieldInfo field(object o, string name)
        {
            // Walks from the runtime type up through its base classes with DeclaredOnly, so a
            // field declared on a base class is found from a derived puzzle; the most derived
            // declaration wins.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            // A renamed field fails the test here instead of yielding null.
            throw new MissingFieldException(name);
        }

        static T get<T>(object o, string name)
        {
            // T must be the field's own type: a double? field is read as get<double?> and gives
            // null while unset.
            return (T)field(o, name).GetValue(o);
        }

        static void set(object o, string name, object value)
        {
            field(o, name).SetValue(o, value);
        }

        // Space fast-forwards the scene's steps, as far as its prompt or its end.
        internal static void throughScene(TestGame game)
        {
            Conversation scene = Assert.IsAssignableFrom<Conversation>(game.Screen);
            // Stops once the scene sets msecSelectBeginTime, or after 100 × 500 ms = 50 s of game
            // time.
            for (int i = 0; i < 100 && get<double?>(scene, "msecSelectBeginTime") == null; i++) game.Run(500, Keys.Space);
            // Half a second with no key held, so Space is released before anything else is
            // pressed.
            game.Run(500);
        }

        // Enter through the explanations until the pieces fall.
        static T toPlay<T>(TestGame game) where T : Puzzle
        {
            T puzzle = game.RunUntil<T>();
            for (int i = 0; i < 100 && !get<bool>(puzzle, "isPuzzleDo"); i++)
            {
                // Enter is pressed only while an explanation is up and the pre-puzzle countdown
                // has not begun; otherwise time runs so the countdown can finish.
                if (get<bool>(puzzle, "isExplanationShow") && get<double?>(puzzle, "msecPrePuzzleBeginTime") == null) game.Press(Keys.Enter);
                else game.Run(300);
            }
            // Fails if play has not begun after 100 rounds.
            Assert.True(get<bool>(puzzle, "isPuzzleDo"));
            return puzzle;
        }

        static PuzzleStandard newGamePuzzle(TestGame game)
        {
            JobTests.toTitle(game);
            game.Press(Keys.Enter);
            game.RunUntil<ConversationOpening>();
            throughScene(game);
            // The opening scene must be answered Yes for the puzzle to follow.
            Assert.Equal("Conversation Ended Yes", game.RunUntilEnded());
            return toPlay<PuzzleStandard>(game);
        }

        // The stage's scene from the map, answered はい.
        static T mapPuzzle<T>(TestGame game, string stage) where T : Puzzle
        {
            JobTests.onMap(game, stage);
            game.Press(Keys.Enter);
            // The screen that the stage choice opens is run to its end before the stage's scene
            // starts.
            game.RunUntilEnded();
            game.Run(1000);
            throughScene(game);
            // Enter takes the first answer at the scene's prompt.
            game.Press(Keys.Enter);
            Assert.Equal("Conversation Ended Yes", game.RunUntilEnded());
            return toPlay<T>(game);
        }

        // The falling piece: shape, colours of its cells, place and turn.
        static void setPiece(Puzzle puzzle, BlockSetting.block shape, int[] colors, int x, int y, int rot = 0)
        {
            set(puzzle, "currentBlock", Array.IndexOf(get<BlockSetting.block[]>(puzzle, "blocks"), shape));
            // CopyTo writes into the puzzle's own colour array, so the new colours take effect;
            // the shape must be in the puzzle's blocks array, as IndexOf otherwise gives -1.
            colors.CopyTo(get<int[]>(puzzle, "currentBlockColor"), 0);
            set(puzzle, "currentBlockPos", new Vector2(x, y));
            set(puzzle, "currentBlockRot", rot);
            set(puzzle, "currentBlockFallBeginTime", get<TimeSpan>(puzzle, "totalPuzzleTime").TotalMilliseconds);
        }

        // Rows from fromRow down are filled with 1s, and a piece of three 1s is dropped onto them.
        static void dropOntoOnes(TestGame game, Puzzle puzzle, int fromRow)
        {
            // The array is the puzzle's own board, so writing to it changes the game.
            int[,] board = get<int[,]>(puzzle, "blockPos");
            for (int x = 0; x < 10; x++)
                for (int y = fromRow; y < 17; y++) board[x, y] = 1;
            // At (3, 0) the offsets -1, 0 and 1 put the piece on columns 2 to 4 of row 0.
            setPiece(puzzle, BlockSetting.block.BLOCK_3_1, new[] { 1, 1, 1 }, 3, 0);
            // Down is held for 2 s so the piece drops onto the 1s and lands.
            game.Run(2000, Keys.Down);
        }

        // The scenes that follow one another, each run through to its end message.
        static void throughScenes(TestGame game, params string[] endings)
        {
            foreach (string ending in endings)
            {
                // Each ending is expected in order, one scene per ending.
                game.RunUntil<Conversation>();
                throughScene(game);
                Assert.Equal("Conversation Ended " + ending, game.RunUntilEnded());
            }
        }

        // The new stamp is shown for its 3 s, then Enter ends it.
        static void throughNewStamp(TestGame game)
        {
            game.RunUntil<DiaryInConversation>();
            // 3.5 s passes the stamp's 3 s, so the Enter that follows can end it.
            game.Run(3500);
            game.Press(Keys.Enter);
            Assert.Equal("DiaryInConversation Ended", game.RunUntilEnded());
        }

        // The forest puzzle's acorns, once the first one has landed.
        static List<int> firstAcorn(TestGame game, Puzzle2 puzzle)
        {
            // The returned list is the puzzle's own, so the caller sees later acorns too.
            List<int> acornX = get<List<int>>(puzzle, "donguriPosX");
            // Polls in 100 ms steps for at most 10 s of game time.
            for (int i = 0; i < 100 && acornX.Count == 0; i++) game.Run(100);
            return acornX;
        }

        // Enter skips the score count and then ends the result screen.
        static string finish(TestGame game, Puzzle puzzle)
        {
            for (int i = 0; i < 200 && !puzzle.IsEnded; i++)
            {
                // Until the result screen starts, time runs; after that, each Enter first skips
                // the count and then ends the screen.
                if (get<double?>(puzzle, "msecPostPuzzleBeginTime") == null) game.Run(500);
                else game.Press(Keys.Enter);
            }
            Assert.True(puzzle.IsEnded);
            return puzzle.EndedMsg;
        }

        [Fact]
        public void TheProloguePuzzleIsClearedAtAHundredCellsAndItsThreeScenesLeadToTheMap()
        {
            TestGame game = new TestGame();
            PuzzleStandard puzzle = newGamePuzzle(game);
            dropOntoOnes(game, puzzle, 6);
            // From row 6, rows 6 to 16 hold 11 × 10 = 110 ones, and the piece adds 3, so all 113
            // touching cells of one colour are erased.
            Assert.Equal(113, get<int>(puzzle, "blockDeleteNumTotal"));

            Assert.Equal("Puzzle Ended Clear", finish(game, puzzle));
            // Slot 0 of ClearNumber counts prologue clears; slots 1 and 2 are checked the same way
            // for the next two stages.
            Assert.Equal(1, JobTests.stateOf(game).ClearNumber[0]);
            throughScenes(game, "Next", "Next", "Clear");
            game.RunUntil<Map>();
            Assert.Equal("月夜のでんしんばしら", JobTests.stateOf(game).CurrentMaxStage);
        }

        [Fact]
        public void AProloguePuzzleStackedToTheDeadLineIsLostAndCanBeRetried()
        {
            TestGame game = new TestGame();
            PuzzleStandard puzzle = newGamePuzzle(game);
            // Holding Down stacks the spawned pieces until the result screen starts, at most 600 s
            // of game time.
            for (int i = 0; i < 600 && get<double?>(puzzle, "msecPostPuzzleBeginTime") == null; i++) game.Run(1000, Keys.Down);

            Assert.Equal("Puzzle Ended Not Clear", finish(game, puzzle));
            Assert.Equal(0, JobTests.stateOf(game).ClearNumber[0]);
            game.RunUntil<ConversationOpening>();
            throughScene(game);
            game.Press(Keys.Enter);
            Assert.Equal("Conversation Ended Retry", game.RunUntilEnded());
            game.RunUntil<PuzzleStandard>();
        }

        [Fact]
        public void FourTouchingCellsOfOneColourEraseAndTheCellsAboveThemFall()
        {
            TestGame game = new TestGame();
            PuzzleStandard puzzle = newGamePuzzle(game);
            int[,] board = get<int[,]>(puzzle, "blockPos");
            // Column 0 holds 1, 2 and 3 from the floor upward, and row 16 holds three 1s.
            board[0, 16] = board[1, 16] = board[2, 16] = 1;
            board[0, 15] = 2;
            board[0, 14] = 3;
            // Cells (3,15) 2, (4,15) 3 and (3,16) 1 land on the floor beside the three 1s.
            setPiece(puzzle, BlockSetting.block.BLOCK_3_2, new[] { 2, 3, 1 }, 3, 15);
            // The piece's 1 at (3, 16) makes four touching 1s on row 16; they erase, and column
            // 0's 2 and 3 and the piece's 2 each drop one row.
            game.Run(1500);

            Assert.Equal(4, get<int>(puzzle, "blockDeleteNumTotal"));
            Assert.Equal(new[] { 0, 3, 2 }, new[] { board[0, 14], board[0, 15], board[0, 16] });
            Assert.Equal(new[] { 0, 0, 2 }, new[] { board[1, 16], board[2, 16], board[3, 16] });
            // The 3 at (4, 15) is expected to stay, though (4, 16) is empty, as no erased cell lay
            // below it.
            Assert.Equal(3, board[4, 15]);
        }

        [Fact]
        public void APieceThatCannotMoveOrTurnStaysAsItIs()
        {
            TestGame game = new TestGame();
            PuzzleStandard puzzle = newGamePuzzle(game);
            int[,] board = get<int[,]>(puzzle, "blockPos");
            // Everything is filled around a horizontal three-cell piece at the left wall, but
            // for the row below it.
            for (int x = 0; x < 10; x++)
                for (int y = 3; y < 17; y++) board[x, y] = (x + 2 * y) % 3 + 1;
            for (int x = 0; x < 3; x++) board[x, 10] = board[x, 11] = 0;
            // At (1, 10) the piece covers columns 0 to 2 of row 10: left would leave the board,
            // right meets the filled (3, 10), and a clockwise turn needs (1, 9) and (1, 11), but
            // (1, 9) is filled.
            setPiece(puzzle, BlockSetting.block.BLOCK_3_1, new[] { 1, 2, 3 }, 1, 10);

            game.Run(100, Keys.Left);
            game.Run(100, Keys.Right);
            game.Run(100, Keys.X);
            Assert.Equal(new Vector2(1, 10), get<Vector2>(puzzle, "currentBlockPos"));
            Assert.Equal(0, get<int>(puzzle, "currentBlockRot"));
            game.Run(100, Keys.Down);
            // Row 11 was left empty under the piece, so Down moves it one row.
            Assert.Equal(new Vector2(1, 11), get<Vector2>(puzzle, "currentBlockPos"));
        }

        [Fact]
        public void TheMoonlitPuzzleIsClearedAt85PercentFilledAndItsNewStampAndScenesLeadToTheForest()
        {
            TestGame game = new TestGame();
            Puzzle1 puzzle = mapPuzzle<Puzzle1>(game, "月夜のでんしんばしら");
            int[,] board = get<int[,]>(puzzle, "blockPos");
            // No two touching cells share a colour, so nothing is erased. The shown count starts
            // near the fill, so the falling pieces do not reach the dead line before it gets there.
            for (int x = 0; x < 10; x++)
                for (int y = 5; y < 17; y++) board[x, y] = (x + 2 * y) % 5 + 1;
            set(puzzle, "shownBlockFillNumTotal", 115);

            Assert.Equal("Puzzle Ended Clear", finish(game, puzzle));
            Assert.Equal(1, JobTests.stateOf(game).ClearNumber[1]);
            Conversation1 scene = game.RunUntil<Conversation1>();
            throughScene(game);
            // Enter, still held as the new stamp shows, is taken only once it has been released.
            game.Run(2000, Keys.Enter);
            // The kept reference is read because the screen has already moved on to the stamp.
            Assert.Equal("Conversation Ended Diary", scene.EndedMsg);
            throughNewStamp(game);
            throughScenes(game, "Next", "Clear");
            game.RunUntil<Map>();
            Assert.Equal("森のどんぐりたち", JobTests.stateOf(game).CurrentMaxStage);
        }

        [Fact]
        public void TheMoonlitPuzzleIsLostOnceTwentyCellsAreErasedAndNoToARetryReturnsToTheMap()
        {
            TestGame game = new TestGame();
            Puzzle1 puzzle = mapPuzzle<Puzzle1>(game, "月夜のでんしんばしら");
            // Rows 12 to 16 give 50 ones plus the piece's 3, far over twenty erased cells.
            dropOntoOnes(game, puzzle, 12);

            Assert.Equal("Puzzle Ended Not Clear", finish(game, puzzle));
            Assert.Equal(0, JobTests.stateOf(game).ClearNumber[1]);
            game.RunUntil<Conversation1>();
            throughScene(game);
            // Down moves the choice to the second answer, which ends the scene with Return.
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal("Conversation Ended Return", game.RunUntilEnded());
            game.RunUntil<Map>();
        }

        [Fact]
        public void TheForestPuzzleIsClearedAtTenAcornsCaughtAndTheTrialEndsBackAtTheCredits()
        {
            TestGame game = new TestGame();
            Puzzle2 puzzle = mapPuzzle<Puzzle2>(game, "森のどんぐりたち");
            set(puzzle, "catchNumTotal", 9);
            // The first acorn rolls on the floor; walls and a lid around it shut it in one cell.
            List<int> acornX = firstAcorn(game, puzzle);
            int x = acornX[0], y = get<List<int>>(puzzle, "donguriPosY")[0];
            int[,] board = get<int[,]>(puzzle, "blockPos");
            // Side walls are set only inside the board, where the acorn is not at an edge column.
            if (x > 0) board[x - 1, y] = 1;
            if (x < 9) board[x + 1, y] = 2;
            // On the bottom row the floor itself closes the cell.
            if (y < 16) board[x, y + 1] = 3;
            board[x, y - 1] = 1;
            game.Run(500);
            // Shutting the acorn in counts one catch, taking the preset 9 to 10.
            Assert.Equal(10, get<int>(puzzle, "catchNumTotal"));

            Assert.Equal("Puzzle Ended Clear", finish(game, puzzle));
            Assert.Equal(1, JobTests.stateOf(game).ClearNumber[2]);
            throughScenes(game, "Diary");
            throughNewStamp(game);
            throughScenes(game, "End");
            game.RunUntil<Advertisement>();
            game.Run(1000);
            // Enter ends the advertisement once it has shown for a second.
            game.Press(Keys.Enter);
            Assert.Equal("Advertisement Ended", game.RunUntilEnded());
            game.RunUntil<OpCredit>();
            // After the trial ends the saved stage is expected back at the prologue.
            Assert.Equal("プロローグ", JobTests.stateOf(game).CurrentMaxStage);
        }

        [Fact]
        public void AnAcornDueOnTheFrameAPieceLandsStillFalls()
        {
            TestGame game = new TestGame();
            Puzzle2 puzzle = mapPuzzle<Puzzle2>(game, "森のどんぐりたち");
            List<int> acornX = firstAcorn(game, puzzle);
            // The piece has rested on the floor for its lock delay, and the next acorn is due.
            double now = get<TimeSpan>(puzzle, "totalPuzzleTime").TotalMilliseconds;
            // The piece lies on the bottom row, on the half of the board away from the first
            // acorn: columns 6 to 8 when that acorn is left of column 5, else columns 1 to 3.
            setPiece(puzzle, BlockSetting.block.BLOCK_3_1, new[] { 1, 2, 3 }, acornX[0] < 5 ? 7 : 2, 16);
            set(puzzle, "msecBlockArriveTime", now - 400);
            set(puzzle, "donguriFallTime", now - 20000);
            // In this one 50 ms run the piece locks and the next acorn is due.
            game.Run(50);

            // -1 would mean no acorn is falling.
            Assert.NotEqual(-1, get<int>(puzzle, "fallingDonguriPosX"));
        }
    }
}
