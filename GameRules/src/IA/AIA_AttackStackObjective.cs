/*
 * An AI action node that, when its parent condition's interest beats a threshold, turns a combat
 * helper's stack placement into queued orders: moves, replenishments, an attack with optional
 * ground-attack air units, and possibly a pursuit move. Before issuing orders, it repeatedly
 * derives a new IACombatHelper from the current one and a randomly chosen placed stack. It keeps
 * each derived helper while its best attack ratio stays at or above a desired minimum. Every order
 * goes to MasterMind, and the stacks used are removed from shared parameter lists so later nodes
 * do not reuse them. Finally it sets the child generation's ContinueGeneration flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameRules.IA
{
    class AIA_AttackStackObjective : ArtificialIntelligenceAction
    {
        /// <summary>
        /// This is a snapshot of ScenarioLogicAi.m_pursuitList taken by CopyPursuitList. That
        /// method is handed to MasterMind.AddWBAction as a callback, and the pursuit step only acts
        /// when this copy is non-empty.
        /// </summary>
        public List<UnitData> m_pursuitListCopy = new List<UnitData>();

        public override NodeType GetNodeType()
        {
            return NodeType.ActionAttackStackObjective;
        }

        private void CopyPursuitList()
        {
            // A new list is built, so later changes to m_pursuitList do not alter the snapshot;
            // the UnitData objects themselves are shared.
            m_pursuitListCopy = new List<UnitData>(ScenarioLogicAi.m_pursuitList);
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - ArtificialIntelligenceActionAttackStackObjective");

            var actionList = new List<WBAction>();

            var objective = ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

            var interestTheresholdToAttack = GetExcelParameterFloat(ParamExcelType.AttackInterestThreeshold);

            // At or below the threshold, no orders are issued and generation is told not to
            // continue.
            if (ParentCondition.GetConditionValue() > interestTheresholdToAttack)
            {
                var combatHelper = this.GetParameter<IACombatHelper>(ParamType.CombatHelper);


                LogIa(DebugLogType.IaDetail, "Target : " + combatHelper.Target.GetStackTopUnitId().ExcelId +
                    "-  with interests : " + ParentCondition.GetConditionValue());


                var newCombatHelper = combatHelper;
                var ratioMinFocus = GetExcelParameterInt(ParamExcelType.AttackRatioPostAdjustDesired);
                // The loop runs only if the starting best ratio already meets the minimum. It
                // stops when BestPlacement is empty, when a placement has no stacks, or when a
                // derived helper falls short.
                var finished = combatHelper.BestRatio.m_attack >= ratioMinFocus;
                while (finished && newCombatHelper.BestPlacement.Keys.Count > 0)
                {
                    WBRandom rand = new WBRandom();

                    var firstPosition = rand.Next(newCombatHelper.BestPlacement.Keys.Count - 1);
                    var mc = newCombatHelper.BestPlacement.Keys.ElementAt(firstPosition);
                    var currentStackList = newCombatHelper.BestPlacement[mc];
                    if (currentStackList.Count <= 0)
                    {
                        finished = false;
                        break;
                    }
                    var secondPosition = rand.Next(currentStackList.Count - 1);
                    var randomStack = currentStackList[secondPosition];
                    var combatHelperBis = new IACombatHelper(newCombatHelper, randomStack);
                    combatHelperBis.ComputeBestCombatPositionning();

                    // For example, with a minimum of 3 and a starting ratio of 5, a derived helper
                    // at 4 is adopted. A later one at 2 stops the loop, leaving the helper at 4 in
                    // use.
                    if (combatHelperBis.BestRatio.m_attack < ratioMinFocus)
                    {
                        finished = false;
                    }
                    else
                    {
                        newCombatHelper = combatHelperBis;
                    }

                }

                string s = "";

                foreach (var stack in newCombatHelper.AllStacks)
                {
                    var curStack = stack as StackLogic;
                    s += " / " + curStack.GetStackTopUnitId().ExcelId;
                }
                LogIa(DebugLogType.IaDetail, "Attacking with ", s);

                var attackStackList = new List<StackLogic>();

                // Stacks already on their assigned coordinate get no move order, but every placed
                // stack joins attackStackList.
                foreach (var pair in newCombatHelper.BestPlacement)
                {
                    foreach (var stack in pair.Value)
                    {
                        var curStack = stack as StackLogic;
                        if (curStack.GetCoordinates() != pair.Key)
                        {
                            var moveAction = IAOrderHelper.CreateMoveOrder(curStack, pair.Key);
                            string s2 = "\n * Top : " + curStack.GetStackTopUnitId().ExcelId;
                            foreach (string movingUnit in moveAction.ActorsList)
                            {
                                s2 += "\n    - " + movingUnit;
                            }
                            LogIa(DebugLogType.IaDetail, "moveAction : " + s2 + "-  pos : " + pair.Key.PrintString());

                            actionList.Add(moveAction);

                        }
                        attackStackList.Add(curStack);
                    }
                }

                //Appel des avions en support si necessaire

                var airUnitAvailable = ScenarioLogicAi.GetAirUnits(StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.GroundAttack);

                // The available friendly ground-attack air units are filtered by the target's
                // coordinates.
                airUnitAvailable = ScenarioLogicAi.GetAirUnitsRestricted(airUnitAvailable, newCombatHelper.Target.GetCoordinates());

                if (airUnitAvailable.Count > 0)
                {
                    int ratioMin = GetExcelParameterInt(ParamExcelType.AttackAirUnitUseRatioMin);
                    int ratioMax = GetExcelParameterInt(ParamExcelType.AttackAirUnitUseRatioMax);
                    // Air support is used only when the best ratio lies within ratioMin to
                    // ratioMax inclusive; otherwise the list is cleared, so the attack order
                    // carries no air units.
                    if (newCombatHelper.BestRatio.m_attack >= ratioMin
                        && newCombatHelper.BestRatio.m_attack <= ratioMax)
                    {
                        int minAirNumber = GetExcelParameterInt(ParamExcelType.AttackAirUnitUseNumberMin);
                        int maxAirNumber = GetExcelParameterInt(ParamExcelType.AttackAirUnitUseNumberMax);

                        // Widening the range by 0.499 on each side, e.g. 1..3 becoming
                        // 0.501..3.499, gives the end counts a full-width band of interpolated
                        // values that still round to the nearest integer within 1..3.
                        float minLerpValue = minAirNumber - 0.499f;
                        float maxLerpValue = (maxAirNumber) + 0.499f;


                        float nbAirToUse = WBMath.LerpClamped(newCombatHelper.BestRatio.m_attack, ratioMax, ratioMin, minLerpValue, maxLerpValue);


                        int nbAirUnitToUsed = WBMath.Round(nbAirToUse);


                        nbAirUnitToUsed = Math.Min(nbAirUnitToUsed, airUnitAvailable.Count);

                        // The support cap is read from the original combatHelper, not from
                        // newCombatHelper. The first nbAirUnitToUsed entries of the list are kept.
                        nbAirUnitToUsed = Math.Min(nbAirUnitToUsed, combatHelper.GetNbSupportDispo());

                        airUnitAvailable = airUnitAvailable.GetRange(0, nbAirUnitToUsed);

                        LogIa(DebugLogType.IaDetail, "Using air units : " + nbAirUnitToUsed + " - to compensate ratio : " + newCombatHelper.BestRatio.m_attack + ":" + newCombatHelper.BestRatio.m_defense);

                    }
                    else
                    {
                        airUnitAvailable.Clear();
                        LogIa(DebugLogType.IaDetail, "Not using air units");
                    }
                }


                var comparer = new StackAttackComparer();
                // Replenishment actions are built in StackAttackComparer order. They are queued
                // after every move order and before the attack.
                attackStackList.Sort(comparer);
                var repActionList = new List<ReplenishmentAction>();
                foreach (StackLogic stack in attackStackList)
                {
                    var curStack = stack as StackLogic;
                    repActionList.AddRange(CreateStackReplenishmentActions(curStack));
                }

                foreach (ReplenishmentAction replenAct in repActionList)
                {
                    actionList.Add(replenAct);
                }

                var attackAction = IAOrderHelper.CreateAttackOrder(attackStackList, airUnitAvailable, newCombatHelper.Target.GetCoordinates());



                LogIa(DebugLogType.IaDetail, "attackAction : " + attackAction +
                    " actor list count : " + attackAction.ActorsList.Count +
                    " target coord " + attackAction.TargetCoordinates.PrintString());


                actionList.Add(attackAction);

                // Every order shares the same interest value and node id and carries
                // CopyPursuitList as its callback.
                foreach (WBAction act in actionList)
                {
                    MasterMind.AddWBAction(act, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType(), CopyPursuitList);
                }

                int pursuitMode = GetExcelParameterInt(ParamExcelType.AttackPursuitAuto);

                // Pursuit runs only when auto mode is 1 and the snapshot is non-empty. The pursuit
                // hex is used when it is the objective itself, or when it is next to an ally and
                // no farther from the objective than the pursuing stack. For example, distance 2
                // against 3 qualifies. && binds tighter than ||.
                if (m_pursuitListCopy.Count > 0 && pursuitMode == 1)
                {
                    var pursuitCoordinates = ScenarioLogicAi.m_pursuitHex.m_gridCoordinates;

                    bool posCloseEnemy = ScenarioLogicAi.m_pursuitStack.IsHexCloseToAlly(pursuitCoordinates);

                    bool closerByPursuitHex = objective.DistanceTo(pursuitCoordinates) <= objective.DistanceTo(ScenarioLogicAi.m_pursuitStack.GetCoordinates());

                    if (objective == pursuitCoordinates || posCloseEnemy && closerByPursuitHex)
                    {
                        var pursuitAction = IAOrderHelper.CreateMoveOrderPursuit(ScenarioLogicAi.m_pursuitStack, m_pursuitListCopy, pursuitCoordinates);
                        // The pursuit order gets no callback, so it does not refresh the snapshot.
                        MasterMind.AddWBAction(pursuitAction, ParentCondition.GetConditionValue(), m_nodeId, GetNodeType(), null);
                    }

                }


                //On modifie les paramètres
                var attackingStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.AttackingStacks);
                var stillUsableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.StillUsableStacks);

                var commanderStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.CommanderStacks);

                // Each attacking stack is removed from the AttackingStacks, StillUsableStacks and
                // CommanderStacks shared lists wherever it appears.
                foreach (StackLogic stack in attackStackList)
                {
                    var curStack = stack as StackLogic;
                    if (attackingStacks.Contains(curStack))
                    {
                        attackingStacks.Remove(curStack);
                    }
                    if (stillUsableStacks.Contains(curStack))
                    {
                        stillUsableStacks.Remove(curStack);
                    }
                    if (commanderStacks.Contains(curStack))
                    {
                        commanderStacks.Remove(curStack);
                    }
                }



                //Quand il n'y a plus d'unité combattante sur le stack on le supprime de la 
                //liste des target pour les attaques à venir

                var targetedStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.TargetedStacks);
                // The target leaves TargetedStacks when it has no units left or its hex is no
                // longer targetable; otherwise it stays available for later attacks.
                if (newCombatHelper.Target.Units.Count == 0)
                {
                    if (targetedStacks.Contains(newCombatHelper.Target))
                    {
                        targetedStacks.Remove(newCombatHelper.Target);
                    }
                }
                else
                {
                    var hexOfTarget = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(newCombatHelper.Target.GetCoordinates());
                    if (!ScenarioLogicAi.IsTargetableHexagon(hexOfTarget))
                    {
                        if (targetedStacks.Contains(newCombatHelper.Target))
                        {
                            targetedStacks.Remove(newCombatHelper.Target);
                        }
                    }
                }

                ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
            }
            else
            {
                LogIa(DebugLogType.IaDetail, "No insterest found. Continue generation false");
                ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, false);
            }
        }
    }
}
