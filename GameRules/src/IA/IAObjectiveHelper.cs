/*
 * Builds and scores objectives for the computer-controlled side. GetScenarioObjectives merges a
 * supplied objective list with the scenario's occupation objectives. It first prunes checkpoints
 * that no longer fit the player's controlled zone, then skips occupation objectives held back
 * until a given turn. GetBestSwappingHexagon weighs each neighbor of an objective hexagon by
 * orientation and unit health, relying on CanUnitReachObjectiveAfterSwapping, which briefly moves
 * a unit on the live map and puts it back. IADefenseObjectiveSide builds the hexes of one defense
 * side and scores hexes; the scores live in one static cache keyed only by coordinate, shared by
 * every side and emptied by ResetInterestCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    /// <summary>
    /// Stateless helpers; every method reads or temporarily alters the ScenarioLogic map passed in,
    /// so callers must not run them concurrently on the same scenario.
    /// </summary>
    public static class IAObjectiveHelper
    {
        /// <summary>
        /// Remove checkpoint objectives that are no longer relevant given the player's controlled zone, and add all scenario objectives of the map.
        /// </summary>
        public static List<IAObjective> GetScenarioObjectives(ScenarioLogic scenarioLogic, List<IAObjective> excelObjectives, ObjectiveType objType, Dictionary<MapCoordinate, int> ignoreObjectivesUntilTurn, Dictionary<MapCoordinate, int> alwaysIgnoreObjectivesUntilTurn)
        {
            // The caller's excelObjectives list is modified in place (checkpoints are removed from
            // it), while the returned list is a new one holding the survivors followed by one
            // entry per kept scenario objective.
            List<IAObjective> newObjectiveList = new List<IAObjective>();

            // Remove all checkpoints we are not interested in
            for (int i = excelObjectives.Count - 1; i >= 0; i--)
            {
                // Walking backward keeps removals from shifting items not yet visited. Attack
                // checkpoints are dropped once the player controls their coordinate; defense
                // checkpoints are dropped while the player does not control it. Objectives of any
                // other type are always kept.
                if (excelObjectives[i].m_objectiveType == ObjectiveType.AttackObjectiveCheckpoint)
                {
                    if (scenarioLogic.GetPlayerControledZone().Contains(excelObjectives[i].m_coordinate))
                    {
                        excelObjectives.Remove(excelObjectives[i]);
                    }
                }
                else if (excelObjectives[i].m_objectiveType == ObjectiveType.DefenseObjectiveCheckpoint)
                {
                    if (!scenarioLogic.GetPlayerControledZone().Contains(excelObjectives[i].m_coordinate))
                    {
                        excelObjectives.Remove(excelObjectives[i]);
                    }
                }
            }

            // Add IAObjectives from excel file (already contains IAObjective defined for the faction)
            newObjectiveList.AddRange(excelObjectives);
            // Add all objectives from scenario
            foreach (ScenarioLogic.OccupationObjectif currentObjective in scenarioLogic.OccupationObjectifs)
            {
                // The first rule skips an objective only when all four hold: the coordinate is
                // listed, the current turn is below the listed turn, the active faction controls
                // it, and no other-faction stack is within two rings. Example: listed turn 5,
                // current turn 3, held and quiet, so it is skipped; at turn 5 it is added again.
                // Short-circuiting means the neighborhood scan, and its log line, only runs when
                // the first three pass.
                if (ignoreObjectivesUntilTurn != null && ignoreObjectivesUntilTurn.ContainsKey(currentObjective.coordinate)
                    && scenarioLogic.ScenarioDatas.CurrentTurn < ignoreObjectivesUntilTurn[currentObjective.coordinate]
                    && scenarioLogic.GetFactionControledZone(scenarioLogic.ScenarioDatas.ActiveFaction).Contains(currentObjective.coordinate)
                    && !HasCloseEnemyAround(scenarioLogic, currentObjective.coordinate, scenarioLogic.ScenarioDatas.ActiveFaction))
                {
                    WBDebug.Log("GetScenarioObjectives> Ignoring objective : " + currentObjective.coordinate.PrintString());
                    continue;
                }
                else if (alwaysIgnoreObjectivesUntilTurn != null && alwaysIgnoreObjectivesUntilTurn.ContainsKey(currentObjective.coordinate)
                    && scenarioLogic.ScenarioDatas.CurrentTurn < alwaysIgnoreObjectivesUntilTurn[currentObjective.coordinate])
                {
                    WBDebug.Log("GetScenarioObjectives> Ignoring objective : " + currentObjective.coordinate.PrintString());
                    continue;
                }

                // Compute priority of the scenario objective (base on level of victory points gained).
                float priority = currentObjective.VPBlueEndPoints + currentObjective.VPRedEndPoints + currentObjective.VPBluePerTurn + currentObjective.VPRedPerTurn;
                newObjectiveList.Add(new IAObjective(objType, currentObjective.coordinate, priority));
            }
            return newObjectiveList;
        }
        /// <summary>
        /// Scans rings 1 and 2 around the coordinate, not the hexagon itself, and returns true at
        /// the first stack whose faction differs from the one given, so any other faction counts as
        /// an enemy. Off-map coordinates return a null hexagon and are skipped.
        /// </summary>
        public static bool HasCloseEnemyAround(ScenarioLogic scenarioLogic, MapCoordinate mapCoordinate, ScenarioConstants.Faction faction)
        {
            int radius = 2;
            for (int i = 1; i <= radius; ++i)
            {
                List<MapCoordinate> ringCoordinates = mapCoordinate.GetRingCoordinates(i);
                foreach (MapCoordinate coord in ringCoordinates)
                {
                    HexagonLogic currentHexa = scenarioLogic.LogicMap.GetHexagonByGridCoord(coord);
                    if (currentHexa != null && currentHexa.StackLogic != null && currentHexa.StackLogic.GetStackFaction() != faction)
                    {
                        WBDebug.Log("GetScenarioObjectives> Objective : " + mapCoordinate.PrintString() + " NOT IGNORED BECAUSE OF ENEMY PROXIMITY");
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Only the first objective at the coordinate decides: if that one is a checkpoint the
        /// answer is false even when a later entry at the same coordinate is a scenario objective.
        /// No match returns false.
        /// </summary>
        public static bool IsMainObjective(MapCoordinate hexagonCoordinates, List<IAObjective> scenarioObjectives)
        {
            foreach (IAObjective obj in scenarioObjectives)
            {
                if (obj.m_coordinate == hexagonCoordinates)
                {
                    return obj.m_objectiveType == ObjectiveType.AttackObjectiveScenario || obj.m_objectiveType == ObjectiveType.DefenseObjectiveScenario;
                }
            }
            return false;
        }

        /// <summary>
        /// Picks the neighbor of objectiveHexagon to which unitToSwapWith should step aside so the
        /// unit with swappingUnitExcelId can enter, or returns null when no neighbor qualifies.
        /// objectiveHexagon must hold a stack, since its StackLogic is read immediately.
        /// </summary>
        public static HexagonLogic GetBestSwappingHexagon(ScenarioLogic scenarioLogic, string swappingUnitExcelId, HexagonLogic objectiveHexagon, UnitData unitToSwapWith, ScenarioConstants.Faction faction, MapOrientation defenseOrientation, List<IAObjective> defenseObjectives)
        {
                bool isSafeForUnitToStay = false;
                // A unit is treated as able to stay when it has at least 75% of its base life
                // points, e.g. base 8 needs 6 or more.
                if (unitToSwapWith.CurrentLifePoint >= (0.75f * objectiveHexagon.StackLogic.GetBaseLifePoints(unitToSwapWith)))
                {
                    isSafeForUnitToStay = true;
                }

                //build possible swaping coefficients
                float[] possibleCoefficients;
                // Each array holds one weight per neighbor orientation index 0 to 5, peaking at 2
                // and falling to 0 three places away. For the same orientation, the weakened and
                // healthy arrays put their peaks at opposite indices; for N a healthy unit favours
                // index 0 and a weakened one index 3. Any other orientation gives all zeros, so
                // every candidate ties.
                switch (defenseOrientation)
                {
                    case MapOrientation.N:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { 0f, .5f, 1, 2, 1, .5f };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { 2, 1, .5f, 0, .5f, 1 };
                        }
                        break;
                    case MapOrientation.NE:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { .5f, 0, .5f, 1, 2, 1 };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { 1, 2, 1, .5f, 0, .5f };
                        }
                        break;
                    case MapOrientation.SE:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { 1, .5f, 0, .5f, 1, 2 };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { .5f, 1, 2, 1, .5f, 0 };
                        }
                        break;
                    case MapOrientation.S:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { 2, 1, .5f, 0, .5f, 1 };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { 0, .5f, 1, 2, 1, .5f };
                        }
                        break;
                    case MapOrientation.SW:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { 1, 2, 1, .5f, 0, .5f };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { .5f, 0, .5f, 1, 2, 1 };
                        }
                        break;
                    case MapOrientation.NW:
                        if (!isSafeForUnitToStay)
                        {
                            possibleCoefficients = new float[] { .5f, 1, 2, 1, .5f, 0 };
                        }
                        else
                        {
                            possibleCoefficients = new float[] { 1, .5f, 0, .5f, 1, 2 };
                        }
                        break;
                    default:
                        possibleCoefficients = new float[6];
                        break;
                }

                // evaluate the best swapping hexagon
                Dictionary<HexagonLogic, float> possibleHexa = new Dictionary<HexagonLogic, float>(); //init a list of canditate hexagon with orientation ponderation
                // A neighbor becomes a candidate only if the unit can reach it, it is not a main
                // defense objective, and it is either empty or a same-faction stack with room;
                // stacks of any other faction are never chosen.
                foreach (NeighborHexagonLink neighborLink in objectiveHexagon.m_neighbors)
                {
                    if (neighborLink != null)
                    {
                        HexagonLogic currentHexa = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighborLink.neighborCoordinate);
                        // A stack is rebuilt for each neighbor and its selection narrowed to
                        // unitToSwapWith alone, so the reach test measures that single unit's
                        // movement rather than its whole stack's.
                        StackLogic unitToSwapWithStack = scenarioLogic.GetStackFromUnitsList(unitToSwapWith.ExcelId); //recreate a stack from the UnitData (do not keep original reference)
                        unitToSwapWithStack.SelectedUnits.Clear();
                        unitToSwapWithStack.SelectedUnits.Add(unitToSwapWith);

                        if (unitToSwapWithStack.CanReachWithMovement(currentHexa,false))//test if we can reach the child node
                        {
                            //test so that we won't swap with a main defense objective
                            bool objectiveTooClose = IsMainObjective(currentHexa.m_gridCoordinates, defenseObjectives);

                            if (!objectiveTooClose)
                            {
                                if (currentHexa.StackLogic == null)
                                {
                                    //swapping on an empty hexagon is always ok !
                                    if (CanUnitReachObjectiveAfterSwapping(scenarioLogic, swappingUnitExcelId, unitToSwapWith, objectiveHexagon, currentHexa))
                                    {
                                        possibleHexa.Add(currentHexa, possibleCoefficients[(int)(byte)neighborLink.orientation]);
                                    }
                                }
                                else
                                {
                                    //if there is a stack on the hexagon, swap ONLY IF the friendly status is considered defensive
                                    if (currentHexa.StackLogic.GetStackFaction() == faction)
                                    {
                                        //test if there are not too much units on that hexa
                                        // don't use GetWeight to avoid comparing to the scenario stack limit!

                                        //compute the currentStack weight + your units weight
                                        int stackWeight = 0;
                                        // Weights are summed per unit here instead of taking the
                                        // stack's overall weight, and compared against the
                                        // faction's stack limit. Example: units of weight 2 and 3
                                        // plus a swapped unit of 2 give 7, accepted when the limit
                                        // is 8.
                                        foreach (UnitData u in currentHexa.StackLogic.Units)
                                        {
                                            stackWeight += currentHexa.StackLogic.GetUnitWeight(u);
                                        }
                                        //compare stack weight + unitToSwapWithWeight + unitToBeSwapped
                                        if ((currentHexa.StackLogic == null || objectiveHexagon.StackLogic.GetUnitWeight(unitToSwapWith) + stackWeight <= scenarioLogic.GetMaxStackLimitForFaction(faction)) && CanUnitReachObjectiveAfterSwapping(scenarioLogic, swappingUnitExcelId, unitToSwapWith, objectiveHexagon, currentHexa))
                                        {
                                            possibleHexa.Add(currentHexa, possibleCoefficients[(int)(byte)neighborLink.orientation]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }//endforeach(Neighbors)

                //after retrieving the coefficient, select the hexagon having the highest coefficient
                HexagonLogic bestHexaOriented = null;
                // Starting below zero lets a candidate weighted 0 still be returned. The strict
                // comparison keeps the first of tied candidates in the dictionary's enumeration
                // order.
                float best = -1;
                foreach (HexagonLogic i in possibleHexa.Keys)
                {
                    if (possibleHexa[i] > best)
                    {
                        bestHexaOriented = i;
                        best = possibleHexa[i];
                    }
                }
                return bestHexaOriented;
        }

        /// <summary>
        /// Simulates the swap on the real map: takes the unit out of the objective stack, places it
        /// on hexagonToSwapOn (creating a stack if the hexagon was empty), tests whether the
        /// swapping unit can now reach the objective, then undoes the move. The reach test must run
        /// between the two moves, because it reads the map while the unit is absent from the
        /// objective. The unit is re-added at the end of the objective's Units list, so unit order
        /// there can change.
        /// </summary>
        public static bool CanUnitReachObjectiveAfterSwapping(ScenarioLogic scenarioLogic, string swappingUnitExcelId, UnitData unitToSwapwith, HexagonLogic objectiveHexagon, HexagonLogic hexagonToSwapOn)
        {
            //perform temporary switching before trying to reach objective

            //remove unit
            objectiveHexagon.StackLogic.Units.Remove(unitToSwapwith);
            //add it at unitToSwapWith position
            if (hexagonToSwapOn.StackLogic == null)
            {
                // A stack created only for the test is removed again below once the unit leaves,
                // so an empty hexagon ends up with a null StackLogic as before.
                hexagonToSwapOn.StackLogic = new StackLogic(scenarioLogic, hexagonToSwapOn);
            }
            hexagonToSwapOn.StackLogic.Units.Add(unitToSwapwith);


            //create dummy stack
            StackLogic sl1 = scenarioLogic.GetStackFromUnitsList(swappingUnitExcelId);
            //try to reach objective
            bool canReachNewObjective = sl1.CanReachWithMovement(objectiveHexagon,false);


            //perform virtual give-back of unitToSwapWith (without removing dummy stack)
            objectiveHexagon.StackLogic.Units.Add(unitToSwapwith);
            hexagonToSwapOn.StackLogic.Units.Remove(unitToSwapwith);
            //check if empty stack
            if (hexagonToSwapOn.StackLogic.Units.Count < 1)
            {
                hexagonToSwapOn.StackLogic = null;
            }

            return canReachNewObjective;
        }
    }

    /// <summary>
    /// One side of a defensive position: a center coordinate, a direction relative to the front,
    /// and the hexes that side covers, plus scoring of hexes for defense and utility.
    /// </summary>
    public class IADefenseObjectiveSide
    {
        MapCoordinate m_sideCenter;
        List<MapCoordinate> m_sideCoordinates;
        DefenseSideDirection m_sideDirection;
        float m_sideModifier;
        ScenarioLogic m_scenarioLogic;

        //
        //  ============== STATIC MEMBERS =====================
        //
        static List<int> sideLeft = new List<int>() { 4, 5 };
        /// <summary>
        /// Orientation offsets added to the front orientation modulo 6: front uses 0, rear 3, right
        /// 1 and 2, left 4 and 5.
        /// </summary>
        static List<int> sideRight = new List<int>() { 1, 2 };
        static List<int> sideFront = new List<int>() { 0 };
        static List<int> sideRear = new List<int>() { 3 };

        // Defines the ideal defense terrains
        static Dictionary<TerrainTypes, float> m_terrainDefenseInterest = new Dictionary<TerrainTypes, float>()
        {
            { TerrainTypes.terrain4, 0 },
            { TerrainTypes.terrain1, 0 },
            { TerrainTypes.terrain10, 0.5f },
            { TerrainTypes.terrain11, 1 },
            { TerrainTypes.terrain3, 0.5f },
            { TerrainTypes.terrain8, 1 },
            { TerrainTypes.none, 0 },
            { TerrainTypes.terrain7, 0.5f },
            { TerrainTypes.terrain6, 0 },
            { TerrainTypes.terrain2, 0 },
            { TerrainTypes.terrain5, 0 },
            { TerrainTypes.terrain9, 0 }
        };
        /// <summary>
        /// Infrastructure values are summed over all six neighbor links of a hexagon. Every lookup
        /// in these tables uses the indexer, so an enum value missing from a table throws when a
        /// hexagon uses it.
        /// </summary>
        static Dictionary<InfrastructureTypes, float> m_infraUtilityInterest = new Dictionary<InfrastructureTypes, float>()
        {
            { InfrastructureTypes.none, 0 },
            { InfrastructureTypes.infra1, 0.1f },
            { InfrastructureTypes.infra2, 0.05f },
            { InfrastructureTypes.infra3, 0 },
            { InfrastructureTypes.infra4, 0 }
        };
        // Defines the ideal defense separators
        static Dictionary<SeparatorTypes, float> m_separatorDefenseInterest = new Dictionary<SeparatorTypes, float>()
        {
            { SeparatorTypes.none, 0 },
            { SeparatorTypes.separator1, 0.5f },
            { SeparatorTypes.separator3, 0.5f },
            { SeparatorTypes.separator2, 0.5f },
            { SeparatorTypes.separator4, 0.5f }
        };
        // Defines the ideal defense elevation
        static Dictionary<Elevation, float> m_elevationDefenseInterest = new Dictionary<Elevation, float>()
        {
            { Elevation.ground, 0 },
            { Elevation.level1, 0.5f },
            { Elevation.level2, 1 },
            { Elevation.level3, 1.5f }
        };

        public DefenseSideDirection SideDirection { get { return m_sideDirection; } }
        public List<MapCoordinate> SideCoordinates { get { return m_sideCoordinates; } }
        public float SideModifier { get { return m_sideModifier; } set { m_sideModifier = value; } }

        /// <summary>
        /// SideCoordinates stays empty until GenerateSideCoordinates or ChangeSideCenter runs.
        /// </summary>
        public IADefenseObjectiveSide(ScenarioLogic scenarioLogic, MapCoordinate sideCenter, float sideModifier, DefenseSideDirection sideDirection)
        {
            m_scenarioLogic = scenarioLogic;
            m_sideCenter = sideCenter;
            m_sideModifier = sideModifier;
            m_sideDirection = sideDirection;
            m_sideCoordinates = new List<MapCoordinate>();
        }

        /// <summary>
        /// Populate the List m_sideCoordinates with all the coordinates
        /// as a function of the orientation and the center of the side
        /// </summary>
        /// <param name="frontSideDirection"></param>
        public void GenerateSideCoordinates(MapOrientation frontSideDirection)
        {
            m_sideCoordinates.Clear();

            // A Center side is just its center. Other sides never contain the center itself, only
            // hexes reached by stepping away from it.
            if (m_sideDirection == DefenseSideDirection.Center)
            {
                m_sideCoordinates.Add(m_sideCenter);
            }
            else
            {
                // A direction matching none of the branches leaves the offset list empty, so the
                // side ends up with no coordinates.
                List<int> targetIntList = new List<int>();
                if (m_sideDirection == DefenseSideDirection.Left)
                {
                    targetIntList = sideLeft;
                }
                else if (m_sideDirection == DefenseSideDirection.Right)
                {
                    targetIntList = sideRight;
                }
                else if (m_sideDirection == DefenseSideDirection.Front)
                {
                    targetIntList = sideFront;
                }
                else if (m_sideDirection == DefenseSideDirection.Rear)
                {
                    targetIntList = sideRear;
                }

                // Walks outward at most two steps, following only this side's offsets. Example,
                // Right side with front 0: two hexes at one step, and three at two steps, because
                // offsets 1 then 2 and 2 then 1 land on the same hex, so 5 coordinates in all.
                int maxDistance = 2;

                // Avoid recusion to Stack overflow
                Stack<MapCoordinate> toTestCoords = new Stack<MapCoordinate>();
                Stack<int> toTestDistances = new Stack<int>();
                toTestCoords.Push(m_sideCenter);
                toTestDistances.Push(0);

                while (toTestCoords.Count > 0)
                {
                    MapCoordinate currentCoord = toTestCoords.Pop();
                    int currentDist = toTestDistances.Pop();
                    foreach(int i in targetIntList)
                    {
                        // The offset turns relative to the front and wraps around, e.g. front 5
                        // with offset 2 gives direction 1.
                        int targetOrientationInt = ((byte)frontSideDirection + i) % 6;
                        MapCoordinate nextCoord = currentCoord.GetNeighborCoordinate(targetOrientationInt);
                        // Contains uses MapCoordinate equality, so a hex reached by two routes is
                        // stored and expanded only once.
                        if (!m_sideCoordinates.Contains(nextCoord) && currentDist < maxDistance)
                        {
                            m_sideCoordinates.Add(nextCoord);
                            toTestCoords.Push(nextCoord);
                            toTestDistances.Push(currentDist + 1);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Regenerates the side coordinates around the new center. Cached interest entries are not
        /// touched, so their m_isSpaced keeps the value computed against whatever center first
        /// filled them.
        /// </summary>
        public void ChangeSideCenter(MapCoordinate newSideCenter, MapOrientation sideDirection)
        {
            m_sideCenter = newSideCenter;
            GenerateSideCoordinates( sideDirection );
        }

        /// <summary>
        /// Return true if the coordinates is part of this Side coordinates
        /// </summary>
        /// <param name="toTestCoord"></param>
        /// <returns></returns>
        public bool IsFromThisSide(MapCoordinate toTestCoord)
        {
            return m_sideCoordinates.Contains(toTestCoord);
        }

        /// <summary>
        /// One dictionary for every IADefenseObjectiveSide, keyed only by coordinate; the getter
        /// recreates it lazily after ResetInterestCache sets it to null.
        /// </summary>
        static Dictionary<MapCoordinate, DefenseObjectiveCacheInformations> m_hexagonDefenseAndUtilityInterest;
        public static Dictionary<MapCoordinate, DefenseObjectiveCacheInformations> HexagonDefenseAndUtilityInterest
        {
            get
            {
                if (m_hexagonDefenseAndUtilityInterest == null)
                {
                    m_hexagonDefenseAndUtilityInterest = new Dictionary<MapCoordinate, DefenseObjectiveCacheInformations>();
                }
                return m_hexagonDefenseAndUtilityInterest;
            }
        }

        public static void ResetInterestCache()
        {
            if (HexagonDefenseAndUtilityInterest != null)
            {
                HexagonDefenseAndUtilityInterest.Clear();
                m_hexagonDefenseAndUtilityInterest = null;
            }
        }
        /// <summary>
        /// Clears only the per-stack movement flags of each cached entry; defense and utility
        /// scores survive until ResetInterestCache.
        /// </summary>
        public static void ResetPossibleMovementCache()
        {
            foreach(KeyValuePair<MapCoordinate, DefenseObjectiveCacheInformations> kvp in HexagonDefenseAndUtilityInterest)
            {
                kvp.Value.m_possibleStackMovement.Clear();
            }
        }

        /// <summary>
        /// The first request for a coordinate computes and stores an entry; later requests return
        /// that same stored object whatever orientation or side asks, so the first caller's
        /// orientation and side center fix the values. Defense interest is offset by 2, so with the
        /// non-negative tables it is at least 2, e.g. terrain11 (1) plus level2 (1) plus a front
        /// separator (0.5) stores 4.5.
        /// </summary>
        public DefenseObjectiveCacheInformations GetInterest(MapCoordinate coord, MapOrientation orientation)
        {
            DefenseObjectiveCacheInformations doci = new DefenseObjectiveCacheInformations();
            if (!HexagonDefenseAndUtilityInterest.ContainsKey(coord))
            {
                HexagonDefenseAndUtilityInterest.Add(coord, doci);
                doci.m_defenseInterest = 2f + ComputeDefenseInterest(coord, orientation);
                doci.m_utilityInterest = ComputeUtilityInterest(coord);
                doci.m_isSpaced = coord.DistanceTo(m_sideCenter) > 1f;
            }
            doci = HexagonDefenseAndUtilityInterest[coord];
            return doci;
        }


        /// <summary>
        /// Sums terrain, elevation and separator values, with the front edge at full weight and
        /// both flanking edges at half. The largest possible score is 1 + 1.5 + 0.5 + 0.25 + 0.25 =
        /// 3.5. The hexagon must exist, as it is dereferenced directly.
        /// </summary>
        public float ComputeDefenseInterest(MapCoordinate coord, MapOrientation orientation)
        {
            float ret = 0f;
            HexagonLogic hexaDef = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(coord);

            //compute terrain defence modifier
            ret += m_terrainDefenseInterest[hexaDef.m_terrainType];

            //compute elevation defence modifier
            ret += m_elevationDefenseInterest[hexaDef.m_elevation];


            //compute separators defence modifier
            SeparatorTypes frontSide = hexaDef.GetNeighborLinkByGridCoords(coord.GetNeighborCoordinate((byte)orientation)).separatorType;
            // Right is the next orientation and left the previous one with wraparound, e.g.
            // orientation 0 gives right 1 and left 5.
            SeparatorTypes rightSide = hexaDef.GetNeighborLinkByGridCoords(coord.GetNeighborCoordinate(((byte)orientation + 1) % 6)).separatorType;
            SeparatorTypes leftSide = hexaDef.GetNeighborLinkByGridCoords(coord.GetNeighborCoordinate(((byte)orientation + 5) % 6)).separatorType;
            ret += m_separatorDefenseInterest[frontSide] * 1.0f;
            ret += m_separatorDefenseInterest[rightSide] * 0.5f;
            ret += m_separatorDefenseInterest[leftSide] * 0.5f;

            return ret;
        }

        /// <summary>
        /// Adds the infrastructure value of every neighbor link, e.g. two links of infra1 and one
        /// of infra2 give 0.1 + 0.1 + 0.05 = 0.25.
        /// </summary>
        public float ComputeUtilityInterest(MapCoordinate coord)
        {
            float ret = 0f;
            HexagonLogic hexaDef = m_scenarioLogic.LogicMap.GetHexagonByGridCoord(coord);

            foreach (NeighborHexagonLink link in hexaDef.m_neighbors)
            {
                // compute infrastructure utility modifier
                ret += m_infraUtilityInterest[link.infrastructureType];
            }

            return ret;
        }
        
    }
    /// <summary>
    /// Cached per-coordinate scores filled by GetInterest; the movement dictionary is created here
    /// so it exists from construction and can be cleared by ResetPossibleMovementCache.
    /// </summary>
    public class DefenseObjectiveCacheInformations
    {
        public float m_defenseInterest;
        public float m_utilityInterest;
        public bool m_isSpaced;
        public Dictionary<StackLogic, bool> m_possibleStackMovement;

        public DefenseObjectiveCacheInformations()
        {
            m_possibleStackMovement = new Dictionary<StackLogic, bool>();
        }
    }
}
