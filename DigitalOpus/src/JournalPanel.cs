/*
 * Runs the in-game journal: one panel with three pages (turn start, objectives, scenario end),
 * built once by Load and refilled by the Display methods each time it is shown. Each Display
 * method records the current page as the previous one, switches page through the JournalPage
 * setter, refills the needed pages, sets the title and fades the panel in. The per-frame
 * LateUpdate and FixedUpdate only act while the panel is loaded and visible, and they route to the
 * active page's handler: scroll-arrow visibility, the delayed return to the game, and the
 * end-of-scenario stamp animation. Button handlers switch pages and set the Closed flag or the
 * switch-back flag, which the owning code and LateUpdate then act on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using GameRules;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.swf;


public class JournalPanel : GuiUniSWF
{
	#region Members
	/// <summary>
	/// The three pages. All share the same root clip, and only the one matching m_journalPage is
	/// visible at a time.
	/// </summary>
	public enum JournalPages
	{
		TurnBeginning,
		Objectifs,
		ScenarioEnding
	}
	
	/// <summary>
	/// Library paths of the panel clip and of the title-line clip; the second is instantiated three
	/// times for the objectives page and once for the turn page.
	/// </summary>
	private const string                m_journalClipName               = "Swf/Ingame/IngameJournalPanel.swf:IngameJournalPanel";
	private const string                m_textLineTitleMovieClipName    = "Swf/Ingame/IngameJournalPanel.swf:TextLineTitle";
	
	/// <summary>
	/// Layout constants for the score arrows on the turn page. m_arrowWidth converts a cut measured
	/// in the arrow's own width into stage units, and m_minArrowWidth is also the gap between the
	/// point-difference text and the right arrow.
	/// </summary>
	private const float                 m_soldierWidth                  = 120.0f;
	private const float                 m_arrowWidth                    = 220.0f;
	private const float                 m_minArrowWidth                 = 26.0f;
	/// <summary>
	/// With the values above this evaluates to 220 - 26 = 194.
	/// </summary>
	private const float                 m_maxArrowWidth                 = m_arrowWidth - m_minArrowWidth;
	
	private MovieClip                   m_turnBeginningClip             = null;
	private MovieClip                   m_objectifsClip                 = null;
	private MovieClip                   m_scenarioEndingClip            = null;
	
	/// <summary>
	/// Scenario logic captured in CreateUI; most builders here read scenario data, parameters and
	/// scores through it, so CreateUI must run before any of them.
	/// </summary>
	private GameRules.ScenarioLogic     m_scenarioLogicRef              = null;
	private Color                       m_color;
	private Color						m_enemyColor;
	
	private string                      m_scenarioId                    = null;
	
	private bool                        m_openedWithMenuBar             = false;

	/// <summary>
	/// Page that was showing before the last switch; the objectives close button returns to it when
	/// the panel was not opened from the menu bar.
	/// </summary>
	private JournalPages                m_precJournalPage               = JournalPages.TurnBeginning;
	private JournalPages                m_journalPage                   = JournalPages.TurnBeginning;
	public JournalPages                 JournalPage
	{
		get
		{
			return m_journalPage;
		}
		// Assigning the page also updates visibility, so exactly one of the three page clips is
		// shown. The clips are dereferenced here, so the property can't be set before CreateUI has
		// fetched them.
		set
		{
			m_journalPage = value;
			m_turnBeginningClip.visible = (m_journalPage == JournalPages.TurnBeginning);
			m_objectifsClip.visible = (m_journalPage == JournalPages.Objectifs);
			m_scenarioEndingClip.visible = (m_journalPage == JournalPages.ScenarioEnding);
		}
	}
	
	/// <summary>
	/// Maps a start turn to an event number, filled by InitializeEventList. Only one event per turn
	/// is kept; later duplicates are logged and ignored.
	/// </summary>
	private Dictionary<int, int>        m_eventStartTurn                = new Dictionary<int, int>();
	/// <summary>
	/// Set true by the play and scenario-end close buttons and reset by DisplayTurnBeginningPanel
	/// and CreateUI; the panel does not hide itself when this is set.
	/// </summary>
	private bool                        m_closed                        = false;
	public bool                         Closed
	{
		get
		{
			return m_closed;
		}
		set
		{
			m_closed = value;
		}
	}
	#endregion
	
	#region Objectifs
	private MovieClip                   m_objectifsList                 = null;
	private MovieClip                   m_immediateObjectifsList        = null;
	private MovieClip                   m_map                           = null;
	private MovieClip                   m_closeButtonObjectifs          = null;
	private WBMovieClipOptimized        m_textLine1                     = null;
	private WBMovieClipOptimized        m_textLine2                     = null;
	private WBMovieClipOptimized        m_textLine3                     = null;
	private ObjectifsPointsColumns      m_objectifsPointsColumns1       = null;
	private ObjectifsPointsColumns      m_objectifsPointsColumns2       = null;
	#endregion
	
	#region ScenarioEnding
	private MovieClip                   m_objectifsButtonEnding         = null;
	private ScrollList                  m_scrollListEnding              = null;
	private MovieClip                   m_flecheUpEnding                = null;
	private MovieClip                   m_flecheDownEnding              = null;
	private MovieClip                   m_closeButtonEnding             = null;
	
	private MovieClip                   m_scenarioEndingAnimationClip   = null;
	
	private MovieClip                   m_victoryClip                   = null;
	private MovieClip                   m_defeatClip                    = null;
	
	private WBMovieClipOptimized        m_bottomMarge                   = null;
	
	/// <summary>
	/// True from Init_scenarioEnding until FixedUpdate_ScenarioEnding sees the end animation stop.
	/// </summary>
	private bool                        m_isPlaying                     = false;
	public bool                         IsPlaying
	{
		get
		{
			return m_isPlaying;
		}
	}
	
	/// <summary>
	/// Text telling how far the player is from the next victory level; kept hidden until the ending
	/// animation has finished.
	/// </summary>
	private MovieClip                   m_typeOfVictoryNext             = null;

	/// <summary>
	/// Image names for the ending stamps, built by GetEndScenarioAssets. Index 2 exists only for
	/// victory results, which is why only the victory branch of FixedUpdate_ScenarioEnding reads
	/// it.
	/// </summary>
	private List<string>                m_assetsList                    = null;
	/// <summary>
	/// Always two entries from GetEndVictoryTypeStrings, read by index 0 and 1 in
	/// FixedUpdate_ScenarioEnding.
	/// </summary>
	private List<string>                m_victoryStringsList            = null;
	
	private GameRules.ScenarioLogic.EndGameType m_endGameType           = GameRules.ScenarioLogic.EndGameType.NotDetermied;
	public GameRules.ScenarioLogic.EndGameType  EndGameType
	{
		get
		{
			return m_endGameType;
		}
	}
	
	private ScoreDetailsZone            m_objectifsDetailsZone          = null;
	private ResumeVictoryZone           m_resumeVictoryZone             = null;
	private VictoryEndingZone           m_victoryEndingZone             = null;
	private LosesUnitsZone              m_losesUnitsZone                = null;
	#endregion
	
	#region TurnBeginning
	private MovieClip                   m_objectifsButtonBeginning      = null;
	private MovieClip                   m_playButton                    = null;
	private MovieClip                   m_victoryZone                   = null;
	
	private float                       m_avancementLineWidth           = 0.0f;
	private float                       m_cursorX                       = 0.0f;                                             
	
	private MovieClip                   m_flecheUpBeginning             = null;
	private MovieClip                   m_flecheDownBeginning           = null;
	private WBMovieClipOptimized        m_textLineTitle1                = null;
	private WBMovieClipOptimized        m_bottomMarge2                  = null;
	private ScrollList                  m_scrollListBeginning           = null;
	
	private ResumeZone                  m_resumeZone                    = null;
	private EventZone                   m_eventZone                     = null;
	private MeteoZone                   m_meteoZone                     = null;
	private SupplyZone                  m_supplyZone                    = null;
	private ReinforcementJournalZone    m_reinforcement                 = null;
	private AirUnitsZone                m_airUnitsZone                  = null;
	private ReplenishmentZone           m_replenishmentZone             = null;
	#endregion
	
	/// <summary>
	/// Set by the play button when the action state is not StartTurn; LateUpdate_TurnBeginning
	/// consumes it once on the next frame to leave the journal.
	/// </summary>
	private bool                        m_switchBackToGame              = false;
		
	#region Public
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.JournalPanel;
	}
	
    /// <summary>
    /// CreateUI must run before base.Load so that every clip, zone and pool exists when the base
    /// class marks the panel loaded.
    /// </summary>
    public override void Load()
	{
		CreateUI();
		
		base.Load();
	}
	
	/// <summary>
	/// The scroll lists are cleared first so the zones they hold are detached before each zone and
	/// pooled clip is unloaded.
	/// </summary>
	public override void Unload()
	{
		m_scrollListEnding.Clear();
		m_scrollListBeginning.Clear();
		
		//Unload the bottom marge
		UnloadMovieClip(m_bottomMarge);
		UnloadMovieClip(m_bottomMarge2);
		
		//Clear the objectif text lines
		ClearTextLinesObjectifs();
		m_objectifsPointsColumns1.m_movieClip.Unload();
		m_objectifsPointsColumns2.m_movieClip.Unload();
		
		//Clear textLine title
		UnloadMovieClip(m_textLineTitle1);
		
		//Resume zone
		m_resumeZone.Unload();
		UnloadMovieClip(m_eventZone);
		UnloadMovieClip(m_meteoZone);
		m_supplyZone.Unload();
		m_reinforcement.Unload();
		m_airUnitsZone.Unload();
		m_replenishmentZone.Unload();

		//Clear Victories
		m_victoryEndingZone.Unload();
		m_resumeVictoryZone.Unload();
		m_objectifsDetailsZone.Unload();
		m_losesUnitsZone.Unload();
		
		base.Unload();
	}
    #endregion
	
	#region Private
	/// <summary>
	/// Builds the whole panel once. Colors and the scenario reference are set before the three page
	/// builders because those builders read m_color and m_scenarioLogicRef.
	/// </summary>
	private void CreateUI()
	{
		//Load the msg panel swf
 		m_root = new WBMovieClipOptimized(m_journalClipName);
		// Adds the panel root at display depth 36 and keeps it hidden until ShowAnimation.
		GUIManager.Instance.AddDisplayObject(m_root, 36, false);
		
		m_root.visible = false;
		// Places the left edge 512 units left of the stage center; for a stage 1920 wide that
		// gives x = 960 - 512 = 448.
		m_root.x = ((GetStage().stageWidth * 0.5f) - 512.0f);

		//Init the faction colors
		m_scenarioLogicRef = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		// Faction colors come back as four floats read as red, green, blue and alpha; the player's
		// color tints most of the journal and the enemy's is only passed to the victory ending
		// zone.
		float[] colors = m_scenarioLogicRef.GetFactionColor(m_scenarioLogicRef.ScenarioDatas.PlayerFaction);
		m_color = new Color(colors[0], colors[1], colors[2], colors[3]);
		colors = m_scenarioLogicRef.GetFactionColor(m_scenarioLogicRef.ScenarioDatas.GetEnemyFaction());
		m_enemyColor = new Color(colors[0], colors[1], colors[2], colors[3]);

		TextField tmpTextfield = m_root.getChildByName("scenarioTitle") as TextField;
		TextField subtitleTextfield = m_root.getChildByName("scenarioSubtitle") as TextField;
		
		string scenarioSubtitle = string.Empty;
		// Title and subtitle keys are "WBCOMB" plus the scenario id from its fourth character on,
		// with suffix 001/002 for the Blue faction and 004/005 for the other side.
		if (m_scenarioLogicRef.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
		{
			tmpTextfield.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "001").ToUpper();
			scenarioSubtitle = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "002");
		}
		else
		{
			tmpTextfield.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "004").ToUpper();
			scenarioSubtitle = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "005");
		}
		// A localized subtitle of two characters or fewer is treated as absent and the field is
		// emptied.
		if (scenarioSubtitle.Length <= 2)
		{
			subtitleTextfield.text = string.Empty;
		}
		else
		{
			subtitleTextfield.text = scenarioSubtitle;
		}
		
		//The panel is not closed
		m_closed = false;
		
		// The background image is loaded into the "background" child, and the three page clips are
		// then aligned to its x.
		ImgContainer bgM = new ImgContainer(m_root.getChildByName("background") as MovieClip);
		bgM.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "background_diary", true);
		
		//Turn Beginning Page
		m_turnBeginningClip = m_root.getChildByName("turnBeginning") as MovieClip;
		m_turnBeginningClip.x = bgM.Root.x;
		
		m_objectifsClip = m_root.getChildByName("objectifs") as MovieClip;
		m_objectifsClip.x = bgM.Root.x;
		
		m_scenarioEndingClip = m_root.getChildByName("scenarioEnding") as MovieClip;
		m_scenarioEndingClip.x = bgM.Root.x;
		
		//Initialize the current journal page
		JournalPage = JournalPages.TurnBeginning;
		m_precJournalPage = JournalPages.TurnBeginning;
		
		//Init wether the player started the panel with the ingame menu bar
		m_openedWithMenuBar = false;
		
		// Order matters only for shared data: the turn page builds the event table and pools, the
		// objectives page creates its text lines and pools, the ending page creates its zones.
		CreateUI_turnBeginning();
		CreateUI_objectifs();
		CreateUI_scenarioEnding();
	}
	
	/// <summary>
	/// Sets the common "turn" text field according to the current page and starts or validates
	/// page-specific tutorials, so it must be called after every page switch.
	/// </summary>
	private void Init_pageTitle()
	{
		TextField tmpTextfield = m_root.getChildByName("turn") as TextField;
		string text = string.Empty;
		if (m_journalPage == JournalPages.TurnBeginning)
		{
			WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT046");
			
			// The turn title reads as the localized label, the displayed turn and the last turn
			// separated by a slash, for example "label 3/12".
			text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP001") + " "
				+ m_scenarioLogicRef.GetCurrentTurnDisplayed()
				+ "/" + m_scenarioLogicRef.GetScenarioEndTurnDisplayed();

			//Check replenishment
			ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
			// The replenishment tutorial only starts when the active faction has a replenishment
			// mode other than none.
			if (sl.GetReplenishmentModeForFaction(sl.ScenarioDatas.ActiveFaction) != ScenarioConstants.ReplenishmentMode.NoReplenishment)
				WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT038");
			
			WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT044");
			WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT037");
		}
		else if (m_journalPage == JournalPages.Objectifs)
		{
			text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN013").ToUpper();
			WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT046", false, 0.0f, 0.0f, false, false);
		}
		else
		{
			text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP001").ToUpper();
		}
		tmpTextfield.text = text;
	}
	
	/// <summary>
	/// Fills the date and time fields of the given page clip from the localized string for the
	/// current turn's date and hour.
	/// </summary>
	private void Init_date(MovieClip movieClip)
	{
		TextField dateTextField = movieClip.getChildByName("date") as TextField;
		TextField timeTextField = movieClip.getChildByName("time") as TextField;
		
		string dateAndHour = LocalstringManager.Instance.GetLocalstring(m_scenarioLogicRef.GetTurnDateAndHourExcelId());
		
		// The string is split at its " zzz " separator: "A zzz B" gives date "A" and time "B", the
		// +5 skipping the five separator characters. Without the separator the whole string goes
		// to the date and the time is emptied.
		if (dateAndHour.Contains(" zzz "))
		{
			int index = dateAndHour.IndexOf(" zzz ");
			dateTextField.text = dateAndHour.Substring(0, index);
			timeTextField.text = dateAndHour.Substring(index + 5);
		}
		else
		{
			dateTextField.text = dateAndHour;
			timeTextField.text = string.Empty;
		}
	}
	
	#region LateUpdate
	/// <summary>
	/// Runs only while the panel is loaded and visible, and routes to the active page's per-frame
	/// handler.
	/// </summary>
	public void LateUpdate()
	{
		//Journal page
		if (m_loaded && m_root.visible)
		{
			switch(m_journalPage)
			{
			case JournalPages.TurnBeginning: LateUpdate_TurnBeginning(); break;
			case JournalPages.Objectifs: LateUpdate_Objectifs(); break;
			case JournalPages.ScenarioEnding: LateUpdate_ScenarioEnding(); break;
			}
		}
	}
	#endregion
	
	#region FixedUpdate
	/// <summary>
	/// Only the scenario-ending page has fixed-step work, the stamp and text animation.
	/// </summary>
	public void FixedUpdate()
	{
		//Journal page
		if (m_loaded && m_root.visible)
		{
			switch(m_journalPage)
			{
			case JournalPages.ScenarioEnding: FixedUpdate_ScenarioEnding(); break;
			}
		}
	}
	#endregion
	
	#region Ending
	/// <summary>
	/// Returns the label for a result type. For victories the first Replace puts the victory label
	/// in place of every "zzz" in the shared template, and the second turns any "zzz" left inside
	/// that label into a space. Draw and loss use their own strings, and unknown types fall back to
	/// the loss string.
	/// </summary>
	private string GetVictoryTypeString(GameRules.ScenarioLogic.EndGameType victoryType)
	{
		string ret = string.Empty;
		switch (victoryType)
		{
		case GameRules.ScenarioLogic.EndGameType.Minor_victory: 		ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV006").Replace("zzz", LocalstringManager.Instance.GetLocalstring("WB000TRATOV001")).Replace("zzz", " "); break;
		case GameRules.ScenarioLogic.EndGameType.Tactical_victory: 			ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV006").Replace("zzz", LocalstringManager.Instance.GetLocalstring("WB000TRATOV002")).Replace("zzz", " "); break;
		case GameRules.ScenarioLogic.EndGameType.Decisive_victory: 			ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV006").Replace("zzz", LocalstringManager.Instance.GetLocalstring("WB000TRATOV003")).Replace("zzz", " "); break;
		case GameRules.ScenarioLogic.EndGameType.Draw: 		ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV004"); break;
		case GameRules.ScenarioLogic.EndGameType.Loose: 					ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV005"); break;
		default: 															ret = LocalstringManager.Instance.GetLocalstring("WB000TRATOV005"); break;
		}
		return ret;
	}
	/// <summary>
	/// Returns exactly two strings for the two animated result lines. For a victory they are the
	/// victory label and the shared template, each with "zzz" removed, and in French the template
	/// comes first. For any other result the second entry is empty.
	/// </summary>
	private List<string> GetEndVictoryTypeStrings(GameRules.ScenarioLogic.EndGameType victoryType)
	{
		List<string> ret = new List<string>();
		switch (victoryType)
		{
		case GameRules.ScenarioLogic.EndGameType.Minor_victory: 		ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV001").Replace("zzz", string.Empty)); break;
		case GameRules.ScenarioLogic.EndGameType.Tactical_victory: 			ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV002").Replace("zzz", string.Empty)); break;
		case GameRules.ScenarioLogic.EndGameType.Decisive_victory: 			ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV003").Replace("zzz", string.Empty)); break;
		case GameRules.ScenarioLogic.EndGameType.Draw: 		ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV004")); break;
		case GameRules.ScenarioLogic.EndGameType.Loose: 					ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV005")); break;
		default: 															ret.Add(LocalstringManager.Instance.GetLocalstring("WB000TRATOV005")); break;
		}
		if (victoryType == GameRules.ScenarioLogic.EndGameType.Minor_victory ||
			victoryType == GameRules.ScenarioLogic.EndGameType.Tactical_victory ||
			victoryType == GameRules.ScenarioLogic.EndGameType.Decisive_victory)
		{
			string str = LocalstringManager.Instance.GetLocalstring("WB000TRATOV006").Replace("zzz", string.Empty);
			// Only French puts the shared template before the victory label; every other language
			// appends it after.
			if (LocalstringManager.Instance.CurrentLanguage == LocalstringManager.SupportedLanguage.FR)
			{
				ret.Insert(0, str);
			}
			else
			{
				ret.Add(str);
			}
		}
		else
		{
			ret.Add(string.Empty);
		}
		return ret;
	}
	/// <summary>
	/// Legend text under the result stamp; all three victory levels share one string, and unknown
	/// types fall back to the loss legend.
	/// </summary>
	private string GetVictoryTypeLegendString(GameRules.ScenarioLogic.EndGameType victoryType)
	{
		string ret = string.Empty;
		switch (victoryType)
		{
		case GameRules.ScenarioLogic.EndGameType.Minor_victory: 		ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP016"); break;
		case GameRules.ScenarioLogic.EndGameType.Tactical_victory: 			ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP016"); break;
		case GameRules.ScenarioLogic.EndGameType.Decisive_victory: 			ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP016"); break;
		case GameRules.ScenarioLogic.EndGameType.Draw: 		ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP015"); break;
		case GameRules.ScenarioLogic.EndGameType.Loose: 					ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP008"); break;
		default: 															ret = LocalstringManager.Instance.GetLocalstring("WB000TRASEP008"); break;
		}
		return ret;
	}
	
	/// <summary>
	/// Builds image names from the result and faction. A Blue victory gives StampLogoBlue,
	/// StampVictoryBlue and MedalVictoryBlue, with Red in place of Blue for the other side. A draw
	/// or loss gives only StampLogoDefeat and StampDefeatBlue or StampDefeatRed, with no faction on
	/// the logo.
	/// </summary>
	private List<string> GetEndScenarioAssets(GameRules.ScenarioLogic.EndGameType victoryType)
	{
		bool IS_FACTION_WEST = (m_scenarioLogicRef.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue);
		List<string> assetsList = new List<string>() {"StampLogo", "Stamp"};
		
		switch (victoryType)
		{
		case GameRules.ScenarioLogic.EndGameType.Minor_victory:
		case GameRules.ScenarioLogic.EndGameType.Tactical_victory:
		case GameRules.ScenarioLogic.EndGameType.Decisive_victory:
			assetsList.Add("Medal");
			// "Medal" was just appended at index 2, so the suffixes are applied to indices 1 and 2
			// after the add.
			assetsList[1] += "Victory";
			assetsList[2] += "Victory";
			if (IS_FACTION_WEST) { assetsList[0] += "Blue"; assetsList[1] += "Blue"; assetsList[2] += "Blue"; }
			else { assetsList[0] += "Red"; assetsList[1] += "Red"; assetsList[2] += "Red"; }
			break;
			
		case GameRules.ScenarioLogic.EndGameType.Draw:
		case GameRules.ScenarioLogic.EndGameType.Loose:
		default:
			assetsList[0] += "Defeat";
			assetsList[1] += "Defeat";
			if (IS_FACTION_WEST) { assetsList[1] += "Blue"; }
			else { assetsList[1] += "Red"; }
			break;
		}
		return assetsList;
	}
	
	/// <summary>
	/// Puts every button back on frame 1, the released look; the mouse-down handlers move them to
	/// frame 2.
	/// </summary>
	public override void StageUp()
	{
		m_closeButtonObjectifs.gotoAndStop(1);
		m_closeButtonEnding.gotoAndStop(1);
		m_objectifsButtonBeginning.gotoAndStop(1);
		m_objectifsButtonEnding.gotoAndStop(1);
		m_playButton.gotoAndStop(1);
	}
	
	/// <summary>
	/// Restricts the combat camera while the journal is up and fades the root from alpha 0 to 1,
	/// then calls ShowComplete. HideComplete lifts the camera restriction.
	/// </summary>
	public override void ShowAnimation()
	{
		WBGameSceneManager.GetSceneManager().m_cameraController.RestrictCameraCombat(true);
		
		m_root.visible = true;
		m_root.alpha = 0.0f;
		
		GUIManager.AddTween(m_root, new Hashtable()
			{
				{ "time", m_transitionTime },
				{ "alpha", 1 },
				{ "transition", "easeInOutQuint" }
			}).OnComplete(ShowComplete);
	}
	
	/// <summary>
	/// After the fade-in the 3D scene behind is changed: units are hidden and the camera jumps to
	/// its journal position. HideJournalPanel shows the units again.
	/// </summary>
	public override void ShowComplete()
	{
		base.ShowComplete();
		WBGameSceneManager.GetSceneManager().m_actionManager.StartImpulsionSoloGraphic();
		WBGameSceneManager.GetSceneManager().m_meshBakerManager.HideAllUnits();		
		WBGameSceneManager.GetSceneManager().m_cameraController.StartToJournalInstantTransition();
		WBGameSceneManager.GetSceneManager().m_cameraController.DisplayAllEnvironmentWalls();
	}
	
	/// <summary>
	/// Shows the units again before the fade-out starts, which undoes the HideAllUnits in
	/// ShowComplete.
	/// </summary>
	public void HideJournalPanel()
	{
		WBGameSceneManager.GetSceneManager().m_meshBakerManager.ShowAllUnits();
		HideAnimation();
	}
	
	public override void HideAnimation()
	{
		m_root.alpha = 1.0f;
		GUIManager.AddTween(m_root, new Hashtable()
			{
				{ "time", m_transitionTime },
				{ "alpha", 0 },
				{ "transition", "easeInOutQuint" }
			}).OnComplete(HideComplete);
	}
	
	/// <summary>
	/// Hiding the root stops LateUpdate and FixedUpdate from doing any page work until the next
	/// show.
	/// </summary>
	public override void HideComplete()
	{
		//Hide the panel
		m_root.visible = false;
		
		WBGameSceneManager.GetSceneManager().m_cameraController.RestrictCameraCombat(false);
	}
	
	// --------------------------------------------------------------------------------
	// Accesseurs
	public Color GetJournalColor()
	{
		// Reads column 1 of the battle's GENCOL003 color parameter as four floats; used for the
		// point-difference text on the turn page.
		float[] colChange = m_scenarioLogicRef.ParametersData.GetParameterColor(m_scenarioLogicRef.BattleName + "GENCOL003", 1);
		return new Color(colChange[0], colChange[1], colChange[2], colChange[3]);
	}
	#endregion
	#endregion
	
	#region Objectifs
	/// <summary>
	/// Entry point for showing the objectives page directly. The turn page is refilled only when
	/// not opened from the menu bar, because the close button then returns to that page instead of
	/// hiding the panel.
	/// </summary>
	public void DisplayObjectifsPanel(bool openedWithMenuBar)
	{
		m_openedWithMenuBar = openedWithMenuBar;
		m_precJournalPage = m_journalPage;
		JournalPage = JournalPages.Objectifs;
		
		//Init the turn page only wether the player shows the navigation from the beginning of the game
		if (!openedWithMenuBar)
		{
			Init_turnBeginning();
		}
		Init_objectifs();
		Init_pageTitle();
		ShowAnimation();
	}
	
	/// <summary>
	/// Returns the three title-line clips through UnloadMovieClip; called from Unload.
	/// </summary>
	public void ClearTextLinesObjectifs()
	{
		UnloadMovieClip(m_textLine1);
		UnloadMovieClip(m_textLine2);
		UnloadMovieClip(m_textLine3);
	}
	
	#region Private
	/// <summary>
	/// Builds the static part of the objectives page: map, description, colored titles, close
	/// button, line pools and three reusable title lines. Init_objectifs fills the rows each time.
	/// </summary>
	private void CreateUI_objectifs()
	{
		//Get the scenario Id
		m_scenarioId = m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(5, 3);
		
		//Get the clips of differents lists
		m_objectifsList = m_objectifsClip.getChildByName("objectifsListScore") as MovieClip;
		m_immediateObjectifsList = m_objectifsClip.getChildByName("objectifsListImmediate") as MovieClip;
		
		//Get the clip of the map
		m_map = m_objectifsClip.getChildByName("map") as MovieClip;
		// Fixed tilt of the map clip, in degrees.
		m_map.rotation = 3.77f;
		
		//Init the map picture
		ImgContainer bgMap = new ImgContainer(m_map.getChildByName("background") as MovieClip);
		bgMap.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/scenarioMap/", "map_" + m_scenarioId, true);
		
		//Init the description titles
		TextField textfield = m_objectifsClip.getChildByName("historicalResumeTitle").getChildByName("text") as TextField;
		textfield.text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP002");
		
		//Init the description text
		textfield = m_objectifsClip.getChildByName("historicalResumeDescription") as TextField;
		// Description keys end in 008 for the Blue faction and 009 for the other side; a localized
		// text of two characters or fewer leaves the field as authored.
		if (m_scenarioLogicRef.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
		{
			string desc = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "008");
			if (desc.Length > 2)
			{
				textfield.text = desc;
			}
		}
		else
		{
			string desc = LocalstringManager.Instance.GetLocalstring("WBCOMB" + m_scenarioLogicRef.ScenarioDatas.ExcelId.Substring(3) + "009");
			if (desc.Length > 2)
			{
				textfield.text = desc;
			}
		}
		
		//Set the camp color
		MovieClip movieClip = m_objectifsClip.getChildByName("historicalResumeTitle") as MovieClip;
		movieClip.colorTransform = m_color;
		movieClip = m_objectifsClip.getChildByName("objectifsListImmediate").getChildByName("title") as MovieClip;
		movieClip.colorTransform = m_color;
		movieClip = m_objectifsClip.getChildByName("objectifsListScore").getChildByName("title") as MovieClip;
		movieClip.colorTransform = m_color;
		
		//Get and Init the close MC
		m_closeButtonObjectifs = m_objectifsClip.getChildByName("closeButton") as MovieClip;
		m_closeButtonObjectifs.gotoAndStop(1);
		// Mouse-down shows the pressed frame, and the click does the action; StageUp resets the
		// frame.
		m_closeButtonObjectifs.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonObjectifsMouseDown);
		m_closeButtonObjectifs.addEventListener(MouseEvent.CLICK, CloseButtonObjectifsClick);
		TextField text = m_closeButtonObjectifs.getChildByName<TextField>("text");
		text.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN014").ToUpper();
		
		//Create the objective line pool
		m_objectifsPointsColumns1 = new ObjectifsPointsColumns();
		m_objectifsPointsColumns2 = new ObjectifsPointsColumns();
		// Pools of four clips each are created up front; Init_objectifs resets them and takes rows
		// from them each time the page is filled.
		GUIManager.Instance.CreateMovieClipPool<ObjectifsLine>(ObjectifsLine.m_clipName, 4);
		GUIManager.Instance.CreateMovieClipPool<ObjectifsScoreLine>(ObjectifsScoreLine.m_clipName, 4);
		
		//Get the textLines title
		m_textLine1 = new WBMovieClipOptimized(m_textLineTitleMovieClipName);
		m_textLine2 = new WBMovieClipOptimized(m_textLineTitleMovieClipName);
		m_textLine3 = new WBMovieClipOptimized(m_textLineTitleMovieClipName);
	}
	
	/// <summary>
	/// Rebuilds both objective lists from the scenario's objective display data. Called on every
	/// show, so it resets the pools and removes all children first.
	/// </summary>
	private void Init_objectifs()
	{
		GUIManager.Instance.ResetMovieClipPool(ObjectifsLine.m_clipName);
		GUIManager.Instance.ResetMovieClipPool(ObjectifsScoreLine.m_clipName);
		
		// Layout in pixels. Title lines sit at y 38 and 60, rows are 19 apart, and BEGIN_Y is used
		// as the x offset of the score list.
		const int BEGIN_Y = 65;
		const int SPACE_BEFORE_TEXT_LINE = 38;
		const int SPACE_AFTER_TEXT_LINE = 60;
		const int SPACE_BETWEEN_TEXT_LINE = 19;
		
		//Get the number of objectives
		// ---------------------------- scenario objectives
		int localOffsetY = BEGIN_Y;
		// Both lists are emptied before the titles and rows are re-added, so repeated calls don't
		// stack rows.
		m_objectifsList.removeAllChildren();
		m_immediateObjectifsList.removeAllChildren();
		
		//Resume text line
		m_objectifsList.addChild(m_textLine1);
		m_textLine1.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP003");
		// The horizontal position is taken from localOffsetY (65).
		m_textLine1.x = localOffsetY;
		m_textLine1.y = SPACE_BEFORE_TEXT_LINE;
		m_textLine1.colorTransform = m_color;

		m_objectifsList.addChild(m_textLine2);
		m_textLine2.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP006");
		m_textLine2.x = localOffsetY;
		m_textLine2.y = SPACE_AFTER_TEXT_LINE;
		m_textLine2.colorTransform = Color.black;
		
		// Header columns for the score table, placed using the second title line's height and the
		// y of 60.
		m_objectifsPointsColumns1.Initialize(localOffsetY,
			m_textLine2.height, SPACE_AFTER_TEXT_LINE,
			LocalstringManager.Instance.GetLocalstring("WB000TRAOBP007"),
			LocalstringManager.Instance.GetLocalstring("WB000TRAOBP008"),
			LocalstringManager.Instance.GetLocalstring("WB000TRAOBP010"));
	
		m_objectifsList.addChild(m_objectifsPointsColumns1.m_movieClip);
		
		//Add the scenario lines
		List<ObjectiveDisplay>  objectivesDisplay   = m_scenarioLogicRef.GetObjectivesDisplay();
		// Battle parameter mapping a map coordinate to a text key for objectives tied to a
		// location and an active turn.
		Dictionary<MapCoordinate, string> activeTurnList = m_scenarioLogicRef.ParametersData.GetParameterMapCoordinateColumnDictionary(m_scenarioLogicRef.BattleName + "TERTNI001", 0);
		
		// Index of the Losses objective, which is pulled out of the main table and shown last
		// under its own header; -1 means there is none.
		int oneObjectifIndex = -1;
		for (int i = 0, iMax = objectivesDisplay.Count; i < iMax; ++i)
		{
			ObjectiveDisplay objective = objectivesDisplay[i];
			
			if (objective.m_type == ScenarioLogic.ObjectifType.Losses)
			{
				oneObjectifIndex = i;
				continue ;
			}
			
			string ObjectiveText = string.Empty;
			// Objectives with coordinates listed in the parameter table take their text from a
			// derived key; all others take one sentence of their localized text.
			if (objective.m_coords != null && activeTurnList.ContainsKey(objective.m_coords))
			{
				string activeTurnText = activeTurnList[objective.m_coords];
				// The derived key keeps the first 5 and last 3 characters of the parameter value
				// with "TRATNI" between: "ABCDEXX123" becomes "ABCDETRATNI123".
				ObjectiveText = activeTurnText.Substring(0, 5) + "TRATNI" + activeTurnText.Substring(activeTurnText.Length - 3);
				ObjectiveText = LocalstringManager.Instance.GetLocalstring(ObjectiveText);
			}
			else
			{
				string ObjectiveFromExcel = LocalstringManager.Instance.GetLocalstring(objective.m_objText);
				// The localized text is split on '.' and sentence m_objIndex is shown trimmed:
				// "Take A. Hold B." with index 1 gives "Hold B". An index out of range shows a
				// message with the sentence count in place of the text.
				string[] List = ObjectiveFromExcel.Split(new char[] { '.' });
				if (List.Length > objective.m_objIndex && List.Length > 0 && objective.m_objIndex >= 0)
				{
					Debug.Log("Length: " + List.Length + " index: " + objective.m_objIndex);
					ObjectiveText = List[objective.m_objIndex].Trim();
				}
				else
				{
					ObjectiveText = "Index out of range: " + List.Length;
				}
			}
			// Row number is the list index plus 2, which leaves room for the title lines. Per-turn
			// and per-scenario points show "-" when not positive, and the total shows "-" unless
			// one of them is positive.
			ObjectifsScoreLine objectifScoreLine = GUIManager.Instance.GetMovieClipPooled<ObjectifsScoreLine>(ObjectifsScoreLine.m_clipName);
			objectifScoreLine.Initialize(localOffsetY, i + 2, SPACE_BETWEEN_TEXT_LINE,
				SPACE_AFTER_TEXT_LINE, m_color, ObjectiveText,
				((objective.m_pointByTurn > 0.0f) ? objective.m_pointByTurn.ToString() : "-"), 
				((objective.m_pointsByScenario > 0.0f) ? objective.m_pointsByScenario.ToString() : "-"), 
				((objective.m_pointByTurn > 0.0f || objective.m_pointsByScenario > 0.0f) ? objective.m_points.ToString() : "-"));
			m_objectifsList.addChild(objectifScoreLine.m_movieClip);
		}
		//Add the highest objective, if there is one
		if (oneObjectifIndex != -1)
		{
			ObjectiveDisplay objective = objectivesDisplay[oneObjectifIndex];
			
			// The Losses row goes after its own header: for the objective at index 3, the header
			// uses row 5 at y = 60 + 5*19 = 155 and the score line uses row 6. Here the points are
			// rounded to two decimals and the total is always shown.
			oneObjectifIndex += 2;
			m_objectifsPointsColumns2.Initialize(localOffsetY,
				SPACE_AFTER_TEXT_LINE + oneObjectifIndex * SPACE_BETWEEN_TEXT_LINE,	0.0f,
				LocalstringManager.Instance.GetLocalstring("WB000TRAOBP009"),
				string.Empty,
				LocalstringManager.Instance.GetLocalstring("WB000TRAOBP010"));
			m_objectifsList.addChild(m_objectifsPointsColumns2.m_movieClip);
				
			string ObjectiveFromExcel = LocalstringManager.Instance.GetLocalstring(objective.m_objText);
			string[] List = ObjectiveFromExcel.Split(new char[] { '.' });
			string ObjectiveText = string.Empty;
			// Unlike the main loop, an out-of-range sentence index leaves the text empty.
			if (objective.m_objIndex >= 0 && objective.m_objIndex < List.Length)
			{
				ObjectiveText = List[objective.m_objIndex].Trim();
			}
			ObjectifsScoreLine objectifScoreLine = GUIManager.Instance.GetMovieClipPooled<ObjectifsScoreLine>(ObjectifsScoreLine.m_clipName);
			objectifScoreLine.Initialize(localOffsetY, oneObjectifIndex + 1, SPACE_BETWEEN_TEXT_LINE,
				SPACE_AFTER_TEXT_LINE, m_color, ObjectiveText,
				((objective.m_pointByTurn > 0.0f) ? System.Math.Round(objective.m_pointByTurn, 2).ToString() : "-"),
				((objective.m_pointsByScenario > 0.0f) ? System.Math.Round(objective.m_pointsByScenario, 2).ToString() : "-"),
				objective.m_points.ToString());
			m_objectifsList.addChild(objectifScoreLine.m_movieClip);
		}
		
		// ----------------------------- immediate objectives
		int localOffsetX = (int)m_objectifsClip.getChildByName("historicalResumeTitle").x;
		
		m_immediateObjectifsList.addChild(m_textLine3);
		m_textLine3.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring("WB000TRAOBP004");
		m_textLine3.x = localOffsetX;
		m_textLine3.y = SPACE_BEFORE_TEXT_LINE;
		m_textLine3.colorTransform = m_color;
		
		// Numbers the immediate rows consecutively, so rows of other types in the same list leave
		// no gaps.
		int activeIndex = 0;
		for (int i = 0; i < objectivesDisplay.Count; ++i)
		{
			ObjectiveDisplay objective = objectivesDisplay[i];
			
			//In case of active turn display display it
			if (objective.m_type == ScenarioLogic.ObjectifType.Immediate)
			{
				string temp = LocalstringManager.Instance.GetLocalstring(objective.m_objText);
				string[] List = temp.Split(new char[] { '.' });
				string ObjectiveText = string.Empty;
				if (objective.m_objIndex >= 0 && objective.m_objIndex < List.Length)
				{
					ObjectiveText = List[objective.m_objIndex].Trim();
				}

				ObjectifsLine immediateObjectifLine = GUIManager.Instance.GetMovieClipPooled<ObjectifsLine>(ObjectifsLine.m_clipName);
				// Each row gets the objective's active state and points; the row builder receives
				// the battle name and the list offsets.
				immediateObjectifLine.Initialize(activeIndex, m_scenarioLogicRef.BattleName, objective.m_active,
                                                 m_color, localOffsetX, SPACE_BEFORE_TEXT_LINE, SPACE_AFTER_TEXT_LINE + 10,
                                                 ObjectiveText, objective.m_points.ToString(), "subtext");
				m_immediateObjectifsList.addChild(immediateObjectifLine.m_movieClip);
				++activeIndex;
			}
		}
		//Remove the title if there is no immediate objectif
		if (m_immediateObjectifsList.numChildren <= 1)
		{
			// When only m_textLine3 was added, the title sits at child 0 and is removed so an
			// empty section shows no heading.
			m_immediateObjectifsList.removeChildAt(0);
		}
	}

	private void LateUpdate_Objectifs()
	{
	}
	
	/// <summary>
	/// Shows the pressed frame; the click handler does the action.
	/// </summary>
	private void CloseButtonObjectifsMouseDown(CEvent mouseEvent)
	{
		m_closeButtonObjectifs.gotoAndStop(2);
	}
	
	private void CloseButtonObjectifsClick(CEvent mouseEvent)
	{
		// When opened from the menu bar the whole journal is hidden. Otherwise the view returns to
		// the page it came from, and the previous page becomes Objectifs.
		if (m_openedWithMenuBar == true)
		{
			HideJournalPanel();
		}
		else
		{			
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Close);
			JournalPage = m_precJournalPage;
			m_precJournalPage = JournalPages.Objectifs;
			Init_pageTitle();
		}
	}
	#endregion
	#endregion
	
	#region Scenario ending
	/// <summary>
	/// Fills the ending page and the objectives page before showing, so the objectives button on
	/// the ending page finds the rows ready. The panel counts as not opened from the menu bar.
	/// </summary>
	public void DisplayScenarioEndingPanel()
	{
		m_openedWithMenuBar = false;
		m_precJournalPage = m_journalPage;
		JournalPage = JournalPages.ScenarioEnding;
		Init_scenarioEnding();
		Init_objectifs();
		Init_pageTitle();
		ShowAnimation();
	}
	
	#region Private
	/// <summary>
	/// Builds the static ending page: the animation clips stopped on frame 1 without looping, the
	/// objectives and close buttons, a rotated scroll list with paper background and arrows, the
	/// four result zones and the invisible bottom margin.
	/// </summary>
	private void CreateUI_scenarioEnding()
	{
		//Stop playing
		m_isPlaying = false;
		
		//Get animation movieclip
		m_scenarioEndingAnimationClip = m_scenarioEndingClip.getChildByName("scenarioEndingAnimation") as MovieClip;
		m_scenarioEndingAnimationClip.looping = false;
		m_scenarioEndingAnimationClip.gotoAndStop(1);
		m_victoryClip = m_scenarioEndingAnimationClip.getChildByName("victoryClip") as MovieClip;
		m_victoryClip.looping = false;
		m_victoryClip.gotoAndStop(1);
		m_defeatClip = m_scenarioEndingAnimationClip.getChildByName("defeatClip") as MovieClip;
		m_defeatClip.looping = false;
		m_defeatClip.gotoAndStop(1);
		
		//Get button movieclip
		m_objectifsButtonEnding = m_scenarioEndingClip.getChildByName("objectifsButton") as MovieClip;
		m_objectifsButtonEnding.gotoAndStop(1);
		m_objectifsButtonEnding.addEventListener(MouseEvent.MOUSE_DOWN, ObjectifsButtonEndingMouseDown);        
		m_objectifsButtonEnding.addEventListener(MouseEvent.CLICK, ObjectifsButtonEndingClick);
		TextField textfield = m_objectifsButtonEnding.getChildByName("text") as TextField;
		textfield.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN013").ToUpper();		
		
		//Get scroll list movieclip
		MovieClip scrollListContainer = m_scenarioEndingClip.getChildByName("scrollListContainer") as MovieClip;
		// Rotation comes from the battle's GENOTH001 parameter, column 1;
		// LateUpdate_ScenarioEnding applies it again each frame.
		scrollListContainer.rotation = m_scenarioLogicRef.ParametersData.GetParameterFloat(m_scenarioLogicRef.BattleName + "GENOTH001", 1);
		MovieClip scrollList = scrollListContainer.getChildByName("scrollList") as MovieClip;
		m_scrollListEnding = new ScrollList(scrollList, ScrollList.ScrollListDirection.None);
		
		//Get arrows movieclip
		MovieClip background = scrollListContainer.getChildByName("background") as MovieClip;
		ImgContainer bg = new ImgContainer(background);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "background_Paper", true);
		
		m_flecheUpEnding = scrollListContainer.getChildByName("flecheUp") as MovieClip;
		m_flecheDownEnding = scrollListContainer.getChildByName("flecheDown") as MovieClip;
		bg = new ImgContainer(m_flecheUpEnding);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "IconeScrollList", true);
		// Both arrows use the same image, so the up arrow is turned 180 degrees.
		m_flecheUpEnding.rotation = 180.0f;
		bg = new ImgContainer(m_flecheDownEnding);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "IconeScrollList", true);
		
		//Get and init the close MC
		m_closeButtonEnding = m_scenarioEndingClip.getChildByName("closeButton") as MovieClip;
		m_closeButtonEnding.gotoAndStop(1);
		m_closeButtonEnding.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonEndingMouseDown);
		m_closeButtonEnding.addEventListener(MouseEvent.CLICK, CloseButtonEndingClick);
		textfield = m_closeButtonEnding.getChildByName<TextField>("text");
		textfield.text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP019");
		
		m_victoryEndingZone = new VictoryEndingZone();
		m_resumeVictoryZone = new ResumeVictoryZone();
		m_objectifsDetailsZone = new ScoreDetailsZone();
		m_losesUnitsZone = new LosesUnitsZone();
		
		//Load the bottone marge to limit scrolling
		m_bottomMarge = new WBMovieClipOptimized("Swf/Ingame/IngameCombatResultPanel.swf:BottomMarge");
	}
	
	/// <summary>
	/// Fills the ending page and starts its animation. m_isPlaying stays true until
	/// FixedUpdate_ScenarioEnding sees the animation stop.
	/// </summary>
	private void Init_scenarioEnding()
	{
		//Start playing
		m_isPlaying = true;
		
		//Stop the animation clip
		m_scenarioEndingAnimationClip.gotoAndStop(1);
		
		// The result is read once here and kept in m_endGameType for the animation branches and
		// the EndGameType property.
		m_endGameType = m_scenarioLogicRef.GetVictoryType(false);
		
		//Init the date
		Init_date(m_scenarioEndingClip);
		m_flecheUpEnding.colorTransform = m_color;
		m_flecheDownEnding.colorTransform = m_color;
		
		m_scrollListEnding.Clear();
		
		// An immediate victory is checked first and passes true to the resume zone. Otherwise the
		// zone is filled with false for victory, draw or loss; any other type adds no resume zone.
		if (m_scenarioLogicRef.IsEndGame_ImmediateVictory())
		{
			m_resumeVictoryZone.Initialize(m_color, true, m_endGameType);
			m_scrollListEnding.AddItem(m_resumeVictoryZone, 0, ScrollList.ScrollListDirection.Vertical);
		}
		else if (m_endGameType == GameRules.ScenarioLogic.EndGameType.Minor_victory || 
				 m_endGameType == GameRules.ScenarioLogic.EndGameType.Tactical_victory || 
				 m_endGameType == GameRules.ScenarioLogic.EndGameType.Decisive_victory)
		{
			m_resumeVictoryZone.Initialize(m_color, false, m_endGameType);
			m_scrollListEnding.AddItem(m_resumeVictoryZone, 0, ScrollList.ScrollListDirection.Vertical);
		}
		else if (m_endGameType == GameRules.ScenarioLogic.EndGameType.Draw)
		{
			m_resumeVictoryZone.Initialize(m_color, false, m_endGameType);
			m_scrollListEnding.AddItem(m_resumeVictoryZone, 0, ScrollList.ScrollListDirection.Vertical);
		}
		else if (m_endGameType == GameRules.ScenarioLogic.EndGameType.Loose)
		{
			m_resumeVictoryZone.Initialize(m_color, false, m_endGameType);
			m_scrollListEnding.AddItem(m_resumeVictoryZone, 0, ScrollList.ScrollListDirection.Vertical);
		}
		
		
		//Add the score details and the victory ending zones
		m_objectifsDetailsZone.Initialize(m_color, m_scenarioLogicRef.BattleName);
		// Zones after the first are spaced 30 apart in the list.
		m_scrollListEnding.AddItem(m_objectifsDetailsZone, 30.0f, ScrollList.ScrollListDirection.Vertical);
		m_victoryEndingZone.Initialize(m_color, m_enemyColor);
		m_scrollListEnding.AddItem(m_victoryEndingZone, 30.0f, ScrollList.ScrollListDirection.Vertical);
		
		//Add the bottom marge
		m_bottomMarge.alpha = 0.0f;
		// Invisible spacer added last so the final zone can scroll fully into view.
		m_scrollListEnding.AddItem(m_bottomMarge, 0, ScrollList.ScrollListDirection.Vertical);

		m_assetsList = GetEndScenarioAssets(m_scenarioLogicRef.GetVictoryType(false));
		m_victoryStringsList = GetEndVictoryTypeStrings(m_scenarioLogicRef.GetVictoryType(false));
		m_typeOfVictoryNext = m_scenarioEndingClip.getChildByName("typeOfVictoryNext") as MovieClip;
		// The next-level hint replaces %d with the points gap and %e with the next level's label;
		// with no next level (Invalid) the text is emptied. It stays hidden until the animation
		// ends.
		if (m_scenarioLogicRef.NextVictoryType() != GameRules.ScenarioLogic.EndGameType.Invalid)
		{
			m_typeOfVictoryNext.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring("WB000TRASEP018").Replace("%d", m_scenarioLogicRef.PointsDifferenceWithNextLevel()).Replace("%e", GetVictoryTypeString(m_scenarioLogicRef.NextVictoryType()));	
		}
		else
		{
			m_typeOfVictoryNext.getChildByName<TextField>("text").text = string.Empty;
		}
		m_typeOfVictoryNext.visible = false;
		
		// Draw and loss play the defeat clip, and every other result plays the victory clip; the
		// clip not used is hidden.
		if (m_endGameType == GameRules.ScenarioLogic.EndGameType.Draw ||
			m_endGameType == GameRules.ScenarioLogic.EndGameType.Loose)
		{
			m_victoryClip.visible = false;
			m_defeatClip.play();
		}
		else
		{
			m_defeatClip.visible = false;
			m_victoryClip.play();
		}
		m_scenarioEndingAnimationClip.play();
	}
	
	/// <summary>
	/// Keeps the scroll list rotated from the parameter, moves it, then shows each arrow only when
	/// there is content to scroll to in that direction.
	/// </summary>
	private void LateUpdate_ScenarioEnding()
	{
		MovieClip scrollListContainer = m_scenarioEndingClip.getChildByName("scrollListContainer") as MovieClip;
		scrollListContainer.rotation = m_scenarioLogicRef.ParametersData.GetParameterFloat(m_scenarioLogicRef.BattleName + "GENOTH001", 1);

		m_scrollListEnding.Update();
		// The up arrow appears once the content has moved above its start, that is when y is
		// negative.
		m_flecheUpEnding.visible = m_scrollListEnding.Content.y < 0.0f;
		// The down arrow appears while the unscaled content offset plus CurrentY is still beyond
		// HeightY, which means part of the list lies below the visible area.
		m_flecheDownEnding.visible = (m_scrollListEnding.Content.y / m_scrollListEnding.Content.scaleY) + m_scrollListEnding.CurrentY > m_scrollListEnding.HeightY;
	}
	
	/// <summary>
	/// While the animation plays, each fixed step looks for timeline children that may have
	/// appeared and fills them: the result stamp image, the legend and the two result lines
	/// revealed by left-to-right masks, and the victory logo and medal or the defeat stamp.
	/// </summary>
	private void FixedUpdate_ScenarioEnding()
	{
		if (m_scenarioEndingAnimationClip.isPlaying)
		{
			if (m_scenarioEndingAnimationClip.getChildByName("stampVictoryType") != null)
			{
				// The image container and mask are created again on every step while the child
				// exists, so the content is set as soon as the timeline brings the child in.
				ImgContainer stampVictoryType = new ImgContainer(m_scenarioEndingAnimationClip.getChildByName("stampVictoryType").getChildByName("imgContainer") as MovieClip);
				stampVictoryType.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/ScenarioEndingPanel/", m_assetsList[1], true);
				m_scenarioEndingAnimationClip.getChildByName("stampVictoryType").alpha = 1.0f;
			}
			if (m_scenarioEndingAnimationClip.getChildByName("maskVictoryText") != null &&
				m_scenarioEndingAnimationClip.getChildByName("typeOfVictoryLegend") != null)
			{
				(m_scenarioEndingAnimationClip.getChildByName("typeOfVictoryLegend").getChildByName("text") as TextField).text = GetVictoryTypeLegendString(m_scenarioLogicRef.GetVictoryType(false));
				MaskMovieClip mask = new MaskMovieClip(m_scenarioEndingAnimationClip.getChildByName("maskVictoryText") as MovieClip,
													   m_scenarioEndingAnimationClip.getChildByName("typeOfVictoryLegend") as MovieClip,
													   MaskMovieClip.MaskDirection.LeftToRight);
				mask.Update();
				m_scenarioEndingAnimationClip.getChildByName("typeOfVictoryLegend").alpha = 1.0f;				
			}
			if (m_scenarioEndingAnimationClip.getChildByName("maskVictoryTypeText1") != null &&
				m_scenarioEndingAnimationClip.getChildByName("victoryTextType1") != null)
			{
				(m_scenarioEndingAnimationClip.getChildByName("victoryTextType1").getChildByName("text") as TextField).text = m_victoryStringsList[0].ToUpper();
				(m_scenarioEndingAnimationClip.getChildByName("victoryTextType1").getChildByName("text") as TextField).colorTransform = m_color;
				MaskMovieClip mask = new MaskMovieClip(m_scenarioEndingAnimationClip.getChildByName("maskVictoryTypeText1") as MovieClip,
													   m_scenarioEndingAnimationClip.getChildByName("victoryTextType1") as MovieClip,
													   MaskMovieClip.MaskDirection.LeftToRight);
				mask.Update();
				m_scenarioEndingAnimationClip.getChildByName("victoryTextType1").alpha = 1.0f;
				
			}
			if (m_scenarioEndingAnimationClip.getChildByName("maskVictoryTypeText2") != null &&
				m_scenarioEndingAnimationClip.getChildByName("victoryTextType2") != null)
			{
				(m_scenarioEndingAnimationClip.getChildByName("victoryTextType2").getChildByName("text") as TextField).text = m_victoryStringsList[1].ToUpper();
				(m_scenarioEndingAnimationClip.getChildByName("victoryTextType2").getChildByName("text") as TextField).colorTransform = m_color;
				MaskMovieClip mask = new MaskMovieClip(m_scenarioEndingAnimationClip.getChildByName("maskVictoryTypeText2") as MovieClip,
													   m_scenarioEndingAnimationClip.getChildByName("victoryTextType2") as MovieClip,
													   MaskMovieClip.MaskDirection.LeftToRight);
				mask.Update();
				m_scenarioEndingAnimationClip.getChildByName("victoryTextType2").alpha = 1.0f;
			}
			// Victory results fill the logo (index 0) and medal (index 2) and reveal the white
			// medal through its mask. Draw and loss fill only the defeat stamp (index 0), matching
			// the shorter asset list those results produce.
			switch (m_endGameType)
			{
			case GameRules.ScenarioLogic.EndGameType.Minor_victory:
			case GameRules.ScenarioLogic.EndGameType.Tactical_victory:
			case GameRules.ScenarioLogic.EndGameType.Decisive_victory:
				if (m_victoryClip.getChildByName("stampLogo") != null)
				{
					ImgContainer defeat = new ImgContainer(m_victoryClip.getChildByName("stampLogo").getChildByName("imgContainer") as MovieClip);
					defeat.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/ScenarioEndingPanel/", m_assetsList[0], true);
				}
				if (m_victoryClip.getChildByName("medal") != null)
				{
					ImgContainer defeat = new ImgContainer(m_victoryClip.getChildByName("medal").getChildByName("imgContainer") as MovieClip);
					defeat.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/ScenarioEndingPanel/", m_assetsList[2], true);
				}
				if (m_victoryClip.getChildByName("maskWhiteMedal") != null &&
					m_victoryClip.getChildByName("whiteMedal") != null)
				{
					MaskMovieClip mask = new MaskMovieClip(m_victoryClip.getChildByName("maskWhiteMedal") as MovieClip,
														   m_victoryClip.getChildByName("whiteMedal") as MovieClip,
														   MaskMovieClip.MaskDirection.LeftToRight);
					mask.Update();				
				}
				break;
			case GameRules.ScenarioLogic.EndGameType.Draw:
			case GameRules.ScenarioLogic.EndGameType.Loose:
				if (m_defeatClip.getChildByName("stampDefeat") != null)
				{
					ImgContainer defeat = new ImgContainer(m_defeatClip.getChildByName("stampDefeat").getChildByName("imgContainer") as MovieClip);
					defeat.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/ScenarioEndingPanel/", m_assetsList[0], true);
				}
				break;
			default:
				break;
			}
			
		}
		else
		{
			// Once the animation has stopped the page counts as done; the next-level hint is shown
			// only when the ending page clip is on or past its last frame.
			m_isPlaying = false;
			if (m_scenarioEndingClip.currentFrame >= m_scenarioEndingClip.totalFrames)
			{
				m_typeOfVictoryNext.visible = true;
			}
		}
	}
	
	private void ObjectifsButtonEndingMouseDown(CEvent mouseEvent)
	{
		m_objectifsButtonEnding.gotoAndStop(2);
	}
	
	private void ObjectifsButtonEndingClick(CEvent mouseEvent)
	{
		// Clicks are ignored while the end animation plays, so the page can't be left
		// mid-animation.
		if (m_scenarioEndingAnimationClip.isPlaying == false)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
			m_precJournalPage = m_journalPage;
			JournalPage = JournalPages.Objectifs;
			Init_pageTitle();
			WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT047");
		}
	}
	
	private void CloseButtonEndingMouseDown(CEvent mouseEvent)
	{
		m_closeButtonEnding.gotoAndStop(2);
	}
	
	/// <summary>
	/// Only flags the journal as closed and validates the tutorial; hiding the panel and leaving
	/// the scenario are left to whoever reads Closed.
	/// </summary>
	private void CloseButtonEndingClick(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound(8);
		m_closed = true;
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT047");
	}
	#endregion
	#endregion
	
	#region Turn beginning
	/// <summary>
	/// Called at the start of a turn. Clears the closed and switch-back flags, refills the turn and
	/// objectives pages, plays the open sound and fades in.
	/// </summary>
	public void DisplayTurnBeginningPanel()
	{
		m_switchBackToGame = false;
		m_closed = false;
		m_openedWithMenuBar = false;
		m_precJournalPage = m_journalPage;
		JournalPage = JournalPages.TurnBeginning;
		Init_turnBeginning();
		Init_objectifs();
		Init_pageTitle();
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Open);
		ShowAnimation();
	}
	
	#region Private
	/// <summary>
	/// Builds the static turn page: objectives and play buttons, a rotated scroll list with arrows,
	/// the score zone, pools of 15 and 4 lines, the seven info zones, the bottom margin and the
	/// title line. It ends by loading the event table.
	/// </summary>
	private void CreateUI_turnBeginning()
	{
		//Get and init the buttons
		m_objectifsButtonBeginning = m_turnBeginningClip.getChildByName("objectifsButton") as MovieClip;
		m_objectifsButtonBeginning.gotoAndStop(1);
		m_objectifsButtonBeginning.addEventListener(MouseEvent.MOUSE_DOWN, ObjectifsButtonMouseDown);        
		m_objectifsButtonBeginning.addEventListener(MouseEvent.CLICK, ObjectifsButtonClick);
		TextField textfield = m_objectifsButtonBeginning.getChildByName("text") as TextField;
		textfield.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN013").ToUpper();
		
		//Get scroll list movieclip
		MovieClip scrollListContainer = m_turnBeginningClip.getChildByName("scrollListContainer") as MovieClip;
		scrollListContainer.rotation = m_scenarioLogicRef.ParametersData.GetParameterFloat(m_scenarioLogicRef.BattleName + "GENOTH001", 1);
		MovieClip scrollList = scrollListContainer.getChildByName("scrollList") as MovieClip;
		m_scrollListBeginning = new ScrollList(scrollList, ScrollList.ScrollListDirection.None);

		//Get score movieclip
		m_victoryZone = m_turnBeginningClip.getChildByName("victoryZone") as MovieClip;
		
		//Get arrows movieclip
		MovieClip background = scrollListContainer.getChildByName("background") as MovieClip;
		ImgContainer bg = new ImgContainer(background);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "background_Paper", true);
		
		m_flecheUpBeginning = scrollListContainer.getChildByName("flecheUp") as MovieClip;
		m_flecheDownBeginning = scrollListContainer.getChildByName("flecheDown") as MovieClip;
		bg = new ImgContainer(m_flecheUpBeginning);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "IconeScrollList", true);
		// Same arrow image for both, so the up arrow is turned 180 degrees.
		m_flecheUpBeginning.rotation = 180.0f;
		bg = new ImgContainer(m_flecheDownBeginning);
		bg.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/", "IconeScrollList", true);
		
		//Get and init the play btn
		m_playButton = m_turnBeginningClip.getChildByName("playButton") as MovieClip;
		m_playButton.gotoAndStop(1);
		m_playButton.addEventListener(MouseEvent.MOUSE_DOWN, PlayButtonMouseDown);
		m_playButton.addEventListener(MouseEvent.CLICK, PlayButtonMouseClick);
		textfield = m_playButton.getChildByName("text") as TextField;
		textfield.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP006");

		//Create the sceneDescription Pool
		GUIManager.Instance.CreateMovieClipPool<TextLineValue>(TextLineValue.m_textLineClipName, 15);
		GUIManager.Instance.CreateMovieClipPool<DoubleTextLine>(DoubleTextLine.m_clipName, 4);
		
		//Create the zones
		m_resumeZone = new ResumeZone();
		m_supplyZone = new SupplyZone();
		m_reinforcement = new ReinforcementJournalZone();
		m_eventZone = new EventZone();
		m_meteoZone = new MeteoZone();
		m_airUnitsZone = new AirUnitsZone();
		m_replenishmentZone = new ReplenishmentZone();
		
		//Load the bottone marge to limit scrolling
		m_bottomMarge2 = new WBMovieClipOptimized("Swf/Ingame/IngameCombatResultPanel.swf:BottomMarge");

		//Get the textLines title
		m_textLineTitle1 = new WBMovieClipOptimized(m_textLineTitleMovieClipName);
		
		InitializeEventList();
	}
	
	/// <summary>
	/// Reads the battle's EVENUM parameters numbered from 1 and maps each event's start turn
	/// (column 0) to its number, so Init_turnBeginning can find the event for the current turn.
	/// </summary>
	private void InitializeEventList ()
	{
		m_eventStartTurn.Clear();
		
		const int MAX_ID = 100;
		ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		string excelId = sl.BattleName + "EVENUM";
		// Stops at the first missing number, so the numbers must be contiguous; at most 99 are
		// read.
		for (int i = 1; i < MAX_ID; ++i)
		{
			string id = excelId + ScenarioDataHelper.FastConvertNumberToString(i);
			if (!Parameter.Instance.ContainsKey(id))
				break ;
			
			int start = sl.ParametersData.GetParameterInt(id, 0);
			// A start turn of 0 means the event is not tied to a turn and it is skipped.
			if (start != 0)
			{
				// The first event found for a turn wins; a later one with the same turn is only
				// logged.
				if (!m_eventStartTurn.ContainsKey(start))
				{
					m_eventStartTurn.Add(start, i);
				}
				else
				{
					Debug.LogError("InitializeEventList> Error, already an event at turn " + start + ", conflict with event : " + id + " and event : " + excelId + ScenarioDataHelper.FastConvertNumberToString(m_eventStartTurn[start]));
				}
			}
		}
	}
	
	/// <summary>
	/// Refills the turn page each time it is shown: date, score comparison with proportional
	/// arrows, point difference, victory standing, and a scroll list of info zones chosen by
	/// scenario options and current state.
	/// </summary>
	private void Init_turnBeginning()
	{
		GUIManager.Instance.ResetMovieClipPool(TextLineValue.m_textLineClipName);
		
		//Get the date clip
		Init_date(m_turnBeginningClip);
		m_flecheUpBeginning.colorTransform = m_color;
		m_flecheDownBeginning.colorTransform = m_color;
		
		// Scores come from the turn-beginning info of the scenario logic, not from a live count.
		int playerScore = m_scenarioLogicRef.TBPinfos.PlayerScore;
		int enemyScore = m_scenarioLogicRef.TBPinfos.EnemyScore;
		
		//Init score and picto
		TextField text = m_victoryZone.getChildByName("totalPointText") as TextField;
		text.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN023");
		text = m_victoryZone.getChildByName("firstText") as TextField;
		// The player's camp name always goes first and is tinted in the player's color; the
		// enemy's goes second in black. Only the text keys swap with the faction.
		if (m_scenarioLogicRef.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
		{
			text.text = LocalstringManager.Instance.GetLocalstring(m_scenarioLogicRef.BattleName + "TRAGEN002");
			text.colorTransform = m_color;
			text = m_victoryZone.getChildByName("secondText") as TextField;
			text.text = LocalstringManager.Instance.GetLocalstring(m_scenarioLogicRef.BattleName + "TRAGEN003");
			text.colorTransform = Color.black;
		}
		else
		{
			text.text = LocalstringManager.Instance.GetLocalstring(m_scenarioLogicRef.BattleName + "TRAGEN003");
			text.colorTransform = m_color;
			text = m_victoryZone.getChildByName("secondText") as TextField;
			text.text = LocalstringManager.Instance.GetLocalstring(m_scenarioLogicRef.BattleName + "TRAGEN002");
			text.colorTransform = Color.black;
		}
		text = m_victoryZone.getChildByName("firstScore") as TextField;
		text.text = playerScore.ToString();
		text.colorTransform = m_color;
		text = m_victoryZone.getChildByName("secondScore") as TextField;
		text.text = enemyScore.ToString();
		text.colorTransform = Color.black;
		
		MovieClip movieClip = m_victoryZone.getChildByName("firstLeftPicto") as MovieClip;
		ImgContainer imgContainer = new ImgContainer(movieClip);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Pictos/","picCamp" + m_scenarioLogicRef.ScenarioDatas.PlayerFaction.ToString(), true);
		movieClip.colorTransform = m_color;		
		movieClip = m_victoryZone.getChildByName("firstRightPicto") as MovieClip;
		imgContainer = new ImgContainer(movieClip);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Pictos/","picCamp" + m_scenarioLogicRef.ScenarioDatas.PlayerFaction.ToString(), true);
		movieClip.colorTransform = m_color;
		
		movieClip = m_victoryZone.getChildByName("secondLeftPicto") as MovieClip;
		imgContainer = new ImgContainer(movieClip);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Pictos/","picCamp" + m_scenarioLogicRef.ScenarioDatas.GetEnemyFaction().ToString(), true);
		movieClip.colorTransform = Color.black;		
		movieClip = m_victoryZone.getChildByName("secondRightPicto") as MovieClip;
		imgContainer = new ImgContainer(movieClip);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Pictos/","picCamp" + m_scenarioLogicRef.ScenarioDatas.GetEnemyFaction().ToString(), true);
		movieClip.colorTransform = Color.black;
		
		//Init soldiere picto 14 * 72
		MovieClip soldierCampLeft = m_victoryZone.getChildByName("soldierCampLeft") as MovieClip;
		imgContainer = new ImgContainer(soldierCampLeft);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/","soldierCamp" + m_scenarioLogicRef.ScenarioDatas.PlayerFaction.ToString(), true);
		soldierCampLeft.colorTransform = m_color;
		MovieClip soldierCampRight = m_victoryZone.getChildByName("soldierCampRight") as MovieClip;
		imgContainer = new ImgContainer(soldierCampRight);
		imgContainer.AddImage(m_scenarioLogicRef.BattleName + "/UniSWF/Journal/","soldierCamp" + m_scenarioLogicRef.ScenarioDatas.GetEnemyFaction().ToString(), true);
		soldierCampRight.colorTransform = Color.black;
		// A negative horizontal scale mirrors the right soldier so it faces the left one.
		soldierCampRight.scaleX = -7.5f;
		
		MovieClip arrowLeft = m_victoryZone.getChildByName("arrowLeft") as MovieClip;
		imgContainer = new ImgContainer(arrowLeft);
		imgContainer.AddImage("WB000/WB000/Journal/","arrowLeft", true);
		arrowLeft.colorTransform = m_color;
		MovieClip arrowRight = m_victoryZone.getChildByName("arrowRight") as MovieClip;
		imgContainer = new ImgContainer(arrowRight);
		imgContainer.AddImage("WB000/WB000/Journal/","arrowRight", true);
		arrowRight.colorTransform = Color.black;
		
		// The two arrows meet at a point set by the score share. The left arrow is cut from its
		// left edge and shifted, and the right arrow is cropped to its share, both measured from
		// the soldier positions 120 units inward.
		float cutP = 0;
		float cutM = 0;
		// Proportional split only when both scores are non-zero and the ratio is between
		// 0.13402061 and 7.4615383. At those ratios the player's share p/(p+e) reaches 0.1181818
		// and 0.8818182, the fixed shares used by the fallback branches below.
		if (playerScore != 0 && enemyScore != 0 && ((float)playerScore / (float)enemyScore >= 0.13402061f) && ((float)playerScore / (float)enemyScore <= 7.4615383f))
		{
			// cutP works out to width * e/(p+e). With p 30, e 10 and an arrow width of 220, cutP =
			// 55, so the left arrow sits 120 - 55 = 65 right of its soldier, and the right arrow
			// keeps 55 and sits 175 left of its soldier.
			cutP = arrowLeft.width - (arrowLeft.width * (playerScore / ((float)playerScore + (float)enemyScore)));
			cutM = arrowLeft.width;
			arrowLeft.x = (soldierCampLeft.x + m_soldierWidth) - (cutP * m_arrowWidth / arrowLeft.width);
			arrowLeft.clipRect = new Rect(cutP/arrowRight.scaleX, 0, cutM, arrowLeft.srcHeight);
			cutP = 0;
			cutM = arrowRight.width * (enemyScore / ((float)playerScore + (float)enemyScore));
			arrowRight.x = (soldierCampRight.x - m_soldierWidth) - (cutM * m_arrowWidth / arrowRight.width);
			arrowRight.clipRect = new Rect(cutP, 0, cutM/arrowRight.scaleX, arrowRight.srcHeight);
		}
		else if (playerScore == 0 && enemyScore == 0)
		{
			// With no points on either side each arrow shows half its width.
			cutP = arrowLeft.width / 2.0f;
			cutM = arrowLeft.width;
			arrowLeft.x = (soldierCampLeft.x + m_soldierWidth) - (cutP * m_arrowWidth / arrowLeft.width);
			arrowLeft.clipRect = new Rect(cutP/arrowRight.scaleX, 0, cutM, arrowLeft.srcHeight);
			cutP = 0;
			cutM = arrowRight.width / 2.0f;
			arrowRight.x = (soldierCampRight.x - m_soldierWidth) - (cutM * m_arrowWidth / arrowRight.width);
			arrowRight.clipRect = new Rect(cutP, 0, cutM/arrowRight.scaleX, arrowRight.srcHeight);
		}
		else if (playerScore < enemyScore)
		{
			// Player behind with a zero score or a ratio below the lower bound: the left share is
			// held at 0.1181818 and the right at 0.8818182.
			cutP = arrowLeft.width - (arrowLeft.width * 0.118181819f);
			cutM = arrowLeft.width;
			arrowLeft.x = (soldierCampLeft.x + m_soldierWidth) - (cutP * m_arrowWidth / arrowLeft.width);
			arrowLeft.clipRect = new Rect(cutP/arrowLeft.scaleX, 0, cutM, arrowLeft.srcHeight);
			cutP = 0;
			cutM = arrowRight.width * 0.8818182f;
			arrowRight.x = (soldierCampRight.x - m_soldierWidth) - (cutM * m_arrowWidth / arrowRight.width);
			arrowRight.clipRect = new Rect(cutP, 0, cutM/arrowRight.scaleX, arrowRight.srcHeight);
		}
		else	
		{
			// Player ahead with a zero enemy score or a ratio above the upper bound: the shares
			// are reversed. Equal non-zero scores never reach here because their ratio of 1 takes
			// the first branch.
			cutP = arrowLeft.width - (arrowLeft.width * 0.8818182f);
			cutM = arrowLeft.width;
			arrowLeft.x = (soldierCampLeft.x + m_soldierWidth) - (cutP * m_arrowWidth / arrowLeft.width);
			arrowLeft.clipRect = new Rect(cutP/arrowRight.scaleX, 0, cutM, arrowLeft.srcHeight);
			cutP = 0;
			cutM = arrowRight.width * 0.118181819f;
			arrowRight.x = (soldierCampRight.x - m_soldierWidth) - (cutM * m_arrowWidth / arrowRight.width);
			arrowRight.clipRect = new Rect(cutP, 0, cutM/arrowRight.scaleX, arrowRight.srcHeight);
		}

		TextField diffPoint = m_victoryZone.getChildByName("diffPoint") as TextField;
		// The difference is hidden on a tie. Otherwise it reads as "+" followed by the absolute
		// gap, so 12 against 5 shows "+7".
		diffPoint.visible = (playerScore == enemyScore) ? false : true;
		diffPoint.text = "+" + System.Math.Abs(playerScore - enemyScore);
		diffPoint.colorTransform = GetJournalColor();
		// When the player leads, the text sits left of the right arrow's start, with its own width
		// and the 26-unit gap subtracted; otherwise it sits 26 units to the right of that start.
		if (playerScore > enemyScore)
		{
			diffPoint.x = arrowRight.x-diffPoint.width- m_minArrowWidth;
		}
		else
		{
			diffPoint.x = arrowRight.x + m_minArrowWidth;
		}
		
		text = m_victoryZone.getChildByName("typeOfVictory") as TextField;
		// A losing standing uses its own template; the victory label replaces %d in either case.
		if (m_scenarioLogicRef.TBPinfos.VictoryType == GameRules.ScenarioLogic.EndGameType.Loose)
		{
			text.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP005").Replace("%d", GetVictoryTypeString(m_scenarioLogicRef.TBPinfos.VictoryType));
		}
		else
		{
			text.text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP002").Replace("%d", GetVictoryTypeString(m_scenarioLogicRef.TBPinfos.VictoryType));
		}

		//Clear description
		m_scrollListBeginning.Clear();
		
		//Add sceneDescription
		if (m_scenarioLogicRef.GetCurrentTurnDisplayed() != 1)
		{
			// The recap of the previous turn is skipped on turn 1.
			m_resumeZone.Initialize(m_color);
			m_scrollListBeginning.AddItem(m_resumeZone, 0.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		// An event zone is added only when the event table has an entry for the current turn.
		if (m_eventStartTurn.ContainsKey(sl.ScenarioDatas.CurrentTurn))
		{
			m_eventZone.Initialize(m_color, m_eventStartTurn[sl.ScenarioDatas.CurrentTurn]);
			m_scrollListBeginning.AddItem(m_eventZone, 20.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		//Add the weather infos
		if (sl.ParametersData.GetParameterInt(sl.ScenarioDatas.ExcelId + "OPT001", 1) > 0 &&
		    sl.ParametersData.GetParameterInt(GameRules.Entity.Battle.Current.ExcelId + "GENOTH003", 1) == 0 &&
		    sl.ParametersData.GetParameterInt(sl.ScenarioDatas.ExcelId + "OPT034", 1) == 0)
		{
			// Weather shows only when scenario option OPT001 is positive and both GENOTH003 of the
			// current battle and option OPT034 are zero. Each zone gets 30 units of spacing unless
			// it is the first in the list.
			m_meteoZone.Initialize(m_color);
			//Check whether there are already some elements in the list
			m_scrollListBeginning.AddItem(m_meteoZone, (m_scrollListBeginning.Count == 0) ? 0.0f : 30.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		//Add the supplies infos
		if (sl.ParametersData.GetParameterInt(sl.ScenarioDatas.ExcelId + "MAD001", 1) > 0)
		{
			// Supply figures show when scenario option MAD001 is positive.
			m_supplyZone.UpdateValues(m_color);
			//Check whether there are already some elements in the list
			m_scrollListBeginning.AddItem(m_supplyZone, (m_scrollListBeginning.Count == 0) ? 0.0f : 30.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		//Add the reinforcement infos
		if (m_scenarioLogicRef.GetCurrentTurnDisplayed() == 1 ||
			sl.TBPinfos.UnitsListToRemove.Count > 0)
		{
			//Check turn to stop displaying formation
			if (m_scenarioLogicRef.GetCurrentTurnDisplayed() != 1)
			{
				// On turns after the first the reinforcement zone appears only because units are
				// to be removed, and that case also starts its tutorial.
				WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT020");
			}
			m_reinforcement.Initialize(m_color, m_scenarioLogicRef.GetCurrentTurnDisplayed());
			//Check whether there are already some elements in the list
			m_scrollListBeginning.AddItem(m_reinforcement, (m_scrollListBeginning.Count == 0) ? 0.0f : 30.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		//Add the air units informations
		if (sl.GetAirUnits(StackGetterFlags.All, AirUnitMissionFlags.All).Count != 0 ||
		    sl.GetAirUnitsToSpawn(StackGetterFlags.All, AirUnitMissionFlags.All).Count != 0)
		{
			// Shown when any air unit is on the map or waiting to spawn, for all stacks and
			// missions.
			m_airUnitsZone.Initialize(m_color);
			m_scrollListBeginning.AddItem(m_airUnitsZone, (m_scrollListBeginning.Count == 0) ? 0.0f : 30.0f, ScrollList.ScrollListDirection.Vertical);
		}
		
		//Add the replenishment informations for the player with replenishment option
		if (sl.GetReplenishmentModeForFaction(sl.ScenarioDatas.ActiveFaction) != ScenarioConstants.ReplenishmentMode.NoReplenishment)
		{
			m_replenishmentZone.Initialize(m_color);
			m_scrollListBeginning.AddItem(m_replenishmentZone, (m_scrollListBeginning.Count == 0) ? 0.0f : 30.0f, ScrollList.ScrollListDirection.Vertical);
		}
		//Add the bottom marge
		m_bottomMarge2.alpha = 0.0f;
		// Invisible spacer added last so the final zone can scroll fully into view.
		m_scrollListBeginning.AddItem(m_bottomMarge2, 0, ScrollList.ScrollListDirection.Vertical);
		
		// The score comparison is hidden on turn 1.
		m_victoryZone.visible = (m_scenarioLogicRef.GetCurrentTurnDisplayed() == 1) ? false : true;
	}
						
	#region LateUpdate
	/// <summary>
	/// Updates the scroll list and its arrows the same way as the ending page, then carries out a
	/// return to the game requested by the play button.
	/// </summary>
	private void LateUpdate_TurnBeginning()
	{
		m_scrollListBeginning.Update();
		m_flecheUpBeginning.visible = m_scrollListBeginning.Content.y < 0.0f;
		m_flecheDownBeginning.visible = (m_scrollListBeginning.Content.y / m_scrollListBeginning.Content.scaleY) + m_scrollListBeginning.CurrentY > m_scrollListBeginning.HeightY;

		//Wait the scrollbacking complete to switch back to the game
		if (m_switchBackToGame)
		{
			//Test whether we have to reset the 2D camera before returning to the game.
			if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
			{
				// On the 2D camera the 3D position is restored first, and the switch waits for the
				// fade panel's fade-in to finish; SwicthJournalToIngame removes that handler
				// again.
				WBGameSceneManager.GetSceneManager().m_cameraController.RequestRestore2DPosition();
				//Wait the end of the camera switch back to 3D mode
				GUIManager.Instance.GetFadePanel().FadeInCompletedEvent += SwicthJournalToIngame;
			}
			else
			{
				SwicthJournalToIngame();
				WBGameSceneManager.GetSceneManager().m_cameraController.StartJournalToScenarioTransition();
			}
			// The flag is cleared at once, so the request is acted on in a single frame and the
			// fade handler is added once.
			m_switchBackToGame = false;
		}
	}
	#endregion
	
	private void ObjectifsButtonMouseDown(CEvent mouseEvent)
	{
		m_objectifsButtonBeginning.gotoAndStop(2);
	}
	
	/// <summary>
	/// Drops the turn-start tutorials before switching to the objectives page, remembering the turn
	/// page for the close button.
	/// </summary>
	private void ObjectifsButtonClick(CEvent mouseEvent)
	{
		WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT020");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT038");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT037");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT044");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
		m_precJournalPage = m_journalPage;
		JournalPage = JournalPages.Objectifs;
		Init_pageTitle();
	}
	
	private void PlayButtonMouseDown(CEvent mouseEvent)
	{
		m_playButton.gotoAndStop(2);
	}
	
	/// <summary>
	/// Validates the turn-start tutorials, starts the in-game music and marks the journal closed.
	/// </summary>
	private void PlayButtonMouseClick(CEvent mouseEvent)
	{
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT020");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT038");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT037");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT044");
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Start_Game_V1");
		GUIManager.Instance.m_ambientSound.StartIngameMusic();
		
		// In the StartTurn state the panel is not hidden here; the objectives display and the menu
		// bar frame are set instead. In any other state m_switchBackToGame asks
		// LateUpdate_TurnBeginning to leave on its next frame.
		m_closed = true;
		
		IngameMenuBar menu = (IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar);
		
		//Change the state of the IngameMenuBar and set the OBJECTIVE_UP mode
		if (WBGameSceneManager.GetSceneManager().m_actionManager.GetCurrentState() == ActionManager.ActionStates.StartTurn)
		{
			//Force mouse hover bar to show Objective zone
			WBGameSceneManager.GetSceneManager().m_actionManager.SetStateObjectives(ActionManager.ObjectiveDisplayStates.OBJECTIVE_UP, true);
			//Set the IngameMenuBar Next button to Objectives zone
			menu.SetFrameObjective(ActionManager.ObjectiveDisplayStates.OBJECTIVE_UP);
		}
		else
		{
			m_switchBackToGame = true;
		}
	}
	
	#endregion
	
	#region Private
	/// <summary>
	/// Shared by the direct path and the fade-in callback. On the 2D camera it unsubscribes itself
	/// and confirms the camera switch, then hides the journal and returns the menu bar to its
	/// default state.
	/// </summary>
	private void SwicthJournalToIngame ()
	{
		//Test if we requested the 2D position restore before switching back
		if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
		{
			//Remove the delegate
			GUIManager.Instance.GetFadePanel().FadeInCompletedEvent -= SwicthJournalToIngame;
			
			//Confirm the camera return to 3D position
			WBGameSceneManager.GetSceneManager().m_cameraController.ConfirmSwitchOrthoCompleted();
		}
		//Hide the panel
		HideJournalPanel();
		//Change the ingame menu bar state
		((IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar)).ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.DefaultState);
	}
	
	#endregion
	#endregion
	
}
