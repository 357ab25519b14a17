using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class RuleTests
    {
        const float Pi = (float)Math.PI;
        /// <summary>
        /// The safe zone is the whole 960 by 720 screen.
        /// </summary>
        static readonly Rectangle SafeZone = new Rectangle(0, 0, 960, 720);

        /// <summary>
        /// GetRealAngle gives the angle of (X, Y) from +X toward +Y in [0, 2π). For example, (1,
        /// -1) gives 1.75π, not -0.25π. (0, 0) gives 1.5π, the same as straight -Y.
        /// </summary>
        [Theory]
        [InlineData(1, 0, 0)]
        [InlineData(0, 1, 0.5f)]
        [InlineData(-1, 0, 1)]
        [InlineData(0, -1, 1.5f)]
        [InlineData(0, 0, 1.5f)]
        [InlineData(1, 1, 0.25f)]
        [InlineData(-1, 1, 0.75f)]
        [InlineData(-1, -1, 1.25f)]
        [InlineData(1, -1, 1.75f)]
        public void GetRealAngleCoversTheAxesAndTheFourQuadrants(float X, float Y, float Turns)
        {
            var Reality = new Reality(new Vector2(960, 720), SafeZone);
            Assert.Equal(Turns * Pi, Reality.GetRealAngle(X, Y), 5);
            // The Vector2 overload must agree with the two-float one.
            Assert.Equal(Turns * Pi, Reality.GetRealAngle(new Vector2(X, Y)), 5);
        }

        [Fact]
        public void ShockWavePoolReusesTheFirstFreeSlotAndDropsWhenFull()
        {
            var Pool = new ShockWaveFramework(new Point(64, 64));
            Pool.AddShockWave(Vector2.Zero);
            for (int i = 0; i < 10; i++) Pool.Update();
            Pool.AddShockWave(Vector2.One);
            // The first wave dies after 18 updates and is cleared on the next.
            for (int i = 0; i < 9; i++) Pool.Update();
            // By now the first wave has had 19 updates and the second 9.
            Assert.Null(Pool.ShockWaveList[0]);
            Assert.Equal(1, Pool.ActiveShockWaves);
            // The new wave takes slot 0, the first free slot.
            Pool.AddShockWave(Vector2.Zero);
            Assert.NotNull(Pool.ShockWaveList[0]);
            // Extra waves on a full pool are dropped, so the count stops at ShockWaveListSize.
            for (int i = 0; i < 20; i++) Pool.AddShockWave(Vector2.Zero);
            Assert.Equal(ShockWaveFramework.ShockWaveListSize, Pool.ActiveShockWaves);
            Pool.Update();
            // After an update the counter must still equal the occupied slots.
            Assert.Equal(Pool.ShockWaveList.Count(w => w != null), Pool.ActiveShockWaves);
        }

        [Fact]
        public void FlashPoolReusesTheFirstFreeSlotAndDropsWhenFull()
        {
            var Pool = new DirectedFlashFramework(new Point(64, 64), 100);
            Pool.AddDirectedFlash(Vector2.Zero, 0);
            for (int i = 0; i < 8; i++) Pool.Update();
            Pool.AddDirectedFlash(Vector2.Zero, 0);
            // 255 falls by 16 an update: the first flash is gone on the seventeenth.
            for (int i = 0; i < 9; i++) Pool.Update();
            // The first flash has had 8 + 9 = 17 updates. The second, with 9, is still alive.
            Assert.Null(Pool.DirectedFlashList[0]);
            Assert.Equal(1, Pool.ActiveDirectedFlashes);
            // Slot 0 is refilled first, and adds past the list size are dropped.
            for (int i = 0; i < 10; i++) Pool.AddDirectedFlash(Vector2.Zero, 0);
            Assert.NotNull(Pool.DirectedFlashList[0]);
            Assert.Equal(DirectedFlashFramework.DirectedFlashListSize, Pool.ActiveDirectedFlashes);
            // Seventeen updates clear every flash, including those just added.
            for (int i = 0; i < 17; i++) Pool.Update();
            Assert.Equal(0, Pool.ActiveDirectedFlashes);
        }

        [Fact]
        public void SmokePoolReusesTheFirstFreeSlotAndDropsWhenFull()
        {
            var Pool = new SmokeFramework(new Point(64, 64), new Point(64, 64));
            Pool.AddSmoke(Vector2.Zero, 0);
            for (int i = 0; i < 20; i++) Pool.Update();
            Pool.AddSmoke(Vector2.Zero);
            // Puffs grow by 0.7 an update: the first from 30 to 65, the second from 25 to 50.
            for (int i = 0; i < 35; i++) Pool.Update();
            // The first puff has had 55 updates, past the 50 it needs. The second has had 35, one
            // short of its 36.
            Assert.Null(Pool.SmokeList[0]);
            Assert.Equal(1, Pool.ActiveSmokes);
            // Slot 0 is refilled first. The five adds beyond SmokeListSize are dropped.
            for (int i = 0; i < SmokeFramework.SmokeListSize + 5; i++) Pool.AddSmoke(Vector2.Zero);
            Assert.NotNull(Pool.SmokeList[0]);
            Assert.Equal(SmokeFramework.SmokeListSize, Pool.ActiveSmokes);
            Pool.Update();
            Pool.Update();
            // Two more updates bring the slot 1 puff to 37 and clear it. The newer puffs all
            // remain.
            Assert.Equal(SmokeFramework.SmokeListSize - 1, Pool.ActiveSmokes);
            Assert.Null(Pool.SmokeList[1]);
        }

        [Fact]
        public void ParticlePoolsReuseTheFirstFreeSlotAndDropWhenFull()
        {
            var NonDirected = new NonDirectedParticleFramework();
            var Directed = new DirectedParticleFramework(new Point(8, 8));
            NonDirected.AddNonDirectedParticle(Vector2.Zero, 0, 10, true, true, true, false, 2);
            NonDirected.AddNonDirectedParticle(Vector2.Zero, 0, 10, true, true, true, false, 40);
            Directed.AddDirectedParticle(Vector2.Zero, 0, 10, true, true, false, 2);
            Directed.AddDirectedParticle(Vector2.Zero, 0, 10, true, true, false, 40);
            // A particle lives LifeTime + 1 updates and is cleared on the next.
            for (int i = 0; i < 4; i++)
            {
                NonDirected.Update();
                Directed.Update();
            }
            // LifeTime 2 means alive for 3 updates and cleared on the 4th. The LifeTime 40
            // particles remain.
            Assert.Null(NonDirected.NonDirectedParticleList[0]);
            Assert.Null(Directed.DirectedParticleList[0]);
            Assert.Equal(1, NonDirected.ActiveNonDirectedParticles);
            Assert.Equal(1, Directed.ActiveDirectedParticles);
            // Three hundred adds overflow both pools, and the counters stop at the list sizes.
            for (int i = 0; i < 300; i++)
            {
                NonDirected.AddNonDirectedParticle(Vector2.Zero, Vector2.One, false, false, true, false, 1 + i % 3);
                Directed.AddDirectedParticle(Vector2.Zero, Vector2.One, false, false, false, 1 + i % 3);
            }
            Assert.Equal(NonDirectedParticleFramework.NonDirectedParticleListSize, NonDirected.ActiveNonDirectedParticles);
            Assert.Equal(Directed.DirectedParticleListSize, Directed.ActiveDirectedParticles);
            // LifeTime 1 particles are cleared by the third update, so both pools fall below full.
            // The counters must match the occupied slots after every update.
            for (int i = 0; i < 3; i++)
            {
                NonDirected.Update();
                Directed.Update();
                Assert.Equal(NonDirected.NonDirectedParticleList.Count(p => p != null), NonDirected.ActiveNonDirectedParticles);
                Assert.Equal(Directed.DirectedParticleList.Count(p => p != null), Directed.ActiveDirectedParticles);
            }
            Assert.True(NonDirected.ActiveNonDirectedParticles < NonDirectedParticleFramework.NonDirectedParticleListSize);
            Assert.True(Directed.ActiveDirectedParticles < Directed.DirectedParticleListSize);
        }

        /// <summary>
        /// The ball and the players as LoadContent joins them, exercised at the main menu where the
        /// game itself moves neither.
        /// </summary>
        [Fact]
        public void BallAndPlayersFollowTheirRules()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                BouncingBallRules(Run.Ball, Run.Left);
                PunchCycle(Run.Left.Update, () => Run.Left.IsPunching = true, () => Run.Left.CurrentRadiusReach,
                    () => Run.Left.IsPunching, () => Run.Left.IsRetreiving, Run.Left.MinRadiusReach, Run.Left.MaxRadiusReach);
                PunchCycle(Run.Right.Update, () => Run.Right.IsPunching = true, () => Run.Right.CurrentRadiusReach,
                    () => Run.Right.IsPunching, () => Run.Right.IsRetreiving, Run.Right.MinRadiusReach, Run.Right.MaxRadiusReach);
                ComputerAim(Run);
            }
        }

        static void BouncingBallRules(BouncingBall Ball, LeftPlayer Left)
        {
            // Side 0 is the left side. The ball waits at the left arm's full reach.
            Ball.Reset(0);
            Assert.Equal(Left.CoreCenter.X + Left.MaxRadiusReach, Ball.CurrentCenterPosition.X);
            // It stays off the table for ResetTime updates and comes into play on the next.
            for (int i = 0; i < BouncingBall.ResetTime; i++) Ball.Update();
            Assert.False(Ball.IsInTheTable);
            Ball.Update();
            Assert.True(Ball.IsInTheTable);
            // Friction keeps 99% a update; a speed measured under 1 stops the ball.
            Ball.CurrentSpeed = new Vector2(2, 0);
            Ball.IsMoving = true;
            Ball.Update();
            // 2 × 0.99 = 1.98.
            Assert.Equal(1.98f, Ball.CurrentSpeed.X, 4);
            // A speed of 0.9 is under 1, so the ball stops in one update.
            Ball.CurrentSpeed = new Vector2(0.9f, 0);
            Ball.Update();
            Assert.Equal(Vector2.Zero, Ball.CurrentSpeed);
            // A ball left still for MaxInactiveTime updates goes back to a side.
            for (int i = 0; i < BouncingBall.MaxInactiveTime; i++) Ball.Update();
            Assert.True(Ball.IsInTheTable);
            Ball.Update();
            Assert.False(Ball.IsInTheTable);
            Assert.False(Ball.IsMoving);
        }

        /// <summary>
        /// The right arm is also checked against LeftPlayer's speed constants, so both sides must
        /// share them.
        /// </summary>
        static void PunchCycle(Action Update, Action Punch, Func<float> Reach, Func<bool> Punching, Func<bool> Retreiving, float Min, float Max)
        {
            Punch();
            int Updates = 0;
            while (Punching())
            {
                Update();
                Updates++;
                // Each update may overshoot Max by at most one punch step before the reach is
                // clamped.
                Assert.True(Reach() <= Max + LeftPlayer.PunchScalarSpeed);
            }
            Assert.Equal(Max, Reach());
            Assert.True(Retreiving());
            // For example, a gap of 50 at 12 an update gives 4 + 2 = 6 updates.
            Assert.Equal((int)((Max - Min) / LeftPlayer.PunchScalarSpeed) + 2, Updates);
            while (Retreiving())
            {
                Update();
                // The retreat may undershoot Min by at most one step before it ends exactly at
                // Min.
                Assert.True(Reach() >= Min - LeftPlayer.RetrieveScalarSpeed);
            }
            Assert.Equal(Min, Reach());
        }

        /// <summary>
        /// A fast ball always catches the computer's attention: it aims at it, and turns toward an
        /// aim past its limits only as far as them.
        /// </summary>
        static void ComputerAim(GameRun Run)
        {
            var Ball = Run.Ball;
            Ball.IsInTheTable = true;
            // A speed of 1000 makes the ball count as fast.
            Ball.CurrentSpeed = new Vector2(1000, 0);
            Ball.CurrentCenterPosition = Run.Left.CoreCenter + new Vector2(100, -100);
            Run.Left.UpdateArtificialIntelligence();
            // The aim is the angle from the ball to the core. From the left core, a ball at (100,
            // -100) gives (-100, 100), which is 0.75π.
            Assert.Equal(0.75f * Pi, Run.Left.AbsAimingAngle, 4);
            Ball.CurrentCenterPosition = Run.Right.CoreCenter + new Vector2(-100, -100);
            Run.Right.UpdateArtificialIntelligence();
            Assert.Equal(0.25f * Pi, Run.Right.AbsAimingAngle, 4);
            Ball.CurrentCenterPosition = Run.Right.CoreCenter + new Vector2(-30, -200);
            // This aim lies above the right arm's range. Over 60 updates the arm never leaves the
            // range and ends at MinAbsAngle.
            for (int i = 0; i < 60; i++)
            {
                Run.Right.UpdateArtificialIntelligence();
                Assert.InRange(Run.Right.CurrentAbsAngle, RightPlayer.MinAbsAngle, RightPlayer.MaxAbsAngle);
            }
            Assert.Equal(RightPlayer.MinAbsAngle, Run.Right.CurrentAbsAngle);
            // An aim below the range ends the arm at MaxAbsAngle.
            Ball.CurrentCenterPosition = Run.Right.CoreCenter + new Vector2(-30, 200);
            for (int i = 0; i < 60; i++) Run.Right.UpdateArtificialIntelligence();
            Assert.Equal(RightPlayer.MaxAbsAngle, Run.Right.CurrentAbsAngle);
            // For the left arm, this aim ends at its MinAbsAngle.
            Ball.CurrentCenterPosition = Run.Left.CoreCenter + new Vector2(10, 200);
            for (int i = 0; i < 60; i++) Run.Left.UpdateArtificialIntelligence();
            Assert.Equal(LeftPlayer.MinAbsAngle, Run.Left.CurrentAbsAngle);
        }
    }
}
