/*
 * Drives the whole game through TestGame with key presses and checks which screen follows, the
 * text each screen's end is reported with, and what lands in the save and config files. The
 * helpers chain: toTitle gets past the credits and the title animation, and onMap writes slot file
 * 1 and continues from it to the map. Pauses with Run let fades finish before the next keys are
 * taken.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace VellaLin.Tests
{
    public class JobTests
    {
        /// <summary>
        /// GameState is registered in the game's services under IGameState and is cast back to
        /// reach its fields.
        /// </summary>
        internal static GameState stateOf(TestGame game)
        {
            return (GameState)game.Services.GetService(typeof(IGameState));
        }

        // Enter skips the credits, then the title animation.
        internal static void toTitle(TestGame game)
        {
            game.Press(Keys.Enter);
            game.RunUntil<Start>();
            game.Run(1000);
            game.Press(Keys.Enter);
        }

        // Continues from slot 1, saved at the given stage, to the map.
        internal static Map onMap(TestGame game, string stage, string clears = "0,0,0", string scores = "0,0,0")
        {
            // The save file holds the furthest stage, the current stage, play time as
            // hours:minutes:seconds, then comma-separated clears and scores per puzzle stage;
            // savefile1.sv is the top slot.
            File.WriteAllLines(Path.Combine(game.Storage, "savefile1.sv"), new[] { stage, stage, "001:02:03", clears, scores });
            toTitle(game);
            // Down moves the title choice from new game to continue.
            game.Press(Keys.Down, Keys.Enter);
            game.RunUntil<Load>();
            game.Run(1000);
            // Enter loads the top slot, the one just written.
            game.Press(Keys.Enter);
            Map map = game.RunUntil<Map>();
            game.Run(1000);
            return map;
        }

        [Fact]
        public void TheTitleMenuOpensTheChosenScreen()
        {
            TestGame game = new TestGame();
            toTitle(game);
            // Up from the first item selects Config; Enter alone starts a new game, and Down
            // continues.
            game.Press(Keys.Up, Keys.Enter);
            // The text names the screen, that it ended, and the choice made.
            Assert.Equal("Start Ended Config", game.RunUntilEnded());
            game.RunUntil<Config>();
        }

        [Fact]
        public void ANewGameOpensThePrologueScene()
        {
            TestGame game = new TestGame();
            toTitle(game);
            game.Press(Keys.Enter);
            Assert.Equal("Start Ended NewGame", game.RunUntilEnded());
            game.RunUntil<ConversationOpening>();
            Assert.Equal("プロローグ", stateOf(game).CurrentStage);
        }

        [Fact]
        public void AStorySceneRunsThroughItsStepsToThePromptAndNoReturnsToTheMap()
        {
            TestGame game = new TestGame();
            onMap(game, "月夜のでんしんばしら");
            game.Press(Keys.Enter);
            Assert.Equal("Map Ended Selected 月夜のでんしんばしら", game.RunUntilEnded());
            game.RunUntil<Conversation1>();
            // Space fast-forwards every step of the script; then いいえ is chosen.
            PuzzleTests.throughScene(game);
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal("Conversation Ended No", game.RunUntilEnded());
            game.RunUntil<Map>();
        }

        [Fact]
        public void SavingWritesTheChosenSlotAndReturnsToTheMap()
        {
            TestGame game = new TestGame();
            onMap(game, "森のどんぐりたち");
            // X opens the map menu, whose items are the diary, save and quit, so Down picks save.
            game.Press(Keys.X, Keys.Down, Keys.Enter);
            Assert.Equal("Map Ended Save", game.RunUntilEnded());
            game.RunUntil<Save>();
            game.Run(1000);
            // Down picks the second slot, which is reported as Selected 1 and written as
            // savefile2.sv.
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal("Save Ended Selected 1", game.RunUntilEnded());
            game.RunUntil<Map>();
            string[] saved = File.ReadAllLines(Path.Combine(game.Storage, "savefile2.sv"));
            Assert.Equal("森のどんぐりたち", saved[0]);
            // The time carries on from 001:02:03 by the seconds the test runs, so only its start
            // is compared.
            Assert.StartsWith("001:0", saved[2]);
        }

        [Fact]
        public void EnterDuringTheFadeOutOfACancelledSaveWritesNothing()
        {
            TestGame game = new TestGame();
            onMap(game, "森のどんぐりたち");
            game.Press(Keys.X, Keys.Down, Keys.Enter);
            game.RunUntil<Save>();
            game.Run(1000);
            // Back cancels, and the Enter right after it lands in the fade-out; slot file 1 must
            // keep its old time.
            game.Press(Keys.Back, Keys.Enter);
            Assert.Equal("Save Ended Canseld", game.RunUntilEnded());
            Assert.Equal("001:02:03", File.ReadAllLines(Path.Combine(game.Storage, "savefile1.sv"))[2]);
        }

        [Fact]
        public void ContinuingRefusesAnEmptySlotAndLoadsASavedOne()
        {
            TestGame game = new TestGame();
            File.WriteAllLines(Path.Combine(game.Storage, "savefile2.sv"), new[] { "森のどんぐりたち", "月夜のでんしんばしら", "000:10:00", "1,2,0", "0,0,0" });
            toTitle(game);
            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal("Start Ended Continue", game.RunUntilEnded());
            Load load = game.RunUntil<Load>();
            game.Run(1000);
            game.Press(Keys.Enter);
            game.Run(3000);
            // Enter on the empty top slot is refused: three seconds on, the Load screen still has
            // not ended.
            Assert.False(load.IsEnded);

            game.Press(Keys.Down, Keys.Enter);
            Assert.Equal("Load Ended Selected 1", game.RunUntilEnded());
            game.RunUntil<Map>();
            Assert.Equal("森のどんぐりたち", stateOf(game).CurrentMaxStage);
            // The loaded counts come from the file's 1,2,0 line.
            Assert.Equal(new[] { 1, 2, 0 }, stateOf(game).ClearNumber);
        }

        [Fact]
        public void ASaveFileWithAWrongStageNameIsReportedAndNotLoaded()
        {
            TestGame game = new TestGame();
            TextWriter stderr = Console.Error;
            StringWriter errors = new StringWriter();
            // Standard error is swapped out to catch the report and restored even if onMap throws.
            Console.SetError(errors);
            try
            {
                onMap(game, "月夜");
            }
            finally
            {
                Console.SetError(stderr);
            }
            Assert.Contains("セーブファイルのステージ名が不正です.", errors.ToString());
            // The slot is not loaded, so the furthest stage is still プロローグ.
            Assert.Equal("プロローグ", stateOf(game).CurrentMaxStage);
        }

        [Fact]
        public void SettingsAreAppliedAndWrittenWhenConfigEnds()
        {
            TestGame game = new TestGame();
            toTitle(game);
            game.Press(Keys.Up, Keys.Enter);
            game.RunUntil<Config>();
            game.Run(1000);
            // Down to music and two Lefts, down to sound effects and one Left, then Back to leave.
            game.Press(Keys.Down, Keys.Left, Keys.Left, Keys.Down, Keys.Left, Keys.Back);
            Assert.Equal("Config Ended Start", game.RunUntilEnded());
            game.RunUntil<Start>();
            // config.sv holds full screen, music volume and sound-effect volume, one per line.
            Assert.Equal(new[] { "False", "0.9", "0.95" }, File.ReadAllLines(Path.Combine(game.Storage, "config.sv")));
            Assert.Equal(0.9f, stateOf(game).MusicVolume);
        }

        [Fact]
        public void TheMapPlaysTheChosenStage()
        {
            TestGame game = new TestGame();
            onMap(game, "森のどんぐりたち");
            // Up on the map moves the choice from 森のどんぐりたち to 月夜のでんしんばしら.
            game.Press(Keys.Up, Keys.Enter);
            Assert.Equal("Map Ended Selected 月夜のでんしんばしら", game.RunUntilEnded());
            game.RunUntil<Conversation1>();
        }

        [Fact]
        public void TheDiaryOpensFromTheMenuAndEndsWithEnter()
        {
            TestGame game = new TestGame();
            onMap(game, "森のどんぐりたち", "6,6,6", "80,70,60");
            game.Press(Keys.X);
            // Enter, still held as the diary starts, is taken only once it has been released.
            game.Run(3000, Keys.Enter);
            game.RunUntil<Diary>();
            game.Run(1000);
            game.Press(Keys.Enter);
            Assert.Equal("Diary Ended", game.RunUntilEnded());
            game.RunUntil<Map>();
        }

        [Fact]
        public void QuitFromTheMenuEndsTheMapWithExit()
        {
            TestGame game = new TestGame();
            onMap(game, "月夜のでんしんばしら");
            // Two Downs reach the third menu item, quit.
            game.Press(Keys.X, Keys.Down, Keys.Down, Keys.Enter);
            Assert.Equal("Map Ended Exit", game.RunUntilEnded());
        }
    }
}
