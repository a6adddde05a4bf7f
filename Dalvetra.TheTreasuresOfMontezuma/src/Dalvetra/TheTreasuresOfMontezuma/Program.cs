namespace Dalvetra.TheTreasuresOfMontezuma
{
    /// <summary>
    /// Defines the entry point of the program.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Creates the game and runs it until it exits; disposing it saves the game data.
        /// </summary>
        private static void Main()
        {
            using (var game = new Game())
            {
                game.Run();
            }
        }
    }
}
