namespace ElflandReloaded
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
            // Disposing the game after Run releases its graphics and other resources.
            using (ElflandReloaded game = new ElflandReloaded())
            {
                game.Run();
            }
        }
    }
}
