/*
 * Builds the portal's join-game screens from Flash movie clips: a detail panel for one selected
 * game, a list entry for each joinable game, a create-game entry that ends the list, and an
 * animated next/previous toggle. Each panel keeps a PortalMulti_JoinGamePanel reference. Presses
 * go to its ButtonMouseDown, and releases go to a handler of their own there, so the owner decides
 * what happens next. The panels read a WBGameInfo, cut its ScenarioId into fixed-position pieces
 * to build asset paths and text ids, and derive the local player's faction from player one's camp;
 * that faction picks the side used for texts, crests and colors. NextPrevMovieClip needs Update
 * called every frame after SwitchState to run its arrows to their end frame.
 */
using System;
using UnityEngine;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;
using WBClient;
using WBShared;

/// <summary>
/// BigPanel
/// the big panel displayed when you click on an intersection.
/// </summary>
public class JoinGameBigPanel : WBMovieClip
{
	/// <summary>
	/// The owner that receives every press and release this panel forwards; InitEmpty does not set
	/// it.
	/// </summary>
	private PortalMulti_JoinGamePanel m_joinGamePanelRef;
	private WBShared.WBGameInfo m_gameInfoRef;
	/// <summary>
	/// The local player's side, from PortalHelper.PlayerCamp applied to player one's camp; player
	/// one is the other player, whose name fills the slot opposite the current profile.
	/// </summary>
	private ScenarioConstants.Faction m_playerFaction;
	/// <summary>
	/// Characters 3 and 4 of ScenarioId, used inside text ids and parameter keys.
	/// </summary>
	private string m_shortBattleCode;

	private TwoStateButton m_joinButton;
	private TwoStateButton m_closeButton;
	private TwoStateButton m_reportButton;

	private float m_width;
	private bool m_firstTime = true;

	public JoinGameBigPanel() { }

	/// <summary>
	/// The first call records the clip's width and every later call puts that width back, so
	/// refilling a reused panel starts from the first width whatever it was changed to since.
	/// </summary>
	private void ResetWidth()
	{
		if (m_firstTime)
		{
			m_width = m_movieClip.width;
			m_firstTime = false;
		}
		else
		{
			m_movieClip.width = m_width;
		}
	}

	/// <summary>
	/// Fills the panel for a joinable game; it or InitEmpty must run before StageUp, because both
	/// set the join and close buttons that StageUp uses.
	/// </summary>
	public void Initialize(PortalMulti_JoinGamePanel joinGamePanelRef, WBShared.WBGameInfo gameInfo)
	{
		m_joinGamePanelRef = joinGamePanelRef;
		m_gameInfoRef = gameInfo;
		ResetWidth();

		// With ScenarioId "ABCDEFGH": prefix "ABCDE", short battle code "DE", suffix "FGH"; an id
		// shorter than eight characters makes Substring throw.
		string _scenarioPrefix = m_gameInfoRef.ScenarioId.Substring(0, 5);
		m_shortBattleCode = _scenarioPrefix.Substring(3, 2);
		string _scenarioSuffix = m_gameInfoRef.ScenarioId.Substring(5, 3);
		
		m_playerFaction = PortalHelper.Instance.PlayerCamp((ScenarioConstants.Faction)m_gameInfoRef.IdCampPlayerOne);
        Color _color = PortalHelper.Instance.GetGUICampColor(_scenarioPrefix, m_playerFaction);

		// The side picks a set of filters: entries 1 to 3 feed the detail texts and entry 4 ends
		// the big-panel key.
		string[] _filters = new string[5];

		if (m_playerFaction == ScenarioConstants.Faction.Blue)
		{
			_filters[0] = "Allie";
			_filters[1] = "001";
			_filters[2] = "002";
			_filters[3] = "008";
			_filters[4] = "003";
		}

		else
		{
			_filters[0] = "Axe";
			_filters[1] = "004";
			_filters[2] = "005";
			_filters[3] = "009";
			_filters[4] = "006";
		}

		MovieClip _spacingBox = m_movieClip.getChildByName("spacingBox") as MovieClip;
		_spacingBox.alpha = 0;

		MovieClip _joinButton = m_movieClip.getChildByName("joinButton") as MovieClip;
		// On release the two-state button calls JoinButtonMouseClick, which asks the owner to join
		// with this game and faction; the press listener added just after only tells the owner
		// that a press began.
		m_joinButton = new GenericColoredTwoStateButton(
			_joinButton, // root
			"WBHBA/generic_buttons_icons/", // img folder
			"White_CreateGame_Icon", // img name
			JoinButtonMouseClick, // callback
			_color, // color
			LocalstringManager.Instance.GetLocalstring("WB000PORMUL013"), // text
			"_medium"); // size
        
        _joinButton.addEventListener(MouseEvent.MOUSE_DOWN, JoinButtonMouseDown);

		MovieClip _reportButton = m_movieClip.getChildByName("reportButton") as MovieClip;
		m_reportButton = new GenericColoredTwoStateButton(
			_reportButton, // root
			"WBHBA/generic_buttons_icons/", // img folder
			"White_Report_Icon", // img name
			ReportButtonMouseClick, // callback
			_color, // color
			LocalstringManager.Instance.GetLocalstring("WB000TRASYS047"), // text
			"_small"); // size
		
		_reportButton.addEventListener(MouseEvent.MOUSE_DOWN, ReportButtonMouseClick);

		MovieClip _closeButton = m_movieClip.getChildByName("closeButton") as MovieClip;
		// The close button has an icon and no text, in the square size.
		m_closeButton = new GenericColoredTwoStateButton(
			_closeButton, // root
			"WBHBA/generic_buttons_icons/", // img folder
			"White_Cancel_Icon", // img name
			CloseButtonMouseClick,
            _color, // color
			null, // text
			"_square"); // size
        
        _closeButton.addEventListener(MouseEvent.MOUSE_UP, CloseButtonMouseDown);


		PortalHelper.Instance.InitSmallAndBigPanelTitle(m_movieClip);
		PortalHelper.Instance.InitStarsGroupTitle(m_movieClip);

		ImgContainer _background = new ImgContainer(m_movieClip.getChildByName("background") as MovieClip, false);
		_background.AddImage("WB000/WB000/multi/", "Multi_JoinBigPanel", true, false, false);
        _background.Root.colorTransform = _color;

		PortalHelper.Instance.SetDetailPanelTexts(_filters[1], _filters[2], _filters[3], m_movieClip, "WBCOMB", m_shortBattleCode, _scenarioSuffix);

        // The same key the list entry builds, e.g. "WB0DEPORSCE0GH" for ScenarioId "ABCDEFGH";
        // difficulty and duration are read under it as star counts for the local faction.
        string keyMask = "WB0" + m_shortBattleCode + "PORSCE0" + m_gameInfoRef.ScenarioId.Substring(6, 2);
        PortalHelper.Instance.SetStarsGroup(
            m_movieClip.getChildByName("difficulty") as MovieClip,
            PortalHelper.Instance.ParametersData.GetParameterInt(keyMask, PortalHelper.Instance.getEnumValue(m_playerFaction, PORSCE.e_Difficulty007))
        );

        PortalHelper.Instance.SetStarsGroup(
            m_movieClip.getChildByName("duration") as MovieClip,
            PortalHelper.Instance.ParametersData.GetParameterInt(keyMask, PortalHelper.Instance.getEnumValue(m_playerFaction, PORSCE.e_Duration008))
        );

		PortalHelper.Instance.SetSmallPanel(keyMask, m_movieClip, m_playerFaction);
		// The big-text key is short battle code, suffix and the side's last filter, e.g. "DE" +
		// "FGH" + "003" for a Blue player.
		PortalHelper.Instance.SetBigPanel(m_shortBattleCode + _scenarioSuffix + _filters[4], m_movieClip);

		TextField _versusLabel = m_movieClip.getChildByName("versusText") as TextField;
		_versusLabel.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL014");

		// Slot 1 always holds the allied crest and slot 2 the axis crest, whichever side the
		// player is on.
		MovieClip _iconCampAllied = m_movieClip.getChildByName("iconCamp1") as MovieClip;
		MovieClip _iconCampAxis = m_movieClip.getChildByName("iconCamp2") as MovieClip;

		ImgContainer _ecusson = new ImgContainer(_iconCampAllied.getChildByName("icon") as MovieClip, false);
		_ecusson.AddImage("WB000/" + _scenarioPrefix + "/multi/", "Multi_Ecusson_Allie", true, false, false);
		_ecusson = new ImgContainer(_iconCampAxis.getChildByName("icon") as MovieClip, false);
		_ecusson.AddImage("WB000/" + _scenarioPrefix + "/multi/", "Multi_Ecusson_Axe", true, false, false);

		// The current profile takes the slot of its own side and player one takes the other; the
		// selected-crest highlight goes on the player's side.
		if (m_playerFaction == ScenarioConstants.Faction.Blue)
		{
			TextField _nameCampAllied = m_movieClip.getChildByName("nameCamp1") as TextField;
			_nameCampAllied.text = WBProfileManager.Instance.CurrentProfile.ProfileName.ToUpper();
			
			_nameCampAllied = m_movieClip.getChildByName("nameCamp2") as TextField;
			_nameCampAllied.text = m_gameInfoRef.NamePlayerOne.ToUpper();

			_nameCampAllied = m_movieClip.getChildByName("gradeCamp1") as TextField;
			// ToString("D3") pads the grade to three digits, so grade 7 reads id "WB000TRAGRA007".
			_nameCampAllied.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + WBProfileManager.Instance.CurrentProfile.Grade.ToString("D3"));

			_nameCampAllied = m_movieClip.getChildByName("gradeCamp2") as TextField;
			_nameCampAllied.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + m_gameInfoRef.GradePlayerOne.ToString("D3"));

			_ecusson = new ImgContainer(_iconCampAllied.getChildByName("highLight") as MovieClip, false);
			_ecusson.AddImage("WB000/WB000/multi/", "Multi_EcussonSelected", true, false, false);
			_ecusson = new ImgContainer(_iconCampAxis.getChildByName("highLight") as MovieClip, false);
		}
		else
		{
			TextField _nameCampAllied = m_movieClip.getChildByName("nameCamp2") as TextField;
			_nameCampAllied.text = WBProfileManager.Instance.CurrentProfile.ProfileName.ToUpper();
			
			_nameCampAllied = m_movieClip.getChildByName("nameCamp1") as TextField;
			_nameCampAllied.text = m_gameInfoRef.NamePlayerOne.ToUpper();

			_nameCampAllied = m_movieClip.getChildByName("gradeCamp2") as TextField;
			_nameCampAllied.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + WBProfileManager.Instance.CurrentProfile.Grade.ToString("D3"));

			_nameCampAllied = m_movieClip.getChildByName("gradeCamp1") as TextField;
			_nameCampAllied.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + m_gameInfoRef.GradePlayerOne.ToString("D3"));

			_ecusson = new ImgContainer(_iconCampAxis.getChildByName("highLight") as MovieClip, false);
			_ecusson.AddImage("WB000/WB000/multi/", "Multi_EcussonSelected", true, false, false);
			_ecusson = new ImgContainer(_iconCampAllied.getChildByName("highLight") as MovieClip, false);
		}
	}

	private void JoinButtonMouseDown(CEvent mouseEvent)
	{
		m_joinGamePanelRef.ButtonMouseDown();
	}

	/// <summary>
	/// Called by the join button on release; the owner gets the game and the faction worked out in
	/// Initialize.
	/// </summary>
	private void JoinButtonMouseClick(CEvent mouseEvent)
	{
		m_joinGamePanelRef.JoinButtonMouseUp(m_gameInfoRef, m_playerFaction);
	}

	/// <summary>
	/// The button only opens a popup; ReportOpponent, passed to it as its callback, is what sends
	/// the report.
	/// </summary>
	private void ReportButtonMouseClick(CEvent mouseEvent)
    {
		// display popup to report opponent
		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(
			LocalstringManager.Instance.GetLocalstring("WB000TRASYS048"), 
			LocalstringManager.Instance.GetLocalstring("WB000TRASYS047"),
			false, true, true, ReportOpponent, null);
    }
    
    /// <summary>
    /// Sends player one's name with the game's server id, then shows the popup page's spinner with
    /// an empty message.
    /// </summary>
    private void ReportOpponent(CEvent mouseEvent)
    {
		Debug.Log("report : " + m_gameInfoRef.NamePlayerOne);
		WBClientListener.Instance.ReportOpponentName(m_gameInfoRef.NamePlayerOne, m_gameInfoRef.IdGameOnServer);
    	GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(string.Empty, 8f);
    }
	
	private void CloseButtonMouseDown(CEvent mouseEvent)
	{
		m_joinGamePanelRef.ButtonMouseDown();
	}
	
	private void CloseButtonMouseClick(CEvent mouseEvent)
	{
		m_joinGamePanelRef.CloseButtonMouseUp(false);
	}
	
	/// <summary>
	/// Passes the stage release on to the close and join buttons, which exist only after Initialize
	/// or InitEmpty.
	/// </summary>
	public void StageUp()
	{
		m_closeButton.StageUp();
		m_joinButton.StageUp();
	}


	/// <summary>
	/// Fills the panel with a placeholder layout: buttons with no image and no callback, blank
	/// texts, zero stars and the crests of the scenario's two sides. ScenarioId needs at least five
	/// characters here, since only the prefix and short code are cut from it.
	/// </summary>
	public void InitEmpty(WBShared.WBGameInfo gameInfo)
	{
		m_gameInfoRef = gameInfo;
		ResetWidth();

		MovieClip _spacingBox = m_movieClip.getChildByName("spacingBox") as MovieClip;
		_spacingBox.alpha = 0;

		PortalHelper.Instance.InitSmallAndBigPanelTitle(m_movieClip);
		PortalHelper.Instance.InitStarsGroupTitle(m_movieClip);

		string _scenarioPrefix = m_gameInfoRef.ScenarioId.Substring(0, 5);
		m_shortBattleCode = _scenarioPrefix.Substring(3, 2);
		m_playerFaction = PortalHelper.Instance.PlayerCamp((ScenarioConstants.Faction)m_gameInfoRef.IdCampPlayerOne);
		
		string[] _filters = new string[1];

		if (m_playerFaction == ScenarioConstants.Faction.Blue)
		{
			_filters[0] = "Allie";
		}
		else
		{
			_filters[0] = "Axe";
		}

        Color _color = PortalHelper.Instance.GetGUICampColor(_scenarioPrefix, m_playerFaction);
		
		m_joinButton = new GenericColoredTwoStateButton(
			m_movieClip.getChildByName("joinButton") as MovieClip, // root
			null, // img folder
			null, // img name
			null, // callback
			_color, // color
			LocalstringManager.Instance.GetLocalstring("WB000PORMUL013"), // text
			"_medium"); // size
		
		m_closeButton = new GenericColoredTwoStateButton(
			m_movieClip.getChildByName("closeButton") as MovieClip, // root
			null, // img folder
			null, // img name
			null, // callback
            _color, // color
			null, // text
			"_square"); // size
        
		ImgContainer _background = new ImgContainer(m_movieClip.getChildByName("background") as MovieClip, false);
		_background.AddImage("WB000/WB000/multi/", "Multi_JoinBigPanel", true, false, false);
        _background.Root.colorTransform = _color;

		TextField _textfield = m_movieClip.getChildByName("title") as TextField;
		_textfield.text = string.Empty;

		_textfield = m_movieClip.getChildByName("subtitle") as TextField;
		_textfield.text = string.Empty;

		_textfield = m_movieClip.getChildByName("description") as TextField;
		_textfield.text = string.Empty;

		PortalHelper.Instance.SetStarsGroup(m_movieClip.getChildByName("difficulty") as MovieClip, 0);
		PortalHelper.Instance.SetStarsGroup(m_movieClip.getChildByName("duration") as MovieClip, 0);

		// The small- and big-panel values are blanked directly because SetSmallPanel and
		// SetBigPanel are not called on this path.
		TextField _txtSmallPanelUnit = m_movieClip.getChildByName("smallPanelUnit").getChildByName("textValue") as TextField;
		_txtSmallPanelUnit.text = string.Empty;

		TextField _txtSmallPanelTurn = m_movieClip.getChildByName("smallPanelTurn").getChildByName("textValue") as TextField;
		_txtSmallPanelTurn.text = string.Empty;

		TextField _txtBigPanel = m_movieClip.getChildByName("bigPanel").getChildByName("textValue") as TextField;
		_txtBigPanel.text = string.Empty;

		_textfield = m_movieClip.getChildByName("versusText") as TextField;
		_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL014");

		// The crests still come from the scenario's prefix, so the empty panel shows the two sides
		// of that battle.
		MovieClip _iconCampAllied = m_movieClip.getChildByName("iconCamp1") as MovieClip;
		MovieClip _iconCampAxis = m_movieClip.getChildByName("iconCamp2") as MovieClip;

		ImgContainer _ecusson = new ImgContainer(_iconCampAllied.getChildByName("icon") as MovieClip, false);
		_ecusson.AddImage("WB000/" + _scenarioPrefix + "/multi/", "Multi_Ecusson_Allie", true, false, false);
		_ecusson = new ImgContainer(_iconCampAxis.getChildByName("icon") as MovieClip, false);
		_ecusson.AddImage("WB000/" + _scenarioPrefix + "/multi/", "Multi_Ecusson_Axe", true, false, false);

		TextField _nameCampAllied = m_movieClip.getChildByName("nameCamp1") as TextField;
		_nameCampAllied.text = string.Empty;

		_nameCampAllied = m_movieClip.getChildByName("nameCamp2") as TextField;
		_nameCampAllied.text = string.Empty;

		_nameCampAllied = m_movieClip.getChildByName("gradeCamp1") as TextField;
		_nameCampAllied.text = string.Empty;

		_nameCampAllied = m_movieClip.getChildByName("gradeCamp2") as TextField;
		_nameCampAllied.text = string.Empty;

		_ecusson = new ImgContainer(_iconCampAllied.getChildByName("highLight") as MovieClip, false);
		_ecusson = new ImgContainer(_iconCampAxis.getChildByName("highLight") as MovieClip, false);
	}
}

/// <summary>
/// SmallPanel
/// Each clickable game content in the list of games to join
/// </summary>
public class JoinGameSmallPanel : WBMovieClip
{
	/// <summary>
	/// Owner told of presses and of which entry was released.
	/// </summary>
	private PortalMulti_JoinGamePanel m_joinGamePanelRef;
	/// <summary>
	/// Index of this entry in the list, sent back on release so the owner knows which game was
	/// picked.
	/// </summary>
	private int m_position;

	public JoinGameSmallPanel() { }

	/// <summary>
	/// Fills one list entry from a game; ScenarioId needs at least eight characters. The entry
	/// shows the other player's side, so the filters are the reverse of the detail panel's: a Blue
	/// player sees the axis crest.
	/// </summary>
	public void Initialize(PortalMulti_JoinGamePanel joinGamePanelRef, int position, WBGameInfo GameInfo)
	{
		m_joinGamePanelRef = joinGamePanelRef;
		m_position = position;

		MovieClip _spacingBox = m_movieClip.getChildByName("spacingBox") as MovieClip;
		_spacingBox.alpha = 0;
        _spacingBox.addEventListener(MouseEvent.MOUSE_UP, MouseUp);
		_spacingBox.addEventListener(MouseEvent.MOUSE_DOWN, MouseDown);
		
		PortalHelper.Instance.InitStarsGroupTitle(m_movieClip);
		
		ImgContainer _background = new ImgContainer(m_movieClip.getChildByName("background") as MovieClip, false);
		_background.AddImage("WB000/WB000/multi/", "Multi_RejoindreUnePartie_Container", true, false, false);

		// With ScenarioId "ABCDEFGH": prefix "ABCDE" and short battle code "DE".
		string _scenarioPrefix = GameInfo.ScenarioId.Substring(0, 5);
		string _shortBattleCode = _scenarioPrefix.Substring(3, 2);

		ScenarioConstants.Faction _playerFaction = PortalHelper.Instance.PlayerCamp((ScenarioConstants.Faction)GameInfo.IdCampPlayerOne);
		string[] _filters = new string[2];

		if (_playerFaction == ScenarioConstants.Faction.Blue)
		{
			_filters[0] = "Axe";
			_filters[1] = "001";
		}
		else
		{
			_filters[0] = "Allie";
			_filters[1] = "004";
		}

		_background = new ImgContainer(m_movieClip.getChildByName("cabochon") as MovieClip, false);
		_background.AddImage("WB000/" + _scenarioPrefix + "/multi/", "Multi_RejoindreUnePartie_Container", true, false, false);
        
        TextField _battleTitle = m_movieClip.getChildByName("battleTile") as TextField;
		// E.g. id "WB000POR0DE001" for short battle code "DE".
		_battleTitle.text = LocalstringManager.Instance.GetLocalstring("WB000POR0" + _shortBattleCode + "001").ToUpper();
        
        _battleTitle = m_movieClip.getChildByName("scenarioTitle") as TextField;
		// Characters 3 to 7 of the id plus the side's filter, e.g. "WBCOMB" + "DEFGH" + "001".
		_battleTitle.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + GameInfo.ScenarioId.Substring(3, 5) + _filters[1]).ToUpper();

        string keyMask = "WB0" + _shortBattleCode + "PORSCE0" + GameInfo.ScenarioId.Substring(6, 2);
        PortalHelper.Instance.SetStarsGroup(
            m_movieClip.getChildByName("difficulty") as MovieClip, 
            PortalHelper.Instance.ParametersData.GetParameterInt(keyMask, PortalHelper.Instance.getEnumValue(_playerFaction, PORSCE.e_Difficulty007))
        );

        PortalHelper.Instance.SetStarsGroup(
            m_movieClip.getChildByName("duration") as MovieClip, 
            PortalHelper.Instance.ParametersData.GetParameterInt(keyMask, PortalHelper.Instance.getEnumValue(_playerFaction, PORSCE.e_Duration008))
        );

		// Colored by player one's camp as given, not by the local faction that PlayerCamp derives
		// above.
		Color _color = PortalHelper.Instance.GetGUICampColor(_scenarioPrefix, (ScenarioConstants.Faction)GameInfo.IdCampPlayerOne);

		MovieClip _enemyInfo = m_movieClip.getChildByName("ennemyInfo") as MovieClip;

		ImgContainer _bg = new ImgContainer(_enemyInfo.getChildByName("bgLeft") as MovieClip, false);
		_bg.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_LeftCorner", true, false, false);
        _bg.Root.colorTransform = _color;
   
		_bg = new ImgContainer(_enemyInfo.getChildByName("bgCenter") as MovieClip, false);
		_bg.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_Middle", false, true, false);
        _bg.Root.colorTransform = _color;
        
		_bg = new ImgContainer(_enemyInfo.getChildByName("bgRight") as MovieClip, false);
		_bg.AddImage("WB000/WB000/multi/", "Multi_Join_ContainerName_RightCorner", true, false, false);
        _bg.Root.colorTransform = _color;

		_bg = new ImgContainer(_enemyInfo.getChildByName("icon") as MovieClip, false);
		// The crest path is built from the short battle code, not from the full prefix used for
		// the cabochon art.
		_bg.AddImage("WB000/WB0" + _shortBattleCode + "/multi/", "Multi_Ecusson_" + _filters[0], true, false, false);

		TextField _name = _enemyInfo.getChildByName("name") as TextField;
		_name.text = GameInfo.NamePlayerOne.ToUpper();

		_name = _enemyInfo.getChildByName("grade") as TextField;
		_name.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGRA" + GameInfo.GradePlayerOne.ToString("D3"));
		
		m_movieClip.x = 0;
		m_movieClip.y = 0;
		m_movieClip.mouseEnabled = true;
		// Every child loses mouse input and only the transparent spacing box gets it back, so the
		// whole entry answers through the two listeners set on that box.
		GuiUniSWF.DisableMouseOnAllChilds(m_movieClip);
		_spacingBox.mouseEnabled = true;
        _spacingBox.mouseChildrenEnabled = true;
	}

	private void MouseUp(CEvent mouseEvent)
    {
		// Only the index goes back; the owner looks the game up from it.
		m_joinGamePanelRef.SmallPanelMouseUp(m_position);
    }

	private void MouseDown(CEvent mouseEvent)
	{
        m_joinGamePanelRef.ButtonMouseDown();
	}
}

/// <summary>
/// SmallPanelEmpty
/// The create a new game clickable content in the list of games to join
/// </summary>
public class JoinGameSmallPanelEmpty : WBMovieClip
{
	private PortalMulti_JoinGamePanel m_joinGamePanelRef;
	private TwoStateButton m_createButton;
	
	public JoinGameSmallPanelEmpty() { }

	/// <summary>
	/// Fills the entry that ends the list; with first set it offers to create a game, otherwise it
	/// shows only an empty container with the text and button hidden.
	/// </summary>
	public void Initialize(PortalMulti_JoinGamePanel joinGamePanelRef, bool first = false)
	{
		m_joinGamePanelRef = joinGamePanelRef;

		MovieClip _spacingBox = m_movieClip.getChildByName("spacingBox") as MovieClip;
		_spacingBox.alpha = 0;

		ImgContainer _background = new ImgContainer(m_movieClip.getChildByName("background") as MovieClip, false);
		
		TextField _text = m_movieClip.getChildByName("text") as TextField;
		
		// Made in both cases, so StageUp always finds a button even when it is hidden.
		m_createButton = new GenericColoredTwoStateButton(
			m_movieClip.getChildByName("createButton") as MovieClip, // root
			"WBHBA/generic_buttons_icons/", // img folder
			"White_CreateGame_Icon", // img name
			CreateButtonMouseUp, // callback
			PortalHelper.Instance.ValidateColor, // color
			LocalstringManager.Instance.GetLocalstring("WB000PORMUL008"), // text
			"_small"); // size
		
		if (first)
		{
			_background.AddImage("WB000/WB000/multi/", "Multi_RejoindreUnePartie_Container", true, false, false);
			_text.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL015");
			
			// The press listener is added only when the button is shown.
			m_createButton.Root.addEventListener(MouseEvent.MOUSE_DOWN, CreateButtonMouseDown);
			
			m_createButton.Root.visible = true;
		}
		else
		{
			_background.AddImage("WB000/WB000/multi/", "Multi_RejoindreUnePartie_Container_Empty", true, false, false);
			_text.visible = false;
			
			m_createButton.Root.visible = false;
		}
	}

	private void CreateButtonMouseDown(CEvent mouseEvent)
	{
		m_joinGamePanelRef.ButtonMouseDown();
	}
	
	private void CreateButtonMouseUp(CEvent mouseEvent)
	{
		m_joinGamePanelRef.CreateButtonMouseUp();
	}
	
	public void StageUp()
	{
		m_createButton.StageUp();
	}
}

/// <summary>
/// A toggle with two arrows and a label; revert chooses which labels and which arrow end frame go
/// with each state.
/// </summary>
public class NextPrevMovieClip : WBMovieClipOptimized
{
	private bool m_revert;
	private const string m_joinGameSmallPanelNextPrevClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:JoinGameSmallPanelNextPrev";
	private bool m_state; // 0 expand, 1 close
	/// <summary>
	/// Arrow end frames: frame1 is the target while m_state equals m_revert, frame2 otherwise.
	/// </summary>
	private const int frame1 = 7;
	private const int frame2 = 1;
    private MovieClip m_fleche1;
    private MovieClip m_fleche2;
    private TextField m_textfield;
	/// <summary>
	/// Set by SwitchState and cleared by Update once fleche1 reaches the new target frame.
	/// </summary>
	private bool m_launchFleche;
	
	/// <summary>
	/// The clip comes from a fixed library path, so every instance shares the same art; revert is
	/// fixed for its lifetime.
	/// </summary>
	public NextPrevMovieClip(bool revert):base(m_joinGameSmallPanelNextPrevClipName) 
	{
		m_revert = revert;
		
		// setup sizes on mouse
		MovieClip _spacingBox = getChildByName("spacingBox") as MovieClip;
		_spacingBox.alpha = 0;
		
		m_fleche1 = getChildByName("fleche1") as MovieClip;
		m_fleche2 = getChildByName("fleche2") as MovieClip;
		
		m_textfield = getChildByName("text") as TextField;
	}
	
	/// <summary>
	/// Resets to state false and puts both arrows on that state's target frame (7 when not
	/// reverted, 1 when reverted), so Update finds them at rest and stops them.
	/// </summary>
	public void Init()
	{
		m_state = false;
		m_launchFleche = false;
		if (m_revert)
		{
			m_fleche1.gotoAndStop(1);
			m_fleche2.gotoAndStop(1);
			
			m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL017");
		}
		else
		{
			m_fleche1.gotoAndStop(7);
			m_fleche2.gotoAndStop(7);
			
			m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL016");
		}
	}
	
	/// <summary>
	/// Flips the state, sets the label for the new state and lets Update run the arrows to the
	/// other end frame.
	/// </summary>
	public void SwitchState()
	{
		m_state = !m_state;
		m_launchFleche = true;
		
		if (m_state)
		{
			if (m_revert)
			{
				m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL019");
			}
			else
			{
				m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL018");
			}
		}
		else
		{
			if (m_revert)
			{
				m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL017");
			}
			else
			{
				m_textfield.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL016");
			}
		}
	}
	
	/// <summary>
	/// Call every frame. While launched it plays until fleche1 shows the target frame; the next
	/// call, with the flag cleared, stops both arrows only if fleche1 is still on that frame.
	/// </summary>
	public void Update()
	{
		if (m_launchFleche)
		{
			Play();
			// State true with revert, or false without, aims at frame1 (7); any other pairing aims
			// at frame2 (1). E.g. not reverted after one switch: state true, so the arrows run to
			// frame 1.
			if ((m_state && m_revert) || (!m_state && !m_revert))
			{
				if (m_fleche1.currentFrame == frame1)
				{
					m_launchFleche = false;
				}
			}
			else
			{
				if (m_fleche1.currentFrame == frame2)
				{
					m_launchFleche = false;
				}
			}
		}
		else
		{
			if ((m_state && m_revert) || (!m_state && !m_revert))
			{
				if (m_fleche1.currentFrame == frame1)
				{
					Stop();
				}
			}
			else
			{
				if (m_fleche1.currentFrame == frame2)
				{
					Stop();
				}
			}
		}
	}
	
	/// <summary>
	/// Both arrows stop together, so fleche2 stays on the frame that Update checks on fleche1.
	/// </summary>
	public void Stop()
	{
		m_fleche1.stop();
		m_fleche2.stop();
	}
	
	/// <summary>
	/// Both arrows start together; only fleche1's frame is tested to end the run.
	/// </summary>
	public void Play()
	{
		m_fleche1.play();
		m_fleche2.play();
	}
}
