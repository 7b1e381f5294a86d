/*
 * Order that restores life points to one unit. ExecuteAction resolves the actors to exactly one
 * stack with exactly one selected unit. In non-automatic replenishment modes, it pays
 * replenishment points and possibly an activation point, then applies the faction's constraints,
 * before raising the life points. The rise is capped at the unit's base value; the unit is then
 * marked as replenished and its stack's full selection is restored.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    [Serializable]
    public class ReplenishmentAction : WBAction
    {
        public ReplenishmentAction(WBAction cpy) : base(cpy)
        {
            ActionType = WBActionType.Replenishment;
        }

        /// <summary>
        /// Option1 holds the number of life points to add.
        /// </summary>
        public ReplenishmentAction(MapCoordinate targetCoordinates, List<string> actorsList, int lifePointsUp = 0) : base(targetCoordinates, actorsList, 0)
        {
            ActionType = WBActionType.Replenishment;
            Option1 = lifePointsUp;
        }

        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            bool realizable = true;
            return realizable;
        }

        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            bool realizable = IsRealizable(scenarioLogic);
            if (realizable)
            {
                List<StackLogic> stacks = scenarioLogic.GetStacksWithSelectedUnitsFromActorsList(ActorsList);
                // Fails unless the actors map to exactly one stack.
                if (stacks.Count != 1)
                {
                    return false;
                }

                StackLogic stack = stacks[0];
                // Needs a single selected unit and at least 1 life point to add.
                if (stack.SelectedUnits.Count != 1 || Option1 < 1)
                {
                    return false;
                }

                UnitData unit = stack.SelectedUnits[0];
                int baseLifePoints = stack.GetBaseLifePoints(unit);
                // Automatic mode skips cost, activation and constraints entirely.
                if (scenarioLogic.GetReplenishmentModeForFaction(stack.GetStackFaction()) != ScenarioConstants.ReplenishmentMode.Automatic)
                {
                    // Activation is due only for a unit not yet activated, and only when the
                    // faction requires activation for replenishing.
                    bool needsActivation = !unit.m_unitImpulsionData.Activated && scenarioLogic.IsUnitReplenishedActivatedByFaction(stack.GetStackFaction());
                    if (needsActivation && scenarioLogic.ActivationPoints < 1)
                    {
                        return false;
                    }

                    // Life points are raised only once the points are paid, so a failure here or
                    // at the activation check leaves the unit as it was.
                    if (!scenarioLogic.UseReplenishmentPoint(stack.GetUnitType(unit), stack.GetStackFaction(), Option1))
                    {
                        return false;
                    }

                    // The activation point is spent only after the replenishment payment
                    // succeeded.
                    if (needsActivation)
                    {
                        scenarioLogic.ActivationPoints -= 1;
                        unit.m_unitImpulsionData.Activated = true;
                    }

                    switch (scenarioLogic.GetReplenishmentConstraintsForFaction(stack.GetStackFaction()))
                    {
                        case ScenarioConstants.ReplenishmentConstraints.NoConstraints:
                            break;
                        // NoAttack marks the unit as having attacked; NoAttackNoMove also drains
                        // its movement points and marks it as moved.
                        case ScenarioConstants.ReplenishmentConstraints.NoAttack:
                            unit.m_unitImpulsionData.HasAlreadyAttack = true;
                            break;
                        case ScenarioConstants.ReplenishmentConstraints.NoAttackNoMove:
                            unit.m_unitImpulsionData.HasAlreadyAttack = true;
                            unit.m_unitImpulsionData.MovementPoints = 0.0f;
                            unit.m_unitImpulsionData.HasMove = true;
                            break;
                    }
                }

                // Example: with base 10, current 8 and Option1 5, the sum 13 is clamped to 10.
                unit.CurrentLifePoint += Option1;
                if (unit.CurrentLifePoint >= baseLifePoints)
                {
                    unit.CurrentLifePoint = baseLifePoints;
                }

                unit.HasReplenished = true;
                // Restores full selection on the stack after the single-unit operation.
                stack.SelectAllUnits();
            }
            return realizable;
        }
    }
}
