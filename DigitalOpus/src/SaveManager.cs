using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using GameRules;
using GameRules.Entity;

/// <summary>
/// Local saves of solo games: one file a save in the single player save folder, named after the
/// save in lower case with FilePathing.SaveExt, holding the game as ScenarioDataXML (XML) with the
/// activation points left to the impulsion, the time of the save and the turn it shows.
/// </summary>
public class SaveManager
{
    private static SaveManager m_instance = null;

    private XmlSerializer m_serializer = new XmlSerializer(typeof(ScenarioDataXML));

    private SaveManager()
    {
    }

    public static SaveManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new SaveManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Writes the game under the name given (replacing a save of that name).
    /// </summary>
    public void SaveGame(ScenarioLogic scenarioLogic, string saveName, int hour, int minute, int day, int month, int year, string currentAndEndTurns)
    {
        ScenarioDataXML scenarioDataXML = new ScenarioDataXML(scenarioLogic);
        scenarioDataXML.Hour = hour;
        scenarioDataXML.Minute = minute;
        scenarioDataXML.Day = day;
        scenarioDataXML.Month = month;
        scenarioDataXML.Year = year;
        scenarioDataXML.CurrentAndEndTurns = currentAndEndTurns;

        FileManager.Instance.CreateDirectory(FileManager.Instance.GetSingleplayerSavePath());
        string filePath = GetSaveFilePath(saveName.ToLower());
        using (TextWriter writer = new StreamWriter(filePath))
        {
            m_serializer.Serialize(writer, scenarioDataXML);
        }
        Debug.Log("SaveManager> Game saved: " + filePath);
    }

    /// <summary>
    /// The save the player names in game.
    /// </summary>
    public void SaveLocalGame(ScenarioLogic scenarioLogic, string saveName, int hour, int minute, int day, int month, int year, string currentAndEndTurns)
    {
        SaveGame(scenarioLogic, saveName, hour, minute, day, month, year, currentAndEndTurns);
    }

    /// <summary>
    /// The paths of the save files, by name.
    /// </summary>
    public string[] GetLocalSaves()
    {
        string savePath = FileManager.Instance.GetSingleplayerSavePath();
        if (!FileManager.Instance.CheckDirectory(savePath))
        {
            return new string[0];
        }
        string[] saves = Directory.GetFiles(savePath, "*" + FilePathing.SaveExt);
        Array.Sort(saves, StringComparer.Ordinal);
        return saves;
    }

    /// <summary>
    /// The battle ("WB001") of a save; null when the file can't be read.
    /// </summary>
    public string GetSaveBattleId(string saveFilePath)
    {
        try
        {
            return ScenarioDataHelper.GetBattleName(ReadSave(saveFilePath).ExcelId);
        }
        catch (Exception e)
        {
            Debug.LogWarning("SaveManager> Unreadable save " + saveFilePath + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Resumes the saved game: the player takes the side saved, the AI the other, and the game
    /// scene is loaded through the transition screen. What the scenario data does not hold of the
    /// saved impulsion (its activation points) waits in the handler for the game scene.
    /// </summary>
    public void LoadLocalGame(string saveFilePath)
    {
        ScenarioDataXML save = ReadSave(saveFilePath);
        ScenarioData scenarioData = new ScenarioData(save);

        PersistantSceneObjectHandler handler = PersistantSceneObjectHandler.Instance;
        Battle.Current = Battle.Get(ScenarioDataHelper.GetBattleName(scenarioData.ExcelId));
        handler.ScenarioId = ScenarioDataHelper.GetScenarioName(scenarioData.ExcelId);
        handler.m_scenarioData = scenarioData;
        handler.ImpulsionData.Clear();
        handler.LoadingFromSave = true;
        handler.SavedActivationPoints = save.ActivationPoints;
        handler.MultiplayerGame = false;
        handler.m_won = false;
        handler.m_currentIaState = IaState.Play;
        handler.PlayerFaction = scenarioData.PlayerFaction;
        handler.DebugArtificialIntelligenceFaction = (scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue) ? ScenarioConstants.Faction.Red : ScenarioConstants.Faction.Blue;

        LoadingScreen loadingScreen = (LoadingScreen)GUIManager.Instance.GetPage(UniSWFPageId.LoadingScreenPanel);
        loadingScreen.InitializeTips(Battle.Current.ExcelId);
        loadingScreen.DisplayTransitionScene("GameScenario", false, (scenarioData.PlayerFaction == ScenarioConstants.Faction.Blue) ? TransitionManager.TransitionType.Allies : TransitionManager.TransitionType.Axe);
    }

    /// <summary>
    /// Gives the save a new name, replacing a save of that name as saving does.
    /// </summary>
    public void RenameSave(string newSaveName, string saveFilePath)
    {
        string newFilePath = GetSaveFilePath(newSaveName);
        if (newFilePath == saveFilePath)
        {
            return;
        }
        File.Move(saveFilePath, newFilePath, true);
    }

    public void DeleteSave(string saveFilePath)
    {
        FileManager.Instance.DeleteFile(saveFilePath);
    }

    private string GetSaveFilePath(string saveName)
    {
        return FileManager.Instance.GetSingleplayerSavePath() + saveName + FilePathing.SaveExt;
    }

    private ScenarioDataXML ReadSave(string saveFilePath)
    {
        using (TextReader reader = new StreamReader(saveFilePath))
        {
            return (ScenarioDataXML)m_serializer.Deserialize(reader);
        }
    }
}
