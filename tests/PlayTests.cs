using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class PlayTests
    {
        [Fact]
        public void PunchStickWallsAndGoal()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                var Smokes = Run.Get<SmokeFramework>("Smokes");
                yield return Run.OnePlayerMatch(Pad, 2);
                // The ball waits at the right arm's full reach: the trigger punches it away.
                yield return Run.Until(() => Run.Ball.IsInTheTable, 60);
                Pad.Axis(Pad.RightTrigger, short.MaxValue);
                yield return Run.Until(() => Run.Ball.CurrentSpeed.X < 0, 20);
                Pad.Axis(Pad.RightTrigger, 0);
                Assert.True(Run.Right.IsPunching || Run.Right.IsRetreiving);
                Assert.True(Run.Get<ShockWaveFramework>("ShockWaves").ActiveShockWaves > 0);
                Assert.True(Run.Get<DirectedFlashFramework>("DirectedFlashes").ActiveDirectedFlashes > 0);
                Assert.True(Run.Get<DirectedParticleFramework>("DirectedParticles").ActiveDirectedParticles > 0);
                // The hit rumbles the pad; a Reset during the rumble does not leave it running.
                Assert.Equal(ushort.MaxValue, Pad.Rumble);
                Run.Right.Reset();
                yield return RightPlayer.VibrationTime + 2;
                Assert.Equal(0, Pad.Rumble);
                // Stick up and down turn the arm as far as its limits.
                Pad.Axis(Pad.RightY, short.MinValue);
                yield return 60;
                Assert.Equal(RightPlayer.MinAbsAngle, Run.Right.CurrentAbsAngle);
                Pad.Axis(Pad.RightY, short.MaxValue);
                yield return 60;
                Assert.Equal(RightPlayer.MaxAbsAngle, Run.Right.CurrentAbsAngle);
                Pad.Axis(Pad.RightY, 0);
                // Parked out of both arms' reach, the ball lets the smoke die out.
                Run.Ball.CurrentCenterPosition = new Vector2(480, 40);
                Run.Ball.CurrentSpeed = Vector2.Zero;
                Run.Ball.IsMoving = false;
                yield return Run.Until(() => Smokes.ActiveSmokes == 0, 300);
                // The side wall stands in the top third ...
                float Radius = Run.Ball.Radius;
                Run.Ball.CurrentCenterPosition = new Vector2(960 - Radius - 2, 100);
                Run.Ball.CurrentSpeed = new Vector2(20, 0);
                yield return 1;
                Assert.True(Run.Ball.CurrentSpeed.X < 0);
                Assert.Equal(960 - Radius, Run.Ball.CurrentCenterPosition.X);
                // ... but not in the goal mouth, where the ball leaves and the left side scores.
                int Left = Run.Reality.LeftPlayerScore, Right = Run.Reality.RightPlayerScore;
                Run.Ball.CurrentCenterPosition = new Vector2(960 + Radius - 30, 360);
                Run.Ball.CurrentSpeed = new Vector2(20, 0);
                yield return 1;
                Assert.True(Run.Ball.CurrentSpeed.X > 0);
                Assert.Equal(Left, Run.Reality.LeftPlayerScore);
                yield return 1;
                Assert.Equal(Left + 1, Run.Reality.LeftPlayerScore);
                Assert.Equal(Right, Run.Reality.RightPlayerScore);
                Assert.False(Run.Ball.IsInTheTable);
                Assert.Equal(41, Smokes.ActiveSmokes);
                // Every puff has one of the two smoke sprites that Draw knows.
                Assert.All(Smokes.SmokeList.Where(Smoke => Smoke != null), Smoke => Assert.InRange(Smoke.SpriteType, 1, 2));
            }
        }
    }
}
