using System;

/// <summary>
/// The start: plays the game on the console. Settings: --data DIR (the persistent data folder,
/// default "save"), --screen WIDTHxHEIGHT (default 720x1280), --api LEVEL (the phone's Android API
/// level, default 30). Then one command a line on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string data = "save", screen = "720x1280", api = "30";
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": data = args[i + 1]; break;
                case "--screen": screen = args[i + 1]; break;
                case "--api": api = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown setting " + args[i]); return;
            }
        }
        string[] size = screen.Split('x');
        var player = new Player(data, int.Parse(size[0]), int.Parse(size[1]), int.Parse(api));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!player.Run(line)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
    }
}
