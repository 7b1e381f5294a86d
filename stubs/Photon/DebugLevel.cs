// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// Severity of the messages passed to IPhotonPeerListener.DebugReturn.

namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 5,
    }
}
