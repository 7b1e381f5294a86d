/*
 * Commits one subgroup of attacking stacks to an attack objective once its parent condition has
 * scored above zero. It reads the chosen subgroup, the objective and the running activation-point
 * total from the parent condition. It reads the shared subgroup, objective and attack-objective
 * tables from MasterMind. It then runs the two split steps and files the subgroup's stacks under
 * the objective or under an already-staffed neighbouring hex. Finally it charges their units to
 * the total, drops the subgroup from the table, and writes the total back to the parent condition
 * in every case.
 */
#region AIA_AttackObjectivePlannificationChoice
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Action de choix de groupe (pour les objectifs généré directement dans AIG_AttackObjectivePlannification via l'action AIA_AttackObjectivePlannification)<br/>
    /// Le choix se fait avec la valeur du prédicat de choix de groupe<br/>
    /// </summary>
    public class AIA_AttackObjectivePlannificationChoice : ArtificialIntelligenceAction
    {
        /// <summary>Get NodeType</summary>
        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackObjectivePlannificationChoice;
        }


        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Action - AIA_AttackObjectivePlannificationChoice" );
            int activationPointUsed = ParentCondition.GetParameter<int>(ParamType.ActivationPointUsed);
            string attackingSubgroup = ParentCondition.GetParameter<string>(ParamType.AttackingSubgroup);
            MapCoordinate attackingObjective = ParentCondition.GetParameter<MapCoordinate>(ParamType.AttackingObjective);

            Dictionary<string, List<StackLogic>> attackingSubgroupStacks = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.AttackingStacksBySubGroup);
            Dictionary<MapCoordinate, List<StackLogic>> attackingObjectiveStacks = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.AttackingStacksByObjective);
            List<IAObjective> attackObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.AttackObjectives);

            // A score of zero or less assigns nothing, and the activation-point total goes back
            // unchanged.
            if (ParentCondition.GetConditionValue() > 0)
            {
                if ((attackingSubgroup != null) && (attackingObjective != (MapCoordinate)null))
                {
                    if (!attackingObjectiveStacks.ContainsKey(attackingObjective))
                    {
                        // Makes sure the objective has a list, so the fallback AddRange below can
                        // index it without a missing-key exception.
                        attackingObjectiveStacks.Add(attackingObjective, new List<StackLogic>());
                    }

                    MultipleObjectivesSplitDivision(attackingSubgroupStacks, attackingObjective, attackingSubgroup, attackObjectives);

                    bool isObjectiveFriendly = ScenarioLogicAi.GetHexagonFaction(attackingObjective) == ScenarioLogicAi.ScenarioDatas.ActiveFaction;
                    LowRiskSplitDivision(attackingSubgroupStacks, attackingObjective, attackingSubgroup, isObjectiveFriendly);

                    // Read after both split calls, so it holds whatever they left in the subgroup.
                    List<StackLogic> currentSubgroup = attackingSubgroupStacks[attackingSubgroup];

                    bool linked = false;
                    // Checks the six hex neighbours in index order; the first one whose list
                    // already has stacks takes this subgroup, so attacks on adjacent hexes end up
                    // pooled in one list.
                    for (int index = 0; index < 6; ++index)
                    {
                        MapCoordinate neighborCoordinate = attackingObjective.GetNeighborCoordinate(index);
                        if (attackingObjectiveStacks.ContainsKey(neighborCoordinate) && attackingObjectiveStacks[neighborCoordinate] != null &&
                            attackingObjectiveStacks[neighborCoordinate].Count > 0)
                        {
                            attackingObjectiveStacks[neighborCoordinate].AddRange(attackingSubgroupStacks[attackingSubgroup]);
                            linked = true;
                            break;
                        }
                    }
                    if (!linked)
                    {
                        attackingObjectiveStacks[attackingObjective].AddRange(attackingSubgroupStacks[attackingSubgroup]);
                    }

                    // A subgroup that is a single stack already standing on the objective costs
                    // nothing; otherwise each unit adds one point, e.g. stacks of 3 and 2 units
                    // raise a total of 4 to 9.
                    bool isParentStackGroup = currentSubgroup.Count == 1 && currentSubgroup[0].GetCoordinates() == attackingObjective;
                    if (!isParentStackGroup)
                    {
                        foreach (StackLogic stack in attackingSubgroupStacks[attackingSubgroup])
                        {
                            activationPointUsed += stack.Units.Count;
                        }
                    }

                    // Removing the key takes the subgroup out of the shared table, so later reads
                    // of that table no longer see it.
                    attackingSubgroupStacks.Remove(attackingSubgroup);

                    LogIa(DebugLogType.IaDetail, "Assign " + attackingSubgroup + " to objective : " + attackingObjective.PrintString() + " (S:" + ParentCondition.GetConditionValue()  + ")");



                }
            }

            ParentCondition.SetParameter<int>(ParamType.ActivationPointUsed, activationPointUsed);
        }
    }
}
#endregion
