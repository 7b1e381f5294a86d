/*
 * Three action nodes of the AI decision tree pass planning state to each other through shared
 * parameters on MasterMind, their parent condition or their child generation. The strategy node
 * runs first in a turn. It resets the per-turn MasterMind parameters and then picks attack or
 * defense by comparing friendly attack power with enemy defense power. The attack planning node
 * builds the attack objective list and groups the usable friendly stacks by subgroup. The defense
 * node uses the DefendingStacksBySubGroup and DefendingStacksByObjective dictionaries and assigns
 * one subgroup to one objective each time it runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    /// <summary>
    /// Writes the chosen strategy to ChildGeneration, where 1 means attack and 2 means defense. A
    /// nonzero StrategyChoice Excel parameter is passed on unchanged.
    /// </summary>
    public class AIA_StrategyChoice : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionStrategyChoice;
        }

        public override void ExecuteActionInternal()
        {
            DebugLogType debugType = DebugLogType.IaTitleAction;
            LogIa(debugType, "Action - ArtificialIntelligenceStrategyChoice");

            // These values are replaced on every run, so later nodes start each run with zero
            // activation points, empty caches and an empty risk dictionary.
            MasterMind.SetParameter(ParamType.ActivationPointUsed, 0);
            MasterMind.SetParameter(ParamType.StillUsableStacks, new List<StackLogic>());
            MasterMind.SetParameter(ParamType.PlannificationConditionValuesCache, new Dictionary<string, float>());

            Dictionary<MapCoordinate, bool> riskItem = new Dictionary<MapCoordinate, bool>();
            MasterMind.SetParameter(ParamType.ObjectiveRiskDictionary, riskItem);

            Dictionary<string, ReplenishmentAction> waitingItem = ScenarioLogicAi.GetIAManualReplenishmentActions(MasterMind.IaFaction);
            MasterMind.SetParameter(ParamType.ReplenishmentActionsDictionary, waitingItem);

            int strategyChoice = 0;
            if (ContainsExcelParameter(ParamExcelType.StrategyChoice))
            {
                strategyChoice = GetExcelParameterInt(ParamExcelType.StrategyChoice);
            }
            LogIa(DebugLogType.IaDetail, "strategyChoice ", strategyChoice);

            // Zero means the choice is computed here. This happens when the Excel parameter is
            // absent or is set to 0.
            if (strategyChoice == 0)
            {
                float activeAttackValue = GetActiveFactionTotalAttackValue();
                float opponentDefenseValue = GetOpponentTotalDefenseValue();

                List<StackLogic> stacks = MasterMind.GetStacks(StackGetterFlags.Friendly | StackGetterFlags.Available);
                float thresholdValue = GetExcelParameterFloat(ParamExcelType.ChangeStrategyPercentThreshold);

                // For example, with attack 120, defense 100 and threshold 1.1, the test is 120 >
                // 110, so the attack strategy is chosen. If both sides are exactly equal, the
                // defense strategy is chosen.
                if (activeAttackValue > (opponentDefenseValue * thresholdValue))
                {
                    LogIa(DebugLogType.IaDescription, "Choosing attack strategy.");
                    strategyChoice = 1;
                }
                else
                {
                    LogIa(DebugLogType.IaDescription, "Choosing defense strategy.");
                    strategyChoice = 2;
                }
            }

            ChildGeneration.SetParameter(ParamType.StrategyChoice, strategyChoice);

        }

        /// <summary>
        /// Adds the attack points of every friendly, available stack. Each air unit then adds the
        /// larger of its ground attack and bombing value.
        /// </summary>
        public float GetActiveFactionTotalAttackValue()
        {
            float result = 0;
            List<StackLogic> stacks = MasterMind.GetStacks(StackGetterFlags.Friendly | StackGetterFlags.Available);

            foreach (StackLogic stack in stacks)
            {
                // The stack's unit selection is reset before its attack points are read, so this
                // summing call changes stack state as a side effect.
                stack.ResetSelectedUnits();
                result += stack.GetAttackPoints();
            }

            List<AirUnitLogic> airUnits = ScenarioLogicAi.GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.All);

            foreach (AirUnitLogic airAirUnit in airUnits)
            {
                // For example, an air unit with ground attack 4 and bombing value 6 adds 6.
                result += Math.Max(airAirUnit.GetGroundAttack(), airAirUnit.GetBombingValue());
            }

            LogIa(DebugLogType.IaDetail, "GetActiveFactionTotalAttackValue : ", result);
            return result;
        }

        /// <summary>
        /// Adds up the defense points of every enemy stack except naval ones. The list uses only
        /// the Enemy flag, so stacks are not filtered by availability.
        /// </summary>
        public float GetOpponentTotalDefenseValue()
        {
            float result = 0;
            List<StackLogic> opponentStacks = ScenarioLogicAi.GetStacks(StackGetterFlags.Enemy);
            foreach (StackLogic stack in opponentStacks)
            {
                if (!stack.IsStackNaval())
                {
                    result += stack.GetDefensePoints();
                }
            }

            LogIa(DebugLogType.IaDetail, "GetOpponentTotalDefenseValue : ", result);
            return result;
        }
    }

    /// <summary>
    /// Assigns one defending subgroup to one objective and charges its units as activation points.
    /// It does this only when the parent condition scores above zero and provides both a subgroup
    /// name and an objective.
    /// </summary>
    public class AIA_DefenseObjectivePlannificationChoice : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionDefenseObjectivePlannificationChoice;
        }

        public override void ExecuteActionInternal()
        {
            DebugLogType debugType = DebugLogType.IaTitleAction;
            LogIa(debugType, "Action - AIA_DefenseObjectivePlannificationChoice");

            //Get parameters
            int nbActivationPointUsed = ParentCondition.GetParameter<int>(ParamType.ActivationPointUsed);
            string subGroupName = ParentCondition.GetParameter<string>(ParamType.DefendingSubgroup);
            MapCoordinate objective = ParentCondition.GetParameter<MapCoordinate>(ParamType.DefendingObjective);

            //Get Stack list
            Dictionary<string, List<StackLogic>> defendingSubGroup = MasterMind.GetParameter<Dictionary<string, List<StackLogic>>>(ParamType.DefendingStacksBySubGroup);
            Dictionary<MapCoordinate, List<StackLogic>> defendingStacksByObjective = MasterMind.GetParameter<Dictionary<MapCoordinate, List<StackLogic>>>(ParamType.DefendingStacksByObjective);

            List<IAObjective> defenseObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.DefenseObjectives);
            Dictionary<MapCoordinate, bool> riskItem = MasterMind.GetParameter<Dictionary<MapCoordinate, bool>>(ParamType.ObjectiveRiskDictionary);

            if (ParentCondition.GetConditionValue() > 0)
            {
                // If either parameter is null, nothing is assigned and the activation point count
                // is left unchanged.
                if (subGroupName != null && objective != null)
                {
                    //Add New Objective Stacks
                    if (!defendingStacksByObjective.ContainsKey(objective))
                    {
                        defendingStacksByObjective.Add(objective, new List<StackLogic>());
                    }

                    LogIa(DebugLogType.IaDescription, "Assign " + subGroupName + " to objective : " + objective.PrintString() + " (S:" + ParentCondition.GetConditionValue().ToString() + ")");

                    // Both split steps run before the stacks are assigned, so only the stacks
                    // still listed under subGroupName afterwards are assigned to the objective.
                    // The subgroup entry must still exist at that point, or the indexer below
                    // throws.
                    MultipleObjectivesSplitDivision(defendingSubGroup, objective, subGroupName, defenseObjectives);

                    bool lowRisk = IAUtility.IsLowRisk(riskItem, objective, ScenarioLogicAi, 10f, 3f, 1);
                    LowRiskSplitDivision(defendingSubGroup, objective, subGroupName, lowRisk);

                    // A list that already exists for this objective is added to, not replaced, so
                    // several subgroups can defend the same objective.
                    defendingStacksByObjective[objective].AddRange(defendingSubGroup[subGroupName]);

                    foreach (StackLogic stackLogic in defendingSubGroup[subGroupName])
                    {
                        // Each unit costs one activation point. For example, starting at 4 with
                        // stacks of 3 and 2 units gives 9.
                        nbActivationPointUsed += stackLogic.Units.Count;
                    }
                    // Removing the subgroup keeps later runs of this node from assigning it to a
                    // second objective.
                    defendingSubGroup.Remove(subGroupName);
                    // The updated total is written to the parent condition, which is where it was
                    // read from.
                    ParentCondition.SetParameter(ParamType.ActivationPointUsed, nbActivationPointUsed);
                }
            }
        }
    }

    /// <summary>
    /// Builds the attack objective list and prepares the stack groupings that later attack planning
    /// nodes fill in.
    /// </summary>
    public class AIA_AttackObjectivePlannification : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackObjectivePlannification;
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - ArtificialIntelligenceAttackObjectivePlannification");
            //master mind -> on récup dans excel -> ajoute objectif scénario -> on les garde pour chaque set de plan
            List<IAObjective> excelObjectives = MasterMind.GetExcelObjectives(ParamExcelType.AttackObjectives, GetNodeType());
            // Each ignore dictionary stays null when its Excel parameter is absent, and it is
            // passed on to GetScenarioObjectives as null.
            Dictionary<MapCoordinate, int> ignoreObjectivesUntilTurn = null;
            if (ContainsExcelParameter(ParamExcelType.PlannificationObjectiveIgnoreUntilTurn))
            {
                ignoreObjectivesUntilTurn = GetExcelParameterIgnoreObjectives(ParamExcelType.PlannificationObjectiveIgnoreUntilTurn);
            }

            Dictionary<MapCoordinate, int> alwaysIgnoreObjectivesUntilTurn = null;
            if (ContainsExcelParameter(ParamExcelType.PlannificationObjectiveAlwaysIgnoreUntilTurn))
            {
                alwaysIgnoreObjectivesUntilTurn = GetExcelParameterIgnoreObjectives(ParamExcelType.PlannificationObjectiveAlwaysIgnoreUntilTurn);
            }

            List<IAObjective> scenarioObjectives = IAObjectiveHelper.GetScenarioObjectives(ScenarioLogicAi, excelObjectives, ObjectiveType.AttackObjectiveScenario, ignoreObjectivesUntilTurn,  alwaysIgnoreObjectivesUntilTurn);

            MasterMind.SetParameter(ParamType.AttackObjectives, scenarioObjectives);
            scenarioObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.AttackObjectives);

            Dictionary<string, int> ignoreUnitsUntilTurn = GetExcelParameterIgnoreUnits(ParamExcelType.PlannificationUnitIgnoreUntilTurn);
            // Units listed in the ignore-until-turn parameter are passed to the stack query
            // together with the Friendly and Available flags.
            List<StackLogic> attackingStacks = MasterMind.GetStacks(StackGetterFlags.Friendly | StackGetterFlags.Available, ignoreUnitsUntilTurn);
            SetParameter(ParamType.AttackingStacks, attackingStacks);

            attackingStacks = GetParameter<List<StackLogic>>(ParamType.AttackingStacks);
            // Stacks are grouped by subgroup name, and each group is then handled as one unit of
            // assignment.
            Dictionary<string, List<StackLogic>> attackingStacksBySubGroup = StackLogic.GetStacksBySubgroup(attackingStacks);
            MasterMind.SetParameter(ParamType.AttackingStacksBySubGroup, attackingStacksBySubGroup);

            // The objective map starts empty on every run, so assignments from an earlier planning
            // pass are not carried over.
            Dictionary<MapCoordinate, List<StackLogic>> attackingStacksByObjective = new Dictionary<MapCoordinate, List<StackLogic>>();
            MasterMind.SetParameter(ParamType.AttackingStacksByObjective, attackingStacksByObjective);
        }
    }
}
