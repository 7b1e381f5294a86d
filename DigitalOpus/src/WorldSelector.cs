/*
 * Drives a menu scene drawn with Unity's immediate-mode GUI. OnGUI draws the one screen chosen by
 * the menu field, and each screen's buttons either change that field or call the client listener,
 * the profile manager or the persistent scene handler. Server replies arrive through handlers
 * subscribed in Start, which store game lists, a conflicting server profile or scenario data in
 * fields that later OnGUI passes read. Launching a game, solo or multiplayer, stores ScenarioData
 * on the persistent scene handler before loading the GameScenario scene. Update paces repeated
 * create-game and list-games requests set up on the server test screen. Layout positions are
 * screen fractions that GetRectFromRatio turns into pixels.
 */
using System;
using System.Collections.Generic;
using GameRules;
using UnityEngine;
using WBShared;
using WBClient;
using UnityEngine.UI;


public class WorldSelector : MonoBehaviour
{
    /// <summary>
    /// Screens OnGUI can draw; Singleplayer has a case, but ProfileSelection and ModalWindow have
    /// none and fall to the default, which draws the main menu.
    /// </summary>
    public enum Menu
    {
        MainMenu,
        Singleplayer,
        Multiplayer,
        ShowGames,
        InGame,
        ChooseLogIn,
        ShowOwnGames,
        ScenarioListSinglePlayer,
        ProfileSelection,
        ConnectionMenu,
        ServerTest,
        ModalWindow
    }
    /// <summary>
    /// Inspector-editable entry for WorldList; only Name is read in this class, as a button label
    /// in GUISinglePlayer.
    /// </summary>
    [Serializable]
    public class World
    {
        public int LevelId = 0;
        public string Name = string.Empty;
    }

    /// <summary>
    /// Private and never assigned in this class, so the loading label in GUISinglePlayer always
    /// shows 0.
    /// </summary>
    int LevelIdToLoad = 0;
    /// <summary>
    /// Starts at MainMenu, the enum's first value; every screen switches by assigning it, and the
    /// next OnGUI pass draws the new screen.
    /// </summary>
    Menu menu;

    public List<World> WorldList = new List<World>();

    /// <summary>
    /// Three-character code typed on the main menu; it is appended to "WB002" to form the excel id
    /// and compared with characters 5 to 7 of the stored scenario's ExcelId.
    /// </summary>
    string scenarioIdToLaunch = "S01";

    /// <summary>
    /// Both arrays stay null until the first matching server reply, and the list screens check for
    /// null before drawing rows.
    /// </summary>
    WBGameInfo[] GameList;
    WBGameInfo[] MyGameList;
    /// <summary>
    /// Progression id typed on the main menu and recorded as a scenario victory by the Add button.
    /// </summary>
    private string debugProgression = "WB001S01";

    //LOG IN/OUT
    string userEmail = string.Empty;
    /// <summary>
    /// Login form values; the header's Log In button can prefill email and password from a saved
    /// profile.
    /// </summary>
    string userPassword = string.Empty;
    string emailRegister = string.Empty;
    string passwordRegister = string.Empty;
    string usernameRegister = string.Empty;
    string countryRegister = string.Empty;
    bool stayLogged = false;

    ScenarioData scenarioDataToLoad;

    //For scenarios in singleplayer
    bool modalActivated = false;

    /// <summary>
    /// Profile carried by a save-conflict reply; held until the modal window either applies it or
    /// discards it.
    /// </summary>
    WBProfile serverProfile;

    #region event implementation
    /// <summary>
    /// Stores the scenario carried by the event; the log line reads its Id, so a null ScenarioData
    /// throws here.
    /// </summary>
    public void OnGameReady(object sender, GameReadyEventArgs e)
    {
        scenarioDataToLoad = e.ScenarioData;
        Debug.Log("OnGameReady " + scenarioDataToLoad.Id);
    }

    /// <summary>
    /// Subscribed in Start for successful ShowGames replies; it replaces GameList with the array
    /// under response parameter 250, and GUIShowGames draws that array on its next pass.
    /// </summary>
    public void GetGameListOnGUI(ExitGames.Client.Photon.OperationResponse op)
    {
        Debug.Log("GetGameListOnGUI");
        GameList = (WBGameInfo[])op.Parameters[250];
    }

    public void GetMyGameListOnGUI(ExitGames.Client.Photon.OperationResponse op)
    {
        MyGameList = (WBGameInfo[])op.Parameters[250];
    }

    /// <summary>
    /// Reply handler for GetScenarioData, subscribed by LaunchScenario. It prepares each unit,
    /// reads the level number from ExcelId, stores the scenario on the persistent handler as a
    /// multiplayer game with the AI state disabled, then loads GameScenario.
    /// </summary>
    public void LaunchScenarioFromServer(ExitGames.Client.Photon.OperationResponse op)
    {
        ScenarioData scenarioData = op.Parameters[243] as ScenarioData;


        // Runs CreateUnitImpulsionData on every unit before the scenario is handed over; a null
        // scenario or UnitsList throws at this loop.
        foreach(UnitData unit in scenarioData.UnitsList)
        {
            unit.CreateUnitImpulsionData();
        }

        int idLevelToLoad = -1;

        Debug.Log("scenario" + scenarioData);

        Debug.Log(scenarioData.ExcelId);
        Debug.Log(scenarioData.Id);
        Debug.Log(scenarioData.PlayerMax);

        // Characters 2 to 4 of ExcelId hold the level number: "WB002S11" gives "002", which parses
        // to 2. TryParse writes 0 when parsing fails, so only a negative result skips the scene
        // load. An ExcelId shorter than 5 characters throws.
        Int32.TryParse(scenarioData.ExcelId.Substring(2, 3), out idLevelToLoad);
        PersistantSceneObjectHandler.Instance.m_scenarioData = scenarioData;
        PersistantSceneObjectHandler.Instance.MultiplayerGame = true;
        PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Invalid;
        PersistantSceneObjectHandler.Instance.m_currentIaState = IaState.Disabled;

        if(idLevelToLoad >= 0)
        Application.LoadLevel("GameScenario");
    }
    #endregion

    /// <summary>
    /// Only a positive idGame sends a request, and 0 or -1 does nothing. The handler is subscribed
    /// before asking, so the GetScenarioData reply reaches LaunchScenarioFromServer.
    /// </summary>
    public void LaunchScenario(string scenarioId, int idGame = -1)
    {
        if (idGame > 0)
        {
            WBClientListener.Instance.SubscribeToPhotonClient(LaunchScenarioFromServer, OperationCode.GetScenarioData, ReturnCode.OperationSuccess);
            WBClientListener.Instance.AskScenarioData((int)idGame);
        }
    }

    /// <summary>
    /// Single-player start: clears the multiplayer flag and loads GameScenario with whatever
    /// scenario is already stored on the persistent handler.
    /// </summary>
    public void LaunchScenario(int levelId, int scenarioIdInt)
    {
        PersistantSceneObjectHandler.Instance.MultiplayerGame = false;
        Application.LoadLevel("GameScenario");
    }

    /// <summary>
    /// Subscribed for UpdateProfile replies that return SaveConflict; it keeps the server profile
    /// from parameter 240 and sets the flag that makes GUIMainMenu draw the conflict window.
    /// </summary>
    public void GUILaunchModal(ExitGames.Client.Photon.OperationResponse op)
    {
        modalActivated = true;
        serverProfile = op.Parameters[240] as WBProfile;
    }

    /// <summary>
    /// Subscriptions come first so that replies to requests sent from the menus find their
    /// handlers; pages and textures are then released before a profile is chosen.
    /// </summary>
    void Start()
    {
        WBClientListener.Instance.SubscribeToPhotonClient(GetGameListOnGUI, OperationCode.ShowGames, ReturnCode.OperationSuccess);
        WBClientListener.Instance.SubscribeToPhotonClient(GetMyGameListOnGUI, OperationCode.ShowMyGames, ReturnCode.OperationSuccess);

        WBClientListener.Instance.SubscribeToPhotonClient(GUILaunchModal, OperationCode.UpdateProfile, ReturnCode.SaveConflict);

        // Releases the Portal and InGame pages and the dynamic textures, then asks Unity to free
        // assets nothing references any more.
        GUIManager.Instance.UnloadScenePages(UIPages.Portal);
        GUIManager.Instance.UnloadScenePages(UIPages.InGame);

        ResourceManager.Instance.ClearDynamicTextures();

        Resources.UnloadUnusedAssets();


        //Create profile
        string lastProfileNameUsed = WBProfileManager.Instance.GetLastProfileUsed();

        WBProfile p = null;

        //If first time -> Create guest profile
        if (lastProfileNameUsed == null || lastProfileNameUsed == string.Empty)
        {
            // A null or empty last profile name means no profile was used before: the stored guest
            // profile is reused if present, otherwise a new one is created.
            p = WBProfileManager.Instance.GetGuestProfileIfExists();

            if (p == null)
            {
                p = WBProfileManager.Instance.CreateGuestProfile();
            }
        }
        else
        {
            p = WBProfileManager.Instance.LoadProfile(lastProfileNameUsed);
        }

        //Load profile
        WBProfileManager.Instance.LoadProfile(p);
    }

    #region GUI Elements

    /// <summary>
    /// Top bar drawn by the main menu. When logged in it shows the profile name and Log Off.
    /// Otherwise it shows a waiting label during encryption, or the offline profile name with Log
    /// In and, when a profile exists, Switch user. Portail is always drawn and loads the Portal
    /// scene.
    /// </summary>
    void GUIHeader()
    {
        GUI.Box(GetRectFromRatio(new Rect(0, 0, 1f, .1f)), "Header");

        if (WBPhotonClient.Instance.IsLogged)
        {
            GUI.Label(GetRectFromRatio(new Rect(.9f, .03f, .1f, .05f)), WBProfileManager.Instance.CurrentProfile.ProfileName);

            if (GUI.Button(GetRectFromRatio(new Rect(.9f, .1f, .1f, .05f)), "Log Off"))
            {
                WBClientListener.Instance.LogOff();
            }
        }
        else
        {
            if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.WaitingEncryption)
            {

                GUI.Label(GetRectFromRatio(new Rect(.9f, .03f, .1f, .05f)), "Logging in...");
            }
            else
            {

                GUI.Label(GetRectFromRatio(new Rect(.8f, .03f, .1f, .05f)), WBProfileManager.Instance.CurrentProfile != null ? WBProfileManager.Instance.CurrentProfile.ProfileName + " [Offline]" : "No profile");

                if (GUI.Button(GetRectFromRatio(new Rect(.9f, .03f, .1f, .05f)), "Log In"))
                {
                    // Log In connects only from the Disconnected state, then fetches auto-login
                    // info and moves to the connection screen, which waits until the client is
                    // connected.
                    if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Disconnected)
                    {
                        WBPhotonClient.Instance.Connect();
                    }

                    WBProfileManager.Instance.GetAutoLogInfo();

                    // A ConnectedMulti profile has an email, so the password saved for that email
                    // prefills the login fields.
                    if (WBProfileManager.Instance.CurrentProfile != null && WBProfileManager.Instance.CurrentProfile.ProfileType == WBProfile.WBProfileType.ConnectedMulti)
                    {
                        string password = WBProfileManager.Instance.GetPasswordSaved(WBProfileManager.Instance.CurrentProfile.Email);
                        userEmail = WBProfileManager.Instance.CurrentProfile.Email;
                        userPassword = password;
                    }

                    menu = Menu.ConnectionMenu;
                }

                if (WBProfileManager.Instance.CurrentProfile != null)
                {
                    if (GUI.Button(GetRectFromRatio(new Rect(.9f, 0.1f, .1f, .05f)), "Switch user"))
                    {
                        menu = Menu.ConnectionMenu;
                    }
                }
            }
        }

        if (GUI.Button(GetRectFromRatio(new Rect(0.1f, 0.03f, .1f, .05f)), "Portail"))
        {
            Application.LoadLevel("Portal");
        }
    }

    /// <summary>
    /// The login form appears only once the client is connected and not yet logged in. As soon as
    /// IsLogged turns true, the next pass goes back to the main menu.
    /// </summary>
    void GUIConnectionMenu()
    {
        if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Connected && WBPhotonClient.Instance.IsLogged == false)
        {
            GUIChooseLogIn();
        }


        if(WBPhotonClient.Instance.IsLogged)
        {
            menu = Menu.MainMenu;
        }

        //Cancel
        if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Disconnected && GUI.Button(GetRectFromRatio(new Rect(.3f, .2f, .3f, .1f)), "Cancel"))
        {
            menu = Menu.MainMenu;
        }
    }

    /// <summary>
    /// Loads GameScenario on the debug button or, without any click, as soon as the stored scenario
    /// matches the typed code. For example, ExcelId "WB002S01" gives Substring(5, 3) = "S01", which
    /// equals scenarioIdToLaunch "S01". This is how the main menu's Launch button reaches the game
    /// scene.
    /// </summary>
    void GUIScenarioListSinglePlayer()
    {
        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .2f, .3f, .1f)), "Debug LaunchScenario") || (PersistantSceneObjectHandler.Instance.m_scenarioData != null && PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId.Substring(5, 3) == this.scenarioIdToLaunch))
        {
            Application.LoadLevel("GameScenario");
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .6f, .3f, .1f)), "back"))
        {
            menu = Menu.MainMenu;
        }
    }

    /// <summary>
    /// Draws one button per WorldList entry, spaced 0.1 of the screen height from y 0.1, and any of
    /// them opens the scenario list. While a level is loading only a label is shown; back is drawn
    /// in both cases.
    /// </summary>
    void GUISinglePlayer()
    {
        if (Application.isLoadingLevel)
        {
            GUI.Label(GetRectFromRatio(new Rect(0.3f, 0.5f, 1f, 1f)), "Loading Level " + LevelIdToLoad);
        }
        else
        {
            for (int i = 0; i < WorldList.Count; i++)
            {
                World world = WorldList[i];

                if (GUI.Button(GetRectFromRatio(new Rect(.3f, .1f + .1f * i, .3f, .1f)), world.Name))
                {
                    menu = Menu.ScenarioListSinglePlayer;
                }
            }
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .6f, .3f, .1f)), "back"))
        {
            menu = Menu.MainMenu;
        }
    }



    /// <summary>
    /// Chooses a profile the same way Start does and loads it. It moves to the scenario list only
    /// if a current profile results, and there GUIScenarioListSinglePlayer finds the scenario
    /// GUIMainMenu stored just before calling this.
    /// </summary>
    public void SoloGameLoading()
    {
        //Create profile
        string lastProfileNameUsed = WBProfileManager.Instance.GetLastProfileUsed();

        WBProfile p = null;

        //If first time -> Create guest profile
        if (lastProfileNameUsed == null || lastProfileNameUsed == string.Empty)
        {
            p = WBProfileManager.Instance.GetGuestProfileIfExists();

            if (p == null)
            {
                p = WBProfileManager.Instance.CreateGuestProfile();
            }
        }
        else
        {
            p = WBProfileManager.Instance.LoadProfile(lastProfileNameUsed);
        }

        //Load profile
        WBProfileManager.Instance.LoadProfile(p);

        if (WBProfileManager.Instance.CurrentProfile != null)
        {
            menu = Menu.ScenarioListSinglePlayer;
        }
    }

    /// <summary>
    /// Main screen: the header, the scenario launch field, the debug progression tool, and either
    /// Multiplayer when logged in or Server Test otherwise. The conflict window is drawn on top
    /// while modalActivated is set.
    /// </summary>
    void GUIMainMenu()
    {
        GUIHeader();

        //btn to launch a scenario
        scenarioIdToLaunch = GUI.TextField(GetRectFromRatio(new Rect(.3f, .6f, .1f, .1f)), scenarioIdToLaunch);
        // A typed code of "S01" gives the excel id "WB002S01".
        string excelId = "WB002" + scenarioIdToLaunch;
        // The button is drawn before the checks; a click is ignored unless the code has three
        // characters and starts with 'S'.
        if (GUI.Button(GetRectFromRatio(new Rect(.5f, .6f, .2f, .1f)), "Launch") && scenarioIdToLaunch.Length == 3 && scenarioIdToLaunch[0] == 'S')
        {
            menu = Menu.ScenarioListSinglePlayer;

            //#–––––––––– Load Metadata for scenario
            ParametersDataLoader paramDataLoader = new ParametersDataLoader();

            // Loads the scenario's own parameter file, then every id in the static
            // ParametersIdToLoad, and builds ScenarioData from the collected ParametersData.
            paramDataLoader.Initialize(excelId);

            paramDataLoader.LoadParameterFile(scenarioIdToLaunch);

            foreach (string S in ParametersDataLoader.ParametersIdToLoad)
            {
                paramDataLoader.LoadParameterFile(S);
            }

            ScenarioData scenarioTopassToGameScenario = ScenarioDataHelper.CreateScenarioData(excelId, paramDataLoader.ParametersData);

            PersistantSceneObjectHandler.Instance.m_scenarioData = scenarioTopassToGameScenario;
            // The player's faction starts as the scenario's active faction.
            PersistantSceneObjectHandler.Instance.m_scenarioData.PlayerFaction = PersistantSceneObjectHandler.Instance.m_scenarioData.ActiveFaction;

            SoloGameLoading();
        } 

        debugProgression = GUI.TextField(GetRectFromRatio(new Rect(.3f, .9f, .1f, .1f)), debugProgression);

        if (GUI.Button(GetRectFromRatio(new Rect(.5f, .9f, .2f, .1f)), "Add"))
        {
            // Records a Decisive_victory with 5000 for the typed id, saves the profile locally,
            // then sends it to the server with false. A SaveConflict reply to that update opens
            // the conflict window through GUILaunchModal. With no current profile this throws.
            ScenarioVictory sv = new ScenarioVictory(debugProgression, 5000, ScenarioLogic.EndGameType.Decisive_victory);
            WBProfileManager.Instance.CurrentProfile.AddOrUpdateScenarioVictory(sv);
            WBProfileManager.Instance.SaveCurrentProfile();

            //Updates profile on the server
            WBClientListener.Instance.UpdateProfile(WBProfileManager.Instance.CurrentProfile, false);
        }

        if (WBPhotonClient.Instance.IsLogged)
        {
            if (GUI.Button(GetRectFromRatio(new Rect(.8f, .8f, .2f, .1f)), "Multiplayer"))
            {
                menu = Menu.Multiplayer;
            }
        }
        else
        {
            if (GUI.Button(GetRectFromRatio(new Rect(.3f, .4f, .3f, .1f)), "Server Test"))
            {
                menu = Menu.ServerTest;
            }
        }

        //GUI icon for modal window
        if (modalActivated)
        {
            // Window id 0, with content drawn by GUIModalWindow; its rect is still given as
            // fractions of the full screen.
            GUI.ModalWindow(0, GetRectFromRatio(new Rect(.1f, .2f, .7f, .45f)), GUIModalWindow, "Save conflict");
        }
    }

    /// <summary>
    /// Resolves a save conflict. Keep local resends the current profile with true, and keep server
    /// makes serverProfile current and saves it. Both clear the flag and the held profile, so the
    /// window disappears on the next pass.
    /// </summary>
    void GUIModalWindow(int id)
    {
        GUI.Label(GetRectFromRatio(new Rect(.1f, .1f, .8f, .1f)), "There is a conflict between your saves :");

        if (GUI.Button(GetRectFromRatio(new Rect(.10f, 0.2f, .1f, .15f)), "Keep local save"))
        {
            WBClientListener.Instance.UpdateProfile(WBProfileManager.Instance.CurrentProfile, true);
            modalActivated = false;
            serverProfile = null;
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.40f, 0.2f, .1f, .15f)), "Keep server save"))
        {
            modalActivated = false;
            WBProfileManager.Instance.CurrentProfile = serverProfile;
            WBProfileManager.Instance.SaveCurrentProfile();
            serverProfile = null;
        }
    }

    /// <summary>
    /// Show Games and My Games switch screens immediately and send requests whose replies fill
    /// GameList and MyGameList through the handlers from Start, so the first frames may draw a null
    /// or old list. Create Game creates "WB002S11" and opens the in-game screen.
    /// </summary>
    void GUIMultiplayer()
    {
        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .1f, .3f, .1f)), "Show Games"))
        {
            menu = Menu.ShowGames;
            WBClientListener.Instance.ShowGames(0, ScenarioConstants.BattleModes.Invalid, 0, 20, true);
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .2f, .3f, .1f)), "My Games"))
        {
            menu = Menu.ShowOwnGames;
            WBClientListener.Instance.ShowMyGames();
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .3f, .3f, .1f)), "Create Game"))
        {
            menu = Menu.InGame;
            WBClientListener.Instance.CreateGame("WB002S11", 2, 1);
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .4f, .3f, .1f)), "Server Test"))
        {
            menu = Menu.ServerTest;
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .6f, .3f, .1f)), "back"))
        {
            menu = Menu.MainMenu;
        }
    }

    /// <summary>
    /// One button per game at y 0.1 + 0.1·i, showing id, scenario and connected players over the
    /// maximum; a click joins that game. Back sits just below the last row, or at y 0.2 when the
    /// list is empty. The screen stays blank while GameList is null.
    /// </summary>
    void GUIShowGames()
    {
        for (int i = 0; GameList != null && i < GameList.Length; ++i)
        {
            if (GUI.Button(GetRectFromRatio(new Rect(.3f, .1f + .1f * i, .3f, .1f)), "Game n" + GameList[i].IdGameOnServer + " Scenario " + GameList[i].ScenarioId + "  " + GameList[i].PlayersConnected + "/" + GameList[i].PlayerMax))
            {
                WBClientListener.Instance.JoinGame(GameList[i], 2);
            }

            if (GUI.Button(GetRectFromRatio(new Rect(.3f, .1f + .1f * GameList.Length, .3f, .1f)), "back"))
            {
                menu = Menu.Multiplayer;
            }
        }

        if (GameList != null && GameList.Length == 0 && GUI.Button(GetRectFromRatio(new Rect(.3f, .2f, .3f, .1f)), "back"))
        {
            menu = Menu.Multiplayer;
        }
    }

    /// <summary>
    /// Only offers a way back to the multiplayer screen.
    /// </summary>
    void GUIInGame()
    {
        if (GUI.Button(GetRectFromRatio(new Rect(.3f, .6f, .3f, .1f)), "back"))
        {
            menu = Menu.Multiplayer;
        }
    }

    void Register(string username, string passwd, string email, int country)
    {
        WBProfile guestProfile = WBProfileManager.Instance.GetGuestProfileIfExists();
        WBClientListener.Instance.RegisterNewUser(username, passwd, email, country, guestProfile);
    }

    /// <summary>
    /// Login and registration form. Quick buttons register or log in two fixed test accounts. The
    /// typed form logs in with the email, password and Keep logged toggle, and saves the password
    /// locally on every Log in click.
    /// </summary>
    void GUIChooseLogIn()
    {

        WBProfile guestProfile = null;

        if (GUI.Button(GetRectFromRatio(new Rect(.05f, .13f, .3f, .08f)), "Register User1"))
        {
            guestProfile = WBProfileManager.Instance.GetGuestProfileIfExists();
            passwordRegister = "passwordRegister";
            emailRegister = "user1@mail.example";
            WBClientListener.Instance.RegisterNewUser("User1", passwordRegister, emailRegister, 22, guestProfile);

        }

        if (GUI.Button(GetRectFromRatio(new Rect(.05f, .26f, .3f, .08f)), "Log in User1"))
        {
            WBClientListener.Instance.LogIn("user1@mail.example", "passwordRegister", false);
            menu = Menu.MainMenu;

        }

        GUI.Label(GetRectFromRatio(new Rect(.55f, .05f, .13f, .05f)), "email : ");
        GUI.Label(GetRectFromRatio(new Rect(.55f, .11f, .13f, .05f)), "password : ");

        // Text fields accept at most 25 characters.
        userEmail = GUI.TextField(GetRectFromRatio(new Rect(.60f, .05f, .13f, .05f)), userEmail, 25);
        userPassword = GUI.PasswordField(GetRectFromRatio(new Rect(.60f, .11f, .13f, .05f)), userPassword, '*', 25);

        if (GUI.Button(GetRectFromRatio(new Rect(.75f, .11f, .1f, .05f)), "Log in"))
        {
            WBClientListener.Instance.LogIn(userEmail, userPassword, stayLogged);
            WBProfileManager.Instance.SavePassword(userEmail, userPassword);
        }

        GUI.Label(GetRectFromRatio(new Rect(.75f, .16f, .08f, .05f)), "Keep logged");
        stayLogged = GUI.Toggle(GetRectFromRatio(new Rect(.825f, .16f, .05f, .05f)), stayLogged, string.Empty);

        if (GUI.Button(GetRectFromRatio(new Rect(.05f, .42f, .3f, .08f)), "Register User2"))
        {
            guestProfile = WBProfileManager.Instance.GetGuestProfileIfExists();
            passwordRegister = "passwordRegister";
            emailRegister = "user2@mail.example";
            WBClientListener.Instance.RegisterNewUser("User2", "passwordRegister", "user2@mail.example", 22, guestProfile);
        }

        if (GUI.Button(GetRectFromRatio(new Rect(.05f, .50f, .3f, .08f)), "Log in User2"))
        {
            WBClientListener.Instance.LogIn("user2@mail.example", "passwordRegister", false);
            menu = Menu.MainMenu;
        }

        GUI.Label(GetRectFromRatio(new Rect(.55f, .51f, .13f, .05f)), "email : ");
        GUI.Label(GetRectFromRatio(new Rect(.55f, .56f, .13f, .05f)), "password : ");
        GUI.Label(GetRectFromRatio(new Rect(.55f, .61f, .13f, .05f)), "username : ");
        GUI.Label(GetRectFromRatio(new Rect(.55f, .66f, .13f, .05f)), "country : ");

        emailRegister = GUI.TextField(GetRectFromRatio(new Rect(.60f, .51f, .13f, .05f)), emailRegister, 25);
        passwordRegister = GUI.PasswordField(GetRectFromRatio(new Rect(.60f, .56f, .13f, .05f)), passwordRegister, '*', 25);
        usernameRegister = GUI.TextField(GetRectFromRatio(new Rect(.60f, .61f, .13f, .05f)), usernameRegister, 25);
        countryRegister = GUI.TextField(GetRectFromRatio(new Rect(.60f, .66f, .13f, .05f)), countryRegister, 25);

        // Registers with the typed username, password and email plus the guest profile if one
        // exists; the country argument is the constant 22.
        if (GUI.Button(GetRectFromRatio(new Rect(.75f, .66f, .1f, .05f)), "Register"))
        {
            guestProfile = WBProfileManager.Instance.GetGuestProfileIfExists();

            WBClientListener.Instance.RegisterNewUser(usernameRegister, passwordRegister, emailRegister, 22, guestProfile);

        }

        //Cancel
        if (GUI.Button(GetRectFromRatio(new Rect(.75f, .82f, .1f, .05f)), "Back to main menu"))
        {
            menu = Menu.MainMenu;
        }
    }

    /// <summary>
    /// Each of the player's games gets a row with a Leave Game button and a status button. With
    /// fewer players than the maximum the status reads "Waiting for players"; otherwise CanPlay
    /// picks "Play your turn" or "Wait for your turn". A click launches only when CanPlay is true,
    /// whatever the label says.
    /// </summary>
    void GUIShowOwnGames()
    {
        for (int i = 0; MyGameList != null && i < MyGameList.Length; ++i)
        {
            if (GUI.Button(GetRectFromRatio(new Rect(.3f, .1f + .1f * i, .3f, .1f)), "Game Id " + MyGameList[i].IdGameOnServer + " Scenario " + MyGameList[i].ScenarioId))
            {
            }

            if (GUI.Button(GetRectFromRatio(new Rect(.7f, .1f + .1f * i, .1f, .1f)), "Leave Game"))
            {
                WBClientListener.Instance.LeaveGame((int)MyGameList[i].IdGameOnServer);
            }

            if (GUI.Button(GetRectFromRatio(new Rect(.1f, .1f + .1f * i, .1f, .1f)), MyGameList[i].PlayersConnected < MyGameList[i].PlayerMax ? "Waiting for players" : MyGameList[i].CanPlay ? "Play your turn" : "Wait for your turn"))
            {
                if (MyGameList[i].CanPlay)
                {
                    LaunchScenario(MyGameList[i].ScenarioId, (int)MyGameList[i].IdGameOnServer);
                }
            }
        }

        // Back is drawn whenever the list is non-null, including when it is empty, at y 0.1 +
        // 0.1·Length.
        if (MyGameList != null && GUI.Button(GetRectFromRatio(new Rect(.3f, .1f + .1f * MyGameList.Length, .3f, .1f)), "back"))
        {
            menu = Menu.Multiplayer;
        }
    }

    /// <summary>
    /// Sent counters start at 100, which is at or above any slider value (1 to 100), so
    /// UpdateRequest sends nothing until a test button resets a counter to 0.
    /// </summary>
    private int currentRequestCreateGameSent = 100;
    private int currentRequestAskGamesSent = 100;

    /// <summary>
    /// Target counts set by the server test sliders; they are compared with the sent counters as
    /// floats.
    /// </summary>
    private float nbRequestCreateGame = 0;
    private float nbRequestAskGames = 0;
    /// <summary>
    /// Seconds between two requests of the same kind.
    /// </summary>
    private float timeBeforeSendingNextCreateGameRequest = 2f;
    private float timeBeforeSendingNextAskGamesRequest = 2f;
    /// <summary>
    /// Elapsed-time accumulators that advance every frame, even while no run is active.
    /// </summary>
    private float currentTimeCreateGame = 0;
    private float currentTimeAskGames = 0;
    private int integerRequestNb;

    void Update()
    {
        UpdateRequest();
    }

    /// <summary>
    /// Sends at most one request of each kind per frame, and only while its sent counter is below
    /// the target and its timer has reached the interval. The interval is subtracted rather than
    /// the timer reset, which keeps a steady 2 s pace. Example: with the slider at 3.4, pressing
    /// Create sends at counts 0, 1, 2 and 3, so four requests. After a long idle period the
    /// built-up time lets the first few go out on consecutive frames.
    /// </summary>
    void UpdateRequest()
    {
        currentTimeAskGames += Time.deltaTime;
        currentTimeCreateGame += Time.deltaTime;

        if (currentRequestAskGamesSent < nbRequestAskGames && currentTimeAskGames >= timeBeforeSendingNextAskGamesRequest)
        {
            WBClientListener.Instance.ShowGames(2, ScenarioConstants.BattleModes.Invalid, 0, 50, false);
            ++currentRequestAskGamesSent;
            currentTimeAskGames -= timeBeforeSendingNextAskGamesRequest;
        }

        if (currentRequestCreateGameSent < nbRequestCreateGame && currentTimeCreateGame >= timeBeforeSendingNextCreateGameRequest)
        {
            WBClientListener.Instance.CreateGame("WB002S01", 2, 1);
            ++currentRequestCreateGameSent;
            currentTimeCreateGame -= timeBeforeSendingNextCreateGameRequest;
        }
    }

    /// <summary>
    /// Server test screen, laid out in fixed pixels instead of screen fractions. The sliders set
    /// how many requests to send, and Create or Ask resets the matching counter to 0 to start a run
    /// that UpdateRequest paces.
    /// </summary>
    void GUIServerTest()
    {
        GUI.Label(new Rect(25, 25, 150, 70), "Creer des parties :");
        nbRequestCreateGame = GUI.HorizontalSlider(new Rect(200, 25, 100, 30), nbRequestCreateGame, 1, 100);
        // Truncated only for the label; the float value is what limits sending.
        integerRequestNb = (int)nbRequestCreateGame;
        GUI.Label(new Rect(310, 25, 30, 30), " " + integerRequestNb);
        if (GUI.Button(new Rect(340, 25, 60, 30), "Create"))
        {
            currentRequestCreateGameSent = 0;
        }

        GUI.Label(new Rect(25, 100, 150, 70), "Demander des parties :");
        nbRequestAskGames = GUI.HorizontalSlider(new Rect(200, 100, 100, 30), nbRequestAskGames, 1, 100);
        integerRequestNb = (int)nbRequestAskGames;
        GUI.Label(new Rect(310, 100, 30, 30), " " + integerRequestNb);
        if (GUI.Button(new Rect(340, 80, 60, 30), "Ask"))
        {
            currentRequestAskGamesSent = 0;
        }

        if (GUI.Button(new Rect(25, 480, 60, 30), "back"))
        {
            menu = Menu.Multiplayer;
        }
    }

    #endregion

    /// <summary>
    /// Unity can call OnGUI several times per frame, once per GUI event, so each screen method
    /// redraws every control on every call. The switch picks the screen from menu.
    /// </summary>
    void OnGUI()
    {
        switch (menu)
        {
            case Menu.MainMenu:
                GUIMainMenu();
                break;
            case Menu.Singleplayer:
                GUISinglePlayer();
                break;
            case Menu.Multiplayer:
                GUIMultiplayer();
                break;
            case Menu.ShowGames:
                GUIShowGames();
                break;
            case Menu.InGame:
                GUIInGame();
                break;
            case Menu.ChooseLogIn:
                GUIChooseLogIn();
                break;
            case Menu.ShowOwnGames:
                GUIShowOwnGames();
                break;
            case Menu.ConnectionMenu:
                GUIConnectionMenu();
                break;
            case Menu.ScenarioListSinglePlayer:
                GUIScenarioListSinglePlayer();
                break;
            case Menu.ServerTest:
                GUIServerTest();
                break;
            default:
                GUIMainMenu();
                break;
        }
    }

    //Recuperer resolution multiplien par ratio donner en parametre
    public static Rect GetRectFromRatio(Rect ratioRect)
    {
        // Converts screen fractions to pixels: on a 1920×1080 screen, (0.9, 0.03, 0.1, 0.05)
        // becomes (1728, 32.4, 192, 54). Position and size scale per axis, so layouts stretch with
        // the aspect ratio.
        Rect rect = new Rect(ratioRect);

        rect.Set(
            GetAbsoluteWidth(ratioRect.xMin),
            GetAbsoluteHeight(ratioRect.yMin),
            GetAbsoluteWidth(ratioRect.width),
            GetAbsoluteHeight(ratioRect.height)
        );

        return rect;
    }

    public static float GetAbsoluteWidth(float widthRatio)
    {
        // Reads Screen.width at each call, so the layout follows resolution changes.
        return (widthRatio * Screen.width);
    }

    public static float GetAbsoluteHeight(float heightRatio)
    {
        return (heightRatio * Screen.height);
    }
}
