/*
 * Applies combat-table life-point losses to attacking and defending units and removes the units
 * that die from their stacks. Each side has three ways to spread the loss: one point per unit per
 * pass in strength order, a one-pass pro-rata share by attack strength, or alternating between a
 * front-of-list pick and a random pick. Attacker units are split into six tiers by contact or
 * range and by a parameter band, and each tier is only touched once the tiers before it are empty
 * while points remain. Attacker totals are added to m_combatLosses, while defender totals
 * overwrite it. Every death goes through the kill helpers, which record the loss, bump the faction
 * counters and delete a stack when its last unit goes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
namespace GameRules
{
    public partial class ScenarioLogic
    {
#region Combat
        /// <summary>
        /// Spreads m_combatTableResult.attPVToLose over the attacking units. Each tier's list is
        /// sorted with a comparer built on the defending stack, then hit one point per unit per
        /// pass until the points run out or the tier is empty. Example: 5 points on units with 3
        /// and 1 LP: pass one leaves 2 and 0 and removes the second unit (3 points left), pass two
        /// leaves 1, pass three leaves 0 and removes the first; 1 point then moves to the next
        /// tier.
        /// </summary>
        private void ComputeCombatAttackingLossesByStrength( List<StackLogic> attackStacks, StackLogic defenseStack )
        {
            int pvToLose = m_combatTableResult.attPVToLose;
            int losses = 0;
            List<UnitData> unitsToKill = new List<UnitData>();
            // Status checks for contact tiers use this first stack for every unit, so attackStacks
            // must not be empty.
            StackLogic eliStackLogic = attackStacks[0];
            UnitStrengthComparer unitStrengthComparer = new UnitStrengthComparer( defenseStack );

            //champs contact
            List<UnitData> tempList1 = GetFieldContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList1.Sort( unitStrengthComparer );
            //soutien contact
            List<UnitData> tempList2 = GetSupportContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList2.Sort( unitStrengthComparer );
            //commandant contact
            List<UnitData> tempList3 = GetCommanderContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList3.Sort( unitStrengthComparer );
            //champs distance
            List<UnitData> tempList4 = GetFieldDistUnitsAtRange( attackStacks, defenseStack );
            tempList4.Sort( unitStrengthComparer );
            //soutien distance
            List<UnitData> tempList5 = GetSupportDistUnitsAtRange( attackStacks, defenseStack );
            tempList5.Sort( unitStrengthComparer );
            //commandant distance
            List<UnitData> tempList6 = GetCommanderDistUnitsAtRange( attackStacks, defenseStack );
            tempList6.Sort( unitStrengthComparer );

            // The outer loop repeats full passes. The inner foreach gives each remaining unit
            // exactly one point in sorted order and stops mid-pass once the budget reaches zero.
            while ( tempList1.Count > 0 && pvToLose > 0 )
            {
                // Reused across tiers and passes, so it must be cleared before each pass or units
                // killed earlier would be removed and counted again.
                unitsToKill.Clear();
                foreach ( UnitData unit in tempList1 )
                {
                    unit.CurrentLifePoint--;
                    unit.m_unitImpulsionData.LifePointsLost++;
                    // ComputeUnitStatus can mark a unit Eliminated while it still has life points,
                    // so contact units are also killed on status, not only at zero LP.
                    eliStackLogic.ComputeUnitStatus( unit );
                    if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                    {
                        unitsToKill.Add( unit );
                    }
                    pvToLose--;
                    if ( pvToLose <= 0 )
                    {
                        break;
                    }
                }
                // Dead units are removed after the pass because removing from tempList1 inside its
                // own foreach would throw on the next iteration.
                losses += unitsToKill.Count;
                foreach ( UnitData unit in unitsToKill )
                {
                    tempList1.Remove( unit );
                    // Also detaches the unit from its StackLogic and can delete the whole stack if
                    // it was the last unit.
                    KillLogicUnitInStacksList( unit, attackStacks );
                }
            }

            // Points spent are computed as the starting budget minus what remains. The same
            // accumulate step is repeated at every exit of the tier cascade, so each branch must
            // add both totals exactly once.
            if ( pvToLose <= 0 )
            {
                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                m_combatLosses.attUnitLosses += losses;
            }
            else
            {
                // The support-contact tier takes points only if the field-contact tier ran dry
                // first, and follows the same one-point-per-pass rule.
                while ( tempList2.Count > 0 && pvToLose > 0 )
                {
                    unitsToKill.Clear();
                    foreach ( UnitData unit in tempList2 )
                    {
                        unit.CurrentLifePoint--;
                        unit.m_unitImpulsionData.LifePointsLost++;
                        eliStackLogic.ComputeUnitStatus( unit );
                        if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                        {
                            unitsToKill.Add( unit );
                        }
                        pvToLose--;
                        if ( pvToLose <= 0 )
                        {
                            break;
                        }
                    }
                    losses += unitsToKill.Count;
                    foreach ( UnitData unit in unitsToKill )
                    {
                        tempList2.Remove( unit );
                        KillLogicUnitInStacksList( unit, attackStacks );
                    }
                }

                if ( pvToLose <= 0 )
                {
                    m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                    m_combatLosses.attUnitLosses += losses;
                }
                else
                {
                    // The commander-contact tier is reached only when both earlier contact tiers
                    // are exhausted.
                    while ( tempList3.Count > 0 && pvToLose > 0 )
                    {
                        unitsToKill.Clear();
                        foreach ( UnitData unit in tempList3 )
                        {
                            unit.CurrentLifePoint--;
                            unit.m_unitImpulsionData.LifePointsLost++;
                            eliStackLogic.ComputeUnitStatus( unit );
                            if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                            {
                                unitsToKill.Add( unit );
                            }
                            pvToLose--;
                            if ( pvToLose <= 0 )
                            {
                                break;
                            }
                        }
                        losses += unitsToKill.Count;
                        foreach ( UnitData unit in unitsToKill )
                        {
                            tempList3.Remove( unit );
                            KillLogicUnitInStacksList( unit, attackStacks );
                        }
                    }

                    if ( pvToLose <= 0 )
                    {
                        m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                        m_combatLosses.attUnitLosses += losses;
                    }
                    else
                    {
                        // Distance tiers skip ComputeUnitStatus, so these units die only when
                        // their life points reach zero.
                        while ( tempList4.Count > 0 && pvToLose > 0 )
                        {
                            unitsToKill.Clear();
                            foreach ( UnitData unit in tempList4 )
                            {
                                unit.CurrentLifePoint--;
                                unit.m_unitImpulsionData.LifePointsLost++;
                                if ( unit.CurrentLifePoint <= 0 )
                                {
                                    unitsToKill.Add( unit );
                                }
                                pvToLose--;
                                if ( pvToLose <= 0 )
                                {
                                    break;
                                }
                            }
                            losses += unitsToKill.Count;
                            foreach ( UnitData unit in unitsToKill )
                            {
                                tempList4.Remove( unit );
                                KillLogicUnitInStacksList( unit, attackStacks );
                            }
                        }

                        if ( pvToLose <= 0 )
                        {
                            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                            m_combatLosses.attUnitLosses += losses;
                        }
                        else
                        {
                            // The support-distance tier follows the same zero-LP-only rule as the
                            // field-distance tier.
                            while ( tempList5.Count > 0 && pvToLose > 0 )
                            {
                                unitsToKill.Clear();
                                foreach ( UnitData unit in tempList5 )
                                {
                                    unit.CurrentLifePoint--;
                                    unit.m_unitImpulsionData.LifePointsLost++;
                                    if ( unit.CurrentLifePoint <= 0 )
                                    {
                                        unitsToKill.Add( unit );
                                    }
                                    pvToLose--;
                                    if ( pvToLose <= 0 )
                                    {
                                        break;
                                    }
                                }
                                losses += unitsToKill.Count;
                                foreach ( UnitData unit in unitsToKill )
                                {
                                    tempList5.Remove( unit );
                                    KillLogicUnitInStacksList( unit, attackStacks );
                                }
                            }

                            if ( pvToLose <= 0 )
                            {
                                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                                m_combatLosses.attUnitLosses += losses;
                            }
                            else
                            {
                                // This is the last tier. Whatever budget is still left afterwards
                                // is simply not spent, because the addition below uses only points
                                // actually removed.
                                while ( tempList6.Count > 0 && pvToLose > 0 )
                                {
                                    unitsToKill.Clear();
                                    foreach ( UnitData unit in tempList6 )
                                    {
                                        unit.CurrentLifePoint--;
                                        unit.m_unitImpulsionData.LifePointsLost++;
                                        if ( unit.CurrentLifePoint <= 0 )
                                        {
                                            unitsToKill.Add( unit );
                                        }
                                        pvToLose--;
                                        if ( pvToLose <= 0 )
                                        {
                                            break;
                                        }
                                    }
                                    losses += unitsToKill.Count;
                                    foreach ( UnitData unit in unitsToKill )
                                    {
                                        tempList6.Remove( unit );
                                        KillLogicUnitInStacksList( unit, attackStacks );
                                    }
                                }

                                // Reached whether or not the budget was used up, so this is the
                                // single accounting point for the deepest branch.
                                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                                m_combatLosses.attUnitLosses += losses;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Spreads m_combatTableResult.defPVToLose over every unit of the single defending stack,
        /// using the same pass-by-pass, one-point-per-unit scheme as the attacker's by-strength
        /// path. It has no tiers.
        /// </summary>
        private void ComputeCombatDefendingLossesByStrength( StackLogic defenseStack )
        {
            int pvToLose = m_combatTableResult.defPVToLose;
            int losses = 0;
            StackLogic eliStackLogic = defenseStack;
            List<UnitData> unitsToKill = new List<UnitData>();
            // The list is a copy because KillLogicUnitInStack removes units from
            // defenseStack.Units. Sorting and removing on the copy leaves the stack's own order
            // alone.
            List<UnitData> tempList1 = new List<UnitData>( defenseStack.Units );
            UnitStrengthComparer unitStrengthComparer = new UnitStrengthComparer( defenseStack );
            tempList1.Sort( unitStrengthComparer );

            while ( tempList1.Count > 0 && pvToLose > 0 )
            {
                unitsToKill.Clear();
                foreach ( UnitData unit in tempList1 )
                {
                    unit.CurrentLifePoint--;
                    unit.m_unitImpulsionData.LifePointsLost++;
                    // Status is recomputed after every point, so a unit that becomes Eliminated
                    // before reaching zero LP is still killed.
                    eliStackLogic.ComputeUnitStatus( unit );
                    if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                    {
                        unitsToKill.Add( unit );
                    }
                    pvToLose--;
                    if ( pvToLose <= 0 )
                    {
                        break;
                    }
                }
                losses += unitsToKill.Count;
                foreach ( UnitData unit in unitsToKill )
                {
                    tempList1.Remove( unit );
                    // When the last unit dies this removes the defending stack from Stacks and
                    // clears its hexagon.
                    KillLogicUnitInStack( unit, defenseStack );
                }
            }

            // Unlike the attacker paths, these assignments replace any previous defender totals
            // instead of adding to them.
            m_combatLosses.defPVLosses = m_combatTableResult.defPVToLose - pvToLose;
            m_combatLosses.defUnitLosses = losses;
        }

        /// <summary>
        /// Gives each attacking unit within the defender's maximum range a share of the loss in
        /// proportion to its normal attack, in one pass. Example: 5 points over strengths 6, 3 and
        /// 1 (total 10) gives ceil(3)=3, then ceil(1.5)=2, and the budget is gone before the third
        /// unit, which takes nothing.
        /// </summary>
        private void ComputeCombatAttackingLossesProrata( List<StackLogic> attackStacks, StackLogic defenseStack )
        {
            // The starting budget is kept apart from pvToLose because every share is computed
            // against the full starting amount, not against what remains.
            int baseTotalPvLoss = m_combatTableResult.attPVToLose;
            int pvToLose = m_combatTableResult.attPVToLose;
            int losses = 0;
            List<UnitData> units = new List<UnitData>();
            List<UnitData> unitsToKill = new List<UnitData>();
            float totalStrength = 0f;
            MapCoordinate defenseCoordinates = defenseStack.CurrentOccupiedHexagon.m_gridCoordinates;
            float dist = 0f, unitStength = 0f;
            foreach ( StackLogic stack in attackStacks )
            {
                dist = stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( defenseCoordinates );
                // The distance test includes contact range (distance 0 or 1). All of a stack's
                // Units are taken here, not only its SelectedUnits as the tier helpers use.
                if ( dist <= defenseStack.GetDefendingStackMaxRange() )
                {
                    units.AddRange( stack.Units );
                    foreach ( UnitData unit in stack.Units )
                    {
                        unitStength = stack.GetUnitNormalAttack( unit, false );
                        // A strength of zero or less counts as 1, so every unit in range adds to
                        // the total and gets a non-zero share. It also keeps the total above zero
                        // whenever any unit is in range.
                        totalStrength += unitStength > 0 ? unitStength : 1;
                    }
                }
            }
            UnitStrengthComparer unitStrengthComparer = new UnitStrengthComparer( attackStacks[0] );
            units.Sort( unitStrengthComparer );
            int pvLossUnit = 0;
            // When no stack is in range the list is empty and this loop never runs, so the zero
            // total is never used as a divisor.
            foreach ( UnitData unit in units )
            {
                unitStength = attackStacks[0].GetUnitNormalAttack( unit, false );
                unitStength = unitStength > 0 ? unitStength : 1;
                // Rounding up means the early units in sort order can use up the whole budget,
                // leaving later units untouched.
                pvLossUnit = (int)Math.Ceiling( (unitStength * baseTotalPvLoss) / totalStrength );
                if ( pvLossUnit > pvToLose )
                {
                    pvLossUnit = pvToLose;
                }
                // A unit cannot lose more than it has. The points it could not absorb are not
                // passed on, so the total spent can be less than the budget.
                if ( pvLossUnit > unit.CurrentLifePoint )
                {
                    pvLossUnit = unit.CurrentLifePoint;
                }
                // This path does not update LifePointsLost or call ComputeUnitStatus, so only zero
                // LP kills a unit here.
                unit.CurrentLifePoint -= pvLossUnit;
                if ( unit.CurrentLifePoint <= 0 )
                {
                    unitsToKill.Add( unit );
                }
                pvToLose -= pvLossUnit;
                if ( pvToLose <= 0 )
                {
                    break;
                }
            }
            // Kills are deferred until the share loop is done, so removing units from their stacks
            // cannot disturb the shares still being handed out.
            losses += unitsToKill.Count;
            foreach ( UnitData unit in unitsToKill )
            {
                KillLogicUnitInStacksList( unit, attackStacks );
            }

            m_combatLosses.attPVLosses += baseTotalPvLoss - pvToLose;
            m_combatLosses.attUnitLosses += losses;
        }

        /// <summary>
        /// The defender's pro-rata version is the same one-pass proportional split as the
        /// attacker's, applied to all units of the defending stack, with status checks added.
        /// </summary>
        private void ComputeCombatDefendingLossesProrata( StackLogic defenseStack )
        {
            int baseTotalPvLoss = m_combatTableResult.defPVToLose;
            int pvToLose = m_combatTableResult.defPVToLose;
            int losses = 0;
            StackLogic eliStackLogic = defenseStack;
            // This is the stack's own list, not a copy, so the Sort below reorders
            // defenseStack.Units itself.
            List<UnitData> units = defenseStack.Units;
            List<UnitData> unitsToKill = new List<UnitData>();
            float totalStrength = 0f;
            foreach ( UnitData unit in units )
            {
                float temp = defenseStack.GetUnitNormalAttack( unit, false );
                // Same floor of 1 as on the attacker side. An empty stack leaves the total at
                // zero, but the loop below then has nothing to divide for.
                totalStrength += temp>0?temp:1;
            }
            float unitStength = 0f;
            UnitStrengthComparer unitStrengthComparer = new UnitStrengthComparer( defenseStack );
            units.Sort( unitStrengthComparer );
            int pvLossUnit = 0;
            foreach ( UnitData unit in units )
            {
                unitStength = defenseStack.GetUnitNormalAttack( unit, false );
                unitStength = unitStength > 0 ? unitStength : 1;
                pvLossUnit = (int)Math.Ceiling( (unitStength * baseTotalPvLoss) / totalStrength );
                if ( pvLossUnit > pvToLose )
                {
                    pvLossUnit = pvToLose;
                }
                // Caps the share at the unit's remaining life points. The surplus is not given to
                // other units.
                if ( unit.CurrentLifePoint < pvLossUnit )
                {
                    pvLossUnit = unit.CurrentLifePoint;
                }
                unit.CurrentLifePoint -= pvLossUnit;
                // Recomputed after the share is applied, so a unit can be eliminated by status
                // while keeping some life points.
                eliStackLogic.ComputeUnitStatus( unit );
                if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                {
                    unitsToKill.Add( unit );
                }
                pvToLose -= pvLossUnit;
                if ( pvToLose <= 0 )
                {
                    break;
                }
            }
            // Killing inside the share loop would remove from defenseStack.Units while it is being
            // enumerated. That is why deaths are collected and applied here.
            losses += unitsToKill.Count;
            foreach ( UnitData unit in unitsToKill )
            {
                KillLogicUnitInStack( unit, defenseStack );
            }

            // These assignments overwrite the defender totals, as in the other defender paths.
            m_combatLosses.defPVLosses = baseTotalPvLoss - pvToLose;
            m_combatLosses.defUnitLosses = losses;
        }

        /// <summary>
        /// Spreads the attacker's loss over the same six tiers, one point at a time. A counter
        /// alternates between taking units from the front of the sorted list and picking a random
        /// unit, and dead units leave the tier at once instead of after a pass.
        /// </summary>
        private void ComputeCombatAttackingLossesRandomStrengthType( List<StackLogic> attackStacks, StackLogic defenseStack )
        {
            int pvToLose = m_combatTableResult.attPVToLose;
            int losses = 0;
            int unitIndex;
            UnitData unit;
            int type1sChanged = 0, Type1Count = 0;
            // Orders units by type with Type1 as the reference, then by strength. The front-walk
            // picks therefore reach the units the comparer puts first before the rest.
            UnitTypeThenStrengthComparer unitTypeThenStrengthComparer = new UnitTypeThenStrengthComparer( ScenarioConstants.UnitType.Type1, defenseStack );

            //champs contact
            List<UnitData> tempList1 = GetFieldContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList1.Sort( unitTypeThenStrengthComparer );
            //soutien contact
            List<UnitData> tempList2 = GetSupportContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList2.Sort( unitTypeThenStrengthComparer );
            //commandant contact
            List<UnitData> tempList3 = GetCommanderContactUnits( attackStacks, defenseStack.CurrentOccupiedHexagon.m_gridCoordinates );
            tempList3.Sort( unitTypeThenStrengthComparer );
            //champs distance
            List<UnitData> tempList4 = GetFieldDistUnitsAtRange( attackStacks, defenseStack );
            tempList4.Sort( unitTypeThenStrengthComparer );
            //soutien distance
            List<UnitData> tempList5 = GetSupportDistUnitsAtRange( attackStacks, defenseStack );
            tempList5.Sort( unitTypeThenStrengthComparer );
            //commandant distance
            List<UnitData> tempList6 = GetCommanderDistUnitsAtRange( attackStacks, defenseStack );
            tempList6.Sort( unitTypeThenStrengthComparer );

            // The number of Type1 units in the tier limits how far the front walk may run before
            // the counter resets.
            Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList1, defenseStack );
            type1sChanged = 0;
            while ( tempList1.Count > 0 && pvToLose > 0 )
            {
                // Even counter values pick index counter/2 and odd values pick a random index. In
                // C# a negative odd value such as -1 gives -1 % 2 == -1, so it takes the random
                // branch.
                if ( type1sChanged % 2 == 0 )
                {
                    unitIndex = type1sChanged / 2;
                }
                else
                {
                    // Random.Next with these bounds returns an index from 0 up to Count minus 1,
                    // so it always points at a live unit.
                    unitIndex = m_impulsionRandom.Next( 0, tempList1.Count );
                }
                unit = tempList1[unitIndex];
                unit.CurrentLifePoint--;
                unit.m_unitImpulsionData.LifePointsLost++;
                if ( unit.CurrentLifePoint <= 0 )
                {
                    if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                    {
                        Type1Count--;
                        // When a Type1 unit dies the list shrinks. Taking 2 off the counter,
                        // before the ++ below, makes the next even pick land on the same index,
                        // which now holds the next unit.
                        type1sChanged-=2;
                    }
                    tempList1.Remove( unit );
                    KillLogicUnitInStacksList( unit, attackStacks );
                    losses++;
                }
                pvToLose--;
                type1sChanged++;
                // Resets the walk once the counter is below -1, passes the list size, or runs past
                // the surviving Type1 count. Example: with [Type1 at 1 LP, other at 2 LP] and 3
                // points, the counter goes 0, then -2 after the kill, then -1 (random pick hits
                // the other unit), then 0 (front pick kills it). Both units die and no reset
                // fires.
                if ( type1sChanged < -1 || type1sChanged > tempList1.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                {
                    type1sChanged = 0;
                }
            }

            // As in the by-strength path, the totals are added exactly once at whichever tier uses
            // up the budget.
            if ( pvToLose <= 0 )
            {
                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                m_combatLosses.attUnitLosses += losses;
            }
            else
            {
                // Each tier starts its own walk: the Type1 count is taken from this tier and the
                // counter starts again at zero.
                Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList2, defenseStack );
                type1sChanged = 0;
                while ( tempList2.Count > 0 && pvToLose > 0 )
                {
                    if ( type1sChanged % 2 == 0 )
                    {
                        unitIndex = type1sChanged / 2;
                    }
                    else
                    {
                        unitIndex = m_impulsionRandom.Next( 0, tempList2.Count );
                    }
                    unit = tempList2[unitIndex];
                    unit.CurrentLifePoint--;
                    unit.m_unitImpulsionData.LifePointsLost++;
                    if ( unit.CurrentLifePoint <= 0 )
                    {
                        if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                        {
                            Type1Count--;
                            type1sChanged-=2;
                        }
                        tempList2.Remove( unit );
                        KillLogicUnitInStacksList( unit, attackStacks );
                        losses++;
                    }
                    pvToLose--;
                    type1sChanged++;
                    if ( type1sChanged < -1 || type1sChanged > tempList2.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                    {
                        type1sChanged = 0;
                    }
                }

                if ( pvToLose <= 0 )
                {
                    m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                    m_combatLosses.attUnitLosses += losses;
                }
                else
                {
                    // The commander-contact tier uses the same alternating pick with its own Type1
                    // count.
                    Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList3, defenseStack );
                    type1sChanged = 0;
                    while ( tempList3.Count > 0 && pvToLose > 0 )
                    {
                        if ( type1sChanged % 2 == 0 )
                        {
                            unitIndex = type1sChanged / 2;
                        }
                        else
                        {
                            unitIndex = m_impulsionRandom.Next( 0, tempList3.Count );
                        }
                        unit = tempList3[unitIndex];
                        unit.CurrentLifePoint--;
                        unit.m_unitImpulsionData.LifePointsLost++;
                        if ( unit.CurrentLifePoint <= 0 )
                        {
                            if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                            {
                                Type1Count--;
                                type1sChanged-=2;
                            }
                            tempList3.Remove( unit );
                            KillLogicUnitInStacksList( unit, attackStacks );
                            losses++;
                        }
                        pvToLose--;
                        type1sChanged++;
                        if ( type1sChanged < -1 || type1sChanged > tempList3.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                        {
                            type1sChanged = 0;
                        }
                    }

                    if ( pvToLose <= 0 )
                    {
                        m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                        m_combatLosses.attUnitLosses += losses;
                    }
                    else
                    {
                        Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList4, defenseStack );
                        type1sChanged = 0;
                        // From this tier on, units are killed only at zero LP. None of the
                        // attacker random tiers calls ComputeUnitStatus.
                        while ( tempList4.Count > 0 && pvToLose > 0 )
                        {
                            if ( type1sChanged % 2 == 0 )
                            {
                                unitIndex = type1sChanged / 2;
                            }
                            else
                            {
                                unitIndex = m_impulsionRandom.Next( 0, tempList4.Count );
                            }
                            unit = tempList4[unitIndex];
                            unit.CurrentLifePoint--;
                            unit.m_unitImpulsionData.LifePointsLost++;
                            if ( unit.CurrentLifePoint <= 0 )
                            {
                                if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                                {
                                    Type1Count--;
                                    type1sChanged-=2;
                                }
                                tempList4.Remove( unit );
                                KillLogicUnitInStacksList( unit, attackStacks );
                                losses++;
                            }
                            pvToLose--;
                            type1sChanged++;
                            if ( type1sChanged < -1 || type1sChanged > tempList4.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                            {
                                type1sChanged = 0;
                            }
                        }

                        if ( pvToLose <= 0 )
                        {
                            m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                            m_combatLosses.attUnitLosses += losses;
                        }
                        else
                        {
                            Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList5, defenseStack );
                            type1sChanged = 0;
                            // The support-distance tier follows the same pattern and is reached
                            // only if all earlier tiers are empty.
                            while ( tempList5.Count > 0 && pvToLose > 0 )
                            {
                                if ( type1sChanged % 2 == 0 )
                                {
                                    unitIndex = type1sChanged / 2;
                                }
                                else
                                {
                                    unitIndex = m_impulsionRandom.Next( 0, tempList5.Count );
                                }
                                unit = tempList5[unitIndex];
                                unit.CurrentLifePoint--;
                                unit.m_unitImpulsionData.LifePointsLost++;
                                if ( unit.CurrentLifePoint <= 0 )
                                {
                                    if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                                    {
                                        Type1Count--;
                                        type1sChanged-=2;
                                    }
                                    tempList5.Remove( unit );
                                    KillLogicUnitInStacksList( unit, attackStacks );
                                    losses++;
                                }
                                pvToLose--;
                                type1sChanged++;
                                if ( type1sChanged < -1 || type1sChanged > tempList5.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                                {
                                    type1sChanged = 0;
                                }
                            }

                            if ( pvToLose <= 0 )
                            {
                                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                                m_combatLosses.attUnitLosses += losses;
                            }
                            else
                            {
                                Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList6, defenseStack );
                                type1sChanged = 0;
                                // This is the last tier. Leftover points after it are dropped, and
                                // the totals below count only points applied.
                                while ( tempList6.Count > 0 && pvToLose > 0 )
                                {
                                    if ( type1sChanged % 2 == 0 )
                                    {
                                        unitIndex = type1sChanged / 2;
                                    }
                                    else
                                    {
                                        unitIndex = m_impulsionRandom.Next( 0, tempList6.Count );
                                    }
                                    unit = tempList6[unitIndex];
                                    unit.CurrentLifePoint--;
                                    unit.m_unitImpulsionData.LifePointsLost++;
                                    if ( unit.CurrentLifePoint <= 0 )
                                    {
                                        if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                                        {
                                            Type1Count--;
                                            type1sChanged-=2;
                                        }
                                        tempList6.Remove( unit );
                                        KillLogicUnitInStacksList( unit, attackStacks );
                                        losses++;
                                    }
                                    pvToLose--;
                                    type1sChanged++;
                                    if ( type1sChanged < -1 || type1sChanged > tempList6.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                                    {
                                        type1sChanged = 0;
                                    }
                                }

                                m_combatLosses.attPVLosses += m_combatTableResult.attPVToLose - pvToLose;
                                m_combatLosses.attUnitLosses += losses;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the alternating front/random scheme to the defending stack's units only. Unlike
        /// the attacker version, a unit can also die on status here.
        /// </summary>
        private void ComputeCombatDefendingLossesRandomStrengthType( StackLogic defenseStack )
        {
            int pvToLose = m_combatTableResult.defPVToLose;
            int losses = 0;
            int unitIndex;
            UnitData unit;
            int type1sChanged = 0, Type1Count = 0;
            UnitTypeThenStrengthComparer unitTypeThenStrengthComparer = new UnitTypeThenStrengthComparer( ScenarioConstants.UnitType.Type1, defenseStack );
            StackLogic eliStackLogic = defenseStack;

            List<StackLogic> defenseStacks = new List<StackLogic>();
            defenseStacks.Add( defenseStack );

            // The copy is kept separate from defenseStack.Units because KillLogicUnitInStack
            // removes units from the stack during the loop.
            List<UnitData> tempList1 = new List<UnitData>( defenseStack.Units );
            tempList1.Sort( unitTypeThenStrengthComparer );

            Type1Count = GetUnitTypeCount( ScenarioConstants.UnitType.Type1, tempList1, defenseStack );
            while ( tempList1.Count > 0 && pvToLose > 0 )
            {
                if ( type1sChanged % 2 == 0 )
                {
                    unitIndex = type1sChanged / 2;
                }
                else
                {
                    unitIndex = m_impulsionRandom.Next( 0, tempList1.Count );
                }
                unit = tempList1[unitIndex];
                unit.CurrentLifePoint--;
                unit.m_unitImpulsionData.LifePointsLost++;
                // Because of this check, an Eliminated unit with life points left is removed and
                // still adjusts the Type1 counter.
                eliStackLogic.ComputeUnitStatus( unit );
                if ( unit.CurrentLifePoint <= 0 || unit.Status == ScenarioConstants.UnitStatus.Eliminated )
                {
                    if ( defenseStack.GetUnitType( unit ) == ScenarioConstants.UnitType.Type1 )
                    {
                        Type1Count--;
                        type1sChanged-=2;
                    }
                    tempList1.Remove( unit );
                    KillLogicUnitInStack( unit, defenseStack );
                    losses++;
                }
                pvToLose--;
                type1sChanged++;
                if ( type1sChanged < -1 || type1sChanged > tempList1.Count || ( Type1Count != 0 && (type1sChanged/2) > Type1Count ) )
                {
                    type1sChanged = 0;
                }
            }

            // The defender results overwrite the previous values instead of accumulating them.
            m_combatLosses.defPVLosses = m_combatTableResult.defPVToLose - pvToLose;
            m_combatLosses.defUnitLosses = losses;
        }

        // Get contact units
        private List<UnitData> GetFieldContactUnits( List<StackLogic> stacksList, MapCoordinate targetCoordinate )
        {
            // Gathers the attackers' field-contact tier: SelectedUnits whose parameter 5 is below
            // 10, from stacks at most one hex from the target.
            List<UnitData> units = new List<UnitData>();

            foreach ( StackLogic stack in stacksList )
            {
                // Firt check the units are close
                if ( stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( targetCoordinate ) > 1 )
                {
                    continue;
                }

                // Get wich units can contact attack
                int soft = 0;
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    // Split units in true contact units and distance units
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    // Values below 10, including negative ones, fall in this band. The band does
                    // not overlap the support (10 to 19) or commander (99) bands, so a unit lands
                    // in at most one contact tier.
                    if ( soft < 10 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        private List<UnitData> GetSupportContactUnits( List<StackLogic> stacksList, MapCoordinate targetCoordinate )
        {
            // Same stack filter as the field-contact helper, but it keeps units whose parameter 5
            // is 10 to 19.
            List<UnitData> units = new List<UnitData>();

            foreach ( StackLogic stack in stacksList )
            {
                // Firt check the units are close
                if ( stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( targetCoordinate ) > 1 )
                {
                    continue;
                }

                // Get wich units can contact attack
                int soft = 0;
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    // Split units in true contact units and distance units
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    if ( soft >= 10 && soft < 20 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        private List<UnitData> GetCommanderContactUnits( List<StackLogic> stacksList, MapCoordinate targetCoordinate )
        {
            // Same stack filter again, keeping only units whose parameter 5 is exactly 99.
            List<UnitData> units = new List<UnitData>();

            foreach ( StackLogic stack in stacksList )
            {
                // Firt check the units are close
                if ( stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( targetCoordinate ) > 1 )
                {
                    continue;
                }

                // Get wich units can contact attack
                int soft = 0;
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    // Split units in true contact units and distance units
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    if ( soft == 99 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        /// <summary>
        /// Gathers field units (parameter 5 below 10) from stacks more than one hex away but within
        /// the defending stack's maximum range.
        /// </summary>
        private List<UnitData> GetFieldDistUnitsAtRange( List<StackLogic> stacksList, StackLogic defendingStack )
        {
            MapCoordinate defMaximumCoordinate = defendingStack.CurrentOccupiedHexagon.m_gridCoordinates;
            List<UnitData> units = new List<UnitData>();
            int soft;
            // The range comes from the defending stack, so the same distance cut-off applies to
            // every attacking stack.
            int defMaximumRange = defendingStack.GetDefendingStackMaxRange();
            float dist = 0;

            foreach ( StackLogic stack in stacksList )
            {
                // First check the units are at range of distance combat
                dist = stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( defMaximumCoordinate );
                // Distance 0 or 1 is excluded so these units never overlap the contact tiers built
                // from the same stacks.
                if ( dist <= 1 || dist > defMaximumRange )
                {
                    continue;
                }

                // Select units
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    if ( soft < 10 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        private List<UnitData> GetSupportDistUnitsAtRange( List<StackLogic> stacksList, StackLogic defendingStack )
        {
            // Distance counterpart of the support-contact helper: the same range window with the
            // 10 to 19 band.
            MapCoordinate defMaximumCoordinate = defendingStack.CurrentOccupiedHexagon.m_gridCoordinates;
            List<UnitData> units = new List<UnitData>();
            int soft;
            int defMaximumRange = defendingStack.GetDefendingStackMaxRange();
            float dist = 0;

            foreach ( StackLogic stack in stacksList )
            {
                // First check the units are at range of distance combat
                dist = stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( defMaximumCoordinate );
                if ( dist <= 1 || dist > defMaximumRange )
                {
                    continue;
                }

                // Select units
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    if ( soft >= 10 && soft < 20 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        private List<UnitData> GetCommanderDistUnitsAtRange( List<StackLogic> stacksList, StackLogic defendingStack )
        {
            // Distance counterpart of the commander-contact helper: the same range window, keeping
            // parameter 5 equal to 99.
            MapCoordinate defMaximumCoordinate = defendingStack.CurrentOccupiedHexagon.m_gridCoordinates;
            List<UnitData> units = new List<UnitData>();
            int soft;
            int defMaximumRange = defendingStack.GetDefendingStackMaxRange();
            float dist = 0;

            foreach ( StackLogic stack in stacksList )
            {
                // First check the units are at range of distance combat
                dist = stack.CurrentOccupiedHexagon.m_gridCoordinates.DistanceTo( defMaximumCoordinate );
                if ( dist <= 1 || dist > defMaximumRange )
                {
                    continue;
                }

                // Select units
                foreach ( UnitData unit in stack.SelectedUnits )
                {
                    soft = ParametersData.GetParameterInt( unit.ExcelId, 5 );
                    if ( soft == 99 )
                    {
                        units.Add( unit );
                    }
                    else
                    {
                        continue;
                    }
                }
            }

            return units;
        }

        // Count the units of a given type
        private int GetUnitTypeCount( ScenarioConstants.UnitType unitType, List<UnitData> unitsList, StackLogic stackHelper )
        {
            // The type is resolved through the given stack's GetUnitType, so the result depends on
            // that stack as well as on the units. An empty list gives 0.
            int count = 0;
            foreach ( UnitData unit in unitsList )
            {
                if ( stackHelper.GetUnitType( unit ) == unitType )
                {
                    count++;
                }
            }
            return count;
        }
#endregion

        #region Kill units

        // Kill a unit in all the units
        private void KillLogicUnitInStacksList( UnitData unit, List<StackLogic> stacksList = null )
        {
            // Marked Destroyed before the search, so the state is set even when no stack in the
            // list holds the unit, though in that case no loss is recorded.
            unit.UnitState = ScenarioConstants.UnitState.Destroyed;

            if ( stacksList == null )
            {
                // With no list given, it searches a copy of Stacks. Stacks.Remove inside the loop
                // would otherwise change the collection being enumerated.
                stacksList = new List<StackLogic>( Stacks );
            }

            foreach ( StackLogic stack in stacksList )
            {
                if ( stack.Units.Contains( unit ) )
                {
                    // A stack whose only unit dies is taken off the map: its ZOC is removed, the
                    // hexagon and stack are unlinked both ways, and the stack leaves Stacks. The
                    // unit is still removed from it below.
                    if ( stack.Units.Count == 1 )
                    {
                        // Delete the stack
                        stack.RemoveZoc();
                        stack.CurrentOccupiedHexagon.StackLogic = null;
                        stack.CurrentOccupiedHexagon = null;

                        Stacks.Remove( stack );
                    }

                    // Every unit killed through here is added to LostUnits and counted once for
                    // its faction. Any faction other than Blue counts as Red.
                    m_scenarioData.LostUnits.Add( unit );
                    if ( unit.GetUnitFaction( ParametersData ) == ScenarioConstants.Faction.Blue )
                        ScenarioDatas.LostUnitsCountBlue++;
                    else
                        ScenarioDatas.LostUnitsCountRed++;
                    stack.RemoveUnit( unit );
                    // The stack's ZOC is updated after the unit leaves, so zones reflect the
                    // reduced stack.
                    stack.UpdateZoc();

                    // Killed
                    return;
                }
            }

        }
        /// <summary>
        /// Kills a unit in a known stack. It falls back to searching every stack when the given
        /// stack is null or does not hold the unit, so callers may pass a stale stack.
        /// </summary>
        public void KillLogicUnitInStack( UnitData unit, StackLogic stack = null )
        {
            unit.UnitState = ScenarioConstants.UnitState.Destroyed;

            if ( stack == null || !stack.Units.Contains( unit ) )
            {
                KillLogicUnitInStacksList( unit );
            }
            else
            {
                if ( stack.Units.Count == 1 )
                {
                    // Delete the stack
                    stack.RemoveZoc();
                    // The hexagon link is cleared only when it still points to this stack, so a
                    // hexagon already taken by another stack keeps its link.
                    if ( stack.CurrentOccupiedHexagon.StackLogic == stack )
                    {
                        stack.CurrentOccupiedHexagon.StackLogic = null;
                    }
                    stack.CurrentOccupiedHexagon = null;
                    // Emptied before RemoveUnit below. Unlike the list variant, this path does not
                    // call UpdateZoc afterward.
                    stack.Units.Clear();

                    Stacks.Remove( stack );
                }

                m_scenarioData.LostUnits.Add( unit );
                if ( unit.GetUnitFaction( ParametersData ) == ScenarioConstants.Faction.Blue )
                    ScenarioDatas.LostUnitsCountBlue++;
                else
                    ScenarioDatas.LostUnitsCountRed++;
                stack.RemoveUnit( unit );
            }
        }
        /// <summary>
        /// Handles a unit killed by fatigue while retreat results are pending, by rewriting
        /// m_retreatResultsList instead of always killing the unit at once.
        /// </summary>
        public void KillLogicUnitInStackAfterFatigue( UnitData unit, StackLogic stack = null )
        {
            bool modified = false;
            List<KeyValuePair<StackLogic, RetreatResult>> tempList = new List<KeyValuePair<StackLogic, RetreatResult>>();
            foreach ( var pair in m_retreatResultsList )
            {
                // Entries for stacks that hold the unit are kept only for ZocDeath or Surrender. A
                // single-unit stack set to Move or ZocHit is turned into Surrender (for example a
                // lone retreating unit now surrenders). Other entries for that stack are left out
                // of the new list.
                if ( pair.Key.Units.Contains( unit ) )
                {
                    if ( pair.Value == RetreatResult.ZocDeath || pair.Value == RetreatResult.Surrender )
                    {
                        tempList.Add( pair );
                        modified = true;
                    }
                    else if ( pair.Value == RetreatResult.Move || pair.Value == RetreatResult.ZocHit )
                    {
                        if ( pair.Key.Units.Count == 1 )
                        {
                            tempList.Add( new KeyValuePair<StackLogic, RetreatResult>( pair.Key, RetreatResult.Surrender ) );
                            modified = true;
                        }
                    }
                }
                else
                    tempList.Add( pair );
            }
            // The new list replaces the old one only when a matching entry was kept or converted.
            // Otherwise the old list stays as it was, entries and all, and the unit is killed at
            // once by searching all stacks.
            if ( modified )
            {
                m_retreatResultsList = tempList;
            }
            else
                KillLogicUnitInStack( unit );
        }

        /// <summary>
        /// Records an air unit's loss and faction count without searching or changing any stack.
        /// Callers that keep the unit elsewhere must remove it themselves.
        /// </summary>
        private void KillAirUnit( UnitData unit )
        {
            unit.UnitState = ScenarioConstants.UnitState.Destroyed;
            m_scenarioData.LostUnits.Add( unit );
            if ( unit.GetUnitFaction( ParametersData ) == ScenarioConstants.Faction.Blue )
                ScenarioDatas.LostUnitsCountBlue++;
            else
                ScenarioDatas.LostUnitsCountRed++;
        }
#endregion
    }
}
