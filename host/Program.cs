using System;

// The start: builds the scenes, runs the player loop and takes the player's typed commands from
// standard input, one a line (see README.md).
public static class Program
{
    public static int Main(string[] args)
    {
        var firstScene = args.Length > 1 && args[0] == "--scene" ? args[1] : GameHost.BootScene;
        GameHost.Boot(firstScene);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.Write(GameHost.Execute(line));
            if (line.Trim() == "quit")
            {
                return 0;
            }
        }
        Console.Write(GameHost.Execute("quit"));
        return 0;
    }
}
