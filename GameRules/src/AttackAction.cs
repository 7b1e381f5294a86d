/*
 * Defines the attack action that stacks and air units named in the actors list make against the
 * hexagon at TargetCoordinates. IsRealizable decides whether the attack may be issued, from the
 * target hexagon and the selected units of each actor stack. ExecuteAction then drives
 * ScenarioLogic through one combat in a fixed sequence: zone-of-control snapshot, force ratio,
 * anti-air step, losses, ambush, main table, retreat and pursuit, then border update, fatigue and
 * eliminations. ScenarioLogic holds the shared state between these calls (ModifiedRatio, the
 * ratio-loss fields, m_combatLosses), so the order of the calls is part of the rule set.
 * ExecuteServerAction only closes the retreat phase.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    [Serializable]
    public class AttackAction : WBAction
    {
        /// <summary>
        /// The base constructor stores the target and actor list; this one only tags the action as
        /// an attack.
        /// </summary>
        public AttackAction(MapCoordinate targetCoordinates, List<string> actorsList)
            : base(targetCoordinates, actorsList)
        {
            ActionType = WBActionType.Attack;
        }

        /// <summary>
        /// Copy constructor; it forces ActionType to Attack whatever type the copied action had.
        /// </summary>
        public AttackAction(WBAction cpy)
            : base(cpy)
        {
            ActionType = WBActionType.Attack;
        }

        /// <summary>
        /// Result starts true and every check is folded in with &amp;=, so one stack that cannot
        /// reach the target or one non-commander that cannot attack makes the whole action
        /// unrealizable.
        /// </summary>
        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            bool result = true;
            HexagonLogic targetedHex = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates);

            if (result)
            {

                List<StackLogic> stacks = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(ActorsList);
                // Indexing the first element throws if the actors list yields no stack.
                StackLogic stack = stacks[0];



                // Stays true unless at least one selected unit is not a commander, so an attack
                // made only of commanders, or with no selected units at all, is refused below.
                bool onlyCommanders = true;

                foreach (StackLogic stackLogic in stacks)
                {
                    // A null hexagon (coordinates off the map) fails every stack, and the target
                    // must be in each stack's own targetable set, not just in one.
                    result &= targetedHex != null && scenarioLogic.GetTargetableHexagons(stackLogic).Contains(targetedHex);

                    foreach (UnitData unit in stackLogic.SelectedUnits)
                    {
                        // Commanders are exempt from the CanUnitAttack check; only the other units
                        // must be able to attack.
                        if(!stackLogic.IsUnitCommander(unit))
                        {
                            onlyCommanders = false;
                            result &= stackLogic.CanUnitAttack(unit);
                        }

                    }
                }

                if (onlyCommanders)
                {
                    result = false;
                }

            }

            return result;
        }



        /// <summary>
        /// The order of the ScenarioLogic calls matters because each step reads ratios, losses or
        /// selections left by the one before it.
        /// </summary>
        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {

            bool result = true;

            if (result)
            {

                // Holds the occupied hexagon and zone-of-control hexagons of a side before combat;
                // after combat these are tested for contact with the enemy zone of control.
                List<HexagonLogic> zocHexagonsBefore = new List<HexagonLogic>();
                List<HexagonLogic> conflictZones = new List<HexagonLogic>();

                List<StackLogic> stacks = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(ActorsList);

                List<UnitData> selectedUnits = new List<UnitData>();

                foreach (StackLogic stackLogic in stacks)
                {
                    zocHexagonsBefore.Add(stackLogic.CurrentOccupiedHexagon);

                    if ((stackLogic.ZocList != null))
                    {
                        zocHexagonsBefore.AddRange(stackLogic.ZocList);
                    }

                    foreach (UnitData unit in stackLogic.SelectedUnits)
                    {
                        selectedUnits.Add(unit);
                        // Each selected unit is marked as having attacked before any combat values
                        // are computed.
                        scenarioLogic.ApplyUnitAttack(unit);
                    }



                }

                // check if attack generated a conflict zone
                conflictZones = IsAConflictZone(zocHexagonsBefore, stacks[0].GetStackFaction(), conflictZones);

                // The list is emptied so it can be refilled with the defender's hexagons.
                zocHexagonsBefore.Clear();




                // Air units from the actors list are selected here and also marked as having
                // attacked; all of them take part in the first ratio computation.
                List<AirUnitLogic> airUnits = scenarioLogic.GetAndSelectAirUnitsFromActorsList(ActorsList);

                foreach (AirUnitLogic airUnit in airUnits)
                {
                    scenarioLogic.ApplyUnitAttack(airUnit.AirUnitData);
                }

                // The target hexagon must hold a stack, because its members are read right away.
                StackLogic defenderStack = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates).StackLogic;
                List<UnitData> defenderSelectedUnits = new List<UnitData>();
                // Snapshot taken before combat, so the fatigue and status loops at the end walk
                // the defenders as they stood at the start, whatever happens to
                // defenderStack.Units meanwhile.
                defenderSelectedUnits.AddRange(defenderStack.Units);
                defenderStack.SelectAllUnits();
                zocHexagonsBefore.Add(defenderStack.CurrentOccupiedHexagon);

                if (defenderStack.ZocList != null)
                    zocHexagonsBefore.AddRange(defenderStack.ZocList);

                // if attack on adverse stack, same computations;
                conflictZones.AddRange(IsAConflictZone(zocHexagonsBefore, defenderStack.GetStackFaction(), conflictZones));

                // Counts attacks per hexagon: the first attack stores 1 and each later attack on
                // the same hexagon adds 1.
                if (!scenarioLogic.HexagonAttacked.ContainsKey(defenderStack.CurrentOccupiedHexagon))
                    scenarioLogic.HexagonAttacked.Add(defenderStack.CurrentOccupiedHexagon, 1);
                else
                    scenarioLogic.HexagonAttacked[defenderStack.CurrentOccupiedHexagon] += 1;


                // First ratio uses every air unit in the actors list; its Diff becomes the
                // starting value of DCARatioLoss and a copy of the ratio is kept as
                // RatioBeforeDCA.
                scenarioLogic.ComputePreCombatModifiedForceRatio(stacks, defenderStack, airUnits, CombatAttackStrength.Normal);

                scenarioLogic.DCARatioLoss = scenarioLogic.ModifiedRatio.Diff();
                scenarioLogic.RatioBeforeDCA = new CombatRatio(scenarioLogic.ModifiedRatio);


                // Air pre-combat step; afterwards only the units returned by GetAirUnitsCanFight
                // count toward the ratio.
                scenarioLogic.ComputeAirUnitPreCombat(airUnits, defenderStack, false);




                scenarioLogic.InitCombatLosses(stacks, defenderStack, CombatAttackStrength.Normal);

                scenarioLogic.ComputePreCombatModifiedForceRatio(stacks, defenderStack, scenarioLogic.GetAirUnitsCanFight(), CombatAttackStrength.Normal);
                // DCARatioLoss ends as Diff before minus Diff after the air step, e.g. 3 before
                // and 1 after gives 2.
                scenarioLogic.DCARatioLoss -= scenarioLogic.ModifiedRatio.Diff();

                // Same pattern for the ambush: Diff before the ambush here, minus Diff after it at
                // the next recomputation.
                scenarioLogic.AmbushRatioLoss = scenarioLogic.ModifiedRatio.Diff();

                scenarioLogic.ComputeAmbush(stacks, defenderStack, CombatAttackStrength.Normal);

                // If the first attacking stack has no units left after the ambush, only the main
                // table result is computed: no losses, retreat or pursuit, and AmbushRatioLoss
                // keeps its pre-ambush value.
                if (stacks[0].Units.Count != 0)
                {
                    scenarioLogic.ComputePreCombatModifiedForceRatio(stacks, defenderStack, scenarioLogic.GetAirUnitsCanFight(), CombatAttackStrength.Normal);
                    scenarioLogic.AmbushRatioLoss -= scenarioLogic.ModifiedRatio.Diff();

                    scenarioLogic.ComputeCombatMainTableResult();
                    scenarioLogic.ComputeCombatLosses(stacks, defenderStack, CombatAttackStrength.Normal);
                    scenarioLogic.ComputeDefRetreat(stacks, defenderStack);

                    HexagonLogic targetedHexagon = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates);
                    scenarioLogic.ComputePursuit(stacks, defenderStack, targetedHexagon);
                }
                else
                {
                    scenarioLogic.ComputeCombatMainTableResult();
                }
                // Only hexagons left without a stack, or with an invisible one, stay candidates
                // for the border update.
                conflictZones = RemoveNotDeadStack(conflictZones);

                WBDebug.Log(scenarioLogic.m_combatLosses.PrintString(), false);

                scenarioLogic.UpdateBorder(HexagonLogic.ConvertHexagonLogicToMapCoordinate(conflictZones), scenarioLogic.ScenarioDatas.ActiveFaction);

                // ComputeUnitStatus for every attacking unit below is called on
                // scenarioLogic.Stacks[0].
                StackLogic attackStack = scenarioLogic.Stacks[0];


                // Fatigue is applied to all attackers before any status is computed, so the status
                // check sees post-combat fatigue.
                foreach (StackLogic stackLogic in stacks)
                {
                    if (stackLogic != null)
                    {
                        foreach (UnitData unit in stackLogic.SelectedUnits)
                        { 
                            if (unit != null)
                            {
                                stackLogic.ComputeAfterFightingFatigue(unit);
                            }
                        }
                    }
                }


                foreach (UnitData unit in selectedUnits)
                {
                    attackStack.ComputeUnitStatus(unit);
                    if (unit.Status == ScenarioConstants.UnitStatus.Eliminated)
                    {
                        scenarioLogic.KillLogicUnitInStack(unit);
                    }
                }

                // Defenders follow the same fatigue-then-status order but are removed through
                // KillLogicUnitInStackAfterFatigue.
                if (defenderStack != null)
                {
                    foreach (UnitData unit in defenderSelectedUnits)
                    {
                        if (unit != null)
                        {
                            defenderStack.ComputeAfterFightingFatigue(unit);
                        }
                    }

                    foreach (UnitData unit in defenderSelectedUnits)
                    {
                        if (unit != null)
                        {
                            defenderStack.ComputeUnitStatus(unit);
                            if (unit.Status == ScenarioConstants.UnitStatus.Eliminated)
                            {
                                scenarioLogic.KillLogicUnitInStackAfterFatigue(unit);
                            }

                        }
                    }
                }

                scenarioLogic.InitializeRetreatDisplayInfos();
            }


            return result;
        }

        /// <summary>
        /// Keeps each hexagon not already in existAlready that lies in the opposing faction's zone
        /// of control; a faction other than Blue or Red yields nothing. Passing the attacker
        /// results as existAlready for the defender keeps the later AddRange from duplicating them.
        /// </summary>
        private List<HexagonLogic> IsAConflictZone(List<HexagonLogic> zocList, ScenarioConstants.Faction faction, List<HexagonLogic> existAlready)
        {
            List<HexagonLogic> result = new List<HexagonLogic>();
            foreach (HexagonLogic z in zocList)
            {
                if (!existAlready.Contains(z))
                {
                    if ((faction == ScenarioConstants.Faction.Blue && z.zocTypeRed != ZocType.NoZoc) ||
                        (faction == ScenarioConstants.Faction.Red && z.zocTypeBlue != ZocType.NoZoc)
                        )
                        result.Add(z);
                }

            }

            return result;
        }

        /// <summary>
        /// Drops every hexagon that still holds a visible stack.
        /// </summary>
        private List<HexagonLogic> RemoveNotDeadStack(List<HexagonLogic> conflictZone)
        {
            List<HexagonLogic> result = new List<HexagonLogic>();

            foreach (HexagonLogic h in conflictZone)
            {
                if (h.StackLogic == null || h.StackLogic.Visibility == StackVisibility.Invisible)
                {
                    result.Add(h);
                }
            }

            return result;
        }


        /// <summary>
        /// Server-side step: it only ends the retreat logic and always reports success.
        /// </summary>
        public override bool ExecuteServerAction(ScenarioLogic scenarioLogic)
        {
            scenarioLogic.RetreatEndLogic();
            return true;
        }
    }
}
