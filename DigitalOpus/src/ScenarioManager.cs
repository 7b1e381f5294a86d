/*
 * Sets up a scenario's logic, map, AI and visuals, and plays idle animations on unit stacks.
 * CreateScenarioLogic builds the ScenarioLogic and makes sure a profile exists. It then either
 * reuses persisted scenario data or creates it from the starting battle and scenario, loads the
 * parameter files and builds the logic map through CreateLogicMap. InitializeScenario,
 * InitializeAI and InitializeAssets depend on that logic and map, and InitializeAI consumes the
 * parsed map text. PlayRandomUnitIdle uses two countdown timers to queue random stacks and play
 * anticycling animations on them.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using GameRules;
using static GameRules.WBString;
using UnitData = GameRules.UnitData;
using GameRules.Entity;
using GameRules.IA;

public class ScenarioManager : MonoBehaviour
{
    /// <summary>
    /// Filled only through AddMultiAction, and only while the player's faction is the active one.
    /// </summary>
    List<WBAction> m_actionList = new List<WBAction>();

    /// <summary>
    /// Fallbacks used when no scenario data is persisted; they are combined as battle + scenario,
    /// e.g. "WB002" + "S02" -&gt; "WB002S02".
    /// </summary>
    public string m_startingBattle = "WB002";
    public string m_startingScenario = "S02";

    /// <summary>
    /// 0 leaves the random seed alone; any other value is passed to DebugOverwriteRandomSeed when a
    /// new game is created.
    /// </summary>
    public int m_overwriteImpulsionStartingSeed = 0;

    public MapManager m_mapManager = null;
    public UnitManager m_unitManager = null;

    public ParametersDataLoader m_parametersDataLoader = null;

    /// <summary>
    /// Countdown in seconds until random stacks are queued for an idle animation.
    /// </summary>
    float m_timerAddInQueue = 2;
    public float m_timerPlayNextAnimation = 2;
    public List<GameObject> m_queue = new List<GameObject>(); 

    public ArtificialIntelligenceMasterMind m_masterMind;
    public ArtificialIntelligenceMasterMind MasterMind
    {
        get
        {
            return m_masterMind;

        }
    }

    private ScenarioLogic m_scenarioLogic;
    private MapLogic m_logicMap;
    private StringContainer m_mapDataContainer;
    ScenarioData m_lastScenarioData = null;

    bool m_loadingFromSave = false;

    public bool LoadingFromSave
    {
        get
        {
            return m_loadingFromSave;
        }
        set
        {
            m_loadingFromSave = value;
        }
    }

    public ScenarioData LastScenarioData
    {
        get
        {
            return m_lastScenarioData;
        }
        set
        {
            m_lastScenarioData = value;
        }
    }


    public List<WBAction> ActionList
    {
        get
        {
            return m_actionList;
        }

    }

    public void ClearActionlist()
    {
        ActionList.Clear();
    }

    public void AddMultiAction(WBAction action)
    {

        if (m_scenarioLogic.ScenarioDatas.ActiveFaction == m_scenarioLogic.ScenarioDatas.PlayerFaction)
        {

            ActionList.Add(action);

            
        }
    }


    public ScenarioLogic GetScenarioLogic()
    {
        return m_scenarioLogic;
    }

    public void CreateScenarioLogic()
    {
        m_scenarioLogic = new ScenarioLogic();

        DebugConsole.Log((PersistantSceneObjectHandler.Instance.MultiplayerGame?"Multiplayer":"Solo")+" game.");

        // Guarantees a current profile by creating and loading a guest profile.
        if (WBProfileManager.Instance.CurrentProfile == null)
        {
            WBProfileManager.Instance.CreateGuestProfile();
            WBProfileManager.Instance.LoadProfile(WBProfileManager.Instance.GetGuestProfileIfExists()); // to set the current profile
        }

        // Persisted data with an excel id is reused; in solo games the player faction comes from
        // the handler, and in multiplayer it stays as stored.
        if (PersistantSceneObjectHandler.Instance.m_scenarioData != null && PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId != null)
        {
            ScenarioData data = PersistantSceneObjectHandler.Instance.m_scenarioData;
            if(!PersistantSceneObjectHandler.Instance.MultiplayerGame)
            {
                data.PlayerFaction = PersistantSceneObjectHandler.Instance.PlayerFaction;
            }
            else
            {

            }

            m_parametersDataLoader.Initialize(data.ExcelId);

            CreateLogicMap();

        }
        else
        {
            if (Battle.Current == null)
            {
                Battle.Current = Battle.Get(m_startingBattle);
            }

            string battleName = Battle.Current.ExcelId;
            // Otherwise a new scenario is built from the current battle (or the starting battle)
            // and the stored or starting scenario id.
            if (string.IsNullOrEmpty(PersistantSceneObjectHandler.Instance.ScenarioId))
            {
                PersistantSceneObjectHandler.Instance.ScenarioId = m_startingScenario;
            }

            string scenarioId = PersistantSceneObjectHandler.Instance.ScenarioId;

            UnityEngine.Debug.Log("battleName " + battleName + " -scenarioName " + scenarioId);

            m_parametersDataLoader.Initialize(battleName + scenarioId);

            m_parametersDataLoader.LoadParameterFile(scenarioId);

            foreach (string parameterId in ParametersDataLoader.ParametersIdToLoad)
            {
                m_parametersDataLoader.LoadParameterFile(parameterId);
            }


            PersistantSceneObjectHandler.Instance.m_scenarioData = ScenarioDataHelper.CreateScenarioData(battleName + scenarioId, m_parametersDataLoader.ParametersData);
            // The player controls the initially active faction, unless AI is on, in which case the
            // player takes the side opposite the debug AI faction.
            PersistantSceneObjectHandler.Instance.m_scenarioData.PlayerFaction = PersistantSceneObjectHandler.Instance.m_scenarioData.ActiveFaction;


            if(PersistantSceneObjectHandler.Instance.IaActive)
            {
                if(PersistantSceneObjectHandler.Instance.DebugArtificialIntelligenceFaction == ScenarioConstants.Faction.Blue)
                {
                    PersistantSceneObjectHandler.Instance.m_scenarioData.PlayerFaction = ScenarioConstants.Faction.Red;
                }
                else
                {
                    PersistantSceneObjectHandler.Instance.m_scenarioData.PlayerFaction = ScenarioConstants.Faction.Blue;
                }
            }

            ScenarioLogic scenarioLogic = new ScenarioLogic();

            // CreateLogicMap uses m_scenarioLogic, which must already exist at this point.
            CreateLogicMap();

            scenarioLogic.CreateNewGame(PersistantSceneObjectHandler.Instance.m_scenarioData, m_parametersDataLoader.ParametersData, null, true, m_logicMap);

            if (m_overwriteImpulsionStartingSeed != 0)
            {
                scenarioLogic.DebugOverwriteRandomSeed(m_overwriteImpulsionStartingSeed);
            }
        }

        // Runs for both branches: loads the parameter file named after the scenario part of the
        // excel id, then each id in ParametersIdToLoad.
        m_parametersDataLoader.LoadParameterFile(ScenarioDataHelper.GetScenarioName(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId));

        foreach (string parameterId in ParametersDataLoader.ParametersIdToLoad)
        {
            m_parametersDataLoader.LoadParameterFile(parameterId);
        }
    }

    public void CreateLogicMap()
    {
        TextAsset map;

        // The map text comes from "<battle>/Maps/MapExport". The parsed container is kept in
        // m_mapDataContainer for InitializeAI, and the resource is unloaded after parsing.
        string responseMapPath = ScenarioDataHelper.GetBattleName(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId) + "/Maps/";

        map = ResourceManager.Instance.LoadResource(ScenarioDataHelper.GetBattleName(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId) + "/Maps/", "MapExport") as TextAsset;

        m_mapDataContainer = new StringContainer(map.text);
        m_logicMap = m_scenarioLogic.CreateLogicMap(m_mapDataContainer);
        ResourceManager.Instance.ForceUnloadResource(responseMapPath, "MapExport"); // resource loaded in battle resources list
    }

    public void InitializeScenario(ScenarioData scenarioData)
    {
        // LoadingFromSave must be set before this call to choose StartSavedGame over StartGame;
        // both need the logic map built by CreateScenarioLogic.
        if (m_loadingFromSave)
        {
            m_scenarioLogic.StartSavedGame(scenarioData, m_parametersDataLoader.ParametersData, null, true, m_logicMap);
        }
        else
        {
            m_scenarioLogic.StartGame(scenarioData, m_parametersDataLoader.ParametersData, null, true, m_logicMap);
        }
    }

    public void InitializeAI( ScenarioConstants.Faction f)
    {
        m_masterMind = new ArtificialIntelligenceMasterMind();

        m_masterMind.Initialize(m_scenarioLogic, m_mapDataContainer, f);

        // The map text is released once the AI has it, so a second call gets null unless
        // CreateLogicMap runs again.
        m_mapDataContainer = null;
    }

    public void InitializeAssets()
    {
        // Visuals are built from the logic state, so this must follow CreateScenarioLogic.
        m_mapManager.CreateMapHexCells(m_scenarioLogic.LogicMap);
        m_mapManager.CreateMapMesh(m_scenarioLogic.BattleName, m_scenarioLogic.ScenarioDatas.PlayerFaction);
        m_unitManager.CreateStacks(m_scenarioLogic.Stacks);
        m_unitManager.HideFlagRetreat();

        ResourceManager.Instance.LoadInitIngameResources(m_scenarioLogic);
    }

    /// <summary>
    /// Builds minimal scenario data with one unit at (0, 0), facing SW, with 3 life points.
    /// </summary>
    private ScenarioData InitFakeScenarioData()
    {
        ScenarioData scenarioData = new ScenarioData();
        scenarioData.ExcelId = "WB002S01";

        UnitData unitData = new UnitData();
        unitData.ExcelId = "WB002GRUNUM001";
        unitData.Coordinates = new MapCoordinate(0, 0);
        unitData.Orientation = MapOrientation.SW;
        unitData.CurrentLifePoint = 3;

        scenarioData.UnitsList.Add(unitData);

        return scenarioData;
    }

    public void PlayRandomUnitIdle()
    {
        // Each time the add timer drops below zero, it restarts at 2 to 10 seconds (integer
        // Random.Range(0, 9) gives 0..8) and Stacks.Count / 4 random picks are made. For example,
        // 10 stacks give 2 picks; picks may repeat, and fewer than 4 stacks give none.
        if (m_timerAddInQueue < 0)
        {
            m_timerAddInQueue = UnityEngine.Random.Range(0, 9) + 2;

            for (int i = 0; i < m_scenarioLogic.Stacks.Count / 4; i++)
            {
                int rand = UnityEngine.Random.Range(0, m_scenarioLogic.Stacks.Count);

                // Stacks without a visual object, or whose graphic stack is inactive, are skipped.
                if (m_unitManager.UnitStacks.ContainsKey(m_scenarioLogic.Stacks[rand]))
                {
                    GameObject obj = m_unitManager.UnitStacks[m_scenarioLogic.Stacks[rand]];
                    if (obj.GetComponent<UnitStack>().m_graphicStack.activeSelf == false) // can be deactivate by enstender
                        continue;
                    m_queue.Add(obj);
                }
             }
        }
        else
        {
            m_timerAddInQueue -= Time.deltaTime;
        }

        if (m_queue.Count > 0)
        {
            if(m_timerPlayNextAnimation < 0)
            {
                // The play timer restarts at 2 to 6 seconds.
                m_timerPlayNextAnimation = UnityEngine.Random.Range(0, 5) + 2;

                // Takes entries from the front of the queue, up to two per tick; e.g. with three
                // queued, two are removed and one stays.
                for (int i = 0; i < 2 && i < m_queue.Count; i++)
                {
                    // Random.Range(1, 3) gives 1 or 2, which selects "Anticycling01" or
                    // "Anticycling02".
                    int rand = UnityEngine.Random.Range(1, 3);

                    if (m_queue[0] != null)
                    {
                        EffectManager effect = m_queue[0].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
                        float s = (float)UnityEngine.Random.Range(0f, 1f);
                        // Half the time the animation starts at an offset of 0 to 0.1, otherwise
                        // at 0.1 to 0.6, so stacks do not start in step.
                        float start = s < 0.5f ? UnityEngine.Random.Range(0, 0.1f) : UnityEngine.Random.Range(0.1f, 0.6f);
                        if (!effect.IsAnimate())
                            effect.PlayAnimOnce("Anticycling0" + rand, "Anticycling/Anticycling0" + rand, FxType.None, start);
                    }
                    // The entry is removed even when it was null or already animating, so it is
                    // not retried.
                    m_queue.RemoveAt(0);
                }
            }
            else
            {
                m_timerPlayNextAnimation -= Time.deltaTime;
            }
        }
    }
	
}
