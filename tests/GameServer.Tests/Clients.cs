using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;
using GameRules;
using WBClient;
using WBShared;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameServer.Tests
{
    /// <summary>
    /// The first player: the client's WBClientListener. It is a single instance per process (its
    /// constructor is private), so the second player cannot be another one.
    /// </summary>
    public class ListenerClient
    {
        public readonly WBClientListener Listener = WBClientListener.Instance;
        public readonly List<ScenarioData> GameReady = new List<ScenarioData>();
        private readonly List<OperationResponse> responses = new List<OperationResponse>();

        public ListenerClient(int port)
        {
            Listener.Initialize("127.0.0.1", port, "WarGame");
            UnityEventHandlerManager events = Listener.GetEventHandlerManager();
            events.HandleOperationResponseReceived += (sender, e) => responses.Add(e.OperationResponseReceived);
            events.HandleGameReadyCallback += (sender, e) => GameReady.Add(e.ScenarioData);
            Listener.Connect();
            Wait.Until(Listener.UpdateClient, () => Listener.Status == WBClientListener.ClientStatus.Connected);
        }

        public OperationResponse Answer(OperationCode operation)
        {
            return Wait.For(Listener.UpdateClient, responses, operation);
        }
    }

    /// <summary>
    /// The second player: a Photon stand-in peer, sending what WBClientListener would send.
    /// </summary>
    public class PeerClient : IPhotonPeerListener
    {
        public readonly PhotonPeer Peer;
        public readonly List<EventData> Events = new List<EventData>();
        private readonly List<OperationResponse> responses = new List<OperationResponse>();

        public PeerClient(int port)
        {
            Peer = new PhotonPeer(this, ConnectionProtocol.Tcp);
            Peer.Connect("127.0.0.1:" + port, "WarGame");
            Wait.Until(Peer.Service, () => Peer.IsEncryptionAvailable);
        }

        public OperationResponse Send(OperationCode operation, Dictionary<byte, object> parameters)
        {
            Assert.True(Peer.OpCustom((byte)operation, parameters, true, 0, true));
            return Wait.For(Peer.Service, responses, operation);
        }

        public void DebugReturn(DebugLevel level, string message) { }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            responses.Add(operationResponse);
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect)
                Peer.EstablishEncryption();
        }

        public void OnEvent(EventData eventData)
        {
            Events.Add(eventData);
        }
    }

    public static class Wait
    {
        public static void Until(Action service, Func<bool> done)
        {
            DateTime limit = DateTime.UtcNow.AddSeconds(20);
            while (!done() && DateTime.UtcNow < limit)
            {
                service();
                Thread.Sleep(5);
            }
            Assert.True(done());
        }

        /// <summary>The first answer to an operation, taken out of those received.</summary>
        public static OperationResponse For(Action service, List<OperationResponse> responses, OperationCode operation)
        {
            Until(service, () => responses.Any(response => response.OperationCode == (byte)operation));
            OperationResponse answer = responses.First(response => response.OperationCode == (byte)operation);
            responses.Remove(answer);
            return answer;
        }
    }
}
