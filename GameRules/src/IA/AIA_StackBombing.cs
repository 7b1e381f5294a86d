/*
 * When the parent condition scores above zero, this action picks units to bomb the target stack.
 * Air units that may reach the target are chosen first, and artillery stacks then fill the slots
 * that are left. Both are limited by a per-faction cap read from the scenario parameters and by
 * the remaining activation points. All candidates go into one bombing order that is queued with
 * MasterMind, and generation continues. A zero or negative value stops generation.
 */
using System;
using System.Collections.Generic;

namespace GameRules.IA
{
    public class AIA_StackBombing : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        { return NodeType.ActionStackBombing; }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - AIA_StackBombing");

            if (ParentCondition.GetConditionValue() > 0)
            {
                int bombingUnitsCount = 0;

                // This suffix is added to the parameter key: "007" when Blue is active, "008"
                // otherwise.
                string faction = "008";

                if (ScenarioLogicAi.ScenarioDatas.ActiveFaction == ScenarioConstants.Faction.Blue)
                {
                    faction = "007";
                }

                // The cap on bombing units is column 1 of the scenario's "SUP" row of the
                // faction; without that row it is 0 and no unit bombs.
                int maxBombingUnitCount =
                    ScenarioLogicAi.ParametersData.GetParameterInt(
                            ScenarioLogicAi.ScenarioDatas.ExcelId + "SUP" + faction, 1);

                StackLogic targetStack = ParentCondition.GetParameter<StackLogic>(ParamType.TargetStack);

                // A local int copy used as a budget, so decrementing it here leaves the scenario's
                // points unchanged.
                int activationPointsToGet = ScenarioLogicAi.ActivationPoints;

                //AIR BOMBING

                List<AirUnitLogic> airUnits = ScenarioLogicAi.GetAirUnits(StackGetterFlags.Available |
                                                                          StackGetterFlags.Friendly,
                        AirUnitMissionFlags.Bombing);

                airUnits = ScenarioLogicAi.GetAirUnitsRestricted(airUnits, targetStack.GetCoordinates());

                foreach (AirUnitLogic airUnit in airUnits)
                {
                    // Every air unit is deselected first, so units beyond the cap stay in the list
                    // unselected. Within the cap, the slot count and budget drop even when no
                    // points remain. Example with cap 3 and 1 point: unit 1 is selected, units 2
                    // and 3 use slots but stay unselected, and unit 4 is untouched.
                    airUnit.Selected = false;

                    if (bombingUnitsCount < maxBombingUnitCount)
                    {
                        airUnit.Selected = activationPointsToGet > 0;
                        activationPointsToGet--;

                        bombingUnitsCount++;
                    }
                }

                //ARTILLERY BOMBING 
                //artillery bombing will use the remaining bomb site

                List<StackLogic> artilleryStacks =
                    ScenarioLogicAi.GetBombingArtilleryStacks(targetStack.CurrentOccupiedHexagon);


                foreach (StackLogic stack in artilleryStacks)
                {
                    //we need to take into account how much units we remove each time
                    if (activationPointsToGet > 0 && bombingUnitsCount < maxBombingUnitCount)
                    {
                        // Example: cap 4, two slots already used by air units and 5 points left
                        // gives min(2, 5) = 2 requested. Whatever the stack actually selects is
                        // then subtracted from both counters.
                        int remainingBombingSites = maxBombingUnitCount - bombingUnitsCount;

                        ScenarioLogicAi.SelectBombingUnits(stack, targetStack.CurrentOccupiedHexagon,
                                Math.Min(remainingBombingSites, activationPointsToGet));

                        activationPointsToGet -= stack.SelectedUnits.Count;
                        bombingUnitsCount += stack.SelectedUnits.Count;
                    }
                    else
                    {
                        // Stacks reached after the cap or the budget is used up have their
                        // selection emptied, so they add no units.
                        stack.SelectedUnits.Clear();
                    }
                }

                // Every air unit and artillery stack is passed in, including the ones left
                // unselected above.
                BombingAction bombingAction =
                        IAOrderHelper.CreateBombingOrder(artilleryStacks, airUnits, targetStack.GetCoordinates());

                MasterMind.AddWBAction(bombingAction, ParentCondition.GetConditionValue(),
                        m_nodeId, GetNodeType());

                //paf continue generation
                ChildGeneration.SetParameter(ParamType.ContinueGeneration, true);
            }
            else
            {
                ChildGeneration.SetParameter(ParamType.ContinueGeneration, false);
            }
        }
    }
}
