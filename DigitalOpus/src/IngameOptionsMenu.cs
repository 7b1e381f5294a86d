/*
 * Builds and drives the in-game pause menu. CreateUI loads the panel clip, localizes its title and
 * wraps each button clip with a click handler; DisplayIngameOptions plays the inherited show
 * animation. Each menu button handler does nothing while m_animationIsRunning is set; otherwise it
 * plays a sound, opens another page through GUIManager and hides this menu. Restart, give-up and
 * quit go through a confirmation popup whose callbacks log analytics events, set
 * PersistantSceneObjectHandler state and start a scene transition. Whether the game is multiplayer
 * decides which restart clip is used, whether saving is allowed and which confirmation callback
 * runs.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System.Collections.Generic;

public class IngameOptionsMenu : GuiUniSWF
{
	private const string m_ingameOptionsPanelClipName = "Swf/Ingame/IngamePanels.swf:IngameOptionsMenu";

	private TwoStateButton m_closeButton;
	private MovieClip m_BGClip;

	private TwoStateButton m_journalButton;
	private TwoStateButton m_settingsButton;
	private TwoStateButton m_preferenceButton;
	private TwoStateButton m_saveButton;
	/// <summary>
	/// Wraps the giveupButton clip in multiplayer and the restartButton clip otherwise; both use
	/// RestartButtonClick.
	/// </summary>
	private TwoStateButton m_restartButton;
	private TwoStateButton m_helpButton;
	private TwoStateButton m_menuButton;

	public override UniSWFPageId GetUniSWFPageId() { return UniSWFPageId.IngameOptionsMenu; }

	public override void Load()
	{
		CreateUI();
		base.Load();
	}

	/// <summary>
	/// Detaches the background click listener and releases every button wrapper created in
	/// CreateUI.
	/// </summary>
	public override void Unload()
	{
		m_BGClip.removeEventListener(MouseEvent.CLICK, BGMouseUp);

		m_journalButton.Unload();
		m_settingsButton.Unload();
		m_preferenceButton.Unload();
		m_saveButton.Unload();
		m_restartButton.Unload();
		m_helpButton.Unload();
		m_menuButton.Unload();
		m_closeButton.Unload();
	}
	
	private void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_ingameOptionsPanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root, 44, false);
		// Stays hidden until DisplayIngameOptions runs the show animation.
		m_root.visible = false;
		// Example: a 1280-wide stage gives x = 640 - 512 = 128.
		m_root.x = GetStage().stageWidth * 0.5f - 512.0f;

		TextField tf = m_root.getChildByName<TextField>("title");
		tf.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIOM001").ToUpper();

		// Grey tint (RGB 0.32) applied to the text child of each icon button.
		Color blackColor = new Color(0.32f, 0.32f, 0.32f, 1f);
		//=============================================
		//==================  BUTTONS  ================
		//=============================================
		MovieClip button = m_root.getChildByName<MovieClip>("journalButton");
		m_journalButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Journal_Icon", JournalButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAGEN014"), "_large");
		button.getChildByName("text").colorTransform = blackColor;

		button = m_root.getChildByName<MovieClip>("settingsButton");
		m_settingsButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Settings_Icon", SettingsButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM003"), "_large");
		button.getChildByName("text").colorTransform = blackColor;

		button = m_root.getChildByName<MovieClip>("preferenceButton");
		m_preferenceButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Preferences_Icon", PreferenceButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM004"), "_large");
		button.getChildByName("text").colorTransform = blackColor;

		button = m_root.getChildByName<MovieClip>("saveButton");
		m_saveButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Save_Icon", SaveButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM006"), "_large");
		button.getChildByName("text").colorTransform = blackColor;


		// Only one of the two clips gets a wrapper; the other is hidden.
		if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
		{
			button = m_root.getChildByName<MovieClip>("giveupButton");
			m_restartButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Giveup_Icon", RestartButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM007"), "_large");
			button.getChildByName("text").colorTransform = blackColor;

			m_root.getChildByName<MovieClip>("restartButton").visible = false;
		}
		else
		{
			button = m_root.getChildByName<MovieClip>("restartButton");
			m_restartButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Restart_Icon", RestartButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM005"), "_large");
			button.getChildByName("text").colorTransform = blackColor;

			m_root.getChildByName<MovieClip>("giveupButton").visible = false;
		}

		button = m_root.getChildByName<MovieClip>("helpButton");
		m_helpButton = new GenericTwoStateButton(button, "WBHBA/generic_buttons_icons/", "Black_Help_Icon", HelpButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM008"), "_large");
		button.getChildByName("text").colorTransform = blackColor;

		// The menu and close buttons get no icon path; the close button also has no label.
		m_menuButton = new GenericTwoStateButton(m_root.getChildByName<MovieClip>("menuButton"), null, null, MenuButtonClick, LocalstringManager.Instance.GetLocalstring("WB000TRAIOM009"), string.Empty);

		m_closeButton = new TwoStateButton(m_root.getChildByName<MovieClip>("closeButton"), null, null, CloseButtonClick, null);

		m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
		// Clicking the blackBG clip closes the menu like the close button does (see BGMouseUp).
		m_BGClip.addEventListener(MouseEvent.CLICK, BGMouseUp);
	}

	public void DisplayIngameOptions()
	{
		ShowAnimation();
	}

	private void JournalButtonClick(CEvent mouseEvent)
	{
		// Clicks while the show or hide animation runs are dropped; the same guard is on every
		// menu button handler.
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

			IngameMenuBar ingameMenuBar = (IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar);
			// Hides the menu bar before opening the journal's turn-beginning view.
			ingameMenuBar.ChangeIngameMenuBarState(IngameMenuBar.IngameMenuBarState.Invisible);

			JournalPanel journalPanel = (JournalPanel)GUIManager.Instance.GetPage(UniSWFPageId.JournalPanel);
			journalPanel.DisplayTurnBeginningPanel();

			HideAnimation();
		}
	}

	private void SettingsButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

			SettingsPanel settingsPanel = GUIManager.Instance.GetPage<SettingsPanel>(UniSWFPageId.SettingsPanel);
			settingsPanel.DisplaySettingsPanel();

			HideAnimation();
		}
	}

	private void PreferenceButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

			UserPrefPanel userPrefPanel = (UserPrefPanel)GUIManager.Instance.GetPage(UniSWFPageId.UserPrefPanel);
			userPrefPanel.OnLoadWindow();

			HideAnimation();
		}
	}

	private void SaveButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			// Multiplayer refuses saving with an information popup that has no callbacks, and this
			// menu is not hidden on that branch.
			if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
			{
				PopUpPanel popUpPanel = GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel);
				popUpPanel.DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRASYS046"), LocalstringManager.Instance.GetLocalstring("WB000TRASYS005"), false, false, false, null, null);
			}
			else
			{
				GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

				IngameSavePanel ingameSavePanel = (IngameSavePanel)GUIManager.Instance.GetPage(UniSWFPageId.IngameSavePanel);
				ingameSavePanel.DisplaySavePanel();

				HideAnimation();
			}
		}
	}

	private void RestartButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

			PopUpPanel popUpPanel = GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel);

			// Confirming leads to ValidateAbandonGame in multiplayer and to ValidateRestartGame in
			// single-player; CancelQuitGame only closes the popup.
			if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
			{
				popUpPanel.DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRAIQP002"), LocalstringManager.Instance.GetLocalstring("WB000TRAIQP001"), false, true, true, ValidateAbandonGame, CancelQuitGame);
			}
			else
			{
				popUpPanel.DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRAIQP002"), LocalstringManager.Instance.GetLocalstring("WB000TRAIQP003"), false, true, true, ValidateRestartGame, CancelQuitGame);
			}

			// The menu hides behind the popup, so cancelling returns straight to the game rather
			// than to this menu.
			HideAnimation();
		}
	}

	private void HelpButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			// Opens an external help page in the system browser, then hides the menu.
			Application.OpenURL("http://game-forum.example/forum/viewtopic.php?f=9&t=6547");
			HideAnimation();
		}
	}

	private void MenuButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");

			PopUpPanel popUpPanel = GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel);
			// Quit confirmation always goes to ValidateQuitGame, which autosaves in single-player
			// before leaving.
			popUpPanel.DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000TRAIQP002"), LocalstringManager.Instance.GetLocalstring("WB000TRAIQP001"), false, true, true, ValidateQuitGame, CancelQuitGame);

			HideAnimation();
		}
	}

	private void CloseButtonClick(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

			HideAnimation();
		}
	}

	/// <summary>
	/// Forwards the stage's mouse-up to every button wrapper, including whichever restart or
	/// give-up button was created.
	/// </summary>
	public override void StageUp()
	{
		m_closeButton.StageUp();
		m_journalButton.StageUp();
		m_settingsButton.StageUp();
		m_preferenceButton.StageUp();
		m_saveButton.StageUp();
		m_restartButton.StageUp();
		m_helpButton.StageUp();
		m_menuButton.StageUp();
	}

	private void BGMouseUp(pumpkin.events.CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

			HideAnimation();
		}
	}

	#region PopUp Callback

	/// <summary>
	/// Confirmed give-up in multiplayer: closes the popup, logs the quit event, ends the timed
	/// duration event, notifies the server with the stored game id and returns to the portal's game
	/// list, saving nothing.
	/// </summary>
	private void ValidateAbandonGame(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Abandon");
		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();

		// Flurry tracker ----------
		Dictionary<string, string> eventDictionary = new Dictionary<string, string>()
		{
			{"Scenario Player Ending", "Menu Quit"},
		};
		WBFlurryManager.Instance.LogEvent(WBFlurryManager.AddIngameEventDetail("Scenario End Level "), false, eventDictionary);
		WBFlurryManager.Instance.EndTimedEvent("Scenario Duration", null);
		// -------------------------


		GameRules.ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

		// If multiplayer game override the page to load after the battle (the list of game to play), and send abandon game to server
		if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
		{
			WBClient.WBClientListener.Instance.AbandonGame(PersistantSceneObjectHandler.Instance.m_gameIdOnServer);
			PersistantSceneObjectHandler.Instance.pageToLoadOnPortal = UniSWFPageId.PortalMulti_MyGamePanel;
		}

		// Display the transition screen;
		LoadingScreen loadingScreenPanel = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);

		// scenarioLogic was fetched before this reset and is still used afterwards to pick the
		// transition: a Blue player faction gives Allies, any other faction Axe.
		PersistantSceneObjectHandler.Instance.Reset();

		loadingScreenPanel.DisplayTransitionScene("Portal", true, (scenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue) ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);
	}

	private void ValidateQuitGame(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Abandon");

		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();

		// Flurry tracker ----------
		Dictionary<string, string> eventDictionary = new Dictionary<string, string>()
		{
			{"Scenario Player Ending", "Menu Quit"},
		};
		WBFlurryManager.Instance.LogEvent(WBFlurryManager.AddIngameEventDetail("Scenario End Level "), false, eventDictionary);
		WBFlurryManager.Instance.EndTimedEvent("Scenario Duration", null);
		// -------------------------

		GameRules.ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

		// Saving the battle to autosave
		string turnText = scenarioLogic.GetCurrentTurnDisplayed() + "/" + scenarioLogic.GetScenarioEndTurnDisplayed();

		// Autosaves only in single-player and only on the player's own turn, into the "autosave"
		// slot with the local hour, minute, day, month and year and a turn label such as "4/12".
		if (!PersistantSceneObjectHandler.Instance.MultiplayerGame && scenarioLogic.ScenarioDatas.ActiveFaction == scenarioLogic.ScenarioDatas.PlayerFaction)
		{
			SaveManager.Instance.SaveGame(scenarioLogic, "autosave", System.DateTime.Now.Hour, System.DateTime.Now.Minute, System.DateTime.Now.Day, System.DateTime.Now.Month, System.DateTime.Now.Year, turnText);
		}




		// If multiplayer game override the page to load after the battle (the list of game to play)
		if (PersistantSceneObjectHandler.Instance.MultiplayerGame)
		{
			PersistantSceneObjectHandler.Instance.pageToLoadOnPortal = UniSWFPageId.PortalMulti_MyGamePanel;
		}
		// else override it to load the world map
		else
		{
			PersistantSceneObjectHandler.Instance.m_won = false;
			// Characters 5 to 7 of the scenario's ExcelId select the scenario to highlight on the
			// choice panel; ExcelId must be at least 8 characters or Substring throws.
			PersistantSceneObjectHandler.Instance.scenarioToHighLight = scenarioLogic.ScenarioDatas.ExcelId.Substring(5, 3);
			PersistantSceneObjectHandler.Instance.pageToLoadOnPortal = UniSWFPageId.ScenarioChoicePanel;
		}

		// Display the transition screen;
		LoadingScreen loadingScreenPanel = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);

		PersistantSceneObjectHandler.Instance.Reset();

		// Same transition rule as ValidateAbandonGame: Blue player faction gives Allies, otherwise
		// Axe.
		loadingScreenPanel.DisplayTransitionScene("Portal", true, (scenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue) ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);
	}

	private void ValidateRestartGame(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Abandon");

			GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();

			// Force Restart the scenario
			GameRules.Entity.Battle.Current = GameRules.Entity.Battle.Get(GameRules.ScenarioDataHelper.GetBattleName(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ExcelId));
			PersistantSceneObjectHandler.Instance.ScenarioId = GameRules.ScenarioDataHelper.GetScenarioName(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ExcelId);
			PersistantSceneObjectHandler.Instance.m_scenarioData = null;

			PersistantSceneObjectHandler.Instance.LoadingFromSave = false;
			PersistantSceneObjectHandler.Instance.m_won = false;

			LoadingScreen loadingScreenPanel = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
			// Tips come from the newly set current battle's ExcelId, so this must follow the
			// assignment of Battle.Current.
			loadingScreenPanel.InitializeTips(GameRules.Entity.Battle.Current.ExcelId);
			loadingScreenPanel.DisplayTransitionScene("GameScenario", false, (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue) ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);

			// Flurry tracker ----------
			WBFlurryManager.Instance.LogEvent(WBFlurryManager.AddIngameEventDetail("Scenario Restart Level "), false, null);
			// -------------------------

			HideAnimation();
		}
	}

	/// <summary>
	/// Shared cancel callback for all three confirmations: it only closes the popup, leaving the
	/// game running with the menu already hidden.
	/// </summary>
	private void CancelQuitGame(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");

		GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
	}

	#endregion
}
