/*
 * Tracks the small in-game tutorials defined for the current scenario and the single big one,
 * shows and hides them through the tutorial panel page, and records finished ids in the current
 * profile so they are not shown again. Initialize must run first: it reads the scenario's tutorial
 * ids from its parameters and builds the table that StartTutorial, ValidateTutorial and the drop
 * methods consult. Small tutorials carry a started flag, and StartTutorial keeps at most one set;
 * the big tutorial is tracked instead by the id held in m_excelId between StartBigTutorial and
 * ValidateBigTutorial. Multiplayer games show neither kind.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using GameRules;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by tutorial id; null until Initialize runs, so every other small-tutorial method needs
    /// Initialize first.
    /// </summary>
    private Dictionary<string, TutorialInformations> m_tutorials = null;
    /// <summary>
    /// Id of the big tutorial last started, cleared by ValidateBigTutorial.
    /// </summary>
    private string m_excelId = string.Empty;
    public string ExcelId
    {
        get { return m_excelId; }
    }

    public void Initialize()
    {
        m_tutorials = new Dictionary<string, TutorialInformations>();

        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();       
        List<string> tuto = GetTutoIdFromScenario(scenarioLogic.ScenarioDatas.ExcelId);
      

        foreach (string _tuto in tuto)
        {
            UnityEngine.Debug.Log("Loading tutorial : Tutoid : " + _tuto);
            TutorialInformations info = GetTutorialInformation(_tuto);
            // Add throws on a repeated id, so each TUT parameter of a scenario must name a
            // different tutorial.
            m_tutorials.Add(_tuto, info);
        }
    }

    /// <summary>
    /// Reads parameters named excelId + "TUT" + the converted number 1, 2 and so on up to 30, and
    /// stops at the first one that is null or "0", so ids must be consecutive; a gap hides every
    /// later one.
    /// </summary>
    public List<string> GetTutoIdFromScenario(string excelId)
    {
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
             
        List<string> tuto = new List<string>();
        string excelIdBase = excelId + "TUT";


        for (int i = 0; i < 30; ++i)
        {
            string excelIdTuto = scenarioLogic.ParametersData.GetParameterString(excelIdBase + ScenarioDataHelper.FastConvertNumberToString(i + 1), 0);

            if (excelIdTuto != null && excelIdTuto != "0")
            {
                tuto.Add(excelIdTuto);
            }
            else
            {
                break;
            }
        }

        return tuto;
    }

    /// <summary>
    /// Builds the title and description text keys from the first five and last three characters of
    /// the id; for "ABCDEFGH012" they are "ABCDETRATTT012" and "ABCDETRATTD012". Ids shorter than
    /// five characters make Substring throw.
    /// </summary>
    public TutorialInformations GetTutorialInformation(string excelId)
    {
        TutorialInformations info = new TutorialInformations
        {
            m_title = excelId.Substring(0, 5) + "TRATTT" + excelId.Substring(excelId.Length - 3),
            m_description = excelId.Substring(0, 5) + "TRATTD" + excelId.Substring(excelId.Length - 3)
        };

        return info;
    }
    public void StartTutorial(string excelId, bool pointer = false, float pointerX = 0, float pointerY = 0, bool mustBeUpTitle = false, bool mustBuRightTitle = false)
    {
        // Nothing happens in multiplayer, for a tutorial already done in the profile, or for an id
        // that Initialize did not load.
        if (!PersistantSceneObjectHandler.Instance.MultiplayerGame && !WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(excelId) && m_tutorials.ContainsKey(excelId))
        {
            // Clears every started flag first so only this tutorial is running; the loop only
            // changes fields of the stored objects, not the dictionary itself, so iterating while
            // doing so is allowed.
            foreach (KeyValuePair<string, TutorialInformations> tuto in m_tutorials)
            {
                m_tutorials[tuto.Key].m_started = false;
            }
            m_tutorials[excelId].m_started = true;

            IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
            panelTuto.InitializeTutorialPanel(m_tutorials[excelId].m_title, m_tutorials[excelId].m_description);
            panelTuto.ShowTutorialPanel(mustBeUpTitle, mustBuRightTitle);

            if (pointer)
            {
                panelTuto.ShowTutorialPointer(pointerX, pointerY);
                WBDebug.Log("Tuto coords, x = " + pointerX + ", y = " + pointerY);
            }
            else
            {
                panelTuto.ShowTutorialPointer(-50, -50);
            }
        }
    }

    public void StartBigTutorial(string id, StateMachine stateMachine)
    {
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        // Parameter id + "GEN030" defaults to 1 when absent; only an explicit 0 turns the big
        // tutorial off.
        bool noBigTuto = (scenarioLogic.ParametersData.GetParameterInt(id + "GEN030", 1) == 0);
        if (noBigTuto)
        {
            Debug.Log("TutorialManager> No Big tuto on scenario " + id);
            return;
        }

        string excelId = id + "TUTBIG";
        // Stored before the done and multiplayer checks, so ValidateBigTutorial acts on this id
        // even when no panel was shown.
        m_excelId = excelId;

        Debug.Log("TutorialManager> Start Big tuto : " + m_excelId);
      
        if (!WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(excelId) && !PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            
            IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
            panelTuto.ShowBigTutoPanel(id, stateMachine);
            
        }
    }

    public void ResetBigTutorial(string id)
    {
        string excelId = id + "TUTBIG";

        // Clears the done flag only outside multiplayer, which lets StartBigTutorial show the big
        // tutorial again.
        if (WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(excelId) && !PersistantSceneObjectHandler.Instance.MultiplayerGame)
        {
            WBProfileManager.Instance.CurrentProfile.TutorialsDone.Remove(excelId);
        }
    }

    public void ValidateBigTutorial()
    {

        Debug.Log("Big tuto validated: " + m_excelId);

       GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).ClosePopUpPanel();
        
	   // The id is added to the profile and reported to analytics only once; the popup and the big
	   // panel are closed either way.
	   if (!WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(m_excelId))
        {
            WBProfileManager.Instance.CurrentProfile.TutorialsDone.Add(m_excelId);

            Dictionary<string, string> option = new Dictionary<string, string>() 
            { 
                { "Tutorial Id", m_excelId } 
            };
            WBFlurryManager.Instance.LogEvent("Tutorial", false, option);
        }
        
        IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
        panelTuto.HideBigTutoPanel();

        m_excelId = string.Empty;
    }

    public void ValidateTutorial(string excelId)
    {
        // Only a tutorial that StartTutorial actually started is hidden and recorded as done;
        // validating any other id does nothing.
        if (m_tutorials.ContainsKey(excelId) && m_tutorials[excelId].m_started)
        {
            IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
            m_tutorials[excelId].m_started = false;

            panelTuto.HideTutorialPanel();
            panelTuto.HideTutorialPointer();

            if (!WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains(excelId))
            {
                WBProfileManager.Instance.CurrentProfile.TutorialsDone.Add(excelId);

                Dictionary<string, string> option = new Dictionary<string, string>() 
                { 
                    { "Tutorial Id", excelId } 
                };
                WBFlurryManager.Instance.LogEvent("Tutorial", false, option);
            }
        }
    }

    /// <summary>
    /// Stops the running tutorial without adding it to the done list, so StartTutorial can show it
    /// again.
    /// </summary>
    public void DropTutorial(string excelId)
    {
        if (m_tutorials.ContainsKey(excelId) && m_tutorials[excelId].m_started)
        {
            m_tutorials[excelId].m_started = false;

            IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
            panelTuto.HideTutorialPanel();
            panelTuto.HideTutorialPointer();
            panelTuto.ShowTutorialPointer(-50, -50);
        }
    }

    public void DropAllTutorials()
    {
        bool found = false;

        foreach (KeyValuePair<string, TutorialInformations> tuto in m_tutorials)
        {
            if (m_tutorials[tuto.Key].m_started)
            {
                m_tutorials[tuto.Key].m_started = false;
                found = true;
            }
        }

        // The panel is only touched when some tutorial was running.
        if (found)
        {
            IngameTutorials panelTuto = (IngameTutorials)GUIManager.Instance.GetPage(UniSWFPageId.IngameTutorialPanel);
            panelTuto.HideTutorialPanel();
            panelTuto.HideTutorialPointer();
            panelTuto.ShowTutorialPointer(-50, -50);
        }
    }

    /// <summary>
    /// Clears every finished tutorial, small and big, regardless of game mode.
    /// </summary>
    public void ResetTutorials()
    {
        WBProfileManager.Instance.CurrentProfile.TutorialsDone.Clear();
    }
}

/// <summary>
/// Per-tutorial state: the text keys built by GetTutorialInformation and the started flag.
/// </summary>
public class TutorialInformations
{
    public bool m_started;
    public string m_title;
    public string m_description;

    public TutorialInformations()
    {
        m_started = false;
    }
}
