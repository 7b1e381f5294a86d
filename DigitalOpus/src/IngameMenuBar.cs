/*
 * Drives the in-game HUD: a centre bar, a left menu bar and a right bar holding the pass button
 * and the activation-point counter, each a separate display object at its own GUI depth. CreateUI
 * builds them once and wires every button to a click handler. The handlers mostly turn clicks into
 * ActionManager state changes, tutorial validations and camera or map-view switches on the shared
 * scene manager. Update runs every frame after loading and keeps the replenishment, reinforcement
 * and in/out buttons in sync with scenario data. ChangeIngameMenuBarState pairs each hide
 * transition with a restore transition, using m_currentState to know which one to undo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.globalization;
using pumpkin.text;
using UnityEngine;
using System.Collections;

public class IngameMenuBar : GuiUniSWF
{
    /// <summary>
    /// Byte-backed so it can be cast straight from the profile's Grid value; the numeric values are
    /// the keys GetFrameFromGridState maps to button frames.
    /// </summary>
    public enum GridState : byte
    {
        Transparent = 0,
        Shown = 1,
        Invisible = 2
    }

    /// <summary>
    /// Kept in m_currentState; ChangeIngameMenuBarState reads the previous value to choose which
    /// restore routine to run on a return to DefaultState.
    /// </summary>
    public enum IngameMenuBarState
    {
        DefaultState, CombatState, ReplenishmentState, OpponentTurnState, Invisible
    }

    #region membervars

    /// <summary>
    /// Vertical shift, in stage units, that UpdateTerrain applies to the terrain text when it moves
    /// between the one-line and two-line layouts.
    /// </summary>
    private const int OFF_SET = 10;
    private const float m_offset = 40.0f;
    /// <summary>
    /// Asset symbol for the left bar; CreateUI loads the centre bar from m_centerBtn and the right
    /// bar from m_passBtn.
    /// </summary>
    private const string m_btnMenu = "Swf/Ingame/IngameMenuBar.swf:BtnMenu";
    private const string m_centerBtn = "Swf/Ingame/IngameMenuBar.swf:CenterBtn";
    private const string m_passBtn = "Swf/Ingame/IngameMenuBar.swf:PassBtn";
    /// <summary>
    /// Same object as m_root once CreateUI has run, cast to its concrete type so child clips can be
    /// looked up by name.
    /// </summary>
    private WBMovieClipOptimized m_centerMenuBar;
    private WBMovieClipOptimized m_leftMenuBar;
    private WBMovieClipOptimized m_rightMenuBar;
    /// <summary>
    /// Placeholder clips shown in place of the matching buttons when that action is unavailable;
    /// Update switches each one against its button, and clicks on them show an explanatory message.
    /// </summary>
    private MovieClip m_replenishmentDisabled;
    private MovieClip m_reinforcementDisabled;
    private MovieClip m_inoutDisabled;
    private MultipleStateButton m_objectivesButton;
    private MultipleStateButton m_supplyButton;
    private TwoStateButton m_toggleMapButton;
    private TwoStateButton m_replenishmentButton;
    private TwoStateButton m_reinforcementButton;
    private TwoStateButton m_inoutButton;
    private TwoStateButton m_passButton;
    private TwoStateButton m_bombingButton;
    private TwoStateButton m_menuButton;
    private TwoStateButton m_layerButton;
    private TwoStateButton m_nextStackButton;
    /// <summary>
    /// Cursor into the player's available-stack list used by OnNextStack; reset to 0 whenever it
    /// runs past the end of the list.
    /// </summary>
    private int m_currentStackIndex;
    /// <summary>
    /// Stack the camera last jumped to, so OnNextStack can move on rather than return to the same
    /// stack.
    /// </summary>
    private StackLogic m_lastNextStack;
    private TextField m_activationPointsText;
    private TextField m_terrainTxt;
    private TextField m_terrainTypeTxt;
    private TextField m_nextTurnTxt;
    /// <summary>
    /// True while the map view is active; OnMapToggle flips it, and OnLayerBtn clears it when
    /// closing the layer bar.
    /// </summary>
    private bool m_showMap;
    /// <summary>
    /// Tracks whether the terrain text has been shifted down by OFF_SET; UpdateTerrain reads it so
    /// the shift is applied or undone only once.
    /// </summary>
    private bool groundIsMiddle;
    private bool isCity;
    /// <summary>
    /// Starts at -1 so the first UpdateActivationPointText call sees a difference and writes the
    /// text, unless the scenario reports exactly -1 points.
    /// </summary>
    private int m_lastActivationPointsDisplayed = -1;
    /// <summary>
    /// States in which most buttons are blocked; passed to buttons in CreateUI, and Update also
    /// closes the layer sub-bar while the action manager is in any of them.
    /// </summary>
    private List<ActionManager.ActionStates> unAuthorizedStates = new List<ActionManager.ActionStates>();
    /// <summary>
    /// States passed to buttons as forbidden; filled in CreateUI before any button receives the
    /// list.
    /// </summary>
    private List<ActionManager.ActionStates> forbiddenStates = new List<ActionManager.ActionStates>();
    /// <summary>
    /// Replaced in CreateUI by the profile's stored value; OnToggleGridBtn cycles it.
    /// </summary>
    private GridState m_gridState = GridState.Shown;
    /// <summary>
    /// Defaults to DefaultState, so a first call with DefaultState runs no restore routine.
    /// </summary>
    private IngameMenuBarState m_currentState;

    #endregion

    #region properties

    public WBMovieClipOptimized RightMenuBar
    {
        get
        {
            return m_rightMenuBar;
        }
    }

    public TextField ActivationPointsText
    {
        get
        {
            return m_activationPointsText;
        }
    }

    #endregion

    #region publicmethods

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.IngameMenuBar;
    }

    public bool IsMapDisplayed()
    {
        return m_showMap;
    }

    /// <summary>
    /// Builds the UI before base.Load so the base class works on an existing m_root, then forces
    /// the root visible.
    /// </summary>
    public override void Load()
    {
        CreateUI();
        base.Load();

        m_root.visible = true;
    }

    /// <summary>
    /// Removes the stage mouse-down listener added at the end of CreateUI, then releases the left
    /// and right bars through the GUI manager.
    /// </summary>
    public override void Unload()
    {
        //--------Ingame menu bar------//
        GetStage().removeEventListener(MouseEvent.MOUSE_DOWN, downEventHandler);
        GUIManager.Instance.UnloadDisplayObject(m_leftMenuBar);
        GUIManager.Instance.UnloadDisplayObject(m_rightMenuBar);
    }

    /// <summary>
    /// Builds all three bars and every button in one pass; the state lists are filled before the
    /// first button receives them.
    /// </summary>
    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_centerBtn);
        m_centerMenuBar = (WBMovieClipOptimized)m_root;
        m_leftMenuBar = new WBMovieClipOptimized(m_btnMenu);
        m_rightMenuBar = new WBMovieClipOptimized(m_passBtn);

        // Each bar gets its own depth constant so their draw order is fixed regardless of creation
        // order.
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.IngameMenuBar1);
        GUIManager.Instance.AddDisplayObject(m_leftMenuBar, (int)UniSWFDepth.IngameMenuBar2);
        GUIManager.Instance.AddDisplayObject(m_rightMenuBar, (int)UniSWFDepth.IngameMenuBar3);

        // The centre bar sits just right of the left bar, one screen offset either side; the y
        // value parks it above the top edge until ShowAnimation slides it in.
        m_centerMenuBar.x = m_leftMenuBar.width + 2.0f * m_ingameScreenOffset;
        m_centerMenuBar.y = 0.0f - m_centerMenuBar.height - 20.0f;

        // Starts the left bar fully off the left edge, 20 units past its width, ready for the
        // ShowAnimation tween.
        m_leftMenuBar.x = 0.0f - m_leftMenuBar.width - 20.0f;
        m_leftMenuBar.y = 0.0f + m_ingameScreenOffset;

        forbiddenStates.Add(ActionManager.ActionStates.MovementState);
        forbiddenStates.Add(ActionManager.ActionStates.StartImpulsion);
        forbiddenStates.Add(ActionManager.ActionStates.StartTurn);

        unAuthorizedStates.Add(ActionManager.ActionStates.CombatPreparation);
        unAuthorizedStates.Add(ActionManager.ActionStates.SelectedStateMine);
        unAuthorizedStates.Add(ActionManager.ActionStates.SelectedStateEnemy);
        unAuthorizedStates.Add(ActionManager.ActionStates.MovementPathDisplay);
        unAuthorizedStates.Add(ActionManager.ActionStates.BombingSelectionState);

        m_menuButton = new TwoStateButton((MovieClip)((MovieClip)m_leftMenuBar).getChildByName("btnMenu"), null, null, OnDebugMenuBtn);
        m_bombingButton = new TwoStateButton((MovieClip)((MovieClip)m_centerMenuBar).getChildByName("supportBtn"), null, null, OnBombing);
        // The bombing button gets a copy of the unauthorized list without BombingSelectionState,
        // so it stays clickable during bombing selection and OnBombing can use it to leave that
        // state.
        List<ActionManager.ActionStates> tempList = new List<ActionManager.ActionStates>(unAuthorizedStates);
        tempList.Remove(ActionManager.ActionStates.BombingSelectionState);
        m_bombingButton.AddMultipleForbiddenStates(forbiddenStates);
        m_bombingButton.AddMultipleUnAuthorizedStates(tempList);

        m_inoutButton = new TwoStateButton((MovieClip)((MovieClip)m_centerMenuBar).getChildByName("inoutBtn"), null, null, OnInOut);
        m_inoutDisabled = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("inoutDisabled");
        m_inoutDisabled.addEventListener(MouseEvent.CLICK, OnInOutDisabled);

        m_layerButton = new TwoStateButton((MovieClip)((MovieClip)m_centerMenuBar).getChildByName("layerBtn"), null, null, OnLayerBtn);
        m_layerButton.AddMultipleForbiddenStates(forbiddenStates);
        m_layerButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);

        m_nextStackButton = new TwoStateButton((MovieClip)((MovieClip)m_centerMenuBar).getChildByName("nextStackBtn"), null, null, OnNextStack);
        // The next-stack button gets only the forbidden list, so it remains usable in the
        // unauthorized states where other buttons are blocked.
        m_nextStackButton.AddMultipleForbiddenStates(forbiddenStates);

        // The pass button's label is a localised string, upper-cased before it is given to the
        // button.
        m_passButton = new TwoStateButton((MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass"), null, null,
            OnNextImpulsionBtn, LocalstringManager.Instance.GetLocalstring("WB000TRAGEN017").ToUpper());
        // The activation-point text is nested two levels down: right bar, then its actionPoints
        // clip, then the text field.
        m_activationPointsText = (TextField)((MovieClip)((MovieClip)m_rightMenuBar).getChildByName("actionPoints")).getChildByName("activationPointsText");

        //Bar 4
        MovieClip tempBar4 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("ground");
        // The terrain widget starts hidden; its stored profile visibility is applied further down
        // once its toggle exists.
        tempBar4.visible = false;
        m_terrainTxt = (TextField)((MovieClip)tempBar4).getChildByName("terrainTxt");
        m_terrainTypeTxt = (TextField)((MovieClip)tempBar4).getChildByName("terrainTypeTxt");
        //Bar 2
        MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
        // The layer sub-bar starts closed; OnLayerBtn opens and closes it.
        tempBar2.visible = false;
        MovieClip toggle1 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleCameraView");
        // Maps the stored camera preference to a toggle frame: a stored 1 (also the default when
        // unset) gives frame 1, any other value gives frame 3.
        int toggle1LocFrame = (PlayerPrefs.GetInt("com.warsandbattles.Camera3D", 1) == 1) ? 1 : 3;
        MultipleStateButton tempMultStateButton = new MultipleStateButton(toggle1, null, null, 4, OnToggleCameraView);
        tempMultStateButton.AddMultipleForbiddenStates(forbiddenStates);
        tempMultStateButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);
        tempMultStateButton.SetState(toggle1LocFrame);
        MovieClip toggle8 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleGrid");
        tempMultStateButton = new MultipleStateButton(toggle8, null, null, 6, OnToggleGridBtn);
        tempMultStateButton.AddMultipleForbiddenStates(forbiddenStates);
        tempMultStateButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);
        // Restores the saved grid mode, shows the matching toggle frame and applies the hex tint,
        // so the grid looks as it did when the profile was saved.
        m_gridState = (GridState)WBProfileManager.Instance.CurrentProfile.Grid;
        tempMultStateButton.SetState(GetFrameFromGridState((byte)m_gridState));
        Debug.Log("Grid " + m_gridState);
        SetGridState(m_gridState);
        MovieClip toggle7 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleGround");
        tempMultStateButton = new MultipleStateButton(toggle7, null, null, 4, OnGroundClick);
        MovieClip bar4 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("ground");
        Debug.Log("WidgetTerrain " + WBProfileManager.Instance.CurrentProfile.WidgetTerrain);
        // Applies the saved terrain-widget visibility to the same ground clip hidden above, then
        // centres it on the stage.
        bar4.visible = WBProfileManager.Instance.CurrentProfile.WidgetTerrain;
        // The clip's x is relative to the centre bar, so the root's x is subtracted; for example a
        // 1000-wide stage, a 200-wide widget and a root at x 150 give 500 - 100 - 150 = 250.
        bar4.x = GetStage().stageWidth / 2 - bar4.width / 2 - m_root.x;
        // Frame 3 marks the toggle as on and frame 1 as off, matching the widget's visibility just
        // set.
        tempMultStateButton.SetState(bar4.visible ? 3 : 1);
        tempMultStateButton.AddMultipleForbiddenStates(forbiddenStates);
        tempMultStateButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);

        MovieClip toggle3 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleObjectives");
        m_objectivesButton = new MultipleStateButton(toggle3, null, null, 6, OnObjectives);
        m_objectivesButton.AddMultipleForbiddenStates(forbiddenStates);
        m_objectivesButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);

        MovieClip toggle4 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleSupply");
        m_supplyButton = new MultipleStateButton(toggle4, null, null, 4, OnSupply);
        m_supplyButton.AddMultipleForbiddenStates(forbiddenStates);
        m_supplyButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);

        MovieClip toggle5 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleMap");
        m_toggleMapButton = new TwoStateButton(toggle5, null, null, OnMapToggle);
        m_toggleMapButton.AddMultipleForbiddenStates(forbiddenStates);
        m_toggleMapButton.AddMultipleUnAuthorizedStates(unAuthorizedStates);

        // Bar 3
        MovieClip tempBar3 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar2");
        // The in/out sub-bar starts closed; OnInOut toggles it.
        tempBar3.visible = false;

        m_reinforcementButton = new TwoStateButton((MovieClip)((MovieClip)tempBar3).getChildByName("reinforcementButton"), null, null, OnReinforcementBtn);
        m_reinforcementDisabled = (MovieClip)((MovieClip)tempBar3).getChildByName("reinforcementDisabled");
        m_reinforcementDisabled.addEventListener(MouseEvent.CLICK, OnReinforcementDisabled);

        m_replenishmentButton = new TwoStateButton((MovieClip)((MovieClip)tempBar3).getChildByName("replenishmentButton"), null, null, OnReplenishment);
        m_replenishmentDisabled = (MovieClip)((MovieClip)tempBar3).getChildByName("replenishmentDisabled");
        m_replenishmentDisabled.addEventListener(MouseEvent.CLICK, OnReplenishmentDisabled);

        // Initial text fill happens here so the counter and weather icon are correct before the
        // first Update runs.
        m_currentStackIndex = 0;
        UpdateActivationPointText();
        UpdateWeather();

        m_terrainTxt.text = String.Empty;
        m_terrainTypeTxt.text = String.Empty;

        // Any mouse-down anywhere on the stage validates two tutorial steps through
        // downEventHandler.
        GetStage().addEventListener(MouseEvent.MOUSE_DOWN, downEventHandler);
    }

    /// <summary>
    /// Converts a grid state value into the toggle frame that shows it: 0 (Transparent) to 3, 1
    /// (Shown) to 1, 2 (Invisible) to 5; any other value yields 0.
    /// </summary>
    public int GetFrameFromGridState(int state)
    {
        int frame = 0;
        switch (state)
        {
            case 0:
                frame = 3;
                break;
            case 1:
                frame = 1;
                break;
            case 2:
                frame = 5;
                break;
        }
        return frame;
    }

    /// <summary>
    /// Sets the objectives toggle frame directly; the overload below converts a display state
    /// instead.
    /// </summary>
    public void SetFrameObjective(int frame)
    {
        m_objectivesButton.SetState(frame);
    }

    /// <summary>
    /// Maps FullDisplay to frame 1, Hidden to 3 and OnlyHexDisplay to 5; any other state leaves the
    /// toggle unchanged.
    /// </summary>
    public void SetFrameObjective(ActionManager.ObjectiveDisplayStates state)
    {
        switch (state)
        {
            case ActionManager.ObjectiveDisplayStates.FullDisplay:
                m_objectivesButton.SetState(1);
                break;
            case ActionManager.ObjectiveDisplayStates.Hidden:
                m_objectivesButton.SetState(3);
                break;
            case ActionManager.ObjectiveDisplayStates.OnlyHexDisplay:
                m_objectivesButton.SetState(5);
                break;
        }
    }

    private void downEventHandler(CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT008");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT009");
    }

    /// <summary>
    /// Null-checked so it can be called before CreateUI has found the text field.
    /// </summary>
    public void SetTerrainType(string terrain)
    {
        if (m_terrainTypeTxt != null)
        {
            m_terrainTypeTxt.text = terrain;
        }
    }

    /// <summary>
    /// Toggles the in/out sub-bar; closing it returns the action manager to selection, and the
    /// layer sub-bar is always closed so only one sub-bar is open at a time.
    /// </summary>
    public void OnInOut(CEvent mouseEvent)
    {
        Debug.Log("[OnInOut]");
        MovieClip bar3 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar2");
        bar3.visible = !bar3.visible;

        if (!bar3.visible)
        {
            WBGameSceneManager.GetSceneManager().m_actionManager.SetSelectionState();
        }

        MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
        tempBar2.visible = false;
    }

    /// <summary>
    /// Checks are ordered: with one of the player's stacks selected it enters replenishment
    /// preparation; otherwise, when the faction's mode casts to 2 or more, it shows a message; only
    /// then does a click during replenishment preparation cancel back to selection.
    /// </summary>
    public void OnReplenishment(CEvent mouseEvent)
    {
        Debug.Log("[OnReplenishment]");
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        ScenarioConstants.Faction faction = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ActiveFaction;

        if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.SelectedStateMine)
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT039");
            // The sub-bar is closed after the state change so it does not cover the map while
            // replenishment targets are picked.
            WBGameSceneManager.GetSceneManager().m_actionManager.SetReplenishmentPreparationState();
            ((MovieClip)m_centerMenuBar).getChildByName("hiddenBar2").visible = false;
        }
        else if ((int)WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetReplenishmentModeForFaction(faction) >= 2)
        {
            GUIManager.Instance.DisplayIngameMessage("WB000TRARPT013", "WB000TRARPT014", 3.0f);
        }
        else if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.ReplenishmentPreparationState)
        {
            WBGameSceneManager.GetSceneManager().m_actionManager.SetSelectionState();
        }
    }

    /// <summary>
    /// Reached by clicking the disabled placeholder; it explains only when the faction's mode is
    /// not ManualUnitTypes and the faction has no reinforcement zones, and stays silent otherwise.
    /// </summary>
    public void OnInOutDisabled(CEvent MouseEvent)
    {
        Debug.Log("[OnInOutDisabled]");
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        ScenarioConstants.Faction faction = scenarioLogic.ScenarioDatas.ActiveFaction;
        List<ReinforcementZone> reinforcementZones;

        // Any faction other than Red is treated as Blue.
        if (faction == ScenarioConstants.Faction.Red)
        {
            reinforcementZones = scenarioLogic.RedReinforcementZones;
        }
        else
        {
            reinforcementZones = scenarioLogic.BlueReinforcementZones;
        }

        if (scenarioLogic.GetReplenishmentModeForFaction(faction) != ScenarioConstants.ReplenishmentMode.ManualUnitTypes)
        {
            if (reinforcementZones.Count == 0)
            {
                GUIManager.Instance.DisplayIngameMessage("WB000TRARPT016", "WB000TRARPT011", 3.0f);
            }
        }
    }

    /// <summary>
    /// Shows the message only when the active faction's reinforcement-zone list is empty, the same
    /// condition Update uses to show this placeholder.
    /// </summary>
    public void OnReinforcementDisabled(CEvent MouseEvent)
    {
        Debug.Log("[OnReinforcementDisabled]");
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        ScenarioConstants.Faction faction = scenarioLogic.ScenarioDatas.ActiveFaction;
        List<ReinforcementZone> reinforcementZones;

        if (faction == ScenarioConstants.Faction.Red)
        {
            reinforcementZones = scenarioLogic.RedReinforcementZones;
        }
        else
        {
            reinforcementZones = scenarioLogic.BlueReinforcementZones;
        }

        if (reinforcementZones.Count == 0)
        {
            GUIManager.Instance.DisplayIngameMessage("WB000TRARPT016", "WB000TRARPT011", 3.0f);
        }
    }

    /// <summary>
    /// Shows the message for any replenishment mode other than ManualUnitTypes.
    /// </summary>
    public void OnReplenishmentDisabled(CEvent MouseEvent)
    {
        Debug.Log("[OnReplenishmentDisabled]");
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        ScenarioConstants.Faction faction = scenarioLogic.ScenarioDatas.ActiveFaction;
        if (scenarioLogic.GetReplenishmentModeForFaction(faction) != ScenarioConstants.ReplenishmentMode.ManualUnitTypes)
        {
            GUIManager.Instance.DisplayIngameMessage("WB000TRARPT016", "WB000TRARPT011", 3.0f);
        }
    }


    /// <summary>
    /// Acts as a toggle: during bombing selection it returns to selection, otherwise it starts a
    /// tutorial step and enters bombing selection. All tutorials are dropped first, so only the
    /// step started here remains.
    /// </summary>
    public void OnBombing(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT031");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropAllTutorials();

        if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.BombingSelectionState)
        {
            WBGameSceneManager.GetSceneManager().m_actionManager.SetSelectionState();
        }
        else
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT032", false, 0.0f, 0.0f);
            WBGameSceneManager.GetSceneManager().m_actionManager.SetBombingSelectionState();
        }
    }

    /// <summary>
    /// Cycles supply display through the action manager. If that leaves the state at Null while the
    /// map view is shown, the controlled-zone border is switched off again, matching EnableMapView.
    /// </summary>
    public void OnSupply(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT043");

        WBGameSceneManager.GetSceneManager().m_actionManager.SetStateSupply();
        if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.Null && this.m_showMap == true)
        {
            WBGameSceneManager.GetSceneManager().m_controledZoneBorder.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Order matters: the action state is cleared and the stack deselected before units are hidden,
    /// so nothing stays selected while invisible.
    /// </summary>
    public void EnableMapView()
    {
        WBGameSceneManager.GetSceneManager().m_actionManager.SetStateWithIntermediateState(ActionManager.ActionStates.Null);
        WBGameSceneManager.GetSceneManager().m_actionManager.DeselectStack();

        WBGameSceneManager.GetSceneManager().m_meshBakerManager.HideUnits();
        WBGameSceneManager.GetSceneManager().m_cameraController.SetForcePointsVisible(false);
        WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.HideUnitRoot();
        WBGameSceneManager.GetSceneManager().m_actionManager.IsMapModeEnabled = true;

        WBGameSceneManager.GetSceneManager().m_controledZoneBorder.gameObject.SetActive(false);
        if (WBGameSceneManager.GetSceneManager().m_mapLimitBorders.m_mapLimitRenderer != null)
        {
            WBGameSceneManager.GetSceneManager().m_mapLimitBorders.m_mapLimitRenderer.gameObject.SetActive(false);
        }
        MovieClip bar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar").getChildByName("toggleSupply");
        // Sets the supply toggle back to frame 1 to match the supply button that OnMapToggle
        // resets just before calling this.
        bar2.gotoAndStop(1);

        MovieClip bar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        // Hides the pass button for as long as the map view is shown; DisableMapView shows it
        // again.
        bar3.visible = false;
    }

    /// <summary>
    /// Reverses EnableMapView, except that the action state and stack selection are not restored.
    /// </summary>
    public void DisableMapView()
    {
        //Unhide units
        WBGameSceneManager.GetSceneManager().m_meshBakerManager.ShowUnits();
        WBGameSceneManager.GetSceneManager().m_cameraController.SetForcePointsVisible(true);
        WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.ShowUnitRoot();
        WBGameSceneManager.GetSceneManager().m_actionManager.IsMapModeEnabled = false;

        WBGameSceneManager.GetSceneManager().m_controledZoneBorder.gameObject.SetActive(true);
        if (WBGameSceneManager.GetSceneManager().m_mapLimitBorders.m_mapLimitRenderer != null)
        {
            WBGameSceneManager.GetSceneManager().m_mapLimitBorders.m_mapLimitRenderer.gameObject.SetActive(true);
        }
        // Units shown above are hidden again when the camera is in 2D mode.
        if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
        {
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.HideAllUnits();
        }

        MovieClip bar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        bar3.visible = true;
    }

    /// <summary>
    /// Fog of war is always set to the opposite of the map view, so the two are never active
    /// together.
    /// </summary>
    public void OnMapToggle(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        m_showMap = !m_showMap;
        WBGameSceneManager.GetSceneManager().m_fogOfWar.gameObject.SetActive(!m_showMap);
        if (m_showMap)
        {
            // Supply is reset before the map view is switched on, and EnableMapView then puts the
            // supply toggle on frame 1.
            m_supplyButton.ResetState();
            EnableMapView();
        }
        else
        {
            DisableMapView();
        }
    }

    /// <summary>
    /// After validating the current tutorial step, the next step is started at the centre of the
    /// camera-view toggle. Its stage position is the sum of the root, sub-bar and toggle offsets
    /// plus half the toggle's size.
    /// </summary>
    public void OnObjectives(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT007");
        MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
        MovieClip toggle2 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleCameraView");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT008", true, tempBar2.x + Root.x + toggle2.x + toggle2.width / 2.0f, Root.y + tempBar2.y + toggle2.y + toggle2.height / 2.0f);
        WBGameSceneManager.GetSceneManager().m_actionManager.ChangeStateObjectives();
    }

    /// <summary>
    /// Shows the weather icon by jumping the weather clip to a frame equal to the scenario's
    /// CurrentWeather value.
    /// </summary>
    public void UpdateWeather()
    {
        MovieClip tempBar4 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("ground");
        MovieClip weather = (MovieClip)((MovieClip)tempBar4).getChildByName("pictoWeather");
        weather.gotoAndStop(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().CurrentWeather);
    }
    #endregion

    #region protectedmethods

    /// <summary>
    /// Slides the centre bar from just above the screen and the left bar from the left edge into
    /// their resting spots with one easing curve. The right bar is placed at once, with no tween.
    /// </summary>
    public override void ShowAnimation()
    {
        float lvRatio = GetStage().stageHeight / 768;
        m_centerMenuBar.visible = true;
        m_centerMenuBar.x = m_leftMenuBar.width + 2.0f * m_ingameScreenOffset;
        m_centerMenuBar.y = -m_centerMenuBar.height;

        Hashtable lPositionTweener = new Hashtable();
        float xPositionTo = m_leftMenuBar.width + 2.0f * m_ingameScreenOffset;
        float yPositionTo = 0.0f + m_ingameScreenOffset;
        lPositionTweener.Add("time", m_transitionTime);
        lPositionTweener.Add("x", xPositionTo);
        lPositionTweener.Add("y", yPositionTo);
        lPositionTweener.Add("transition", "easeInOutQuint");

        GUIManager.AddTween(m_centerMenuBar, lPositionTweener);

        m_leftMenuBar.visible = true;

        float leftMenuBarYPositionTo = 0.0f + m_ingameScreenOffset;
        float leftMenuBarXPositionTo = 0.0f + m_ingameScreenOffset;
        lPositionTweener = new Hashtable();
        lPositionTweener.Add("time", m_transitionTime);
        lPositionTweener.Add("x", leftMenuBarXPositionTo);
        lPositionTweener.Add("y", leftMenuBarYPositionTo);
        lPositionTweener.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(m_leftMenuBar, lPositionTweener);

        m_rightMenuBar.visible = true;
        ((MovieClip)m_rightMenuBar.getChildByName("actionPoints")).y = 0.0f;
        // Right-aligns the bar using the width of its first child rather than the bar's total
        // width.
        m_rightMenuBar.x = GetStage().stageWidth - m_rightMenuBar.getChildAt(0).width - m_ingameScreenOffset;
        m_rightMenuBar.y = m_ingameScreenOffset;
    }

    /// <summary>
    /// Hides all three bars at once, with no tween.
    /// </summary>
    public override void HideAnimation()
    {
        m_centerMenuBar.visible = false;
        m_leftMenuBar.visible = false;
        m_rightMenuBar.visible = false;
    }

    /// <summary>
    /// Fills the terrain widget for the selected hex; a null hex leaves it unchanged. A hex listed
    /// as a city gets a second line with the city name, and the terrain line is shifted by OFF_SET
    /// between one-line and two-line layouts.
    /// </summary>
    public void UpdateTerrain(HexagonLogic hexSelected)
    {
        string leLocalisationString = null;
        ScenarioLogic leScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        if (hexSelected != null)
        {
            // Builds a map from hex coordinates to city keys from the battle's parameter table;
            // isCity is reset first so a previous city hex does not carry over.
            Dictionary<MapCoordinate, string> cityLocalisation = leScenarioLogic.ParametersData.GetParameterMapCoordinateColumnDictionary(leScenarioLogic.BattleName + "TERTNI001", 0);
            isCity = false;
            if (cityLocalisation.ContainsKey((hexSelected.m_gridCoordinates)))
            {
                string modifiedString = cityLocalisation[hexSelected.m_gridCoordinates];
                // Keeps the first five and last three characters of the stored key and inserts
                // TRATNI between them, so a value such as ABCDExx123 becomes ABCDETRATNI123.
                // Values shorter than five characters make Substring throw.
                leLocalisationString = modifiedString.Substring(0, 5) + "TRATNI" + modifiedString.Substring(modifiedString.Length - 3);
                leLocalisationString = LocalstringManager.Instance.GetLocalstring(leLocalisationString);
                SetTerrainType(leLocalisationString);
                isCity = true;
                // In the two-line layout the terrain line moves back up by OFF_SET, but only if it
                // had been moved down.
                if (groundIsMiddle)
                {
                    m_terrainTxt.y -= OFF_SET;
                    groundIsMiddle = false;
                }
            }

            // The terrain key ends in the terrain type's number padded to three digits, for
            // example 7 becomes 007, and column 2 of that parameter holds a localisation key.
            leLocalisationString = leScenarioLogic.ParametersData.GetParameterString(leScenarioLogic.BattleName + "TERTER" + ((int)hexSelected.m_terrainType).ToString("000"), 2);
            leLocalisationString = LocalstringManager.Instance.GetLocalstring(leLocalisationString);
            m_terrainTxt.text = leLocalisationString;
            // A non-city hex with the text not yet shifted moves it down by OFF_SET and clears the
            // city line; with groundIsMiddle already true nothing moves, so the shift is never
            // applied twice.
            if (!isCity && !groundIsMiddle)
            {
                m_terrainTxt.y += OFF_SET;
                groundIsMiddle = true;
                SetTerrainType(String.Empty);
            }

        }
    }

    /// <summary>
    /// Runs every frame once loaded; each button's visibility is recomputed from current scenario
    /// data rather than stored flags.
    /// </summary>
    public void Update()
    {
        if (m_loaded)
        {
            ScenarioLogic leScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
            UpdateActivationPointText();

            if (unAuthorizedStates.Contains(WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState()))
            {
                MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
                tempBar2.visible = false;
            }

            ScenarioConstants.Faction faction = leScenarioLogic.ScenarioDatas.ActiveFaction;
            // Only the Automatic mode swaps the replenishment button for its disabled placeholder;
            // every other mode shows the live button.
            if (leScenarioLogic.GetReplenishmentModeForFaction(faction) == ScenarioConstants.ReplenishmentMode.Automatic)
            {
                m_replenishmentButton.Root.visible = false;
                m_replenishmentDisabled.visible = true;
            }
            else
            {
                m_replenishmentButton.Root.visible = true;
                m_replenishmentDisabled.visible = false;
            }

            List<ReinforcementZone> reinforcementZones;

            if (faction == ScenarioConstants.Faction.Red)
            {
                reinforcementZones = leScenarioLogic.RedReinforcementZones;
            }
            else
            {
                reinforcementZones = leScenarioLogic.BlueReinforcementZones;
            }

            // With no reinforcement zones for the active faction, the reinforcement button is
            // replaced by its placeholder.
            if (reinforcementZones.Count == 0)
            {
                m_reinforcementDisabled.visible = true;
                m_reinforcementButton.Root.visible = false;
            }
            else
            {
                m_reinforcementDisabled.visible = false;
                m_reinforcementButton.Root.visible = true;
            }

            // The in/out button is disabled only when both placeholders are showing, since the
            // sub-bar would then offer nothing usable.
            if (m_reinforcementDisabled.visible && m_replenishmentDisabled.visible)
            {
                m_inoutDisabled.visible = true;
                m_inoutButton.Root.visible = false;
            }
            else
            {
                m_inoutDisabled.visible = false;
                m_inoutButton.Root.visible = true;
            }
        }
    }

    /// <summary>
    /// Rewrites the text only when the point count differs from the cached value or force is true,
    /// for example 3 points of an impulse total of 8 gives "3/8". The total is not cached, so a
    /// change to the total alone needs force to show.
    /// </summary>
    public void UpdateActivationPointText(bool force = false)
    {
        ScenarioLogic leScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        if (m_lastActivationPointsDisplayed != leScenarioLogic.ActivationPoints || force)
        {
            m_activationPointsText.text = leScenarioLogic.ActivationPoints.ToString() + "/" + leScenarioLogic.GetImpulseTotalActivationPoints().ToString();
            m_lastActivationPointsDisplayed = leScenarioLogic.ActivationPoints;
        }
    }

    /// <summary>
    /// Asks the camera controller to switch projection, then moves the tutorial on by starting the
    /// next step at the toggle's centre and validating the previous one.
    /// </summary>
    public void OnToggleCameraView(CEvent mouseEvent)
    {
        MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
        WBGameSceneManager.GetSceneManager().m_cameraController.RequestSwitchOrtho();
        MovieClip toggle2 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleCameraView");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT009", true, tempBar2.x + Root.x + toggle2.x + toggle2.width / 2.0f, Root.y + tempBar2.y + toggle2.y + toggle2.height / 2.0f);
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT008");
    }

    /// <summary>
    /// Opens the in-game options page, resets camera rotation and toggles the debug console; the
    /// console's visibility follows the toggled flag and its contents are cleared each time.
    /// </summary>
    public void OnDebugMenuBtn(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropAllTutorials();

        IngameOptionsMenu menu = (IngameOptionsMenu)GUIManager.Instance.GetPage(UniSWFPageId.IngameOptionsMenu);
        menu.DisplayIngameOptions();

        WBGameSceneManager.GetSceneManager().m_cameraController.ResetRotationAngle();
        WBGameSceneManager.GetSceneManager().m_debugMenuScript.m_activated = !WBGameSceneManager.GetSceneManager().m_debugMenuScript.m_activated;
        DebugConsole.instance.visible = WBGameSceneManager.GetSceneManager().m_debugMenuScript.m_activated;
        DebugConsole.instance.ClearScreen();
    }

    /// <summary>
    /// Cycles Shown, Transparent, Invisible and back to Shown; any value outside the first two goes
    /// to Shown.
    /// </summary>
    public void OnToggleGridBtn(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        if (m_gridState == GridState.Shown)
        {
            m_gridState = GridState.Transparent;
        }
        else if (m_gridState == GridState.Transparent)
        {
            m_gridState = GridState.Invisible;
        }
        else
        {
            m_gridState = GridState.Shown;
        }

        SetGridState(m_gridState);
    }

    /// <summary>
    /// Chooses the hex-mesh tint from m_gridState: Shown and Transparent read a battle colour
    /// parameter from columns 1 and 2, and Invisible uses white with zero alpha. The colour
    /// parameter must have at least four components.
    /// </summary>
    public void SetGridState(IngameMenuBar.GridState gridState)
    {
        ScenarioLogic leScenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        if (m_gridState == GridState.Shown)
        {
            float[] lColorValues = leScenario.ParametersData.GetParameterColor(leScenario.BattleName + "GENCOL004", 1);
            Color lColor = new Color(lColorValues[0], lColorValues[1], lColorValues[2], lColorValues[3]);
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.SetStandardHexMeshAlpha(lColor);
        }
        else if (m_gridState == GridState.Transparent)
        {
            float[] lColorValues = leScenario.ParametersData.GetParameterColor(leScenario.BattleName + "GENCOL004", 2);
            Color lColor = new Color(lColorValues[0], lColorValues[1], lColorValues[2], lColorValues[3]);
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.SetStandardHexMeshAlpha(lColor);
        }
        else
        {
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.SetStandardHexMeshAlpha(new Color(1.0f, 1.0f, 1.0f, 0.0f));
        }
    }

    /// <summary>
    /// Centres the camera on one of the player's available stacks per click. With three stacks and
    /// the last jump at index 0, the next click sees index 0 equal to the last stack and moves to
    /// 1, then to 2, then wraps to 0. With one stack it always returns to that stack.
    /// </summary>
    public void OnNextStack(CEvent mouseEvent)
    {
        List<StackLogic> targetList = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetStacks(StackGetterFlags.Player | StackGetterFlags.Available);
        if (targetList.Count > 0)
        {
            // The list can shrink between clicks, so an out-of-range cursor is reset to 0 before
            // indexing.
            if (m_currentStackIndex >= targetList.Count)
            {
                m_currentStackIndex = 0;
            }
            if (targetList[m_currentStackIndex] == m_lastNextStack && targetList.Count > 1)
            {
                m_currentStackIndex = (m_currentStackIndex + 1) % (targetList.Count);
            }
            m_lastNextStack = targetList[m_currentStackIndex];
            GameObject targetHex = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_lastNextStack.GetCoordinates());
            // A stack whose hex has no graphic object is still recorded as the last one, but the
            // camera does not move.
            if (targetHex != null)
            {
                Vector3 targetVector = targetHex.transform.position;
                WBGameSceneManager.GetSceneManager().m_cameraController.SetTranslationTargetPos(targetVector, new Vector2(0.5f, 0.4f));
            }
        }
    }

    /// <summary>
    /// Toggles the layer sub-bar. Opening it validates earlier tutorial steps and starts steps
    /// anchored on the objectives, ground and supply toggles; closing it drops those steps and
    /// leaves the map view if it was on.
    /// </summary>
    public void OnLayerBtn(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

        MovieClip tempBar2 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar");
        tempBar2.visible = !tempBar2.visible;

        if (tempBar2.visible)
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT006");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT017");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT042");
            MovieClip toggle61 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleObjectives");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT007", true,
                tempBar2.x + Root.x + toggle61.x + toggle61.width / 2.0f, Root.y + tempBar2.y + toggle61.y + toggle61.height / 2.0f);
            MovieClip toggle62 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleGround");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT018", true,
                tempBar2.x + Root.x + toggle62.x + toggle62.width / 2.0f, Root.y + tempBar2.y + toggle62.y + toggle62.height / 2.0f);
            MovieClip toggle63 = (MovieClip)((MovieClip)tempBar2).getChildByName("toggleSupply");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT043", true, 
                tempBar2.x + Root.x + toggle63.x + toggle63.width / 2.0f, Root.y + tempBar2.y + toggle63.y + toggle63.height / 2.0f);
        }
        else
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT007");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT018");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT008");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT009");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT043");
            // Closing the bar also leaves map mode, restoring fog of war and units, because the
            // map toggle lives on this bar.
            if (m_showMap)
            {
                m_showMap = false;
                WBGameSceneManager.GetSceneManager().m_fogOfWar.gameObject.SetActive(!m_showMap);
                DisableMapView();
            }
        }

        // The in/out sub-bar is closed in every case so the two sub-bars never overlap.
        MovieClip tempBar3 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("hiddenBar2");
        tempBar3.visible = false;
    }

    /// <summary>
    /// Toggles reinforcement placement: during ReinforcementState it returns to selection;
    /// otherwise it enters the state only if the reinforcement box holds a unit of the active
    /// faction whose starting turn has been reached.
    /// </summary>
    public void OnReinforcementBtn(CEvent mouseEvent)
    {
        Debug.Log("ReinforcementClick");
        if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.ReinforcementState)
        {
            WBGameSceneManager.GetSceneManager().m_actionManager.SetSelectionState();
        }
        else
        {
            ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
            if( sl.ScenarioDatas.UnitsInReinforcementBox.FindAll(x => x.StartingTurn <= sl.ScenarioDatas.CurrentTurn && x.GetUnitFaction(sl.ParametersData) == sl.ScenarioDatas.ActiveFaction).Count != 0 )
            {
                WBGameSceneManager.GetSceneManager().m_actionManager.SetReinforcementState();
                ((MovieClip)m_centerMenuBar).getChildByName("hiddenBar2").visible = false;
            }
            else
            {
                GUIManager.Instance.DisplayIngameMessage("TODO : no units currently", "TODO : no units currently", 3.0f);
            }
        }
    }

    /// <summary>
    /// Toggles the terrain widget and refreshes its weather icon when it is shown, so the icon is
    /// current even if the weather changed while it was hidden.
    /// </summary>
    public void OnGroundClick(CEvent mouseEvent)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT018");
        MovieClip bar4 = (MovieClip)((MovieClip)m_centerMenuBar).getChildByName("ground");
        bar4.visible = !bar4.visible;
        if (bar4.visible)
        {
            UpdateWeather();
        }
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT007");
    }

    /// <summary>
    /// Returns the objectives and supply toggles to their reset state.
    /// </summary>
    public void ResetButtons()
    {
        m_objectivesButton.ResetState();
        m_supplyButton.ResetState();
    }

    public void OnLeftButton1Click(CEvent mouseEvent)
    {

    }

    public void OnLeftButton2Click(CEvent mouseEvent)
    {

    }

    /// <summary>
    /// Opens the objectives journal unless the AI is active and its debug faction is the active
    /// one, so the panel is not shown during that faction's turn. The tutorial step is validated
    /// either way.
    /// </summary>
    public void OnLeftButton3Click(CEvent mouseEvent)
    {
		ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		if(!PersistantSceneObjectHandler.Instance.IaActive || PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction != sl.ScenarioDatas.ActiveFaction)
		{	    
		    JournalPanel journalPanel = (JournalPanel)(GUIManager.Instance.GetPage(UniSWFPageId.JournalPanel));
            journalPanel.DisplayObjectifsPanel(true);
		}
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT007");
    }

    /// <summary>
    /// Reacts by state group: in player idle or selection states it may autosave and hides
    /// objectives before requesting the next impulse; in the two AI main or analysis states it only
    /// requests the next impulse; in AI action states it asks the AI to skip. In any other state
    /// only the sound plays.
    /// </summary>
    public void OnNextImpulsionBtn(CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT030");

        ActionManager.ActionStates lCurrentState = WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState();
        if (lCurrentState == ActionManager.ActionStates.Null
            || lCurrentState == ActionManager.ActionStates.SelectedStateMine
            || lCurrentState == ActionManager.ActionStates.SelectedStateEnemy
            || lCurrentState == ActionManager.ActionStates.Supply
            || lCurrentState == ActionManager.ActionStates.Objectives              
            || lCurrentState == ActionManager.ActionStates.BombingSelectionState
            )
        {
            ScenarioLogic leScenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
            // Autosaves only in single-player and only on the player's own turn, labelling the
            // save with the current and final turn, for example "5/12".
            if( !PersistantSceneObjectHandler.Instance.MultiplayerGame && leScenario.ScenarioDatas.ActiveFaction == leScenario.ScenarioDatas.PlayerFaction)
            {   
                string endTurnString = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetCurrentTurnDisplayed() + "/" + WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetScenarioEndTurnDisplayed();
                SaveManager.Instance.SaveGame(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic(),
                    "autosave", DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, endTurnString);
            }
            WBGameSceneManager.GetSceneManager().m_actionManager.SetStateObjectives(ActionManager.ObjectiveDisplayStates.Hidden, false, false);
            IngameMenuBar menuBar = (IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar);
            menuBar.SetFrameObjective(ActionManager.ObjectiveDisplayStates.Hidden);
            // Passing while the map view is shown hides objectives but does not request the next
            // impulse.
            if (!m_showMap)
            {
                PersistantSceneObjectHandler.Instance.DebugNextImpulsionClick = true;
            }
        }
        if ( lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceMainState || lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceAnalyzeTurnState
            )
        {
            PersistantSceneObjectHandler.Instance.DebugNextImpulsionClick = true;
        }
        if(lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceMovementState
            || lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceAttackState
            || lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceCombatAction
            || lCurrentState == ActionManager.ActionStates.ArtificialIntelligenceStartState
            )
        {
            PersistantSceneObjectHandler.Instance.IaRequestSkip = true;
        }

        GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Menu_Passer");
    }

    /// <summary>
    /// Hide transitions run directly; a return to DefaultState runs the restore routine matching
    /// the previous state. DefaultState to DefaultState does nothing, and moving between two hidden
    /// states does not restore the first.
    /// </summary>
    public void ChangeIngameMenuBarState(IngameMenuBarState state)
    {
        switch (state)
        {
            case IngameMenuBarState.DefaultState:
                switch (m_currentState)
                {
                    case IngameMenuBarState.CombatState:
                        RestoreAfterCombatPreparation();
                        break;
                    case IngameMenuBarState.OpponentTurnState:
                        RestoreAfterOpponentTurn();
                        break;
                    case IngameMenuBarState.ReplenishmentState:
                        RestoreAfterReplenishmentPreparation();
                        break;
                    case IngameMenuBarState.Invisible:
                        ShowAnimation();
                        break;
                }
                break;
            case IngameMenuBarState.CombatState:
                HideForCombatPreparation();
                break;
            case IngameMenuBarState.OpponentTurnState:
                HideForOpponentTurn();
                break;
            case IngameMenuBarState.ReplenishmentState:
                HideForReplenishmentPreparation();
                break;
            case IngameMenuBarState.Invisible:
                HideAnimation();
                break;
        }
        // Stored after the switch so the DefaultState branch above still sees the previous state.
        m_currentState = state;
    }

    /// <summary>
    /// Forwards the stage-up event to six of the buttons; the remaining toggles do not receive it.
    /// </summary>
    public override void StageUp()
    {
        m_passButton.StageUp();
        m_toggleMapButton.StageUp();
        m_replenishmentButton.StageUp();
        m_bombingButton.StageUp();
        m_menuButton.StageUp();
        m_layerButton.StageUp();
    }

    #endregion

    #region privatemethods

    /// <summary>
    /// Fades the left bar, centre bar and pass button back in over twice the transition time,
    /// making them visible at zero alpha first so the fade starts from transparent.
    /// </summary>
    private void RestoreAfterCombatPreparation()
    {
        m_leftMenuBar.visible = true;
        m_leftMenuBar.alpha = 0.0f;
        GUIManager.AddTween(m_leftMenuBar, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        m_centerMenuBar.visible = true;
        m_centerMenuBar.alpha = 0.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        m_rightMenuBar.visible = true;
        MovieClip lRightBar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lRightBar3.visible = true;
        lRightBar3.alpha = 0.0f;
        GUIManager.AddTween(lRightBar3, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });
    }

    /// <summary>
    /// Fades the left bar, centre bar and pass button out; only the pass button's tween triggers
    /// the completion handler, which then sets all three invisible.
    /// </summary>
    private void HideForCombatPreparation()
    {
        m_leftMenuBar.alpha = 1.0f;
        GUIManager.AddTween(m_leftMenuBar, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        });

        m_centerMenuBar.alpha = 1.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        });

        MovieClip lPassButton = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lPassButton.alpha = 1.0f;
        GUIManager.AddTween(lPassButton, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        }).OnComplete(HideButtonsCompleteCombat);
    }

    /// <summary>
    /// Sets visible to false after the fade so the faded clips no longer show or take clicks.
    /// </summary>
    private void HideButtonsCompleteCombat()
    {
        m_leftMenuBar.visible = false;
        m_centerMenuBar.visible = false;
        ((MovieClip)m_rightMenuBar).getChildByName("btnPass").visible = false;
    }

    /// <summary>
    /// Fades only the pass button to zero alpha while leaving it visible.
    /// </summary>
    public void HidePassButton()
    {
        MovieClip lRightBar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lRightBar3.visible = true;
        GUIManager.AddTween(lRightBar3, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        });
    }

    /// <summary>
    /// Moves the right bar down to the bottom of the stage before fading the pass button back in;
    /// RestoreAfterOpponentTurn moves the bar back to the top.
    /// </summary>
    public void ShowPassButton()
    {
        m_rightMenuBar.visible = true;
        MovieClip lRightBar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lRightBar3.visible = true;
        m_rightMenuBar.y = GetStage().stageHeight - m_rightMenuBar.height - m_ingameScreenOffset;
        GUIManager.AddTween(lRightBar3, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });
    }

    /// <summary>
    /// Fades back the left and centre bars, the activation-point clip and the pass button, and
    /// moves the right bar back to the top offset that ShowPassButton may have changed.
    /// </summary>
    private void RestoreAfterOpponentTurn()
    {
        m_leftMenuBar.visible = true;
        m_leftMenuBar.alpha = 0.0f;
        GUIManager.AddTween(m_leftMenuBar, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        m_centerMenuBar.visible = true;
        m_centerMenuBar.alpha = 0.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        MovieClip lRightBar1 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("actionPoints");
        lRightBar1.visible = true;
        lRightBar1.alpha = 0.0f;
        GUIManager.AddTween(lRightBar1, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        MovieClip lRightBar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lRightBar3.visible = true;
        lRightBar3.alpha = 0.0f;
        m_rightMenuBar.y = m_ingameScreenOffset;
        GUIManager.AddTween(lRightBar3, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });
    }

    /// <summary>
    /// Fades out the left bar, centre bar and activation-point clip; the pass button is left
    /// unchanged.
    /// </summary>
    private void HideForOpponentTurn()
    {
        m_leftMenuBar.alpha = 1.0f;
        GUIManager.AddTween(m_leftMenuBar, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        });

        m_centerMenuBar.alpha = 1.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        }).OnComplete(HideButtonsCompleteOppTurn);

        MovieClip lActivaTionBar1 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("actionPoints");
        lActivaTionBar1.alpha = 1.0f;
        GUIManager.AddTween(lActivaTionBar1, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        }).OnComplete(HideButtonsCompleteOppTurn);
    }

    /// <summary>
    /// Keeps the right bar visible while hiding its activation-point clip, so the pass button can
    /// still be shown during the opponent's turn.
    /// </summary>
    private void HideButtonsCompleteOppTurn()
    {
        m_leftMenuBar.visible = false;
        m_centerMenuBar.visible = false;
        MovieClip lRightBar1 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("actionPoints");
        m_rightMenuBar.visible = true;
        lRightBar1.visible = false;
    }

    /// <summary>
    /// Only the centre bar and pass button are faded back, since HideForReplenishmentPreparation
    /// leaves the left bar showing.
    /// </summary>
    private void RestoreAfterReplenishmentPreparation()
    {
        m_centerMenuBar.visible = true;
        m_centerMenuBar.alpha = 0.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });

        MovieClip lRightBar3 = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lRightBar3.visible = true;
        lRightBar3.alpha = 0.0f;
        GUIManager.AddTween(lRightBar3, new Hashtable
        {
            {"time", m_transitionTime * 2.0f},
            {"alpha", 1},
            {"transition", "easeOutCubic"},
        });
    }

    /// <summary>
    /// Fades out the centre bar and pass button; the left menu bar stays in place.
    /// </summary>
    private void HideForReplenishmentPreparation()
    {
        m_centerMenuBar.alpha = 1.0f;
        GUIManager.AddTween(m_centerMenuBar, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        }).OnComplete(HideButtonsCompleteReplenishment);

        MovieClip lPassButton = (MovieClip)((MovieClip)m_rightMenuBar).getChildByName("btnPass");
        lPassButton.alpha = 1.0f;
        GUIManager.AddTween(lPassButton, new Hashtable
        {
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"},
        }).OnComplete(HideButtonsCompleteReplenishment);
    }

    /// <summary>
    /// Sets the left bar visible, hides the centre bar and hides the pass button.
    /// </summary>
    private void HideButtonsCompleteReplenishment()
    {
        m_leftMenuBar.visible = true;
        m_centerMenuBar.visible = false;
        ((MovieClip)m_rightMenuBar).getChildByName("btnPass").visible = false;
    }

    #endregion

}
