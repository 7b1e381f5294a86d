/*
 * Runs WBClientListener end to end against a peer on a local TCP port. A background task plays the
 * server, while the listener connects and sends one turn holding one action of each WBActionType.
 * The test checks that the status and response callbacks fire while the listener is polled, and
 * that the peer read every action back as the same type. ServiceUntil does the polling, calling
 * UpdateClient until a condition holds or ten seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ExitGames.Client.Photon;
using GameRules;
using WBClient;
using WBShared;
using Xunit;

namespace WBShared.Tests
{
    public class WBClientListenerTests
    {
        /// <summary>
        /// A peer on 127.0.0.1 takes the connection, reads one turn of every action kind and answers
        /// it; the listener hears its status change and the answer through Service().
        /// </summary>
        [Fact]
        public async Task ListenerGetsItsStatusChangeAndAResponseThroughService()
        {
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint
            // for the client.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            Task<object[]> peer = Task.Run(() =>
            {
                using (PhotonServerConnection connection = new PhotonServerConnection(server.AcceptTcpClient()))
                {
                    // The first request is the turn, answered with success. The peer then reads
                    // one more request, unchecked, before the connection is disposed.
                    OperationRequest request = connection.ReceiveOperationRequest();
                    connection.SendOperationResponse(new OperationResponse(request.OperationCode, (short)ReturnCode.OperationSuccess));
                    connection.ReceiveOperationRequest();
                    // Hands the first request's action list back to the test thread for the type
                    // comparison.
                    return (object[])request[(byte)OperationParametersCode.ActionList];
                }
            });

            WBClientListener listener = WBClientListener.Instance;
            listener.Initialize("127.0.0.1", port, "WarGame");
            bool connected = false;
            OperationResponse answer = null;
            // These callbacks only set the flags that ServiceUntil waits on.
            listener.SubscribeToPhotonClient(status => connected = true, WBClientListener.ClientStatus.Connected);
            listener.SubscribeToPhotonClient(op => answer = op, OperationCode.SendNextTurn, ReturnCode.OperationSuccess);
            listener.Connect();
            ServiceUntil(listener, () => connected);
            Assert.Equal(WBClientListener.ClientStatus.Connected, listener.Status);

            List<WBAction> turn = new List<WBAction>();
            // Builds one action for each enum value, all sharing the same target, actor,
            // orientations and option, so only the concrete type tells them apart.
            foreach (WBActionType type in Enum.GetValues(typeof(WBActionType)))
            {
                turn.Add(WBActionFactory.CreateWBAction(type, new MapCoordinate(2, 3), new List<string> { "WB001GRUNUM001" }, MapOrientation.N, MapOrientation.SE, 1));
            }
            listener.SendTurn(17, turn, 4);
            ServiceUntil(listener, () => answer != null);
            // Disconnecting comes before the peer task is awaited, because the peer is still in
            // its second ReceiveOperationRequest at this point.
            listener.Disconnect();
            server.Stop();

            Assert.Equal((byte)OperationCode.SendNextTurn, answer.OperationCode);
            object[] received = await peer;
            // Matching length and matching type at each index mean every action arrived, in order,
            // as its own subclass.
            Assert.Equal(turn.Count, received.Length);
            for (int i = 0; i < turn.Count; ++i)
            {
                Assert.Equal(turn[i].GetType(), received[i].GetType());
            }
        }

        private static void ServiceUntil(WBClientListener listener, Func<bool> done)
        {
            // Uses a ten-second UTC deadline with a 10 ms sleep per pass. On timeout the final
            // Assert fails the test instead of letting the loop spin.
            DateTime limit = DateTime.UtcNow.AddSeconds(10);
            while (!done() && DateTime.UtcNow < limit)
            {
                listener.UpdateClient();
                Thread.Sleep(10);
            }
            Assert.True(done());
        }
    }
}
