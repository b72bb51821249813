// The host's program: starts the game and reads the commands from standard input (see Player.cs).
public static class Program
{
    public static int Main(string[] args)
    {
        UnityPlayer.Player player = new UnityPlayer.Player();
        player.Start();
        player.Run(System.Console.In);
        return 0;
    }
}
