// Starts the game and feeds it the player's commands, one a line; end of input quits.
using System;

public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = "playerprefs.txt", screen = "1080x1920";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") prefs = args[i + 1];
            if (args[i] == "--screen") screen = args[i + 1];
        }
        string[] size = screen.Split('x');
        var host = new Host(prefs, int.Parse(size[0]), int.Parse(size[1]), true);
        host.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!host.Run(line)) return;
        host.Run("quit");
    }
}
