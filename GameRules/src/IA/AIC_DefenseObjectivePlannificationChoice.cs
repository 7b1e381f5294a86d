/*
 * Scores how well a defending subgroup fits a defense objective and stores the result in
 * m_conditionValue. The base score adds three weighted terms: the objective's interest, the
 * inverse distance from the subgroup's barycenter, and the subgroup's summed defense points. That
 * base score is memoised in a dictionary shared through MasterMind. A bonus for an unassigned
 * objective is then added, and ApplyDivisionRepartitionOwned changes the total according to what
 * stands on the objective hexagon and which stacks are assigned to it.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIC_DefenseObjectivePlannificationChoice : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionDefenseObjectivePlannificationChoice;
        }

        public override void ComputeConditionValueInternal()
        {
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "Condition - DefenseObjectivePlannificationChoice");
            string subGroup = GetParameter<string>(ParamType.DefendingSubgroup);
            MapCoordinate currentObjective = GetParameter<MapCoordinate>(ParamType.DefendingObjective);
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "SubGroup : " + subGroup + " / Objective : " + currentObjective.PrintString());

            Dictionary<string, float> valuesCache = MasterMind.GetParameter<Dictionary<string, float>>(ParamType.PlannificationConditionValuesCache);
            // The key is the subgroup name directly followed by the objective's printed form, with
            // no separator. Only the base score is cached, so the unassigned bonus and the
            // occupation adjustment below are recomputed on every call.
            string cacheKey = subGroup + currentObjective.PrintString();
            float plannificationValue = 0f;
            if (!valuesCache.ContainsKey(cacheKey))
            {
                // Objective interest
                List<IAObjective> defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);
                float objectiveValue = 0f;
                float objectiveValueModifier = GetExcelParameterFloat(ParamExcelType.PlannificationObjectiveValueModifier);
                float objectiveLossBonusModifier = GetExcelParameterFloat(ParamExcelType.PlannificationObjectifLossBonusModifier);
                // An objective that is not in the defense objective list contributes 0 to the
                // score, but the distance and strength terms are still added.
                IAObjective objective = defenseObjectives.Find(obj => obj.m_coordinate == currentObjective);
                if (objective != null)
                {
                    objectiveValue = objective.m_interestValue;
                    objectiveValue *= objectiveValueModifier;
                    HexagonLogic objectiveHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objective.m_coordinate);
                    // The loss bonus multiplies the interest when a stack of a faction other than
                    // the AI's occupies the objective; an empty hexagon or an AI stack keeps the
                    // plain weighted interest.
                    if (objectiveHexagon.StackLogic != null && objectiveHexagon.StackLogic.GetStackFaction() != MasterMind.IaFaction)
                    {
                        objectiveValue *= objectiveLossBonusModifier;
                    }
                }
                LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "objectiveValue : ", objectiveValue);

                // Distance between the subgroup and the objective
                Dictionary<string, List<StackLogic>> stacksBySubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.DefendingStacksBySubGroup);
                float stackDistanceValue = 0f;
                // The subgroup must be a key of the stacks-by-subgroup dictionary, because the
                // indexer throws otherwise.
                MapCoordinate subGroupCenter = StackLogic.GetBariCenter(stacksBySubGroup[subGroup]);
                float stackDistanceModifier = GetExcelParameterFloat(ParamExcelType.PlannificationStackDistanceModifier);
                // Adding 1 keeps the divisor positive when the barycenter sits on the objective:
                // distance 0 gives 1 and distance 3 gives 0.25, so nearer subgroups score higher.
                float inverseDistance = 1f / (currentObjective.DistanceTo(subGroupCenter) + 1f);
                stackDistanceValue = inverseDistance * stackDistanceModifier;
                LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "stackDistanceValue : ", stackDistanceValue);

                // Defense strength of the subgroup
                float combatDefenseValue = 0f;
                float stackValueModifier = GetExcelParameterFloat(ParamExcelType.PlannificationStackValueModifier);
                float defensePoints = 0f;
                // Defense points of every stack in the subgroup are summed, so subgroups with more
                // or stronger stacks weigh more in the total.
                foreach (StackLogic stack in stacksBySubGroup[subGroup])
                {
                    defensePoints += stack.GetDefensePoints();
                }
                combatDefenseValue = defensePoints * stackValueModifier;
                LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "combatDefenseValue : ", combatDefenseValue);

                plannificationValue = objectiveValue + stackDistanceValue + combatDefenseValue;
                valuesCache.Add(cacheKey, plannificationValue);
            }
            else
            {
                plannificationValue = valuesCache[cacheKey];
            }

            float objectiveUnassignedValue = 0f;
            float objectiveUnassignedBonus = GetExcelParameterFloat(ParamExcelType.PlannificationObjectifUnassigned);
            // A zero bonus skips the assignment lookup entirely.
            if (objectiveUnassignedBonus != 0f)
            {
                Dictionary<MapCoordinate, List<StackLogic>> stacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective);
                // The bonus applies only when the dictionary has no entry for this objective; an
                // entry that holds an empty list still counts as assigned here.
                if (!stacksByObjective.ContainsKey(currentObjective))
                {
                    objectiveUnassignedValue = objectiveUnassignedBonus;
                }
            }
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "objectiveUnassignedValue : ", objectiveUnassignedValue);

            m_conditionValue = plannificationValue + objectiveUnassignedValue;
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "m_conditionValue : ", m_conditionValue);
            // This must run after the sum, because it either replaces m_conditionValue or scales
            // it.
            ApplyDivisionRepartitionOwned(currentObjective);
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "m_conditionValue total (after ApplyDivisionRepartitionOwned) : ", m_conditionValue);
        }

        /// <summary>
        /// Adjusts m_conditionValue for occupation. If the objective hexagon holds a stack of this
        /// subgroup, the value becomes a fixed 10 whatever the weights. If it holds any other
        /// stack, or it is empty but has stacks assigned to it, a low-risk verdict from
        /// IAUtility.IsLowRisk shrinks the value a thousandfold; for example, 40 becomes 0.04.
        /// </summary>
        private void ApplyDivisionRepartitionOwned(MapCoordinate currentObjective)
        {
            HexagonLogic objectiveHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(currentObjective);
            if (objectiveHexagon.StackLogic != null)
            {
                string subGroup = GetParameter<string>(ParamType.DefendingSubgroup);
                Dictionary<string, List<StackLogic>> stacksBySubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.DefendingStacksBySubGroup);
                if (stacksBySubGroup[subGroup].Contains(objectiveHexagon.StackLogic))
                {
                    m_conditionValue = 10f;
                }
                else
                {
                    Dictionary<MapCoordinate, bool> objectiveRisks = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);
                    bool isLowRisk = IAUtility.IsLowRisk(objectiveRisks, currentObjective, ScenarioLogicAi, 10f, 3f, 1);
                    if (isLowRisk)
                    {
                        m_conditionValue *= 0.001f;
                    }
                }
            }
            else
            {
                Dictionary<MapCoordinate, List<StackLogic>> stacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective);
                // Null and empty lists count as no assignment, so only objectives with at least
                // one assigned stack can be reduced.
                if (stacksByObjective.ContainsKey(currentObjective) && stacksByObjective[currentObjective] != null && stacksByObjective[currentObjective].Count != 0)
                {
                    Dictionary<MapCoordinate, bool> objectiveRisks = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);
                    bool isLowRisk = IAUtility.IsLowRisk(objectiveRisks, currentObjective, ScenarioLogicAi, 10f, 3f, 1);
                    if (isLowRisk)
                    {
                        m_conditionValue *= 0.001f;
                    }
                }
            }
        }
    }
}
