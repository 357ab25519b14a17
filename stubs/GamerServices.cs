// Stand-in for Microsoft.Xna.Framework.GamerServices, the console's sign-in and marketplace
// service, which no registry serves for MonoGame. It holds only the members the game calls.
// It answers as an unpaid trial copy: IsTrialMode is true whatever SimulateTrialMode says, and
// only a test's own call (through InternalsVisibleTo) may set it to false.
namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game)
        {
        }
    }

    public static class Guide
    {
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode { get; internal set; } = true;
    }
}
