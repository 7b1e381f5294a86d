/*
 * Draws an immediate-mode debug overlay for a running scenario, laid out in screen fractions that
 * GetRectFromRatio turns into pixels. On every GUI pass OnGUI reads the scene manager, the current
 * scenario logic and PersistantSceneObjectHandler, and changes them directly: debug flags, AI
 * state, faction and difficulty, saving, the profiler readout, and a battle and scenario choice
 * that DebugLaunch loads. It draws only in debug builds, once the scene manager is initialized,
 * while m_activated is true and while FINAL_VERSION is false. Start turns m_activated off, so
 * other code must switch it on. BackToMenu is static and callable from other code.
 */
using System;
using System.Collections.Generic;
using GameRules;
using GameRules.Entity;
using UnityEngine;


public class DebugMenuScript : MonoBehaviour
{
	
	/// <summary>
	/// Also sets DebugConsole visibility in Start, which overrides this default to false in debug
	/// builds.
	/// </summary>
	public bool m_activated = true;
	
	private string m_saveName = string.Empty;
	
	/// <summary>
	/// Toggled by the left Save button; shows the name field and the confirming Save button.
	/// </summary>
	private bool m_displaySave = false;
	
	public static bool askForObjectives = false;

	void Start ()
	{
		if(Debug.isDebugBuild)
		{
			m_activated = false;
			DebugConsole.instance.visible = m_activated;
			DebugConsole.instance.ClearScreen();
		}
	}
	
	void OnGUI ()
	{
		if (Debug.isDebugBuild) 
		{
			if (!WBGameSceneManager.GetSceneManager().Initialized || !m_activated || ApplicationStaticParameters.FINAL_VERSION)
			{
				return;
			}
			
			// Fetched once per pass; the save, turn and faction buttons below read it.
			var currentScenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
			
			
			
			if (WBGameSceneManager.GetSceneManager().m_actionManager.selectedHex != null && Debug.isDebugBuild)
			{
				var selectedHexInfo = WBGameSceneManager.GetSceneManager().m_actionManager.selectedHex;
                // Shows the selected hexagon's grid coordinates as x, then y, separated by a
                // space.
                GUI.Label(GetRectFromRatio(new Rect(0,.1f,.15f,.05f)), selectedHexInfo.m_logicHexagon.m_gridCoordinates.m_x + " " + selectedHexInfo.m_logicHexagon.m_gridCoordinates.m_y);
			}
			
            if (GUI.Button(GetRectFromRatio(new Rect(0,.15f,.15f,.05f)), "Quit"))
			{
				GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0);
				
				QuitInGame();
			}
			
            if (GUI.Button(GetRectFromRatio(new Rect(0,.2f,.15f,.05f)), "Menu"))
			{
				GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0);
				
				BackToMenu();
			}
			
            if (GUI.Button(GetRectFromRatio(new Rect(0,.5f,.15f,.05f)), "Save"))
			{
				GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0);
				
				m_displaySave = !m_displaySave;
			}
			
            if (GUI.Button(GetRectFromRatio(new Rect(0,.55f,.15f,.05f)), "LOS Debug " + ApplicationStaticParameters.DEBUG_LOS))
			{
				ApplicationStaticParameters.DEBUG_LOS = !ApplicationStaticParameters.DEBUG_LOS;
			}

			if (GUI.Button(GetRectFromRatio(new Rect(0, .6f, .15f, .05f)), "Tutorial Reset"))
			{
				WBGameSceneManager.GetSceneManager().m_tutorialManager.ResetTutorials(); 
			}
			
			if (GUI.Button(GetRectFromRatio(new Rect(0,.7f,.15f,.05f)), "RetreatDebug " + WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_retreatDebug.ToString()))
			{
                WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_retreatDebug = !WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_retreatDebug;
			}
			
			if (GUI.Button(GetRectFromRatio(new Rect(0,.75f,.15f,.05f)), "DiceDebug " + WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_diceDebug))
			{
                // Cycles m_diceDebug through 0 to 11; from 11, (11 + 1) % 12 wraps to 0.
                WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_diceDebug = (int) (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().m_diceDebug + 1) % 12;
			}
			
			if (m_displaySave)
			{		
				// GUI.TextField returns the edited text, so it must be stored back for typing to
				// persist.
				m_saveName = GUI.TextField(GetRectFromRatio(new Rect(0.3f,0.45f,0.3f,0.1f)), m_saveName);
				
				if (GUI.Button(GetRectFromRatio(new Rect(0.3f,0.55f,0.3f,0.1f)), "Save"))
				{
					var playerTurnDisplay = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetCurrentTurnDisplayed() + "/" + WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetScenarioEndTurnDisplayed();
					SaveManager.Instance.SaveGame(currentScenarioLogic, m_saveName, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year, playerTurnDisplay);
				}
			}
			
            // Buttons used as read-only labels; their click results are ignored.
            GUI.Button(GetRectFromRatio(new Rect(0,.25f,.15f,.05f)), "Turn :" + currentScenarioLogic.ScenarioDatas.CurrentTurn);
            GUI.Button(GetRectFromRatio(new Rect(0,.3f,.15f,.05f)), "Impulsion :" + currentScenarioLogic.ScenarioDatas.CurrentImpulsion);
            if (GUI.Button(GetRectFromRatio(new Rect(0,.4f,.15f,.05f)), "IA : " + PersistantSceneObjectHandler.Instance.m_currentIaState))
			{
				// Steps through three IaState values by integer: 0 to 1 to 2 and back to 0. The AI
				// faction is then set opposite to the player's faction.
				PersistantSceneObjectHandler.Instance.m_currentIaState = (IaState) (((int) PersistantSceneObjectHandler.Instance.m_currentIaState+1) % 3);
				
				if (currentScenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red)
				{
					PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Blue;
				}
				else
				{
					PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Red;
				}
			}
			
            // Half-width button sharing its row with the difficulty button. Each click swaps the
            // AI faction and gives the player the other one, so the two never match after a click.
            if (GUI.Button(GetRectFromRatio(new Rect(0,.45f,.075f,.05f)), "IA Faction: " + PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction.ToString()))
			{
				if (PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction == ScenarioConstants.Faction.Blue)
				{
					PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Red;
					currentScenarioLogic.ScenarioDatas.PlayerFaction = ScenarioConstants.Faction.Blue;
				}
				else
				{
					PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction = ScenarioConstants.Faction.Blue;
					currentScenarioLogic.ScenarioDatas.PlayerFaction = ScenarioConstants.Faction.Red;
				}
			}
			
			
            if (GUI.Button(GetRectFromRatio(new Rect(0.075f,.45f,.075f,.05f)), WBGameSceneManager.GetSceneManager().m_actionManager.MasterMind.IaDifficultyType.ToString()))
			{
				// Beginner becomes Intermediate; any other difficulty, Intermediate included,
				// falls back to Beginner.
				if (WBGameSceneManager.GetSceneManager().m_actionManager.MasterMind.IaDifficultyType == GameRules.IA.IADifficultyType.Beginner)
				{
					WBGameSceneManager.GetSceneManager().m_actionManager.MasterMind.IaDifficultyType = GameRules.IA.IADifficultyType.Intermediate;
				}
				else
				{
					WBGameSceneManager.GetSceneManager().m_actionManager.MasterMind.IaDifficultyType = GameRules.IA.IADifficultyType.Beginner;
				}
			}

			bool hasProfilingData = false;
			// Copies of the profiler lists, so the loop reads a fixed snapshot even if the
			// profiler changes them during drawing.
			var snapshot = new Dictionary<string, long>(WBProfilerManager.Instance.CpuProfilerResultTotalTimeList);
			var mediumApprox = new Dictionary<string, long>(WBProfilerManager.Instance.CpuProfilerResultMediumApproximationTimeList);
			var calls = new Dictionary<string, int>(WBProfilerManager.Instance.CpuProfilerResultCallsList);
			float labelOffset = 0.1f;
			float currentOffset = labelOffset;

			foreach (var data in snapshot)
			{
				// Rows stack downward in 0.05 steps, the first at 0.15, just under the Reset row
				// at 0.1.
				currentOffset += 0.05f;
				hasProfilingData = true;
				// Stored totals are divided by 10000 and shown as milliseconds, e.g. 25000 shows
				// as 2.50 ms.
				double mSec = data.Value / 10000d;
				// Assumes every key in the totals also exists in the approximation and call lists;
				// a missing key makes the indexer throw KeyNotFoundException.
				double mediumApproxMSec = mediumApprox[data.Key] / 10000d;
				GUIStyle boxStyle = new GUIStyle(GUI.skin.button);
				boxStyle.alignment = TextAnchor.MiddleLeft;
				string label = data.Key;
				string value = mSec.ToString("0.00") + " ms (M:" + mediumApproxMSec.ToString("0.00") + "/C:" + calls[data.Key] + ")";
                GUI.Button(GetRectFromRatio(new Rect(.4f, currentOffset, .35f, 0.05f)), label, boxStyle);
                GUI.Button(GetRectFromRatio(new Rect(.75f, currentOffset, .25f, 0.05f)), value, boxStyle);
			}

			// Reset is drawn only when at least one profiler row was shown.
			if(hasProfilingData && GUI.Button(GetRectFromRatio(new Rect(.4f, labelOffset, .6f, 0.05f)), "Reset Profiling"))
			{
				WBProfilerManager.Instance.Reset();
			}

			if(GUI.Button(GetRectFromRatio(new Rect(0,.85f,.15f,.05f)), "Battle :  " + PersistantSceneObjectHandler.Instance.m_debugBattleId))
			{
				// Cycles WB002, WB003, WB007. Because Contains is used, any id holding neither
				// WB002 nor WB003 restarts at WB002.
				if(PersistantSceneObjectHandler.Instance.m_debugBattleId.Contains("WB002"))
				{
					PersistantSceneObjectHandler.Instance.m_debugBattleId = "WB003";
				}
				else if(PersistantSceneObjectHandler.Instance.m_debugBattleId.Contains("WB003"))
				{
					PersistantSceneObjectHandler.Instance.m_debugBattleId = "WB007";
				}
				else
				{
					PersistantSceneObjectHandler.Instance.m_debugBattleId = "WB002";
				}
			}

			if(GUI.Button(GetRectFromRatio(new Rect(0,.9f,.15f,.05f)), "Scenario :  " + PersistantSceneObjectHandler.Instance.m_debugScenarioId))
			{
				// int.Parse throws FormatException on a non-numeric id. The number wraps below 30
				// and is padded to two digits: 29 becomes 00, and 05 becomes 06.
				int newScenarioNumber = int.Parse(PersistantSceneObjectHandler.Instance.m_debugScenarioId);
				newScenarioNumber = (newScenarioNumber + 1) % 30;
				PersistantSceneObjectHandler.Instance.m_debugScenarioId = newScenarioNumber.ToString("00");
			}

			if(GUI.Button(GetRectFromRatio(new Rect(0,.95f,.15f,.05f)), "DebugLaunch !"))
			{
				// Player faction defaults to Blue and becomes Red only when the AI plays Blue,
				// keeping the two opposite.
				currentScenarioLogic.ScenarioDatas.PlayerFaction = ScenarioConstants.Faction.Blue;
				if(PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction == ScenarioConstants.Faction.Blue)
				{
					currentScenarioLogic.ScenarioDatas.PlayerFaction = ScenarioConstants.Faction.Red;
				}
				// The stored scenario data is cleared and Battle.Current is set from the debug
				// battle id. The scenario id gets an S prefix, e.g. 06 gives S06, before
				// GameScenario is loaded.
				PersistantSceneObjectHandler.Instance.m_scenarioData = null;
				Battle.Current = Battle.Get(PersistantSceneObjectHandler.Instance.m_debugBattleId);
				PersistantSceneObjectHandler.Instance.ScenarioId = "S" + PersistantSceneObjectHandler.Instance.m_debugScenarioId;
				PersistantSceneObjectHandler.Instance.LoadLevel("GameScenario",TransitionManager.TransitionType.Default,false);
			}
		}
    }

    /// <summary>
    /// Gets the rect from ratio.
    /// </summary>
    /// <returns>The rect from ratio.</returns>
    /// <param name="ratioRect">Ratio rect.</param>
    public static Rect GetRectFromRatio(Rect ratioRect)
    {
        var nativeRect = new Rect(ratioRect);
        // Scales x and width by Screen.width, and y and height by Screen.height: on 1920x1080, (0,
        // .15, .15, .05) gives (0, 162, 288, 54).
        nativeRect.Set(GetAbsoluteWidth(ratioRect.xMin), GetAbsoluteHeight(ratioRect.yMin), GetAbsoluteWidth(ratioRect.width), GetAbsoluteHeight(ratioRect.height));
        return nativeRect;
    }

    /// <summary>
    /// Gets the width of the absolute.
    /// </summary>
    /// <returns>The absolute width.</returns>
    /// <param name="widthRatio">Width ratio.</param>
    public static float GetAbsoluteWidth(float widthRatio)
    {
        return widthRatio * Screen.width;
    }

    /// <summary>
    /// Gets the height of the absolute.
    /// </summary>
    /// <returns>The absolute height.</returns>
    /// <param name="heightRatio">Height ratio.</param>
    public static float GetAbsoluteHeight(float heightRatio)
    {
        return heightRatio * Screen.height;
    }
	
	public static void BackToMenu()
	{
		var persistantSceneObject = PersistantSceneObjectHandler.Instance;
		var scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		// Records in the analytics event that the scenario ended by leaving through the menu.
		parameters.Add("Scenario Player Ending","Menu Quit");
				
		WBFlurryManager.Instance.LogEvent(WBFlurryManager.AddIngameEventDetail("Scenario End Level "), false, parameters);
		WBFlurryManager.Instance.EndTimedEvent("Scenario Duration");
		
		// The as cast yields null if the page is not a LoadingScreen, and the later
		// DisplayTransitionScene call would then throw NullReferenceException.
		var loadingScreenPanel = GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel) as LoadingScreen;

		persistantSceneObject.Reset();

		// Transition style follows the player faction: Red picks Axe, any other faction picks
		// Allies.
		loadingScreenPanel.DisplayTransitionScene("Portal", true, scenarioLogic.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Red? TransitionManager.TransitionType.Axe : TransitionManager.TransitionType.Allies);
	}
	
	private void QuitInGame ()
	{	
		Debug.Log ("Quitting game");
		Application.Quit ();
	}
}
