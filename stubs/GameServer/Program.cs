// Stand-in game server: the console program and ServerHost, which tests start in-process.
// Usage: GameServer <tcpPort> <httpPort> <dbFolder> (defaults 9933, 8080, Assets/StreamingAssets/DB).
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
            host.Start();
            Console.WriteLine("GameServer ready: tcp " + host.TcpPort + ", http " + host.HttpPort + ", db " + Path.GetFullPath(db) + " (" + host.State.Db.Count + " tables)");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
