// Stand-in for the game's server, written for this project.
// A registered player, kept in memory for the life of the server.

using GameRules;

namespace GameServer
{
    public class Account
    {
        public int Id;
        public string Name;
        public string Email;
        public string Password;
        public int Country;
        public int Grade;

        /// <summary>The profile as last saved on the server.</summary>
        public WBProfile Profile;

        /// <summary>What AutoLogin must bring back; null until a login asked for it.</summary>
        public byte[] LoginToken;

        /// <summary>Where notifications would go; null until the client sent one.</summary>
        public byte[] DeviceToken;

        /// <summary>How many times other players reported this name.</summary>
        public int Reports;

        /// <summary>The connection the account is logged in on, or null.</summary>
        public Session Session;
    }
}
