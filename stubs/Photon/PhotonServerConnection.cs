// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// Server side of the stand-in's protocol (Protocol.cs), for a game-server stand-in: wraps one
// accepted TcpClient, reads the client's operation requests, sends operation responses and events,
// and answers the client's encryption request by itself (accepting it; no real crypto is done).
//
// Typical use, one thread per accepted client:
//     var listener = new TcpListener(IPAddress.Loopback, 5055); listener.Start();
//     var connection = new PhotonServerConnection(listener.AcceptTcpClient());
//     OperationRequest request;
//     while ((request = connection.ReceiveOperationRequest()) != null)
//         connection.SendOperationResponse(new OperationResponse(request.OperationCode, 0, answerParameters));
//     connection.Close();
// Custom types are sent and read through the codes registered with PhotonPeer.RegisterType (or
// Protocol.TryRegisterType) in the server's process, the same codes the client registers.
// SendOperationResponse and SendEvent may be called from any thread (e.g. an event to another
// player's connection); ReceiveOperationRequest belongs to one reading thread.

using System;
using System.IO;
using System.Net.Sockets;

namespace ExitGames.Client.Photon
{
    public class PhotonServerConnection : IDisposable
    {
        private readonly object sendLock = new object();
        private readonly NetworkStream stream;
        private volatile bool closed;

        public PhotonServerConnection(TcpClient client)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            Client = client;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        public TcpClient Client { get; private set; }

        /// <summary>
        /// Blocks until the client's next operation request and returns it. Encryption requests are
        /// answered in passing. Returns null when the client closed the connection or the connection
        /// failed (the connection is then closed); throws InvalidDataException for malformed data.
        /// </summary>
        public OperationRequest ReceiveOperationRequest()
        {
            while (!closed)
            {
                MessageKind kind;
                byte[] body;
                try
                {
                    if (!Protocol.ReadFrame(stream, out kind, out body))
                    {
                        Close();
                        return null;
                    }
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    Close();
                    return null;
                }

                switch (kind)
                {
                    case MessageKind.OperationRequest:
                        return Protocol.DecodeOperationRequest(body);
                    case MessageKind.EncryptionRequest:
                        Send(MessageKind.EncryptionResponse, new[] { (byte)1 });
                        break;
                    default:
                        throw new InvalidDataException("Unexpected message kind " + (int)kind + " from the client.");
                }
            }
            return null;
        }

        /// <summary>Sends a response; returns false if the connection is closed or the write failed.
        /// A value that cannot be encoded throws NotSupportedException (nothing is sent).</summary>
        public bool SendOperationResponse(OperationResponse response)
        {
            if (response == null)
                throw new ArgumentNullException("response");
            return Send(MessageKind.OperationResponse, Protocol.EncodeOperationResponse(response));
        }

        /// <summary>Sends an event; returns false if the connection is closed or the write failed.
        /// A value that cannot be encoded throws NotSupportedException (nothing is sent).</summary>
        public bool SendEvent(EventData eventData)
        {
            if (eventData == null)
                throw new ArgumentNullException("eventData");
            return Send(MessageKind.Event, Protocol.EncodeEvent(eventData));
        }

        private bool Send(MessageKind kind, byte[] body)
        {
            lock (sendLock)
            {
                if (closed)
                    return false;
                try
                {
                    Protocol.WriteFrame(stream, kind, body);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    Close();
                    return false;
                }
            }
        }

        /// <summary>Closes the connection; the client sees DisconnectByServer then Disconnect.</summary>
        public void Close()
        {
            closed = true;
            try { Client.Close(); }
            catch (Exception) { }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
