/*
 * Starts the program by creating a Platypus, running it, and disposing it once Run returns or
 * throws.
 */
namespace Platypus
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (Platypus game = new Platypus())
            {
                game.Run();
            }
        }
    }
}
