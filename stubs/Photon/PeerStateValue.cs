// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// Where a PhotonPeer's connection stands (PhotonPeer.PeerState).

namespace ExitGames.Client.Photon
{
    public enum PeerStateValue
    {
        Disconnected,
        Connecting,
        Connected,
    }
}
