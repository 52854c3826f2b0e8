// Stand-in for SmartFox 2X's Sfs2X.Core events: BaseEvent (Type, Params, Target), SFSEvent with the
// event-type constants the game listens to, and the listener delegate.
using System.Collections;

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public BaseEvent(string type, IDictionary args) { Type = type; Params = args ?? new Hashtable(); }
        public string Type { get; set; }
        public IDictionary Params { get; set; }
        public object Target { get; set; }
    }

    /// <summary>
    /// SmartFox's SFSEvent defines many more event types, such as user and room variable updates;
    /// this stub holds only these thirteen.
    /// </summary>
    public class SFSEvent : BaseEvent
    {
        public const string CONNECTION = "connection";
        public const string CONNECTION_LOST = "connectionLost";
        public const string CONNECTION_RETRY = "connectionRetry";
        public const string CONNECTION_RESUME = "connectionResume";
        public const string EXTENSION_RESPONSE = "extensionResponse";
        public const string LOGIN = "login";
        public const string LOGIN_ERROR = "loginError";
        public const string MODERATOR_MESSAGE = "moderatorMessage";
        public const string PING_PONG = "pingPong";
        public const string ROOM_JOIN = "roomJoin";
        public const string ROOM_JOIN_ERROR = "roomJoinError";
        public const string SOCKET_ERROR = "socketError";
        public const string UDP_INIT = "udpInit";

        public SFSEvent(string type, IDictionary args) : base(type, args) { }
    }
}
