/*
 * Drives a scenario picker screen built on a UniSWF movie clip. The player picks a camp and a
 * scenario inside one battle, in training, historical or full battle mode, then views its map or
 * its details and either launches it or is offered a purchase. CreateUI builds the fixed parts
 * once at Load. DisplayScenarioChoice then sets the battle and mode, and Init_Common rebuilds the
 * camp buttons, the texts and, through the _Training, _Historical or _FullBattle methods, the
 * mode's list and map. Scenario lookups go through PortalHelper.getScenarioList for the current
 * mode, battle and camp, indexed by the scroll list's ActualPosition; LateUpdate polls that list
 * each frame and redraws map and details when it moves.
 */
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameRules.Entity;
using ScenarioConstants;
public class ScenarioChoicePanel : GuiUniSWF
{
    #region Clips
    /// <summary>
    /// Each clip path joins a SWF file and, after the colon, a symbol name. The panel root, each
    /// scroll list line and each map button are instantiated from these three paths.
    /// </summary>
    private const String m_scenarioChoicePanelClipName = "Swf/Portal/PortalScenarioChoicePanel.swf:PortalScenarioChoicePanel";
    private const String m_scenarioScrollListTextClipName = "Swf/Portal/PortalScenarioChoicePanel.swf:ScenarioScrollListText";
    private const String m_mapButtonClipName = "Swf/Portal/PortalScenarioChoicePanel.swf:MapButton";
    #endregion

    #region Members
    /// <summary>
    /// Mode label shown after the battle name in the title. Init_Common resets it to empty, and the
    /// mode Init method that runs next fills it from a localized string before it is upper-cased.
    /// </summary>
    private String m_battleModeString;

    /// <summary>
    /// Camp currently shown. It selects the scenario list, the GUI colors, the parameter keys and
    /// the score keys, so it is changed only in Init_Common, DisplayScenarioChoice and the camp
    /// click handlers, each of which redraws to match.
    /// </summary>
    private Faction m_selectedCamp;


    /// <summary>
    /// Scroll list lines created by the Update_ list builders. PortalHelper.ClearTextFilters is
    /// handed this list before each rebuild and again on Unload.
    /// </summary>
    private List<ScenarioScrollListText> m_scenarioTexts = new List<ScenarioScrollListText>();

    private GameRules.Entity.Battle Battle;
    private BattleModes m_battleMode;
    /// <summary>
    /// Setting the mode shows exactly one of the training, historical and full battle clips under
    /// m_root and hides the other two. The setter reads those clips from m_root, so it can only be
    /// used once CreateUI has built the root.
    /// </summary>
    public BattleModes BattleMode
    {
        get
        {
            return m_battleMode;
        }

        set
        {
            m_battleMode = value;

            // The three clip fields are looked up again on every set, so they hold valid
            // references after any assignment of BattleMode.
            m_trainingClip = ((DisplayObjectContainer)m_root).getChildByName("training") as MovieClip;
            ((DisplayObject)m_trainingClip).visible = (m_battleMode == BattleModes.Training);

            m_historicalClip = ((DisplayObjectContainer)m_root).getChildByName("historical") as MovieClip;
            ((DisplayObject)m_historicalClip).visible = (m_battleMode == BattleModes.Historical);

            m_fullBattleClip = ((DisplayObjectContainer)m_root).getChildByName("fullBattle") as MovieClip;
            ((DisplayObject)m_fullBattleClip).visible = (m_battleMode == BattleModes.FullBattle);
        }
    }

    // components
    private GenericColoredTwoStateButton m_playButton;
    private GenericColoredTwoStateButton m_buyButton;

    private ScenarioScrollList m_scenarioScrollList;

    // panel state
    private enum PanelState
    {
        /// <summary>
        /// Map must stay the first member: DetailsButtonMouseClick tests the state by comparing its
        /// integer value with 0.
        /// </summary>
        Map,
        Details,

    }

    // details panel panel
    private MovieClip m_detailsClip;
    private GenericColoredTwoStateButton m_detailsButton;
    private GenericColoredTwoStateButton m_mapButton;
    /// <summary>
    /// Whether the right side shows the mode's map (Map) or the details clip (Details). Only
    /// DetailsButtonMouseClick toggles it; CreateUI and Init_Common reset it to Map.
    /// </summary>
    private PanelState m_panelState;

    // every battle ----------
    // the different strings
    private String[] m_infos_Common_Ally;
    /// <summary>
    /// Four-entry arrays read by Update_Common: entries 0 and 1 are parts of image names, entries 2
    /// and 3 are the prefixes of the camp button child names. The ally and axe arrays hold the same
    /// words with each pair swapped.
    /// </summary>
    private String[] m_infos_Common_Axe;

    // -----------------------


    // specifics to full battle
    private MovieClip m_fullBattleClip;

    // specifics to history
    private List<MapButton> m_mapButtons = new List<MapButton>();
    private MovieClip m_historicalClip;
    private MovieClip m_historicalClipMap;


    private float m_mapRatioY;
    private float m_mapRatioX;
    private MovieClip m_trainingClip;
    private MovieClip m_trainingClipMap;
    // the different strings
    private String[] m_infos_Scenario_Ally;
    /// <summary>
    /// Six-entry arrays set in Init_Common: entry 0 is a label and entries 1 to 5 are suffixes
    /// appended to scenario-based localization keys. InitDetailsPanel and the historical and full
    /// battle list builders pick among them by index.
    /// </summary>
    private String[] m_infos_Scenario_Axe;

    /// <summary>
    /// When true, SetLockingPlayButton shows the play button regardless of what the profile
    /// reports.
    /// </summary>
    private bool m_unlockedScenarios;

    #endregion

    #region Dynamic Instantiation

    public override UniSWFPageId GetUniSWFPageId () => UniSWFPageId.ScenarioChoicePanel;
    #endregion
    #region GUIManager extentions

    /// <summary>
    /// Create the portal
    /// </summary>
    public override void Load()
    {
        // CreateUI builds m_root and the button wrappers; every later method reads them, so it
        // runs first.
        CreateUI();

        // Parent method
        base.Load();
    }

    /// <summary>
    /// Unload and destroy the portal
    /// </summary>
    public override void Unload()
    {
        // Releases what the last Init built: filters on the list lines, then the map buttons.
        PortalHelper.Instance.ClearTextFilters(m_scenarioTexts);

        UnloadMapButtons();
    }

    /// <summary>
    /// Unloads each created MapButton and empties the list, so the next set of buttons starts from
    /// nothing. Init_Historical and Init_Training call it before making their buttons.
    /// </summary>
    void UnloadMapButtons()
    {
        foreach (MapButton item in m_mapButtons)
        {
            UnloadMovieClip(item);
        }
        m_mapButtons.Clear();
    }

    /// <summary>
    /// Create the portal UI
    /// </summary>
    void CreateUI()
    {
        #region Root
        // The root is added hidden at its own GUI depth; ShowAnimation makes it visible and fades
        // it in.
        m_root = new WBMovieClipOptimized(m_scenarioChoicePanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.ScenarioChoicePanel);
        ((DisplayObject)m_root).visible = false;
        #endregion
        // Init
        Battle = GameRules.Entity.Battle.Get("WB001");
        // Set after m_root exists because the setter reads the mode clips from it.
        // DisplayScenarioChoice later replaces both the battle above and this mode.
        BattleMode = BattleModes.Training;
        m_panelState = PanelState.Map;

        #region Scenario Scroll List
        // Scenario Scroll List
        MovieClip _ScenarioScrollList = ((DisplayObjectContainer)m_root).getChildByName("scenarioScrollList") as MovieClip;
        MovieClip _ScrollList = ((DisplayObjectContainer)_ScenarioScrollList).getChildByName("scrollList") as MovieClip;
        // The scroll list drives selection: its ActualPosition indexes the scenario list
        // throughout this class, and its PositionHasChanged flag is what the LateUpdate_ methods
        // poll.
        m_scenarioScrollList = new ScenarioScrollList(_ScrollList, -0x5, 0x5, ((DisplayObjectContainer)_ScenarioScrollList).getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);
        ImgContainer _Scrollbar = new ImgContainer(((DisplayObjectContainer)_ScenarioScrollList).getChildByName("barre") as MovieClip);
        _Scrollbar.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement");
        #endregion

        PortalHelper.Instance.InitStarsGroupTitle(m_root);

        #region Background
        ImgContainer _Background = new ImgContainer(((DisplayObjectContainer)m_root).getChildByName("rightPanel") as MovieClip);
        _Background.AddImage("WB000/WB000/", "ScenarioChoice_RightPanel");

        #endregion
        #region Details Panel
        // The details clip starts hidden because the panel opens in map state.
        m_detailsClip = ((DisplayObjectContainer)m_root).getChildByName("detailsPanel") as MovieClip;
        ((DisplayObject)m_detailsClip).visible = false;

        TextField _BestScore = ((DisplayObjectContainer)m_detailsClip).getChildByName("bestScore") as TextField;
        _BestScore.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN021");

        ImgContainer _DetailsBackground = new ImgContainer(((DisplayObjectContainer)m_detailsClip).getChildByName("background") as MovieClip);
        _DetailsBackground.AddImage("WB000/WB000/", "ScenarioChoice_DetailsPanel");
        #endregion





        // m_selectedCamp has not been assigned yet, so this is the color for the enum's default
        // value; Update_Common recolors all four buttons once a camp is set.
        Color _Color = PortalHelper.Instance.GetGUICampColor(Battle, m_selectedCamp);

        // Change button
        m_detailsButton = new GenericColoredTwoStateButton(((DisplayObjectContainer)m_root).getChildByName("detailsButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Details_Icon", DetailsButtonMouseClick, _Color, LocalstringManager.Instance.GetLocalstring("WB000PORGEN016"), "_small");
        // The details and map buttons share one handler, which toggles on m_panelState and not on
        // which button fired.
        m_mapButton = new GenericColoredTwoStateButton(((DisplayObjectContainer)m_root).getChildByName("mapButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Map_Icon", DetailsButtonMouseClick, _Color, LocalstringManager.Instance.GetLocalstring("WB000PORGEN017"), "_small");
        ((DisplayObject)m_mapButton.Root).visible = false;
        // Play and buy also share PlayButtonMouseClick, which checks the lock itself to decide
        // between launching and showing the purchase popup.
        m_playButton   = new GenericColoredTwoStateButton(((DisplayObjectContainer)m_root).getChildByName("playButton") as MovieClip, 
            "WBHBA/generic_buttons_icons/", "White_Play_Icon", PlayButtonMouseClick, _Color, LocalstringManager.Instance.GetLocalstring("WB000PORGEN001"), "_small");
        m_buyButton    = new GenericColoredTwoStateButton(((DisplayObjectContainer)m_root).getChildByName("buyButton") as MovieClip,
            "WBHBA/generic_buttons_icons/", "White_Buy_Icon", PlayButtonMouseClick, _Color, LocalstringManager.Instance.GetLocalstring("WB000PORGEN091"), "_small");

        // Centers a 1024-pixel-wide layout on the stage: on a 1280-wide stage x becomes 640 - 512
        // = 128.
        m_root.x = (GetStage().stageWidth * 0.5f) -(1024f * 0.5f);
    }

    /// <summary>
    /// Late UpdateChoice
    /// </summary>
    public void LateUpdate()
    {
        // Per-frame work runs only after loading and while the root is visible, so a hidden panel
        // does not poll or redraw.
        if (m_loaded && ((DisplayObject)m_root).visible)
        {
            LateUpdate_Common();
        }
    }

    /// <summary>
    /// Takes the entry at the scroll list's ActualPosition in the list for the current mode, battle
    /// and camp, and prefixes the battle's ExcelId to find the Scenario. A position outside the
    /// list makes the List indexer throw.
    /// </summary>
    public Scenario GetSelectedScenario ()
    {
        List<String> scenarioList = PortalHelper.Instance.getScenarioList ( m_battleMode, Battle, m_selectedCamp );
        return Scenario.Get ( Battle.ExcelId + scenarioList [ m_scenarioScrollList.ActualPosition ] );
    }

    /// <summary>
    /// Same lookup for an explicit index. The list builders call it once per row from 0 up to
    /// getNbScenario, so that count must not exceed the length of the scenario list.
    /// </summary>
    public Scenario GetScenario ( Int32 index )
    {
        List<String> scenarioList = PortalHelper.Instance.getScenarioList ( m_battleMode, Battle, m_selectedCamp );
        return Scenario.Get (Battle.ExcelId + scenarioList [ index ]);
    }

    /// <summary>
    /// Returns the raw list entry for a camp. Despite the attribute it is still called by
    /// RefreshPlayAndBuyButton, PlayButtonMouseClick, SetSmallPanel and SetGameZone, all with
    /// manualMode false.
    /// </summary>
    [Obsolete("Use ScenarioChoicePanel.GetSelectedScenario() or ScenarioChoicePanel.GetScenario(int) instead.")]
    private String GetScenarioNumberString(Faction faction, Boolean manualMode = false, Int32 position = 0, bool onlyNumber = false)
    {
        // position is used only when manualMode is true; otherwise the scroll list's
        // ActualPosition replaces it.
        Int32 _Position = position;
        String _ScenarioNumberString = String.Empty;
        List<String> _ScenarioList = PortalHelper.Instance.getScenarioList(m_battleMode, this.Battle, faction);

        // If not in ManualMode, get the curent active scenario
        if (!manualMode)
        {
            _Position = m_scenarioScrollList.ActualPosition;
        }

        _ScenarioNumberString = _ScenarioList[_Position];

        // A length other than 3 is only logged and the entry is still returned; with onlyNumber
        // set, an entry shorter than 3 characters makes Substring throw.
        if (_ScenarioNumberString.Length != 3)
        {
            Debug.LogError("ScenarioChoicePanel> Error could not get scenario number (" + _ScenarioNumberString + ")");
        }

        if(onlyNumber)
        {
            // Keeps characters 1 and 2 only: an entry X12 gives 12.
            _ScenarioNumberString = _ScenarioNumberString.Substring(1, 2);
        }
        return _ScenarioNumberString;
    }

    [Obsolete("Use ScenarioChoicePanel.DisplayScenarioChoice(Battle, ScenarioConstants.BattleModes, ScenarioConstants.Faction) instead.")]
    public void DisplayScenarioChoice(string battleNumber, BattleModes battleMode, Faction faction = Faction.Blue)
    {
        // Builds the battle id by prefixing WB0, so battleNumber 02 looks up WB002.
        this.DisplayScenarioChoice(Battle.Get("WB0" + battleNumber), battleMode, faction);
    }
    #endregion

    #region Init/Update
    /// <summary>
    /// Entry point for showing the panel. Battle and BattleMode are set first because Init_Common
    /// and the mode Init methods read both.
    /// </summary>
    public void DisplayScenarioChoice(Battle battle, BattleModes battleMode, Faction faction = Faction.Blue)
    {
        this.Battle = battle;
        BattleMode = battleMode;

        Init_Common(faction);

        HeadBarPanel _header = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);

        _header.DisplayHeadBar();
        _header.activateRuturnButton(true);
        _header.setCurrentPage(UniSWFPageId.ScenarioChoicePanel);
        
        // Set before the camp switch below and cleared in ShowComplete; clicks that check it are
        // ignored until the fade-in ends.
        m_animationIsRunning = true;
        
        // Init_Common has already stored Red, but the axis handler only acts when the camp is
        // Blue. The camp is therefore set back to Blue so the handler switches to Red and redraws
        // colors, list and map for it.
        if (faction == Faction.Red)
        {
            m_selectedCamp = Faction.Blue;
            AxisCampButtonMouseClick_Common(null);
        }

        ShowAnimation();
    }

    public void HideScenarioChoice()
    {
        m_animationIsRunning = true;
        HideAnimation();
    }

    public override void ShowAnimation()
    {
        // Removing running tweens first stops an unfinished hide fade from working against this
        // one.
        Tweener.removeTweens(m_root);
        ((DisplayObject)m_root).visible = true;
        ((DisplayObject)m_root).alpha = 0.0f;
        // Fades alpha from 0 to 1 over m_transitionTime with a cubic ease-out; ShowComplete runs
        // when the tween ends.
        Hashtable _Param = new Hashtable();
        _Param.Add("time", m_transitionTime);
        _Param.Add("alpha", 1);
        _Param.Add("transition", "easeOutCubic");
        //Defines the method to call once tweening complete
        GUIManager.AddTween(m_root, _Param).OnComplete(new TweenerObj.Callback(ShowComplete));
    }

    public override void ShowComplete()
    {
        // After the fade-in, forces a managed collection and unloads unreferenced Unity assets,
        // then reopens the panel to clicks.
        GC.Collect();
        Resources.UnloadUnusedAssets();
        m_animationIsRunning = false;
    }

    public override void HideAnimation()
    {
        Tweener.removeTweens(m_root);
        ((DisplayObject)m_root).alpha = 1.0f;
        // Mirror of ShowAnimation: fades alpha from 1 to 0, and the base class HideComplete runs
        // when the tween ends.
        Hashtable _Param = new Hashtable();
        _Param.Add("time", m_transitionTime);
        _Param.Add("alpha", 0);
        _Param.Add("transition", "easeOutCubic");
        //Defines the method to call once tweening complete
        GUIManager.AddTween(m_root, _Param).OnComplete(new TweenerObj.Callback(this.HideComplete));
    }

    /// <summary>
    /// Init default values
    /// </summary>
    void Init_Common(Faction faction=Faction.Blue)
    {
        // Set state
        m_selectedCamp = faction;
        // Reset on every display: map state, details hidden, first scroll row selected.
        m_panelState = PanelState.Map;
        ((DisplayObject)m_detailsClip).visible = false;
        // Position 0 is set before RefreshPlayAndBuyButton so the lock check below uses the first
        // row of the list.
        m_scenarioScrollList.ActualPosition = 0;

        ImgContainer _ModeBackground = new ImgContainer(((DisplayObjectContainer)m_root).getChildByName("background") as MovieClip);
        GUIManager.Instance.PlacePanelAtOrigin(_ModeBackground);
        // The background image comes from a folder named after the battle: battle WB002 reads from
        // WB000/WB002/.
        GUIManager.Instance.LoadPictureAsBackground(_ModeBackground, "WB000/" + Battle.ExcelId + "/", "background");
        GUIManager.Instance.ResizePanel(_ModeBackground);

        ImgContainer _Cadenas = new ImgContainer(((DisplayObjectContainer)m_root).getChildByName("cadenas") as MovieClip);
        _Cadenas.AddImage("WB000/WB000/", "Cadenas");

        // Update the Play and Buy Button
        RefreshPlayAndBuyButton();

        // Camp buttons click
        MovieClip _AllyCampButton = ((DisplayObjectContainer)m_root).getChildByName("allyCampButton") as MovieClip;
        // Both camp labels come from keys built from the battle UID padded to three digits: UID 2
        // gives the keys WB000POR002013 and WB000POR002014.
        _AllyCampButton.addEventListener(MouseEvent.CLICK, AllyCampButtonMouseClick_Common);
        MovieClip _CampAlly = ((DisplayObjectContainer)m_root).getChildByName("allyCampButton").getChildByName("campButtonText") as MovieClip;
        TextField _TextAlly = ((DisplayObjectContainer)_CampAlly).getChildByName("text") as TextField;
        _TextAlly.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + Battle.UID.ToString("000")+"013").ToUpper();

        MovieClip _AxeCampButton = ((DisplayObjectContainer)m_root).getChildByName("axisCampButton") as MovieClip;
        _AxeCampButton.addEventListener(MouseEvent.CLICK, AxisCampButtonMouseClick_Common);
        MovieClip _CampAxe = ((DisplayObjectContainer)m_root).getChildByName("axisCampButton").getChildByName("campButtonText") as MovieClip;
        TextField _TextAxe = ((DisplayObjectContainer)_CampAxe).getChildByName("text") as TextField;
        _TextAxe.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + Battle.UID.ToString("000") + "014").ToUpper();

        PortalHelper.Instance.InitSmallAndBigPanelTitle(m_detailsClip);

        #region Scenario Info
        //Allies
        m_infos_Scenario_Ally = new String[6];
        // Entry 0 is a label; entries 1 to 5 are key suffixes that InitDetailsPanel passes on as
        // description items 0 to 4.
        m_infos_Scenario_Ally[0] = "Allies";
        m_infos_Scenario_Ally[1] = "003";
        m_infos_Scenario_Ally[2] = "001";
        m_infos_Scenario_Ally[3] = "002";
        m_infos_Scenario_Ally[4] = "007";
        m_infos_Scenario_Ally[5] = "010";
        //Axes
        m_infos_Scenario_Axe = new String[6];
        m_infos_Scenario_Axe[0] = "Axe";
        m_infos_Scenario_Axe[1] = "006";
        m_infos_Scenario_Axe[2] = "004";
        m_infos_Scenario_Axe[3] = "005";
        m_infos_Scenario_Axe[4] = "007";
        m_infos_Scenario_Axe[5] = "011";

        #endregion

        #region Common infos
        m_infos_Common_Ally = new String[4];
        // With this array, the axis button gets the Axe Normal image and the ally button the Allie
        // Push image; the axe array below reverses both.
        m_infos_Common_Ally[0] = "Axe";
        m_infos_Common_Ally[1] = "Allie";
        m_infos_Common_Ally[2] = "ally";
        m_infos_Common_Ally[3] = "axis";

        m_infos_Common_Axe = new String[4];
        m_infos_Common_Axe[0] = "Allie";
        m_infos_Common_Axe[1] = "Axe";
        m_infos_Common_Axe[2] = "axis";
        m_infos_Common_Axe[3] = "ally";

        // Paints the ally layout whatever faction was passed; DisplayScenarioChoice switches to
        // the axe layout afterwards when the faction is Red.
        Update_Common(m_infos_Common_Ally);
        #endregion


        m_battleModeString = "";

        // The chosen mode is stored on the persistent handler before the mode is built.
        PersistantSceneObjectHandler.Instance.battleMode = m_battleMode;
        // Each mode Init fills m_battleModeString, builds its list and map, and selects the
        // handler's scenarioToHighLight. A mode with no case leaves the label empty and builds
        // nothing.
        switch(m_battleMode)
        {
            case BattleModes.Training:
                this.Init_Training();
                break;
            case BattleModes.Historical:
                this.Init_Historical();
                break;
            case BattleModes.FullBattle:
                this.Init_FullBattle();
                break;
        }

        TextField _BattleTitle = ((DisplayObjectContainer)m_root).getChildByName("battleTitle") as TextField;
        m_battleModeString = m_battleModeString.ToUpper();
        // The title reads battle name, two spaces, >, two spaces, mode label, all upper case.
        _BattleTitle.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + Battle.UID.ToString("000")+"001").Trim().ToUpper() + "  >  " + m_battleModeString; // BATTLE
        ((DisplayObject)m_detailsButton.Root).visible = true;
        ((DisplayObject)m_mapButton.Root).visible = false;
    }

    /// <summary>
    /// Hands per-frame polling to the method for the current mode.
    /// </summary>
    public void LateUpdate_Common()
    {
        switch (m_battleMode)
        {
            case BattleModes.Training:
                LateUpdate_Training();
                break;
            case BattleModes.Historical:
                LateUpdate_Historical();
                break;
            case BattleModes.FullBattle:
                LateUpdate_FullBattle();
                break;
        }

    }

    void AllyCampButtonMouseClick_Common(CEvent mouseEvent)
    {
        // Acts only when switching away from Red and no fade is running, so a click on the camp
        // already selected does nothing.
        if (m_selectedCamp == Faction.Red && !m_animationIsRunning )
        {
            m_selectedCamp = Faction.Blue;
            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
            this.Update_Common(m_infos_Common_Ally);

            switch (m_battleMode)
            {
                case BattleModes.Training:
                    this.AllyCampButtonMouseUp_Training();
                    break;
                case BattleModes.Historical:
                    this.AllyCampButtonMouseUp_Historical();
                    break;
                case BattleModes.FullBattle:
                    this.AllyCampButtonMouseUp_FullBattle();
                    break;
            }
        }

    }

    void AxisCampButtonMouseClick_Common(CEvent mouseEvent)
    {
        // Unlike the ally handler this one does not test m_animationIsRunning;
        // DisplayScenarioChoice relies on that to switch to Red while its fade-in flag is set.
        if (m_selectedCamp == Faction.Blue)
        {
            m_selectedCamp = Faction.Red;
            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
            this.Update_Common(m_infos_Common_Axe);

            switch (m_battleMode)
            {
                case BattleModes.Training:
                    this.AxisCampButtonMouseUp_Training();
                    break;
                case BattleModes.Historical:
                    this.AxisCampButtonMouseUp_Historical();
                    break;
                case BattleModes.FullBattle:
                    this.AxisCampButtonMouseUp_FullBattle();
                    break;
            } 
        }
    }

    /// <summary>
    /// Repaints for m_selectedCamp, which callers set before calling: camp button images from
    /// infos, then one camp color on the right panel, the details background and all four buttons.
    /// </summary>
    void Update_Common(String[] infos)
    {
        Color _Color = PortalHelper.Instance.GetGUICampColor(Battle, m_selectedCamp);


        #region Camps buttons
        // infos[3] names the button that gets the Normal image and infos[2] the one that gets the
        // Push image: with the ally array, axisCampButton gets Mode_Button_Axe_Normal and
        // allyCampButton gets Mode_Button_Allie_Push.
        MovieClip _CampSelected = ((DisplayObjectContainer)m_root).getChildByName(infos[3] + "CampButton") as MovieClip;
        ImgContainer _ContainerSelected = new ImgContainer(((DisplayObjectContainer)_CampSelected).getChildByName("background") as MovieClip);
        _ContainerSelected.AddImage("WB000/" + Battle.ExcelId + "/", "Mode_Button_" + infos[0] + "_Normal");

        MovieClip _Camp = ((DisplayObjectContainer)m_root).getChildByName(infos[2] + "CampButton") as MovieClip;
        ImgContainer _Container = new ImgContainer(((DisplayObjectContainer)_Camp).getChildByName("background") as MovieClip);
        _Container.AddImage("WB000/" + Battle.ExcelId + "/", "Mode_Button_" + infos[1] + "_Push");
        #endregion

        MovieClip _RightPanelBackground = ((DisplayObjectContainer)m_root).getChildByName("rightPanel") as MovieClip;
        _RightPanelBackground.colorTransform = _Color;

        _RightPanelBackground = ((DisplayObjectContainer)m_detailsClip).getChildByName("background") as MovieClip;
        _RightPanelBackground.colorTransform = _Color;

        // buttons
        this.m_detailsButton.SetColor(_Color);
        this.m_mapButton.SetColor(_Color);
        this.m_playButton.SetColor(_Color);
        this.m_buyButton.SetColor(_Color);
    }

    void SetSmallPanel()
    {
        // Prefix is ExcelId, PORSCE0 and two characters of the selected entry. With the characters
        // 05 it ends in PORSCE005, the same form the list builders make from a UID of 5 with the
        // 000 format.
        String _Prefix = this.Battle.ExcelId + "PORSCE0" + GetScenarioNumberString(m_selectedCamp, false, 0 ,true);
     
        PortalHelper.Instance.SetSmallPanel(_Prefix, m_detailsClip, m_selectedCamp);
    }

    void SetGameZone()
    {
        MovieClip _MapContainer;
        // Training reads its own map clip and every other mode the historical one;
        // InitDetailsPanel does not call this in full battle.
        if(m_battleMode == BattleModes.Training)
        {
            _MapContainer = ((DisplayObjectContainer)m_trainingClipMap).getChildByName("mapLight") as MovieClip;
        }
        else
        {
            _MapContainer = ((DisplayObjectContainer)m_historicalClipMap).getChildByName("mapLight") as MovieClip;
        }
        
        // Same key prefix as SetSmallPanel, used to read the camp's fog rectangle parameters.
        String _Prefix = this.Battle.ExcelId + "PORSCE0" + GetScenarioNumberString(m_selectedCamp, false, 0, true);

        ImgContainer Image = new ImgContainer(_MapContainer);
        Image.AddImage("WB000/" + Battle.ExcelId + "/", "Map_Light");

        // The clip rectangle shows only the lit zone of the map. The fog position and size for the
        // camp are read as parameters and divided by the clip's scale to convert them to its own
        // units: a parameter of 200 on a clip scaled 2 gives 100.
        _MapContainer.clipRect = new Rect((PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_FogTopLeftX009))) / _MapContainer.scaleX,
                                          (PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_FogTopLeftY010))) / _MapContainer.scaleY,
                                          (PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_FogWidth012))) / _MapContainer.scaleX,
                                          (PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_FogHeight011))) / _MapContainer.scaleY);
    }

    /// <summary>
    /// Shows play or buy, plus the padlock, depending on whether ExcelId plus the selected
    /// scenario's entry is unlocked.
    /// </summary>
    public void RefreshPlayAndBuyButton()
    {
        String _ScenarioKey = GetScenarioNumberString(m_selectedCamp);
        MovieClip _Cadena = ((DisplayObjectContainer)m_root).getChildByName<MovieClip>("cadenas");

        // In training, SetLockingPlayButton later sets the play button's visibility again from the
        // profile.
        if (LockableContentManager.Instance.IsContentUnlocked(this.Battle.ExcelId + _ScenarioKey) == true)
        {
            ((DisplayObject)m_buyButton.Root).visible = false;
            ((DisplayObject)m_playButton.Root).visible = true;
            ((DisplayObject)_Cadena).visible = false;
        }
        else
        {
            ((DisplayObject)m_buyButton.Root).visible = true;
            ((DisplayObject)m_playButton.Root).visible = false;
            ((DisplayObject)_Cadena).visible = true;
        }
    }

    /// <summary>
    /// Asks the mode choice page to show this battle, then fades this panel out.
    /// </summary>
    public void BackButtonMouseUp()
    {
        ModeChoicePanel _ModeChoicePanel = (ModeChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ModeChoicePanel);
        _ModeChoicePanel.DisplayModeChoice(Battle, false);
        HideScenarioChoice();
        
    }

    private void PlayButtonMouseClick(CEvent mouseEvent)
    {
        // Ignored while a fade runs.
        if (m_animationIsRunning==false)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);

            // Make sure the  button is not locked
            String _ScenarioID = GetScenarioNumberString(m_selectedCamp);
            // Recorded before the lock check, so a purchase attempt also updates it; Init_Training
            // compares it with scenarioToHighLight.
            PersistantSceneObjectHandler.Instance.lastScenarioLaunched = Battle.ExcelId + _ScenarioID;
            if (LockableContentManager.Instance.IsContentUnlocked(Battle.ExcelId + _ScenarioID) == false)
            {
                Debug.Log("ScenarioId to Buy: " + _ScenarioID);

                // Display Popin that invite to unlock the scenario
                PopupAchat _PopupAchat = GUIManager.Instance.GetPage(UniSWFPageId.PopupAchatPanel) as PopupAchat;
                // The popup is shown for two battle ids only; for any other locked battle the
                // click just plays the sound and logs.
                if (_PopupAchat)
                {
                    switch (this.Battle.ExcelId)
                    {
                        case "WB002":
                            // Only this branch catches and logs exceptions thrown by the popup
                            // call.
                            try
                            {
                                _PopupAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"), "com.valrilia.warsandbattles.WB002");
                            }
                            catch (Exception e)
                            {
                                Debug.Log(e.Message);
                            }
                            break;
                        case "WB007":
                            _PopupAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"), "com.valrilia.warsandbattles.WB007");
                            break;
                    }
                }
            }
            else
            {
                Debug.Log("ScenarioId to Play: " + _ScenarioID);

                // True only in training from the fourth row on: position 3 gives true, position 2
                // gives false.
                PersistantSceneObjectHandler.Instance.m_writeReviewScenarioCondition = ( m_battleMode == BattleModes.Training && !(m_scenarioScrollList.ActualPosition < 3) );

                // Launches only an entry longer than one character that contains an S; any other
                // unlocked entry does nothing past this point.
                if (_ScenarioID.Length > 1 && _ScenarioID.Contains("S"))
                {
                    Debug.Log("Launching scenario : " + _ScenarioID);
                    PersistantSceneObjectHandler.Instance.ScenarioId = _ScenarioID;
                    // Battle, scenario id and factions are stored on shared objects before the
                    // game scene loads, since this panel is left behind.
                    GameRules.Entity.Battle.Current = this.Battle;

                    // Temp init before org
                    PersistantSceneObjectHandler.Instance.m_scenarioData = null;
                    // Clears previous scenario data and sets the AI state to Play for the new
                    // game.
                    PersistantSceneObjectHandler.Instance.m_currentIaState = IaState.Play;

                    // The AI faction is always the one opposite the player's.
                    if (m_selectedCamp == Faction.Blue)
                    {
                        PersistantSceneObjectHandler.Instance.PlayerFaction = Faction.Blue;
                        PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = Faction.Red;
                    }
                    else
                    {
                        PersistantSceneObjectHandler.Instance.PlayerFaction = Faction.Red;
                        PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = Faction.Blue;
                    }

                    LoadingScreen _pLoadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);

                    Dictionary<String, String> _pNewParams = new Dictionary<string, string>
                    {
                        { "Portal Battle",    Battle.Current.ExcelId},
                        { "Portal Scenario",  Battle.Current.ExcelId + PersistantSceneObjectHandler.Instance.ScenarioId },
                        { "Portal Camp",      PersistantSceneObjectHandler.Instance.PlayerFaction.ToString() },
                    };

                    // Logs the launch with battle, scenario and camp to the analytics manager,
                    // then closes the portal duration timed event.
                    WBFlurryManager.Instance.LogEvent("Portal Launch", false, _pNewParams);

                    // Stopping Portal timer in Flurry 
                    WBFlurryManager.Instance.EndTimedEvent("Portal Duration");

                    _pLoadingScreen.InitializeTips(Battle.Current.ExcelId);
                    // A new game, not a save. m_won is cleared so a later Init_Training sees only
                    // the result of the game about to start.
                    PersistantSceneObjectHandler.Instance.LoadingFromSave = false;
                    PersistantSceneObjectHandler.Instance.m_won = false;
                    // Loads the GameScenario scene with an allied or axis transition matching the
                    // camp.
                    _pLoadingScreen.DisplayTransitionScene("GameScenario", false, (m_selectedCamp == Faction.Blue  ? TransitionManager.TransitionType.Allies  : TransitionManager.TransitionType.Axe));
                }
            }
        }
    }

    #region Details Panel
    /// <summary>
    /// Set & Display the details panel & the map
    /// </summary>
    protected void InitDetailsPanel()
    {
        // Copies entries 1 to 5 of the camp's scenario info array: item 0 goes to SetBigPanel,
        // items 1 to 3 to SetDetailPanelTexts, and item 4 forms the teasing key.
        String[] _DescriptionString = new String[5];

        if (m_selectedCamp == Faction.Blue)
        {
            _DescriptionString[0] = this.m_infos_Scenario_Ally[1];
            _DescriptionString[1] = this.m_infos_Scenario_Ally[2];
            _DescriptionString[2] = this.m_infos_Scenario_Ally[3];
            _DescriptionString[3] = this.m_infos_Scenario_Ally[4];
            _DescriptionString[4] = this.m_infos_Scenario_Ally[5];
        }
        else
        {
            _DescriptionString[0] = this.m_infos_Scenario_Axe[1];
            _DescriptionString[1] = this.m_infos_Scenario_Axe[2];
            _DescriptionString[2] = this.m_infos_Scenario_Axe[3];
            _DescriptionString[3] = this.m_infos_Scenario_Axe[4];
            _DescriptionString[4] = this.m_infos_Scenario_Axe[5];
        }
        Scenario _ScenarioData = GetSelectedScenario();
        // Set Details panel

        PortalHelper.Instance.SetDetailPanelTexts(_DescriptionString[1], _DescriptionString[2], _DescriptionString[3], m_detailsClip, "WBCOMB", _ScenarioData);
        PortalHelper.Instance.SetBigPanel(GetSelectedScenario(), _DescriptionString[0], m_detailsClip);

        // Teasing
        TextField _Teasing = ((DisplayObjectContainer)m_root).getChildByName<TextField>("teasing");
        // Teasing key is WBCOMB, the scenario ExcelId without its first three characters, then
        // item 4: an id ABCDEF with the ally array gives WBCOMBDEF010.
        _Teasing.text = LocalstringManager.Instance.GetLocalstring(("WBCOMB" + _ScenarioData.ExcelId.Substring(3)) + _DescriptionString[4]);

        // Set the stars and the score
        SetStars();
        // Stars, score and small panel each read the selected scenario, so the scroll position
        // must be final before this method runs.
        SetScore();
        SetSmallPanel();

        // need not update map in full battle
        if (m_battleMode != BattleModes.FullBattle)
        {
            // Full battle has no lit map zone to draw.
            SetGameZone();
        }


    }

    private void DetailsButtonMouseClick(CEvent mouseEvent)
    {
        if (m_animationIsRunning==false)
        {
            // Value 0 is PanelState.Map, so this branch goes from map to details.
            if ((int)m_panelState == 0)
            {
                WBFlurryManager.Instance.LogEvent("Portal Scenario Details Button");
                GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.ZoomIn);
                m_panelState = PanelState.Details;
                // Full battle hides its whole mode clip, while the other modes hide only their map
                // panel.
                switch (m_battleMode)
                {
                    case BattleModes.Training:
                        ((DisplayObject)m_trainingClipMap).visible = false;
                        break;
                    case BattleModes.Historical:
                        ((DisplayObject)m_historicalClipMap).visible = false;
                        break;
                    case BattleModes.FullBattle:
                        ((DisplayObject)m_fullBattleClip).visible = false;
                        break;
                }
                ((DisplayObject)m_detailsClip).visible = true;

                ((DisplayObject)m_detailsButton.Root).visible = false;
                ((DisplayObject)m_mapButton.Root).visible = true;

            }
            else
            {
                // Back from details to the map: the reverse of the branch above.
                GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.ZoomOut);
                m_panelState = PanelState.Map;
                switch (m_battleMode)
                {
                    case BattleModes.Training:
                        ((DisplayObject)m_trainingClipMap).visible = true;
                        break;
                    case BattleModes.Historical:
                        ((DisplayObject)m_historicalClipMap).visible = true;
                        break;
                    case BattleModes.FullBattle:
                        ((DisplayObject)m_fullBattleClip).visible = true;
                        break;
                }
                ((DisplayObject)m_detailsClip).visible = false;

                ((DisplayObject)m_detailsButton.Root).visible = true;
                ((DisplayObject)m_mapButton.Root).visible = false;
            }
        }
    }

    /// <summary>
    /// Reinit onStageUP
    /// </summary>
    public override void StageUp()
    {
        // Forwards the stage-up event to the four buttons made in CreateUI.
        m_playButton.StageUp();
        m_buyButton.StageUp();
        m_detailsButton.StageUp();
        m_mapButton.StageUp();
    }
    #endregion

    #region Full Battle
    void Init_FullBattle()
    {
        this.m_battleModeString = LocalstringManager.Instance.GetLocalstring("WB000PORGEN009"); // FULL BATTLE

        // Row titles use entry 2 of the camp's scenario info array.
        if (m_selectedCamp == Faction.Blue)
        {
            Update_FullBattle(m_infos_Scenario_Ally[2]);
        }
        else
        {
            Update_FullBattle(m_infos_Scenario_Axe[2]);
        }

        List<String> scenarioList = PortalHelper.Instance.getScenarioList(BattleModes.FullBattle, Battle, m_selectedCamp);
        // Selects the row of the handler's scenarioToHighLight; List.IndexOf returns -1 when it is
        // absent, and setPosition receives that value as is.
        m_scenarioScrollList.setPosition(scenarioList.IndexOf(PersistantSceneObjectHandler.Instance.scenarioToHighLight)); 
        // Makes the next LateUpdate redraw the details for the selected row.
        m_scenarioScrollList.PositionHasChanged = true;//Update the scenario menu panel detail
        // Re-applies the mode clip visibility for full battle.
        BattleMode = BattleModes.FullBattle;
    }

    void LateUpdate_FullBattle()
    {
        if (this.m_scenarioScrollList != null)
        {
            this.m_scenarioScrollList.Update();
            // The flag is cleared before redrawing so one position change causes one redraw.
            if (this.m_scenarioScrollList.PositionHasChanged)
            {
                this.m_scenarioScrollList.PositionHasChanged = false;
                this.InitDetailsPanel();
            }
        }
    }

    void AllyCampButtonMouseUp_FullBattle()
    {
        this.Update_FullBattle(m_infos_Scenario_Ally[2]);
        this.m_scenarioScrollList.SetOffsetPosition();
       
    }

    void AxisCampButtonMouseUp_FullBattle()
    {
        this.Update_FullBattle(m_infos_Scenario_Axe[2]);
        this.m_scenarioScrollList.SetOffsetPosition();
    }

    /// <summary>
    /// Rebuilds the full battle rows: one line per scenario titled from WBCOMB, the scenario
    /// ExcelId tail and title; then the camp's map image and the details panel.
    /// </summary>
    void Update_FullBattle(String title)
    {
        Int32 _NumberOfScenario = PortalHelper.Instance.getNbScenario(m_battleMode, Battle);
        m_scenarioScrollList.Clear();

        PortalHelper.Instance.ClearTextFilters(m_scenarioTexts);
        ScenarioScrollListText _ScenarioScrollListText = null;

        for (Int32 i = 0; i < _NumberOfScenario; ++i)
        {
            // Row i is tied to scroll list index i, which GetScenario(i) and ActualPosition both
            // use.
            _ScenarioScrollListText = new ScenarioScrollListText(m_scenarioScrollListTextClipName, true, m_scenarioScrollList, i);
            // hide the paper strip
            MovieClip _SpacingBox = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("spacingBox") as MovieClip;
            // The spacing box is hidden by alpha, not visibility.
            _SpacingBox.alpha = 0.0f;

            TextField _Text = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("text") as TextField;
            _Text.text = LocalstringManager.Instance.GetLocalstring(("WBCOMB" + GetScenario(i).ExcelId.Substring(3)) + title);

            m_scenarioScrollList.AddItem(_ScenarioScrollListText, 0.0f, ScrollList.ScrollListDirection.Vertical);
            m_scenarioTexts.Add(_ScenarioScrollListText);
        }
        String _MapColorString;
        if ( m_selectedCamp == Faction.Blue )
        {
            _MapColorString = "Allie";
        }
        else
        {
            _MapColorString = "Axe";
        }
        ImgContainer _Map = new ImgContainer(((DisplayObjectContainer)m_fullBattleClip).getChildByName("map") as MovieClip);
        // The map image name ends in Allie for Blue and Axe otherwise.
        _Map.AddImage("WB000/" + Battle.ExcelId + "/", "Mode_Container_History_Map_" + _MapColorString);

        InitDetailsPanel();
    }
    #endregion

    #region Historical
    void Init_Historical()
    {
        this.m_battleModeString = LocalstringManager.Instance.GetLocalstring("WB000PORGEN008"); // HISTORICAL

        // The historical map panel is shown and the sample button inside it hidden; real buttons
        // are created below.
        m_historicalClipMap = ((DisplayObjectContainer)m_historicalClip).getChildByName("mapPanel") as MovieClip;
        ((DisplayObject)m_historicalClipMap).visible = true;

        // Hide the sample button
        MovieClip _MapButtons = (MovieClip)((DisplayObjectContainer)m_historicalClipMap).getChildByName("mapButtonCircle");
        ((DisplayObject)_MapButtons).visible = false;

        // Clips the map panel to its own position and source size.
        m_historicalClipMap.clipRect = new Rect(m_historicalClipMap.x, m_historicalClipMap.y, m_historicalClipMap.srcWidth, m_historicalClipMap.srcHeight);
        MovieClip _Holder = ((DisplayObjectContainer)m_historicalClipMap).getChildByName("map") as MovieClip;
        ImgContainer _Image = new ImgContainer(_Holder);
        _Image.AddImage("WB000/" + Battle.ExcelId + "/", "Map");

        // Ratios of the holder's size after the map image is added to its source size: a holder
        // 400 wide from a 200-wide source gives 2.
        m_mapRatioY = _Holder.height / _Holder.srcHeight;
        m_mapRatioX = _Holder.width / _Holder.srcWidth;

        // Add scenario buttons
        MapButton _MapButton = null;
        // Container of buttons
        MovieClip _MapButtonContainer = (MovieClip)((DisplayObjectContainer)m_historicalClipMap).getChildByName("mapButtonPanel");
        // Old buttons are removed from the panel and unloaded, then one is made per scenario in
        // order, so child index equals scenario index.
        _MapButtonContainer.removeAllChildren();

        UnloadMapButtons();

        // Loop to create scenario buttons
        for (Int32 i = 0; i < PortalHelper.Instance.getNbScenario(m_battleMode, Battle); ++i)
        {

            // Each button gets its index; the number label phyl is hidden in historical mode,
            // while training fills it.
            _MapButton = new MapButton(m_mapButtonClipName, i);
            ((DisplayObjectContainer)_MapButton).getChildByName("phyl").visible = false; //Hide phyl "numberText"
            (_MapButtonContainer).addChild(_MapButton);

            m_mapButtons.Add(_MapButton);
        }

        if (m_selectedCamp == Faction.Blue)
        {
            this.Update_Historical(m_infos_Scenario_Ally[2]);
        }
        else
        {
            this.Update_Historical(m_infos_Scenario_Axe[2]);
        }
        // Re-applies the mode clip visibility for historical.
        BattleMode = BattleModes.Historical;

        // Update the location of the scenario in the scrollist
        List<String> scenarioList = PortalHelper.Instance.getScenarioList(BattleModes.Historical, Battle, m_selectedCamp);
        // Same selection as in full battle: IndexOf gives -1 when the highlighted id is not in the
        // list.
        m_scenarioScrollList.setPosition(scenarioList.IndexOf(PersistantSceneObjectHandler.Instance.scenarioToHighLight));
        m_scenarioScrollList.PositionHasChanged = true;//Update the scenario menu panel detail
    }

    void LateUpdate_Historical()
    {
        if (this.m_scenarioScrollList != null)
        {
            this.m_scenarioScrollList.Update();
            // On a position change, map button icons are redrawn before the details panel.
            if(this.m_scenarioScrollList.PositionHasChanged)
            {
                this.m_scenarioScrollList.PositionHasChanged = false;
                this.SetMapButtons(); //Update the map zoom
                this.InitDetailsPanel(); //Update the scenario menu panel detail
            }
        }
    }

    void AllyCampButtonMouseUp_Historical()
    {
        this.Update_Historical(this.m_infos_Scenario_Ally[2]);
        this.m_scenarioScrollList.SetOffsetPosition();
    }

    void AxisCampButtonMouseUp_Historical()
    {
        this.Update_Historical(this.m_infos_Scenario_Axe[2]);
        this.m_scenarioScrollList.SetOffsetPosition();
    }

    /// <summary>
    /// Rebuilds rows and places each map button for the camp. The parameter key prefix is ExcelId,
    /// PORSCE and the UID padded to three digits, so battle WB002 with UID 7 gives WB002PORSCE007.
    /// </summary>
    void Update_Historical(String titleCode)
    {
        Int32 _NumberOfScenario = PortalHelper.Instance.getNbScenario(m_battleMode, Battle);

        m_scenarioScrollList.Clear();
        
        PortalHelper.Instance.ClearTextFilters(m_scenarioTexts);
        ScenarioScrollListText _ScenarioScrollListText = null;

        
        for (Int32 i = 0; i < _NumberOfScenario; ++i)
        {
            Scenario _Scenario = this.GetScenario(i);


            _ScenarioScrollListText = new ScenarioScrollListText(m_scenarioScrollListTextClipName, true, m_scenarioScrollList, i);
            // hide the paper strip
            MovieClip _SpacingBox = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("spacingBox") as MovieClip;
            _SpacingBox.alpha = 0.0f;

            TextField _Text = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("text") as TextField;
            _Text.text = LocalstringManager.Instance.GetLocalstring(("WBCOMB" + _Scenario.ExcelId.Substring(3)) + titleCode);

            m_scenarioScrollList.AddItem(_ScenarioScrollListText, 0.0f, ScrollList.ScrollListDirection.Vertical);
            m_scenarioTexts.Add(_ScenarioScrollListText);
            
            // Update the Scenario position on the map
            MovieClip _MapButton = ((DisplayObjectContainer)m_historicalClipMap).getChildByName("mapButtonPanel").getChildAt(i) as MovieClip;
            String _Prefix = _Scenario.Battle.ExcelId+"PORSCE"+_Scenario.UID.ToString("000");
            
            // Set coordinates
            _MapButton.x = PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Coordx002));
            _MapButton.y = PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Coordy003));
        }

        
        // Icons first, so the selected row's button shows Push, then the details.
        SetMapButtons();
        InitDetailsPanel();
    }

    /// <summary>
    /// Set the stars for growing level looking panel
    /// </summary>
    void SetStars()
    {
        // Star groups for difficulty and duration, filled from the selected scenario's camp
        // parameters.
        MovieClip _DifficultyGroup = ((DisplayObjectContainer)m_root).getChildByName("difficulty") as MovieClip;
        MovieClip _DurationGroup = ((DisplayObjectContainer)m_root).getChildByName("duration") as MovieClip;

        Scenario _Scenario = GetSelectedScenario();
        String _Prefix = _Scenario.Battle.ExcelId+"PORSCE"+_Scenario.UID.ToString("000");

        PortalHelper.Instance.SetStarsGroup(_DifficultyGroup, PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Difficulty007)));
        PortalHelper.Instance.SetStarsGroup(_DurationGroup, PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Duration008)));
    }

    /// <summary>
    /// Set best record score and type of victory
    /// </summary>
    void SetScore()
    {
        TextField _Score = ((DisplayObjectContainer)m_detailsClip).getChildByName("score") as TextField;
        // These defaults stay when there is no profile or no record for the key.
        _Score.text = "0";

        _Score = ((DisplayObjectContainer)m_detailsClip).getChildByName("scoreLegend") as TextField;
        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN036");

        // Record key is the scenario ExcelId plus the camp's faction key, so each camp keeps its
        // own best result.
        String _Key = GetSelectedScenario().ExcelId + ScenarioLogic.GetFactionKey(m_selectedCamp);

        WBProfile _Profile = WBProfileManager.Instance.CurrentProfile;
        if (_Profile != null)
        {
            ScenarioVictory _Victory = null;
            if (_Profile.ScoreList.TryGetValue(_Key, out _Victory))
            {
                _Score = ((DisplayObjectContainer)m_detailsClip).getChildByName("score") as TextField;
                _Score.text = _Victory.Score.ToString();

                _Score = ((DisplayObjectContainer)m_detailsClip).getChildByName("scoreLegend") as TextField;

                // One legend per victory type; a loss also replaces the score with a dash.
                switch (_Victory.VictoryType)
                {
                    case ScenarioLogic.EndGameType.Decisive_victory:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN031");
                        break;
                    case ScenarioLogic.EndGameType.Tactical_victory:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN032");
                        break;
                    case ScenarioLogic.EndGameType.Minor_victory:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN033");
                        break;
                    case ScenarioLogic.EndGameType.Loose:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN034");
                        _Score = ((DisplayObjectContainer)m_detailsClip).getChildByName("score") as TextField;
                        _Score.text = "-";
                        break;
                    case ScenarioLogic.EndGameType.Draw:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN035");
                        break;
                    default:
                        _Score.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN036");
                        break;
                }
            }
        }
    }

    #region Map buttons
    /// <summary>
    /// Redraws historical map buttons: icon by best recorded result, Push images on the selected
    /// one, inner circle tinted with ValidateColor.
    /// </summary>
    private void SetMapButtons()
    {
        String _PostFix = "_Flag";
        String _Push = String.Empty;
        ImgContainer _Image;

        // Container of buttons
        MovieClip _MapButtonContainer = (MovieClip)((DisplayObjectContainer)m_historicalClipMap).getChildByName("mapButtonPanel");

        Color _InnerCircleColor = PortalHelper.Instance.ValidateColor;

        for (Int32 i = 0; i < PortalHelper.Instance.getNbScenario(m_battleMode, Battle); ++i)
        {
            _PostFix = "_Flag";
            _Push = String.Empty;

            // Test if the scenario is won
            String _Key = GetScenario(i).ExcelId + ScenarioLogic.GetFactionKey(m_selectedCamp);
            ScenarioVictory _Victory;
            if ( WBProfileManager.Instance.CurrentProfile.ScoreList.TryGetValue ( _Key , out _Victory ) )
            {
                // A loss, a draw or no record keeps the flag icon.
                switch ( _Victory.VictoryType )
                {
                    case ScenarioLogic.EndGameType.Minor_victory:
                        _PostFix = ("_Medal_Bronze");
                        break;
                    case ScenarioLogic.EndGameType.Tactical_victory:
                        _PostFix = ("_Medal_Silver");
                        break;
                    case ScenarioLogic.EndGameType.Decisive_victory:
                        _PostFix = ("_Medal_Gold");
                        break;
                }
            }

            // Only the button of the selected row uses the Push image variants.
            if (i == m_scenarioScrollList.ActualPosition)
            {
                _Push = "_Push";
            }

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("icon") as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton" + _PostFix + _Push);

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("innerCircle") as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton_Inner_Circle" + _Push, false, true, false, _InnerCircleColor);

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("outerCircle") as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton_Outer_Circle" + _Push);

        }
    }

    public void UpdateHistoricalMapButtons(Int32 index)
    {
        // Only moves the scroll list; map and details are redrawn by LateUpdate once the list
        // reports PositionHasChanged.
        m_scenarioScrollList.setPosition(index); //if the map button is clicked
    }
    #endregion
    #endregion

    #region Training
    /// <summary>
    /// Read by SetLockingPlayButton; nothing in this class sets it.
    /// </summary>
    public Boolean UnlockedScenarios
    {
        get
        {
            return m_unlockedScenarios;
        }

        set
        {
            m_unlockedScenarios = value;
        }
    }

    void Init_Training()
    {
        this.m_battleModeString = LocalstringManager.Instance.GetLocalstring("WB000PORGEN007"); // TRAINING
        // Button count comes from the same getNbScenario that Update_Training and SetMapButtonIcon
        // use.
        Int32 _NumberOfScenario = PortalHelper.Instance.getNbScenario(m_battleMode, Battle);
        
        m_trainingClipMap = ((DisplayObjectContainer)m_trainingClip).getChildByName("mapPanel") as MovieClip;
        ((DisplayObject)m_trainingClipMap).visible = true;

        // need rasterize features
        m_trainingClipMap.clipRect = new Rect(m_trainingClipMap.x, m_trainingClipMap.y, m_trainingClipMap.srcWidth, m_trainingClipMap.srcHeight);
        
        MovieClip _Holder = ((DisplayObjectContainer)m_trainingClipMap).getChildByName("map") as MovieClip;
        ImgContainer _Image = new ImgContainer(_Holder);
        _Image.AddImage("WB000/" + Battle.ExcelId + "/", "Map");

        // Ratios of the holder's size after the map image is added to its source size.
        m_mapRatioY = _Holder.height / _Holder.srcHeight;
        m_mapRatioX = _Holder.width / _Holder.srcWidth;

        // Add scenario buttons
        MapButton _MapButton = null;

        // Container of buttons
        MovieClip _MapButtonContainer = (MovieClip)((DisplayObjectContainer)m_trainingClipMap).getChildByName("mapButtonPanel");
        // Old buttons are removed and unloaded before one per scenario is made in order, so child
        // index equals scenario index.
        _MapButtonContainer.removeAllChildren();
   
        UnloadMapButtons();

        // Loop to create scenario buttons
        for (Int32 i = 0; i < _NumberOfScenario; ++i)
        {
            _MapButton = new MapButton(m_mapButtonClipName, i);

            ( _MapButtonContainer ).addChild ( _MapButton );
            
            m_mapButtons.Add(_MapButton);
        }


        // Update_Training needs the buttons made above because it places them by child index.
        Update_Training();
        SetMapButtonIcon();
        
        PersistantSceneObjectHandler _ScenarioHandler = PersistantSceneObjectHandler.Instance;
        List<String> scenarioList = PortalHelper.Instance.getScenarioList(BattleModes.Training, Battle, m_selectedCamp);
        // IndexOf gives -1 when the highlighted id is not in the list; PositionHasChanged forces a
        // redraw on the next LateUpdate.
        m_scenarioScrollList.setPosition(scenarioList.IndexOf(_ScenarioHandler.scenarioToHighLight)); //Update the scenario menu panel detail
        m_scenarioScrollList.PositionHasChanged = true;
		
		
        // The purchase popup opens only when the last game was won, the highlighted scenario is
        // the last row, the battle itself is locked, and the highlighted id equals the last one
        // launched.
        if(_ScenarioHandler.m_won 
            && scenarioList.IndexOf(_ScenarioHandler.scenarioToHighLight) == scenarioList.Count-1 
            && LockableContentManager.Instance.IsContentUnlocked(this.Battle.ExcelId) == false 
            && _ScenarioHandler.lastScenarioLaunched == _ScenarioHandler.scenarioToHighLight)
        {
            PopupAchat _PopupAchat = GUIManager.Instance.GetPage(UniSWFPageId.PopupAchatPanel) as PopupAchat;
            // The product id is a fixed prefix followed by the battle's ExcelId.
            _PopupAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"), "com.valrilia.warsandbattles." + this.Battle.ExcelId);
        }

        BattleMode = BattleModes.Training;
        // Hides the sample button; the real buttons were created above.
        MovieClip _MapBackground = ((DisplayObjectContainer)m_trainingClipMap).getChildByName("mapButtonCircle") as MovieClip;
        _MapBackground.visible = false;
    }

    void LateUpdate_Training()
    {
        #region Scenario
        if (this.m_scenarioScrollList != null)
        {
            this.m_scenarioScrollList.Update();
            if (this.m_scenarioScrollList.PositionHasChanged)
            {
                this.m_scenarioScrollList.PositionHasChanged = false;
                // Icons, play button lock and details are redrawn in that order.
                this.SetMapButtonIcon(); //Update the map zoom
                this.SetLockingPlayButton(); // Locking the play button if the  scenario is not unlocked
                this.InitDetailsPanel(); //Update the scenario menu panel detail
            }
        }
        #endregion


    }

    void AllyCampButtonMouseUp_Training()
    {
        // Both camps rebuild the same way, since training rows do not use the camp info arrays.
        this.Update_Training();
        this.m_scenarioScrollList.SetOffsetPosition();
    }

    void AxisCampButtonMouseUp_Training()
    {
        this.Update_Training();
        this.m_scenarioScrollList.SetOffsetPosition();
    }

    /// <summary>
    /// Rebuilds training rows and places each map button from the camp's coordinate parameters,
    /// then refreshes icons, play button and details.
    /// </summary>
    void Update_Training()
    {
        Int32 _NumberOfScenario = PortalHelper.Instance.getNbScenario(m_battleMode, Battle);

        #region Scenario Scroll List
        m_scenarioScrollList.Clear();

        PortalHelper.Instance.ClearTextFilters(m_scenarioTexts);
        ScenarioScrollListText _ScenarioScrollListText = null;


        for (Int32 i = 0; i < _NumberOfScenario; ++i)
        {
            Scenario _Scenario = this.GetScenario(i);


            _ScenarioScrollListText = new ScenarioScrollListText(m_scenarioScrollListTextClipName, true, m_scenarioScrollList, i);
            // hide the paper strip
            MovieClip _SpacingBox = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("spacingBox") as MovieClip;
            _SpacingBox.alpha = 0.0f;

            TextField _Text = ((DisplayObjectContainer)_ScenarioScrollListText).getChildByName("text") as TextField;
            // The title suffix is 001 for both camps, unlike the historical builder, which takes
            // entry 2 (001 for allies, 004 for axis).
            _Text.text = LocalstringManager.Instance.GetLocalstring( "WBCOMB" + _Scenario.ExcelId.Substring(3) + "001");

            m_scenarioScrollList.AddItem(_ScenarioScrollListText, 0.0f, ScrollList.ScrollListDirection.Vertical);
            m_scenarioTexts.Add(_ScenarioScrollListText);

            // Update the Scenario position on the map
            MovieClip _MapButton = ((DisplayObjectContainer)m_trainingClipMap).getChildByName("mapButtonPanel").getChildAt(i) as MovieClip;
            // Same parameter key form as the historical builder: ExcelId, PORSCE, UID padded to
            // three digits.
            String _Prefix = _Scenario.Battle.ExcelId+"PORSCE" + _Scenario.UID.ToString("000");

            // Set coordinates
            _MapButton.x = PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Coordx002));
            _MapButton.y = PortalHelper.Instance.ParametersData.GetParameterInt(_Prefix, PortalHelper.Instance.getEnumValue(m_selectedCamp, PORSCE.e_Coordy003));
        }

        #endregion

        SetMapButtonIcon();
        SetLockingPlayButton();
   
        this.InitDetailsPanel();
    }

    /// <summary>
    /// Draws each training map button: flag or medal icon, Push variants on the selected row,
    /// tints, and a number label.
    /// </summary>
    private void SetMapButtonIcon()
    {
        MovieClip _MapButtonContainer = (MovieClip)((DisplayObjectContainer)m_trainingClipMap).getChildByName("mapButtonPanel");
        ImgContainer _Image;

        Int32 _NumberOfScenario = PortalHelper.Instance.getNbScenario(m_battleMode, Battle);

        String _Push;
        String _Icon = String.Empty;

        Color _FactionColor = new Color();
        Color _InnerCircleColor = new Color();
        // Starts true, so button 0 is drawn with the faction color.
        Boolean _IsVictoryAvail = true;

        for (Int32 i = 0; i < _NumberOfScenario; ++i)
        {
            Scenario _Scenario = this.GetScenario(i);
            _Push = String.Empty;
            _Icon = "_Flag";

            //check if we should highligth a scenario
            if (i == m_scenarioScrollList.ActualPosition)
            {
                // Only the selected row gets the Push image variants.
                _Push = "_Push";

                // Set inner & outer circle color to transparent
                _InnerCircleColor = new Color();
            }


            // Select the faction color
            if(_IsVictoryAvail)
            {
                // The tint for button i reads _IsVictoryAvail as left by button i-1, because the
                // badge lookup below updates it only after the colors are chosen. If button 0 has
                // a medal and button 1 none, button 1 gets the faction color and button 2 the gray
                // icon.
                _FactionColor = PortalHelper.Instance.GetGUICampColor(Battle, m_selectedCamp);
                _InnerCircleColor = new Color();
            }
            else
            {
                _FactionColor = new Color();
                _InnerCircleColor = Color.gray;
            }
            
            // Set the badge
            String _Key = _Scenario.ExcelId + ScenarioLogic.GetFactionKey(m_selectedCamp);
            ScenarioVictory _Victory;
            // Only a minor, tactical or decisive victory leaves _IsVictoryAvail true; any other
            // result or no record sets it false.
            if ( WBProfileManager.Instance.CurrentProfile.ScoreList.TryGetValue ( _Key ,out _Victory ) )
            {
                switch ( _Victory.VictoryType )
                {
                    case ScenarioLogic.EndGameType.Minor_victory:
                        _IsVictoryAvail = true;
                        _Icon = "_Medal_Bronze";
                        break;
                    case ScenarioLogic.EndGameType.Tactical_victory:
                        _IsVictoryAvail = true;
                        _Icon = "_Medal_Silver";
                        break;
                    case ScenarioLogic.EndGameType.Decisive_victory:
                        _IsVictoryAvail = true;
                        _Icon = "_Medal_Gold";
                        break;
                    default:
                        _IsVictoryAvail = false;
                        break;
                }
            }
            else
            {
                _IsVictoryAvail = false;
            }

                

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("icon") as MovieClip);
            // The icon is tinted with _InnerCircleColor (gray or the zero color) and the inner
            // circle with _FactionColor.
            _Image.AddImage("WB000/WB000/", "MapButton"+_Icon+_Push, false, true, false, _InnerCircleColor);

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("innerCircle") as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton_Inner_Circle" + _Push, false, true, false, _FactionColor);

            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("outerCircle") as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton_Outer_Circle" + _Push);

            // Icon number
            _Image = new ImgContainer(((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("phyl").getChildByName("icon")as MovieClip);
            _Image.AddImage("WB000/WB000/", "MapButton_Phyl");

            TextField _Text = ((DisplayObjectContainer)_MapButtonContainer).getChildAt(i).getChildByName("phyl").getChildByName("text")as TextField;
            // The label is 1-based: button 0 shows 1.
            _Text.text = ((i+1).ToString());
        }

    }

    /// <summary>
    /// Shows the play button when m_unlockedScenarios is set; otherwise asks the current profile
    /// whether the selected scenario is unlocked for the camp. It reads the clip from m_root
    /// directly, not through m_playButton.
    /// </summary>
    public void SetLockingPlayButton()
    {
        MovieClip _PlayButton = ((DisplayObjectContainer)m_root).getChildByName("playButton") as MovieClip;

        if (m_unlockedScenarios == true)
        {
            ((DisplayObject)_PlayButton).visible = true;
        }
        else
        {
            ((DisplayObject)_PlayButton).visible = WBProfileManager.Instance.CurrentProfile.IsScenarioUnlocked(GetSelectedScenario( ), m_selectedCamp);
        }

        
    }

    public void UpdateTrainingMapButtons(Int32 index)
    {
        // Only moves the scroll list; LateUpdate_Training redraws icons, lock and details once the
        // list reports the change.
        m_scenarioScrollList.setPosition(index); //if the map button is clicked
    }
    #endregion

    #endregion
}
