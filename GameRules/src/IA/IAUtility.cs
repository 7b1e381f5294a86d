using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    public class IAUtility
    {
        public static int AUTOMATIC_DIVISION_ID = 0;

        public static void RemoveAlreadyMovedStacks(List<StackLogic> stacks)
        {
            for (int i = stacks.Count - 1; i >= 0; i--)
            {
                StackLogic currentStack = stacks[i];
                if (currentStack.Units.Find(unit => unit.m_unitImpulsionData.HasMove) != null)
                {
                    stacks.Remove(currentStack);
                }
            }
        }

        /// <summary>
        /// Returns the direction from the objective toward the enemies' barycentre. When no usable
        /// line exists, it falls back to the mean direction of the first five enemies that are
        /// adjacent to the objective.
        /// </summary>
        public static MapOrientation GetDefenseOrientation(List<StackLogic> enemies, MapCoordinate objective)
        {
            StackLogic.StackShortestDistanceComparer comparer = new StackLogic.StackShortestDistanceComparer();
            comparer.m_destination = objective;
            int stackNum = 5;   // use x stack to determine best orientation, not all

            // Takes the first five enemies in list order. The comparer above is never used to sort
            // them.
            List<StackLogic> firstStacks = enemies.GetRange(0, Math.Min(enemies.Count, stackNum));
            MapCoordinate deployCoord = StackLogic.GetBariCenter(enemies);

            List<List<MapCoordinate>> line = objective.LineToNeighbor(deployCoord);
            // The answer is the direction of the second hex on the line, which is the first step
            // away from the objective.
            if (line.Count > 1 && line[1].Count > 0) // In either expection, don't try to use LineTo
            {
                return objective.GetDirection(line[1][0]);
            }
            else
            {
                float meanKeyInt = 0;
                int count = 0;
                for(int j = 0; j < firstStacks.Count; j++)
                {
                    StackLogic curStack = firstStacks[j];

                    for(int i = 0; i < 6; i++)
                    {
                        if(curStack.GetCoordinates() == objective.GetNeighborCoordinate(i))
                        {
                            meanKeyInt += i;
                            count++;
                        }
                    }
                }
                // When no enemy is adjacent, count is 0 and the float division gives NaN, so the
                // cast result is not meaningful. The clamp keeps the value between 0 and 5.
                // Averaging direction indices means neighbours 0 and 5 give 2, which does not lie
                // between them.
                int meanKey = (int)(meanKeyInt / count);
                meanKey = Math.Min(meanKey, 5);
                meanKey = Math.Max(meanKey, 0);

                return (MapOrientation)(byte)meanKey;
            }
        }

        /// <summary>
        /// Adds the enemy stack on the hex itself and on each neighbour, and only if it is
        /// targetable. Stacks already in the list are not added again.
        /// </summary>
        public static void AddNeighborEnemy(HexagonLogic hexagon, List<StackLogic> enemyList, ScenarioLogic scenarioLogic)
        {
            // Add current hexagon enemy if exist
            if (hexagon.StackLogic != null && hexagon.StackLogic.IsEnemyStack() && !enemyList.Contains(hexagon.StackLogic) && hexagon.StackLogic.ScenarioLogic.IsTargetableHexagon(hexagon))
                enemyList.Add(hexagon.StackLogic);

            // Add neighbor ennemies
            foreach (NeighborHexagonLink neighbor in hexagon.m_neighbors)
            {
                HexagonLogic neighborer = scenarioLogic.LogicMap.GetHexagonByGridCoord(neighbor.neighborCoordinate);
                if (neighborer != null && neighborer.StackLogic != null && neighborer.StackLogic.IsEnemyStack() && !enemyList.Contains(neighborer.StackLogic) && neighborer.StackLogic.ScenarioLogic.IsTargetableHexagon(neighborer))
                    enemyList.Add(neighborer.StackLogic);
            }
        }

        /// <summary>
        /// IsLowRisk - returns false when enough enemies within range can reach the objective; results are cached in the risk dictionary
        /// </summary>
        public static bool IsLowRisk(Dictionary<MapCoordinate, bool> riskDictionary, MapCoordinate objectiveCoord, ScenarioLogic scenarioLogic, float rangeToTest = 10, float objectiveAllyRange = 3, int canReachMaxUnits = 1)
        {
            if (riskDictionary != null)
            {
                //for objective coord not seen yet
                if (!riskDictionary.ContainsKey(objectiveCoord))
                {
                    // Get enemies stack sorted by their distance
                    List<StackLogic> enemyStackList = scenarioLogic.GetStacks(StackGetterFlags.Enemy);
                    StackLogic.StackShortestDistanceComparer comparer = new StackLogic.StackShortestDistanceComparer();
                    comparer.m_destination = objectiveCoord;
                    // Sorting by distance lets the counting loop stop at the first enemy outside
                    // rangeToTest.
                    enemyStackList.Sort(comparer);

                    // count the ennemies from enemyStackList that are within the range to test
                    int count = 0;
                    foreach(StackLogic enemyStack in enemyStackList)
                    {
                        StackLogic curStack = enemyStack;
                        if (curStack.GetCoordinates().DistanceTo(objectiveCoord) <= rangeToTest)
                            count++;
                        else
                            break;
                    }

                    // Get the hexagon at the given objective coordinate
                    HexagonLogic hexagon = scenarioLogic.LogicMap.GetHexagonByGridCoord(objectiveCoord);

                    // if enough ennemies can reach the given hexagon return false
                    int reachableCount = 0;
                    for (int i = 0; i < count; i++)
                    {
                        StackLogic curEnnemy = enemyStackList[i];
                        if (hexagon != null)
                        {
                            bool canEnnemyReach = IACanEnnemyReach(curEnnemy, objectiveCoord, objectiveAllyRange);
                            if (canEnnemyReach)
                            {
                                reachableCount++;
                                // With the default canReachMaxUnits of 1, a single enemy that can
                                // reach the objective marks it as risky.
                                if (reachableCount >= canReachMaxUnits)
                                {
                                    riskDictionary.Add(objectiveCoord, false);
                                    return riskDictionary[objectiveCoord];
                                }
                            }
                        }

                    }//end foreach

                    //enemy can't reach the current objective
                    riskDictionary.Add(objectiveCoord, true);
                }

                return riskDictionary[objectiveCoord];
            }
            else
            {
                throw new Exception("IA Error, risk dictionary is null");
            }
        }

        /// <summary>
        /// Returns true only when a shortest path of more than one hex exists and no friendly stack
        /// on or beside that path lies farther than objectiveAllyRange from the objective. A path
        /// of zero or one hex counts as unreachable.
        /// </summary>
        public static bool IACanEnnemyReach(StackLogic enemyStack, MapCoordinate objectiveCoord, float objectiveAllyRange)
        {
            bool hasMoreThanRangeFriendly = true;

            //compute shortestPath
            HexagonLogic objectiveHexagon = enemyStack.ScenarioLogic.LogicMap.GetHexagonByGridCoord(objectiveCoord);
            List<HexagonLogic> hexagonList = enemyStack.ComputeShortestPathListTerrainOnly(objectiveHexagon, false);
            //if enough movement to reach hexagon
            if (hexagonList.Count > 1)
            {
                //Get list of friendly around hexa on his shortest path
                foreach(HexagonLogic shortPathHx in hexagonList)
                {
                    // If hexagonInPath is not null
                    if(shortPathHx != null)
                    {
                        // if current hexagonInPath has an allied stack, break on condition!
                        if ( shortPathHx.StackLogic != null && !shortPathHx.StackLogic.IsEnemyStack() )
                        {
                            // compute distance and compare to fixed radius
                            if (shortPathHx.StackLogic.GetCoordinates().DistanceTo(objectiveCoord) > objectiveAllyRange)
                            {
                                hasMoreThanRangeFriendly = false;
                                break;
                            }
                        }
                    }

                    // For each hexagonInPath of the computed shortest path
                    foreach (NeighborHexagonLink neighborhoodLink in shortPathHx.m_neighbors)
                    {
                        if (neighborhoodLink != null)
                        {
                            HexagonLogic neighborhexagon = enemyStack.ScenarioLogic.LogicMap.GetHexagonByGridCoord(neighborhoodLink.neighborCoordinate);
                            // If hexagonInPath is not null
                            if (neighborhexagon != null)
                            {
                                // if current hexagonInPath has an allied stack, break on condition!
                                if (neighborhexagon.StackLogic != null && !neighborhexagon.StackLogic.IsEnemyStack())
                                {
                                    // compute distance and compare to fixed radius
                                    if (neighborhexagon.StackLogic.GetCoordinates().DistanceTo(objectiveCoord) > objectiveAllyRange)
                                    {
                                        hasMoreThanRangeFriendly = false;
                                        // This break leaves only the neighbour loop. The check
                                        // that follows also stops the path loop.
                                        break;
                                    }
                                }
                            }

                        }
                    }//end foreach

                    if (!hasMoreThanRangeFriendly)
                        break;
                }//end foreach
            }
            else
            {
                hasMoreThanRangeFriendly = false;
            }

            return hasMoreThanRangeFriendly;
        }

        public static string GetAutomaticDivisonId()
        {
            // Post-increment makes the first call use 0. The counter is static and shared by every
            // caller for the life of the process.
            return ScenarioDataHelper.FastConvertNumberToString(AUTOMATIC_DIVISION_ID++);
        }

        /// <summary>
        /// This method removes all stacks from a stack list that are commanders-only
        /// </summary>
        /// <param name="stackList"></param>
        /// <returns>commander extracted from the given stack list</returns>
        public static List<StackLogic> ExtractCommanders(List<StackLogic> stackList)
        {
            List<StackLogic> ret = new List<StackLogic>();
            if (stackList.Count > 0)
            {
                // Iterates backwards so that RemoveAt does not shift indices still to visit. The
                // returned list is therefore in reverse of the original order.
                for (int i = stackList.Count - 1; i >= 0; i--)
                {
                        StackLogic curStack = stackList[i];
                        if (curStack.IsOnlyCommanders())
                        {
                            ret.Add(curStack);
                            stackList.RemoveAt(i);
                        }
                }
            }
            return ret;
        }
    }
}
