/*
 * Tests GameState against real files. Each test points VELLALIN_STORAGE at a new temporary folder
 * before building a GameState, which keeps its save container there, so a second instance on the
 * same folder reads back the first one's slots and settings. Reports go through the message box,
 * which writes title and text to standard error, where errorsOf captures them.
 */
using System;
using System.IO;
using Xunit;

// GameState keeps its save paths in static fields, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VellaLin.Tests
{
    public class GameStateTests
    {
        // A fresh storage folder for the stand-in, and a game state that reads and writes there.
        static GameState newGameState(string storage = null)
        {
            // The variable is read when the state opens its container, so it must be set first;
            // being process-wide, it is one more reason the tests must not overlap.
            Environment.SetEnvironmentVariable("VELLALIN_STORAGE", storage ?? Directory.CreateTempSubdirectory().FullName);
            return new GameState(null);
        }

        static string errorsOf(Action action)
        {
            // Standard error is restored in finally, so a throwing action does not leave later
            // output captured.
            TextWriter stderr = Console.Error;
            StringWriter written = new StringWriter();
            Console.SetError(written);
            try { action(); }
            finally { Console.SetError(stderr); }
            return written.ToString();
        }

        [Fact]
        public void ASavedSlotLoadsBackStagesPlayTimeClearsAndScores()
        {
            string storage = Directory.CreateTempSubdirectory().FullName;
            GameState saved = newGameState(storage);
            saved.setStage("森のどんぐりたち");
            saved.setStage("月夜のでんしんばしら");
            // Six clears on the current stage, 月夜のでんしんばしら, scoring 70 to 75; the sixth clear's 75
            // is the one kept.
            for (int i = 0; i < 6; i++) saved.setScore(70 + i);
            saved.addTotalTime(new TimeSpan(1, 2, 3));
            // Slot 1 is written as savefile2.sv, one above the slot, in the savefiles_IHATOV_trial
            // container.
            Assert.True(saved.save(1));
            Assert.True(File.Exists(Path.Combine(storage, "VellaLin", "savefiles_IHATOV_trial", "savefile2.sv")));

            GameState loaded = newGameState(storage);
            string[] titles = new string[GameState.FileNumber];
            TimeSpan[] times = new TimeSpan[GameState.FileNumber];
            // getFileDes fills the caller's arrays, one entry per slot; a slot's title is its
            // furthest stage, and empty slots read Str_NODATA.
            loaded.getFileDes(titles, times);
            Assert.Equal(new[] { GameState.Str_NODATA, "森のどんぐりたち", GameState.Str_NODATA }, titles);
            Assert.Equal(new TimeSpan(1, 2, 3), times[1]);

            Assert.True(loaded.load(1));
            Assert.Equal("森のどんぐりたち", loaded.CurrentMaxStage);
            Assert.Equal("月夜のでんしんばしら", loaded.CurrentStage);
            // 月夜のでんしんばしら is puzzle stage 1, so its clears and score sit at index 1.
            Assert.Equal(new[] { 0, 6, 0 }, loaded.ClearNumber);
            Assert.Equal(new[] { 0.0, 75.0, 0.0 }, loaded.Score);
            // Play goes on from the saved time.
            loaded.addTotalTime(new TimeSpan(0, 10, 0));
            Assert.Equal(new TimeSpan(1, 12, 3), loaded.TotalTime);
        }

        [Fact]
        public void SettingsAreSavedAndReadAgainAtTheNextStart()
        {
            string storage = Directory.CreateTempSubdirectory().FullName;
            GameState state = newGameState(storage);
            state.IsFullScreen = true;
            state.MusicVolume = 0.4f;
            state.SEVolume = 0.8f;
            state.configSave();

            GameState next = newGameState(storage);
            // The new instance's constructor reads the settings back from the folder configSave
            // wrote to.
            Assert.True(next.IsFullScreen);
            Assert.Equal(0.4f, next.MusicVolume);
            Assert.Equal(0.8f, next.SEVolume);
        }

        [Fact]
        public void StagesMoveOnAndTheFurthestStageOnlyGrows()
        {
            GameState state = newGameState();
            state.setStage("月夜のでんしんばしら3");
            state.setStage("プロローグ2");
            Assert.Equal("プロローグ3", state.goNextStage());
            // プロローグ2 is behind the furthest stage, so the furthest stays while the current stage
            // moves on.
            Assert.Equal("月夜のでんしんばしら3", state.CurrentMaxStage);

            Assert.Contains("ステージ名が正しくありません.", errorsOf(() => state.setStage("月夜")));
            // An unknown name is reported, and the current stage is left as it was.
            Assert.Equal("プロローグ3", state.CurrentStage);

            state.setStage("宣伝");
            // 宣伝 has no next stage, so this is reported and goNextStage returns the stage
            // unchanged.
            Assert.Contains("次のステージに行けません.", errorsOf(() => Assert.Equal("宣伝", state.goNextStage())));
        }

        [Fact]
        public void AClearCountsForItsPuzzleStageAndItsScoreOnlyFromTheFinalPuzzle()
        {
            GameState state = newGameState();
            state.setStage("森のどんぐりたち");
            for (int i = 0; i < 5; i++) state.setScore(90);
            Assert.Equal(5, state.ClearNumberOfCurrentStage);
            Assert.Equal(0.0, state.ScoreOfCurrentStage);
            state.setScore(60);
            state.setScore(50);
            // The sixth clear sets 60; the seventh, 50, does not replace it.
            Assert.Equal(60.0, state.ScoreOfCurrentStage);

            // A stage with no puzzle counts nothing.
            state.setStage("森のどんぐりたち2");
            state.setScore(100);
            // 森のどんぐりたち is puzzle stage 2, so its 5 + 2 clears give 7, and the 100 scored on the
            // stage with no puzzle adds nothing.
            Assert.Equal(new[] { 0, 0, 7 }, state.ClearNumber);
        }
    }
}
