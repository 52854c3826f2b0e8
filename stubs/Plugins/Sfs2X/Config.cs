// Stand-in for SmartFox 2X's Sfs2X.Util.ConfigData, Sfs2X.Logging.LogLevel and Sfs2X.Entities.User.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host = "127.0.0.1";
        public int Port = 9933;
        public string Zone = "";
        public bool Debug;
    }
}

namespace Sfs2X.Logging
{
    public enum LogLevel { DEBUG = 100, INFO = 200, WARN = 300, ERROR = 400 }
}

namespace Sfs2X.Entities
{
    /// <summary>
    /// Keeps only Id and Name; SmartFox's User also holds user variables and privileges.
    /// </summary>
    public class User
    {
        public User(int id, string name) { Id = id; Name = name; }
        public int Id { get; private set; }
        public string Name { get; private set; }
        public override string ToString() { return "[User: " + Name + ", Id: " + Id + "]"; }
    }
}
