namespace Game2048
{
    class Program
    {
        static void Main(string[] args)
        {
            App app = new App();
        }
    }
    
}
