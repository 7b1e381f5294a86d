using System;
using System.Collections.Generic;
namespace GameRules.IA
{
    /// <summary>
    /// Condition node that scores how well a subgroup of attacking stacks suits one attack
    /// objective. The score is the weighted objective interest, closeness and attack power, plus a
    /// bonus when no one defends the objective, then adjusted when the AI already owns the hexagon.
    /// </summary>
    class AIC_AttackObjectivePlannificationChoice : ArtificialIntelligenceCondition
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ConditionAttackObjectivePlannificationChoice;
        }

        /// <summary>
        /// This is the behavior of the objective
        /// </summary>
        public override void ComputeConditionValueInternal()
        {
            LogIa(DebugLogType.IaDescription, "Condition - AttackObjectivePlannificationChoice");

            /////////////////////////////////////////////////////////
            // Gets the objective and the subgroup
            /////////////////////////////////////////////////////////
            string subGroup = GetParameter<string>(ParamType.AttackingSubgroup);
            MapCoordinate objective = GetParameter<MapCoordinate>(ParamType.AttackingObjective);
            LogIa(DebugLogType.IaDetail, "SubGroup : " + subGroup + " / Objective : " + objective.PrintString());

            /////////////////////////////////////////////////////////
            //
            // Computes the objective's condition value of this subgroup
            // The resulted value is saved, by id, in a dictionary { id, conditionValue }
            //
            /////////////////////////////////////////////////////////
            Dictionary<String, float> savedConditionValues = MasterMind.GetParameter<Dictionary<string, float>>(ParamType.PlannificationConditionValuesCache);
            float valueTmp = 0;
            

            // The cache key is the subgroup name joined to the printed coordinate. The cache is
            // shared through MasterMind, so the base sum is computed once per pair and reused. The
            // unassigned bonus and ownership adjustment below are not cached and are recomputed on
            // every call.
            if (!savedConditionValues.ContainsKey(subGroup + objective.PrintString()))
            {
                Dictionary<string, List<StackLogic>> attackingStacksBySubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.AttackingStacksBySubGroup);
                Dictionary<MapCoordinate, List<StackLogic>> attackingStacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.AttackingStacksByObjective);
                List<IAObjective> objectivesList = MasterMind.GetParameter<List<IAObjective>>(ParamType.AttackObjectives);

                LogIa(DebugLogType.IaDetail, "SubGroup : " + subGroup + " / Objective : " + objective.PrintString());

                /////////////////////////////////////////////////////////
                // Computes the selected objective's value
                /////////////////////////////////////////////////////////
                float objectiveValue = 0.0f;
                float modifier = GetExcelParameterFloat(ParamExcelType.PlannificationObjectiveValueModifier);
                // An objective missing from the list contributes 0 rather than failing.
                IAObjective selectedObjective = objectivesList.Find(obj => obj.m_coordinate == objective);
                if (selectedObjective != null)
                {
                    objectiveValue = selectedObjective.m_interestValue;
                    objectiveValue *= modifier;
                }
                LogIa(DebugLogType.IaDetail, "objectiveValue : ", objectiveValue);

                /////////////////////////////////////////////////////////
                // Computes the distance between the target and the subgroup
                /////////////////////////////////////////////////////////
                float stackDistanceValue = 0.0f;
                // Indexing by subGroup throws if the subgroup has no entry in the attacking stacks
                // dictionary.
                MapCoordinate stackBarycenter = StackLogic.GetBariCenter(attackingStacksBySubGroup[subGroup]);
                float distanceModifier = GetExcelParameterFloat(ParamExcelType.PlannificationStackDistanceModifier);
                // Closeness falls as 1/(d+1). A distance of 0 gives 1, and a distance of 3 gives
                // 0.25, so the value always stays in (0,1] before the modifier.
                float distance = 1.0f / (objective.DistanceTo(stackBarycenter) + 1.0f);
                stackDistanceValue = distance * distanceModifier;
                LogIa(DebugLogType.IaDetail, "stackDistanceValue : ", stackDistanceValue);

                /////////////////////////////////////////////////////////
                // Computes the power of the attacking subgroup
                /////////////////////////////////////////////////////////
                float combatAttackValue = 0.0f;
                float stackValueModifier = GetExcelParameterFloat(ParamExcelType.PlannificationStackValueModifier);
                float attackPower = 0f;
                // The attack points of every stack in the subgroup are summed, so larger subgroups
                // score higher.
                foreach (StackLogic stack in attackingStacksBySubGroup[subGroup])
                    attackPower += stack.GetAttackPoints();
                combatAttackValue = attackPower * stackValueModifier;

                LogIa(DebugLogType.IaDetail, "combatAttackValue : ", combatAttackValue);

                /////////////////////////////////////////////////////////
                // Sum
                /////////////////////////////////////////////////////////
                valueTmp = objectiveValue + stackDistanceValue + combatAttackValue;
                savedConditionValues.Add(subGroup + objective.PrintString(), valueTmp);
            }
            else
            {
                valueTmp = savedConditionValues[subGroup + objective.PrintString()];
            }

            float objectiveUnassignedValue = 0.0f;

            float objectifUnassigned = GetExcelParameterFloat(ParamExcelType.PlannificationObjectifUnassigned);
            // A modifier of 0 turns the bonus off and skips the lookup of defending stacks.
            if (objectifUnassigned != 0f)
            {
                Dictionary<MapCoordinate, List<StackLogic>> defendingStacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective);
                // The bonus applies only to objectives with no entry in the defending dictionary.
                // An entry with an empty list still counts as assigned.
                if (!defendingStacksByObjective.ContainsKey(objective))
                {
                    objectiveUnassignedValue = objectifUnassigned;
                }
            }

            LogIa(DebugLogType.IaDetail, "objectiveUnassignedValue : ", objectiveUnassignedValue);

            /////////////////////////////////////////////////////////
            // Sets the conclusion
            /////////////////////////////////////////////////////////
            m_conditionValue = valueTmp + objectiveUnassignedValue;
            LogIa(DebugLogType.IaDetail, "m_conditionValue total (not modified) : ", m_conditionValue);
            // This runs after the full sum and may replace it entirely, so it must stay last.
            ApplyDivisionRepartitionOwned(objective);
            
            LogIa(DebugLogType.IaDetail, "m_conditionValue total (after division repartition in case of possession) : ", m_conditionValue);
        }

        /// <summary>
        /// If the hexagon is the same faction as the ia
        /// If the subgroup is already on it, give him a high priority
        /// If it's empty of other subgroups, put him to a low priority
        /// Otherwise, do noting to the result, the AI can choose.
        /// </summary>
        /// <param name="currentObjective"></param>
        private void ApplyDivisionRepartitionOwned(MapCoordinate currentObjective)
        {
            string subGroup = GetParameter<string>(ParamType.AttackingSubgroup);
            // The value changes only when the objective hexagon belongs to the active faction;
            // otherwise it is kept as computed.
            if (ScenarioLogicAi.GetHexagonFaction(currentObjective) == ScenarioLogicAi.ScenarioDatas.ActiveFaction)
            {
                HexagonLogic hexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(currentObjective);
                // If there is a stack on it
                if (hexagon.StackLogic != null)
                {
                    Dictionary<string, List<StackLogic>> attackingStacksBySubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.AttackingStacksBySubGroup);
                    // Is this stack the one that I asked him to go ???
                    if (attackingStacksBySubGroup[subGroup].Contains(hexagon.StackLogic))
                    {
                        // If so, put a high priority
                        m_conditionValue = 10f;
                    }
                    else
                    {
                        // If no, put a low priority
                        m_conditionValue *= 0.001f;
                    }
                }
                else
                {
                    // On an empty owned hexagon, the value is kept only when no attacking stacks
                    // are assigned to it; otherwise it is cut to a thousandth.
                    Dictionary<MapCoordinate, List<StackLogic>> attackingStacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.AttackingStacksByObjective);
                    // check if the selected objective doesn't have any valid stack on it and the stack of the hexagon isn't someone else
                    if (!attackingStacksByObjective.ContainsKey(currentObjective) || attackingStacksByObjective[currentObjective] == null
                        || attackingStacksByObjective[currentObjective].Count == 0)
                    {

                    }
                    else
                    {
                        m_conditionValue *= 0.001f;
                    }
                }
            }
        }
    }
}
