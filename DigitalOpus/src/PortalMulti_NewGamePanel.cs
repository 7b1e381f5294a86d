/*
 * Runs the multiplayer "new game" panel. It has three filter lists (battle, mode, camp) and a
 * scenario list, and from the chosen row it asks the client to create a game. DisplayNewGamePanel
 * turns caller indexes into rows, and Init rebuilds the whole UI and fills the lists in dependency
 * order. LateUpdate then polls each list's PositionHasChanged flag and rebuilds only what depends
 * on it. m_animationIsRunning is shared by the fade tweens and the create click, so clicks are
 * ignored while a fade is in progress.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PortalMulti_NewGamePanel : GuiUniSWF
{
    /// <summary>
    /// The panel clip becomes m_root; scenario rows use the second clip and all three filter lists
    /// use the third.
    /// </summary>
    private const string m_scenarioChoicePanelClipName = "Swf/Portal/PortalMulti_NewGamePanel.swf:PortalMulti_NewGamePanel";
    private const string m_scenarioScrollListTextClipName = "Swf/Portal/PortalMulti_NewGamePanel.swf:ScenarioScrollListText";
    private const string m_filterScrollListTextClipName = "Swf/Portal/PortalMulti_NewGamePanel.swf:FilterScrollListText";
    
    /// <summary>
    /// Battle and scenario rows carry a Link string that the Selected* methods read back. Mode and
    /// camp rows have no link and are decoded from their row position alone.
    /// </summary>
    private ScenarioScrollList m_battleFilterScrollList;
    private ScenarioScrollList m_modeFilterScrollList;
    private ScenarioScrollList m_campFilterScrollList;
    private ScenarioScrollList m_scenarioScrollList;

    private GenericColoredTwoStateButton m_createButton;

    /// <summary>
    /// Each list keeps the rows it created, so ClearTextFilters can release the old rows before
    /// that list is refilled.
    /// </summary>
    private List<ScenarioScrollListText> m_battleFilterTexts = new List<ScenarioScrollListText>();
    private List<ScenarioScrollListText> m_modeFilterTexts = new List<ScenarioScrollListText>();
    private List<ScenarioScrollListText> m_campFilterTexts = new List<ScenarioScrollListText>();
    private List<ScenarioScrollListText> m_scenarioTexts = new List<ScenarioScrollListText>();

    /// <summary>
    /// Pending preselection: "0" means none. m_whenSetPosition counts how many rebuilds have
    /// matched it; see the switch in init_ScenarioScrollList.
    /// </summary>
    private string m_scenarioToSet;
    private int m_whenSetPosition;
    /// <summary>
    /// Camp-specific key tables picked by Infos and filled in Init. Index 0 names the emblem image,
    /// 1 suffixes scenario title keys and goes to the detail panel, 2 suffixes the big panel key,
    /// and 3 and 4 also go to the detail panel.
    /// </summary>
    private string[] m_infos_Ally;
    private string[] m_infos_Axe;

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PortalMulti_NewGamePanel;
    }

    /// <summary>
    /// The root clip is created before base.Load runs, and it stays hidden until
    /// DisplayNewGamePanel fades it in.
    /// </summary>
    public override void Load()
    {
        CreateUI();
        base.Load();
    }

    public override void Unload()
    {
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_scenarioChoicePanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.PortalMulti_NewGamePanel, false);
        m_root.visible = false;
        // Centres a 1024-unit-wide panel: with a 1920 stage, x = 960 - 512 = 448.
        m_root.x = GetStage().stageWidth * 0.5f - 512f;
    }

    /// <summary>
    /// Returns the row's Link, which is the ShortBattleNum string set in init_BattleScrollList, not
    /// the row index. Inactive battles are skipped, so row numbers and battle numbers can differ.
    /// </summary>
    private string SelectedBattle()
    {
        return (m_battleFilterScrollList.Content.getChildAt(m_battleFilterScrollList.ActualPosition) as ScenarioScrollListText).Link;
    }

    private ScenarioConstants.BattleModes SelectedMode()
    {
        // The mode list is filled in enum order from index 0, so row N maps to enum value N;
        // this assumes the enum's first real mode is 0 and that values are contiguous up to
        // FullBattle.
        return (ScenarioConstants.BattleModes) m_modeFilterScrollList.ActualPosition;
    }

    private ScenarioConstants.Faction SelectedCamp()
    {
        // Same mapping as SelectedMode: camp row 0 is faction value 0 (Blue). Infos relies on this
        // to choose between the Allied and Axe tables.
        return (ScenarioConstants.Faction) m_campFilterScrollList.ActualPosition;
    }

    /// <summary>
    /// Returns the Link of the selected row, which is an entry of getMultiplayerScenarioList.
    /// ScenarioSwitch takes Substring(1, 2) of it, so it must be at least three characters long.
    /// </summary>
    private string SelectedScenario()
    {
        return (m_scenarioScrollList.Content.getChildAt(m_scenarioScrollList.ActualPosition) as ScenarioScrollListText).Link;
    }

    /// <summary>
    /// battle and mode arrive 1-based, with 0 meaning "default". Both 0 and 1 land on row 0, and
    /// for example mode 3 becomes row 2. The battle value becomes a row of the active-battle list,
    /// not a battle number. A scenario of "0" requests no preselection.
    /// </summary>
    public void DisplayNewGamePanel(int battle = 0, int mode = 0, string scenario = "0")
    {
        if (battle != 0)
        {
            battle--;
        }

        if (mode != 0)
        {
            mode--;
        }

        // Init rebuilds every scroll list and background on each call, so reopening the panel
        // starts from fresh lists.
        Init(battle, mode, scenario);
        HeadBarPanel headBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
        headBarPanel.activateRuturnButton(true);
        headBarPanel.setCurrentPage(UniSWFPageId.PortalMulti_NewGamePanel);
        // The flag is raised before the fade so CreateButtonMouseClick ignores clicks until
        // ShowComplete clears it.
        m_animationIsRunning = true;
        ShowAnimation();
    }

    public void HideNewGamePanel()
    {
        m_animationIsRunning = true;
        HideAnimation();
    }

    /// <summary>
    /// Makes the root visible at alpha 0, then tweens alpha to 1 over m_transitionTime;
    /// ShowComplete runs when the tween ends.
    /// </summary>
    public override void ShowAnimation()
    {
        m_root.visible = true;
        m_root.alpha = 0.0f;
        Hashtable parameters = new Hashtable();
        parameters.Add("time", m_transitionTime);
        parameters.Add("alpha", 1);
        parameters.Add("transition", "easeOutCubic");
        GUIManager.AddTween(m_root, parameters).OnComplete(ShowComplete);
    }

    public override void ShowComplete()
    {
        m_animationIsRunning = false;
    }

    /// <summary>
    /// Visibility is not changed here; only alpha is tweened from 1 to 0. HideComplete then runs
    /// base.HideComplete and clears the animation flag.
    /// </summary>
    public override void HideAnimation()
    {
        m_root.alpha = 1.0f;
        Hashtable parameters = new Hashtable();
        parameters.Add("time", m_transitionTime);
        parameters.Add("alpha", 0);
        parameters.Add("transition", "easeOutCubic");
        GUIManager.AddTween(m_root, parameters).OnComplete(HideComplete);
    }

    public override void HideComplete()
    {
        base.HideComplete();
        m_animationIsRunning = false;
    }

    /// <summary>
    /// Brings the choice panel up first and then fades this one out. Unlike the create button, this
    /// has no animation-flag check.
    /// </summary>
    public void BackButtonMouseUp()
    {
        PortalMulti_ChoicePanel portalMulti_ChoicePanel = (PortalMulti_ChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel);
        portalMulti_ChoicePanel.DisplayChoicePanel();
        HideNewGamePanel();
    }

    /// <summary>
    /// The click is ignored while a fade runs. The unlock key "WB0" + battle Link + scenario Link
    /// is the same string sent as the game identifier to CreateGame, together with the multiplayer
    /// game type and the camp's enum value. When the content is locked, the purchase popup gets an
    /// identifier built from the battle alone.
    /// </summary>
    private void CreateButtonMouseClick(CEvent mouseEvent)
    {
        if (!m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
            if (LockableContentManager.Instance.IsContentUnlocked("WB0" + SelectedBattle() + SelectedScenario()))
            {
                // The selected camp is sent as its enum integer, which is the 0-based faction
                // value.
                WBClient.WBClientListener.Instance.CreateGame("WB0" + SelectedBattle() + SelectedScenario(), (int) GameRules.GameConstants.GameType.Multiplayer, (int) SelectedCamp());
                // On success the view moves to the player's games panel and this panel fades out.
                // The create call's outcome is not awaited here.
                PortalMulti_MyGamePanel portalMulti_MyGamePanel = (PortalMulti_MyGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel);
                portalMulti_MyGamePanel.DisplayMyGamePanel();
                HideNewGamePanel();
            }
            else
            {
                PopupAchat popupAchat = GUIManager.Instance.GetPage(UniSWFPageId.PopupAchatPanel) as PopupAchat;
                if (popupAchat)
                {
                    popupAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"),
                                                LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"),
                                                "com.valrilia.warsandbattles.WB0" + SelectedBattle());
                }
            }
        }
    }

    /// <summary>
    /// Blue selects the Allied table and any other faction selects the Axe table. The tables hold
    /// keys for images and strings, so every caller follows the camp list's current row.
    /// </summary>
    private string[] Infos
    {
        get
        {
            if (SelectedCamp() == ScenarioConstants.Faction.Blue)
            {
                return m_infos_Ally;
            }
            else
            {
                return m_infos_Axe;
            }
        }
    }

    /// <summary>
    /// Clears any previous preselection, then sets the title, backgrounds and create button and
    /// builds four fresh scroll lists. The three filter lists share one constructor setup, while
    /// the scenario list uses (-5, 0).
    /// </summary>
    private void Init(int battle = 0, int mode = 0, string scenario = "0")
    {
        m_scenarioToSet = "0";
        m_whenSetPosition = 0;
        TextField pageTitle = m_root.getChildByName("pageTitle") as TextField;
        pageTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL001").Trim().ToUpper()
                        + "  >  "
                        + LocalstringManager.Instance.GetLocalstring("WB000PORMUL002").ToUpper();

        ImgContainer imgRectBackground = new ImgContainer(m_root.getChildByName("background") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/", "WarsAndBattles");

        imgRectBackground = new ImgContainer(m_root.getChildByName("bgBattleFilter") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Filtre_container");

        imgRectBackground = new ImgContainer(m_root.getChildByName("bgModeFilter") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Filtre_container");

        imgRectBackground = new ImgContainer(m_root.getChildByName("bgCampFilter") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Filtre_container");

        m_createButton = new GenericColoredTwoStateButton(m_root.getChildByName("createButton") as MovieClip,
                                                            "WBHBA/generic_buttons_icons/",
                                                            "White_CreateGame_Icon",
                                                            CreateButtonMouseClick,
                                                            PortalHelper.Instance.ValidateColor,
                                                            LocalstringManager.Instance.GetLocalstring("WB000PORMUL008"),
                                                            "_small");

        PortalHelper.Instance.InitSmallAndBigPanelTitle(m_root);
        PortalHelper.Instance.InitStarsGroupTitle(m_root);

        MovieClip battleFilterClip = m_root.getChildByName("battleFilter") as MovieClip;
        MovieClip battleFilterScrollListClip = battleFilterClip.getChildByName("scrollList") as MovieClip;
        m_battleFilterScrollList = new ScenarioScrollList(battleFilterScrollListClip, 0, 5,
            battleFilterClip.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);

        MovieClip modeFilterClip = m_root.getChildByName("modeFilter") as MovieClip;
        MovieClip modeFilterScrollListClip = modeFilterClip.getChildByName("scrollList") as MovieClip;
        m_modeFilterScrollList = new ScenarioScrollList(modeFilterScrollListClip, 0, 5,
            modeFilterClip.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);

        MovieClip campFilterClip = m_root.getChildByName("campFilter") as MovieClip;
        MovieClip campFilterScrollListClip = campFilterClip.getChildByName("scrollList") as MovieClip;
        m_campFilterScrollList = new ScenarioScrollList(campFilterScrollListClip, 0, 5,
            campFilterClip.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);

        MovieClip scenarioScrollListClip = m_root.getChildByName("scenarioScrollList") as MovieClip;
        MovieClip scenarioScrollListCenterClip = scenarioScrollListClip.getChildByName("scrollList") as MovieClip;
        m_scenarioScrollList = new ScenarioScrollList(scenarioScrollListCenterClip, -5, 0,
            scenarioScrollListClip.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);

        imgRectBackground = new ImgContainer(scenarioScrollListClip.getChildByName("barre") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true);

        imgRectBackground = new ImgContainer(battleFilterClip.getChildByName("barre") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true);

        imgRectBackground = new ImgContainer(modeFilterClip.getChildByName("barre") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true); 

        imgRectBackground = new ImgContainer(campFilterClip.getChildByName("barre") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true); 

        // The tables are rebuilt on every Init call, and Infos reads them during the camp and
        // scenario fills below.
        m_infos_Ally = new string[6] { "Allie", "001", "003", "002", "008", "8" };
        m_infos_Axe = new string[6] { "Axe", "004", "006", "005", "009", "9" };

        // Order matters: the camp and scenario fills read SelectedBattle, the scenario fill reads
        // SelectedMode, and Infos reads SelectedCamp. Each list must therefore be filled before
        // the ones that query it.
        init_BattleScrollList(battle);
        init_ModeScrollList(mode);
        init_CampScrollList();
        init_ScenarioScrollList(false, scenario);
    }

    /// <summary>
    /// Tries battle indices 0 to 6 and adds a row only for active ones. If battle 1 is inactive,
    /// index 2 ends up in row 1. position is applied as a row index after filling.
    /// </summary>
    private void init_BattleScrollList(int position = 0)
    {
        m_battleFilterScrollList.Clear();
        PortalHelper.Instance.ClearTextFilters(m_battleFilterTexts);

        ScenarioScrollListText scenarioScrollListText = null;
        for (int cpt = 0; cpt < 7; cpt++)
        {
            if (PortalHelper.Instance.BattleActive(cpt))
            {
                string battleCpt = PortalHelper.Instance.ShortBattleNum(cpt, 3, 2);
                scenarioScrollListText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, battleCpt);

                MovieClip m_spacingBox = scenarioScrollListText.getChildByName("spacingBox") as MovieClip;
                m_spacingBox.alpha = 0.0f;

                TextField m_scenarioScrollTitle = scenarioScrollListText.getChildByName("text") as TextField;
                // The title is two localized strings joined by a space. Both keys embed the battle
                // string, with suffixes 001 and 002.
                m_scenarioScrollTitle.text = LocalstringManager.Instance.GetLocalstring("WB000POR0" + battleCpt + "001") + " " + LocalstringManager.Instance.GetLocalstring("WB000POR0" + battleCpt + "002");
                
                m_battleFilterScrollList.AddItem(scenarioScrollListText, 0, ScrollList.ScrollListDirection.Vertical);
                m_battleFilterTexts.Add(scenarioScrollListText);
            }
        }

        m_battleFilterScrollList.setPosition(position);
    }

    /// <summary>
    /// One row per mode value from 0 through FullBattle. Title keys start at 7, so row 0 reads
    /// "WB000PORGEN007" and row 1 reads "WB000PORGEN008"; this is why the row index decodes
    /// directly in SelectedMode.
    /// </summary>
    private void init_ModeScrollList(int position = 0)
    {
        m_modeFilterScrollList.Clear();
        PortalHelper.Instance.ClearTextFilters(m_modeFilterTexts);

        ScenarioScrollListText scenarioScrollListText = null;
        int cpt = 7;
        for (int cpt2 = 0; cpt2 <= (int)ScenarioConstants.BattleModes.FullBattle; ++cpt2)
        {
            scenarioScrollListText = new ScenarioScrollListText(m_filterScrollListTextClipName, false);

            MovieClip m_spacingBox = scenarioScrollListText.getChildByName("spacingBox") as MovieClip;
            m_spacingBox.alpha = 0.0f;

            TextField m_scenarioScrollTitle = scenarioScrollListText.getChildByName("text") as TextField;
            m_scenarioScrollTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN00" + cpt.ToString());
            
            m_modeFilterScrollList.AddItem(scenarioScrollListText, 0, ScrollList.ScrollListDirection.Vertical);
            m_modeFilterTexts.Add(scenarioScrollListText);

            cpt++;
        }

        m_modeFilterScrollList.setPosition(position);
    }

    /// <summary>
    /// One row per faction value from 0 through Red. Titles are read from battle-specific keys, so
    /// this list is rebuilt whenever the battle changes. It always resets to row 0 and then
    /// recolours the panel through CampSwitch.
    /// </summary>
    private void init_CampScrollList()
    {
        m_campFilterScrollList.Clear();
        PortalHelper.Instance.ClearTextFilters(m_campFilterTexts);

        ScenarioScrollListText scenarioScrollListText = null;
        // The key suffix starts at 13: for battle string B, row 0 uses "WB000POR0" + B + "013" and
        // row 1 uses "...014".
        int cpt = 13;
        string battle = SelectedBattle();
        for (int cpt2 = 0; cpt2 <= (int)ScenarioConstants.Faction.Red; ++cpt2)
        {
            scenarioScrollListText = new ScenarioScrollListText(m_filterScrollListTextClipName, false);

            MovieClip m_spacingBox = scenarioScrollListText.getChildByName("spacingBox") as MovieClip;
            m_spacingBox.alpha = 0.0f;

            TextField m_scenarioScrollTitle = scenarioScrollListText.getChildByName("text") as TextField;
            m_scenarioScrollTitle.text = LocalstringManager.Instance.GetLocalstring("WB000POR0" + battle + "0" + cpt.ToString());
           
            m_campFilterScrollList.AddItem(scenarioScrollListText, 0, ScrollList.ScrollListDirection.Vertical);
            m_campFilterTexts.Add(scenarioScrollListText);

            cpt++;
        }

        m_campFilterScrollList.setPosition(0);
        CampSwitch();
    }
    
    /// <summary>
    /// A scenario of "0" leaves any earlier pending target in place, so a target that has not yet
    /// been cleared survives later rebuilds. Row titles depend on battle, scenario and the camp's
    /// Infos[1], which is why a camp change also rebuilds this list.
    /// </summary>
    private void init_ScenarioScrollList(bool dontChangePosition = false, string scenario = "0")
    {
        if (!scenario.Equals("0"))
        {
            m_scenarioToSet = scenario;
            Debug.Log(m_scenarioToSet);
        }
       
        m_scenarioScrollList.Clear();
        PortalHelper.Instance.ClearTextFilters(m_scenarioTexts);

        ScenarioScrollListText scenarioScrollListText = null;
        int numeroLigne = 0;
        // Filled from the current mode and battle. An empty result leaves the list empty, and
        // ScenarioSwitch is then not called, since it reads the selected row.
        List<string> listScenarios = PortalHelper.Instance.getMultiplayerScenarioList(SelectedMode(), SelectedBattle());

        for (int cptScenario = 0; cptScenario < listScenarios.Count; cptScenario++)
        {
            // Unlike filter rows, scenario rows get the list and their index, and their Link is
            // the scenario string.
            scenarioScrollListText = new ScenarioScrollListText(m_scenarioScrollListTextClipName, true, m_scenarioScrollList, cptScenario, listScenarios[cptScenario]);

            MovieClip m_spacingBox = scenarioScrollListText.getChildByName("spacingBox") as MovieClip;
            m_spacingBox.alpha = 0.0f;

            TextField m_scenarioScrollTitle = scenarioScrollListText.getChildByName("text") as TextField;
            m_scenarioScrollTitle.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + SelectedBattle() + listScenarios[cptScenario] + Infos[1]);
            
            m_scenarioScrollList.AddItem(scenarioScrollListText, 0, ScrollList.ScrollListDirection.Vertical);
            m_scenarioTexts.Add(scenarioScrollListText);

            // The target is compared against the localized title text, not the Link. On the first
            // matching rebuild the row is recorded and the counter goes to 1. On the second the
            // row is recorded again, the counter goes to 2 and the target is cleared. A third
            // match resets the counter to 0.
            if (m_scenarioScrollTitle.text.Equals(m_scenarioToSet))
            {
                switch (m_whenSetPosition)
                {
                    case 0:
                        {
                            numeroLigne = cptScenario;
                            m_whenSetPosition++;
                        }
                        break;
                    case 1:
                        {
                            numeroLigne = cptScenario;
                            m_whenSetPosition++;
                            m_scenarioToSet = "0";
                        }
                        break;
                    default:
                        {
                            m_whenSetPosition = 0;
                        }
                        break;
                }
            }
        }

        // A camp change passes true and keeps the current scroll offset. Battle and mode changes
        // pass false and jump to the matched row, or to row 0 when nothing matched, since
        // numeroLigne starts at 0.
        if (dontChangePosition)
        {
            m_scenarioScrollList.SetOffsetPosition();
        }
        else
        {
            m_scenarioScrollList.setPosition(numeroLigne);
        }

        if (listScenarios.Count > 0)
        {
            ScenarioSwitch();
        }
    }

    /// <summary>
    /// Runs only once loaded and while the root is visible. Each flag is cleared before its
    /// rebuild, so one change triggers one refresh. A battle change refills the camp list (and
    /// resets it to row 0) and the scenario list. A mode change refills the scenarios, a camp
    /// change recolours and refills the scenarios in place, and a scenario change only refreshes
    /// the detail panels.
    /// </summary>
    public new void LateUpdate()
    {
        if (m_loaded && m_root.visible)
        {
            m_battleFilterScrollList.Update();
            if (m_battleFilterScrollList.PositionHasChanged)
            {
                m_battleFilterScrollList.PositionHasChanged = false;
                init_CampScrollList();
                init_ScenarioScrollList(false, "0");
            }

            m_modeFilterScrollList.Update();
            if (m_modeFilterScrollList.PositionHasChanged)
            {
                m_modeFilterScrollList.PositionHasChanged = false;
                init_ScenarioScrollList(false, "0");
            }

            m_campFilterScrollList.Update();
            if (m_campFilterScrollList.PositionHasChanged)
            {
                m_campFilterScrollList.PositionHasChanged = false;
                CampSwitch();
                init_ScenarioScrollList(true, "0");
            }

            m_scenarioScrollList.Update();
            if (m_scenarioScrollList.PositionHasChanged)
            {
                m_scenarioScrollList.PositionHasChanged = false;
                ScenarioSwitch();
            }
        }
    }

    /// <summary>
    /// Gets one colour from the battle and camp and applies it to the three name-bar pieces, the
    /// name text, the second background and the create button. It reads the selected camp row's
    /// text, so the camp list must already be filled.
    /// </summary>
    private void CampSwitch()
    {
        string battle = SelectedBattle();
        Color color = PortalHelper.Instance.GetGUICampColor("WB0" + battle, SelectedCamp());

        MovieClip joinBattleInfo = m_root.getChildByName("campSelectedInfo") as MovieClip;

        ImgContainer imgRectBackground = new ImgContainer(joinBattleInfo.getChildByName("bgLeft") as MovieClip);

        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_LeftCorner");
        imgRectBackground.Root.colorTransform = color;

        imgRectBackground = new ImgContainer(joinBattleInfo.getChildByName("bgCenter") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_Middle", false, true);
        imgRectBackground.Root.colorTransform = color;

        imgRectBackground = new ImgContainer(joinBattleInfo.getChildByName("bgRight") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_RightCorner");
        imgRectBackground.Root.colorTransform = color;

        imgRectBackground = new ImgContainer(joinBattleInfo.getChildByName("icon") as MovieClip);
        // The emblem comes from the selected battle's folder, and its name ends with Infos[0], the
        // camp table's first entry.
        imgRectBackground.AddImage("WB000/WB0" + battle + "/multi/", "Multi_Ecusson_" + Infos[0]);

        TextField campSelectedName = m_campFilterScrollList.Content.getChildAt(m_campFilterScrollList.ActualPosition).getChildByName("text") as TextField;
        TextField joinBattleName = joinBattleInfo.getChildByName("text") as TextField;
        // The caption is a localized prefix followed directly by the camp row's visible title.
        joinBattleName.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL009") + campSelectedName.text;
        joinBattleName.colorTransform = color;

        imgRectBackground = new ImgContainer(m_root.getChildByName("background2") as MovieClip);
        imgRectBackground.AddImage("WB000/WB000/multi/", "Multi_NewGame");
        imgRectBackground.Root.colorTransform = color;

        m_createButton.SetColor(color);
    }

    /// <summary>
    /// Refreshes the detail, difficulty, duration and small and big panels for the current battle,
    /// scenario and camp. It reads the selected scenario row, so it must not run on an empty list.
    /// </summary>
    private void ScenarioSwitch()
    {
        string battle = SelectedBattle();
        string scenario = SelectedScenario();

        // Uses characters 1 and 2 of the scenario Link: for a link "012", dataName becomes "WB0" +
        // battle + "PORSCE0" + "12".
        string dataName = "WB0" + battle + "PORSCE0" + scenario.Substring(1, 2);
        PortalHelper.Instance.SetDetailPanelTexts(Infos[1], Infos[3], Infos[4], m_root, "WBCOMB", battle, scenario);
        // Difficulty and duration are camp-specific parameters: getEnumValue combines the selected
        // camp with the base parameter id before the lookup.
        PortalHelper.Instance.SetStarsGroup(m_root.getChildByName("difficulty") as MovieClip,
                                            PortalHelper.Instance.ParametersData.GetParameterInt(dataName, PortalHelper.Instance.getEnumValue(SelectedCamp(), GameRules.PORSCE.e_Difficulty007)));
        PortalHelper.Instance.SetStarsGroup(m_root.getChildByName("duration") as MovieClip,
                                            PortalHelper.Instance.ParametersData.GetParameterInt(dataName, PortalHelper.Instance.getEnumValue(SelectedCamp(), GameRules.PORSCE.e_Duration008)));
        PortalHelper.Instance.SetSmallPanel(dataName, m_root, SelectedCamp());
        // The big panel key is battle + scenario + Infos[2], so it also changes with the camp.
        PortalHelper.Instance.SetBigPanel(battle + scenario + Infos[2], m_root);
    }
}
