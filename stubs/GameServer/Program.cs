// Stand-in game server: the console program and ServerHost, which tests start in-process.
// Usage: GameServer <tcpPort> <httpPort> <dbFolder> (defaults 9933, 8080, Assets/StreamingAssets/DB)
// [--client-version <n>] [--status <text>] [--idle <seconds>]; a console line `kick <nickname> <reason>`
// kicks that player.
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public class ServerHost
    {
        public readonly State State;
        private readonly Server server;
        private readonly Http http;

        public ServerHost(string dbFolder, int tcpPort = 0, int httpPort = 0)
        {
            State = new State(dbFolder);
            server = new Server(State, tcpPort);
            http = new Http(httpPort, () => server.Port, State);
        }

        // The oldest client version let in; an older one is told to update (UPDATE_CLIENT).
        public int RequiredVersion { get { return State.RequiredVersion; } set { State.RequiredVersion = value; } }

        // The status check's answer: empty while the service is up, else the message the game shows (maintenance).
        public string Status { get { return State.Status; } set { State.Status = value; } }

        // Seconds without a request after which a session is closed as idle (0: never; set before Start).
        public int IdleSeconds { get { return server.IdleSeconds; } set { server.IdleSeconds = value; } }

        public bool Kick(string nick, string reason) { return server.Kick(nick, reason); }

        public int TcpPort { get { return server.Port; } }
        public int HttpPort { get { return http.Port; } }

        public void Start()
        {
            server.Start();
            http.Start();
        }

        public void Stop()
        {
            http.Stop();
            server.Stop();
        }
    }

    public static class Program
    {
        public static void Main(string[] args)
        {
            int tcp = args.Length > 0 ? int.Parse(args[0]) : 9933;
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            string db = args.Length > 2 ? args[2] : "Assets/StreamingAssets/DB";
            if (args.Length < 3 && !Directory.Exists(db)) db = "../../Assets/StreamingAssets/DB";
            ServerHost host = new ServerHost(db, tcp, port);
            for (int i = 3; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--client-version") host.RequiredVersion = int.Parse(args[i + 1]);
                else if (args[i] == "--status") host.Status = args[i + 1];
                else if (args[i] == "--idle") host.IdleSeconds = int.Parse(args[i + 1]);
            }
            host.Start();
            Console.WriteLine("GameServer ready: tcp " + host.TcpPort + ", http " + host.HttpPort + ", db " + Path.GetFullPath(db) + " (" + host.State.Db.Count + " tables)");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 3);
                if (words[0] == "kick" && words.Length > 1)
                    Console.WriteLine(host.Kick(words[1], words.Length > 2 ? words[2] : "") ? "kicked " + words[1] : "no player " + words[1] + " online");
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
