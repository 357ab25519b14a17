using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class PadMenuTests
    {
        [Fact]
        public void TheFirstPadToPressClaimsTheGameAndLosesItWhenDisconnected()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var First = new Pad();
                var Second = new Pad();
                yield return Run.ToMainMenu();
                // Idle pads claim nothing while frames pass.
                yield return 5;
                Assert.False(Run.Control.HasPlayerIndex);
                // The second pad presses first, so player two claims the game.
                yield return Run.Button(Second, Pad.Start);
                Assert.True(Run.Control.HasPlayerIndex);
                Assert.Equal(PlayerIndex.Two, Run.Control.MainPlayerIndex);
                // The claiming press selects nothing on the main menu.
                Assert.Equal(2, Run.Control.CurrentMenu);
                Assert.Equal(1, Run.Control.ArrowPointingOption);
                Second.Detach();
                // Detaching the claiming pad drops the claim within 3 frames.
                yield return 3;
                Assert.False(Run.Control.HasPlayerIndex);
            }
        }

        [Fact]
        public void MainMenuPointerStepsOncePerPushWrapsAndBGoesBackToTheLogo()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.ToMainMenu();
                // This press only claims the game for the pad.
                yield return Run.Button(Pad, Pad.A);
                // Held up for many frames: one step, from option 1 round to 4.
                Pad.Axis(Pad.LeftY, short.MinValue);
                yield return 20;
                Assert.Equal(4, Run.Control.ArrowPointingOption);
                // The stick is released and given 3 frames, so the D-pad press after it counts as
                // a new push.
                Pad.Axis(Pad.LeftY, 0);
                yield return 3;
                yield return Run.Button(Pad, Pad.DPadDown);
                Assert.Equal(1, Run.Control.ArrowPointingOption);
                // The right stick moves the pointer too: MaxValue on its Y axis steps down, from 1
                // to 2.
                Pad.Axis(Pad.RightY, short.MaxValue);
                yield return 3;
                Pad.Axis(Pad.RightY, 0);
                yield return 3;
                Assert.Equal(2, Run.Control.ArrowPointingOption);
                yield return Run.Button(Pad, Pad.DPadUp);
                Assert.Equal(1, Run.Control.ArrowPointingOption);
                // B goes back to the logo, whose timer starts again.
                yield return Run.Button(Pad, Pad.B);
                Assert.Equal(1, Run.Control.CurrentMenu);
                Assert.True(Run.Control.MenuTimer < 10);
            }
        }

        [Fact]
        public void OnePlayerSetupGivesTheChosenSideThePadAndTheOtherToTheComputer()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.ToMainMenu();
                yield return Run.Button(Pad, Pad.A);
                // The first A claims and the second picks One Player, opening menu 4.
                yield return Run.Button(Pad, Pad.A);
                Assert.Equal(4, Run.Control.CurrentMenu);
                Assert.Equal(1, Run.Control.ActivePlayers);
                yield return Run.Button(Pad, Pad.DPadDown);
                // Option 2 in menu 4 opens menu 5. B returns to menu 4 with the pointer reset to
                // 1.
                yield return Run.Button(Pad, Pad.A);
                Assert.Equal(5, Run.Control.CurrentMenu);
                yield return Run.Button(Pad, Pad.B);
                Assert.Equal(4, Run.Control.CurrentMenu);
                Assert.Equal(1, Run.Control.ArrowPointingOption);
                yield return Run.Button(Pad, Pad.DPadDown);
                yield return Run.Button(Pad, Pad.A);
                // A leftover score and timer are set before the match starts, so the asserts show
                // that a new match clears them.
                Run.Reality.LeftPlayerScore = 3;
                Run.Control.GameTimer = 100;
                yield return Run.Button(Pad, Pad.A);
                Assert.True(Run.Control.GameMode);
                // Option 2 gives the pad to the right side. The left goes to the computer with no
                // pad.
                Assert.True(Run.Right.UserControlled && Run.Right.HaveGamePad);
                Assert.Equal(Run.Control.MainPlayerIndex, Run.Right.GamePadIndex);
                Assert.False(Run.Left.UserControlled || Run.Left.HaveGamePad);
                Assert.Equal(0, Run.Reality.LeftPlayerScore);
                Assert.InRange(Run.Control.GameTimer, 1, 6);
            }
        }

        [Fact]
        public void TwoPlayersIsLockedOnATrialAndOpenToAPaidCopy()
        {
            try
            {
                GameRun.Play(Run => Script(Run));
            }
            finally
            {
                // Guide.IsTrialMode is shared by every test, so it goes back to true even when an
                // assertion fails.
                Guide.IsTrialMode = true;
            }

            IEnumerable<object> Script(GameRun Run)
            {
                var First = new Pad();
                var Second = new Pad();
                yield return Run.ToMainMenu();
                yield return Run.Button(First, Pad.A);
                yield return Run.Button(First, Pad.DPadDown);
                yield return Run.Button(First, Pad.A);
                // On a trial copy, Two Players does nothing: the main menu stays, with the pointer
                // still on 2.
                Assert.Equal(2, Run.Control.CurrentMenu);
                Assert.Equal(2, Run.Control.ArrowPointingOption);
                Guide.IsTrialMode = false;
                yield return Run.Button(First, Pad.A);
                Assert.Equal(4, Run.Control.CurrentMenu);
                Assert.Equal(2, Run.Control.ActivePlayers);
                // Two more presses start the match. The right side has no pad yet and shows the
                // prompt as its name.
                yield return Run.Button(First, Pad.A);
                yield return Run.Button(First, Pad.A);
                Assert.True(Run.Control.GameMode);
                Assert.Equal("P1", Run.Left.PlayerName);
                Assert.Equal("Press START", Run.Right.PlayerName);
                // Start on another pad joins it as the right side without leaving the match.
                yield return Run.Button(Second, Pad.Start);
                Assert.True(Run.Right.HaveGamePad);
                Assert.Equal(PlayerIndex.Two, Run.Right.GamePadIndex);
                Assert.Equal("P2", Run.Right.PlayerName);
                Assert.True(Run.Control.GameMode);
            }
        }

        [Fact]
        public void AboutOpensAndBReturns()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.ToMainMenu();
                yield return Run.Button(Pad, Pad.A);
                // Two Ups from 1 wrap through 4 to 3, About.
                yield return Run.Button(Pad, Pad.DPadUp);
                yield return Run.Button(Pad, Pad.DPadUp);
                yield return Run.Button(Pad, Pad.A);
                Assert.Equal(3, Run.Control.CurrentMenu);
                yield return Run.Button(Pad, Pad.B);
                Assert.Equal(2, Run.Control.CurrentMenu);
            }
        }

        [Fact]
        public void ExitEndsRun()
        {
            Assert.True(GameRun.Play(Run => Script(Run)).Control.EndGame);

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.ToMainMenu();
                yield return Run.Button(Pad, Pad.A);
                yield return Run.Button(Pad, Pad.DPadUp);
                // Up wraps to 4, Exit. A stays held, and Play must return before the 1000 frames
                // run out.
                Pad.Button(Pad.A, true);
                yield return 1000;
                Assert.Fail("Exit did not end Run");
            }
        }

        [Fact]
        public void PauseKeepsTheTimerAndLeadsBackToTheMatchOrTheMenu()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.OnePlayerMatch(Pad, 1);
                yield return Run.Button(Pad, Pad.Start);
                Assert.Equal(6, Run.Control.CurrentMenu);
                Assert.False(Run.Control.GameMode);
                int Timer = Run.Control.GameTimer;
                // While paused, 20 frames pass and the timer must not move.
                yield return 20;
                Assert.Equal(Timer, Run.Control.GameTimer);
                yield return Run.Button(Pad, Pad.A);
                Assert.True(Run.Control.GameMode);
                // After resuming it has moved by one to six frames.
                Assert.InRange(Run.Control.GameTimer, Timer + 1, Timer + 6);
                yield return Run.Button(Pad, Pad.Start);
                // B on the pause menu resumes, like A.
                yield return Run.Button(Pad, Pad.B);
                Assert.True(Run.Control.GameMode);
                yield return Run.Button(Pad, Pad.Start);
                // Option 2 of the pause menu quits to the main menu.
                yield return Run.Button(Pad, Pad.DPadDown);
                yield return Run.Button(Pad, Pad.A);
                Assert.False(Run.Control.GameMode);
                Assert.Equal(2, Run.Control.CurrentMenu);
            }
        }

        [Fact]
        public void TheMatchEndsAtGameTimeAndAReturnsToTheMenu()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                var Pad = new Pad();
                yield return Run.OnePlayerMatch(Pad, 2);
                Run.Control.GameTimer = GameMannager.GameTime - 3;
                // Starting at GameTime - 3, three frames bring the timer to GameTime with the
                // match still on. The frame after that ends it and opens menu 7.
                yield return 3;
                Assert.True(Run.Control.GameMode);
                yield return 1;
                Assert.False(Run.Control.GameMode);
                Assert.Equal(7, Run.Control.CurrentMenu);
                // A press waits for the screen's first frame, in which no button is held.
                yield return 1;
                yield return Run.Button(Pad, Pad.A);
                Assert.Equal(2, Run.Control.CurrentMenu);
                Assert.True(Run.Control.MenuMode);
            }
        }
    }
}
