/*
 * Drives an external move-choice engine through DLLWrapper for the stacks of the active faction,
 * and replays each chosen move on a private copy of the scenario. InitIA must run before MoveUnits
 * because it creates the result list that MoveUnits clears. InitializeScenario must also run
 * before MoveUnits because MoveUnits reads the copy's LogicMap. For each stack the order is fixed:
 * FillUnit, then one SendHexagonToIA per candidate hexagon, then Think, whose answer comes back
 * through ref arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GameRules
{
    public class Telveren
    {
        public DLLWrapper m_wrapper = new DLLWrapper();

        /// <summary>
        /// Moves chosen in the last MoveUnits call, each paired with weight 1. The list is cleared
        /// at the start of every call.
        /// </summary>
        public List<KeyValuePair<WBAction, float>> m_resultActionsMove;

        public ScenarioLogic m_originalScenarioLogic;
        /// <summary>
        /// Rebuilt from m_originalScenarioLogic's data with PlayerFaction set to the AI faction.
        /// Chosen moves are executed on this copy, never on the original.
        /// </summary>
        public ScenarioLogic m_scenarioLogicAICopy;
        private WBString.StringContainer m_mapData;
        private ScenarioConstants.Faction m_iaFaction;
        public void InitIA()
        {
            m_wrapper.Init();
            m_resultActionsMove = new List<KeyValuePair<WBAction, float>>();
        }

        public void FreeIA()
        {
            m_wrapper.Free();
        }

        /// <summary>
        /// Classifies one hexagon and sends it under index i. An empty hexagon counts as enemy ZOC
        /// only when enemy ZOC owners exist and the stack's VisibleZocHexagons contains it;
        /// otherwise it counts as ally ZOC if allies own ZOC there, and as Empty if not. An
        /// occupied hexagon is Ally or Enemy by the occupant's faction.
        /// </summary>
        private void SendHexagonToIA(int i, StackLogic stack, ScenarioConstants.Faction IAFaction, HexagonLogic hexagon)
        {
            HexagonIAState ennemyState = HexagonIAState.Invalid;
            // Hex state
            if (hexagon.StackLogic == null)
            {
                ennemyState = HexagonIAState.Empty;
                if(IAFaction == ScenarioConstants.Faction.Blue)
                {
                    if(hexagon.stackLogicZocOwnerRed != null && hexagon.stackLogicZocOwnerRed.Count > 0 && stack.VisibleZocHexagons.Contains(hexagon))
                    {
                        ennemyState = HexagonIAState.EnemyZoc;
                    } else if(hexagon.stackLogicZocOwnerBlue != null && hexagon.stackLogicZocOwnerBlue.Count > 0)
                    {
                        ennemyState = HexagonIAState.AllyZoc;
                    }
                }else if(IAFaction == ScenarioConstants.Faction.Red)
                {
                    if(hexagon.stackLogicZocOwnerBlue != null && hexagon.stackLogicZocOwnerBlue.Count > 0 && stack.VisibleZocHexagons.Contains(hexagon))
                    {
                        ennemyState = HexagonIAState.EnemyZoc;
                    }else if(hexagon.stackLogicZocOwnerRed != null && hexagon.stackLogicZocOwnerRed.Count > 0)
                    {
                        ennemyState = HexagonIAState.AllyZoc;
                    }
                }
            }
            else
            {
                if (hexagon.StackLogic.GetStackFaction() == IAFaction)
                {
                    ennemyState = HexagonIAState.Ally;
                }
                else
                {
                    ennemyState = HexagonIAState.Enemy;
                }
            }
            m_wrapper.FillHexagon(i, hexagon.m_gridCoordinates.m_x, hexagon.m_gridCoordinates.m_y, (int)ennemyState);
            WBDebug.Log("Hexagon " + i + ", coords : " + hexagon.m_gridCoordinates.PrintString() + ", state : " + ennemyState);
        }

        /// <summary>
        /// Every FillUnit gets the same target point: the grid coordinates of stacks not of the
        /// active faction, combined with Add and then divided by their count. With no such stacks,
        /// the first stack's hexagon is used; with no stacks at all, stacks[0] throws.
        /// </summary>
        public void MoveUnits(ScenarioLogic scenarioLogic)
        {

            // Rebuilds the AI copy from the current data but reuses the previous copy's LogicMap,
            // so the map is not rebuilt from m_mapData.
            CreateScenarioCopy(m_scenarioLogicAICopy.LogicMap);
            m_resultActionsMove.Clear();
            ScenarioConstants.Faction playerFaction = scenarioLogic.ScenarioDatas.ActiveFaction;
            List<StackLogic> stacks = new List<StackLogic>();
            stacks.AddRange(scenarioLogic.Stacks);
            MapCoordinate destination = new MapCoordinate();
            int stackCount = 0;
            foreach (StackLogic stack in stacks)
            {
                if (playerFaction != stack.GetStackFaction())
                {
                    destination.Add(stack.CurrentOccupiedHexagon.m_gridCoordinates);
                    ++stackCount;
                }
            }
            if (stackCount != 0)
            {
                destination.Divide(stackCount);
            }
            else
            {
                destination = stacks[0].CurrentOccupiedHexagon.m_gridCoordinates;
            }
            WBDebug.Log("Destination : " + destination.PrintString()) ;
            foreach (StackLogic stack in stacks)
            {


                if (playerFaction == stack.GetStackFaction())
                {
                    // Available hexagons must be computed before their count is passed to FillUnit
                    // and before they are sent.
                    stack.ComputeAvailableHexagons();

                    // The unit id is the integer parsed from the first unit's ExcelId from index
                    // 11 onward. The last argument counts the hexagons sent next: for example, 5
                    // available plus 2 ZOC hexagons sends 7, indexed 0 to 6.
                    m_wrapper.FillUnit(Convert.ToInt32(stack.Units[0].ExcelId.Substring(11)), stack.GetStackTotalLifePoints(), stack.GetStackTotalLifePointsMax(), stack.GetMovementPoints(), stack.GetAttackPoints(), stack.GetDefensePoints(), 1, destination.m_x, destination.m_y, stack.AvailablesHexagons.Count + stack.VisibleZocHexagons.Count);
                    WBDebug.Log("Stack : " + stack.Units[0].ExcelId + ", available hexagons : " + (stack.AvailablesHexagons.Count + stack.VisibleZocHexagons.Count));
                    int i = 0;
                    foreach (HexagonLogic hexagon in stack.AvailablesHexagons)
                    {
                        SendHexagonToIA(i, stack, playerFaction, hexagon);
                        ++i;
                    }
                    // ZOC hexagons continue numbering after the available ones, so the indexes
                    // form one range matching the count given to FillUnit.
                    foreach (HexagonLogic hexagon in stack.VisibleZocHexagons)
                    {
                        SendHexagonToIA(i, stack, playerFaction, hexagon);
                        ++i;
                    }
                    int choice = 0;
                    MapCoordinate coords = new MapCoordinate();
                    m_wrapper.Think(ref choice, ref coords.m_x, ref coords.m_y);
                    WBDebug.Log("Choice : " + choice + " coords : " + coords.PrintString());

                    // Only a choice of 1 produces an action: every unit of the stack moves to the
                    // coordinates Think returned, on the AI copy.
                    if (choice == 1)
                    {
                        // Add move action
                        List<string> unitsId = new List<string>();
                        unitsId.AddRange(stack.Units.Select(unit => unit.ExcelId));
                        MoveAction moveAction = new MoveAction(coords, unitsId, 0);
                        bool result = moveAction.ExecuteAction(m_scenarioLogicAICopy);
                        m_resultActionsMove.Add(new KeyValuePair<WBAction, float>(moveAction, 1F));
                    }
                }
            }

        }

        /// <summary>
        /// With logicMap null, the copy starts from the stored map data and the flag is false.
        /// Otherwise the given LogicMap is passed with null map data and the flag true.
        /// </summary>
        private void CreateScenarioCopy(MapLogic logicMap)
        {
            m_scenarioLogicAICopy = new ScenarioLogic();
            // Create a copy of the current scenario
            ScenarioData scenarioDataCopy = new ScenarioData(m_originalScenarioLogic.ScenarioDatas);
            scenarioDataCopy.PlayerFaction = m_iaFaction;
            m_scenarioLogicAICopy.StartSavedGame(scenarioDataCopy, m_originalScenarioLogic.ParametersData, (logicMap != null ? null : m_mapData), logicMap != null ? true : false, logicMap);
        }


        /// <summary>
        /// Stores the scenario, faction and map data, then builds the first AI copy from the map
        /// data, since no LogicMap exists yet.
        /// </summary>
        public void InitializeScenario(ScenarioLogic scenarioLogic, WBString.StringContainer mapData, ScenarioConstants.Faction iaFaction)
        {
            m_originalScenarioLogic = scenarioLogic;
            m_iaFaction = iaFaction;
            m_mapData = mapData;
            CreateScenarioCopy(null);
        }

    }
}
