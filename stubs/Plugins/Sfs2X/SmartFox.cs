// Stand-in for SmartFox 2X's Sfs2X.SmartFox client: a TCP connection to stubs/GameServer carrying
// WireMessage lines. A reader thread turns incoming lines into events and queues them; ProcessEvents
// (called each frame by the game) dispatches them on the caller's thread. LOGIN sets MySelf before
// its event is queued; with the lag monitor on, a ping every few seconds yields PING_PONG.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

namespace Sfs2X
{
    public class SmartFox
    {
        private const int LagIntervalMs = 4000;

        private readonly object sync = new object();
        private readonly Queue<BaseEvent> events = new Queue<BaseEvent>();
        private readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        private readonly Dictionary<LogLevel, EventListenerDelegate> logListeners = new Dictionary<LogLevel, EventListenerDelegate>();
        private ConfigData config;
        private TcpClient client;
        private StreamWriter writer;
        private int generation;
        private string lostReason;
        private Timer lagTimer;
        private readonly Stopwatch pingWatch = new Stopwatch();

        public bool ThreadSafeMode { get; set; } = true;
        public User MySelf { get; set; }
        public bool IsConnected { get; private set; }
        public bool IsConnecting { get; private set; }

        // The stand-in does not resume lost sessions: a lost connection is reported at once.
        public void SetReconnectionSeconds(int seconds) { }

        public void AddEventListener(string eventType, EventListenerDelegate listener)
        {
            lock (sync)
            {
                EventListenerDelegate d;
                listeners.TryGetValue(eventType, out d);
                listeners[eventType] = d + listener;
            }
        }

        public void RemoveAllEventListeners() { lock (sync) listeners.Clear(); }

        public void AddLogListener(LogLevel level, EventListenerDelegate listener)
        {
            lock (sync)
            {
                EventListenerDelegate d;
                logListeners.TryGetValue(level, out d);
                logListeners[level] = d + listener;
            }
        }

        public void RemoveLogListener(LogLevel level, EventListenerDelegate listener)
        {
            lock (sync)
            {
                EventListenerDelegate d;
                if (logListeners.TryGetValue(level, out d)) logListeners[level] = d - listener;
            }
        }

        public void Connect(ConfigData cfg)
        {
            if (IsConnected || IsConnecting) return;
            config = cfg;
            IsConnecting = true;
            int gen = ++generation;
            new Thread(() => Run(cfg, gen)) { IsBackground = true, Name = "Sfs2X reader" }.Start();
        }

        public void Disconnect() { Close("manual"); }

        public void KillConnection() { Close("unknown"); }

        public void HandleReconnectionFailure() { Close("unknown"); }

        public void EnableLagMonitor(bool enabled)
        {
            if (lagTimer != null) lagTimer.Dispose();
            lagTimer = enabled ? new Timer(_ => Ping(), null, LagIntervalMs, LagIntervalMs) : null;
        }

        /// <summary>
        /// Only extension, login and join-room requests become wire messages here. Any other
        /// request, which the real SmartFox client would send, is only logged as not sent. So is
        /// any request made while not connected.
        /// </summary>
        public void Send(IRequest request)
        {
            WireMessage m = null;
            if (request is ExtensionRequest)
            {
                ExtensionRequest r = (ExtensionRequest)request;
                m = new WireMessage("ext", r.Command, null, (SFSObject)r.Parameters);
            }
            else if (request is LoginRequest)
            {
                LoginRequest r = (LoginRequest)request;
                string zone = string.IsNullOrEmpty(r.ZoneName) ? config.Zone : r.ZoneName;
                m = new WireMessage("login", r.UserName, zone, (SFSObject)r.Parameters);
            }
            else if (request is JoinRoomRequest)
            {
                m = new WireMessage("join", Convert.ToString(((JoinRoomRequest)request).Id));
            }
            if (m == null || !Write(m)) Log(LogLevel.ERROR, "Request not sent: " + request);
        }

        public void ProcessEvents()
        {
            BaseEvent[] pending;
            lock (sync)
            {
                pending = events.ToArray();
                events.Clear();
            }
            foreach (BaseEvent e in pending) Dispatch(e);
        }

        private void Run(ConfigData cfg, int gen)
        {
            TcpClient c = new TcpClient();
            try
            {
                c.Connect(cfg.Host, cfg.Port);
            }
            catch (Exception e)
            {
                c.Dispose();
                lock (sync)
                {
                    if (gen != generation) return;
                    IsConnecting = false;
                }
                Log(LogLevel.ERROR, "Connection failed: " + e.Message);
                Queue(SFSEvent.CONNECTION, "success", false);
                return;
            }
            StreamReader reader;
            lock (sync)
            {
                if (gen != generation) { c.Dispose(); return; }
                client = c;
                writer = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" };
                reader = new StreamReader(c.GetStream());
                lostReason = null;
                IsConnecting = false;
                IsConnected = true;
            }
            Queue(SFSEvent.CONNECTION, "success", true);
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null) Receive(WireMessage.FromLine(line));
            }
            catch (Exception e)
            {
                if (gen == generation) Log(LogLevel.WARN, "Connection read ended: " + e.Message);
            }
            lock (sync)
            {
                if (gen != generation) return;
                generation++;
                Drop();
            }
            Queue(SFSEvent.CONNECTION_LOST, "reason", lostReason ?? "unknown");
        }

        private void Receive(WireMessage m)
        {
            switch (m.A)
            {
                case "login":
                    MySelf = new User(int.Parse(m.M), m.C);
                    Queue(SFSEvent.LOGIN, "user", MySelf, "data", m.O);
                    break;
                case "login_error":
                    Queue(SFSEvent.LOGIN_ERROR, "errorMessage", m.M);
                    break;
                case "ext":
                    Queue(SFSEvent.EXTENSION_RESPONSE, "cmd", m.C, "params", m.O);
                    break;
                case "join_error":
                    Queue(SFSEvent.ROOM_JOIN_ERROR, "errorMessage", m.M);
                    break;
                case "mod":
                    Queue(SFSEvent.MODERATOR_MESSAGE, "message", m.M, "data", m.O);
                    break;
                case "pong":
                    Queue(SFSEvent.PING_PONG, "lagValue", (int)pingWatch.ElapsedMilliseconds);
                    break;
                case "lost":
                    lostReason = m.M;
                    break;
            }
        }

        private void Ping()
        {
            if (MySelf == null || !IsConnected) return;
            pingWatch.Restart();
            Write(new WireMessage("ping"));
        }

        private bool Write(WireMessage m)
        {
            lock (sync)
            {
                if (!IsConnected) return false;
                try
                {
                    writer.WriteLine(m.ToLine());
                    return true;
                }
                catch (IOException)
                {
                    return false;
                }
            }
        }

        private void Close(string reason)
        {
            lock (sync)
            {
                if (!IsConnected && !IsConnecting) return;
                generation++;
                Drop();
            }
            Queue(SFSEvent.CONNECTION_LOST, "reason", reason);
        }

        // Called under the lock: forget the socket, the logged-in user and the lag monitor.
        private void Drop()
        {
            if (client != null) client.Dispose();
            client = null;
            writer = null;
            IsConnected = false;
            IsConnecting = false;
            MySelf = null;
            if (lagTimer != null) lagTimer.Dispose();
            lagTimer = null;
        }

        private void Queue(string type, params object[] keyValues)
        {
            Hashtable args = new Hashtable();
            for (int i = 0; i < keyValues.Length; i += 2) args[keyValues[i]] = keyValues[i + 1];
            BaseEvent e = new SFSEvent(type, args) { Target = this };
            if (!ThreadSafeMode)
            {
                Dispatch(e);
                return;
            }
            lock (sync) events.Enqueue(e);
        }

        private void Dispatch(BaseEvent e)
        {
            EventListenerDelegate d;
            lock (sync) listeners.TryGetValue(e.Type, out d);
            if (d == null) return;
            foreach (EventListenerDelegate l in d.GetInvocationList())
            {
                try
                {
                    l(e);
                }
                catch (Exception ex)
                {
                    Log(LogLevel.ERROR, "Error in " + e.Type + " listener: " + ex);
                    Console.Error.WriteLine("[Sfs2X] Error in " + e.Type + " listener: " + ex);
                }
            }
        }

        private void Log(LogLevel level, string message)
        {
            EventListenerDelegate d;
            lock (sync) logListeners.TryGetValue(level, out d);
            if (d != null) d(new BaseEvent("log", new Hashtable { ["message"] = message }) { Target = this });
        }
    }
}
