/*
 * Plays a scripted game run and checks that the logo (menu 1) turns into menu 2 after the logo
 * time, and that Guide's trial flag reaches Control.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace MonkeyAirBoard_Particles
{
    public class StartTests
    {
        [Fact]
        public void LogoTurnsIntoMainMenuAndTheTrialFlagReachesTheMenus()
        {
            GameRun.Play(Run => Script(Run));

            IEnumerable<object> Script(GameRun Run)
            {
                // The script first runs after the first update.
                Assert.Equal(1, Run.Control.CurrentMenu);
                Assert.Equal(1, Run.Control.MenuTimer);
                Assert.True(Run.Control.TrialVersion);
                // Counting the first update, LogoTime updates pass here and the logo still shows.
                yield return GameMannager.LogoTime - 1;
                Assert.Equal(1, Run.Control.CurrentMenu);
                yield return 1;
                Assert.Equal(2, Run.Control.CurrentMenu);
                Guide.IsTrialMode = false;
                yield return 1;
                // The flag is restored first, so the assert shows that Control kept the value it
                // took during the update.
                Guide.IsTrialMode = true;
                Assert.False(Run.Control.TrialVersion);
            }
        }
    }
}
