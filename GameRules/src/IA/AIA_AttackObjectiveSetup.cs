/*
 * Prepares an attack on one objective hex. The attacking stacks are published to MasterMind and
 * their commanders are split off. The enemy stacks next to the attackers, next to their routes and
 * next to the objective are gathered as the targeted stacks. It then builds the take-objective
 * interest table from MasterMind's attack objectives and hands the objective coordinate to the
 * child generation, whose ContinueGeneration flag is true only when there are attacking stacks.
 */
#region AIA_AttackObjectiveSetup
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    /// <summary>
    /// Action de setup du généré AIG_AttackObjectivePlannification<br/>
    /// </summary>
    public class AIA_AttackObjectiveSetup : ArtificialIntelligenceAction
    {
        /// <summary>Get NodeType</summary>
        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackObjectiveSetup;
        }


        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Action - ArtificialIntelligenceActionAttackObjectiveSetup" );
            MapCoordinate objectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            List<StackLogic> attackingStacks = GetParameter<List<StackLogic>>(ParamType.AttackingStacks);
            LogIa(DebugLogType.IaDetail, "Current Objective :  ", objectiveCoord.PrintString() );

            // The same list object is then passed to SplitCommanders.
            MasterMind.SetParameter<List<StackLogic>>(ParamType.AttackingStacks, attackingStacks);

            SplitCommanders(attackingStacks);

            if (attackingStacks.Count > 0)
            {
                List<StackLogic> enemyStacks = new List<StackLogic>();
                HexagonLogic targetHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objectiveCoord);

                // An objective with no hexagon logs an error and ends the action, so neither
                // TargetedStacks nor ContinueGeneration is written.
                if (targetHexagon == null) {
                    WBDebug.LogError("AIA_AttackObjectiveSetup error invalid objectiveCoord : " + objectiveCoord.PrintString(), true);
                    return;
                }

                foreach (var at in attackingStacks)
                {
                    var shortestTargetList = at.IAComputeAvailableITE(targetHexagon.m_gridCoordinates);

                    // Routes of zero or one hexagon are skipped; longer ones add the enemies next
                    // to every hexagon on them, e.g. a four-hexagon route adds the neighbours of
                    // all four.
                    if (shortestTargetList.Count > 1)
                    {
                        LogIa(DebugLogType.IaDetail, "Found for stack  " + at.GetStackTopUnitId().ExcelId + " -> shortestTargetList.Count " + shortestTargetList.Count +
                            " - elem " + (shortestTargetList.Count - 1) + " : " + shortestTargetList[shortestTargetList.Count - 1].m_gridCoordinates.PrintString());

                        foreach (var h in shortestTargetList)
                        {
                            IAUtility.AddNeighborEnemy(h, enemyStacks, ScenarioLogicAi);
                        }

                    }

                    // Enemies around the attacker's own hex and around the objective are added for
                    // every attacker, whatever its route.
                    IAUtility.AddNeighborEnemy(at.CurrentOccupiedHexagon, enemyStacks, ScenarioLogicAi);
                    IAUtility.AddNeighborEnemy(targetHexagon, enemyStacks, ScenarioLogicAi);

                }

                LogIa(DebugLogType.IaDetail, "enemyStacks.Count ", enemyStacks.Count);

                MasterMind.SetParameter<List<StackLogic>>(ParamType.TargetedStacks, enemyStacks);

                List<IAObjective> attackObjectives = MasterMind.GetParameter<List<IAObjective>>(ParamType.AttackObjectives);
                InitializeTakeObjectiveInterestTable(attackObjectives);

                ChildGeneration.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, objectiveCoord);
            }

            ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, attackingStacks.Count > 0);
        }
    }
}
#endregion
