/*
 * One chat line as a chat row shows it: sender name, message, avatar id and whose message it is.
 */
namespace X_Framework
{
    public class Chat
    {
        public string name;
        public string message;
        public string avatarId;
        public ChatType type;
    }
}
