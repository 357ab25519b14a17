using System.Collections.Generic;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class ComputerTests
    {
        [Fact]
        public void TheRightComputerServesWhenThePadPlaysLeft()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.OnePlayerMatch(new Pad(), 1);
                Assert.True(Run.Left.UserControlled);
                Assert.False(Run.Right.UserControlled);
                // The right side is the computer, so it must serve with no input: the ball gains
                // speed within 600 frames.
                yield return Run.Until(() => Run.Ball.CurrentSpeed.Length() > 0, 600);
            }
        }
    }
}
