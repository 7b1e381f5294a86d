// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// The callback interface that PhotonPeer calls; every call happens on the thread that calls
// PhotonPeer.Service() (or directly inside the PhotonPeer method that the caller is running).

namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        /// <summary>Diagnostic text from the peer (misuse, failures, decoding errors).</summary>
        void DebugReturn(DebugLevel level, string message);

        /// <summary>A server's answer to an operation sent with OpCustom.</summary>
        void OnOperationResponse(OperationResponse operationResponse);

        /// <summary>Connection state changes: Connect, EncryptionEstablished, Disconnect, exceptions.</summary>
        void OnStatusChanged(StatusCode statusCode);

        /// <summary>A message the server pushed on its own.</summary>
        void OnEvent(EventData eventData);
    }
}
