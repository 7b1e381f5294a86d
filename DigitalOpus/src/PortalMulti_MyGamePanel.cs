/*
 * Shows the player's ongoing multiplayer games as a horizontal scroll list of pooled battle panels
 * and lets the player open one. Load calls CreateUI, which builds the root clip, the panel pool
 * and the Photon subscriptions. DisplayMyGamePanel then calls Init, which builds the scroll list,
 * shows the spinner and asks the server for the game list. The reply reaches GetMyGameListOnGUI,
 * and CreateMyGameList fills the list, using m_gameToReload to pick the starting scroll position.
 * Choosing a game sends a scenario data request through LaunchScenario; LoadLevel or LoadLevelFail
 * handles the reply, and Unload removes the subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.text;
using ExitGames.Client.Photon;
using UnityEngine;
using WBClient;
using WBShared;

public class PortalMulti_MyGamePanel : GuiUniSWF
{
    #region fields

	private const string m_portalMulti_MyGamePanelClipName = "Swf/Portal/PortalMulti_MyGamePanel.swf:PortalMulti_MyGamePanel";
	private const string m_myGameBattlePanelClipName = "Swf/Portal/PortalMulti_MyGamePanel.swf:MyGameBattlePanel";
	private const string m_myGameBattlePanelEmptyClipName = "Swf/Portal/PortalMulti_MyGamePanel.swf:MyGameBattlePanelEmpty";

	/// <summary>
	/// Size of the battle panel pool built in CreateUI; CreateMyGameList takes one pooled panel per
	/// game in the received array.
	/// </summary>
	private const int m_nbMyGamesLimit = 20;//Int du nombre de games a l'ecran
	
	private TwoStateButton m_reloadButton;

	
	/// <summary>
	/// Server id of the game to scroll to once the list arrives: a value of 0 or more selects the
	/// game with that IdGameOnServer, -1 keeps position 0, and -2 selects the last game.
	/// </summary>
	private int m_gameToReload;

	private MyGameBattlePanelEmpty m_myGameBattlePanelEmpty;
	private CabochonScrollList m_myGameScrollList;//Liste des games
	private List<MyGameBattlePanel> m_myGameBattlePanels = new List<MyGameBattlePanel> ();
	/// <summary>
	/// Scroll X recorded on mouse down; DidntMove compares it with the current X to tell a tap from
	/// a drag.
	/// </summary>
	private float m_positionScrollList; //Position du scroll

	private bool m_loading;

	private WBGameInfo[] m_myGameList; //Tableau des games en cours
    #endregion

    #region UniSWF Methods
    public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.PortalMulti_MyGamePanel;
	}

	/// <summary>
	/// Write-only. Setting it to true shows the popup spinner and setting it to false unlocks it.
	/// While m_loading is true, LateUpdate stops updating the scroll list.
	/// </summary>
	private bool Loading{set{
			m_loading = value;
			if(m_loading){
				GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(string.Empty, 8f);
			} else {
				GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).UnlockSpinner();
			}
		}
	}

	/// <summary>
	/// CreateUI must run before base.Load, because it builds m_root and the subscriptions that the
	/// rest of the panel relies on.
	/// </summary>
	public override void Load ()
	{
		CreateUI ();

		base.Load();
	}

	/// <summary>
	/// m_myGameBattlePanelEmpty is used without a null check, so Load must have run first. The
	/// scroll list is checked because only Init creates it.
	/// </summary>
	public override void Unload ()
	{
		m_myGameBattlePanelEmpty.Unload();
        m_myGameBattlePanelEmpty = null;
		foreach(MyGameBattlePanel gameBattlePanel in m_myGameBattlePanels){
			gameBattlePanel.Unload();
		}
        m_myGameBattlePanels.Clear();
		if(m_myGameScrollList != null){
			m_myGameScrollList.Clear();
        }
        // Listener, on ne récupère plus les callback photons
		WBClientListener.Instance.UnSubscribeToPhotonClient(this.GetMyGameListOnGUI);
		WBClientListener.Instance.UnSubscribeToPhotonClient(this.LoadLevel);
		WBClientListener.Instance.UnSubscribeToPhotonClient(this.LoadLevelFail);
		
		// Matches the second LoadLevelFail subscription in CreateUI, the one for GameDoesntExist.
		WBClientListener.Instance.UnSubscribeToPhotonClient(this.LoadLevelFail);
	}

	private void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_portalMulti_MyGamePanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.PortalMulti_MyGamePanel);
		
		m_root.visible = false;
		// Initialisation de la position par défaut du MyGamePanel à 512px du centre
		m_root.x = GetStage().stageWidth * 0.5f - 512;
		m_positionScrollList = 0;
		
		// Bouton de refresh
		m_reloadButton = new GenericColoredTwoStateButton((MovieClip)m_root.getChildByName("reload"), "WBHBA/generic_buttons_icons/", "White_Refresh_Icon", this.ReloadButtonMouseClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORMUL025"), "_medium");

		//Creation du pool de battle panels
		GUIManager.Instance.CreateMovieClipPool<MyGameBattlePanel> (m_myGameBattlePanelClipName, m_nbMyGamesLimit, string.Empty);
		m_myGameBattlePanelEmpty = new MyGameBattlePanelEmpty(m_myGameBattlePanelEmptyClipName, this);

        // S'abonne à l'event qui permet l'envoi de la liste des games
        WBClientListener.Instance.SubscribeToPhotonClient(this.GetMyGameListOnGUI, OperationCode.ShowMyGames, ReturnCode.OperationSuccess);
		WBClientListener.Instance.SubscribeToPhotonClient(this.LoadLevel, OperationCode.GetScenarioData, ReturnCode.OperationSuccess);
		WBClientListener.Instance.SubscribeToPhotonClient(this.LoadLevelFail, OperationCode.GetScenarioData, ReturnCode.GameNotFull);
		
		WBClientListener.Instance.SubscribeToPhotonClient(this.LoadLevelFail, OperationCode.GetScenarioData, ReturnCode.GameDoesntExist);
	}

    /// <summary>
    /// Runs on every display and creates a new scroll list each time. m_gameToReload is set before
    /// ShowMyGames so that the reply is positioned with it.
    /// </summary>
    private void Init(int gameToReload = -1)
	{
		TextField pageTitle = ((TextField)m_root.getChildByName("pageTitle")) as TextField;
		
		//Titre de la page
		pageTitle.text = (LocalstringManager.Instance.GetLocalstring("WB000PORMUL001")).Trim().ToUpper() + "  >  " +LocalstringManager.Instance.GetLocalstring("WB000PORMUL004").ToUpper();

		//Background
		var background = new ImgContainer((MovieClip)m_root.getChildByName("background"), false);
		background.AddImage("WB000/WB000/", "WarsAndBattles", true);

		//Chargement de la liste
		MovieClip myGameListContainer = ((MovieClip)m_root.getChildByName("battleScrollList"));
		m_myGameScrollList = new CabochonScrollList(myGameListContainer, ScrollList.ScrollListDirection.Horizontal, false);
		
		// Cleared by CreateMyGameList when the list arrives, or by LateUpdate once the client
		// reports Connected.
		Loading=true;
		m_gameToReload = gameToReload;
		WBClientListener.Instance.ShowMyGames();
	}

	public void ClearMyGameList()
	{
		m_myGameScrollList.Clear();
		GUIManager.Instance.ResetMovieClipPool(m_myGameBattlePanelClipName);
        m_myGameBattlePanels.Clear();
    }

	/// <summary>
	/// Rebuilds the whole list from scratch, and both branches turn the spinner off. An empty array
	/// shows only the placeholder panel at position 0. A null array throws at Length.
	/// </summary>
	public void CreateMyGameList(WBShared.WBGameInfo[] gameArray)
	{
        m_myGameList = gameArray;

        if (m_myGameList.Length > 0)
        {
	        m_myGameScrollList.Clear();

	        GUIManager.Instance.ResetMovieClipPool(m_myGameBattlePanelClipName);
	        MyGameBattlePanel myGameBattlePanel;
	
	        // On affecte chaque partie mtu à un panel et on l'ajoute à la liste
	        int position = 0;
            m_myGameBattlePanels.Clear();
	        for (int i = 0; i < m_myGameList.Length; i++)
		    {	
				myGameBattlePanel = GUIManager.Instance.GetMovieClipPooled<MyGameBattlePanel>(m_myGameBattlePanelClipName);
                Debug.Log("Game: " + m_myGameList[i].GameStates);
                myGameBattlePanel.Initialize(this, i, m_myGameList[i]);
				
		        m_myGameScrollList.AddItem(myGameBattlePanel.m_movieClip);
                m_myGameBattlePanels.Add(myGameBattlePanel);
                // The last match wins. For example, with ids [5, 9, 12] and m_gameToReload = 9,
                // position becomes 1. An id that is not found leaves position at 0.
                if (m_gameToReload >= 0)
                {
                    if (m_gameToReload == m_myGameList[i].IdGameOnServer)
                    {
                        position = i;
                    }
                }
                else if (m_gameToReload == -2)
                {
                    position = m_myGameList.Length - 1;
                }
		    }
	        
			m_myGameScrollList.ActualPosition = position;
			
			Loading = false;
        }
        else
        {
	        m_myGameScrollList.Clear();

	        
	        // The placeholder panel is added only when there are no games, and it is never drawn
	        // from the pool.
	        m_myGameScrollList.AddItem(m_myGameBattlePanelEmpty);
			m_myGameScrollList.ActualPosition = 0;
			Loading = false;
        }
	}
	
	/// <summary>
	/// Expects the GameScenarioList parameter to hold a WBGameInfo array; any other type makes the
	/// cast throw.
	/// </summary>
	public void GetMyGameListOnGUI(OperationResponse op)
	{
        // Recupère la liste de games 
        WBGameInfo[] myGameList = (WBGameInfo[])op.Parameters[(byte)OperationParametersCode.GameScenarioList];
        CreateMyGameList(myGameList);
	}
	
	/// <summary>
	/// Single throws if no game, or more than one game, has the given IdGameOnServer. The exception
	/// is caught and logged, and m_myGameList stays unchanged. The rebuild reuses the current
	/// m_gameToReload to choose the scroll position.
	/// </summary>
	public void RemoveGameBattlePanel(WBGameInfo gameInfo)
	{
		try{
		WBGameInfo battlePanelToDelete = m_myGameList.Single(gamePanel => gamePanel.IdGameOnServer == gameInfo.IdGameOnServer);
		List<WBGameInfo> tempList = m_myGameList.ToList();
		tempList.Remove(battlePanelToDelete);
		m_myGameList = tempList.ToArray();
		CreateMyGameList(m_myGameList);
		}catch(Exception e){
			Debug.LogError("Exception: game list length" + m_myGameList.Length);
			Debug.LogException(e);
		}
	}
    #endregion

    #region Update Methods

    /// <summary>
    /// While the client reports Connected, Loading is set to false on each frame, so the spinner is
    /// unlocked even during a pending request and the list keeps updating.
    /// </summary>
    public void LateUpdate()
	{
		// On update la liste de games seulement si elle n'est pas en train de load
		if (m_loaded && m_root.visible)
		{
			if(WBClientListener.Instance.Status == WBClientListener.ClientStatus.Connected){
				Loading = false;
			}
			if (!m_loading)
			{
				m_myGameScrollList.Update();
			}
		}
	}
	
	public void ButtonMouseDown()
	{
		m_positionScrollList = m_myGameScrollList.GetPositionX();
	}
	
	private bool DidntMove()
	{
		// Counts as a tap when the scroll moved less than 10 px either way. For example, a press
		// at 300 with the scroll now at 292 is a tap, but a scroll at 285 is a drag.
		return (m_positionScrollList - m_myGameScrollList.GetPositionX() > -10) && (m_positionScrollList - m_myGameScrollList.GetPositionX() < 10);
    }
    #endregion

    #region Button Events Methods

    /// <summary>
    /// Passes the stage mouse-up to every pooled panel, the placeholder panel and the reload button
    /// so each can reset its pressed state.
    /// </summary>
    public override void StageUp()
	{
		foreach(MyGameBattlePanel gameBattlePanel in m_myGameBattlePanels){
			gameBattlePanel.StageUp();
		}
        m_myGameBattlePanelEmpty.StageUp();
        
        m_reloadButton.StageUp();
    }

    public void PlayButtonMouseUp(WBGameInfo m_gameInfoRef)
    {
        // Ignores the release after a drag and while a show or hide fade is running.
        if (DidntMove() && !m_animationIsRunning)
        {
            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
            //Lancement de la partie
            LaunchScenario(m_gameInfoRef.ScenarioId, m_gameInfoRef.IdGameOnServer);
        }
    }

    /// <summary>
    /// Does nothing unless idGame is greater than 0, so the default of -1 is a no-op. The id is
    /// stored in PersistantSceneObjectHandler before the request so LoadLevel can use it.
    /// </summary>
    public void LaunchScenario(string scenarioId, int idGame = -1)
    {
        if (idGame > 0)
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(LocalstringManager.Instance.GetLocalstring("WB000TRASYS026"), 8f);
              
            PersistantSceneObjectHandler.Instance.m_gameIdOnServer = idGame;
            WBClientListener.Instance.AskScenarioData(idGame);
            
        }
    }

	/// <summary>
	/// Ignores the response and shows a fixed error popup for either failure code.
	/// </summary>
	public void LoadLevelFail(OperationResponse op)
	{
		
    	
		string popupText =  LocalstringManager.Instance.GetLocalstring("WB000TRASYS023") + "\n" + LocalstringManager.Instance.GetLocalstring("WB000TRASYS024");
		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(popupText, false, null);
	}

    /// <summary>
    /// Closes the spinner popup opened by LaunchScenario, then copies the turn state and earlier
    /// actions into PersistantSceneObjectHandler. The int casts throw if a parameter is missing,
    /// and a null action list makes ToList throw.
    /// </summary>
    public void LoadLevel(OperationResponse op)
    {
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();

        ScenarioData scenarioData = op.Parameters[(byte)OperationParametersCode.ScenarioData] as ScenarioData;
        WBAction[] previousActionList = op.Parameters[(byte)OperationParametersCode.ActionList] as WBAction[];
		PersistantSceneObjectHandler.Instance.MultiCurrentImpulsion = (int)op.Parameters[(byte)OperationParametersCode.MultiCurrentImpulsion];
		PersistantSceneObjectHandler.Instance.MultiCurrentTurn = (int)op.Parameters[(byte)OperationParametersCode.MultiCurrentTurn];
		PersistantSceneObjectHandler.Instance.MultiOpponentGrade = (int)op.Parameters[(byte)OperationParametersCode.MultiOpponentGrade];
		PersistantSceneObjectHandler.Instance.previousActionList = previousActionList.ToList();

        GameRules.Entity.Battle.Current = GameRules.Entity.Battle.Get(ScenarioDataHelper.GetBattleName(scenarioData.ExcelId));
        PersistantSceneObjectHandler.Instance.ScenarioId = ScenarioDataHelper.GetScenarioName(scenarioData.ExcelId);

        /*create datas for Unit in game*/
        for (int i = 0; i < scenarioData.UnitsList.Count; i++)
        {
            // Unit impulsion data is built before the scenario is stored, so the game scene
            // receives complete units.
            scenarioData.UnitsList[i].CreateUnitImpulsionData();
        }
        int id;
		// Parses the three characters starting at index 2 of ExcelId; for example, "045" gives 45.
		// On a parse failure TryParse leaves id at 0, so the branch below still runs. An ExcelId
		// shorter than five characters makes Substring throw.
		int.TryParse(scenarioData.ExcelId.Substring(2, 3), out id);
		
        PersistantSceneObjectHandler.Instance.m_scenarioData = scenarioData;
        PersistantSceneObjectHandler.Instance.MultiplayerGame = true;
        PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Invalid;
        PersistantSceneObjectHandler.Instance.m_currentIaState = IaState.Disabled;
        if (id >= 0)
        {
            HideMyGamePanel();
            LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
            PersistantSceneObjectHandler.Instance.LoadingFromSave = false;
            loadingScreen.InitializeTips(GameRules.Entity.Battle.Current.ExcelId);
			// A Blue player faction picks the Allies transition, and any other faction picks Axe.
			loadingScreen.DisplayTransitionScene("GameScenario", false, (scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue) ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);
        }
    }

    public void BackButtonMouseUp()
    {

        // Shows the choice panel before this panel starts fading out.
        PortalMulti_ChoicePanel portalMulti_ChoicePanel = (PortalMulti_ChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel);
        portalMulti_ChoicePanel.DisplayChoicePanel();
        HideMyGamePanel();
    }

	public void BattlePanelMouseUp(int position)
	{
		// Scrolls to the tapped panel only if the press was a tap, no fade is running, and that
		// panel is not already the current one.
		if(DidntMove() && !m_animationIsRunning && m_myGameScrollList.ActualPosition != position){
			m_myGameScrollList.setPosition(position);
		}
	}
	
	private void ReloadButtonMouseClick(CEvent mouseEvent)
	{	
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        // On fait apparaître le spinner de loading
        Loading = true;
        if (m_myGameList != null && m_myGameList.Length > 0)
		{
			// Remembers the game currently shown so the refreshed list scrolls back to it. When
			// the list is empty or null, -1 resets the position to 0.
			m_gameToReload = m_myGameList[m_myGameScrollList.ActualPosition].IdGameOnServer;
		}
		else
		{
			m_gameToReload = -1;
		}
		//Verif qui sera utile quand on reviendra de session lost
		if(WBClientListener.Instance.Status == WBClientListener.ClientStatus.Connected){
			WBClientListener.Instance.ShowMyGames();
		}
    }
	
	public void JoinButtonMouseUp()
	{
		// Opens the join page only for a tap made while no fade is running.
		if (DidntMove() && !m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			//On affiche la page crée partie
			PortalMulti_JoinGamePanel portalMulti_JoinGamePanel = (PortalMulti_JoinGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_JoinGamePanel);
			portalMulti_JoinGamePanel.DisplayJoinGamePanel();
			//On cache la page Mes parties
			HideMyGamePanel();
		}
	}

	/// <summary>
	/// Pass -2 to land on the last game, or a server id to land on that game.
	/// </summary>
	public void DisplayMyGamePanel(int gameToReload = -1)
	{
		Init(gameToReload);//initialise les panels de parties
		HeadBarPanel headbar = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
		headbar.DisplayHeadBar();
		headbar.activateRuturnButton(true);
		headbar.setCurrentPage(UniSWFPageId.PortalMulti_MyGamePanel);
        ShowAnimation();
    }

    public void HideMyGamePanel()
    {
        // Set before the fade so the tap handlers ignore input until HideComplete clears it.
        m_animationIsRunning = true;
        HideAnimation();
    }

	#endregion

    #region Anim methods
    public override void ShowAnimation()
    {
        m_root.visible = true;
        m_root.alpha = 0;
        // Fades from 0 to full alpha over m_transitionTime, and ShowComplete re-enables taps.
        GUIManager.AddTween(m_root, new Hashtable{
            // the animation is a fade in
            {"time", m_transitionTime},
            {"alpha", 1},
            {"transition", "easeOutCubic"}
        }).OnComplete(ShowComplete);
    }

    public override void ShowComplete()
    {
        m_animationIsRunning = false;
    }

    public override void HideAnimation()
    {
        m_root.alpha = 1;
        GUIManager.AddTween(m_root, new Hashtable{
            // the animation is a fade out
            {"time", m_transitionTime},
            {"alpha", 0},
            {"transition", "easeOutCubic"}
        }).OnComplete(HideComplete);
    }

    public override void HideComplete()
    {
        // The base completion runs first, then taps are allowed again.
        base.HideComplete();
        m_animationIsRunning = false;
    }
    #endregion
}
