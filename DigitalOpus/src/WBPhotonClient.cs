/*
 * Connects the Unity game to a Photon server through the shared WBClientListener, keeps that
 * connection alive, and turns server responses into profile changes and popups. The lazily created
 * Instance runs Start once. Start makes the object survive scene loads, initializes the listener
 * with the chosen address, and registers handlers keyed by operation code and return code, or by
 * client status. Each frame Update pumps the listener and, after StartAutoConnect, counts down a
 * retry delay while disconnected, reconnecting after growing waits. On connection the stored
 * profile is loaded and an automatic login is tried; login, registration, account change and
 * log-off responses then update WBProfileManager, the isLogged flag and the GUI pages.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using WBClient;
using static WBClient.UnityEventHandlerManager;
using GameRules;
using WBShared;

public class WBPhotonClient : MonoBehaviour {
    
    public string m_publicIp;
    /// <summary>
    /// Address used instead of m_publicIp when m_useLocalIp is set; both are read only once, when
    /// Start initializes the listener.
    /// </summary>
    public string m_localIp="127.0.0.1";
    public string m_ServerName = "EvviRoDev";
    public int m_ServerPort = 5055;
    public bool m_useLocalIp = false;

    public WorldSelector m_worldSelector;

    private WBClientListener m_WBClientListener;

    public string username = "";
    public string email = "";
    public string password = "";
    public string country = "";

    private static WBPhotonClient m_instance = null;

    /// <summary>
    /// Set only by HandleLogged and cleared by HandleDisconnection and HandleLogOff, so it follows
    /// server responses rather than the calls that request them.
    /// </summary>
    private bool isLogged = false;

    public bool IsLogged{ 
        get
        { 
            return isLogged; 
        }
    }

    /// <summary>
    /// Picks the local or public address from m_useLocalIp. Start reads it once, so changing either
    /// field after Start does not change where the listener connects.
    /// </summary>
    string ServerAdress
    {
        get{
            if(m_useLocalIp)
            {
                return m_localIp; 
            }
            return m_publicIp;
        }
    }

    public WBClientListener WBClientListener
    {
        get{
            return m_WBClientListener;
        }
    }

    /// <summary>
    /// Counts connection attempts since the last successful connection or ResetTryConnect; both
    /// TryConnect and HandleErrorNotConnectedToServer read it to size the next wait.
    /// </summary>
    int NbConnectionTry = 0;
    /// <summary>
    /// Seconds left before the next attempt. UpdateThread lowers it by the frame time, and
    /// TryConnect only connects once it is zero or below.
    /// </summary>
    float m_timeBeforeNextConnectionTry = 0;

    /// <summary>
    /// Returns the single client, looking first for one already in the scene and otherwise building
    /// it from the prefab. Start is called here when it has not run yet, so a caller can use the
    /// listener right away, even before Unity calls Start.
    /// </summary>
    public static WBPhotonClient Instance
    {
        get
        {
            if(m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(WBPhotonClient)) as WBPhotonClient;
                if(m_instance == null)
                {
                    // The prefab must exist under Resources at this path and carry a
                    // WBPhotonClient component; otherwise m_instance stays null and the Start call
                    // below fails.
                    GameObject instance = Instantiate(Resources.Load("Prefabs/PhotonClient")) as GameObject;
                    instance.name = "PhotonClient";
                    m_instance = instance.GetComponent<WBPhotonClient>();
                }
                if (!m_instance.m_started)
                    m_instance.Start();
            }
            return m_instance;
        }
    }

    UnityEngine.GUI.WindowFunction wf;

    /// <summary>
    /// Off after Start and turned on only by StartAutoConnect; nothing in this class turns it off
    /// again, so once enabled the client keeps reconnecting whenever the status is Disconnected.
    /// </summary>
    private bool m_tryAutoConnect;

    /// <summary>
    /// Guards Start, which can run twice: once from the Instance getter and once from Unity.
    /// Without this flag, handlers would be registered twice and the listener initialized twice.
    /// </summary>
    private bool m_started = false;
    public void Start()
    {
        if (!m_started)
        {
            m_started = true;
            // Make this an immortal game object 
            DontDestroyOnLoad(gameObject);

            // Keeps Update, and so the listener pump and retry countdown, running while the
            // application is unfocused.
            Application.runInBackground = true;

            m_WBClientListener = WBClientListener.Instance;
            // Routes the listener's info, warning and error logs to Unity's console and its extra
            // channel to DebugConsole.
            m_WBClientListener.SubscribeToLog(Debug.Log, Debug.LogWarning, Debug.LogError,DebugConsole.Log);

            // Handlers are registered before Initialize, so they are in place before any
            // connection is attempted.
            RegisterHandlers();

            string ip = ServerAdress;
            string name = m_ServerName;
            Debug.Log("server ip " + ip + " port " + m_ServerPort + " servername " + name);
            // Initialization only stores the target; the connection itself is opened later by
            // Connect, either directly or through TryConnect.
            m_WBClientListener.Initialize(ip, m_ServerPort, name);

            m_tryAutoConnect = false;
        }
    }

    /// <summary>
    /// Binds each expected server reply to its handler. A reply is matched on both its operation
    /// code and its return code, so one handler can serve several pairs and a pair with no entry
    /// here gets no handling from this class.
    /// </summary>
    private void RegisterHandlers()
    {
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogInUnknownMail, OperationCode.Login, ReturnCode.ServerLogInEmailUnknown);
        WBClientListener.Instance.SubscribeToPhotonClient(HandlePasswordUnknown, OperationCode.Login, ReturnCode.OperationFailed);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogInAlreadyLogger, OperationCode.Login, ReturnCode.ServerLogInUserAlreadyLogged);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogged, OperationCode.Login, ReturnCode.OperationSuccess);
        // Manual and automatic login share HandleLogged, on both OperationSuccess and SaveConflict. A partial
        // success carries a server profile that HandleLogged merges through HandleSaveConflict.
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogged, OperationCode.AutoLogin, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogged, OperationCode.Login, ReturnCode.SaveConflict);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogged, OperationCode.AutoLogin, ReturnCode.SaveConflict);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogInVersionOutdated, OperationCode.Login, ReturnCode.VersionOutDated);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogInNotActivated, OperationCode.Login, ReturnCode.ServerLogInNotActivated);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleErrorMailAlreadyExists, OperationCode.RegisterAccount, ReturnCode.RegisterAccountEmailAlreadyExists);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleRegistered, OperationCode.RegisterAccount, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleErrorUnknown, OperationCode.RegisterAccount, ReturnCode.OperationFailed);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogOff, OperationCode.LogOff, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleLogOffFailed, OperationCode.LogOff, ReturnCode.OperationFailed);
        // Disconnected has two handlers. HandleDisconnection updates state and UI, and
        // HandleErrorNotConnectedToServer resets the retry delay.
        WBClientListener.Instance.SubscribeToPhotonClient(HandleConnection, WBClientListener.ClientStatus.Connected);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleDisconnection, WBClientListener.ClientStatus.Disconnected);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleErrorNotConnectedToServer, WBClientListener.ClientStatus.Disconnected);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoSuccess, OperationCode.ChangeUserInfo, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFail, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoEmailAlreadyTaken);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFail, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoUserNameAlreadyTaken);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoPasswordInvalid, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoPasswordInvalid);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFailedChangePassword, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoNoConfirmPassword);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFailedChangePassword, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoNoMatchChangePassword);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFailedChangeEmail, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoFailUnknown);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleChangeUserInfoFailedChangePassword, OperationCode.ChangeUserInfo, ReturnCode.ChangeUserInfoUserNameInvalid);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleUpdateUserGradeSuceed, OperationCode.UpdateGrade, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleUpdateUserGradeFailed, OperationCode.UpdateGrade, ReturnCode.OperationFailed);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleGameCreated, OperationCode.CreateGame, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleGameNotCreated, OperationCode.CreateGame, ReturnCode.OperationFailed);
        WBClientListener.Instance.SubscribeToPhotonClient(GetGameListFromServer, OperationCode.ShowGames, ReturnCode.OperationSuccess);
        // Profile update and save replies that report a conflict reuse the same merge that login
        // replies use.
        WBClientListener.Instance.SubscribeToPhotonClient(HandleSaveConflict, OperationCode.UpdateProfile, ReturnCode.SaveConflict);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleSaveConflict, OperationCode.SaveProfile, ReturnCode.SaveConflict);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleJoingame, OperationCode.JoinGame,ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleReportDone, OperationCode.ReportName, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(HandleReportDone, OperationCode.ReportName, ReturnCode.OperationFailed);
        // The unlock replies go to PurchasableContentManager, so its Instance must be available
        // when Start runs.
        WBClientListener.Instance.SubscribeToPhotonClient(PurchasableContentManager.Instance.UnlockWithCodeSucceed, OperationCode.UnlockBattle, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(PurchasableContentManager.Instance.UnlockWithCodeTokenAlreadyUsed, OperationCode.UnlockBattle, ReturnCode.TokenAlreadyUsed);
        WBClientListener.Instance.SubscribeToPhotonClient(PurchasableContentManager.Instance.UnlockWithCodeTokenInvalid, OperationCode.UnlockBattle, ReturnCode.TokenInvalid);
    }
	
	void Update () 
    {

        UpdateThread();
	}
    
    /// <summary>
    /// The listener is pumped every frame. The reconnect countdown advances only while auto-connect
    /// is on and the status is Disconnected, so the remaining delay is kept while connected or
    /// connecting.
    /// </summary>
    void UpdateThread()
    {
        if(m_WBClientListener != null)
            m_WBClientListener.UpdateClient();

        if(m_tryAutoConnect)
        {
            if(WBClientListener.Instance.Status == WBClientListener.ClientStatus.Disconnected)
            {
                m_timeBeforeNextConnectionTry -= Time.deltaTime;
                TryConnect();
            }
        }
    }

    /// <summary>
    /// Adds e to the listener's status-change event; it needs Start to have run, or
    /// m_WBClientListener is null.
    /// </summary>
    public void AddStatusChangedListener(UnityEventHandler<ClientStatusChangedEventArgs> e)
    {
        m_WBClientListener.GetEventHandlerManager().HandleClientStatusChanged += e;
    }

    public WBClientListener.ClientStatus GetClientStatus()
    {
        return m_WBClientListener.Status;
    }

    public void StartAutoConnect()
    {
        m_tryAutoConnect = true;
    }

    /// <summary>
    /// Connects when the delay has run out and then sets the wait before the next attempt from the
    /// new count: attempts 1 to 5 wait 5 s, 6 to 10 wait 30 s, and from the 11th on 120 s. For
    /// example, the 7th call sets the count to 7 and the delay to 30.
    /// </summary>
    public void TryConnect()
    {
        if(m_timeBeforeNextConnectionTry <= 0)
        {
            Connect();
            this.NbConnectionTry++;
            
            if (this.NbConnectionTry <= 5)
            {
                m_timeBeforeNextConnectionTry = 5;
            }
            else
                if (this.NbConnectionTry <= 10)
                {
                    m_timeBeforeNextConnectionTry = 30;
                }
                else
                {
                    m_timeBeforeNextConnectionTry = 120;
                }
           
            
        }
    }
    public void Connect()
    {
        m_WBClientListener.Connect();
    }

    public void Disconnect()
    {
        WBClientListener.Instance.Disconnect();
    }

    /// <summary>
    /// Runs on every Disconnected status and overwrites whatever delay TryConnect set, using the
    /// current count: 0 gives 0 (retry on the next frame), 1 to 3 give count×5 (5, 10, 15 s), 4 and
    /// 5 give 30 s, and 6 or more give 120 s. For example, after the 2nd attempt the delay becomes
    /// 10.
    /// </summary>
    public void HandleErrorNotConnectedToServer(WBClientListener.ClientStatus status)
    {
        Debug.LogWarning("Not connected to the server. Check your connection !");
        if (this.NbConnectionTry <= 3)
        {
            m_timeBeforeNextConnectionTry = NbConnectionTry*5;
        }
        else
            if (this.NbConnectionTry <= 5)
            {
                m_timeBeforeNextConnectionTry = 30;
            }
            else
            {
                m_timeBeforeNextConnectionTry = 120;
            }
     
    }
    /// <summary>
    /// Lets a caller force an immediate retry with the backoff restarted from the first step.
    /// </summary>
    public void ResetTryConnect()
    {
        this.NbConnectionTry = 0;
        m_timeBeforeNextConnectionTry = 0;
    }

    /// <summary>
    /// Clears the backoff so a later drop starts again from short waits. It then makes sure a
    /// profile is loaded before TryAutoLogin, which reads CurrentProfile without a null check.
    /// </summary>
    public void HandleConnection(WBClientListener.ClientStatus status)
    {
        Debug.Log("Connected");
        DebugConsole.Log("Connected");

        m_timeBeforeNextConnectionTry = 0;
        this.NbConnectionTry = 0;

        if (WBProfileManager.Instance.CurrentProfile == null)
        {
            WBProfileManager.Instance.InitLoadProfile();
        }

        TryAutoLogin();
    }

    /// <summary>
    /// Only network profiles try automatic login, and only when stored login bytes exist. The
    /// request sends the profile's email with those bytes instead of a password.
    /// </summary>
    public void TryAutoLogin()
    {
        if (WBProfileManager.Instance.CurrentProfile.ProfileType == WBProfile.WBProfileType.Network)
        {
            byte[] encrypted = WBProfileManager.Instance.GetAutoLogInfo();
            if (encrypted != null)
            {
                Debug.Log("SEND AUTO LOGIN REQUEST");
                WBClientListener.Instance.LogIn(WBProfileManager.Instance.CurrentProfile.Email, encrypted);
            }
        }
    }

    /// <summary>
    /// Marks the user as logged out on any disconnection. An error popup appears only when the head
    /// bar page exists and records that the user pressed its connection button; that flag is then
    /// cleared so later drops stay silent.
    /// </summary>
    public void HandleDisconnection(WBClientListener.ClientStatus status)
    {
        DebugConsole.Log("Disconnected");
        string lastMessage = "Disconnected";
        isLogged = false;

        if (GUIManager.Instance.GetPage<HeadBarPanel>(UniSWFPageId.HeadBarPanel) != null && GUIManager.Instance.GetPage<HeadBarPanel>(UniSWFPageId.HeadBarPanel).ClicOnConnectionButton)
        {
            lastMessage += " (after click on connection button)";
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS014"));
            GUIManager.Instance.GetPage<HeadBarPanel>(UniSWFPageId.HeadBarPanel).ClicOnConnectionButton = false;
        }
        Debug.Log(lastMessage);
    }
    /// <summary>
    /// Converts a rectangle given as fractions of the screen into pixels. For example, on a
    /// 1920×1080 screen, (0.25, 0.5, 0.5, 0.1) becomes x 480, y 540, width 960, height 108.
    /// </summary>
    public static Rect GetRectFromRatio(Rect ratioRect)
    {
        Rect res = new Rect(ratioRect);
        res.Set(GetAbsoluteWidth(ratioRect.xMin),
                GetAbsoluteHeight(ratioRect.yMin),
                GetAbsoluteWidth(ratioRect.width),
                GetAbsoluteHeight(ratioRect.height));

        return res;
    }

    /// <summary>
    /// Scales a fraction by the current screen width; the result changes if the window is resized.
    /// </summary>
    public static float GetAbsoluteWidth(float widthRatio)
    {
        return widthRatio * Screen.width;
    }
    public static float GetAbsoluteHeight(float heightRatio)
    {
        return heightRatio * Screen.height;
    }

    //-----------------------------

    public void SaveScenarioDataInPersistantObject(OperationResponse op)
    {
    }
    

    /// <summary>
    /// Forwards to the listener; the reply is handled by HandleJoingame.
    /// </summary>
    public void JoinGame(WBGameInfo gameInfo, int group)
    {
        m_WBClientListener.JoinGame(gameInfo,group);
    }
    /// <summary>
    /// Forwards the game id, actions and grade to the listener's SendTurn.
    /// </summary>
    public void SendNextTurn(int idGame, List<WBAction> actionList, int grade, bool  waitClosingGame = false)
    {        
        m_WBClientListener.SendTurn(idGame, actionList, grade);
    }

    public void HandleJoingame(OperationResponse op)
    {
        Debug.Log("join game: ");
    }
    public void HandleGameCreated(OperationResponse op)
    {
        // Logs the value the reply carries under parameter key 251.
        Debug.Log("Game created with id : " + op.Parameters[(byte)251]);
    }
    public void HandleGameNotCreated(OperationResponse op)
    {
        Debug.Log("Game creation failed !");
    }
    public void GetGameListFromServer(OperationResponse op)
    {
        Debug.Log("game list : ");
    }

    /// <summary>
    /// Reconciles the server copy of the profile, found under parameter key 240, with the local
    /// one. When a local profile exists, the server profile merges the local one into itself and
    /// replaces it; on a first load the server profile is adopted directly. Either way the result
    /// is saved, and a null server profile leaves everything unchanged. The dictionary indexer
    /// needs key 240 to be present in the reply.
    /// </summary>
    public void HandleSaveConflict(OperationResponse op)
    {
        DebugConsole.Log("Conflict between local and server save. You may loose experience points after merging.",DebugConsole.WARNING);
        WBProfile serverProfile = (WBProfile)op.Parameters[(byte)240];

        // cas d'une mise à jour de profile a la connection
        if(WBProfileManager.Instance.CurrentProfile != null)
        {
            if(serverProfile != null)
            {
                serverProfile.MergeProfile(WBProfileManager.Instance.CurrentProfile);
                WBProfileManager.Instance.CurrentProfile = serverProfile;
                WBProfileManager.Instance.SaveCurrentProfile();
            }
        }
        // cas d'un premier chargement du profil
        else
        {
            if(serverProfile != null)
            {
                WBProfileManager.Instance.CurrentProfile = serverProfile;
                WBProfileManager.Instance.SaveCurrentProfile();
            }
        }
    }

    public void HandleReportDone(OperationResponse op)
    {
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS049"), LocalstringManager.Instance.GetLocalstring("WB000TRASYS047"), false, true);        
    }

    /// <summary>
    /// Sends any existing guest profile along with the registration so the server receives it
    /// together with the new account.
    /// </summary>
    public void RegisterNewUser(string userName, string password, string email, int country)
    {
        WBProfile guestProfile = WBProfileManager.Instance.GetGuestProfileIfExists();
        m_WBClientListener.RegisterNewUser(userName, password, email, country, guestProfile);      
    }

    public void LogIn(string email, string password, bool autolog = false)
    {
        m_WBClientListener.LogIn(email, password, false);
    }

    /// <summary>
    /// Sends the email with stored login bytes; TryAutoLogin uses this path through the listener.
    /// </summary>
    public void LogIn(string email, byte[] encrypted)
    {
        m_WBClientListener.LogIn(email, encrypted);
    }

    /// <summary>
    /// The stored automatic login file is removed before the request is sent, whatever the server
    /// later answers.
    /// </summary>
    public void ChangeUserInfo(string password, string newEmail, int country, string username, string newpassword, string confirmpassword)
    {
        WBProfileManager.Instance.DeleteAutomaticLoginFile();    // Supression du fichier d'autocconection
        m_WBClientListener.ChangeUserInfo(password, newEmail, country, username, newpassword, confirmpassword);
    }

    /// <summary>
    /// The reply is handled by HandleUpdateUserGradeSuceed or HandleUpdateUserGradeFailed, which
    /// only log.
    /// </summary>
    public void UpdateUserGrade(int grade)
    {
        m_WBClientListener.UpdateUserGrade(grade);
    }

    /// <summary>
    /// The reply goes to the PurchasableContentManager handlers registered in RegisterHandlers.
    /// </summary>
    public void UnlockBattle(string code)
    {
        m_WBClientListener.UnlockBattle(code);
    }

    public void HandleUnlockBattleSuccess(OperationResponse op)
    {
        string unlockedBattle = (string)op.Parameters[(byte)201];
        Debug.Log("You've just unlocked battle: " + unlockedBattle);
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN080"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN081"));      
    }

    public void HandleUnlockBattleAlreadyUsed(OperationResponse op)        
    {        
        Debug.Log("Code already used");  
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN083"));
    }

    public void HandleUnlockBattleTokenInvalid(OperationResponse op)
    {
        Debug.Log("Code invalid");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN084"));
    }

    //-------------CALLBACKS---------------//

    public void HandleLogged(OperationResponse op)
    {
        string nickname = (string)op.Parameters[(byte)255];
        string mail = (string)op.Parameters[(byte)253];
        Debug.Log("Welcome " + (string)op.Parameters[(byte)253] + " " + (string)op.Parameters[(byte)255]);
        DebugConsole.Log("Logged : [" + nickname + "] [" + mail + "]");

        HandleSaveConflict(op);
        Debug.Log("Profile loaded after logging " + WBProfileManager.Instance.CurrentProfile.ProfileName + WBProfileManager.Instance.CurrentProfile.Email);

        object encrypted;

        //NOTIF :
        bool notifEnable = (bool)op.Parameters[(byte)204];
        if (notifEnable)
        {
            NotificationManager.Instance.InitNotificationManager();
        }

        WBProfileManager.Instance.SetLastProfileUsed(WBProfileManager.Instance.CurrentProfile.Email);

        if (op.Parameters.TryGetValue((byte)238, out encrypted))
        {
            DebugConsole.Log("Get encrypted data", DebugConsole.ERROR);
            WBProfileManager.Instance.CreateAutomaticLoginFile((byte[])encrypted);
        }
        
        // The user is marked as logged in and the popup is closed only after the profile and login
        // file steps have completed.
        isLogged = true;
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
    }

    /// <summary>
    /// An unknown email shows the login error with RetryLogIn as the popup callback and removes the
    /// automatic login file, so a later connection does not send the same request again.
    /// </summary>
    public void HandleLogInUnknownMail(OperationResponse op)
    {
        Debug.Log("your email : " + (string)op.Parameters[(byte)253] + " doesn't exist.");
        DebugConsole.Log("your email : " + (string)op.Parameters[(byte)253] + " doesn't exist.",DebugConsole.ERROR);

        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS015") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS016");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l, false, new pumpkin.events.EventDispatcher.EventCallback(RetryLogIn));

        // On supprime le fichier si le mail correspondant est inexistant
        WBProfileManager.Instance.DeleteAutomaticLoginFile();
    }

    /// <summary>
    /// Shows the outdated-version message (the client version is read from key 202) without a retry
    /// callback, and drops the automatic login file.
    /// </summary>
    public void HandleLogInVersionOutdated(OperationResponse op)
    {
        Debug.Log("your client version : " + (string)op.Parameters[(byte)202] + " is outdated.");
        DebugConsole.Log("your client version : " + (string)op.Parameters[(byte)202] + " is outdated.",DebugConsole.ERROR);

        string l = LocalstringManager.Instance.GetLocalstring("WB000PORGEN079");
        Debug.LogWarning("localstring version outdatedneeded");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
        WBProfileManager.Instance.DeleteAutomaticLoginFile();
    }

    /// <summary>
    /// Handles an account that is not activated: it shows the error without a retry and drops the
    /// automatic login file.
    /// </summary>
    public void HandleLogInNotActivated(OperationResponse op)
    {
        Debug.Log("The account : " + (string)op.Parameters[(byte)253] + " is not activated.");
        DebugConsole.Log("The account : " + (string)op.Parameters[(byte)253] + " is not activated.", DebugConsole.ERROR);

        string l = LocalstringManager.Instance.GetLocalstring("WB000PORGEN078");
        Debug.LogWarning("account not activated");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
        WBProfileManager.Instance.DeleteAutomaticLoginFile();
    }

    /// <summary>
    /// Shares the unknown-email message and retry callback, so the user cannot tell which of the
    /// two credentials was wrong.
    /// </summary>
    public void HandlePasswordUnknown(OperationResponse op)
    {
        DebugConsole.Log("Error: Password incorrect.",DebugConsole.ERROR);
        WBProfileManager.Instance.DeleteAutomaticLoginFile();

        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS015") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS016");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l, false, new pumpkin.events.EventDispatcher.EventCallback(RetryLogIn));
    }

    /// <summary>
    /// Popup callback: it drops the automatic login file again, closes the popup and reopens the
    /// head bar login, so the next attempt is typed in by hand.
    /// </summary>
    public void RetryLogIn(pumpkin.events.CEvent mouseEvent)
    {
        // Réouverture du menu login : l'utilisateur devra entrer un login manuellement
        WBProfileManager.Instance.DeleteAutomaticLoginFile();
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
        GUIManager.Instance.GetPage<HeadBarPanel>(UniSWFPageId.HeadBarPanel).TryLogIn();
    }


    /// <summary>
    /// Unlike the other login failures, this keeps the automatic login file and offers no retry
    /// callback.
    /// </summary>
    public void HandleLogInAlreadyLogger(OperationResponse op)
    {
        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS015") + ". " + LocalstringManager.Instance.GetLocalstring("WB000TRASYS017") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS025");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
    }

    /// <summary>
    /// Builds the registered profile from the best local source: the local profile, whose save file
    /// is then deleted; otherwise the current profile; otherwise a fresh one. The result becomes
    /// the current profile, is saved and is recorded as last used before the success popup is
    /// shown.
    /// </summary>
    public void HandleRegistered(OperationResponse op)
    {
        string nickname = (string)op.Parameters[(byte)255];
        string mail = (string)op.Parameters[(byte)253];
        Debug.Log("Successfuly Registered " + mail + " " + nickname);

        DebugConsole.Log("Successfuly Registered " + mail + " " + nickname);

        WBProfile localProfile = WBProfileManager.Instance.GetLocalProfile();
        WBProfile newProfile = null;
        if(localProfile != null)
        {
            Debug.Log("deleting " + localProfile.ProfileName);
            newProfile = WBProfileManager.Instance.CreateRegisteredProfile(mail, nickname, localProfile);
            System.IO.File.Delete(FileManager.Instance.GetSingleplayerSavePath() + WBProfile.LocalProfileName);

        }
        else if(WBProfileManager.Instance.CurrentProfile != null)
        {
            newProfile = WBProfileManager.Instance.CreateRegisteredProfile(mail, nickname, WBProfileManager.Instance.CurrentProfile);
        }
        else
        {
            newProfile = WBProfileManager.Instance.CreateRegisteredProfile(mail, nickname);
        }

        if(newProfile != null)
        {
            WBProfileManager.Instance.CurrentProfile = newProfile;
        }

        WBProfileManager.Instance.SaveCurrentProfile();
        WBProfileManager.Instance.SetLastProfileUsed(newProfile.Email);

        string popUpTitle = LocalstringManager.Instance.GetLocalstring("WB000TRASYS011");
        string popUpTemp = LocalstringManager.Instance.GetLocalstring("WB000PORGEN069");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(popUpTemp, popUpTitle, false, true);

        Debug.Log("profile registered : " + newProfile.Email + " " + newProfile.ProfileName);
    }

    /// <summary>
    /// The popup callback reopens the head bar's registration form so the user can try another
    /// email.
    /// </summary>
    public void HandleErrorMailAlreadyExists(OperationResponse op)
    {
        Debug.Log("Register error : " + (string)op.Parameters[(byte)253] + " is already register.");
        DebugConsole.Log("Register error : " + (string)op.Parameters[(byte)253] + " is already register.",DebugConsole.ERROR);

        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS018") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS019");
        HeadBarPanel headBarPanel = GUIManager.Instance.GetPage<HeadBarPanel>(UniSWFPageId.HeadBarPanel);
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l, false, headBarPanel.DisplayRegisterAccount);
    }
    
    /// <summary>
    /// Saves the current profile before clearing the logged-in flag.
    /// </summary>
    public void HandleLogOff(OperationResponse op)
    {
        WBProfileManager.Instance.SaveCurrentProfile();
        Debug.Log("Logged Off !");
        isLogged=false;
    }
    
    public void HandleLogOffFailed(OperationResponse op)
    {
        Debug.Log("LogOff Failed....");
    }

    /// <summary>
    /// The server reply carries no new values, so the local profile is updated from what is still
    /// typed in the account panel. The panel's inputs must still hold the submitted values when
    /// this runs.
    /// </summary>
    public void HandleChangeUserInfoSuccess(OperationResponse op)
    {
        PortalAccountManagementPanel portalAccountManagementPanel = (PortalAccountManagementPanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalAccountManagementPanel);
        portalAccountManagementPanel.HideAnimation();
        WBProfileManager.Instance.UpdateProfile(WBProfileManager.Instance.CurrentProfile, portalAccountManagementPanel.getEmailInput(), portalAccountManagementPanel.getCountryInput(), portalAccountManagementPanel.getPseudoInput(), portalAccountManagementPanel.getOldPasswordInput(), portalAccountManagementPanel.getNewPasswordInput(), portalAccountManagementPanel.getConfirmPasswordInput());
        string popUpTitle = LocalstringManager.Instance.GetLocalstring("WB000TRASYS037");
        string popUpTemp = LocalstringManager.Instance.GetLocalstring("WB000TRASYS006");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(popUpTemp, popUpTitle, false, true);

        Debug.Log("ChangeUserInfo Success!" + op.DebugMessage);
    }

    /// <summary>
    /// Used for both the email-taken and username-taken replies; it only logs and shows no popup.
    /// </summary>
    public void HandleChangeUserInfoFail(OperationResponse op)
    {        
        Debug.Log("ChangeUserInfo Fail!" + op.DebugMessage);    
    }

    public void HandleChangeUserInfoPasswordInvalid(OperationResponse op)
    {
        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS036");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
    }

    /// <summary>
    /// Registered for the missing-confirmation, password-mismatch and invalid-username replies, all
    /// of which show the same message.
    /// </summary>
    public void HandleChangeUserInfoFailedChangePassword(OperationResponse op)
    {
        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS022");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);

    }

    /// <summary>
    /// Registered for the unknown-failure reply of the account change.
    /// </summary>
    public void HandleChangeUserInfoFailedChangeEmail(OperationResponse op)
    {
        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS019");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
    }

    public void HandleUpdateUserGradeSuceed(OperationResponse op)
    {
        Debug.Log("User grade updated");
    }

    public void HandleUpdateUserGradeFailed(OperationResponse op)
    {
        Debug.LogWarning("Update user grade failed.");
    }

    /// <summary>
    /// Registered for a failed registration reply and shows a generic two-part error message.
    /// </summary>
    public void HandleErrorUnknown(OperationResponse op)
    {
        string l = LocalstringManager.Instance.GetLocalstring("WB000TRASYS020") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS021");
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(l);
    }
}
