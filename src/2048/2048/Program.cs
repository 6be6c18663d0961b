/*
 * Starts the game by constructing an App, which runs until the process ends.
 */
namespace Game2048
{
    class Program
    {
        static void Main(string[] args)
        {
            new App();
        }
    }
    
}
