namespace BlockDefense
{
#if WINDOWS || XBOX
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            using (BlockDefense game = new BlockDefense())
            {
                game.Run();
            }
        }
    }
#endif
}
