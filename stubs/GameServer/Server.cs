// Stand-in for the game's server, written for this project.
// Accepts clients on 127.0.0.1 (stubs/Photon's PhotonServerConnection, which also answers their
// EstablishEncryption), reads each one's operations on a thread of its own and answers them one at
// a time under a single lock: accounts (Accounts.cs), games (Games.cs), and here Ping and
// RaiseEventMessage. Events for other players are sent after the answer to the operation that
// caused them. A client that leaves is logged off.

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using WBClient;
using WBShared;

namespace GameServer
{
    public class Server
    {
        private readonly object stateLock = new object();
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<KeyValuePair<Session, EventData>> outbox = new List<KeyValuePair<Session, EventData>>();
        private readonly Accounts accounts;
        private readonly Games games;
        private TcpListener listener;

        public Server(string resources)
        {
            // The same custom types and codes as the client.
            WBRegisterCustomTypes.RegisterClass();
            accounts = new Accounts();
            games = new Games(accounts, new Rules(resources), this);
        }

        /// <summary>Listens on 127.0.0.1 (port 0 takes a free one) and returns the port.</summary>
        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accepting = new Thread(Accept);
            accepting.IsBackground = true;
            accepting.Start();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        public void Stop()
        {
            listener.Stop();
            lock (stateLock)
                foreach (Session session in sessions.ToArray())
                    session.Connection.Close();
        }

        /// <summary>Queues an event for an account's connection, if it is logged in.</summary>
        public void Notify(Account account, EventData eventData)
        {
            if (account != null && account.Session != null)
                outbox.Add(new KeyValuePair<Session, EventData>(account.Session, eventData));
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                Session session = new Session(new PhotonServerConnection(client));
                lock (stateLock)
                    sessions.Add(session);
                Thread serving = new Thread(() => Serve(session));
                serving.IsBackground = true;
                serving.Start();
            }
        }

        private void Serve(Session session)
        {
            try
            {
                OperationRequest request;
                while ((request = session.Connection.ReceiveOperationRequest()) != null)
                {
                    lock (stateLock)
                    {
                        session.Connection.SendOperationResponse(Handle(session, request));
                        foreach (KeyValuePair<Session, EventData> message in outbox)
                            message.Key.Connection.SendEvent(message.Value);
                        outbox.Clear();
                    }
                }
            }
            catch (InvalidDataException e)
            {
                Console.WriteLine("Dropped a client that sent bad data: " + e.Message);
            }
            finally
            {
                session.Connection.Close();
                lock (stateLock)
                {
                    accounts.LogOff(session);
                    sessions.Remove(session);
                }
            }
        }

        private OperationResponse Handle(Session session, OperationRequest request)
        {
            try
            {
                switch ((OperationCode)request.OperationCode)
                {
                    case OperationCode.RegisterAccount: return accounts.Register(request);
                    case OperationCode.Login: return accounts.LogIn(session, request);
                    case OperationCode.AutoLogin: return accounts.AutoLogIn(session, request);
                    case OperationCode.LogOff: return accounts.LogOff(session, request);
                    case OperationCode.ChangeUserInfo: return accounts.ChangeUserInfo(session, request);
                    case OperationCode.UpdateGrade: return accounts.UpdateGrade(session, request);
                    case OperationCode.UpdateProfile: return accounts.SaveProfile(session, request, Messages.Read(request, OperationParametersCode.ForceProfileSave, false));
                    case OperationCode.SaveProfile: return accounts.SaveProfile(session, request, false);
                    case OperationCode.RegisterDeviceToken: return accounts.RegisterDeviceToken(session, request);
                    case OperationCode.ReportName: return accounts.ReportName(session, request);
                    // A licence check stays in force: no code unlocks anything here.
                    case OperationCode.UnlockBattle: return Messages.Answer(request, ReturnCode.TokenInvalid);
                    case OperationCode.CreateGame: return games.Create(session, request);
                    case OperationCode.ShowGames: return games.Show(session, request);
                    case OperationCode.ShowMyGames: return games.ShowMine(session, request);
                    case OperationCode.JoinGame: return games.Join(session, request);
                    case OperationCode.LeaveGame: return games.Leave(session, request);
                    case OperationCode.GetScenarioData: return games.GetScenarioData(session, request);
                    case OperationCode.SendNextTurn: return games.SendNextTurn(session, request);
                    case OperationCode.CloseGame: return games.Close(session, request);
                    case OperationCode.Surrender: return games.Surrender(session, request);
                    case OperationCode.RaiseEventMessage: return RaiseEventMessage(session, request);
                    case OperationCode.Ping: return Messages.Answer(request, ReturnCode.OperationSuccess);
                    default: return Messages.Answer(request, ReturnCode.OperationFailed, "Unknown operation " + request.OperationCode + ".");
                }
            }
            catch (Exception e)
            {
                outbox.Clear();
                Console.WriteLine("Operation " + (OperationCode)request.OperationCode + " failed: " + e);
                return Messages.Answer(request, ReturnCode.OperationFailed, e.Message);
            }
        }

        /// <summary>Sends a logged-in player's text to every other logged-in player.</summary>
        private OperationResponse RaiseEventMessage(Session session, OperationRequest request)
        {
            string message = request[(byte)EventParametersCode.Message] as string;
            if (session.Account == null || message == null)
                return Messages.Answer(request, ReturnCode.OperationFailed);
            foreach (Session other in sessions)
            {
                if (other != session && other.Account != null)
                {
                    EventData eventData = new EventData((byte)EventCode.BroadcastMessage);
                    eventData[(byte)EventParametersCode.Sender] = session.Account.Name;
                    eventData[(byte)EventParametersCode.Message] = message;
                    Notify(other.Account, eventData);
                }
            }
            return Messages.Answer(request, ReturnCode.OperationSuccess);
        }
    }
}
