/*
 * Rates moving a defending stack next to an enemy stack so that it stands between that stack and
 * its supply. It exits with a value of 0 when the target is outside the defender's range, the
 * defender has no zone of control, or the defender stands on a defense objective. Otherwise it
 * marks the hexes next to the target that face each supply point lying in the target faction's
 * controlled zone. It then scores every hex in the ring around the target by its own mark plus
 * those of its two ring neighbours, and keeps the best reachable empty hex. The final value adds
 * the side's defense and utility interest for that hex, which is also published as DefenseCoord.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIC_DefenseSupplyCut : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionDefenseSupplyCut;
        }

        public override void ComputeConditionValueInternal()
        {
            StackLogic targetStackLogic = GetParameter<StackLogic>(ParamType.TargetStack);
            StackLogic defenseStackLogic = GetParameter<StackLogic>(ParamType.DefendingStack);

            IADefenseObjectiveSide defenseCoordSide = GetParameter<IADefenseObjectiveSide>(ParamType.DefenseCoordsSide);
            MapOrientation directionDefense = GetParameter<MapOrientation>(ParamType.DefenseDirection);

            List<IAObjective> defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);
            // Matched by exact coordinate equality against every defense objective.
            bool isStackOnObjective = false;
            foreach (var objective in defenseObjectives)
            {
                if (defenseStackLogic.GetCoordinates() == objective.m_coordinate)
                {
                    isStackOnObjective = true;
                    break;
                }
            }

            LogIa(DebugLogType.IaTitleCondition, "Condition - AIC_DefenseSupplyCut");
            m_conditionValue = 0.0f;

            // Both outputs are cleared first, so an early return leaves no coordinate from a
            // previous evaluation.
            SetParameter(ParamType.DefenseCoord, null);
            SetParameter(ParamType.ToRemoveStackLogic, null);

            bool targetCanBeAssignedToDefense = defenseStackLogic.CanBeAtRange(targetStackLogic.GetCoordinates());
            if (!targetCanBeAssignedToDefense || defenseStackLogic.GetZocType() == ZocType.NoZoc || isStackOnObjective)
            {
                return;
            }

            Dictionary<MapCoordinate, float> interestCoordinatesForDefense = new Dictionary<MapCoordinate, float>();
            // With a distance of 1, only hexes adjacent to the target are marked and scanned.
            int supplyCutDistance = 1;
            ScenarioConstants.Faction targetFaction = targetStackLogic.GetStackFaction();
            List<MapCoordinate> supplyPoints = ScenarioLogicAi.GetSupplyPoints(targetFaction);
            List<MapCoordinate> controledZone = ScenarioLogicAi.GetFactionControledZone(targetFaction);

            foreach (MapCoordinate supplyPoint in supplyPoints)
            {
                // Supply points outside the faction's controlled zone are ignored.
                if (controledZone.Contains(supplyPoint))
                {
                    MapOrientation farDirection = targetStackLogic.GetCoordinates().GetFarDirection(supplyPoint);

                    // Coordinate toward the supply point
                    MapCoordinate frontCoord = targetStackLogic.GetCoordinates();
                    // Steps supplyCutDistance hexes from the target toward the supply point.
                    for (int step = 0; step < supplyCutDistance; step++)
                    {
                        frontCoord = frontCoord.GetNeighborCoordinate((int)farDirection);
                    }
                    EvaluateSupplyCutInterest(frontCoord, interestCoordinatesForDefense);

                    // Coordinates on both sides
                    for (int step = 0; step < supplyCutDistance; step++)
                    {
                        MapCoordinate leftCoord = targetStackLogic.GetCoordinates();
                        MapCoordinate rightCoord = targetStackLogic.GetCoordinates();
                        // The flanks lie two and four directions round from the supply direction;
                        // for example, farDirection 1 gives 3 and 5. Each pass starts again from
                        // the target hex.
                        MapOrientation leftDirection = (MapOrientation)(((int)farDirection + 2) % 6);
                        MapOrientation rightDirection = (MapOrientation)(((int)farDirection + 4) % 6);
                        leftCoord = leftCoord.GetNeighborCoordinate((int)leftDirection);
                        EvaluateSupplyCutInterest(leftCoord, interestCoordinatesForDefense);
                        rightCoord = rightCoord.GetNeighborCoordinate((int)rightDirection);
                        EvaluateSupplyCutInterest(rightCoord, interestCoordinatesForDefense);
                    }

                    LogIa(DebugLogType.IaDetail, "Found ori : " + farDirection + " for target " + targetStackLogic.GetCoordinates().PrintString() + " to supply " + supplyPoint.PrintString());
                }
            }
            
            float supplyCutInterestMax = 0.0f;
            MapCoordinate supplyCutCoord = null;
            // The ring at distance 1 has six hexes, and indexes (i+5)%6 and (i+1)%6 give the
            // previous and next ring hex; for example, i=0 pairs with 5 and 1.
            List<MapCoordinate> possibleDefenseCoords = targetStackLogic.GetCoordinates().GetRingCoordinates(supplyCutDistance);
            for (int possibleCoordsIterator = 0; possibleCoordsIterator < possibleDefenseCoords.Count; possibleCoordsIterator++)
            {
                MapCoordinate targetCoord = possibleDefenseCoords[possibleCoordsIterator];
                MapCoordinate previousCoordTested = possibleDefenseCoords[(possibleCoordsIterator + 5) % 6];
                MapCoordinate nextCoordTested = possibleDefenseCoords[(possibleCoordsIterator + 1) % 6];

                float valueFromTarget = GetInterestValue(targetCoord, defenseStackLogic, interestCoordinatesForDefense);
                float valueFromPrevious = GetInterestValue(previousCoordTested, defenseStackLogic, interestCoordinatesForDefense);
                float valueFromNext = GetInterestValue(nextCoordTested, defenseStackLogic, interestCoordinatesForDefense);

                // Three marked hexes in a row, each worth v, give 3v, which favours a hex whose
                // neighbours are also marked.
                float interestForCoord = valueFromTarget + valueFromPrevious + valueFromNext;
                // A hex whose score is not above the current best is skipped, and the scan moves
                // on to the next hex.
                if (interestForCoord <= 0.0f || interestForCoord <= supplyCutInterestMax)
                        continue;    

                // The range test uses the target's coordinate, so it is the same for every ring
                // hex.
                bool canBeAtRange = defenseStackLogic.CanBeAtRange(targetStackLogic.GetCoordinates());

                bool forceTestUniqCoord =  targetCoord == defenseStackLogic.GetCoordinates();

                HexagonLogic targetHexagonLogic = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(targetCoord);
                // The candidate hex must exist on the map and hold no stack. forceTestUniqCoord
                // bypasses the range and path tests, but not this empty-hex test.
                if (targetHexagonLogic != null && targetHexagonLogic.StackLogic == null && (canBeAtRange || forceTestUniqCoord))
                {
                    List<HexagonLogic> hexagonPath = defenseStackLogic.ComputeShortestPathList(targetHexagonLogic);
                    if (hexagonPath.Count > 0 || forceTestUniqCoord)
                    {
                        List<HexagonLogic> possiblePath = defenseStackLogic.ComputePossiblePath(hexagonPath);
                        // Reachable means the whole path can be walked, with its cost within
                        // movement points plus 0.01 slack.
                        if ((possiblePath.Count == hexagonPath.Count &&
                             defenseStackLogic.CurrentPathCost < defenseStackLogic.GetMovementPoints() + 0.01f) || forceTestUniqCoord)
                        {
                            // Because of the strict comparison above, ties keep the earliest ring
                            // hex.
                            supplyCutInterestMax = interestForCoord;
                            supplyCutCoord = targetCoord;
                        }
                    }
                }
            }

            // When no scored hex is reachable, the value stays 0 and DefenseCoord stays null.
            if (supplyCutCoord != null && supplyCutInterestMax > 0.0f)
            {
                LogIa(DebugLogType.IaDetail, "Found supply cut coord : ", supplyCutCoord.PrintString(), " with supplyCutInterest : ", supplyCutInterestMax);

                // Fetches the side's cached interest for this hex, facing the defense direction.
                DefenseObjectiveCacheInformations defenseInterest = defenseCoordSide.GetInterest(supplyCutCoord, directionDefense);

                float defenseCoordInterest = defenseInterest.m_defenseInterest;
                float riskFactorDefend = 1.0f;
                defenseCoordInterest *= riskFactorDefend;
                LogIa(DebugLogType.IaDetail, "defenseCoordInterest : ", defenseCoordInterest);

                float utilityInterest = defenseInterest.m_utilityInterest;
                float utilityInterestRiskFactor = 1.0f;
                utilityInterest *= utilityInterestRiskFactor;
                LogIa(DebugLogType.IaDetail, "utilityInterest : ", utilityInterest);

                // Worked sum: a defense interest of 2, a utility interest of 1 and a supply-cut
                // score of 3v give 3 + 3v.
                m_conditionValue = defenseCoordInterest + utilityInterest + supplyCutInterestMax;
                SetParameter(ParamType.DefenseCoord, supplyCutCoord);
            }
        }

        /// <summary>
        /// Every marked hex gets the same SupplyCutHexValue. A hex reached from several supply
        /// points is stored once with that value, not summed.
        /// </summary>
        private void EvaluateSupplyCutInterest(MapCoordinate coord, Dictionary<MapCoordinate, float> interestLibrary)
        {
            if (!interestLibrary.ContainsKey(coord))
            {
                float hexValue = GetExcelParameterFloat(ParamExcelType.SupplyCutHexValue);
                interestLibrary.Add(coord, hexValue);
            }
        }

        /// <summary>
        /// Pure lookup: hexes that were never marked score 0.
        /// </summary>
        private float GetInterestValue(MapCoordinate coord, StackLogic stackLogic, Dictionary<MapCoordinate, float> interestLibrary)
        {
            if (interestLibrary.ContainsKey(coord))
            {
                return interestLibrary[coord];
            }
            return 0.0f;
        }
    }
}
