/*
 * Loads an in-game battle through a state machine that Update steps once per frame until
 * m_initialized is set, then drives the per-frame work of the components it references. States run
 * None, LogicMap, Scenario, IA, LoadingPages, WaitLoadingPages, End and Done; multiplayer skips
 * IA. Scenario and AI setup run on worker threads while the machine waits in Loading, which
 * InitUpdate ignores, and each thread advances m_initState itself on success. A thread's exception
 * is kept and logged from Update, and the machine then stays in Loading. Other classes find this
 * component through GetSceneManager; EndGame destroys the objects it owns.
 */
using System;
using System.IO;
using UnityEngine;
using System.Threading;

using GameRules;
using LibUniSWF;
using WBClient;
using WBShared;

//Main Class to init and update all Game content and logic
//Attached to GO WBSceneManager in InGame Level
public class WBGameSceneManager : MonoBehaviour
{
    /// <summary>
    /// Loading is the waiting state: each init step sets it first, so the same step is not started
    /// again on the next frame while it, or its thread, is still running.
    /// </summary>
    public enum InitState
    {
        None,
        LogicMap,
        Scenario,
        IA,
        LoadingPages,
        WaitLoadingPages,
        Loading,         //needed at terminate
        End,
        Done,
    }

    //public members
    public ScenarioManager          m_scenarioManager           = null; // Initializes all battle logic assets and starts the scenario.
    public MapManager               m_mapManager                = null; // Create and display hexagones and map.
    public IngameCameraController   m_cameraController          = null; // Sets camera parameters from battle data.
    public InputManagerUnity        m_inputManager              = null; // Get raw user input from device screen and/or keyboard.
    public ActionManager            m_actionManager             = null; // Interprets inputs.
    public LosAndControlZoneFeedback m_fogOfWar                 = null; // Living fog of war around the player's units.
    public CustomZoneBorder         m_controledZoneBorder       = null; // Display of the Allied zone border.
    public CustomZoneBorder         m_supplyZoneBorder          = null; // Display of the supply zone border.
    public MapLimitBorders          m_mapLimitBorders           = null; // Display of the map limits.
    public MeshBakerManager         m_meshBakerManager          = null; // Batches map's hex meshes to optimize graphic load.
    public DebugMenuScript          m_debugMenuScript           = null; // Event handlers for debug menus.
    public TutorialManager          m_tutorialManager           = null; // Creates and manages tutorial display.
    public FloatingTextManager      m_floatingText              = null; // Combat and AP Losses animated text.
    public VisualCombatObject       m_visualCombatObject        = null; // Bottom 3D menu of targets and actions.
    public BoltAnimationManager     m_boltAnimationManager      = null; // Looped animations displayed when a unit is selected and ready to move or flee
    public HexagonTextureManager    m_hexagonTextureManager     = null; // Manages generation of the crossline texture for hexagone mesh shaders.
    public FlagContainer            m_flagContainer             = null; // Manages vertical positionning of city, POD and crossing flags over bakeable map.
    public FXSceneManager           m_fxSceneManager            = null;
    public Combat2DFeedbackManager  m_combat2DFeedbackManager   = null;
    public FogOfWarCamera           m_fogOfWarCamera            = null;


    //private members
    private  InitState          m_initState                 = InitState.Done;
    /// <summary>
    /// Set only by the Done branch of InitUpdate; Update stops stepping the machine once it is
    /// true.
    /// </summary>
    private bool                m_initialized               = false;
    /// <summary>
    /// Guards IntroEnded so its effects apply only once per scene.
    /// </summary>
    private bool                m_introEnded                = false;


    /// <summary>
    /// Captured on the main thread before the scenario thread starts, which then reads it.
    /// </summary>
    private GameRules.ScenarioData  m_initialScenarioData = null;


    public bool Initialized
    {
        get { return m_initialized; }
    }

    /// <summary>
    /// True once InitEnd finishes, and also before Start runs, since m_initState is declared as
    /// Done and reset to None only in InitializeInGame.
    /// </summary>
    public bool IsInitDone()
    {
        return m_initState == InitState.Done;
    }


    /// <summary>
    /// Written by worker threads and read by UpdatePrintException on the main thread; the flag is
    /// cleared after one report.
    /// </summary>
    System.Exception    m_exception = null;
    bool m_exceptionInThread = false;


    /// <summary>
    /// Loads the battle's environment scene additively and asynchronously; the suffix is 3 for the
    /// Red faction and 1 otherwise, so battle "B" played as Red loads "B_Env3D_3".
    /// </summary>
    public void LoadEnv3D(string battle, ScenarioConstants.Faction faction)	
    {
        int number = 1;

        if (faction == ScenarioConstants.Faction.Red)
        {
            number = 3;
        }

        string levelName = (battle + "_Env3D_" + number);
        UnityEngine.Application.LoadLevelAdditiveAsync(levelName);
    }

    void Start()
    {
        // Both flags are reset so a newly started scene runs the whole load sequence and lets
        // IntroEnded act once.
        m_initialized = false;
        m_introEnded = false;

        InitializeInGame();
    }

    void OnDestroy()
    {
        // The in-game pages InitPages loaded go with the scene, as its other objects do: they read
        // this manager every frame, and a restart loads them anew.
        GUIManager.Instance.UnloadScenePages(UIPages.InGame);
    }

    void InitializeInGame()
    {
        m_initState = InitState.None;

        // Load battle environment
        // may be asynch-changed by a call to Application.LoadLevelAsync after the scene is loaded

        string scenarioName = GameRules.Entity.Battle.Current != null ? GameRules.Entity.Battle.Current.ExcelId : m_scenarioManager.m_startingBattle;

        // Uses the current battle's ExcelId when one exists, otherwise the scenario manager's
        // m_startingBattle.
        LoadEnv3D(scenarioName, PersistantSceneObjectHandler.Instance.PlayerFaction);

        TransitionManager.Instance.LoadingScreenInstance.UpdateProgress(20, .1f);
    }

    void InitMap()
    {
        UnityEngine.Debug.Log("[Init]");

        // Parks the machine while the map and the scenario logic are created during this frame.
        m_initState = InitState.Loading;

        // Map
        m_mapManager.Initialize();
        // Logics
        m_scenarioManager.CreateScenarioLogic();

        m_initState = InitState.Scenario;
    }

    void InitScenario()
    {
        m_initState = InitState.Loading;

        m_initialScenarioData = PersistantSceneObjectHandler.Instance.m_scenarioData;
        
        // must do this before initialize scenario to avoid escaping units during round 1
        if (PersistantSceneObjectHandler.Instance.LoadingFromSave)
        {
            // Each saved unit's impulsion data is added under its ExcelId; a unit id already
            // present makes Add throw.
            foreach (UnitData data in m_initialScenarioData.UnitsList)
            {
                PersistantSceneObjectHandler.Instance.ImpulsionData.Add(data.ExcelId, new UnitImpulsionData(data.m_unitImpulsionData));
            }
        }
        // Copied to the scenario manager before the thread starts, so InitializeScenario sees it.
        m_scenarioManager.LoadingFromSave = PersistantSceneObjectHandler.Instance.LoadingFromSave;

        Thread initScenarioThread = null;
        // The two thread bodies differ only in the next state: single-player goes on to IA,
        // multiplayer straight to LoadingPages.
        if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            initScenarioThread = new Thread(new ThreadStart(() => { OnThreadInitScenarioMulti(); }));
        }
        else
        {
            initScenarioThread = new Thread(new ThreadStart(() => { OnThreadInitScenario(); }));
        }
        initScenarioThread.Start();
    }

    void OnThreadInitScenario()
    {
        try
        {
            m_scenarioManager.InitializeScenario(m_initialScenarioData);
            // Written only after InitializeScenario returns; on an exception the state stays
            // Loading and initialisation stops advancing.
            m_initState = InitState.IA;
        }
        catch (System.Exception ex)
        {
            m_exception = ex;
            m_exceptionInThread = true;
        }
    }

    void OnThreadInitScenarioMulti()
    {
        try
        {
            m_scenarioManager.InitializeScenario(m_initialScenarioData);
            m_initState = InitState.LoadingPages;
        }
        catch (System.Exception ex)
        {
            m_exception = ex;
            m_exceptionInThread = true;
        }
    }

    void InitIA()
    {
        m_initState = InitState.Loading;

        // The faction is read on the main thread and passed to the thread as an argument.
        ScenarioConstants.Faction aiFaction = PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction;

        Thread initIAThread = new Thread(new ThreadStart(() => { OnThreadInitIA(aiFaction); }));
        initIAThread.Start();
    }

    void OnThreadInitIA(ScenarioConstants.Faction f)
    {
        try
        {
            m_scenarioManager.InitializeAI(f);
            m_initState = InitState.LoadingPages;
        }
        catch (System.Exception ex)
        {
            m_exception = ex;
            m_exceptionInThread = true;
        }
    }

    void InitPages()
    {
        // Localised strings for the battle are set up before its pages start loading.
        LocalstringManager.Instance.initBattle(m_scenarioManager.GetScenarioLogic().BattleName);

        GUIManager.Instance.LoadScenePages(UIPages.InGame, m_scenarioManager.GetScenarioLogic().BattleName);

        // Page loading completes later; WaitLoadingPages polls ScenePagesLoaded each frame.
        m_initState = InitState.WaitLoadingPages;
    }

    void InitEnd()
    {
        m_initState = InitState.Loading;

        // Runs on the main thread only after the in-game pages have loaded, which the menu bar
        // lookup below depends on.
        m_meshBakerManager.Initialize(m_scenarioManager.GetScenarioLogic().ScenarioDatas.ExcelId);

        m_scenarioManager.GetScenarioLogic().ComputeEnemyUnitsVisibility(true);

        m_scenarioManager.InitializeAssets();

        m_fogOfWarCamera.Initialize();

        m_cameraController.Initialize();

        m_actionManager.Initialize();

        // The fog of war takes the logic map's height and width and whether fog mode is on, then
        // computes visibility for every hexagon at once.
        m_fogOfWar.Initialize(m_scenarioManager.GetScenarioLogic(), m_scenarioManager.GetScenarioLogic().LogicMap.m_mapHeight, m_scenarioManager.GetScenarioLogic().LogicMap.m_mapWidth, m_scenarioManager.GetScenarioLogic().IsFogOfWarModeActivated());
        m_fogOfWar.ComputeAllHexagonsVisibility();

        //controleZone
        m_mapLimitBorders.CreateMapLimitBorder();
        // The border is given a delegate, so it asks the scenario logic for the controlled zone
        // whenever it needs it rather than receiving a copy now.
        m_controledZoneBorder.Initialize(new CustomZoneBorder.GetZone(m_scenarioManager.GetScenarioLogic().GetPlayerControledZone));

        IngameMenuBar menuBar = (IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar);
        menuBar.ShowAnimation();

        // Reads the scenario's tutorial parameters, so it needs the scenario logic created earlier
        // in the sequence.
        m_tutorialManager.Initialize();

        m_floatingText.Initialize();

        m_boltAnimationManager.Initialize();

        m_flagContainer.Initialize();

        WBFlurryManager.Instance.LogEvent("Scenario Duration", true);
        WBFlurryManager.Instance.LogEvent(WBFlurryManager.AddIngameEventDetail("Scenario Start Level "), false);

        // The Done branch hides the loading screen on the next frame.
        m_initState = InitState.Done;
    }

    /// <summary>
    /// Called every frame until m_initialized is set; each case does one step and sets the next
    /// state, so loading is spread over several frames.
    /// </summary>
    void InitUpdate()
    {
        switch (m_initState)
        {
            // Spends one extra frame before map creation starts.
            case InitState.None:
                m_initState = InitState.LogicMap;
                break; 
            case InitState.LogicMap:
                InitMap();
                TransitionManager.Instance.LoadingScreenInstance.UpdateProgress(20, .1f);
                break;
            case InitState.Scenario:
                InitScenario();
                break;
            case InitState.IA:
                TransitionManager.Instance.LoadingScreenInstance.UpdateProgress(50, .1f);
                InitIA();
                break;
            case InitState.LoadingPages:
                if (GUIManager.Instance.m_ambientSound != null)
                    GUIManager.Instance.m_ambientSound.StopMusic(6.0f);

                InitPages();
                break;
            case InitState.WaitLoadingPages:
                if( GUIManager.Instance.ScenePagesLoaded )
                {
                    m_initState = InitState.End;
                }
                break;
            case InitState.End:
                // Unused assets are released before InitEnd builds the remaining ones.
                Resources.UnloadUnusedAssets();

                InitEnd();
                TransitionManager.Instance.LoadingScreenInstance.UpdateProgress(100, 2000.0f);
                break;
            // Runs once: setting m_initialized stops Update from calling InitUpdate again.
            case InitState.Done:
                GameRules.WBProfilerManager.Instance.StartProfiling("InitState Done");
                TransitionManager.Instance.HideLoadingScreen();
                m_initialized = true;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        if (!m_initialized)
        {
            InitUpdate();
        }

        if (m_initialized && !m_cameraController.IsOn2DCamera())
        {
            // Idle animations play only after loading and while the camera is not in its 2D mode.
            m_scenarioManager.PlayRandomUnitIdle();
        }

        // Runs every frame, so thread exceptions surface even while the machine is stuck in
        // Loading.
        UpdatePrintException();

        // Floating text and flag containers are stepped from this manager's Update and LateUpdate,
        // and are skipped when not assigned.
        if (m_floatingText != null)
        {
            m_floatingText.Update();
        }
    }

    void LateUpdate()
    {
        if (m_flagContainer != null)
        {
            m_flagContainer.LateUpdate();
        }
    }


    void UpdatePrintException()
    {
        // Prints the lines WBDebug has collected first, then the exception, and reports it only
        // once.
        if (m_exceptionInThread)
        {
            if (GameRules.WBDebug.LogList.Count > 0)
            {
                foreach (string s in GameRules.WBDebug.LogList)
                {
                    UnityEngine.Debug.Log(s);
                }
            }
            UnityEngine.Debug.LogError("Exception in thread -> " + m_exception.ToString());
            m_exceptionInThread = false;
        }
    }


    void DebugDisplayAllFiles()
    {
        UnityEngine.Debug.Log("*** Application Path Files ***");
        FileManager.Instance.DisplayDirectory(FilePathing.ApplicationDataPath);

        UnityEngine.Debug.Log("*** Application Streaming Assets Files ***");
        FileManager.Instance.DisplayDirectory(FilePathing.ApplicationStreamingAssets);
    }



    /// <summary>
    /// Searches by the "SceneManager" tag on every call; when the tagged object or its component is
    /// missing it logs an error and returns null, so callers such as FXManager and TutorialManager
    /// fail at their next member access.
    /// </summary>
    public static WBGameSceneManager GetSceneManager()
    {
        GameObject go = GameObject.FindGameObjectWithTag("SceneManager");
        if (go != null)
        {
            WBGameSceneManager b = go.GetComponent<WBGameSceneManager>();
            if (b != null)
                return b;
        }

        UnityEngine.Debug.LogError("WBGameSceneManager does not exist in the scene or is not tagged correctly");

        return null;
    }


    public void IntroEnded()
    {
        // One-shot: shows the fog of war, the map limits and all units the first time it is
        // called.
        if (m_introEnded == false)
        {
            m_fogOfWar.renderer.enabled = true;
            if (m_mapLimitBorders != null && m_mapLimitBorders.m_mapLimitRenderer != null)
            {
                m_mapLimitBorders.m_mapLimitRenderer.SetActive(true);
            }

            m_meshBakerManager.ShowAllUnits();

            m_introEnded = true;
        }
    }


    public void EndGame()
    {
        // Fades the ambient music over 0.8 seconds, then unloads hexes and movie clips before
        // their owners are destroyed.
        GUIManager.Instance.m_ambientSound.StopMusic(0.8f);

        m_mapManager.DestroyHexes();

        m_scenarioManager.m_unitManager.UnloadUnitsMovieClip();

        m_boltAnimationManager.UnloadBoltsMovieClip();

        // Destroy all unused objects
        UnityEngine.Object.Destroy(m_scenarioManager.gameObject);
        // Object.Destroy takes effect at the end of the frame, so these objects stay usable until
        // then; only the input manager is checked for null first.
        UnityEngine.Object.Destroy(m_mapManager.gameObject);

        if(m_inputManager != null)
        {
            UnityEngine.Object.Destroy(m_inputManager.gameObject);
        }

        UnityEngine.Object.Destroy(m_actionManager.gameObject);
        UnityEngine.Object.Destroy(m_fogOfWar.gameObject);
        UnityEngine.Object.Destroy(m_supplyZoneBorder.gameObject);
        UnityEngine.Object.Destroy(m_controledZoneBorder.gameObject);
        UnityEngine.Object.Destroy(m_mapLimitBorders.gameObject);
        UnityEngine.Object.Destroy(m_meshBakerManager.gameObject);
        UnityEngine.Object.Destroy(m_debugMenuScript.gameObject);
        UnityEngine.Object.Destroy(m_floatingText.gameObject);
        UnityEngine.Object.Destroy(m_hexagonTextureManager.gameObject);
        UnityEngine.Object.Destroy(m_fxSceneManager.gameObject);
    }


}
