/*
 * Client-side connection to a Photon server, used as a single shared instance. Initialize creates
 * a UDP peer and an event manager, and Connect then starts the handshake. OnStatusChanged requests
 * encryption and moves the status to Connected once encryption is established. Outgoing requests
 * are built as byte-keyed parameter dictionaries and sent reliably through OpCustom, and any
 * failure is only logged. Responses, events and status changes come back through the
 * IPhotonPeerListener callbacks, which fan out to the UnityEventHandlerManager and to callbacks
 * registered for an (operation, return code) pair or for a status. UpdateClient must be called
 * repeatedly, because its Service call is what sends queued commands and dispatches those
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using WBShared;
using GameRules;
using System.Threading;


namespace WBClient
{
    /// <summary>
    /// Implements IPhotonPeerListener so that the peer it owns reports responses, events and status
    /// changes back to this same object.
    /// </summary>
    public class WBClientListener : IPhotonPeerListener
    {
        /// <summary>
        /// Sent as a string with both login requests, so the server receives the client version
        /// alongside the credentials.
        /// </summary>
        public static readonly WBVersion wbclientversion = new WBVersion("1.6.0.0");

        /// <summary>
        /// Created when the class is first used; the private constructor keeps this the only
        /// instance, and it is reached through Instance.
        /// </summary>
        private static readonly WBClientListener m_instance = new WBClientListener();

        /// <summary>
        /// Assigned only by Initialize and OnStatusChanged: Disconnected, then WaitingEncryption
        /// after the transport connects, then Connected once encryption succeeds; Exception marks a
        /// peer exception.
        /// </summary>
        public enum ClientStatus { Disconnected, WaitingEncryption, Connected, Logged, Exception }

        /// <summary>
        /// When false, UpdateClient stops calling Service, so nothing is sent or dispatched until
        /// InverseService flips it back.
        /// </summary>
        private bool service = true;

        /// <summary>
        /// Connection settings stored by Initialize; Connect joins them into an "address:port"
        /// string and passes the server name alongside it.
        /// </summary>
        private int m_port;
        private string m_ipAddress;
        private string m_serverName;

        private ClientStatus m_status = ClientStatus.Disconnected;

        /// <summary>
        /// Created by Initialize. Every request method and both disconnect methods dereference it,
        /// so Initialize has to run first.
        /// </summary>
        private ExitGames.Client.Photon.PhotonPeer m_peer;
        /// <summary>
        /// Null until Initialize runs; GetEventHandlerManager throws while it is null.
        /// </summary>
        private UnityEventHandlerManager m_unityEventHandlerManager = null;

        /// <summary>
        /// Log sinks supplied by SubscribeToLog; each Log method does nothing while its sink is
        /// null.
        /// </summary>
        private NetworkSharedLog.DisplayClientMessage m_Message = null;
        private NetworkSharedLog.DisplayClientWarning m_WarningMessage = null;
        private NetworkSharedLog.DisplayClientError m_ErrorMessage = null;
        private NetworkSharedLog.DisplayDebugConsole m_DebugConsole = null;

        /// <summary>
        /// Callback shapes for SubscribeToPhotonClient: the first receives a matching operation
        /// response, the second the new client status.
        /// </summary>
        public delegate void AbstractReturnValueCallback(OperationResponse op);
        public delegate void AbstractStatusChangedCallback(ClientStatus status);

        /// <summary>
        /// Callbacks keyed by the exact pair of operation code and return code, so one operation
        /// can route success and each failure code to different handlers.
        /// </summary>
        private Dictionary<KeyValuePair<OperationCode, ReturnCode>, List<AbstractReturnValueCallback>> m_dicoReturnCode =
            new Dictionary<KeyValuePair<OperationCode, ReturnCode>, List<AbstractReturnValueCallback>>();

        /// <summary>
        /// Callbacks keyed by the status that m_status holds once OnStatusChanged has updated it.
        /// </summary>
        private Dictionary<ClientStatus, List<AbstractStatusChangedCallback>> m_dicoStatusChanged =
            new Dictionary<ClientStatus, List<AbstractStatusChangedCallback>>();

        public static WBClientListener Instance
        {
            get { return m_instance; }
        }

        /// <summary>
        /// Registers the custom serializable types with Photon; because only one instance is ever
        /// built, the registration runs once.
        /// </summary>
        private WBClientListener()
        {
            WBRegisterCustomTypes.RegisterClass();
        }

        /// <summary>
        /// Resets the status to Disconnected and replaces both the peer and the event manager.
        /// After a second call, handlers added to the earlier manager are no longer raised.
        /// </summary>
        public void Initialize(string ipAdress, int port, string serverName)
        {

            m_ipAddress = ipAdress;
            m_serverName = serverName;
            m_status = ClientStatus.Disconnected;
            m_port = port;

            try
            {
                // The peer uses UDP and reports back to this instance through the listener
                // interface.
                m_peer = new PhotonPeer((IPhotonPeerListener)this, ConnectionProtocol.Udp);

                m_unityEventHandlerManager = new UnityEventHandlerManager();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Never returns: every 200 ms it flushes queued outgoing commands, so it has to run on its
        /// own thread. It does not dispatch incoming data, which still needs UpdateClient.
        /// </summary>
        public void KeepConnectionToServer()
        {
            while (true)
            {
                m_peer.SendOutgoingCommands();
                Thread.Sleep(200);
            }
        }

        public void Connect()
        {
            try
            {
                // Only starts the attempt, and the outcome arrives later in OnStatusChanged. An
                // exception thrown here is written to the console and not rethrown.
                m_peer.Connect(m_ipAddress + ":" + m_port, m_serverName);
            }
            catch (Exception e)
            {
                Console.WriteLine("Ex " + e);
            }
        }

        public void Disconnect()
        {
            // The resulting Disconnect status is reported later through OnStatusChanged.
            m_peer.Disconnect();
        }

        #region RegisterLogCallback

        /// <summary>
        /// Forwards the message to the debug-console sink together with the given type label.
        /// </summary>
        public void LogConsole(string message, string type)
        {
            if (m_DebugConsole != null)
                m_DebugConsole(message, type);
        }

        /// <summary>
        /// Same as the two-argument overload, using the type "normal".
        /// </summary>
        public void LogConsole(string message)
        {
            if (m_DebugConsole != null)
                m_DebugConsole(message, "normal");
        }

        public void LogMessage(object message)
        {
            if (m_Message != null)
                m_Message(message);
        }

        public void LogWarning(object message)
        {
            if (m_WarningMessage != null)
                m_WarningMessage(message);
        }

        public void LogError(object message)
        {
            if (m_ErrorMessage != null)
                m_ErrorMessage(message);
        }

        #endregion

        /// <summary>
        /// Keeps the sinks locally for the Log methods and also hands them to NetworkSharedLog.
        /// Calling again replaces all four, and passing null for one silences that level here.
        /// </summary>
        public void SubscribeToLog(NetworkSharedLog.DisplayClientMessage m, NetworkSharedLog.DisplayClientWarning w, NetworkSharedLog.DisplayClientError e, NetworkSharedLog.DisplayDebugConsole debugconsole)
        {
            m_Message = m;
            m_WarningMessage = w;
            m_ErrorMessage = e;
            m_DebugConsole = debugconsole;

            NetworkSharedLog.SubscribeToLog(m, w, e, debugconsole);
		}

#region Subscribe/Unsubscribe to photon client
        /// <summary>
        /// Callbacks are appended, so registering the same one twice makes it run twice for each
        /// matching response, in registration order.
        /// </summary>
        public void SubscribeToPhotonClient(AbstractReturnValueCallback callback, OperationCode op, ReturnCode rc)
        {
            var key = new KeyValuePair<OperationCode, ReturnCode>(op, rc);
            List<AbstractReturnValueCallback> list = null;
            if (m_dicoReturnCode.TryGetValue(key, out list))
                list.Add(callback);
            else
            {
                list = new List<AbstractReturnValueCallback>();
                list.Add(callback);
                m_dicoReturnCode.Add(key, list);
            }
        }

        /// <summary>
        /// Drops every callback for that pair at once; a key that is not present is ignored.
        /// </summary>
        public void UnSubscribeToPhotonClient(OperationCode op, ReturnCode rc)
        {
            var key = new KeyValuePair<OperationCode, ReturnCode>(op, rc);
            m_dicoReturnCode.Remove(key);
        }

        /// <summary>
        /// Removes one occurrence from the first list that contains it and then stops, so a
        /// callback registered under several pairs stays in the others.
        /// </summary>
        public void UnSubscribeToPhotonClient(AbstractReturnValueCallback callback)
        {
            foreach (var list in m_dicoReturnCode.Values)
                if (list.Remove(callback))
                    break;
        }

        /// <summary>
        /// Same rule for status callbacks: only the first occurrence found is removed.
        /// </summary>
        public void UnSubscribeToPhotonClient(AbstractStatusChangedCallback callback)
        {
            foreach (var list in m_dicoStatusChanged.Values)
                if (list.Remove(callback))
                    break;
        }

        public void SubscribeToPhotonClient(AbstractStatusChangedCallback callback, ClientStatus status)
        {
            List<AbstractStatusChangedCallback> list = null;
            if (m_dicoStatusChanged.TryGetValue(status, out list))
                list.Add(callback);
            else
            {
                list = new List<AbstractStatusChangedCallback>();
                list.Add(callback);
                m_dicoStatusChanged.Add(status, list);
            }
        }

        /// <summary>
        /// Removes every callback registered for that status.
        /// </summary>
        public void UnSubscribeToPhotonClient(ClientStatus status)
        {
            m_dicoStatusChanged.Remove(status);
        }
        #endregion

        //USE IT TO SIMULATE A TIMEOUT
        public void TestTimeOut(bool b)
        {
            // With IsSendingOnlyAcks true the peer sends nothing but acknowledgements, so the
            // server stops receiving operations and the connection can time out; pass false to
            // resume.
            m_peer.IsSendingOnlyAcks = b;
        }


        /// <summary>
        /// Throws until Initialize has created the manager; after a later Initialize it returns the
        /// new manager.
        /// </summary>
        public UnityEventHandlerManager GetEventHandlerManager()
        {
            if (m_unityEventHandlerManager == null)
            {
                throw new Exception("EventManager is null, initialize WBClient first.");
            }

            return m_unityEventHandlerManager;
        }

        /// <summary>
        /// Called periodically by the unity thread. Necessary to send data and to check for Callbacks
        /// </summary>
        public void UpdateClient()
        {
            // Service sends queued commands and runs the listener callbacks below on the calling
            // thread, so they execute on whichever thread calls this. With no peer, or with the
            // flag off, it does nothing.
            if (m_peer != null && service)
                m_peer.Service();
        }

        public void InverseService()
        {
            // Toggles the flag on each call, so two calls restore the original state.
            service = !service;
        }

        /// <summary>
        /// Reflects only what Initialize and OnStatusChanged have assigned; it is not read from the
        /// peer.
        /// </summary>
        public ClientStatus Status
        {
            get { return m_status; }
        }


        /// <summary>
        /// Debug of Photon Peer
        /// </summary>
        public void DebugReturn(DebugLevel level, string message) { }

        /// <summary>
        /// Callback type of Photon Peer
        /// </summary>
        public void OnOperationResponse(OperationResponse operationResponse)
        {
            try
            {
                // Casting the raw byte to OperationCode prints the member name when one matches; a
                // byte with no matching member prints as its number.
                LogMessage(string.Format(
                              "{0} - {1} - {2}",
                              System.Reflection.MethodBase.GetCurrentMethod().Name,
                              (OperationCode)operationResponse.OperationCode,
                              operationResponse.DebugMessage));

                // Every response reaches the general OperationResponseReceived handlers first,
                // whether or not a specific callback is registered.
                m_unityEventHandlerManager.RaiseOperationResponseReceived(operationResponse);

                // Both raw bytes are cast to their enums to build the lookup key, so a Login
                // response runs only the callbacks subscribed with Login and that exact return
                // code.
                var key = new KeyValuePair<OperationCode, ReturnCode>((OperationCode)operationResponse.OperationCode, (ReturnCode)operationResponse.ReturnCode);
                List<AbstractReturnValueCallback> list;
                // Callbacks run in registration order. A callback that adds to or removes from
                // this same list while it runs changes the list during enumeration, and the List
                // enumerator rejects that with InvalidOperationException.
                if (m_dicoReturnCode.TryGetValue(key, out list))
                    foreach (var cb in list)
                        cb(operationResponse);
                else
                {
                    LogMessage("OpCode " + operationResponse.OperationCode + " Return code " + operationResponse.ReturnCode);
                    LogWarning("[OnOperationResponse] operationResponse is unknown");
                }
            }
            catch (NullReferenceException e)
            {
                // Only NullReferenceException is caught, and any one raised in the try, including
                // one from a subscribed handler, is logged with this message. Other exceptions
                // propagate to whoever called Service.
                LogError(new Exception(string.Format(
                        "{0} - operationResponse is null",
                        System.Reflection.MethodBase.GetCurrentMethod().Name), e));
            }
        }

        /// <summary>
        /// Callback type of Photon Peer
        /// </summary>
        public void OnEvent(EventData eventData)
        {
            // Every event is logged to the debug console in full first; codes other than the two
            // below have no further effect.
            LogConsole(eventData.ToStringFull());
            
            // Used to send messages
            if (eventData.Code == (byte)EventCode.BroadcastMessage)
            {
                // The as cast yields null when the parameter is not a string, and subscribers then
                // receive a null message.
                string message = eventData.Parameters[(byte)EventParametersCode.Message] as string;
                m_unityEventHandlerManager.RaiseUnityEventSendMessage(message);
            }

            if (eventData.Code == (byte)EventCode.GameReady)
            {
                // Same pattern: a parameter of another type gives null ScenarioData to the
                // GameReady handlers.
                ScenarioData scenarioData = eventData.Parameters[(byte)EventParametersCode.ScenarioData] as ScenarioData;
                
                m_unityEventHandlerManager.RaiseUnityEventGameReady(scenarioData);
            }

        }

        /// <summary>
        /// Callback type of Photon Peer
        /// </summary>
        public void OnStatusChanged(StatusCode statusCode)
        {
            switch (statusCode)
            {
                // The transport is up, but the status becomes WaitingEncryption, not Connected,
                // until the encryption handshake started here succeeds.
                case StatusCode.Connect: // Connected 
                    m_peer.EstablishEncryption();
                    m_status = ClientStatus.WaitingEncryption;
                    break;
                case StatusCode.EncryptionEstablished: // Encrypted
                    m_status = ClientStatus.Connected;
                    break;
                // The status stays WaitingEncryption in this case, so callbacks registered for
                // Connected do not run.
                case StatusCode.EncryptionFailedToEstablish:
                    LogError("Unable to establish encryption");
                    break;
                case StatusCode.Disconnect:
                    m_status = ClientStatus.Disconnected;
                    // Logs the peer's statistics summary on each disconnect.
                    LogMessage("Vital stats :" + m_peer.VitalStatsToString(true));
                    break;
                case StatusCode.ExceptionOnConnect:
                    // The status is left unchanged here, because the connection never came up.
                    LogError("ExceptionOnConnect: The server could be down / not running or the client has no network or a misconfigured DNS.");
                    break;
                case StatusCode.Exception:
                    LogWarning("Exception !");
                    // The status stays Exception until a later status code changes it.
                    m_status = ClientStatus.Exception;
                    break;
                // Any unlisted status code is treated as a disconnect only when the peer is no
                // longer connected.
                default:
                    LogMessage("StatusCode not handled : [" + statusCode + "]");
                    if (m_peer.PeerState == PeerStateValue.Disconnected)
                        m_status = ClientStatus.Disconnected;
                    break;
            }
            
            // Notify all clients
            m_unityEventHandlerManager.RaiseUnityEventClientStatusChanged(m_status);

            // Launch callback
            List<AbstractStatusChangedCallback> list = null;
            // Manager subscribers have already been given the status, even when it did not change.
            // Callbacks for that status run afterwards; for example, a Connect code sets
            // WaitingEncryption and runs only the WaitingEncryption callbacks.
            if (m_dicoStatusChanged.TryGetValue(m_status, out list))
                foreach (var cb in list)
                    cb(m_status);
        }

        /// <summary>
        /// The request methods below share one pattern: fill a byte-keyed parameter dictionary,
        /// send it reliably with OpCustom, and log any exception instead of throwing. The server's
        /// answer arrives later through OnOperationResponse. Ping carries no parameters.
        /// </summary>
        public void PingServer()
        {
            var parameters = new Dictionary<byte, object>();

            try
            {
                m_peer.OpCustom((byte)OperationCode.Ping, parameters, true);
            }
            catch (Exception e)
            {
                LogMessage("Error ping: " + e.Message);
            }
        }

        public void RegisterNewUser(string userAccountName, string password, string email, int country, WBProfile profile)
        {
            var parameters = new Dictionary<byte, object>();

            parameters.Add((byte)OperationParametersCode.UserAccountName, userAccountName);
            parameters.Add((byte)OperationParametersCode.UserPassword, password);
            parameters.Add((byte)OperationParametersCode.UserEmail, email);
            parameters.Add((byte)OperationParametersCode.UserCountry, country);
            if (profile != null)
            {
                // Changes the caller's own profile object by adding or updating a placeholder
                // victory entry before the profile is put into the request.
                profile.AddOrUpdateScenarioVictory(new GameRules.ScenarioVictory("at least one entry", 0, GameRules.ScenarioLogic.EndGameType.Invalid));
                parameters.Add((byte)OperationParametersCode.Profile, profile);
            }
            try
            {
                // This overload sends on channel 0 with encryption on, so it relies on the
                // encryption established after Connect; the account and sign-in requests use it.
                m_peer.OpCustom((byte)OperationCode.RegisterAccount, parameters, true, (byte)0, true);
            }
            catch (Exception e)
            {
                LogMessage("Error register: " + e.Message);
            }

        }

        /// <summary>
        /// autolog travels only as a flag, and the operation is Login either way; the byte-array
        /// overload uses AutoLogin instead.
        /// </summary>
        public void LogIn(string mail, string password, bool autolog=false)
        {
            var parameters = new Dictionary<byte, object>();

            parameters.Add((byte)OperationParametersCode.UserPassword, password);
            parameters.Add((byte)OperationParametersCode.UserEmail, mail);
            parameters.Add((byte)OperationParametersCode.Autologin, autolog);
            parameters.Add((byte)OperationParametersCode.Version, wbclientversion.ToString());

            try
            {
                m_peer.OpCustom((byte)OperationCode.Login, parameters, true, (byte)0, true);
            }
            catch (Exception e)
            {
                LogMessage("Error login : " + e.Message);
            }
        }

        /// <summary>
        /// Sends pre-encrypted credentials under the AutoLogin operation in place of a plain
        /// password; no Autologin flag is included.
        /// </summary>
        public void LogIn(string email, byte[] encrypted)
        {
            var parameters = new Dictionary<byte, object>();

            parameters.Add((byte)OperationParametersCode.EncryptedLogin, encrypted);
            parameters.Add((byte)OperationParametersCode.UserEmail, email);
            parameters.Add((byte)OperationParametersCode.Version, wbclientversion.ToString());

            try
            {
                m_peer.OpCustom((byte)OperationCode.AutoLogin, parameters, true, (byte)0, true);
            }
            catch (Exception e)
            {
                LogMessage("Error Autologin : " + e.Message);
            }
        }

        public void ChangeUserInfo(string password, string newEmail, int country, string username, string newpassword = "", string confirmpassword="")
        {
            var parameters = new Dictionary<byte, object>();

            parameters.Add((byte)OperationParametersCode.UserPassword, password);
            parameters.Add((byte)OperationParametersCode.UserEmail, newEmail);
            parameters.Add((byte)OperationParametersCode.UserCountry, country);
            parameters.Add((byte)OperationParametersCode.UserAccountName, username);

            // A new or confirm password left at the default empty string is omitted from the
            // request entirely rather than sent as an empty value.
            if (newpassword != "")
            {
                parameters.Add((byte)OperationParametersCode.UserNewPassword, newpassword);
            }
            if (confirmpassword != "")
                parameters.Add((byte)OperationParametersCode.UserConfirmPassword, confirmpassword);
            try
            {
                m_peer.OpCustom((byte)OperationCode.ChangeUserInfo, parameters, true, (byte)0, true);
            }
            catch (Exception e)
            {
                LogMessage("Error register: " + e.Message);
            }

        }

        /// <summary>
        /// The grade is sent encrypted, in the same way as the account operations.
        /// </summary>
        public void UpdateUserGrade(int grade)
        {
            var parameters = new Dictionary<byte, object>();

            parameters.Add((byte)OperationParametersCode.UserGrade, grade);
            try
            {
                m_peer.OpCustom((byte)OperationCode.UpdateGrade, parameters, true, (byte)0, true);
            }
            catch (Exception e)
            {
                LogMessage("Error register: " + e.Message);
            }
        }

        public void RequestRaiseEventMessage(string messageToBroadcast)
        {
            // The text is keyed with EventParametersCode.Message, the same key that OnEvent reads
            // from BroadcastMessage events.
            var parameters = new Dictionary<byte, object> { { (byte)EventParametersCode.Message, messageToBroadcast } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.RaiseEventMessage, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error raising event: " + e.Message);
            }
        }


        public void LogOff()
        {
            // LogOff carries no parameters and, unlike LogIn, is sent without encryption.
            var parameters = new Dictionary<byte, object> {};

            try
            {
                m_peer.OpCustom((byte)OperationCode.LogOff, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error logoff: " + e.Message);
            }
        }

        public void UpdateProfile(WBProfile profile, bool forceSave)
        {

            // Sent reliably but without encryption; forceSave goes as its own flag next to the
            // profile.
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.Profile, profile }, { (byte)OperationParametersCode.ForceProfileSave, forceSave } };
            
            try
            {
                m_peer.OpCustom((byte)OperationCode.UpdateProfile, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error update profile : " + e.Message);
            }

        }


        public void UnlockBattle(string code)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.UnlockingCode, code } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.UnlockBattle, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error UnlockBattle: " + e.Message);
            }

        }

        public void SaveProfile(WBProfile profile)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.Profile, profile } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.SaveProfile, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error SaveProfile: " + e.Message);
            }
        }


        public void SendDeviceToken(byte[] deviceToken)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.DeviceToken, deviceToken } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.RegisterDeviceToken, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error SendDeviceToken: " + e.Message);
            }
        }
        public void DisconnectFromServer()
        {
            // Does the same as Disconnect.
            m_peer.Disconnect();
        }

        #region Make Requests to Photon

        public void ShowGames( string excelId, int skip, int number, bool resetGameList)
        {
            // Filters by excelId and passes skip, number and resetGameList through unchanged; the
            // answer comes back as a ShowGames operation response.
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.ExcelId, excelId }, { (byte)OperationParametersCode.LimitIndexScenarioToSkip, skip }, { (byte)OperationParametersCode.NbScenarioToTake, number }, { (byte)OperationParametersCode.ResetGameList, resetGameList} };

            try
            {
                m_peer.OpCustom((byte)OperationCode.ShowGames, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error Show Games: " + e.Message);
            }
        }

        public void ShowGames(int war, ScenarioConstants.BattleModes mode, int skip, int number, bool resetGameList)
        {
            // Uses the same ShowGames operation, with WarId and ModeId parameters in place of
            // ExcelId.
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.WarId, war }, { (byte)OperationParametersCode.ModeId, mode }, { (byte)OperationParametersCode.LimitIndexScenarioToSkip, skip }, { (byte)OperationParametersCode.NbScenarioToTake, number }, { (byte)OperationParametersCode.ResetGameList, resetGameList } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.ShowGames, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error Show Games: " + e.Message);
            }
        }

        public void ShowMyGames()
        {
            var parameters = new Dictionary<byte, object> { };

            try
            {
                m_peer.OpCustom((byte)OperationCode.ShowMyGames, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error Show My Games: " + e.Message);
            }
        }

        public void CreateGame(string scenarioId, int playerMax, int faction)
        {
            // The scenario id is keyed by a literal byte rather than by an OperationParametersCode
            // member, and the receiving side has to read that same key.
            var parameters = new Dictionary<byte, object> { { (byte)251, scenarioId }, { (byte)OperationParametersCode.CreateGamePlayerMax, playerMax }, { (byte)OperationParametersCode.Faction, faction } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.CreateGame, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error Creating Game " + scenarioId + " :" + e.Message);
            }
        }

        public void LeaveGame(int idGame)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.MultiplayerGameId, idGame } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.LeaveGame, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error leaving Game: " + e.Message);
            }
        }

        /// <summary>
        /// Only the server-side game id is taken from gameInfo, and a null gameInfo throws before
        /// the try block is reached.
        /// </summary>
        public void JoinGame(WBGameInfo gameInfo, int faction)
        {
            var parameters = new Dictionary<byte, object> { 
                                                            { (byte)OperationParametersCode.MultiplayerGameId, gameInfo.IdGameOnServer },  
                                                            { (byte)OperationParametersCode.Faction, faction } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.JoinGame, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error joining game: " + e.Message);
            }
        }

        public void SendTurn(int idGame, List<WBAction> actionList, int playerGrade, bool waitClosingGame = false)
        {
            // The action list is sent as an array whose elements serialize through the WBAction
            // registrations below, and a null list throws before the try. The player grade is
            // keyed by a literal byte.
            var parameters = new Dictionary<byte, object> { 
                                                            { (byte)OperationParametersCode.MultiplayerGameId, idGame },
                                                            { (byte)OperationParametersCode.ActionList, actionList.ToArray() },
                                                            { (byte)225, playerGrade },
                                                            { (byte)OperationParametersCode.WaitClosingGame, waitClosingGame } };
            try
            {
                m_peer.OpCustom((byte)OperationCode.SendNextTurn, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                // A failure here is logged as an error rather than a plain message, as it is in
                // CloseGame.
                LogError("Error sending new turn: " + e.Message);
            }

        }

        public void CloseGame(int idGame)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.MultiplayerGameId, idGame } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.CloseGame, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogError("Error closing game: " + e.Message);
            }
        }


        public void AbandonGame(int idGame)
        {
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.MultiplayerGameId, idGame } };

            try
            {
                // Abandoning a game is sent as the Surrender operation.
                m_peer.OpCustom((byte)OperationCode.Surrender, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error abandon game: " + e.Message);
            }
        }

		public void AskScenarioData(int idGame)
		{
			var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.MultiplayerGameId, idGame } };
			
			try
			{
				m_peer.OpCustom((byte)OperationCode.GetScenarioData, parameters, true /*reliable*/);
			}
			catch (Exception e)
			{
				LogMessage("Error ask scenario data: " + e.Message);
			}
		}

        public void ReportOpponentName(string oppName, int idGame)
        {
            // Sends the opponent's account name together with the game id.
            var parameters = new Dictionary<byte, object> { { (byte)OperationParametersCode.UserAccountName, oppName },  { (byte)OperationParametersCode.MultiplayerGameId, idGame } };

            try
            {
                m_peer.OpCustom((byte)OperationCode.ReportName, parameters, true /*reliable*/);
            }
            catch (Exception e)
            {
                LogMessage("Error ReportOpponentName : " + e.Message);
            }
        }
        #endregion
    }

    /// <summary>
    /// Maps each custom game type to a one-byte Photon type code with its serializer pair. A value
    /// is read back as that type only when the receiving side registered the same code.
    /// </summary>
    public static class WBRegisterCustomTypes
    {
        /// <summary>
        /// Each WBAction subclass is registered under its own code but shares the WBAction
        /// serializer pair. RegisterType returns false for a code already in use, and that result
        /// is not checked here, so the codes must stay distinct.
        /// </summary>
        public static void RegisterClass()
        {
            PhotonPeer.RegisterType(typeof(WBGameInfo), 255, WBCustomTypes.SerializeStandardObject, WBCustomTypes.DeserializeStandardObject<WBGameInfo>);
            PhotonPeer.RegisterType(typeof(ScenarioData), 254, WBCustomTypes.SerializeScenarioData, WBCustomTypes.DeserializeScenarioData);
			PhotonPeer.RegisterType(typeof(WBAction), 253, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(MoveAction), 250, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(RotationAction), 248, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(AttackAction), 247, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(BombingAction), 246, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(ReplenishmentAction), 245, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(ReinforcementAction), 244, WBCustomTypes.SerializeWBAction, WBCustomTypes.DeserializeWBAction);
			PhotonPeer.RegisterType(typeof(MapCoordinate), 252, WBCustomTypes.SerializeMapCoordinates, WBCustomTypes.DeserializeMapCoordinates);
			PhotonPeer.RegisterType(typeof(UnitData), 251, WBCustomTypes.SerializeUnitData, WBCustomTypes.DeserializeUnitData);
			PhotonPeer.RegisterType(typeof(WBProfile), 249, WBCustomTypes.SerializeWBProfile, WBCustomTypes.DeserializeWBProfile);
		}
    }

}
