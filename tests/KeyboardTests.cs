using System.Collections.Generic;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class KeyboardTests
    {
        [Fact]
        public void MenusStepWrapSelectAndGoBack()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                Assert.Equal(1, Run.Control.ArrowPointingOption);
                // Up from option 1 wraps round to 4, the last option, and two Downs from 4 wrap on
                // to 2.
                yield return Run.Key(Sdl.Up);
                Assert.Equal(4, Run.Control.ArrowPointingOption);
                yield return Run.Key(Sdl.Down);
                yield return Run.Key(Sdl.Down);
                Assert.Equal(2, Run.Control.ArrowPointingOption);
                // Main menu back to the logo, which runs its full time again.
                yield return Run.Key(Sdl.Escape);
                Assert.Equal(1, Run.Control.CurrentMenu);
                Assert.True(Run.Control.MenuTimer < 10);
                yield return Run.ToMainMenu();
                yield return Run.Key(Sdl.Down);
                yield return Run.Key(Sdl.Down);
                // Option 3 opens menu 3. Escape from it goes back to the main menu with the
                // pointer reset to 1.
                yield return Run.Key(Sdl.Enter);
                Assert.Equal(3, Run.Control.CurrentMenu);
                yield return Run.Key(Sdl.Escape);
                Assert.Equal(2, Run.Control.CurrentMenu);
                Assert.Equal(1, Run.Control.ArrowPointingOption);
            }
        }

        [Fact]
        public void OnePlayerPlaysTheRightSideAgainstTheComputer()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                yield return Run.Key(Sdl.Enter);
                Assert.True(Run.Control.GameMode);
                Assert.True(Run.Right.UserControlled);
                Assert.False(Run.Left.UserControlled);
                Assert.Equal(":)", Run.Left.PlayerName);
                // The ball waits at the right arm's full reach; a straight punch sends it off.
                yield return Run.Until(() => Run.Ball.IsInTheTable, 60);
                yield return Run.Key(Sdl.Left);
                // The punch must send the ball left, toward the computer, within 20 frames.
                yield return Run.Until(() => Run.Ball.CurrentSpeed.X < 0, 20);
                float Angle = Run.Right.CurrentAbsAngle;
                // Up is held across 10 frames, and the right arm's absolute angle must fall over
                // them.
                Sdl.Key(Sdl.Up, true);
                yield return 10;
                Sdl.Key(Sdl.Up, false);
                Assert.True(Run.Right.CurrentAbsAngle < Angle);
            }
        }

        [Fact]
        public void TwoPlayersShareTheKeyboard()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                yield return Run.Key(Sdl.Down);
                yield return Run.Key(Sdl.Enter);
                Assert.True(Run.Control.GameMode);
                Assert.True(Run.Left.UserControlled && Run.Right.UserControlled);
                float Angle = Run.Left.CurrentAbsAngle;
                // 'q' and 'z' turn the left arm in opposite directions. Two 'z' presses must take
                // it below where it started.
                yield return Run.Key('q');
                Assert.True(Run.Left.CurrentAbsAngle > Angle);
                yield return Run.Key('z');
                yield return Run.Key('z');
                Assert.True(Run.Left.CurrentAbsAngle < Angle);
                // Either flag passes because the punch may already have turned into its retreat
                // when this is checked.
                yield return Run.Key('a');
                Assert.True(Run.Left.IsPunching || Run.Left.IsRetreiving);
            }
        }

        [Fact]
        public void ExitEndsTheGame()
        {
            Assert.True(GameRun.Play(Run => Script(Run)).Control.EndGame);

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                yield return Run.Key(Sdl.Up);
                // Up from 1 wraps to 4, Exit. Enter stays held, and Play must return before the
                // 1000 frames run out, so reaching Assert.Fail means the run went on.
                Sdl.Key(Sdl.Enter, true);
                yield return 1000;
                Assert.Fail("Exit did not end Run");
            }
        }

        [Fact]
        public void EscapePausesAndTheEndScreenReturnsToTheMenu()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                yield return Run.ToMainMenu();
                yield return Run.Key(Sdl.Enter);
                yield return Run.Key(Sdl.Escape);
                // Escape in a match pauses into menu 6 with GameMode off. A second Escape resumes,
                // and the timer may have moved only by the frames after resuming.
                Assert.Equal(6, Run.Control.CurrentMenu);
                Assert.False(Run.Control.GameMode);
                int Timer = Run.Control.GameTimer;
                yield return Run.Key(Sdl.Escape);
                Assert.True(Run.Control.GameMode);
                Assert.InRange(Run.Control.GameTimer, Timer, Timer + 6);
                yield return Run.Key(Sdl.Escape);
                // Enter on the pause menu's first option resumes. Option 2 quits to the main menu.
                yield return Run.Key(Sdl.Enter);
                Assert.True(Run.Control.GameMode);
                yield return Run.Key(Sdl.Escape);
                yield return Run.Key(Sdl.Down);
                yield return Run.Key(Sdl.Enter);
                Assert.False(Run.Control.GameMode);
                Assert.Equal(2, Run.Control.CurrentMenu);
                // A match that runs out opens the end screen; Enter leaves it.
                yield return Run.Key(Sdl.Enter);
                // Five frames short of GameTime, the end screen has to open within the 10-frame
                // wait.
                Run.Control.GameTimer = GameMannager.GameTime - 5;
                yield return Run.Until(() => Run.Control.CurrentMenu == 7, 10);
                yield return 1;
                yield return Run.Key(Sdl.Enter);
                Assert.Equal(2, Run.Control.CurrentMenu);
            }
        }
    }
}
