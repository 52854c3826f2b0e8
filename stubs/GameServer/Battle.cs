// Stand-in game server: PvE battles (bs). Not done yet: every request is refused (s 0) so that
// nothing waits for an answer.
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Battle
    {
        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            Server.Fail(r, "Battles are not available yet");
        }
    }
}
