// Starts the game through the host: settings from the command line, commands one a line from
// standard input (see the README). Without --config-url the online-config stand-in from stubs/ is
// started on this machine's loopback address.
using System;
using System.Globalization;

public static class Program
{
    public static int Main(string[] args)
    {
        var settings = new GameSettings();
        OnlineConfigServer.ConfigServer server = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--data": settings.DataFolder = args[i + 1]; break;
                case "--seed": settings.Seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
                case "--config-url": settings.ConfigUrl = args[i + 1]; break;
                case "--scene": settings.FirstScene = args[i + 1]; break;
                default: Console.Error.WriteLine("unknown setting " + args[i]); return 2;
            }
        }
        if (settings.ConfigUrl == "")
        {
            server = OnlineConfigServer.ConfigServer.Start();
            settings.ConfigUrl = server.Url;
        }
        var game = new Game(settings);
        foreach (var printed in game.Output) Console.WriteLine(printed);
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                string printed = game.Execute(line);
                if (printed != "") Console.WriteLine(printed);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
        server?.Stop();
        return 0;
    }
}
