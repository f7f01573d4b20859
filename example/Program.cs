// Starts the game on the engine stand-in: dotnet run --project example [-- --seed N] [--classic-lobby] [Scene] < commands
using System;

static class Program
{
    static void Main(string[] args)
    {
        int? seed = null;
        bool classicLobby = false;
        string scene = "MainMenu";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--seed") seed = int.Parse(args[++i]);
            else if (args[i] == "--classic-lobby") classicLobby = true;
            else scene = args[i];
        }
        Host host = new Host(classicLobby, seed);
        host.Start(scene);
        string line;
        while (!host.Quit && (line = Console.ReadLine()) != null) Console.Write(host.Run(line));
        if (host.Quit) Console.WriteLine("Application quit.");
    }
}
