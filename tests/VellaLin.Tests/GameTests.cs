using System.Diagnostics;
using System.Linq;
using Xunit;

namespace VellaLin.Tests
{
    public class GameTests
    {
        [Fact]
        public void TheOpeningCreditsEndWhenTheirVideoEndsAndTheTitleFollows()
        {
            // The clock starts before the game, whose first frame starts the video.
            Stopwatch clock = Stopwatch.StartNew();
            TestGame game = new TestGame();
            Assert.IsType<OpCredit>(game.Components.Single());

            while (!(game.Components.Single() is Start) && clock.Elapsed.TotalSeconds < 20)
            {
                game.RunOneFrame();
            }
            Assert.IsType<Start>(game.Components.Single());
            // The placeholder video lasts 3 s, then the screen fades out for 1 s.
            Assert.True(clock.Elapsed.TotalSeconds >= 4, clock.Elapsed.ToString());
        }
    }
}
