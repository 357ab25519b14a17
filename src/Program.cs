namespace MonkeyAirBoard_Particles
{
    /// <summary>
    /// The main class.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Dispose is called on Game1 when Run returns, which releases the game's resources.
            using (Game1 Game = new Game1()) {
                Game.Run();
            }
        }
    }
}
