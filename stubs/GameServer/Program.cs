// A stand-in for the game's PHP server: the command line, `GameServer.exe <port> <dataFolder>`.
using System;
using System.Threading;

namespace GameServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: mono GameServer.exe <port> <dataFolder>");
                return 1;
            }
            var server = new Server { Log = Console.WriteLine };
            server.Start(port, args[1]);
            Console.WriteLine("Game server stand-in on " + server.BaseAddress + " (data: " + server.DataFolder + ", shipped: " + server.ContentFolder + ")");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
