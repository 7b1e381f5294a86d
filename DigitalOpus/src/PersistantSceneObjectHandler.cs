using System.Collections.Generic;
using UnityEngine;
using GameRules;

/// <summary>
/// The state handed from one scene to the next: the game to start or resume (scenario data or
/// battle and scenario ids), the sides of the player and of the AI, the multiplayer game on the
/// server, and the portal page to show when coming back from a game. One object, kept across scene
/// loads; Instance finds it in the scene or makes it.
/// </summary>
public class PersistantSceneObjectHandler : MonoBehaviour
{
    #region Public Attributes

    /// <summary>
    /// A game to resume (a save or a multiplayer game); null starts a new game of ScenarioId in
    /// Battle.Current.
    /// </summary>
    public ScenarioData m_scenarioData = null;

    /// <summary>
    /// Only read when the AI is on: it plays this side, the player the other.
    /// </summary>
    public IaState m_currentIaState = IaState.Disabled;

    public bool m_fromSplashScreen = false;

    /// <summary>
    /// Set after a scenario was won, read by the scenario choice on the way back to the portal.
    /// </summary>
    public bool m_won = false;

    public bool m_writeReviewScenarioCondition = false;

    public int m_gameIdOnServer = -1;

    /// <summary>
    /// Battle and scenario (two digits) the debug menu launches.
    /// </summary>
    public string m_debugBattleId = "WB001";
    public string m_debugScenarioId = "01";

    public UniSWFPageId pageToLoadOnPortal;
    public ScenarioConstants.BattleModes battleMode = ScenarioConstants.BattleModes.Training;
    public string scenarioToHighLight = string.Empty;
    public string lastScenarioLaunched = string.Empty;

    /// <summary>
    /// The actions of the opponent's last turn, played again when a multiplayer game is opened.
    /// </summary>
    public List<WBAction> previousActionList = null;

    #endregion

    #region Private Attributes

    private static PersistantSceneObjectHandler m_instance = null;

    /// <summary>
    /// Impulsion state of each unit of a loaded save, keyed by the unit's ExcelId.
    /// </summary>
    private Dictionary<string, UnitImpulsionData> m_impulsionData = new Dictionary<string, UnitImpulsionData>();

    #endregion

    #region Accessors

    public static PersistantSceneObjectHandler Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(PersistantSceneObjectHandler)) as PersistantSceneObjectHandler;
                if (m_instance == null)
                {
                    GameObject go = new GameObject("PersistantSceneObjectHandler");
                    m_instance = go.AddComponent<PersistantSceneObjectHandler>();
                }
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Two digits or "S" and two digits, as the scenario sheet ("S01").
    /// </summary>
    public string ScenarioId { get; set; }

    public ScenarioConstants.Faction PlayerFaction { get; set; }

    /// <summary>
    /// The side the AI plays; Invalid when no AI plays (multiplayer).
    /// </summary>
    public ScenarioConstants.Faction DebugArtificialIntelligenceFaction { get; set; } = ScenarioConstants.Faction.Invalid;

    /// <summary>
    /// An AI plays one of the sides unless it is disabled.
    /// </summary>
    public bool IaActive
    {
        get { return m_currentIaState != IaState.Disabled; }
    }

    public bool MultiplayerGame { get; set; }
    public int MultiCurrentTurn { get; set; }
    public int MultiCurrentImpulsion { get; set; }
    public int MultiOpponentGrade { get; set; }

    public bool LoadingFromSave { get; set; }

    /// <summary>
    /// The activation points left to the impulsion of the save being loaded (SaveManager), which
    /// the game scene gives back to the rules; -1 when the save does not keep them.
    /// </summary>
    public int SavedActivationPoints { get; set; } = -1;

    public Dictionary<string, UnitImpulsionData> ImpulsionData
    {
        get { return m_impulsionData; }
    }

    /// <summary>
    /// The player asked to skip the AI's animations for the rest of its turn.
    /// </summary>
    public bool IaRequestSkip { get; set; }

    public bool DebugNextImpulsionClick { get; set; }
    public bool DebugStartOn3D { get; set; }

    #endregion

    #region Unity Functions

    public void Awake()
    {
        // An object placed in a scene serves as the instance when none exists yet.
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    #endregion

    #region Public Functions

    /// <summary>
    /// Loads a scene through the transition (loading) screen.
    /// </summary>
    public void LoadLevel(string level, TransitionManager.TransitionType transitionType, bool tips)
    {
        TransitionManager.Instance.LoadScene(level, transitionType, tips);
    }

    /// <summary>
    /// Forgets the game that ended. What the portal shows next (page, battle, mode, side,
    /// scenario to highlight, won) is kept for it.
    /// </summary>
    public void Reset()
    {
        m_scenarioData = null;
        ScenarioId = null;
        LoadingFromSave = false;
        SavedActivationPoints = -1;
        m_impulsionData.Clear();
        previousActionList = null;
        m_gameIdOnServer = -1;
        MultiCurrentTurn = 0;
        MultiCurrentImpulsion = 0;
        MultiOpponentGrade = 0;
        IaRequestSkip = false;
        DebugNextImpulsionClick = false;
    }

    #endregion
}
