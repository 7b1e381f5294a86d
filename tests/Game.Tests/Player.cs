using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Game.Tests
{
    /// <summary>
    /// Plays the game as a player would: the start program runs in a process of its own, with a
    /// fresh data folder, reads the commands and answers what it shows.
    /// </summary>
    public sealed class Player : IDisposable
    {
        public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "wargame-test-" + Guid.NewGuid().ToString("N"));

        private static readonly string Program = FindProgram();

        private static string FindProgram()
        {
            DirectoryInfo directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "WarGame.slnx")))
            {
                directory = directory.Parent;
            }
            string configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            return Path.Combine(directory.FullName, "start", "bin", configuration, "net10.0", "WarGame.dll");
        }

        /// <summary>
        /// Runs the commands, one a line, from the game's start, and returns all it printed; a seed
        /// other than 0 is the dice's seed of a new solo game.
        /// </summary>
        public string Play(string commands, int serverPort = 0, int seed = 0)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("dotnet");
            startInfo.ArgumentList.Add(Program);
            startInfo.ArgumentList.Add("--data");
            startInfo.ArgumentList.Add(DataFolder);
            startInfo.ArgumentList.Add("--log");
            startInfo.ArgumentList.Add(Path.Combine(DataFolder, "game.log"));
            startInfo.ArgumentList.Add("--server");
            startInfo.ArgumentList.Add("127.0.0.1:" + (serverPort != 0 ? serverPort : UnusedPort()));
            if (seed != 0)
            {
                startInfo.ArgumentList.Add("--seed");
                startInfo.ArgumentList.Add(seed.ToString());
            }
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.UseShellExecute = false;
            Directory.CreateDirectory(DataFolder);

            using (Process process = Process.Start(startInfo))
            {
                process.StandardInput.Write(commands.Replace("\r", string.Empty) + "\nquit\n");
                process.StandardInput.Close();
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>
        /// A loopback port nothing listens on, for a game that plays without the server.
        /// </summary>
        private static int UnusedPort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public string Log
        {
            get { return File.ReadAllText(Path.Combine(DataFolder, "game.log")); }
        }

        public void Dispose()
        {
            Directory.Delete(DataFolder, true);
        }
    }
}
