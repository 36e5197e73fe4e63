/// <summary>
/// Entry point; it creates a Game and runs it until the window closes.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        Game game = new Game();
        game.Run();
    }
}
