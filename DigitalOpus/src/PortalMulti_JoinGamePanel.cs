/*
 * Drives the multiplayer join-game portal page. It shows three vertical filter lists (battle,
 * mode, scenario), a vertical list of small game summaries and a horizontal list of full-size game
 * panels. LateUpdate watches for filter changes and for scrolling past a list end, then calls
 * ShowGame, which asks WBClientListener for a page of games. The reply arrives in
 * GetGameListOnGUI, which merges it into m_gameList and rebuilds both lists through
 * ComputeResultList. The Loading flag drives a spinner and pauses scroll paging while a request is
 * out, and m_animationIsRunning blocks button handlers during the hide fade. Load must run
 * CreateUI before DisplayJoinGamePanel calls Init.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WBClient;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.tweener;
using GameRules;
using WBShared;
using ExitGames.Client.Photon;

public class PortalMulti_JoinGamePanel : GuiUniSWF
{
	#region CONST
	// UniSWF
	private const string m_portalMulti_JoinGamePanelClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:PortalMulti_JoinGamePanel";
	private const string m_joinGameBigPanelClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:JoinGameBigPanel";
	private const string m_joinGameSmallPanelClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:JoinGameSmallPanel";
	private const string m_joinGameSmallPanelEmptyClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:JoinGameSmallPanelEmpty";
	private const string m_filterScrollListTextClipName = "Swf/Portal/PortalMulti_JoinGamePanel.swf:FilterScrollListText";

	// Constantes
	private const int m_nbGamesRequest = 10;
	/// <summary>
	/// Size of the empty-panel pool; ComputeResultList takes one first empty panel plus four more
	/// when no game matches, using all five.
	/// </summary>
	private const int m_nbSmallPanelEmpty = 5;
	#endregion
	
	#region ATTRIBUTES
	// Attribut d'animation
	private float m_positionSmallScrollListY;
	/// <summary>
	/// Scroll offsets of the small list (Y) and the big list (X), recorded by ButtonMouseDown;
	/// DidntMove compares the current offsets with them to tell a tap from a drag.
	/// </summary>
	private float m_positionBigScrollListX;
	
	// ScrollList
	private BattleScrollList m_bigPanelScrollList;
	/// <summary>
	/// Holds one small panel per game, with an optional previous clip before them and an optional
	/// next clip after them; its indexes match the big list's, shifted by one when a previous page
	/// exists.
	/// </summary>
	private JoinScrollList m_smallPanelScrollList;
	private ScenarioScrollList m_battleFilter;
	private ScenarioScrollList m_modeFilter;
	private ScenarioScrollList m_scenarioFilter;
	/// <summary>
	/// One of each clip is created in CreateUI; ComputeResultList re-inits them and adds them to
	/// the small list, and LateUpdate updates and toggles them.
	/// </summary>
	private NextPrevMovieClip m_nextMovieClip;
	private NextPrevMovieClip m_prevMovieClip;
	/// <summary>
	/// Set when paging backwards so that ComputeResultList opens the newly loaded page at its end;
	/// every rebuild clears it.
	/// </summary>
	private bool m_setToTheBotton;

	// Filtres et liste des parties
	private WBGameInfo[] m_gameList;
	/// <summary>
	/// Backing field of the write-only Loading property; while it is true, LateUpdate skips
	/// scroll-driven paging.
	/// </summary>
	private bool m_loading;
	/// <summary>
	/// Zero-based page index; requests start at offset m_page * m_nbGamesRequest, so page 2 starts
	/// at game 20. A non-zero value also makes HasFirstElement true.
	/// </summary>
	private int m_page;

	// Panels affichés
	private List<JoinGameBigPanel> m_joinGameBigPanels = new List<JoinGameBigPanel>();
	/// <summary>
	/// Pooled panels shown by the last rebuild, kept so StageUp can forward to them; both lists are
	/// emptied on unload and on each rebuild.
	/// </summary>
	private List<JoinGameSmallPanelEmpty> m_joinGameSmallEmptyPanels = new List<JoinGameSmallPanelEmpty>();
	#endregion
	
	#region PUBLIC METHODS
	public PortalMulti_JoinGamePanel()
	{
	}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.PortalMulti_JoinGamePanel;
	}
	
	/// <summary>
	/// CreateUI builds m_root, the pools and the Photon subscription before base.Load runs.
	/// </summary>
	public override void Load()
	{
		CreateUI();
		base.Load();
	}
	
	/// <summary>
	/// Releases the panel lists, the next/prev clips and the filter texts, and unsubscribes
	/// GetGameListOnGUI so later ShowGames replies no longer reach this page.
	/// </summary>
	public override void Unload()
	{
		m_joinGameBigPanels.Clear();
		m_joinGameSmallEmptyPanels.Clear();

		m_prevMovieClip.Unload();
		m_nextMovieClip.Unload();

		PortalHelper.Instance.ClearTextFilters(m_battleFilterTexts);
		PortalHelper.Instance.ClearTextFilters(m_modeFilterTexts);
		PortalHelper.Instance.ClearTextFilters(m_scenarioFilterTexts);

		// Désinscription à l'envent
		WBClientListener.Instance.UnSubscribeToPhotonClient(GetGameListOnGUI);
	}
	
	// Fonction de création des éléments graphiques
	private void CreateUI()
	{
		// Génération de l'UI
		m_root = new WBMovieClipOptimized(m_portalMulti_JoinGamePanelClipName);
		// The root is added hidden; ShowAnimation makes it visible and fades it in.
		GUIManager.Instance.AddDisplayObject(m_root, 9, false);
		m_root.visible = false;
		// Places the root so that the point 512 units from its left edge sits at the horizontal
		// centre of the stage.
		m_root.x = GetStage().stageWidth * 0.5f - 512.0f;

		// Conteneur
		m_positionSmallScrollListY = 0;
		m_positionBigScrollListX = 0;

		// Subscribe to event
		WBClientListener.Instance.SubscribeToPhotonClient(GetGameListOnGUI, OperationCode.ShowGames, ReturnCode.OperationSuccess);

		// Init Prev Next MovieClip
		m_prevMovieClip = new NextPrevMovieClip(true);
		// Created here so Unload has clips to unload even if ComputeResultList never ran.
		m_nextMovieClip = new NextPrevMovieClip(false);

		// Creation de pool
		GUIManager.Instance.CreateMovieClipPool<JoinGameSmallPanel>(m_joinGameSmallPanelClipName, m_nbGamesRequest, string.Empty);
		// The big-panel pool holds one page plus two, which leaves room for the empty panels
		// ComputeResultList puts before and after the games; the small pool holds exactly one
		// page.
		GUIManager.Instance.CreateMovieClipPool<JoinGameBigPanel>(m_joinGameBigPanelClipName, m_nbGamesRequest + 2, string.Empty);
        GUIManager.Instance.CreateMovieClipPool<JoinGameSmallPanelEmpty>(m_joinGameSmallPanelEmptyClipName, m_nbSmallPanelEmpty, string.Empty);

		// Désactivation du mouseEnabled
		List<MovieClip> mcs = new List<MovieClip>();
		// These decorative clips are made to ignore mouse input so they don't take touches meant
		// for the lists and buttons; a clip that is not found is skipped by the null check.
		mcs.Add(m_root.getChildByName<MovieClip>("loading"));
		mcs.Add(m_root.getChildByName<MovieClip>("bgBattleFilter"));
		mcs.Add(m_root.getChildByName<MovieClip>("bgModeFilter"));
		mcs.Add(m_root.getChildByName<MovieClip>("bgScenarioFilter"));
		mcs.Add(m_root.getChildByName<MovieClip>("background"));
		foreach (MovieClip mc in mcs)
		{
			if (mc != null)
			{
				mc.mouseEnabled = false;
				mc.mouseChildrenEnabled = false;
			}
		}
	}
	
	#region BUTTONS
	// Bouton mouseDown
	public void ButtonMouseDown()
	{
		// Must run on the press of every button whose release handler calls DidntMove, because it
		// records the reference offsets.
		m_positionSmallScrollListY = m_smallPanelScrollList.GetPositionY();
		m_positionBigScrollListX = m_bigPanelScrollList.GetPositionX();
	}

	// Methode pour debouncer le click
	private bool DidntMove()
	{
		// A release counts as a tap only if each list moved strictly less than 10 units since the
		// press; for example, a small list that went from 0 to -12 fails the check and the release
		// is ignored as the end of a drag.
		return m_positionSmallScrollListY - m_smallPanelScrollList.GetPositionY() > -10 &&
			   m_positionSmallScrollListY - m_smallPanelScrollList.GetPositionY() < 10 &&
			   m_positionBigScrollListX - m_bigPanelScrollList.GetPositionX() > -10 &&
			   m_positionBigScrollListX - m_bigPanelScrollList.GetPositionX() < 10;
	}

	// Indique s'il y a un premier element
	private bool HasFirstElement()
	{
		// Any page after the first gets a previous clip in the small list and a leading empty
		// panel in the big list.
		return m_page != 0;
	}

	// Indique s'il peut y avoir un element supplementaire
	private bool HasLastElement()
	{
		// Depends on the small list's available scroll direction, not on the number of results
		// received.
		return m_smallPanelScrollList.ScrollListAvailableDirection != ScrollList.ScrollListDirection.None;
	}

	// Recupere la bataille sélectionnée dans le filtre
	private string SelectedBattle(bool manualMode = false, int position = 0)
    {
		// With manualMode the caller's index replaces the current selection, which lets
		// init_ScenarioFilter walk every entry; entry 0 is the all entry, whose link is "0".
		int index = manualMode ? position : m_battleFilter.ActualPosition;
		return (m_battleFilter.Content.getChildAt(index) as ScenarioScrollListText).Link;
    }

	// Recupere le mode sélectionnée dans le filtre
	private ScenarioConstants.BattleModes SelectedMode(bool manualMode = false, int position = 0)
	{
		int index = manualMode ? position : m_modeFilter.ActualPosition;
		// Positions are offset by one from the enum because entry 0 is the all entry: position 2
		// gives (BattleModes)1 and position 0 gives (BattleModes)(-1), which init_ScenarioFilter
		// compares with BattleModes.Invalid.
		return (ScenarioConstants.BattleModes)(index - 1);
	}

	// Recupere le scenario sélectionnée dans le filtre
	private string SelectedScenario()
	{
		// The link is "0" for the all entry and otherwise "WB0" + battle + scenario as built in
		// FillScenarioFilter; ShowGame branches on that value.
		return (m_scenarioFilter.Content.getChildAt(m_scenarioFilter.ActualPosition) as ScenarioScrollListText).Link;
	}

	// Bouton mouseUp, JoinGameSmallPanel puis affichage du JoinGameBigPanel
	public void SmallPanelMouseUp(int position)
	{
		if (DidntMove() && !m_animationIsRunning)
		{
			// When a previous page exists, the big list has an extra leading empty panel, so small
			// index 3 maps to big index 4 on page 1 or later and to 3 on page 0.
			m_bigPanelScrollList.ActualPosition = HasFirstElement() ? position + 1 : position;
			m_bigPanelScrollList.Display();
			m_smallPanelScrollList.Hide();
		}
	}

	// Mouseup sur les boutons join de la grosse fenetre
	public void JoinButtonMouseUp(WBGameInfo gameInfo, ScenarioConstants.Faction playerFaction)
	{
		// Ignored after a drag or while the hide fade runs.
		if (DidntMove() && !m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			// For locked content, the purchase popup opens instead, with an id built from the
			// first five characters of the scenario id; Substring needs the id to be at least that
			// long.
			if (LockableContentManager.Instance.IsContentUnlocked(gameInfo.ScenarioId))
			{
				if (WBClientListener.Instance.Status != WBClientListener.ClientStatus.Logged)
				{
					WBClientListener.Instance.JoinGame(gameInfo, (int)playerFaction);
				}
				// Opens the my-game page for this game, then closes the big list without a sound
				// and fades this page out.
				PortalMulti_MyGamePanel joinPanel = (PortalMulti_MyGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel);
				joinPanel.DisplayMyGamePanel(gameInfo.IdGameOnServer);

				CloseButtonMouseUp(true);
				HideJoinGamePanel();
			}
			else
			{
				PopupAchat puiPopUpAchat = GUIManager.Instance.GetPage(UniSWFPageId.PopupAchatPanel) as PopupAchat;
				if(puiPopUpAchat)
				{
					puiPopUpAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"),"com.valrilia.warsandbattles." + gameInfo.ScenarioId.Substring(0,5));
				}
			}
		}
	}

	// Mouseup d'un visionnage de partie (equivaut à Join avec un faction à None)
	public void ReportButtonMouseUp(WBGameInfo gameInfo, ScenarioConstants.Faction playerFaction)
	{
		// Same flow as JoinButtonMouseUp; the faction passed in goes unchanged to JoinGame.
		if (DidntMove() && !m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			if (LockableContentManager.Instance.IsContentUnlocked(gameInfo.ScenarioId))
			{
				if (WBClientListener.Instance.Status != WBClientListener.ClientStatus.Logged)
				{
					WBClientListener.Instance.JoinGame(gameInfo, (int)playerFaction);
				}
				PortalMulti_MyGamePanel joinPanel = (PortalMulti_MyGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel);
				joinPanel.DisplayMyGamePanel(gameInfo.IdGameOnServer);

				CloseButtonMouseUp(true);
				HideJoinGamePanel();
			}
			else
			{
				PopupAchat puiPopUpAchat = GUIManager.Instance.GetPage(UniSWFPageId.PopupAchatPanel) as PopupAchat;
				if(puiPopUpAchat)
				{
					puiPopUpAchat.DisplayPopupAchat(LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN068"),"com.valrilia.warsandbattles." + gameInfo.ScenarioId.Substring(0,5));
				}
			}
		}
	}

	// Bouton mouseUp du JoinGameBigPanel puis affichage du JoinGameSmallPanel
	public void CloseButtonMouseUp(bool forcedClosing = false)
	{
		// A forced close skips the drag test and the sound, but still needs the big list to be
		// visible and no animation to be running.
		bool runAnimation = false;
		if (forcedClosing)
		{
			if (!m_animationIsRunning && m_bigPanelScrollList.isVisible())
			{
				runAnimation = true;
			}
		}
		else if (DidntMove() && !m_animationIsRunning && m_bigPanelScrollList.isVisible())
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			runAnimation = true;
		}

		if (runAnimation)
		{
			// Activation d'un effet d'inertie pour revenir sur le panel correspondant
			if (HasLastElement())
			{
				// Scrolls the small list so the game shown in the big list is centred;
				// HasFirstElement tells it whether indexes are shifted by the previous clip.
				m_smallPanelScrollList.SetItemToCenterY(m_bigPanelScrollList.ActualPosition, HasFirstElement());
			}
			m_smallPanelScrollList.Display();
			m_bigPanelScrollList.Hide();
		}
	}
	
	// Bouton mouseUp du JoinGameBigPanel puis affichage du JoinGameSmallPanel
	public void BackButtonMouseUp()
	{
		// With the big list open, Back only returns to the small list; otherwise it leaves for the
		// choice page.
		if (m_bigPanelScrollList.isVisible())
		{
			CloseButtonMouseUp(true);
		}
		else
		{
			PortalMulti_ChoicePanel choicePanel = (PortalMulti_ChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel);
			choicePanel.DisplayChoicePanel();
			HideJoinGamePanel();
		}
	}
	
	// NewGame est activé
	public void CreateButtonMouseUp()
	{
		if (DidntMove() && !m_animationIsRunning)
		{
			PortalMulti_NewGamePanel newGamePanel = (PortalMulti_NewGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_NewGamePanel);
			// Pre-fills the new-game page with the battle and mode positions and with the text
			// shown for the selected scenario.
			TextField scenarioName = m_scenarioFilter.Content.getChildAt(m_scenarioFilter.ActualPosition).getChildByName("text") as TextField;
			newGamePanel.DisplayNewGamePanel(m_battleFilter.ActualPosition, m_modeFilter.ActualPosition, scenarioName.text);
			HideJoinGamePanel();
		}
	}
	#endregion
	
	/// <summary>
	/// Forwards the stage event to the big panels and empty panels recorded during the last
	/// rebuild.
	/// </summary>
	public override void StageUp()
	{
		foreach (JoinGameBigPanel joinGameBigPanel in m_joinGameBigPanels)
		{
			joinGameBigPanel.StageUp();
		}
		
		foreach (JoinGameSmallPanelEmpty joinGameSmallPanelEmpty in m_joinGameSmallEmptyPanels)
		{
			joinGameSmallPanelEmpty.StageUp();
		}
	}
	
	// Affiche la page en faisant un Tween sur l'alpha du panel
	public void DisplayJoinGamePanel()
	{
		// Init rebuilds the filters and lists and sends the first request before the fade-in
		// starts.
		Init();
		// Paired with the Attached call in HideComplete, and with the one in Init when an earlier
		// big list is replaced.
		m_bigPanelScrollList.Detached();
		
		HeadBarPanel headBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
		headBarPanel.activateRuturnButton(true);
		headBarPanel.setCurrentPage(UniSWFPageId.PortalMulti_JoinGamePanel);

		ShowAnimation();
	}
	
	// Cache la page en faisant un Tween sur l'alpha du panel
	public void HideJoinGamePanel()
	{
		// Set before the fade so the click handlers ignore input until HideComplete clears the
		// flag.
		m_animationIsRunning = true;
		HideAnimation();
	}

	// Affiche l'animation
	public override void ShowAnimation()
	{
		m_root.visible = true;
		m_root.alpha = 0.0f;
		
		// Fades alpha from 0 to 1 over m_transitionTime, then calls ShowComplete.
		GUIManager.AddTween(m_root, new Hashtable()
							{
								{"time", m_transitionTime},
								{"alpha", 1},
								{"transition", "easeOutCubic"}
							}).OnComplete(ShowComplete);
	}

	// Cache l'animation
	public override void HideAnimation()
	{
		m_root.alpha = 1.0f;
		
		GUIManager.AddTween(m_root, new Hashtable()
							{
								{"time", m_transitionTime},
								{"alpha", 0},
								{"transition", "easeOutCubic"}
							}).OnComplete(HideComplete);
	}

	// Fonction appelée à la fin de l'animation cache
	public override void HideComplete()
	{
		// Re-attaches the big list that DisplayJoinGamePanel detached, before the base class
		// finishes the hide.
		m_bigPanelScrollList.Attached();
		
		base.HideComplete();

		// Fin de l'animation
		m_animationIsRunning = false;
	}
	/// <summary>
	/// Write-only flag: true shows the pop-up spinner with 8.0f passed, false unlocks it. ShowGame
	/// and Init set it true; ComputeResultList, the empty-reply branch and a Logged status in
	/// LateUpdate set it false.
	/// </summary>
	private bool Loading {
		set
		{
			m_loading = value;
			if (m_loading)
			{
				GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(String.Empty, 8.0f);
			}
			else
			{
				GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).UnlockSpinner();
			}
		}
	}
	#endregion
	
	#region PRIVATE METHODS
	/// <summary>
	/// Runs on every display, so the filters, scroll lists and background images are created again
	/// each time.
	/// </summary>
	private void Init()
	{
		Loading = false;
		m_setToTheBotton = false;
		
		// Titre de la page
		TextField pageTitle = m_root.getChildByName("pageTitle") as TextField;
		pageTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL001").Trim().ToUpper()
					   + "  >  "
					   + LocalstringManager.Instance.GetLocalstring("WB000PORMUL006").ToUpper();
		
		// Image Background
		ImgContainer imgBack = new ImgContainer(m_root.getChildByName("background") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/", "WarsAndBattles", true, false, false, default(Color));

		// Image Background des ComboBox
		imgBack = new ImgContainer(m_root.getChildByName("bgBattleFilter") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/multi/", "Multi_Filtre_container", true, false, false, default(Color));

		imgBack = new ImgContainer(m_root.getChildByName("bgModeFilter") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/multi/", "Multi_Filtre_container", true, false, false, default(Color));

		imgBack = new ImgContainer(m_root.getChildByName("bgScenarioFilter") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/multi/", "Multi_Filtre_container", true, false, false, default(Color));


		// Définition des filtres
		MovieClip battleFilter = m_root.getChildByName("battleFilter") as MovieClip;
		MovieClip barreScrollbattleFilter = battleFilter.getChildByName("scrollList") as MovieClip;
		m_battleFilter = new ScenarioScrollList(barreScrollbattleFilter, 0, 5, battleFilter.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);
		
		MovieClip modeFilter = m_root.getChildByName("modeFilter") as MovieClip;
		MovieClip barreScrollmodeFilter = modeFilter.getChildByName("scrollList") as MovieClip;
		m_modeFilter = new ScenarioScrollList(barreScrollmodeFilter, 0, 5, modeFilter.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);
		
		MovieClip scenarioFilter = m_root.getChildByName("scenarioFilter") as MovieClip;
		MovieClip barreScrollscenarioFilter = scenarioFilter.getChildByName("scrollList") as MovieClip;
		m_scenarioFilter = new ScenarioScrollList(barreScrollscenarioFilter, 0, 5, scenarioFilter.getChildByName("barre") as MovieClip, ScrollList.ScrollListDirection.Vertical);
		
		// Image des barres de scroll des filtres
		imgBack = new ImgContainer(battleFilter.getChildByName("barre") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true, false, default(Color));
		
		imgBack = new ImgContainer(modeFilter.getChildByName("barre") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true, false, default(Color));
		
		imgBack = new ImgContainer(scenarioFilter.getChildByName("barre") as MovieClip, false);
		imgBack.AddImage("WB000/WB000/", "Mode_ScrollList_BarreDefilement", false, true, false, default(Color));

		MovieClip smallPanelScrollList = m_root.getChildByName("smallPanelScrollList") as MovieClip;
		m_smallPanelScrollList = new JoinScrollList(smallPanelScrollList, ScrollList.ScrollListDirection.None);
		
		// A big list from an earlier display is re-attached before a new one replaces it.
		if (m_bigPanelScrollList != null)
		{
			m_bigPanelScrollList.Attached();
		}

		MovieClip bigPanelScrollList = m_root.getChildByName("bigPanelScrollList") as MovieClip;
		m_bigPanelScrollList = new BattleScrollList(bigPanelScrollList, ScrollList.ScrollListDirection.Horizontal, 1f);
		
		// Remplissage des filtres
		init_BattleFilter();
		
		// Order matters: init_ScenarioFilter reads the battle and mode selections, so both filters
		// must be filled first.
		init_ModeFilter();
		
		init_ScenarioFilter();
		
		// Demande de la premiere page de résultat
		Loading = true;

		// Affichage des parties
		WBClientListener.Instance.ShowGames(0, ScenarioConstants.BattleModes.Invalid, 0, m_nbGamesRequest, true);

		// The first request above asks for battle 0 and BattleModes.Invalid at offset 0, with
		// reset. The next and previous clips stay hidden until ComputeResultList adds them.
		if (m_nextMovieClip != null)
		{
			m_nextMovieClip.visible = false;
		}
		if (m_prevMovieClip != null)
		{
			m_prevMovieClip.visible = false;
		}
	}
    
	// Filtres
	List<ScenarioScrollListText> m_battleFilterTexts = new List<ScenarioScrollListText>();
	/// <summary>
	/// Text items created for each filter, kept so PortalHelper can clear them when a filter is
	/// rebuilt or the page unloads.
	/// </summary>
	List<ScenarioScrollListText> m_modeFilterTexts = new List<ScenarioScrollListText>();
	List<ScenarioScrollListText> m_scenarioFilterTexts = new List<ScenarioScrollListText>();

	/// <summary>
	/// Entry 0 is the all entry, with link "0". After it comes one entry for each active battle
	/// among indexes 0 to 6; its link is the short battle number, which also builds its two
	/// localisation keys.
	/// </summary>
	private void init_BattleFilter()
	{
		// Affichage des batailles
		m_battleFilter.Clear();
		PortalHelper.Instance.ClearTextFilters(m_battleFilterTexts);
		
		ScenarioScrollListText scrollText = null;
		
		// BATTLES : all 0
		scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, "0");
		MovieClip spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
		spacingBox.alpha = 0;
		TextField text = scrollText.getChildByName("text") as TextField;
		text.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL010");
		m_battleFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
		m_battleFilterTexts.Add(scrollText);
		
		for (int i = 0; i < 7; ++i)
		{
			if (PortalHelper.Instance.BattleActive(i))
			{
				string shortBattleNum = PortalHelper.Instance.ShortBattleNum(i, 3, 2);
				
				scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, shortBattleNum);
				spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
				spacingBox.alpha = 0;
				text = scrollText.getChildByName("text") as TextField;
				text.text = LocalstringManager.Instance.GetLocalstring("WB000POR0" + shortBattleNum + "001")
						  + " " + LocalstringManager.Instance.GetLocalstring("WB000POR0" + shortBattleNum + "002");
				m_battleFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
				m_battleFilterTexts.Add(scrollText);
			}
		}
		// Si on a pas changé de position, mais qu'il faut updater le filtre z
		m_battleFilter.setPosition(0);
	}

	/// <summary>
	/// Entry 0 is the all entry, and entries 1 to 3 take their labels from keys ending in 007, 008
	/// and 009. Links stay empty because SelectedMode uses positions, not links.
	/// </summary>
	private void init_ModeFilter()
	{
		// Affichage des modes
		m_modeFilter.Clear();
		PortalHelper.Instance.ClearTextFilters(m_modeFilterTexts);
		
		ScenarioScrollListText scrollText = null;
		
		scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, string.Empty);
		MovieClip spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
		spacingBox.alpha = 0;
		TextField text = scrollText.getChildByName("text") as TextField;
		text.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL011");
		m_modeFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
		m_modeFilterTexts.Add(scrollText);
		int id = 7;

		for (int i = 0; i < 3; i++)
		{
			scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, string.Empty);
			spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
			spacingBox.alpha = 0;
			text = scrollText.getChildByName("text") as TextField;
			text.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN00" + id);
			m_modeFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
			m_modeFilterTexts.Add(scrollText);
			++id;
		}
		// Si on a pas changé de position, mais qu'il faut updater le filtre z
		m_modeFilter.setPosition(0);

	}

	/// <summary>
	/// Rebuilds the scenario list from the current battle and mode choices; the loops start at 1 to
	/// skip each filter's all entry. With both filters on all, every battle is paired with every
	/// mode, so 3 active battles and 3 modes give 9 FillScenarioFilter calls.
	/// </summary>
	private void init_ScenarioFilter()
	{
		// Affichage des scénario
		m_scenarioFilter.Clear();
		PortalHelper.Instance.ClearTextFilters(m_scenarioFilterTexts);

		ScenarioScrollListText scrollText = null;

		// Scenario : all
		scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, "0");
		MovieClip spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
		spacingBox.alpha = 0;
		TextField text = scrollText.getChildByName("text") as TextField;
		text.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL012");
		m_scenarioFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
		m_scenarioFilterTexts.Add(scrollText);

		// Four cases: all battles with all modes, all battles with one mode, one battle with all
		// modes, and one battle with one mode.
		if (SelectedBattle().Equals("0"))
		{
			if(SelectedMode() == ScenarioConstants.BattleModes.Invalid)
			{
				for (int i = 1; i < m_battleFilter.Content.numChildren; i ++)
				{
					for (int j = 1; j < m_modeFilter.Content.numChildren; j ++)
					{
						FillScenarioFilter(SelectedBattle(true, i), SelectedMode(true, j));
					}
				}
			}
			else
			{
				for (int i = 1; i < m_battleFilter.Content.numChildren; i++)
				{
					FillScenarioFilter(SelectedBattle(true, i), SelectedMode());
				}
			}
		}
		else
		{
			if(SelectedMode() == ScenarioConstants.BattleModes.Invalid)
			{
				for (int j = 1; j < m_modeFilter.Content.numChildren; j ++)
				{
					FillScenarioFilter(SelectedBattle(), SelectedMode(true, j));
				}
			}
			else
			{
				FillScenarioFilter(SelectedBattle(), SelectedMode());
			}
		}
		// Si on a pas changé de position, mais qu'il faut updater le filtre z
		m_scenarioFilter.setPosition(0);
	}

	/// <summary>
	/// Adds one entry for each scenario PortalHelper returns, linked as "WB0" + battle + scenario;
	/// ShowGame sends that string when a scenario is selected.
	/// </summary>
	private void FillScenarioFilter(String selectedBattle, ScenarioConstants.BattleModes selectedMode)
	{
		List<string> scenarios = PortalHelper.Instance.getMultiplayerScenarioList(selectedMode, selectedBattle);
		ScenarioScrollListText scrollText = null;
			
		foreach(string scenario in scenarios)
		{
			scrollText = new ScenarioScrollListText(m_filterScrollListTextClipName, false, null, 0, "WB0" + selectedBattle + scenario);
			MovieClip spacingBox = scrollText.getChildByName("spacingBox") as MovieClip;
			spacingBox.alpha = 0;
			TextField text = scrollText.getChildByName("text") as TextField;
			text.text = LocalstringManager.Instance.GetLocalstring("WBCOMB" + selectedBattle + scenario + "001");
			m_scenarioFilter.AddItem(scrollText, 0, ScrollList.ScrollListDirection.Vertical);
			m_scenarioFilterTexts.Add(scrollText);
		}
	}

    /// <summary>
    /// Sends a filtered page request: by battle number and mode when the scenario is the all entry,
    /// otherwise by scenario link. A reset starts at offset 0; otherwise the offset is m_page *
    /// m_nbGamesRequest, so page 3 asks for 10 games from offset 30.
    /// </summary>
    private void ShowGame(bool resetGameList)
	{
		// Affichage du spinner
		Loading = true;

		// Filtre
		string scenario = SelectedScenario();
		int page = resetGameList ? 0 : m_page;
		if (scenario.Equals("0"))
		{
			// int.Parse needs a numeric link; the all entry's "0" parses to 0, the same battle
			// value Init sends first.
			WBClientListener.Instance.ShowGames(int.Parse(SelectedBattle()), SelectedMode(), page * m_nbGamesRequest, m_nbGamesRequest, resetGameList);
		}
		else
		{
			WBClientListener.Instance.ShowGames(scenario, page * m_nbGamesRequest, m_nbGamesRequest, resetGameList);
		}
	}


	/// <summary>
	/// Photon reply handler registered in CreateUI; parameter 250 is read as the game array and
	/// parameter 231 as the reset flag.
	/// </summary>
	public void GetGameListOnGUI(OperationResponse op)
	{
		// Reception d'une liste de partie
		WBGameInfo[] gamelist = (WBGameInfo[])op.Parameters[(byte)250];

		// Quand on revient d'une popup, le numero de page est sauvegardé on ne le remet pas à 0
		bool resetGameList = (bool)op.Parameters[(byte)231];
		// A reset drops the current list and page, so the reply replaces them.
		if (resetGameList)
		{
			m_gameList = null;
			m_page = 0;
		}

		// A full page, or a reply when no list exists yet, replaces m_gameList outright.
		if (m_gameList == null || gamelist.Length == m_nbGamesRequest)
		{
			// On remplie la liste
			m_gameList = gamelist;
			ComputeResultList();
		}
		else if (gamelist.Length != 0)
		{
			// On ajoute des elements à liste actuel.
			WBGameInfo[] newList = new WBGameInfo[m_nbGamesRequest];
			// A short reply slides the window: the tail of the old list is kept and the new games
			// are appended, so the list stays m_nbGamesRequest long. With 3 new games, old items 3
			// to 9 move to slots 0 to 6 and the new ones fill slots 7 to 9.
			for (int i = 0; i < m_nbGamesRequest - gamelist.Length; ++i)
			{
				newList[i] = m_gameList[i + gamelist.Length];
			}
			gamelist.CopyTo(newList, m_nbGamesRequest - gamelist.Length);
			m_gameList = newList;
			ComputeResultList();
		}
		else
		{
			// On en peut plus scroller en bas
			m_page--;
			// An empty reply undoes the page increment from LateUpdate, and the big list returns
			// to the last game before its trailing empty panel.
			m_bigPanelScrollList.setPosition(m_bigPanelScrollList.Content.numChildren - 2);
			Loading = false;
		}
	}
	
	// Methode appelée par WbClient pour afficher la liste des jeux
	private void ComputeResultList()
	{
		// Clear des petites fenetres
		m_joinGameSmallEmptyPanels.Clear();
		
		// Affichage du Empty
		if (m_gameList.Length == 0)
		{
			// Fermeture des grandes fenetres
			CloseButtonMouseUp(true);
			
			// Clear des parties affichées dans le scrollList
			m_smallPanelScrollList.StopSpeedEffect();
			m_smallPanelScrollList.Clear();

			// The empty pool is reset so that its panels can be taken again from the start.
			GUIManager.Instance.ResetMovieClipPool(m_joinGameSmallPanelEmptyClipName, string.Empty);
			
			// Affichage des emptys
			JoinGameSmallPanelEmpty emptyPanel = GUIManager.Instance.GetMovieClipPooled<JoinGameSmallPanelEmpty>(m_joinGameSmallPanelEmptyClipName, string.Empty);
			// The first empty panel is initialised with true and the four others with false.
			emptyPanel.Initialize(this, true);
			m_smallPanelScrollList.AddItem(emptyPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
			m_joinGameSmallEmptyPanels.Add(emptyPanel);
			
			for (int i = 0; i < 4; i++)
			{
				emptyPanel = GUIManager.Instance.GetMovieClipPooled<JoinGameSmallPanelEmpty>(m_joinGameSmallPanelEmptyClipName, string.Empty);
				emptyPanel.Initialize(this, false);
				m_smallPanelScrollList.AddItem(emptyPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
				m_joinGameSmallEmptyPanels.Add(emptyPanel);
			}
			
			m_smallPanelScrollList.Update();
		}
		else
		{
			// Clear des parties affichées dans le scrollList
			m_smallPanelScrollList.StopSpeedEffect();
			m_smallPanelScrollList.Clear();
			// Returns every pooled small panel before new ones are taken, because the pool holds
			// exactly one page.
			GUIManager.Instance.ResetMovieClipPool(m_joinGameSmallPanelClipName, string.Empty);

			JoinGameSmallPanel gamePanel = null;

			// Small list order: the optional previous clip, one panel per game, then the optional
			// next clip.
			if (HasFirstElement())
			{
				if (m_prevMovieClip != null)
				{
					m_prevMovieClip = new NextPrevMovieClip(true);
				}
				m_prevMovieClip.Init();
				m_smallPanelScrollList.AddItem(m_prevMovieClip, 0.0f, ScrollList.ScrollListDirection.Vertical);
			}

			for (int i = 0; i < m_gameList.Length; ++i)
			{
				gamePanel = GUIManager.Instance.GetMovieClipPooled<JoinGameSmallPanel>(m_joinGameSmallPanelClipName, string.Empty);
				gamePanel.Initialize(this, i, m_gameList[i]);
				m_smallPanelScrollList.AddItem(gamePanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
			}

			// Checked after the game panels are added, because HasLastElement reads the small
			// list's scroll state.
			if(HasLastElement())
			{
				if (m_nextMovieClip != null)
				{
					m_nextMovieClip = new NextPrevMovieClip(false);
				}
                m_nextMovieClip.Init();
                m_smallPanelScrollList.AddItem(m_nextMovieClip, 0.0f, ScrollList.ScrollListDirection.Vertical);
			}

			// After paging back, the list opens at its bottom, next to the page the user scrolled
			// away from.
			if (m_setToTheBotton)
			{
				m_smallPanelScrollList.SetScrollListToTheBottom();
			}
			else
			{
				m_smallPanelScrollList.SetScrollListToTheTop();
			}

			// Clear des parties affichées dans le scrollList
			m_bigPanelScrollList.Clear();
			// The big list mirrors the small one: an empty panel built from the first game when a
			// previous page exists, one panel per game, and an empty panel built from the last
			// game when more may follow.
			m_joinGameBigPanels.Clear();
			GUIManager.Instance.ResetMovieClipPool(m_joinGameBigPanelClipName, string.Empty);

			JoinGameBigPanel bigPanel = null;

			if (HasFirstElement())
			{
				bigPanel = GUIManager.Instance.GetMovieClipPooled<JoinGameBigPanel>(m_joinGameBigPanelClipName, string.Empty);
				bigPanel.InitEmpty(m_gameList[0]);
				m_bigPanelScrollList.AddItem(bigPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Horizontal);
				m_joinGameBigPanels.Add(bigPanel);
			}
			
			// Affichage de la partie
			for (int i = 0; i < m_gameList.Length; ++i)
			{
				bigPanel = GUIManager.Instance.GetMovieClipPooled<JoinGameBigPanel>(m_joinGameBigPanelClipName, string.Empty);
				bigPanel.Initialize(this, m_gameList[i]);
				m_bigPanelScrollList.AddItem(bigPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Horizontal);
				m_joinGameBigPanels.Add(bigPanel);
			}

			if (HasLastElement())
			{
				bigPanel = GUIManager.Instance.GetMovieClipPooled<JoinGameBigPanel>(m_joinGameBigPanelClipName, string.Empty);
				bigPanel.InitEmpty(m_gameList[m_gameList.Length - 1]);
				m_bigPanelScrollList.AddItem(bigPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Horizontal);
				m_joinGameBigPanels.Add(bigPanel);
			}
			
			if (m_setToTheBotton)
			{
				// Selects the last real game: with a trailing empty panel that is numChildren - 2,
				// so 12 children give 10; without one it is numChildren - 1. Otherwise the first
				// real game is at 1 or at 0.
				m_bigPanelScrollList.ActualPosition = HasLastElement() ? m_bigPanelScrollList.Content.numChildren - 2 : m_bigPanelScrollList.Content.numChildren - 1;
			}
			else
			{
				m_bigPanelScrollList.ActualPosition = HasFirstElement() ? 1 : 0;
			}
		}
		
		// Masquage du spinner
		m_setToTheBotton = false;
		// Reached from both branches, so the flag and the spinner are cleared however the list was
		// rebuilt.
		Loading = false;
	}
	#endregion
	
	#region UPDATES
	/// <summary>
	/// Acts only while the page is loaded and its root is visible.
	/// </summary>
	public void LateUpdate()
	{
		if (m_loaded && m_root.visible)
		{
			if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Logged)
			{
				Loading = false;
			}

			// Detection de la modif des filtres
			m_battleFilter.Update();
			// A filter change is handled only once no finger touches the screen, so one drag
			// across several entries sends one request; battle and mode changes also rebuild the
			// scenario list.
			if (m_battleFilter.PositionHasChanged && InputManagerUnity.Instance.InputManager.TouchCount == 0)
			{
				m_battleFilter.PositionHasChanged = false;
				init_ScenarioFilter();
				ShowGame(true);
			}

			m_modeFilter.Update();
			if (m_modeFilter.PositionHasChanged && InputManagerUnity.Instance.InputManager.TouchCount == 0)
			{
				m_modeFilter.PositionHasChanged = false;
				init_ScenarioFilter();
				ShowGame(true);
			}
		
			m_scenarioFilter.Update();
			if (m_scenarioFilter.PositionHasChanged && InputManagerUnity.Instance.InputManager.TouchCount == 0)
			{
				m_scenarioFilter.PositionHasChanged = false;
				ShowGame(true);
			}
			
			if(!m_loading)
			{
				// Paging pauses while a request is out. A positive value from a list's Update
				// means it passed its end; a negative value means it passed its start.
				if(m_gameList.Length > 0)
				{
					int fullListHasMoved = 0;
					int smallListHasMoved = 0;
					
					// Verification du scroll
					if (m_smallPanelScrollList != null && m_smallPanelScrollList.isVisible())
					{
						smallListHasMoved = m_smallPanelScrollList.Update();
					}

					if (m_bigPanelScrollList != null && m_bigPanelScrollList.isVisible())
					{
						fullListHasMoved = m_bigPanelScrollList.Update(HasFirstElement(), HasLastElement());
					}
					
					// The page moves forward before the request; if the reply is empty,
					// GetGameListOnGUI moves it back.
					if (smallListHasMoved > 0 || fullListHasMoved > 0)
					{
						// Scroll vers le bas, il faut charger la suite si c'est possible
						m_page++;
						ShowGame(false);
					}
					// Going back past page 0 is undone; otherwise the previous page is requested
					// and shown from its bottom.
					if (smallListHasMoved < 0 || fullListHasMoved < 0)
					{
						--m_page;
						if (m_page >= 0)
						{
							// Scroll vers le haut, il faut charger la page precedente
							m_setToTheBotton = true;
							ShowGame(false);
						}
						else 
						{
							m_page = 0;
						}
					}
				}

				// Vérification si un scroll a été lancé
				if (m_smallPanelScrollList.LaunchSwitch)
				{
					// Consumes the list's switch signal by flipping it back, then toggles both the
					// next and previous clips.
					m_smallPanelScrollList.LaunchSwitch = !m_smallPanelScrollList.LaunchSwitch;
					m_nextMovieClip.SwitchState();
					m_prevMovieClip.SwitchState();
				}

				// Screen update on evry visible panel
				if (HasLastElement())
				{
					// Each clip is updated only in the same case in which ComputeResultList adds
					// it to the list.
					m_nextMovieClip.Update();
				}
				if (HasFirstElement())
				{
					m_prevMovieClip.Update();
				}   
			}
		}
	}
	#endregion
}
