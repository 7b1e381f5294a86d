using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using GameRules;
using GameRules.IA;

/// <summary>
/// The in-game controller. It turns the player's taps on the map and the panels' requests into
/// the actions of the rules (move, attack, bombing, reinforcement, replenishment, rotation) and
/// plays them with their visuals; it plays the AI's impulsions the same way, and it ends the
/// impulsions, the turns and the game. Its states run on GameRules' StateMachine, one state at a
/// time; a new state is entered on the Update after it is asked for. The panels do not call back:
/// the states read the flags the panels set (validated, cancelled, closed).
/// Initialize is called by WBGameSceneManager once the scene is built; nothing runs before.
/// </summary>
public class ActionManager : MonoBehaviour
{
    /// <summary>
    /// States of the controller. The effect managers of the stacks take some of them as their own
    /// state (None, SelectionState, SelectedStateMine and SelectedStateEnemy, MovementState,
    /// RotationState, CombatPreparation, DetectedFlagState).
    /// </summary>
    public enum ActionStates
    {
        None,                                       // Not started, or the scene is being left
        Null,                                       // The player's impulsion, nothing selected
        StartImpulsion,                             // A new impulsion: who plays it
        StartTurn,                                  // The journal of the turn beginning
        BigTutorialState,                           // The big tutorial before the first impulsion
        SelectionState,                             // Passing state: clears the selection, then goes on
        SelectedStateMine,                          // One of the player's stacks is selected
        SelectedStateEnemy,                         // An enemy stack is selected
        DetectedFlagState,                          // Effect state of a stack seen for the first time
        MovementPathDisplay,                        // A path is shown; a second tap on its end moves
        MovementState,                              // A stack moves
        RotationState,                              // Stacks turn after a move
        CombatPreparation,                          // The combat panel is shown
        CombatState,                                // The combat is played
        CombatResultState,                          // The combat result panel is shown
        PursuitState,                               // The pursuit panel is shown
        BombingSelectionState,                      // The player picks the target of a bombing
        Supply,                                     // The supply levels are shown on the map
        Objectives,                                 // The objectives are shown, raised at turn start
        ReplenishmentPreparationState,              // The replenishment panel is shown
        ReinforcementState,                         // The reinforcement panel and zones are shown
        EndImpulsionState,                          // The impulsion ends
        EndGameState,                               // The scenario has ended
        ArtificialIntelligenceAnalyzeTurnState,     // The AI works its impulsion out
        ArtificialIntelligenceStartState,           // The AI starts its next action
        ArtificialIntelligenceMovementState,        // An AI stack moves
        ArtificialIntelligenceAttackState,          // The air strike and ambush of an AI combat
        ArtificialIntelligenceCombatAction,         // The ground fire of an AI combat
        ArtificialIntelligenceMainState,            // The AI is done; the player watches the map
    }

    /// <summary>
    /// How the objectives are shown: Hidden shows nothing, OnlyHexDisplay and Big mark their
    /// hexagons, FullDisplay and OBJECTIVE_UP (at the turn start) add a panel over each one.
    /// </summary>
    public enum ObjectiveDisplayStates
    {
        Hidden,
        OnlyHexDisplay,
        FullDisplay,
        Big,
        OBJECTIVE_UP,
    }

    /// <summary>
    /// Steps of a combat being played.
    /// </summary>
    private enum CombatPhase
    {
        None,
        Air,
        Ambush,
        Ground,
        Retreat,
        Done,
    }

    #region Inspector

    /// <summary>
    /// The selection cursor, with its SelectedUnitCursor; optional.
    /// </summary>
    public GameObject m_selectionCursor = null;

    /// <summary>
    /// Curves of the moves; flat ones are made when none is set.
    /// </summary>
    public MovementHeightAnimationData m_movementHeightAnimationData = null;

    /// <summary>
    /// Flights of the air units, for a ground attack and for a bombing; made when none is set.
    /// </summary>
    public AirUnitSplineParameters m_airUnitSplineParameters = null;
    public AirUnitSplineParameters m_airUnitSplineParametersBombing = null;

    /// <summary>
    /// Panel shown over an objective (an Objectives3DGUI); a plain one is made when none is set.
    /// </summary>
    public GameObject m_objectivePanelPrefab = null;

    /// <summary>
    /// Seconds the impulsion title and flag stay, a stack takes to turn, the retreat flag stays,
    /// and the AI waits between two actions.
    /// </summary>
    public float m_titleBandDuration = 2.0f;
    public float m_rotationDuration = 0.3f;
    public float m_retreatFlagDuration = 1.5f;
    public float m_artificialIntelligenceActionDelay = 0.5f;

    #endregion

    #region State read by the other scripts

    /// <summary>
    /// The combat being played; made before the attack is carried out, computed by the combat
    /// helper and added to m_combatResultList.
    /// </summary>
    public CombatResult m_combatResult = null;

    /// <summary>
    /// The combats of the impulsion, shown again to the player after the AI's impulsion.
    /// </summary>
    public List<CombatResult> m_combatResultList = new List<CombatResult>();

    /// <summary>
    /// The actions the AI chose for its impulsion, in the order they are played.
    /// </summary>
    public List<WBAction> m_artificialIntelligenceActions = null;

    /// <summary>
    /// The hexagon last tapped.
    /// </summary>
    public Hexagon selectedHex = null;

    #endregion

    #region Private members

    private bool m_initialized = false;
    private StateMachine m_stateMachine = null;
    private WBGameSceneManager m_sceneManager = null;

    private bool m_isMapModeEnabled = false;
    private bool m_bombing = false;

    // Selection
    private StackLogic m_selectedStack = null;
    private StackLogic m_targetStack = null;
    private HexagonLogic m_pathTarget = null;
    private List<HexagonLogic> m_displayPath = null;
    private List<HexagonLogic> m_realPath = null;
    private bool m_waitingBolt = false;

    // Hexagons shown on the map, by layer; the textures are worked out from all of them.
    private Dictionary<HexagonLogic, Hexagon.HexagonTexture> m_selectionHexes = new Dictionary<HexagonLogic, Hexagon.HexagonTexture>();
    private Dictionary<HexagonLogic, Hexagon.HexagonTexture> m_pathHexes = new Dictionary<HexagonLogic, Hexagon.HexagonTexture>();
    private Dictionary<HexagonLogic, Hexagon.HexagonTexture> m_supplyHexes = new Dictionary<HexagonLogic, Hexagon.HexagonTexture>();
    private Dictionary<HexagonLogic, Hexagon.HexagonTexture> m_objectiveHexes = new Dictionary<HexagonLogic, Hexagon.HexagonTexture>();
    private Dictionary<HexagonLogic, Hexagon.HexagonTexture> m_reinforcementHexes = new Dictionary<HexagonLogic, Hexagon.HexagonTexture>();
    private Dictionary<Hexagon, Hexagon.HexagonTexture> m_texturedHexagons = new Dictionary<Hexagon, Hexagon.HexagonTexture>();

    // Objectives
    private ObjectiveDisplayStates m_objectiveDisplayState = ObjectiveDisplayStates.Hidden;
    private List<GameObject> m_objectivePanels = new List<GameObject>();

    // Moves
    private StackMovementHelper m_movementHelper = null;
    private Dictionary<UnitStack, MapOrientation> m_rotations = null;
    private float m_rotationEndTime = 0.0f;
    private ActionStates m_stateAfterRotation = ActionStates.Null;

    // Combats
    private CombatPhase m_combatPhase = CombatPhase.None;
    private GroundAttackCombatHelper m_groundAttackCombatHelper = null;
    private AirUnitCombatHelper m_airUnitCombatHelper = null;
    private AmbushCombatHelper m_ambushCombatHelper = null;
    private bool m_combatValidated = false;
    private StackLogic m_combatMainStack = null;
    private List<StackLogic> m_possibleAttackingStacks = new List<StackLogic>();
    private List<AirUnitLogic> m_possibleAirUnits = new List<AirUnitLogic>();
    private StackLogic m_pursuitStack = null;
    private HexagonLogic m_pursuitHexagon = null;
    private List<UnitData> m_pursuitUnits = new List<UnitData>();
    private int m_pursuitOption = 0;
    private float m_retreatFlagHideTime = -1.0f;

    // Turns
    private bool m_introDone = false;
    private bool m_introTransitionStarted = false;
    private bool m_journalDisplayed = false;
    private int m_lastJournalTurn = -1;
    private bool m_resumingSavedImpulsion = false;
    private float m_titleBandHideTime = -1.0f;
    private bool m_passTutorialStarted = false;
    private bool m_leavingScene = false;

    // End of the game
    private bool m_endJournalClosed = false;
    private bool m_experienceDisplayed = false;
    private int m_experienceWon = 0;

    // AI
    private Thread m_artificialIntelligenceThread = null;
    private volatile bool m_artificialIntelligenceDone = false;
    private int m_artificialIntelligenceActionIndex = 0;
    private float m_nextArtificialIntelligenceActionTime = 0.0f;
    private WBAction m_currentArtificialIntelligenceAction = null;

    #endregion

    #region Accessors

    public bool IsMapModeEnabled
    {
        get { return m_isMapModeEnabled; }
        set { m_isMapModeEnabled = value; }
    }

    /// <summary>
    /// The combat being prepared or played is a bombing.
    /// </summary>
    public bool Bombing
    {
        get { return m_bombing; }
    }

    /// <summary>
    /// The AI of the scenario, made by ScenarioManager.InitializeAI; null in multiplayer.
    /// </summary>
    public ArtificialIntelligenceMasterMind MasterMind
    {
        get { return m_sceneManager != null ? m_sceneManager.m_scenarioManager.MasterMind : null; }
    }

    public ObjectiveDisplayStates ObjectiveDisplayState
    {
        get { return m_objectiveDisplayState; }
    }

    public StackLogic SelectedStack
    {
        get { return m_selectedStack; }
    }

    private ScenarioLogic Logic
    {
        get { return m_sceneManager.m_scenarioManager.GetScenarioLogic(); }
    }

    private UnitManager Units
    {
        get { return m_sceneManager.m_scenarioManager.m_unitManager; }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Called by WBGameSceneManager at the end of its init, once the map, the stacks, the camera
    /// and the pages exist. The first state starts on the next Update.
    /// </summary>
    public void Initialize()
    {
        m_sceneManager = WBGameSceneManager.GetSceneManager();

        if (m_selectionCursor != null)
        {
            m_selectionCursor.GetComponent<SelectedUnitCursor>().SetActionManagerRef(this);
        }

        CreateDefaultParameters();

        m_stateMachine = new StateMachine();
        AddState(ActionStates.None, Nothing, Nothing, Nothing);
        AddState(ActionStates.Null, Nothing, UpdateNull, Nothing);
        AddState(ActionStates.StartImpulsion, EnterStartImpulsion, Nothing, Nothing);
        AddState(ActionStates.StartTurn, EnterStartTurn, UpdateStartTurn, Nothing);
        AddState(ActionStates.BigTutorialState, EnterBigTutorial, Nothing, Nothing);
        AddState(ActionStates.SelectionState, EnterSelection, UpdateSelection, Nothing);
        AddState(ActionStates.SelectedStateMine, EnterSelectedStateMine, UpdateSelectedStateMine, Nothing);
        AddState(ActionStates.SelectedStateEnemy, EnterSelectedStateEnemy, UpdateSelectedStateEnemy, Nothing);
        AddState(ActionStates.MovementPathDisplay, EnterMovementPathDisplay, UpdateMovementPathDisplay, ExitMovementPathDisplay);
        AddState(ActionStates.MovementState, EnterMovement, UpdateMovement, Nothing);
        AddState(ActionStates.RotationState, EnterRotation, UpdateRotation, Nothing);
        AddState(ActionStates.CombatPreparation, EnterCombatPreparation, UpdateCombatPreparation, ExitCombatPreparation);
        AddState(ActionStates.CombatState, EnterCombat, UpdateCombat, Nothing);
        AddState(ActionStates.CombatResultState, EnterCombatResult, UpdateCombatResult, Nothing);
        AddState(ActionStates.PursuitState, EnterPursuit, UpdatePursuit, ExitPursuit);
        AddState(ActionStates.BombingSelectionState, EnterBombingSelection, UpdateBombingSelection, ExitBombingSelection);
        AddState(ActionStates.Supply, EnterSupply, Nothing, ExitSupply);
        AddState(ActionStates.Objectives, Nothing, UpdateObjectives, Nothing);
        AddState(ActionStates.ReplenishmentPreparationState, EnterReplenishment, UpdateReplenishment, ExitReplenishment);
        AddState(ActionStates.ReinforcementState, EnterReinforcement, UpdateReinforcement, ExitReinforcement);
        AddState(ActionStates.EndImpulsionState, EnterEndImpulsion, Nothing, Nothing);
        AddState(ActionStates.EndGameState, EnterEndGame, UpdateEndGame, Nothing);
        AddState(ActionStates.ArtificialIntelligenceAnalyzeTurnState, EnterArtificialIntelligenceAnalyzeTurn, UpdateArtificialIntelligenceAnalyzeTurn, Nothing);
        AddState(ActionStates.ArtificialIntelligenceStartState, EnterArtificialIntelligenceStart, UpdateArtificialIntelligenceStart, Nothing);
        AddState(ActionStates.ArtificialIntelligenceMovementState, Nothing, UpdateArtificialIntelligenceMovement, Nothing);
        AddState(ActionStates.ArtificialIntelligenceAttackState, Nothing, UpdateArtificialIntelligenceAttack, Nothing);
        AddState(ActionStates.ArtificialIntelligenceCombatAction, Nothing, UpdateArtificialIntelligenceCombatAction, Nothing);
        AddState(ActionStates.ArtificialIntelligenceMainState, EnterArtificialIntelligenceMain, UpdateArtificialIntelligenceMain, ExitArtificialIntelligenceMain);

        m_combatResultList = new List<CombatResult>();
        m_objectiveDisplayState = ObjectiveDisplayStates.Hidden;

        if (PersistantSceneObjectHandler.Instance.LoadingFromSave && !PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            ResumeSavedImpulsion();
        }

        if (IsBigTutorialToShow())
        {
            m_stateMachine.SetNextPlannedStateFor((int)ActionStates.BigTutorialState, (int)ActionStates.StartImpulsion);
            m_stateMachine.SetState((int)ActionStates.BigTutorialState);
        }
        else
        {
            m_stateMachine.SetState((int)ActionStates.StartImpulsion);
        }

        m_initialized = true;
    }

    /// <summary>
    /// A solo game loaded from a save goes on with the impulsion saved. The rules restored it
    /// (ScenarioLogic.StartSavedImpulsion) with the stacks, the units' movement points and what
    /// they did, but without what a new impulsion works out: the activation points left, which the
    /// save keeps (SaveManager), and the turn-beginning infos the journal shows, which the scenario
    /// data keeps as the turn's first impulsion worked them out. A save that does not keep the
    /// activation points goes on with the full points of the active side.
    /// </summary>
    private void ResumeSavedImpulsion()
    {
        ScenarioLogic logic = Logic;
        int activationPoints = PersistantSceneObjectHandler.Instance.SavedActivationPoints;
        logic.ActivationPoints = activationPoints >= 0 ? activationPoints : logic.GetImpulseTotalActivationPoints();
        logic.LoadTurnBeginningPanelInfos(logic.ScenarioDatas.PlayerFaction);
        m_resumingSavedImpulsion = true;
    }

    private void AddState(ActionStates state, StateMachine.StateFunction onEnter, StateMachine.StateFunction onUpdate, StateMachine.StateFunction onExit)
    {
        m_stateMachine.AddState((int)state, onEnter, onUpdate, onExit);
    }

    private void Nothing()
    {
    }

    /// <summary>
    /// Flat curves for moves and flights when the inspector gives none.
    /// </summary>
    private void CreateDefaultParameters()
    {
        if (m_movementHeightAnimationData == null)
        {
            m_movementHeightAnimationData = gameObject.AddComponent<MovementHeightAnimationData>();
            m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveFlat = FlatCurve(1.0f);
            m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveUp = FlatCurve(1.0f);
            m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveDown = FlatCurve(1.0f);
            m_movementHeightAnimationData.m_unitHeightAnimationCurveFlat = FlatCurve(0.0f);
            m_movementHeightAnimationData.m_unitHeightAnimationCurveUp = FlatCurve(0.0f);
            m_movementHeightAnimationData.m_unitHeightAnimationCurveDown = FlatCurve(0.0f);
        }
        if (m_airUnitSplineParameters == null)
        {
            m_airUnitSplineParameters = CreateDefaultSplineParameters();
        }
        if (m_airUnitSplineParametersBombing == null)
        {
            m_airUnitSplineParametersBombing = CreateDefaultSplineParameters();
        }
    }

    private AirUnitSplineParameters CreateDefaultSplineParameters()
    {
        AirUnitSplineParameters parameters = gameObject.AddComponent<AirUnitSplineParameters>();
        parameters.m_attackOkHeight = FlatCurve(1.0f);
        parameters.m_retreatHeight = FlatCurve(1.0f);
        parameters.m_destroyedHeight = FlatCurve(1.0f);
        parameters.m_attackOkRotation = FlatCurve(0.0f);
        parameters.m_retreatRotation = FlatCurve(0.0f);
        parameters.m_destroyedRotation = FlatCurve(0.0f);
        return parameters;
    }

    private static AnimationCurve FlatCurve(float value)
    {
        return new AnimationCurve(new Keyframe(0.0f, value), new Keyframe(1.0f, value));
    }

    #endregion

    #region Unity

    public void Update()
    {
        if (!m_initialized)
        {
            return;
        }

        UpdateTimers();
        HandlePassRequest();
        m_stateMachine.Update();
    }

    /// <summary>
    /// Hides the impulsion title and flag, and the retreat flag, once their time is over.
    /// </summary>
    private void UpdateTimers()
    {
        if (m_titleBandHideTime >= 0.0f && Time.time >= m_titleBandHideTime)
        {
            m_titleBandHideTime = -1.0f;
            GUIManager.Instance.GetPage<IngameTitleBand>(UniSWFPageId.IngameTitleBand).HideTitleBand();
            m_sceneManager.m_flagContainer.HideFlag();
        }
        if (m_retreatFlagHideTime >= 0.0f && Time.time >= m_retreatFlagHideTime)
        {
            m_retreatFlagHideTime = -1.0f;
            Units.HideFlagRetreat();
        }
    }

    /// <summary>
    /// The pass button asks to end the impulsion through the persistent handler; the request is
    /// taken in the states where the impulsion may end, and waits in the others.
    /// </summary>
    private void HandlePassRequest()
    {
        if (!PersistantSceneObjectHandler.Instance.DebugNextImpulsionClick)
        {
            return;
        }

        ActionStates state = GetCurrentState();
        if (state == ActionStates.Null
            || state == ActionStates.SelectedStateMine
            || state == ActionStates.SelectedStateEnemy
            || state == ActionStates.Supply
            || state == ActionStates.Objectives
            || state == ActionStates.BombingSelectionState
            || state == ActionStates.ArtificialIntelligenceMainState)
        {
            PersistantSceneObjectHandler.Instance.DebugNextImpulsionClick = false;
            m_stateMachine.SetState((int)ActionStates.EndImpulsionState);
        }
    }

    #endregion

    #region Public state changes

    public ActionStates GetCurrentState()
    {
        if (m_stateMachine == null || m_stateMachine.GetState() < 0)
        {
            return ActionStates.None;
        }
        return (ActionStates)m_stateMachine.GetState();
    }

    /// <summary>
    /// Back to the player's impulsion with nothing selected.
    /// </summary>
    public void SetSelectionState()
    {
        SetStateWithIntermediateState(ActionStates.Null);
    }

    /// <summary>
    /// Goes to the state through SelectionState, which clears the selection and the map first.
    /// </summary>
    public void SetStateWithIntermediateState(ActionStates state)
    {
        m_stateMachine.SetStateWithIntermediateState((int)state, (int)ActionStates.SelectionState);
    }

    public void ForceSelectionStateAndDeselectStack()
    {
        DeselectStack();
        SetStateWithIntermediateState(ActionStates.Null);
    }

    /// <summary>
    /// Used by the debug tools after they changed the stacks by hand.
    /// </summary>
    public void DebugResetState()
    {
        DeselectStack();
        SetStateWithIntermediateState(ActionStates.Null);
    }

    public void SetReinforcementState()
    {
        SetStateWithIntermediateState(ActionStates.ReinforcementState);
    }

    public void SetBombingSelectionState()
    {
        SetStateWithIntermediateState(ActionStates.BombingSelectionState);
    }

    /// <summary>
    /// Opens the replenishment of the selected stack; the selection is kept.
    /// </summary>
    public void SetReplenishmentPreparationState()
    {
        if (m_selectedStack != null)
        {
            m_stateMachine.SetState((int)ActionStates.ReplenishmentPreparationState);
        }
    }

    /// <summary>
    /// Shows the supply levels, or hides them when they are shown.
    /// </summary>
    public void SetStateSupply()
    {
        if (GetCurrentState() == ActionStates.Supply)
        {
            SetStateWithIntermediateState(ActionStates.Null);
        }
        else
        {
            SetStateWithIntermediateState(ActionStates.Supply);
        }
    }

    /// <summary>
    /// Shows the objectives as asked. enterObjectivesState goes to the Objectives state (and, at
    /// the turn start, back from the journal to the map); leaveObjectivesState leaves it.
    /// </summary>
    public void SetStateObjectives(ObjectiveDisplayStates objectiveDisplayState, bool enterObjectivesState, bool leaveObjectivesState = false)
    {
        ActionStates state = GetCurrentState();

        if (enterObjectivesState && state == ActionStates.StartTurn)
        {
            FinishStartTurn(objectiveDisplayState);
            return;
        }

        DisplayObjectives(objectiveDisplayState);

        if (enterObjectivesState && IsPlayerImpulsion())
        {
            m_stateMachine.SetState((int)ActionStates.Objectives);
        }
        else if (leaveObjectivesState && state == ActionStates.Objectives)
        {
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    /// <summary>
    /// The objectives button: shown in full, hidden, then on their hexagons only, in turn.
    /// </summary>
    public void ChangeStateObjectives()
    {
        switch (m_objectiveDisplayState)
        {
            case ObjectiveDisplayStates.Hidden:
                DisplayObjectives(ObjectiveDisplayStates.OnlyHexDisplay);
                break;
            case ObjectiveDisplayStates.OnlyHexDisplay:
                DisplayObjectives(ObjectiveDisplayStates.FullDisplay);
                break;
            default:
                DisplayObjectives(ObjectiveDisplayStates.Hidden);
                break;
        }
    }

    /// <summary>
    /// Clears the selection: panels, cursor, stack effect and the hexagons it showed.
    /// </summary>
    public void DeselectStack()
    {
        if (m_selectedStack != null && Units.UnitStacks.ContainsKey(m_selectedStack))
        {
            GetEffectManager(m_selectedStack).SetState(ActionStates.SelectionState);
        }
        m_selectedStack = null;
        m_targetStack = null;

        UnitStackPanel stackPanel = GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel);
        if (stackPanel.Root.visible)
        {
            stackPanel.HideUnitStack();
        }
        UnitDetailsPanel detailsPanel = GUIManager.Instance.GetPage<UnitDetailsPanel>(UniSWFPageId.UnitDetailsPanel);
        if (detailsPanel.Root.visible)
        {
            detailsPanel.HideAnimation();
        }

        if (m_selectionCursor != null && m_selectionCursor.activeSelf)
        {
            m_selectionCursor.GetComponent<SelectedUnitCursor>().StopAnimation();
        }

        m_selectionHexes.Clear();
        m_pathHexes.Clear();
        ApplyHexTextures();
    }

    /// <summary>
    /// Marks the hexagons of the active side's reinforcement zones where the units chosen in the
    /// reinforcement panel can enter.
    /// </summary>
    public void DisplayReinforcementZone()
    {
        ScenarioLogic logic = Logic;
        List<UnitData> selectedUnits = GUIManager.Instance.GetPage<ReinforcementPanel>(UniSWFPageId.ReinforcementPanel).SelectedUnits;
        List<ReinforcementZone> zones = logic.ScenarioDatas.ActiveFaction == ScenarioConstants.Faction.Red ? logic.RedReinforcementZones : logic.BlueReinforcementZones;

        m_reinforcementHexes.Clear();
        if (selectedUnits.Count > 0)
        {
            foreach (ReinforcementZone zone in zones)
            {
                foreach (MapCoordinate coordinate in zone.CoordinatesList.Keys)
                {
                    HexagonLogic hexagon = logic.LogicMap.GetHexagonByGridCoord(coordinate);
                    if (hexagon != null && (hexagon.StackLogic == null || hexagon.StackLogic.CanAddUnits(selectedUnits)))
                    {
                        m_reinforcementHexes[hexagon] = Hexagon.HexagonTexture.MoveTexture;
                    }
                }
            }
        }
        ApplyHexTextures();
    }

    /// <summary>
    /// Brings the map up to date with a new impulsion (new stacks, sight, zone, points) and
    /// raises the active side's flag; the journal calls it once it is shown.
    /// </summary>
    public void StartImpulsionSoloGraphic()
    {
        UnitManager unitManager = Units;
        unitManager.DisplayNewStacks();
        SyncStacksWithLogic();
        unitManager.RefreshVisibilityInformation(true);
        unitManager.RefreshAvailibility();

        m_sceneManager.m_controledZoneBorder.UpdateZoneBorder();
        m_sceneManager.m_fogOfWar.ComputeAllHexagonsVisibility();

        IngameMenuBar menuBar = GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar);
        menuBar.UpdateActivationPointText(true);
        menuBar.UpdateWeather();

        m_sceneManager.m_flagContainer.DisplayFlag(Logic.ScenarioDatas.ActiveFaction);
        m_titleBandHideTime = Time.time + m_titleBandDuration;
    }

    #endregion

    #region Impulsions and turns

    private void EnterStartImpulsion()
    {
        ScenarioLogic logic = Logic;

        m_combatResultList.Clear();
        m_passTutorialStarted = false;
        PersistantSceneObjectHandler.Instance.IaRequestSkip = false;
        PersistantSceneObjectHandler.Instance.DebugNextImpulsionClick = false;

        if (!PersistantSceneObjectHandler.Instance.MultiplayerGame && logic.IsEndGameSolo())
        {
            m_stateMachine.SetState((int)ActionStates.EndGameState);
            return;
        }

        // Units of the modes that replenish by themselves get their points at each impulsion, as
        // the AI's copy of the scenario does; a resumed impulsion had them before it was saved.
        if (!m_resumingSavedImpulsion)
        {
            foreach (ReplenishmentAction replenishment in logic.LaunchAutomaticReplenishment(logic.ScenarioDatas.ActiveFaction))
            {
                if (replenishment.ExecuteAction(logic))
                {
                    m_sceneManager.m_scenarioManager.AddMultiAction(replenishment);
                }
            }
        }
        m_resumingSavedImpulsion = false;

        if (logic.ScenarioDatas.CurrentTurn != m_lastJournalTurn)
        {
            m_stateMachine.SetState((int)ActionStates.StartTurn);
            return;
        }

        StartImpulsionSoloGraphic();
        DisplayImpulsionTitle();
        GoToImpulsionPlay();
    }

    /// <summary>
    /// The AI's impulsion, or the player's.
    /// </summary>
    private void GoToImpulsionPlay()
    {
        if (IsArtificialIntelligenceTurn())
        {
            m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceAnalyzeTurnState);
        }
        else
        {
            GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);
            m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT006");
            if (Logic.GetBombableHexs().Count > 0)
            {
                m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT031");
            }
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    private void DisplayImpulsionTitle()
    {
        ScenarioLogic logic = Logic;
        ScenarioConstants.Faction faction = logic.ScenarioDatas.ActiveFaction;
        float[] color = logic.GetFactionColor(faction);
        string campId = logic.BattleName + (faction == ScenarioConstants.Faction.Blue ? "TRAGEN002" : "TRAGEN003");
        GUIManager.Instance.GetPage<IngameTitleBand>(UniSWFPageId.IngameTitleBand).DisplayCampTitleBand("WB000TRAIGT001", campId, new Color(color[0], color[1], color[2], color[3]));
        m_titleBandHideTime = Time.time + m_titleBandDuration;
    }

    /// <summary>
    /// The first impulsion of a turn opens the journal of the turn beginning; the first one of the
    /// game flies the camera from the intro to the journal before.
    /// </summary>
    private void EnterStartTurn()
    {
        m_journalDisplayed = false;
        m_introTransitionStarted = false;
        if (!m_introDone)
        {
            m_sceneManager.m_cameraController.StartIntroToJournalTransition();
            m_introTransitionStarted = true;
        }
    }

    private void UpdateStartTurn()
    {
        if (m_journalDisplayed)
        {
            return;
        }
        if (m_introTransitionStarted && m_sceneManager.m_cameraController.InterpolationInProgress)
        {
            return;
        }

        m_journalDisplayed = true;
        if (GUIManager.Instance.m_ambientSound != null)
        {
            GUIManager.Instance.m_ambientSound.StartJournalMusic();
        }
        GUIManager.Instance.GetPage<JournalPanel>(UniSWFPageId.JournalPanel).DisplayTurnBeginningPanel();
    }

    /// <summary>
    /// The journal's play button at the turn start: back to the map, then the impulsion.
    /// </summary>
    private void FinishStartTurn(ObjectiveDisplayStates objectiveDisplayState)
    {
        IngameCameraController cameraController = m_sceneManager.m_cameraController;

        GUIManager.Instance.GetPage<JournalPanel>(UniSWFPageId.JournalPanel).HideJournalPanel();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);

        if (!m_introDone)
        {
            cameraController.StartIngameToScenarioTransition();
            m_sceneManager.IntroEnded();
            m_introDone = true;
            // The 2D camera chosen in the player's preferences is taken at the end of the intro.
            if (PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1) != 1)
            {
                cameraController.RequestSwitchOrthoIntro();
            }
        }
        else if (cameraController.IsOn2DCamera())
        {
            cameraController.RequestRestore2DPosition();
            GUIManager.Instance.GetFadePanel().FadeInCompletedEvent += ConfirmRestore2DPosition;
        }
        else
        {
            cameraController.StartJournalToScenarioTransition();
        }

        m_lastJournalTurn = Logic.ScenarioDatas.CurrentTurn;
        DisplayImpulsionTitle();

        if (IsArtificialIntelligenceTurn())
        {
            m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceAnalyzeTurnState);
        }
        else
        {
            DisplayObjectives(objectiveDisplayState);
            m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT006");
            m_stateMachine.SetState((int)ActionStates.Objectives);
        }
    }

    private void ConfirmRestore2DPosition()
    {
        GUIManager.Instance.GetFadePanel().FadeInCompletedEvent -= ConfirmRestore2DPosition;
        m_sceneManager.m_cameraController.ConfirmSwitchOrthoCompleted();
    }

    private bool IsBigTutorialToShow()
    {
        ScenarioLogic logic = Logic;
        string id = logic.ScenarioDatas.ExcelId;
        return logic.ParametersData.GetParameterInt(id + "GEN030", 1) != 0
            && !PersistantSceneObjectHandler.Instance.MultiplayerGame
            && !WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(id + "TUTBIG");
    }

    /// <summary>
    /// The big tutorial panel moves the state machine on to the planned state when it is closed.
    /// </summary>
    private void EnterBigTutorial()
    {
        m_sceneManager.m_tutorialManager.StartBigTutorial(Logic.ScenarioDatas.ExcelId, m_stateMachine);
    }

    private void EnterEndImpulsion()
    {
        ScenarioLogic logic = Logic;

        DeselectStack();
        DisplayObjectives(ObjectiveDisplayStates.Hidden);
        m_supplyHexes.Clear();
        m_reinforcementHexes.Clear();
        ApplyHexTextures();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ResetButtons();
        m_sceneManager.m_tutorialManager.DropAllTutorials();

        if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            // The player's impulsion goes to the server, which plays it again; the game goes on
            // when the opponent has played.
            bool ended = logic.IsEndGameMultiPlayer();
            if (logic.IsPlayerTurn())
            {
                WBPhotonClient.Instance.SendNextTurn(PersistantSceneObjectHandler.Instance.m_gameIdOnServer, m_sceneManager.m_scenarioManager.ActionList, WBProfileManager.Instance.CurrentProfile.Grade, ended);
                m_sceneManager.m_scenarioManager.ClearActionlist();
            }
            if (ended)
            {
                m_stateMachine.SetState((int)ActionStates.EndGameState);
            }
            else
            {
                LeaveScene();
            }
            return;
        }

        logic.EndImpulsion();
        if (logic.IsEndGameSolo())
        {
            m_stateMachine.SetState((int)ActionStates.EndGameState);
            return;
        }
        // The dice of the new impulsion, as a loaded impulsion and the AI's copy of it have them.
        logic.CreateImpulsionRandom();
        logic.StartNewImpulsion();
        m_stateMachine.SetState((int)ActionStates.StartImpulsion);
    }

    /// <summary>
    /// The journal of the scenario end, then the experience won, then back to the portal.
    /// </summary>
    private void EnterEndGame()
    {
        ScenarioLogic logic = Logic;

        DeselectStack();
        m_endJournalClosed = false;
        m_experienceDisplayed = false;
        m_experienceWon = 0;

        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.Invisible);

        ScenarioLogic.EndGameType victoryType = logic.GetVictoryType(false);
        bool won = victoryType == ScenarioLogic.EndGameType.Decisive_victory
            || victoryType == ScenarioLogic.EndGameType.Tactical_victory
            || victoryType == ScenarioLogic.EndGameType.Minor_victory;

        if (!PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            WBProfile profile = WBProfileManager.Instance.CurrentProfile;
            float score = logic.GetPlayerScore();
            string key = logic.ScenarioDatas.ExcelId + ScenarioLogic.GetFactionKey(logic.ScenarioDatas.PlayerFaction);

            // Experience is what the score adds to the best one kept for this scenario and side;
            // a first result counts whole.
            ScenarioVictory best;
            float experience = score;
            if (profile.ScoreList.TryGetValue(key, out best))
            {
                experience = GameHelper.GetXpEarned(best, score);
                experience += GameHelper.GetXpFromVictoryType(victoryType, experience);
            }
            m_experienceWon = (int)Math.Max(experience, 0.0f);

            profile.AddOrUpdateScenarioVictory(new ScenarioVictory(key, (int)score, victoryType));
            WBProfileManager.Instance.SaveCurrentProfile();
        }
        PersistantSceneObjectHandler.Instance.m_won = won;

        if (GUIManager.Instance.m_ambientSound != null)
        {
            GUIManager.Instance.m_ambientSound.StartEndMusic(victoryType);
        }

        JournalPanel journal = GUIManager.Instance.GetPage<JournalPanel>(UniSWFPageId.JournalPanel);
        journal.Closed = false;
        journal.DisplayScenarioEndingPanel();
    }

    private void UpdateEndGame()
    {
        if (m_leavingScene)
        {
            return;
        }

        JournalPanel journal = GUIManager.Instance.GetPage<JournalPanel>(UniSWFPageId.JournalPanel);
        if (!m_endJournalClosed)
        {
            if (journal.Closed)
            {
                m_endJournalClosed = true;
                journal.HideJournalPanel();
                if (m_experienceWon > 0)
                {
                    GUIManager.Instance.GetPage<IngameXPPanel>(UniSWFPageId.IngameXPPanel).DisplayXPPanel(m_experienceWon);
                    m_experienceDisplayed = true;
                }
            }
            return;
        }

        // The experience panel hides itself once its bar is full.
        IngameXPPanel experiencePanel = GUIManager.Instance.GetPage<IngameXPPanel>(UniSWFPageId.IngameXPPanel);
        if (m_experienceDisplayed && (experiencePanel.Root.visible || experiencePanel.AnimationIsRunning))
        {
            return;
        }

        LeaveScene();
    }

    /// <summary>
    /// Back to the portal: the scenario choice after a solo game, the player's games after a
    /// multiplayer one.
    /// </summary>
    private void LeaveScene()
    {
        if (m_leavingScene)
        {
            return;
        }
        m_leavingScene = true;

        ScenarioLogic logic = Logic;
        if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            PersistantSceneObjectHandler.Instance.pageToLoadOnPortal = UniSWFPageId.PortalMulti_MyGamePanel;
        }
        else
        {
            PersistantSceneObjectHandler.Instance.scenarioToHighLight = logic.ScenarioDatas.ExcelId.Substring(5, 3);
            PersistantSceneObjectHandler.Instance.pageToLoadOnPortal = UniSWFPageId.ScenarioChoicePanel;
        }
        PersistantSceneObjectHandler.Instance.Reset();

        LoadingScreen loadingScreen = GUIManager.Instance.GetPage<LoadingScreen>(UniSWFPageId.LoadingScreenPanel);
        loadingScreen.DisplayTransitionScene("Portal", true, logic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);

        m_stateMachine.SetState((int)ActionStates.None);
    }

    #endregion

    #region Selection

    private void EnterSelection()
    {
        DeselectStack();
    }

    /// <summary>
    /// SelectionState only passes: it goes on to the state asked with it.
    /// </summary>
    private void UpdateSelection()
    {
        m_stateMachine.SetState(m_stateMachine.StateAfterIntermediate);
    }

    private void UpdateNull()
    {
        if (!m_passTutorialStarted && Logic.ActivationPoints <= 0)
        {
            m_passTutorialStarted = true;
            m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT030");
        }

        Hexagon hexagon = GetClickedHexagon();
        if (hexagon != null)
        {
            SelectStackOn(hexagon.m_logicHexagon);
        }
    }

    private void UpdateObjectives()
    {
        Hexagon hexagon = GetClickedHexagon();
        if (hexagon != null)
        {
            // A tap on the map lowers the objectives' panels and is then taken as a selection.
            DisplayObjectives(ObjectiveDisplayStates.Big);
            if (!SelectStackOn(hexagon.m_logicHexagon))
            {
                SetStateWithIntermediateState(ActionStates.Null);
            }
        }
    }

    /// <summary>
    /// Selects the stack of the hexagon: one of the player's, or an enemy one in sight. False when
    /// there is none.
    /// </summary>
    private bool SelectStackOn(HexagonLogic hexagon)
    {
        StackLogic stack = hexagon.StackLogic;
        if (stack == null || stack.Units.Count == 0 || !Units.UnitStacks.ContainsKey(stack))
        {
            return false;
        }

        if (IsOwnStack(stack))
        {
            m_selectedStack = stack;
            m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
            return true;
        }
        if (IsStackInSight(stack))
        {
            m_selectedStack = stack;
            m_stateMachine.SetState((int)ActionStates.SelectedStateEnemy, true);
            return true;
        }
        return false;
    }

    private bool IsOwnStack(StackLogic stack)
    {
        return !stack.IsEnemyStack() && IsPlayerImpulsion();
    }

    private bool IsStackInSight(StackLogic stack)
    {
        return stack.Visibility != StackVisibility.Invisible && stack.Visibility != StackVisibility.Invalid;
    }

    /// <summary>
    /// The player plays the active side: always in a solo game without AI for it, only on the
    /// player's own impulsions in multiplayer.
    /// </summary>
    private bool IsPlayerImpulsion()
    {
        if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            return Logic.IsPlayerTurn();
        }
        return !IsArtificialIntelligenceTurn();
    }

    private void EnterSelectedStateMine()
    {
        StackLogic stack = m_selectedStack;
        UnitStack unitStack = Units.UnitStacks[stack].GetComponent<UnitStack>();

        m_targetStack = null;
        m_pathHexes.Clear();

        GetEffectManager(stack).SetState(ActionStates.SelectedStateMine);
        GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel).NewDisplayUnitStack(stack);
        LaunchCursor(unitStack, stack.DisplayUnitAvailable() ? SelectedUnitCursor.SelectedCursorType.player_act : SelectedUnitCursor.SelectedCursorType.player_desact);

        DisplaySelectedStackHexes();

        m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT023");
        if (Logic.GetReplenishmentModeForFaction(stack.GetStackFaction()) == ScenarioConstants.ReplenishmentMode.ManualUnitTypes)
        {
            m_sceneManager.m_tutorialManager.StartTutorial("WB000TUTTUT039");
        }
    }

    private void UpdateSelectedStateMine()
    {
        if (m_selectedStack == null)
        {
            SetStateWithIntermediateState(ActionStates.Null);
            return;
        }

        // The stack panel flags a change of the units chosen; what they can reach is shown anew.
        if (m_selectedStack.selectedUnitsHasChange)
        {
            m_selectedStack.selectedUnitsHasChange = false;
            DisplaySelectedStackHexes();
        }

        Hexagon hexagon = GetClickedHexagon();
        if (hexagon != null)
        {
            HandleSelectedStackClick(hexagon.m_logicHexagon);
        }
    }

    /// <summary>
    /// A tap while one of the player's stacks is selected: on an enemy in reach, the combat; on a
    /// reachable hexagon, the path; on another stack, its selection; elsewhere, nothing selected.
    /// </summary>
    private void HandleSelectedStackClick(HexagonLogic hexagon)
    {
        StackLogic stack = hexagon.StackLogic;

        if (stack == m_selectedStack)
        {
            SetStateWithIntermediateState(ActionStates.Null);
            return;
        }

        if (stack != null && stack.Units.Count > 0 && stack.IsEnemyStack())
        {
            if (m_selectionHexes.ContainsKey(hexagon) && m_selectionHexes[hexagon] == Hexagon.HexagonTexture.AttackTexture)
            {
                m_targetStack = stack;
                m_bombing = false;
                m_stateMachine.SetState((int)ActionStates.CombatPreparation);
                return;
            }
            if (!SelectStackOn(hexagon))
            {
                SetStateWithIntermediateState(ActionStates.Null);
            }
            return;
        }

        if (m_selectionHexes.ContainsKey(hexagon)
            && (m_selectionHexes[hexagon] == Hexagon.HexagonTexture.MoveTexture || m_selectionHexes[hexagon] == Hexagon.HexagonTexture.StrategicMoveTexture || m_selectionHexes[hexagon] == Hexagon.HexagonTexture.ZocTexture))
        {
            m_pathTarget = hexagon;
            m_stateMachine.SetState((int)ActionStates.MovementPathDisplay, true);
            return;
        }

        if (!SelectStackOn(hexagon))
        {
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    private void EnterSelectedStateEnemy()
    {
        StackLogic stack = m_selectedStack;
        UnitStack unitStack = Units.UnitStacks[stack].GetComponent<UnitStack>();

        GetEffectManager(stack).SetState(ActionStates.SelectedStateEnemy);
        GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel).NewDisplayUnitStack(stack);
        LaunchCursor(unitStack, stack.DisplayUnitAvailable() ? SelectedUnitCursor.SelectedCursorType.enemy_act : SelectedUnitCursor.SelectedCursorType.enemy_desact);

        m_selectionHexes.Clear();
        m_pathHexes.Clear();
        m_selectionHexes[stack.CurrentOccupiedHexagon] = Hexagon.HexagonTexture.TargetTexture;
        ApplyHexTextures();
    }

    private void UpdateSelectedStateEnemy()
    {
        Hexagon hexagon = GetClickedHexagon();
        if (hexagon != null)
        {
            if (hexagon.m_logicHexagon.StackLogic == m_selectedStack || !SelectStackOn(hexagon.m_logicHexagon))
            {
                SetStateWithIntermediateState(ActionStates.Null);
            }
        }
    }

    private void LaunchCursor(UnitStack unitStack, SelectedUnitCursor.SelectedCursorType cursorType)
    {
        if (m_selectionCursor == null)
        {
            return;
        }
        m_selectionCursor.transform.position = unitStack.transform.position;
        m_selectionCursor.SetActive(true);
        SelectedUnitCursor cursor = m_selectionCursor.GetComponent<SelectedUnitCursor>();
        cursor.ResetAnimation();
        cursor.LaunchAnimation(cursorType);
    }

    /// <summary>
    /// What the chosen units of the selected stack can do: the hexagons they reach (strategic
    /// moves apart), those of an enemy zone of control they reach (a move ends there), and the
    /// enemies they can attack. Units that
    /// would need more activation points than are left can do nothing.
    /// </summary>
    private void DisplaySelectedStackHexes()
    {
        StackLogic stack = m_selectedStack;
        ScenarioLogic logic = Logic;

        m_selectionHexes.Clear();
        m_pathHexes.Clear();

        bool canAct = stack.SelectedUnits.Count > 0 && stack.GetUnactivatedUnitsCountInSelection() <= logic.ActivationPoints;
        if (canAct)
        {
            stack.ComputeAvailableHexagons();
            stack.ComputeStratAvailableHexagons();

            foreach (HexagonLogic hexagon in stack.VisibleZocHexagons)
            {
                m_selectionHexes[hexagon] = Hexagon.HexagonTexture.ZocTexture;
            }
            foreach (HexagonLogic hexagon in stack.StratAvailablesHexagons)
            {
                if (IsMoveDestination(stack, hexagon))
                {
                    m_selectionHexes[hexagon] = Hexagon.HexagonTexture.StrategicMoveTexture;
                }
            }
            foreach (HexagonLogic hexagon in stack.AvailablesHexagons)
            {
                if (IsMoveDestination(stack, hexagon))
                {
                    m_selectionHexes[hexagon] = Hexagon.HexagonTexture.MoveTexture;
                }
            }

            if (stack.CanStackAttackFromSelected())
            {
                foreach (HexagonLogic hexagon in logic.GetTargetableHexagons(stack))
                {
                    if (hexagon.StackLogic != null && hexagon.StackLogic.Units.Count > 0 && hexagon.StackLogic.IsEnemyStack() && IsStackInSight(hexagon.StackLogic))
                    {
                        m_selectionHexes[hexagon] = Hexagon.HexagonTexture.AttackTexture;
                    }
                }
            }
        }

        ApplyHexTextures();
    }

    /// <summary>
    /// A move may end on an empty hexagon or on a friendly stack, never on the stack's own.
    /// </summary>
    private bool IsMoveDestination(StackLogic stack, HexagonLogic hexagon)
    {
        return hexagon != stack.CurrentOccupiedHexagon && (hexagon.StackLogic == null || !hexagon.StackLogic.IsEnemyStack());
    }

    #endregion

    #region Moves

    private void EnterMovementPathDisplay()
    {
        m_waitingBolt = false;
        m_displayPath = m_selectedStack.ComputeShortestPathList(m_pathTarget, true);
        m_realPath = m_selectedStack.ComputePossiblePath(m_displayPath);

        m_pathHexes.Clear();
        if (m_realPath.Count > 1)
        {
            foreach (HexagonLogic hexagon in m_realPath)
            {
                m_pathHexes[hexagon] = Hexagon.HexagonTexture.HexPathTexture;
            }
        }
        ApplyHexTextures();
    }

    private void UpdateMovementPathDisplay()
    {
        if (m_waitingBolt)
        {
            return;
        }

        Hexagon hexagon = GetClickedHexagon();
        if (hexagon == null)
        {
            return;
        }

        // A second tap on the end of the path moves; the units not yet activated flash first.
        if (hexagon.m_logicHexagon == m_pathTarget && m_realPath.Count > 1)
        {
            UnitStack unitStack = Units.UnitStacks[m_selectedStack].GetComponent<UnitStack>();
            if (m_selectedStack.GetUnactivatedUnitsCountInSelection() > 0)
            {
                m_waitingBolt = true;
                m_sceneManager.m_boltAnimationManager.PlayBoltAnimation(unitStack, OnMoveBoltEnd);
            }
            else
            {
                m_stateMachine.SetState((int)ActionStates.MovementState);
            }
            return;
        }

        m_pathHexes.Clear();
        ApplyHexTextures();
        HandleSelectedStackClick(hexagon.m_logicHexagon);
    }

    private void OnMoveBoltEnd(UnitStack unitStack)
    {
        if (GetCurrentState() == ActionStates.MovementPathDisplay)
        {
            m_stateMachine.SetState((int)ActionStates.MovementState);
        }
    }

    private void ExitMovementPathDisplay()
    {
        m_waitingBolt = false;
        m_pathHexes.Clear();
        ApplyHexTextures();
    }

    private void EnterMovement()
    {
        StackLogic stack = m_selectedStack;
        UnitStack unitStack = Units.UnitStacks[stack].GetComponent<UnitStack>();

        m_selectionHexes.Clear();
        ApplyHexTextures();
        GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel).HideUnitStack();

        int pursuit = GetCurrentPursuitOption();
        m_movementHelper = new StackMovementHelper();
        if (!m_movementHelper.Initialize(unitStack, m_realPath, m_displayPath, stack.GetOrientation(), m_movementHeightAnimationData, false, pursuit, false, null))
        {
            m_movementHelper = null;
            m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
        }
    }

    /// <summary>
    /// The pursuit option of the next move (PursuitType), used once.
    /// </summary>
    private int GetCurrentPursuitOption()
    {
        int option = m_pursuitOption;
        m_pursuitOption = 0;
        return option;
    }

    private void UpdateMovement()
    {
        if (m_movementHelper == null)
        {
            return;
        }

        m_movementHelper.UpdateMovement(true);
        if (!m_movementHelper.HasMovementEnded())
        {
            return;
        }

        EndMove(m_movementHelper);
        UnitStack movedStack = m_movementHelper.m_unitStack;
        m_movementHelper = null;

        m_selectedStack = (movedStack != null && movedStack.LogicStack != null && movedStack.LogicStack.Units.Count > 0) ? movedStack.LogicStack : null;
        GoToRotationThen(m_selectedStack != null ? ActionStates.SelectedStateMine : ActionStates.Null);
    }

    /// <summary>
    /// After a move: the units are no longer moving, the rotations are taken, the map shows the
    /// new sight and zone.
    /// </summary>
    private void EndMove(StackMovementHelper movementHelper)
    {
        if (movementHelper.m_unitStack != null && movementHelper.m_unitStack.LogicStack != null)
        {
            foreach (UnitData unit in movementHelper.m_unitStack.LogicStack.Units)
            {
                Units.MovingUnits.Remove(unit.ExcelId);
            }
        }
        m_rotations = new Dictionary<UnitStack, MapOrientation>(movementHelper.GetUnitToRotate());

        SyncStacksWithLogic();
        m_sceneManager.m_controledZoneBorder.UpdateZoneBorder();
        if (IsPlayerImpulsion())
        {
            m_sceneManager.m_fogOfWar.ComputeAllHexagonsVisibility();
        }
        Units.RefreshVisibilityInformation(true);
        Units.RefreshAvailibility();
    }

    private void GoToRotationThen(ActionStates nextState)
    {
        m_stateAfterRotation = nextState;
        if (m_rotations != null && m_rotations.Count > 0)
        {
            m_stateMachine.SetState((int)ActionStates.RotationState);
        }
        else
        {
            m_stateMachine.SetState((int)nextState, true);
        }
    }

    /// <summary>
    /// Stacks that face a new neighbour turn to it; each turn is a rotation action of the rules,
    /// kept for the multiplayer turn.
    /// </summary>
    private void EnterRotation()
    {
        ApplyRotations();
        m_rotationEndTime = Time.time + m_rotationDuration;
    }

    private void ApplyRotations()
    {
        ScenarioLogic logic = Logic;
        foreach (KeyValuePair<UnitStack, MapOrientation> rotation in m_rotations)
        {
            UnitStack unitStack = rotation.Key;
            if (unitStack == null || unitStack.LogicStack == null || unitStack.LogicStack.Units.Count == 0)
            {
                continue;
            }
            StackLogic stack = unitStack.LogicStack;
            if (!logic.Stacks.Contains(stack))
            {
                continue;
            }
            RotationAction action = new RotationAction(stack.GetCoordinates(), new List<string> { stack.Units[0].ExcelId }, stack.GetOrientation(), rotation.Value);
            if (action.ExecuteAction(logic))
            {
                m_sceneManager.m_scenarioManager.AddMultiAction(action);
            }
            stack.UpdateZoc();
            GetEffectManager(stack).SetState(ActionStates.RotationState);
            unitStack.UpdateGraphicStack(stack);
        }
        m_rotations = null;
    }

    private void UpdateRotation()
    {
        if (Time.time < m_rotationEndTime)
        {
            return;
        }
        m_stateMachine.SetState((int)m_stateAfterRotation, true);
    }

    #endregion

    #region Combats

    /// <summary>
    /// The combat panel, for a ground attack of the selected stack or a bombing of the target.
    /// </summary>
    private void EnterCombatPreparation()
    {
        ScenarioLogic logic = Logic;
        HexagonLogic targetHexagon = m_targetStack.CurrentOccupiedHexagon;

        m_combatValidated = false;
        m_selectionHexes.Clear();
        m_pathHexes.Clear();
        m_selectionHexes[targetHexagon] = Hexagon.HexagonTexture.TargetTexture;
        ApplyHexTextures();

        GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel).HideUnitStack();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.CombatState);
        m_sceneManager.m_cameraController.RestrictCameraCombat(true);

        if (m_bombing)
        {
            m_combatMainStack = null;
            m_possibleAttackingStacks = logic.GetBombingArtilleryStacks(targetHexagon);
            foreach (StackLogic stack in m_possibleAttackingStacks)
            {
                stack.SelectedUnits.Clear();
            }
            m_possibleAirUnits = logic.GetAirUnitsRestricted(logic.GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.Bombing), targetHexagon.m_gridCoordinates);
        }
        else
        {
            m_combatMainStack = m_selectedStack;
            // Finding the other attackers chooses their units in range, the main stack's too;
            // the main stack keeps the units the player chose.
            List<UnitData> mainSelection = new List<UnitData>(m_combatMainStack.SelectedUnits);
            m_possibleAttackingStacks = logic.GetPossibleAttackers(targetHexagon);
            m_possibleAttackingStacks.Remove(m_combatMainStack);
            m_combatMainStack.SelectedUnits.Clear();
            m_combatMainStack.AddSelectedUnits(mainSelection);
            m_possibleAirUnits = logic.GetAirUnitsRestricted(logic.GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.GroundAttack), targetHexagon.m_gridCoordinates);
            logic.ComputeStackLogicCode(m_combatMainStack, m_possibleAttackingStacks, m_targetStack);
        }

        GUIManager.Instance.GetPage<UnitCombatPanel>(UniSWFPageId.UnitCombatPanel).NewDisplayUnitStack(m_combatMainStack, m_targetStack, m_possibleAttackingStacks, m_possibleAirUnits, m_bombing);
    }

    private void UpdateCombatPreparation()
    {
        UnitCombatPanel combatPanel = GUIManager.Instance.GetPage<UnitCombatPanel>(UniSWFPageId.UnitCombatPanel);

        if (combatPanel.AttackValidated)
        {
            m_combatValidated = true;
            combatPanel.ConfirmUnitsActivated();
            m_stateMachine.SetState((int)ActionStates.CombatState);
        }
        else if (combatPanel.CancelRequested)
        {
            if (m_bombing)
            {
                SetStateWithIntermediateState(ActionStates.BombingSelectionState);
            }
            else
            {
                m_selectedStack = m_combatMainStack;
                m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
            }
        }
    }

    /// <summary>
    /// A combat left unvalidated gives back the activation points the panel had taken.
    /// </summary>
    private void ExitCombatPreparation()
    {
        UnitCombatPanel combatPanel = GUIManager.Instance.GetPage<UnitCombatPanel>(UniSWFPageId.UnitCombatPanel);
        if (!m_combatValidated)
        {
            combatPanel.ResetAttackingUnits();
            GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);
            m_sceneManager.m_cameraController.RestrictCameraCombat(false);
        }
        if (!combatPanel.IsHidden())
        {
            combatPanel.HideUnitStack();
        }
        combatPanel.ResetArrowDictionnary();
        m_sceneManager.m_visualCombatObject.HideAllObject(true);
    }

    private void EnterCombat()
    {
        m_selectionHexes.Clear();
        ApplyHexTextures();
        StartCombat(m_combatMainStack, m_targetStack, m_possibleAttackingStacks, m_possibleAirUnits);
    }

    private void UpdateCombat()
    {
        if (!UpdateCombatSequence())
        {
            return;
        }

        EndCombatVisuals();
        m_stateMachine.SetState((int)ActionStates.CombatResultState);
    }

    /// <summary>
    /// Makes the combat result, carries the attack or bombing out through the combat helper and
    /// starts its animations: the air strike, the ambush, then the ground fire.
    /// </summary>
    private void StartCombat(StackLogic mainStack, StackLogic targetStack, List<StackLogic> possibleAttackingStacks, List<AirUnitLogic> airUnits)
    {
        ScenarioLogic logic = Logic;
        UnitManager unitManager = Units;
        HexagonLogic targetHexagon = targetStack.CurrentOccupiedHexagon;
        GameObject mainStackObject = mainStack != null ? unitManager.UnitStacks[mainStack] : null;
        GameObject targetStackObject = unitManager.UnitStacks[targetStack];

        List<string> actors = new List<string>();
        if (mainStack != null)
        {
            foreach (UnitData unit in mainStack.SelectedUnits)
            {
                actors.Add(unit.ExcelId);
            }
        }
        foreach (StackLogic stack in possibleAttackingStacks)
        {
            foreach (UnitData unit in stack.SelectedUnits)
            {
                actors.Add(unit.ExcelId);
            }
        }
        List<AirUnitLogic> selectedAirUnits = new List<AirUnitLogic>();
        foreach (AirUnitLogic airUnit in airUnits)
        {
            if (airUnit.Selected)
            {
                actors.Add(airUnit.AirUnitData.ExcelId);
                selectedAirUnits.Add(airUnit);
            }
        }

        m_combatResult = new CombatResult(logic, actors, targetHexagon.m_gridCoordinates);

        m_groundAttackCombatHelper = new GroundAttackCombatHelper();
        m_groundAttackCombatHelper.Initialize(targetStackObject, mainStackObject, possibleAttackingStacks, airUnits, GetHexagon(targetHexagon));

        // The pursuit is read before the retreats end, which clear it.
        m_pursuitStack = logic.m_pursuitStack;
        m_pursuitHexagon = logic.m_pursuitHex;
        m_pursuitUnits = new List<UnitData>(logic.m_pursuitList);

        m_airUnitCombatHelper = null;
        m_ambushCombatHelper = null;
        if (selectedAirUnits.Count > 0 && logic.AirUnitCombatResult != null && logic.AirUnitCombatResult.Count > 0)
        {
            m_airUnitCombatHelper = new AirUnitCombatHelper();
            m_airUnitCombatHelper.Initialize(mainStackObject, targetStackObject, m_airUnitSplineParameters, m_airUnitSplineParametersBombing);
            m_combatPhase = CombatPhase.Air;
        }
        else
        {
            StartAmbushOrGroundPhase(mainStackObject, targetStackObject);
        }
    }

    private void StartAmbushOrGroundPhase(GameObject mainStackObject, GameObject targetStackObject)
    {
        if (!m_bombing && mainStackObject != null && Logic.m_combatLosses.hasAmbushOccured)
        {
            m_ambushCombatHelper = new AmbushCombatHelper();
            m_ambushCombatHelper.Initialize(targetStackObject, mainStackObject);
            m_ambushCombatHelper.StartCombatAmbushAnimation();
            m_combatPhase = CombatPhase.Ambush;
        }
        else
        {
            m_groundAttackCombatHelper.StartGroundCombatAnimation();
            m_combatPhase = CombatPhase.Ground;
        }
    }

    /// <summary>
    /// Moves the combat on by a frame; true once it is over, retreats ended.
    /// </summary>
    private bool UpdateCombatSequence()
    {
        switch (m_combatPhase)
        {
            case CombatPhase.Air:
                m_airUnitCombatHelper.Update();
                if (m_airUnitCombatHelper.HasMovementEnded())
                {
                    m_airUnitCombatHelper.DestroyGroundFxs();
                    GameObject mainStackObject = m_combatMainStack != null && Units.UnitStacks.ContainsKey(m_combatMainStack) ? Units.UnitStacks[m_combatMainStack] : null;
                    StartAmbushOrGroundPhase(mainStackObject, Units.UnitStacks.ContainsKey(m_targetStack) ? Units.UnitStacks[m_targetStack] : null);
                }
                break;
            case CombatPhase.Ambush:
                m_ambushCombatHelper.Update();
                if (m_ambushCombatHelper.IsAmbushEnded())
                {
                    m_groundAttackCombatHelper.StartGroundCombatAnimation();
                    m_combatPhase = CombatPhase.Ground;
                }
                break;
            case CombatPhase.Ground:
                m_groundAttackCombatHelper.Update();
                if (m_groundAttackCombatHelper.CombatIsFinish())
                {
                    m_groundAttackCombatHelper.StopSoundEffects();
                    m_combatPhase = CombatPhase.Retreat;
                }
                break;
            case CombatPhase.Retreat:
                EndRetreats();
                m_combatPhase = CombatPhase.Done;
                break;
            case CombatPhase.Done:
                return true;
        }
        return false;
    }

    /// <summary>
    /// The retreating stacks are placed on their new hexagons (merged into the stack there if
    /// any) and the retreat flag is raised over the first one.
    /// </summary>
    private void EndRetreats()
    {
        ScenarioLogic logic = Logic;
        bool flagShown = false;
        foreach (KeyValuePair<StackLogic, RetreatResultAnimation> retreat in logic.m_retreatDisplayResult)
        {
            StackLogic stack = retreat.Key;
            if (!flagShown && stack.Units.Count > 0 && stack.CurrentOccupiedHexagon != null)
            {
                Units.DisplayFlagRetreat(m_sceneManager.m_mapManager.GetWorldPositionFromGridCoordinates(stack.CurrentOccupiedHexagon.m_gridCoordinates));
                m_retreatFlagHideTime = Time.time + m_retreatFlagDuration;
                flagShown = true;
            }
        }

        logic.RetreatEndLogic();
        SyncStacksWithLogic();
    }

    /// <summary>
    /// The map after a combat: stacks, zone, sight, points; the panels come back.
    /// </summary>
    private void EndCombatVisuals()
    {
        ScenarioLogic logic = Logic;
        SyncStacksWithLogic();
        logic.ComputeEnemyUnitsVisibility(!IsPlayerImpulsion());
        Units.RefreshVisibilityInformation(true);
        Units.RefreshAvailibility();
        m_sceneManager.m_controledZoneBorder.UpdateZoneBorder();
        m_sceneManager.m_fogOfWar.ComputeAllHexagonsVisibility();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).UpdateActivationPointText(true);

        m_sceneManager.m_cameraController.RestrictCameraCombat(false);
        m_groundAttackCombatHelper = null;
        m_airUnitCombatHelper = null;
        m_ambushCombatHelper = null;
        m_combatPhase = CombatPhase.None;
    }

    private void EnterCombatResult()
    {
        CombatResultPanel resultPanel = GUIManager.Instance.GetPage<CombatResultPanel>(UniSWFPageId.CombatResultPanel);
        resultPanel.Closed = false;
        resultPanel.DisplayCombatResultPanel(m_combatResult);
    }

    private void UpdateCombatResult()
    {
        CombatResultPanel resultPanel = GUIManager.Instance.GetPage<CombatResultPanel>(UniSWFPageId.CombatResultPanel);
        if (!resultPanel.Closed)
        {
            return;
        }
        resultPanel.Closed = false;
        resultPanel.HideCombatResultPanel();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);

        if (m_pursuitStack != null && m_pursuitUnits.Count > 0 && m_pursuitStack.Units.Count > 0 && Units.UnitStacks.ContainsKey(m_pursuitStack) && m_pursuitHexagon != null && m_pursuitHexagon.StackLogic == null)
        {
            m_stateMachine.SetState((int)ActionStates.PursuitState);
        }
        else if (!m_bombing && m_combatMainStack != null && m_combatMainStack.Units.Count > 0 && Units.UnitStacks.ContainsKey(m_combatMainStack))
        {
            m_selectedStack = m_combatMainStack;
            m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
        }
        else
        {
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    private void EnterPursuit()
    {
        GUIManager.Instance.GetPage<UnitPursuitPanel>(UniSWFPageId.UnitPursuitPanel).DisplayPursuitUnitStack(m_pursuitStack, m_pursuitUnits);
    }

    /// <summary>
    /// The units chosen that may pursue move into the hexagon the defence left, without paying
    /// activation.
    /// </summary>
    private void UpdatePursuit()
    {
        UnitPursuitPanel pursuitPanel = GUIManager.Instance.GetPage<UnitPursuitPanel>(UniSWFPageId.UnitPursuitPanel);
        if (pursuitPanel.PursuitValidated)
        {
            List<UnitData> pursuingUnits = m_pursuitStack.SelectedUnits.FindAll(unit => m_pursuitUnits.Contains(unit));
            if (pursuingUnits.Count > 0)
            {
                m_pursuitStack.SelectedUnits.Clear();
                m_pursuitStack.AddSelectedUnits(pursuingUnits);
                m_selectedStack = m_pursuitStack;
                m_displayPath = new List<HexagonLogic> { m_pursuitStack.CurrentOccupiedHexagon, m_pursuitHexagon };
                m_realPath = new List<HexagonLogic>(m_displayPath);
                m_pursuitOption = (int)PursuitType.pursuit;
                m_stateMachine.SetState((int)ActionStates.MovementState);
            }
            else
            {
                SetStateWithIntermediateState(ActionStates.Null);
            }
            m_pursuitStack = null;
        }
        else if (pursuitPanel.CancelRequested)
        {
            m_pursuitStack = null;
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    private void ExitPursuit()
    {
        UnitPursuitPanel pursuitPanel = GUIManager.Instance.GetPage<UnitPursuitPanel>(UniSWFPageId.UnitPursuitPanel);
        if (!pursuitPanel.IsHidden())
        {
            pursuitPanel.HidePursuitUnitStack();
        }
    }

    private void EnterBombingSelection()
    {
        m_selectionHexes.Clear();
        foreach (HexagonLogic hexagon in Logic.GetBombableHexs())
        {
            m_selectionHexes[hexagon] = Hexagon.HexagonTexture.AttackTexture;
        }
        ApplyHexTextures();
    }

    private void UpdateBombingSelection()
    {
        Hexagon hexagon = GetClickedHexagon();
        if (hexagon == null)
        {
            return;
        }

        HexagonLogic hexagonLogic = hexagon.m_logicHexagon;
        if (m_selectionHexes.ContainsKey(hexagonLogic) && hexagonLogic.StackLogic != null && hexagonLogic.StackLogic.Units.Count > 0)
        {
            m_targetStack = hexagonLogic.StackLogic;
            m_bombing = true;
            m_stateMachine.SetState((int)ActionStates.CombatPreparation);
        }
    }

    private void ExitBombingSelection()
    {
        m_selectionHexes.Clear();
        ApplyHexTextures();
    }

    #endregion

    #region Supply, replenishment, reinforcement

    /// <summary>
    /// The active side's supply points and the supply level of each hexagon it reaches.
    /// </summary>
    private void EnterSupply()
    {
        ScenarioLogic logic = Logic;
        ScenarioConstants.Faction faction = logic.ScenarioDatas.ActiveFaction;
        Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> supplyHexes = faction == ScenarioConstants.Faction.Red ? logic.RedSupplyHexes : logic.BlueSupplyHexes;

        m_supplyHexes.Clear();
        if (supplyHexes != null)
        {
            foreach (KeyValuePair<HexagonLogic, ScenarioConstants.SupplyLevel> supply in supplyHexes)
            {
                m_supplyHexes[supply.Key] = GetSupplyTexture(supply.Value);
            }
        }
        foreach (MapCoordinate coordinate in logic.GetSupplyPoints(faction))
        {
            HexagonLogic hexagon = logic.LogicMap.GetHexagonByGridCoord(coordinate);
            if (hexagon != null)
            {
                m_supplyHexes[hexagon] = Hexagon.HexagonTexture.SupplyPointTexture;
            }
        }
        ApplyHexTextures();
    }

    private static Hexagon.HexagonTexture GetSupplyTexture(ScenarioConstants.SupplyLevel level)
    {
        switch (level)
        {
            case ScenarioConstants.SupplyLevel.Ok:
                return Hexagon.HexagonTexture.SupplyOkLevelTexture;
            case ScenarioConstants.SupplyLevel.Medium:
                return Hexagon.HexagonTexture.SupplyMediumLevelTexture;
            case ScenarioConstants.SupplyLevel.Low:
                return Hexagon.HexagonTexture.SupplyLowLevelTexture;
            case ScenarioConstants.SupplyLevel.VeryLow:
                return Hexagon.HexagonTexture.SupplyVeryLowLevelTexture;
            default:
                return Hexagon.HexagonTexture.NoSupplyZoneTexture;
        }
    }

    private void ExitSupply()
    {
        m_supplyHexes.Clear();
        ApplyHexTextures();
    }

    private void EnterReplenishment()
    {
        GUIManager.Instance.GetPage<UnitStackPanel>(UniSWFPageId.UnitStackPanel).HideUnitStack();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.ReplenishmentState);
        GUIManager.Instance.GetPage<ReplenishmentPanel>(UniSWFPageId.ReplenishmentPanel).DisplayReplenishmentStack(m_selectedStack);
    }

    /// <summary>
    /// Each unit given points gets one replenishment action of the rules, kept for the
    /// multiplayer turn.
    /// </summary>
    private void UpdateReplenishment()
    {
        ReplenishmentPanel panel = GUIManager.Instance.GetPage<ReplenishmentPanel>(UniSWFPageId.ReplenishmentPanel);
        if (panel.ValidateRequested)
        {
            ScenarioLogic logic = Logic;
            foreach (KeyValuePair<UnitData, int> replenishment in panel.UnitReplenishmentValues)
            {
                ReplenishmentAction action = new ReplenishmentAction(m_selectedStack.GetCoordinates(), new List<string> { replenishment.Key.ExcelId }, replenishment.Value);
                if (action.ExecuteAction(logic))
                {
                    m_sceneManager.m_scenarioManager.AddMultiAction(action);
                }
            }
            Units.UnitStacks[m_selectedStack].GetComponent<UnitStack>().UpdateUnitStack(true);
            Units.RefreshAvailibility();
            m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
        }
        else if (panel.CancelRequested)
        {
            m_stateMachine.SetState((int)ActionStates.SelectedStateMine, true);
        }
    }

    private void ExitReplenishment()
    {
        GUIManager.Instance.GetPage<ReplenishmentPanel>(UniSWFPageId.ReplenishmentPanel).HideReplenishmentPanel();
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);
    }

    private void EnterReinforcement()
    {
        ScenarioLogic logic = Logic;
        GUIManager.Instance.GetPage<ReinforcementPanel>(UniSWFPageId.ReinforcementPanel).DisplayReinforcementPanel(GetReinforcementUnits(), logic.ScenarioDatas.ActiveFaction);
    }

    /// <summary>
    /// The units of the box that the active side may bring in this turn.
    /// </summary>
    private List<UnitData> GetReinforcementUnits()
    {
        ScenarioLogic logic = Logic;
        return logic.ScenarioDatas.UnitsInReinforcementBox.FindAll(unit => unit.StartingTurn <= logic.ScenarioDatas.CurrentTurn && unit.GetUnitFaction(logic.ParametersData) == logic.ScenarioDatas.ActiveFaction);
    }

    /// <summary>
    /// A tap on a marked hexagon of a reinforcement zone brings the chosen units in there.
    /// </summary>
    private void UpdateReinforcement()
    {
        Hexagon hexagon = GetClickedHexagon();
        if (hexagon == null || !m_reinforcementHexes.ContainsKey(hexagon.m_logicHexagon))
        {
            return;
        }

        ScenarioLogic logic = Logic;
        ReinforcementPanel panel = GUIManager.Instance.GetPage<ReinforcementPanel>(UniSWFPageId.ReinforcementPanel);
        List<string> actors = new List<string>();
        foreach (UnitData unit in panel.SelectedUnits)
        {
            actors.Add(unit.ExcelId);
        }

        Units.PlayerReinforceLogicUnits(hexagon.m_logicHexagon.m_gridCoordinates, actors);
        Units.DisplayNewStacks();
        SyncStacksWithLogic();
        Units.RefreshVisibilityInformation(true);
        Units.RefreshAvailibility();
        m_sceneManager.m_controledZoneBorder.UpdateZoneBorder();
        m_sceneManager.m_fogOfWar.ComputeAllHexagonsVisibility();

        List<UnitData> units = GetReinforcementUnits();
        if (units.Count > 0 && logic.ActivationPoints > 0)
        {
            panel.DisplayReinforcementPanel(units, logic.ScenarioDatas.ActiveFaction);
        }
        else
        {
            SetStateWithIntermediateState(ActionStates.Null);
        }
    }

    private void ExitReinforcement()
    {
        GUIManager.Instance.GetPage<ReinforcementPanel>(UniSWFPageId.ReinforcementPanel).HideReinforcementPanel();
        m_reinforcementHexes.Clear();
        ApplyHexTextures();
    }

    #endregion

    #region Objectives

    private void DisplayObjectives(ObjectiveDisplayStates objectiveDisplayState)
    {
        ScenarioLogic logic = Logic;
        m_objectiveDisplayState = objectiveDisplayState;

        m_objectiveHexes.Clear();
        foreach (GameObject panel in m_objectivePanels)
        {
            Destroy(panel);
        }
        m_objectivePanels.Clear();

        if (objectiveDisplayState != ObjectiveDisplayStates.Hidden)
        {
            foreach (ScenarioLogic.OccupationObjectif objective in logic.OccupationObjectifs)
            {
                HexagonLogic hexagon = logic.LogicMap.GetHexagonByGridCoord(objective.coordinate);
                if (hexagon != null)
                {
                    m_objectiveHexes[hexagon] = objective.type == ScenarioLogic.ObjectifType.Immediate ? Hexagon.HexagonTexture.ImmediateObjectiveTexture : Hexagon.HexagonTexture.NormalObjectiveTexture;
                }
            }
        }

        if (objectiveDisplayState == ObjectiveDisplayStates.FullDisplay || objectiveDisplayState == ObjectiveDisplayStates.OBJECTIVE_UP)
        {
            foreach (ObjectiveDisplay objective in logic.GetObjectivesDisplay3D())
            {
                if (objective.m_objective == null)
                {
                    continue;
                }
                GameObject panel = CreateObjectivePanel();
                panel.GetComponent<Objectives3DGUI>().Initialize(objective, objective.m_objective.type == ScenarioLogic.ObjectifType.Immediate);
                m_objectivePanels.Add(panel);
            }
        }

        ApplyHexTextures();
    }

    private GameObject CreateObjectivePanel()
    {
        GameObject panel;
        if (m_objectivePanelPrefab != null)
        {
            panel = Instantiate(m_objectivePanelPrefab) as GameObject;
        }
        else
        {
            panel = new GameObject("ObjectivePanel");
            Objectives3DGUI objectiveGui = panel.AddComponent<Objectives3DGUI>();
            GameObject clip = new GameObject("ObjectiveClip");
            clip.transform.parent = panel.transform;
            clip.AddComponent<MovieClipBehaviour>();
            objectiveGui.m_objectiveClip = clip;
        }
        GameObject root = m_sceneManager.m_cameraController.m_objectivesDetailRoot;
        if (root != null)
        {
            panel.transform.parent = root.transform;
        }
        return panel;
    }

    #endregion

    #region AI

    private bool IsArtificialIntelligenceTurn()
    {
        return !PersistantSceneObjectHandler.Instance.MultiplayerGame
            && PersistantSceneObjectHandler.Instance.IaActive
            && Logic.ScenarioDatas.ActiveFaction == PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction
            && MasterMind != null;
    }

    /// <summary>
    /// The AI works its impulsion out on a copy of the scenario, on a thread of its own.
    /// </summary>
    private void EnterArtificialIntelligenceAnalyzeTurn()
    {
        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.OpponentTurnState);
        m_sceneManager.m_cameraController.RestrictCameraOpponentTurn(true);

        IngameIaTurnPanel iaPanel = GUIManager.Instance.GetPage<IngameIaTurnPanel>(UniSWFPageId.IngameIaTurnPanel);
        iaPanel.ShowBorderAnimation();
        iaPanel.PlaySpinnerAnimation();

        PersistantSceneObjectHandler.Instance.IaRequestSkip = false;
        m_artificialIntelligenceActions = new List<WBAction>();
        m_artificialIntelligenceActionIndex = 0;
        m_artificialIntelligenceDone = false;

        if (PersistantSceneObjectHandler.Instance.m_currentIaState != IaState.Play)
        {
            m_artificialIntelligenceDone = true;
            return;
        }

        ArtificialIntelligenceMasterMind masterMind = MasterMind;
        m_artificialIntelligenceThread = new Thread(new ThreadStart(() => { OnThreadArtificialIntelligence(masterMind); }));
        m_artificialIntelligenceThread.Start();
    }

    private void OnThreadArtificialIntelligence(ArtificialIntelligenceMasterMind masterMind)
    {
        List<WBAction> actions = new List<WBAction>();
        try
        {
            masterMind.PrepareIAScenarioLogicCopy();
            masterMind.ExecuteRootNode();
            foreach (KeyValuePair<WBAction, float> action in masterMind.ResultActions)
            {
                actions.Add(action.Key);
            }
        }
        catch (Exception exception)
        {
            WBDebug.LogError("ActionManager> The AI could not work its impulsion out: " + exception);
            actions.Clear();
        }
        m_artificialIntelligenceActions = actions;
        m_artificialIntelligenceDone = true;
    }

    private void UpdateArtificialIntelligenceAnalyzeTurn()
    {
        if (!m_artificialIntelligenceDone)
        {
            return;
        }
        m_artificialIntelligenceThread = null;

        GUIManager.Instance.GetPage<IngameIaTurnPanel>(UniSWFPageId.IngameIaTurnPanel).ShowIaPlayingText();
        m_nextArtificialIntelligenceActionTime = Time.time;
        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceStartState);
    }

    private void EnterArtificialIntelligenceStart()
    {
        m_currentArtificialIntelligenceAction = null;
    }

    /// <summary>
    /// Plays the AI's actions on the scenario one by one, each with its visuals; then the player
    /// watches the map.
    /// </summary>
    private void UpdateArtificialIntelligenceStart()
    {
        if (!PersistantSceneObjectHandler.Instance.IaRequestSkip && Time.time < m_nextArtificialIntelligenceActionTime)
        {
            return;
        }

        ScenarioLogic logic = Logic;
        while (m_artificialIntelligenceActionIndex < m_artificialIntelligenceActions.Count)
        {
            WBAction action = m_artificialIntelligenceActions[m_artificialIntelligenceActionIndex];
            m_artificialIntelligenceActionIndex++;
            m_nextArtificialIntelligenceActionTime = Time.time + m_artificialIntelligenceActionDelay;

            // Reinforcements come from the box and air units are no stacks: only the actors of a
            // move must all be stacks on the map.
            if (action == null || (action.ActionType == WBActionType.Move && !action.IsValid(logic)))
            {
                continue;
            }
            if (StartArtificialIntelligenceAction(action))
            {
                return;
            }
        }

        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceMainState);
    }

    /// <summary>
    /// True when the action goes on over the next frames (a move, a combat).
    /// </summary>
    private bool StartArtificialIntelligenceAction(WBAction action)
    {
        ScenarioLogic logic = Logic;
        m_currentArtificialIntelligenceAction = action;

        switch (action.ActionType)
        {
            case WBActionType.Move:
                return StartArtificialIntelligenceMove(new MoveAction(action));
            case WBActionType.Attack:
            case WBActionType.Bombing:
                return StartArtificialIntelligenceCombat(action);
            case WBActionType.Rotation:
                {
                    StackLogic stack = logic.GetStackFromUnitsList(action.ActorsList[0]);
                    action.ExecuteAction(logic);
                    if (stack != null && Units.UnitStacks.ContainsKey(stack))
                    {
                        stack.UpdateZoc();
                        Units.UnitStacks[stack].GetComponent<UnitStack>().UpdateGraphicStack(stack);
                    }
                    return false;
                }
            case WBActionType.Reinforcement:
                Units.ReinforceLogicUnits(new ReinforcementAction(action));
                Units.DisplayNewStacks();
                SyncStacksWithLogic();
                Units.RefreshVisibilityInformation(true);
                return false;
            case WBActionType.Replenishment:
                {
                    WBAction replenishment = WBActionFactory.CreateWBAction(action);
                    if (replenishment.ExecuteAction(logic))
                    {
                        StackLogic stack = logic.GetStackFromUnitsList(action.ActorsList[0]);
                        if (stack != null && Units.UnitStacks.ContainsKey(stack))
                        {
                            Units.UnitStacks[stack].GetComponent<UnitStack>().UpdateUnitStack(true);
                        }
                    }
                    return false;
                }
        }
        return false;
    }

    private bool StartArtificialIntelligenceMove(MoveAction action)
    {
        ScenarioLogic logic = Logic;
        List<StackLogic> stacks = logic.GetStacksWithSelectedUnitsFromActorsList(action.ActorsList);
        HexagonLogic targetHexagon = logic.LogicMap.GetHexagonByGridCoord(action.TargetCoordinates);
        if (stacks.Count == 0 || targetHexagon == null || !Units.UnitStacks.ContainsKey(stacks[0]))
        {
            return false;
        }

        StackLogic stack = stacks[0];
        List<HexagonLogic> displayPath;
        List<HexagonLogic> realPath;
        // The path is the one the move action takes: straight for a pursuit.
        if (action.Option1 == (int)PursuitType.pursuit)
        {
            displayPath = new List<HexagonLogic> { stack.CurrentOccupiedHexagon, targetHexagon };
            realPath = new List<HexagonLogic>(displayPath);
        }
        else
        {
            stack.ComputeAvailableHexagons();
            displayPath = stack.ComputeShortestPathList(targetHexagon, true);
            realPath = stack.ComputePossiblePath(displayPath);
        }

        UnitStack unitStack = Units.UnitStacks[stack].GetComponent<UnitStack>();
        m_movementHelper = new StackMovementHelper();
        if (!m_movementHelper.Initialize(unitStack, realPath, displayPath, stack.GetOrientation(), m_movementHeightAnimationData, PersistantSceneObjectHandler.Instance.IaRequestSkip, action.Option1, true, action))
        {
            m_movementHelper = null;
            return false;
        }

        if (m_movementHelper.m_unitStack != null)
        {
            m_sceneManager.m_cameraController.SetTranslationTargetPosFollow(m_movementHelper.m_unitStack.gameObject);
        }
        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceMovementState);
        return true;
    }

    private void UpdateArtificialIntelligenceMovement()
    {
        if (PersistantSceneObjectHandler.Instance.IaRequestSkip)
        {
            m_movementHelper.SkipAnimation();
        }
        m_movementHelper.UpdateMovement(false);
        if (!m_movementHelper.HasMovementEnded())
        {
            return;
        }

        m_sceneManager.m_cameraController.StopFollow();
        EndMove(m_movementHelper);
        m_movementHelper = null;
        if (m_rotations != null && m_rotations.Count > 0)
        {
            ApplyRotations();
        }
        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceStartState);
    }

    /// <summary>
    /// An AI attack or bombing is played like the player's: the actors are chosen as the action
    /// says and the combat helper carries it out.
    /// </summary>
    private bool StartArtificialIntelligenceCombat(WBAction action)
    {
        ScenarioLogic logic = Logic;
        HexagonLogic targetHexagon = logic.LogicMap.GetHexagonByGridCoord(action.TargetCoordinates);
        if (targetHexagon == null || targetHexagon.StackLogic == null || !Units.UnitStacks.ContainsKey(targetHexagon.StackLogic))
        {
            return false;
        }

        foreach (AirUnitLogic airUnit in logic.AirUnits)
        {
            airUnit.Selected = false;
        }
        List<StackLogic> stacks = logic.GetStacksWithSelectedUnitsFromActorsList(action.ActorsList);
        List<AirUnitLogic> airUnits = logic.GetAndSelectAirUnitsFromActorsList(action.ActorsList);

        m_bombing = action.ActionType == WBActionType.Bombing;
        m_combatMainStack = (!m_bombing && stacks.Count > 0) ? stacks[0] : null;
        List<StackLogic> otherStacks = new List<StackLogic>(stacks);
        if (m_combatMainStack != null)
        {
            otherStacks.Remove(m_combatMainStack);
        }
        else if (!m_bombing)
        {
            return false;
        }
        m_targetStack = targetHexagon.StackLogic;

        GameObject targetObject = Units.UnitStacks[m_targetStack];
        m_sceneManager.m_cameraController.SetTranslationTargetPos(targetObject.transform.position, new Vector2(0.5f, 0.4f));

        StartCombat(m_combatMainStack, m_targetStack, otherStacks, airUnits);
        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceAttackState);
        return true;
    }

    private void UpdateArtificialIntelligenceAttack()
    {
        UpdateCombatSequence();
        if (m_combatPhase != CombatPhase.Air && m_combatPhase != CombatPhase.Ambush)
        {
            m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceCombatAction);
        }
    }

    private void UpdateArtificialIntelligenceCombatAction()
    {
        if (!UpdateCombatSequence())
        {
            return;
        }
        EndCombatVisuals();
        m_stateMachine.SetState((int)ActionStates.ArtificialIntelligenceStartState);
    }

    /// <summary>
    /// The AI is done: the player looks at the map, and at its combats, until the pass button.
    /// </summary>
    private void EnterArtificialIntelligenceMain()
    {
        GUIManager.Instance.GetPage<IngameIaTurnPanel>(UniSWFPageId.IngameIaTurnPanel).DisplayObservationPhase();
        if (m_combatResultList.Count > 0)
        {
            CombatResultChoicePanel choicePanel = GUIManager.Instance.GetPage<CombatResultChoicePanel>(UniSWFPageId.CombatResultChoicePanel);
            choicePanel.Closed = false;
            choicePanel.DisplayCombatResultChoicePanel(m_combatResultList);
        }
    }

    private void UpdateArtificialIntelligenceMain()
    {
        CombatResultChoicePanel choicePanel = GUIManager.Instance.GetPage<CombatResultChoicePanel>(UniSWFPageId.CombatResultChoicePanel);
        if (choicePanel.Closed)
        {
            choicePanel.Closed = false;
            choicePanel.HideCombatResultPanel();
        }

        // A result opened from the list goes back to the list when it is closed.
        CombatResultPanel resultPanel = GUIManager.Instance.GetPage<CombatResultPanel>(UniSWFPageId.CombatResultPanel);
        if (resultPanel.Closed)
        {
            resultPanel.Closed = false;
            resultPanel.HideCombatResultPanel();
            if (resultPanel.ReopenCombatChoicePanel)
            {
                choicePanel.ReDisplayCombatResultChoicePanel();
            }
        }
    }

    private void ExitArtificialIntelligenceMain()
    {
        IngameIaTurnPanel iaPanel = GUIManager.Instance.GetPage<IngameIaTurnPanel>(UniSWFPageId.IngameIaTurnPanel);
        iaPanel.HideObservationPhase();
        iaPanel.HideBorderAnimation();
        iaPanel.HideSkipButton();
        iaPanel.HideText();

        CombatResultChoicePanel choicePanel = GUIManager.Instance.GetPage<CombatResultChoicePanel>(UniSWFPageId.CombatResultChoicePanel);
        if (choicePanel.Root.visible)
        {
            choicePanel.HideCombatResultPanel();
        }
        CombatResultPanel resultPanel = GUIManager.Instance.GetPage<CombatResultPanel>(UniSWFPageId.CombatResultPanel);
        if (resultPanel.Root.visible)
        {
            resultPanel.HideCombatResultPanel();
        }

        GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);
        m_sceneManager.m_cameraController.RestrictCameraOpponentTurn(false);
        PersistantSceneObjectHandler.Instance.IaRequestSkip = false;
    }

    #endregion

    #region Map

    /// <summary>
    /// The hexagon tapped this frame, or null; taps are not taken in the map view, during the
    /// camera's intro moves, or off the map.
    /// </summary>
    private Hexagon GetClickedHexagon()
    {
        InputManager input = InputManagerUnity.Instance.InputManager;
        if (!input.HasClicked || m_isMapModeEnabled)
        {
            return null;
        }
        if (m_sceneManager.m_cameraController.CurrentCameraState != IngameCameraController.IngameCameraState.Ingame)
        {
            return null;
        }

        Hexagon hexagon = PickHexagon(input.LastClickPos);
        if (hexagon != null)
        {
            selectedHex = hexagon;
            GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar).UpdateTerrain(hexagon.m_logicHexagon);
        }
        return hexagon;
    }

    /// <summary>
    /// The hexagon under a screen point: the ray of the camera through the point meets the ground
    /// plane, where the hexagon meshes lie, and the nearest hexagon centre within a hexagon's
    /// width is taken.
    /// </summary>
    private Hexagon PickHexagon(Vector2 screenPosition)
    {
        Camera camera = m_sceneManager.m_cameraController.camera;
        if (camera == null)
        {
            return null;
        }

        Ray ray = camera.ScreenPointToRay(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
        Plane ground = new Plane(Vector3.up, Vector3.zero);
        float distance;
        if (!ground.Raycast(ray, out distance))
        {
            return null;
        }
        Vector3 point = ray.origin + ray.direction * distance;

        Hexagon nearest = null;
        float bestDistance = float.MaxValue;
        foreach (HexagonLogic hexagonLogic in Logic.LogicMap.HexagonList)
        {
            GameObject graphicHexagon = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(hexagonLogic.m_gridCoordinates);
            if (graphicHexagon == null || !graphicHexagon.activeSelf)
            {
                continue;
            }
            float dx = graphicHexagon.transform.position.x - point.x;
            float dz = graphicHexagon.transform.position.z - point.z;
            float squareDistance = dx * dx + dz * dz;
            if (squareDistance < bestDistance)
            {
                bestDistance = squareDistance;
                nearest = graphicHexagon.GetComponent<GraphicHexagon>().m_parentScript;
            }
        }

        if (nearest == null || bestDistance > MapManager.HEXAGON_WIDTH * MapManager.HEXAGON_WIDTH)
        {
            return null;
        }
        return nearest;
    }

    private Hexagon GetHexagon(HexagonLogic hexagonLogic)
    {
        GameObject graphicHexagon = m_sceneManager.m_mapManager.GetGraphicHexagonByCoord(hexagonLogic.m_gridCoordinates);
        return graphicHexagon != null ? graphicHexagon.GetComponent<GraphicHexagon>().m_parentScript : null;
    }

    /// <summary>
    /// Gives each hexagon the texture of its highest layer (path, selection, reinforcement,
    /// supply, objectives) and the others back their standard one.
    /// </summary>
    private void ApplyHexTextures()
    {
        Dictionary<Hexagon, Hexagon.HexagonTexture> textures = new Dictionary<Hexagon, Hexagon.HexagonTexture>();
        AddLayer(textures, m_objectiveHexes);
        AddLayer(textures, m_supplyHexes);
        AddLayer(textures, m_reinforcementHexes);
        AddLayer(textures, m_selectionHexes);
        AddLayer(textures, m_pathHexes);

        foreach (KeyValuePair<Hexagon, Hexagon.HexagonTexture> textured in m_texturedHexagons)
        {
            if (!textures.ContainsKey(textured.Key) && textured.Key != null)
            {
                textured.Key.SetMaterial(Hexagon.HexagonTexture.StandardTexture);
            }
        }
        foreach (KeyValuePair<Hexagon, Hexagon.HexagonTexture> texture in textures)
        {
            Hexagon.HexagonTexture current;
            if (!m_texturedHexagons.TryGetValue(texture.Key, out current) || current != texture.Value)
            {
                texture.Key.SetMaterial(texture.Value);
            }
        }
        m_texturedHexagons = textures;
    }

    private void AddLayer(Dictionary<Hexagon, Hexagon.HexagonTexture> textures, Dictionary<HexagonLogic, Hexagon.HexagonTexture> layer)
    {
        foreach (KeyValuePair<HexagonLogic, Hexagon.HexagonTexture> hexagonTexture in layer)
        {
            Hexagon hexagon = GetHexagon(hexagonTexture.Key);
            if (hexagon != null)
            {
                textures[hexagon] = hexagonTexture.Value;
            }
        }
    }

    /// <summary>
    /// Brings the stacks' objects in line with the rules after a change: the stacks gone are
    /// destroyed (unless they still play their death), the others placed on their hexagon.
    /// </summary>
    private void SyncStacksWithLogic()
    {
        ScenarioLogic logic = Logic;
        UnitManager unitManager = Units;
        List<StackLogic> gone = new List<StackLogic>();
        foreach (KeyValuePair<StackLogic, GameObject> pair in unitManager.UnitStacks)
        {
            StackLogic stack = pair.Key;
            if (stack.Units.Count == 0 || !logic.Stacks.Contains(stack))
            {
                gone.Add(stack);
                continue;
            }

            Vector3 position = m_sceneManager.m_mapManager.GetWorldPositionFromGridCoordinates(stack.GetCoordinates());
            if (pair.Value.transform.position != position)
            {
                UnitStack unitStack = pair.Value.GetComponent<UnitStack>();
                pair.Value.transform.position = position;
                unitStack.EndStackPieceMovement();
                unitStack.UpdateUnitStack(true);
            }
        }
        foreach (StackLogic stack in gone)
        {
            GameObject stackObject = unitManager.UnitStacks[stack];
            UnitStack unitStack = stackObject.GetComponent<UnitStack>();
            unitManager.UnitStacks.Remove(stack);
            unitStack.Destroy();
            Destroy(stackObject);
        }
    }

    private EffectManager GetEffectManager(StackLogic stack)
    {
        return Units.UnitStacks[stack].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
    }

    #endregion
}
