// Stand-in for SmartFox 2X's Sfs2X.Requests: the three requests the game sends. SmartFox.Send turns
// each into a WireMessage line.
using Sfs2X.Entities.Data;

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public class ExtensionRequest : IRequest
    {
        public readonly string Command;
        public readonly ISFSObject Parameters;
        public ExtensionRequest(string extCmd, ISFSObject parameters) { Command = extCmd; Parameters = parameters; }
    }

    public class LoginRequest : IRequest
    {
        public readonly string UserName, Password, ZoneName;
        public readonly ISFSObject Parameters;
        public LoginRequest(string userName, string password, string zoneName, ISFSObject parameters)
        {
            UserName = userName; Password = password; ZoneName = zoneName; Parameters = parameters;
        }
    }

    /// <summary>
    /// Takes only a room id; SmartFox's JoinRoomRequest also takes a password, a room to leave and
    /// a spectator flag.
    /// </summary>
    public class JoinRoomRequest : IRequest
    {
        public readonly object Id;
        public JoinRoomRequest(object id) { Id = id; }
    }
}
