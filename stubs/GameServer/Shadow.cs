// Stand-in game server: shadow (PvP) battles and the leaderboard (b1). Not done yet: every request
// is refused (s 0) so that nothing waits for an answer.
using Sfs2X.Entities.Data;

namespace GameServer
{
    public static class Shadow
    {
        public static void Handle(Session s, ISFSObject q, SFSObject r)
        {
            Server.Fail(r, "Shadow battles are not available yet");
        }
    }
}
