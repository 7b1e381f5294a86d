// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// The client's connection to a server, over plain TCP whatever ConnectionProtocol is asked for,
// with this stand-in's own framing and value encoding (see Protocol.cs).
//
// How it runs:
// - Connect("host:port", appName) starts a background thread that opens the TCP connection and then
//   reads frames; what it reads (responses, events, status changes, failures) is queued.
// - OpCustom and EstablishEncryption encode at once and queue the message for sending;
//   SendOutgoingCommands writes the queue to the socket (nothing is written while
//   IsSendingOnlyAcks is true: the messages wait, as if the link were stalled).
// - Service() hands everything queued to the IPhotonPeerListener, on the thread that calls
//   Service(), and then sends what is waiting. No listener method is called from the background thread.
// Statuses reported: Connect when the connection is up; ExceptionOnConnect and then Disconnect when it
// cannot be made (refused port, unknown host); DisconnectByServer and then Disconnect when the server
// closes or resets it; Exception (bad data) or SendError (write failed) and then Disconnect; Disconnect
// after Disconnect(); EncryptionEstablished / EncryptionFailedToEstablish on the server's answer to
// EstablishEncryption.
// No real encryption: EstablishEncryption is only a request and an answer; an operation sent with
// encrypt=true travels in clear, with a flag that the server can read. As with the callers' library,
// OpCustom(..., encrypt: true) is refused (returns false) until EncryptionEstablished was reported.
// The appName given to Connect is not sent. Nothing times out.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        /// <summary>Port used when the address given to Connect has none.</summary>
        public const int DefaultPort = 5055;

        /// <summary>One TCP connection attempt; a reconnect makes a new one, so an old reader
        /// thread can tell that it no longer owns the peer.</summary>
        private class Link
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public bool Cancelled;
        }

        private class Incoming
        {
            public StatusCode? Status;
            public OperationResponse Response;
            public EventData Event;
            public DebugLevel DebugLevel;
            public string DebugMessage;
        }

        private readonly object stateLock = new object();
        private readonly object sendLock = new object();
        private readonly Queue<Incoming> incoming = new Queue<Incoming>();
        private readonly List<KeyValuePair<MessageKind, byte[]>> outgoing = new List<KeyValuePair<MessageKind, byte[]>>();

        private PeerStateValue state = PeerStateValue.Disconnected;
        private Link link;
        private bool encryptionRequested;
        private bool encryptionAvailable;

        private long bytesIn, bytesOut, messagesIn, messagesOut, operationsSent, responsesReceived, eventsReceived;
        private DateTime connectedAt;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");
            Listener = listener;
        }

        public IPhotonPeerListener Listener { get; private set; }

        /// <summary>The "host:port" of the last Connect.</summary>
        public string ServerAddress { get; private set; }

        /// <summary>Where the connection stands: Disconnected as soon as it is dropped, before the
        /// listener hears of it.</summary>
        public PeerStateValue PeerState { get { lock (stateLock) return state; } }

        /// <summary>While true, SendOutgoingCommands writes nothing; queued messages wait until it is
        /// false again (used by the callers to simulate a stalled link).</summary>
        public bool IsSendingOnlyAcks { get; set; }

        /// <summary>
        /// Registers a custom type for sending and receiving, under a one-byte code that the server
        /// must register the same way. Returns false if the type or the code is already taken.
        /// </summary>
        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
        {
            return Protocol.TryRegisterType(customType, code, serializeMethod, constructor);
        }

        #region connection

        /// <summary>
        /// Starts connecting to "host:port" (port 5055 if absent). Returns false if the peer is not
        /// disconnected or the address is malformed; the outcome comes later through Service() as
        /// StatusCode.Connect or StatusCode.ExceptionOnConnect.
        /// </summary>
        public virtual bool Connect(string serverAddress, string applicationName)
        {
            string host;
            int port;
            if (!TryParseAddress(serverAddress, out host, out port))
            {
                Debug(DebugLevel.ERROR, "Connect: bad server address '" + serverAddress + "', expected host:port.");
                return false;
            }

            Link newLink = null;
            string refusal = null;
            lock (stateLock)
            {
                if (state != PeerStateValue.Disconnected)
                    refusal = "Connect: the peer is already " + (state == PeerStateValue.Connecting ? "connecting" : "connected") + ".";
                else
                {
                    state = PeerStateValue.Connecting;
                    newLink = new Link();
                    link = newLink;
                    encryptionRequested = false;
                    encryptionAvailable = false;
                    ServerAddress = serverAddress;
                }
            }
            if (refusal != null)
            {
                Debug(DebugLevel.WARNING, refusal);
                return false;
            }
            lock (sendLock)
                outgoing.Clear();

            var thread = new Thread(() => Run(newLink, host, port));
            thread.IsBackground = true;
            thread.Name = "PhotonPeer " + serverAddress;
            thread.Start();
            return true;
        }

        /// <summary>Closes the connection (or cancels a connect in progress); StatusCode.Disconnect
        /// follows through Service(). Does nothing when already disconnected.</summary>
        public virtual void Disconnect()
        {
            lock (stateLock)
            {
                if (state == PeerStateValue.Disconnected || link == null)
                    return;
                Drop(link, null);
            }
        }

        private static bool TryParseAddress(string address, out string host, out int port)
        {
            host = null;
            port = DefaultPort;
            if (string.IsNullOrWhiteSpace(address))
                return false;
            address = address.Trim();
            int colon = address.LastIndexOf(':');
            // A bare IPv6 address has several colons and no brackets: take it whole.
            if (colon >= 0 && address.IndexOf(':') == colon || address.StartsWith("[") && colon > address.IndexOf(']'))
            {
                if (!int.TryParse(address.Substring(colon + 1), out port) || port <= 0 || port > 65535)
                    return false;
                host = address.Substring(0, colon).Trim('[', ']');
            }
            else
                host = address.Trim('[', ']');
            return host.Length > 0;
        }

        /// <summary>The background thread of one connection: connect, then read until it ends.</summary>
        private void Run(Link myLink, string host, int port)
        {
            var client = new TcpClient();
            client.NoDelay = true;
            try
            {
                client.Connect(host, port);
            }
            catch (Exception e)
            {
                client.Dispose();
                lock (stateLock)
                {
                    if (link != myLink)
                        return;
                    if (myLink.Cancelled)
                        return; // Disconnect() already reported the end of this attempt.
                    Debug(DebugLevel.ERROR, "Connect to " + host + ":" + port + " failed: " + e.Message, true);
                    state = PeerStateValue.Disconnected;
                    Enqueue(new Incoming { Status = StatusCode.ExceptionOnConnect });
                    Enqueue(new Incoming { Status = StatusCode.Disconnect });
                }
                return;
            }

            NetworkStream stream;
            lock (stateLock)
            {
                if (link != myLink || myLink.Cancelled)
                {
                    client.Dispose();
                    return;
                }
                stream = client.GetStream();
                myLink.Client = client;
                myLink.Stream = stream;
                state = PeerStateValue.Connected;
                connectedAt = DateTime.UtcNow;
                Enqueue(new Incoming { Status = StatusCode.Connect });
            }

            try
            {
                while (true)
                {
                    MessageKind kind;
                    byte[] body;
                    if (!Protocol.ReadFrame(stream, out kind, out body))
                    {
                        Lost(myLink, StatusCode.DisconnectByServer, "The server closed the connection.");
                        return;
                    }
                    Interlocked.Add(ref bytesIn, body.Length + 5);
                    Interlocked.Increment(ref messagesIn);
                    switch (kind)
                    {
                        case MessageKind.OperationResponse:
                            Interlocked.Increment(ref responsesReceived);
                            Enqueue(myLink, new Incoming { Response = Protocol.DecodeOperationResponse(body) });
                            break;
                        case MessageKind.Event:
                            Interlocked.Increment(ref eventsReceived);
                            Enqueue(myLink, new Incoming { Event = Protocol.DecodeEvent(body) });
                            break;
                        case MessageKind.EncryptionResponse:
                            bool accepted = body.Length > 0 && body[0] != 0;
                            Enqueue(myLink, new Incoming { Status = accepted ? StatusCode.EncryptionEstablished : StatusCode.EncryptionFailedToEstablish });
                            break;
                        default:
                            throw new InvalidDataException("Unexpected message kind " + (int)kind + " from the server.");
                    }
                }
            }
            catch (InvalidDataException e)
            {
                Lost(myLink, StatusCode.Exception, "Bad data from the server: " + e.Message);
            }
            catch (NotSupportedException e)
            {
                Lost(myLink, StatusCode.Exception, "Bad data from the server: " + e.Message);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
            {
                Lost(myLink, StatusCode.DisconnectByServer, "Connection lost: " + e.Message);
            }
            catch (Exception e)
            {
                // A custom type's deserialise delegate failed, for instance.
                Lost(myLink, StatusCode.Exception, "Receiving failed: " + e);
            }
        }

        /// <summary>The connection ended on its own (not by Disconnect()).</summary>
        private void Lost(Link myLink, StatusCode reason, string message)
        {
            lock (stateLock)
            {
                if (link != myLink || myLink.Cancelled)
                    return; // Ended locally; Disconnect() reported it.
                Debug(reason == StatusCode.DisconnectByServer ? DebugLevel.WARNING : DebugLevel.ERROR, message, true);
                Drop(myLink, reason);
            }
        }

        /// <summary>Closes a link and queues [reason,] Disconnect. Caller holds stateLock.</summary>
        private void Drop(Link myLink, StatusCode? reason)
        {
            if (myLink.Cancelled)
                return;
            myLink.Cancelled = true;
            try
            {
                if (myLink.Client != null)
                    myLink.Client.Close();
            }
            catch (Exception) { }
            state = PeerStateValue.Disconnected;
            encryptionRequested = false;
            encryptionAvailable = false;
            if (reason.HasValue)
                Enqueue(new Incoming { Status = reason.Value });
            Enqueue(new Incoming { Status = StatusCode.Disconnect });
        }

        #endregion

        #region sending

        /// <summary>Sends an operation (queued until the next SendOutgoingCommands or Service).
        /// Returns false when not connected.</summary>
        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return OpCustom(customOpCode, customOpParameters, sendReliable, 0, false);
        }

        /// <summary>As above; channelId is ignored (one ordered TCP stream), and encrypt=true needs
        /// EncryptionEstablished first, else the call returns false. A value that cannot be encoded
        /// throws NotSupportedException.</summary>
        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable, byte channelId, bool encrypt)
        {
            string refusal = null;
            lock (stateLock)
            {
                if (state != PeerStateValue.Connected)
                    refusal = "OpCustom " + customOpCode + ": not connected.";
                else if (encrypt && !encryptionAvailable)
                    refusal = "OpCustom " + customOpCode + ": encryption asked but not established (call EstablishEncryption and wait for EncryptionEstablished).";
            }
            if (refusal != null)
            {
                Debug(DebugLevel.ERROR, refusal);
                return false;
            }
            byte[] body = Protocol.EncodeOperationRequest(new OperationRequest(customOpCode, customOpParameters, encrypt));
            lock (sendLock)
                outgoing.Add(new KeyValuePair<MessageKind, byte[]>(MessageKind.OperationRequest, body));
            Interlocked.Increment(ref operationsSent);
            return true;
        }

        /// <summary>Asks the server to set up encryption; StatusCode.EncryptionEstablished (or
        /// EncryptionFailedToEstablish) follows through Service(). Returns false when not connected
        /// or already asked on this connection.</summary>
        public bool EstablishEncryption()
        {
            string refusal = null;
            lock (stateLock)
            {
                if (state != PeerStateValue.Connected)
                    refusal = "EstablishEncryption: not connected.";
                else if (encryptionRequested)
                    refusal = "EstablishEncryption: already asked.";
                else
                    encryptionRequested = true;
            }
            if (refusal != null)
            {
                Debug(DebugLevel.ERROR, refusal);
                return false;
            }
            lock (sendLock)
                outgoing.Add(new KeyValuePair<MessageKind, byte[]>(MessageKind.EncryptionRequest, new byte[0]));
            return true;
        }

        /// <summary>Writes the queued messages to the socket. Safe to call from any thread. Returns
        /// true if something is still waiting (IsSendingOnlyAcks set, or not connected yet).</summary>
        public virtual bool SendOutgoingCommands()
        {
            Link myLink;
            lock (stateLock)
            {
                myLink = link;
                if (state != PeerStateValue.Connected || myLink == null || myLink.Stream == null)
                    return false;
            }
            lock (sendLock)
            {
                if (outgoing.Count == 0)
                    return false;
                if (IsSendingOnlyAcks)
                    return true;
                try
                {
                    foreach (var message in outgoing)
                    {
                        Protocol.WriteFrame(myLink.Stream, message.Key, message.Value);
                        Interlocked.Add(ref bytesOut, message.Value.Length + 5);
                        Interlocked.Increment(ref messagesOut);
                    }
                    outgoing.Clear();
                }
                catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException)
                {
                    outgoing.Clear();
                    lock (stateLock)
                    {
                        if (link == myLink && !myLink.Cancelled)
                        {
                            Debug(DebugLevel.ERROR, "Sending failed: " + e.Message, true);
                            Drop(myLink, StatusCode.SendError);
                        }
                    }
                }
                return false;
            }
        }

        #endregion

        #region dispatching

        /// <summary>Hands everything received so far (status changes, responses, events, debug
        /// messages) to the listener on this thread, then sends what is queued.</summary>
        public virtual void Service()
        {
            while (DispatchIncomingCommands())
            {
            }
            SendOutgoingCommands();
        }

        /// <summary>Hands one queued item to the listener; false when the queue is empty.</summary>
        private bool DispatchIncomingCommands()
        {
            Incoming item;
            lock (incoming)
            {
                if (incoming.Count == 0)
                    return false;
                item = incoming.Dequeue();
            }

            if (item.DebugMessage != null)
                Listener.DebugReturn(item.DebugLevel, item.DebugMessage);
            else if (item.Status.HasValue)
            {
                if (item.Status.Value == StatusCode.EncryptionEstablished)
                    lock (stateLock)
                        if (state == PeerStateValue.Connected)
                            encryptionAvailable = true;
                Listener.OnStatusChanged(item.Status.Value);
            }
            else if (item.Response != null)
                Listener.OnOperationResponse(item.Response);
            else if (item.Event != null)
                Listener.OnEvent(item.Event);
            return true;
        }

        private void Enqueue(Incoming item)
        {
            lock (incoming)
                incoming.Enqueue(item);
        }

        /// <summary>Queues an item read on a link, unless that link was closed meanwhile.</summary>
        private void Enqueue(Link myLink, Incoming item)
        {
            lock (stateLock)
            {
                if (link != myLink || myLink.Cancelled)
                    return;
                Enqueue(item);
            }
        }

        /// <summary>Debug text for the listener: called at once on the caller's thread, or queued
        /// for Service() when it comes from the background thread.</summary>
        private void Debug(DebugLevel level, string message, bool queued = false)
        {
            if (level == DebugLevel.OFF || level > DebugLevel.ERROR)
                return;
            if (queued)
                Enqueue(new Incoming { DebugLevel = level, DebugMessage = message });
            else
                Listener.DebugReturn(level, message);
        }

        #endregion

        /// <summary>Counters of this peer since it was made (bytes, messages, operations, responses,
        /// events) and the current state; "all" adds the address and the connection time.</summary>
        public string VitalStatsToString(bool all)
        {
            string text = string.Format("State: {0}. In: {1} messages, {2} bytes ({3} responses, {4} events). Out: {5} messages, {6} bytes ({7} operations).",
                state, Interlocked.Read(ref messagesIn), Interlocked.Read(ref bytesIn), Interlocked.Read(ref responsesReceived), Interlocked.Read(ref eventsReceived),
                Interlocked.Read(ref messagesOut), Interlocked.Read(ref bytesOut), Interlocked.Read(ref operationsSent));
            if (all)
                text += string.Format(" Server: {0}. Encryption: {1}. Last connected: {2:u}.",
                    ServerAddress, encryptionAvailable ? "established" : "no", connectedAt);
            return text;
        }
    }
}
