// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// The statuses that this stand-in's PhotonPeer reports through IPhotonPeerListener.OnStatusChanged.
// The numbers are this stand-in's own.

namespace ExitGames.Client.Photon
{
    public enum StatusCode
    {
        /// <summary>The TCP connection is up.</summary>
        Connect = 1,
        /// <summary>The connection is closed (always the last status of a connection).</summary>
        Disconnect = 2,
        /// <summary>Received data could not be decoded; the connection is dropped.</summary>
        Exception = 3,
        /// <summary>The connection could not be made (refused, unknown host, unreachable).</summary>
        ExceptionOnConnect = 4,
        /// <summary>Writing to the connection failed; the connection is dropped.</summary>
        SendError = 5,
        /// <summary>The server closed or reset the connection.</summary>
        DisconnectByServer = 6,
        /// <summary>The server accepted EstablishEncryption.</summary>
        EncryptionEstablished = 7,
        /// <summary>The server refused EstablishEncryption.</summary>
        EncryptionFailedToEstablish = 8,
    }
}
