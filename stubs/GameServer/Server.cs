// Stand-in game server: the SmartFox side. A TCP listener takes connections of the Sfs2X stand-in
// (one WireMessage JSON line each way), keeps one Session per connection, and dispatches each
// extension request by its cmd to the area that answers it. Every request gets exactly one reply,
// always with an int "c" (the request's "c", or 0) and "s" 1 unless the handler fails it.
// All handling runs under one lock on the State, so areas need no locking of their own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public delegate void Handler(Session s, ISFSObject q, SFSObject r);

    public class Server
    {
        // One entry per cmd of N_Constants.REQUEST (the area file that answers it).
        private static readonly Dictionary<string, Handler> Handlers = new Dictionary<string, Handler>
        {
            { "st", UserActivity.Time },
            { "r", Login.PostLogin },
            { "su", UserActivity.Handle },
            { "eqp", Equip.Handle },
            { "shp", Shop.Refresh },
            { "doe", Shop.Exchange },
            { "iap", Shop.Iap },
            { "nws", Daily.News },
            { "dai", Daily.Handle },
            { "ss", Social.Handle },
            { "ch", Chat.Handle },
            { "ml", Mail.Handle },
            { "act", Activity.Handle },
            { "bs", Battle.Handle },
            { "b1", Shadow.Handle },
        };

        public readonly State State;
        private readonly TcpListener listener;
        private readonly List<Session> sessions = new List<Session>();
        private Timer idleTimer;
        public int IdleSeconds;

        public Server(State state, int port)
        {
            State = state;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public void Start()
        {
            listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "GameServer accept" }.Start();
            if (IdleSeconds > 0) idleTimer = new Timer(_ => CloseIdle(), null, 1000, 1000);
        }

        public void Stop()
        {
            idleTimer?.Dispose();
            listener.Stop();
            lock (State) foreach (Session s in sessions.ToArray()) s.Close(null);
        }

        // Closes as idle each session that sent no request (pings aside) for IdleSeconds.
        private void CloseIdle()
        {
            lock (State)
                foreach (Session s in sessions.ToArray())
                    if ((DateTime.UtcNow - s.LastRequest).TotalSeconds >= IdleSeconds) s.Close("idle");
        }

        // Kicks the player's session, if it is online.
        public bool Kick(string nick, string reason)
        {
            lock (State)
            {
                User u = State.ByNick(nick);
                if (u == null || u.Session == null) return false;
                u.Session.Kick(reason);
                return true;
            }
        }

        public static void Fail(SFSObject r, string message)
        {
            r.PutInt("s", 0);
            r.PutUtfString("m", message);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient c = listener.AcceptTcpClient();
                    new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer session" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient c)
        {
            Session s = new Session(this, c);
            lock (State) sessions.Add(s);
            try
            {
                StreamReader reader = new StreamReader(c.GetStream());
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    WireMessage m = WireMessage.FromLine(line);
                    lock (State) Receive(s, m);
                }
            }
            catch (Exception e)
            {
                if (!(e is IOException || e is ObjectDisposedException)) Console.Error.WriteLine("[GameServer] session closed: " + e);
            }
            finally
            {
                lock (State)
                {
                    sessions.Remove(s);
                    Login.Disconnected(s);
                }
                c.Dispose();
            }
        }

        private void Receive(Session s, WireMessage m)
        {
            if (m.A != "ping") s.LastRequest = DateTime.UtcNow;
            switch (m.A)
            {
                case "login":
                    Login.Handle(s, m.C, m.O);
                    break;
                case "ping":
                    s.Send(new WireMessage("pong"));
                    break;
                case "join":
                    s.Send(new WireMessage("join_error", null, "Room not found: " + m.C));
                    break;
                case "ext":
                    Extension(s, m.C, m.O ?? new SFSObject());
                    break;
            }
        }

        private void Extension(Session s, string cmd, ISFSObject q)
        {
            SFSObject r = new SFSObject();
            r.PutInt("c", q.ContainsKey("c") ? q.GetInt("c") : 0);
            r.PutInt("s", 1);
            Handler h;
            if (s.User == null) Fail(r, "Not logged in");
            else if (!Handlers.TryGetValue(cmd ?? "", out h)) Fail(r, "Unknown command: " + cmd);
            else
            {
                try
                {
                    h(s, q, r);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[GameServer] " + cmd + ": " + e);
                    Fail(r, "Server error");
                }
            }
            s.Push(cmd, r);
        }

        public IEnumerable<Session> Online
        {
            get
            {
                foreach (Session s in sessions) if (s.User != null) yield return s;
            }
        }
    }

    public class Session
    {
        public readonly Server Server;
        public readonly string Ip;
        public User User;
        public DateTime LastRequest = DateTime.UtcNow;
        public bool AchievementsLoaded; // the client has its achievement list, so counter pushes are safe (GameManager.cs:1768)
        private readonly TcpClient client;
        private readonly StreamWriter writer;

        public Session(Server server, TcpClient c)
        {
            Server = server;
            client = c;
            Ip = ((IPEndPoint)c.Client.RemoteEndPoint).Address.ToString();
            writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
        }

        public State State { get { return Server.State; } }

        public void Send(WireMessage m)
        {
            try
            {
                writer.WriteLine(m.ToLine());
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        // An extension message from the server: a reply, or a push the client did not ask for.
        public void Push(string cmd, SFSObject o) { Send(new WireMessage("ext", cmd, null, o)); }

        // Tells the client why it is kicked (the kick push) and closes the connection.
        public void Kick(string reason)
        {
            SFSObject kick = new SFSObject();
            kick.PutInt("c", 0);
            kick.PutUtfString("reason", reason);
            Push("kick", kick);
            Close("kick");
        }

        // Closes the connection, first telling the client why ("kick", "idle", ...) when a reason is given.
        public void Close(string reason)
        {
            if (reason != null) Send(new WireMessage("lost", null, reason));
            client.Close();
        }
    }
}
