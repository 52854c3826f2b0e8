// Stand-in game server: its HTTP side, a minimal HTTP/1.1 responder on 127.0.0.1 (one request per
// connection). Routes map a path to a function of the query string giving the body; any other
// path is 404 (so are the cross-promotion icons: the game shows a blank one).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Http
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, Func<string, string>> routes;

        public Http(int port, Func<int> tcpPort, State state)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            routes = new Dictionary<string, Func<string, string>>
            {
                // X_Client.URL_CONFIG: "host;port;" then name;ipv6;ipv4;status per server (Initializer.check).
                { "/game-version-control/gyro.php", q => "127.0.0.1;" + tcpPort() + ";Local;127.0.0.1;127.0.0.1;UP" },
                // PlatformScript.GYRO_STATUS: an empty body means the service is up, else it is the message shown.
                { "/status", q => { lock (state) return state.Status; } },
                // CPMenu: the other apps of the asking platform (plt), the asking app (pkg) left out, as a JSON array.
                { "/crosspromotion/serve_ads.php", q => { lock (state) return new JArray(state.Data("apps").Where(a => (string)a["Platform"] == Query(q, "plt")
                    && (string)a["Package"] != Query(q, "pkg"))).ToString(Newtonsoft.Json.Formatting.None); } },
            };
        }

        private static string Query(string query, string key)
        {
            foreach (string pair in query.Split('&'))
                if (pair.StartsWith(key + "=")) return Uri.UnescapeDataString(pair.Substring(key.Length + 1));
            return null;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "GameServer http" }.Start();
        }

        public void Stop() { listener.Stop(); }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream stream = c.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? "").Split(' ');
                    int length = 0;
                    string header;
                    while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                        if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) int.TryParse(header.Substring(15).Trim(), out length);
                    reader.ReadBlock(new char[length], 0, length);
                    string target = request.Length > 1 ? request[1] : "/";
                    int qi = target.IndexOf('?');
                    string path = qi < 0 ? target : target.Substring(0, qi);
                    Func<string, string> route;
                    string body = routes.TryGetValue(path, out route) ? route(qi < 0 ? "" : target.Substring(qi + 1)) : null;
                    byte[] bytes = Encoding.UTF8.GetBytes(body ?? "Not Found");
                    string head = "HTTP/1.1 " + (body == null ? "404 Not Found" : "200 OK") + "\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
                        + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] h = Encoding.ASCII.GetBytes(head);
                    stream.Write(h, 0, h.Length);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception e)
                {
                    if (!(e is IOException)) Console.Error.WriteLine("[GameServer] http: " + e);
                }
            }
        }
    }
}
