// Stand-in for the game's server, written for this project.
// One client connection and the account logged in on it, if any.

using ExitGames.Client.Photon;

namespace GameServer
{
    public class Session
    {
        public readonly PhotonServerConnection Connection;

        public Account Account;

        public Session(PhotonServerConnection connection)
        {
            Connection = connection;
        }
    }
}
