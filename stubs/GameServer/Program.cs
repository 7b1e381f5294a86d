// Stand-in for the game's server, written for this project.
// The console program: dotnet run --project stubs/GameServer -- [--port N] [--resources FOLDER]
// Listens on 127.0.0.1 only (port 5055 by default, the client's), reads the shipped parameter
// sheets and maps from FOLDER (by default the repository's DigitalOpus/Resources, found by
// walking up from the program), and runs until Ctrl+C.

using System;
using System.IO;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = PhotonPeer.DefaultPort;
            string resources = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port))
                    i++;
                else if (args[i] == "--resources" && i + 1 < args.Length)
                    resources = args[++i];
                else
                {
                    Console.Error.WriteLine("Usage: GameServer [--port N] [--resources FOLDER]");
                    return 2;
                }
            }
            resources = resources ?? FindResources();
            if (resources == null || !Directory.Exists(resources))
            {
                Console.Error.WriteLine("No Resources folder found; give one with --resources.");
                return 2;
            }

            Server server = new Server(resources);
            int bound = server.Start(port);
            Console.WriteLine("Game server stand-in on 127.0.0.1:" + bound + ", data from " + resources + ". Ctrl+C stops it.");

            ManualResetEventSlim stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
            stop.Wait();
            server.Stop();
            return 0;
        }

        /// <summary>
        /// The first folder up from the program that holds DigitalOpus/Resources.
        /// </summary>
        public static string FindResources()
        {
            for (DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory); directory != null; directory = directory.Parent)
            {
                string resources = Path.Combine(directory.FullName, "DigitalOpus", "Resources");
                if (Directory.Exists(resources))
                    return resources;
            }
            return null;
        }
    }
}
