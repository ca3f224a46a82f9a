// Stand-in for the game's web services: the console start of GameServer.
using System;

internal static class Program
{
    static int Main(string[] args)
    {
        int port = 5080;
        int ntpPort = 123;
        string bundles = null;
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            switch (value == null ? null : args[i])
            {
                case "--port": port = int.Parse(value); break;
                case "--ntp-port": ntpPort = int.Parse(value); break;
                case "--bundles": bundles = value; break;
                default:
                    Console.Error.WriteLine("usage: Server [--port 5080] [--ntp-port 123 (0 = none)] [--bundles DIR]");
                    return 2;
            }
        }

        using var server = new GameServer(port, ntpPort, bundles);
        server.Start();
        Console.WriteLine("listening on " + server.BaseUrl + (ntpPort != 0 ? " (ntp udp " + ntpPort + ")" : " (no ntp)"));
        // Runs until standard input closes; Ctrl-C ends the process.
        Console.In.ReadToEnd();
        return 0;
    }
}
