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
                var Pad = new Pad();
                yield return Run.ToMainMenu();
                yield return Run.Button(Pad, Pad.A);
                yield return Run.Button(Pad, Pad.A);
                yield return Run.Button(Pad, Pad.A);
                yield return Run.Button(Pad, Pad.A);
                Assert.True(Run.Control.GameMode);
                Assert.True(Run.Left.UserControlled);
                Assert.False(Run.Right.UserControlled);
                yield return Run.Until(() => Run.Ball.CurrentSpeed.Length() > 0, 600);
            }
        }
    }
}
