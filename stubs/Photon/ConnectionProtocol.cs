// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// The transport asked for when a PhotonPeer is made. The stand-in always uses TCP, whichever is asked.

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
    }
}
