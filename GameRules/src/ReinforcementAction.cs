/*
 * Places units from the reinforcement box on the target hex. It builds a new stack from the actor
 * list and takes the unit facing from the faction's reinforcement zone that contains the hex. The
 * stack is then either put on an empty hex or merged into a same-faction stack when the combined
 * weight and special-unit count stay within that faction's limits. Only after placement are
 * activation points spent and the units moved from the box into the scenario's unit list.
 * StackAction reports how the stack was placed.
 */
using System;
using System.Collections.Generic;

namespace GameRules
{
    [Serializable]
    public class ReinforcementAction : WBAction
    {
        /// <summary>
        /// Excluded from serialization; it is set only by ExecuteAction.
        /// </summary>
        [NonSerialized]
        private StackLogic m_stackLogic;

        /// <summary>
        /// This is reset to None at the start of every execution and becomes Create or Fusion only
        /// when placement succeeds.
        /// </summary>
        public StackMoveAction StackAction { get; set; }

        public StackLogic LogicStack
        {
            get
            {
                return m_stackLogic;
            }
        }

        public ReinforcementAction(WBAction cpy) : base(cpy)
        {
            ActionType = WBActionType.Reinforcement;
        }

        public ReinforcementAction(MapCoordinate targetCoordinates, List<string> actorsList) : base(targetCoordinates, actorsList)
        {
            ActionType = WBActionType.Reinforcement;
        }

        /// <summary>
        /// Always true; the real checks are in ExecuteAction, which returns false when one fails.
        /// </summary>
        public override bool IsRealizable(ScenarioLogic scenarioLogic)
        {
            bool success = true;

            return success;
        }

        public override bool ExecuteAction(ScenarioLogic scenarioLogic)
        {
            bool result = IsRealizable(scenarioLogic);
            StackAction = StackMoveAction.None;

            if (result)
            {
                HexagonLogic tmpTargetHexagon = scenarioLogic.LogicMap.GetHexagonByGridCoord(TargetCoordinates);
                m_stackLogic = new StackLogic(scenarioLogic, tmpTargetHexagon);

                List<ReinforcementZone> tmpReinforcementZones;

                // The faction is taken from the first actor alone, and any faction other than Red
                // uses the Blue zones.
                if (m_stackLogic.GetUnitFaction(scenarioLogic.ScenarioDatas.UnitsInReinforcementBox.Find(x => x.ExcelId == ActorsList[0])) == ScenarioConstants.Faction.Red)
                {
                    tmpReinforcementZones = scenarioLogic.RedReinforcementZones;
                }
                else
                {
                    tmpReinforcementZones = scenarioLogic.BlueReinforcementZones;
                }
                MapOrientation tmpOrientation = MapOrientation.N;
                bool orientationFound = false;
                // The first zone listing the hex supplies the orientation. A hex in no zone makes
                // the action fail before any unit is added.
                foreach (ReinforcementZone reinforcementZone in tmpReinforcementZones)
                {
                    if (reinforcementZone.CoordinatesList.ContainsKey(tmpTargetHexagon.m_gridCoordinates))
                    {
                        tmpOrientation = reinforcementZone.CoordinatesList[tmpTargetHexagon.m_gridCoordinates];
                        orientationFound = true;
                        break;
                    }
                }
                if (!orientationFound)
                    return false;
                int tmpUnitCount = 0;
                foreach (string actor in ActorsList)
                {
                    UnitData tmpUnit = scenarioLogic.ScenarioDatas.UnitsInReinforcementBox.Find(x => x.ExcelId == actor);

                    // Each unit costs one activation point; a missing unit, a full stack or no
                    // points left aborts the whole action. Points are spent and units activated
                    // only once the stack has been placed.
                    if (tmpUnit != null && m_stackLogic.CanAddUnit(tmpUnit) && scenarioLogic.ActivationPoints > tmpUnitCount)
                    {
                        tmpUnit.Orientation = tmpOrientation;
                        m_stackLogic.AddUnit(tmpUnit);
                        tmpUnitCount++;
                    }
                    else
                    {
                        return false;
                    }
                }

                // On an empty hex, the new stack becomes the hex's stack and joins
                // scenarioLogic.Stacks.
                if (tmpTargetHexagon.StackLogic == null)
                {
                    m_stackLogic.CurrentOccupiedHexagon = tmpTargetHexagon;
                    m_stackLogic.SetCoordinates(tmpTargetHexagon.m_gridCoordinates);
                    tmpTargetHexagon.StackLogic = m_stackLogic;
                    scenarioLogic.Stacks.Add(m_stackLogic);
                    StackAction = StackMoveAction.Create;
                }
                else if (m_stackLogic.GetStackFaction() == tmpTargetHexagon.StackLogic.GetStackFaction()
                    && m_stackLogic.GetStackWeight() + tmpTargetHexagon.StackLogic.GetStackWeight()
                    <= scenarioLogic.GetMaxStackLimitForFaction(m_stackLogic.GetStackFaction())
                    && m_stackLogic.GetSpecialUnitsCount() + tmpTargetHexagon.StackLogic.GetSpecialUnitsCount() <= scenarioLogic.GetMaxStackSpecialUnitsLimitForFaction(m_stackLogic.GetStackFaction()))
                {
                    ScenarioLogic.FusionInStack(tmpTargetHexagon.StackLogic, m_stackLogic.Units);
                    StackAction = StackMoveAction.Fusion;
                }
                else
                {
                    return false;
                }

                // Each unit costs one activation point and is activated with its move and attack
                // flags reset. The Contains checks keep UnitsList free of duplicates.
                foreach (var unitData in m_stackLogic.Units)
                {
                    scenarioLogic.ActivationPoints -= 1;
                    unitData.m_unitImpulsionData.Activated = true;
                    unitData.m_unitImpulsionData.HasMove = false;
                    unitData.m_unitImpulsionData.HasAlreadyAttack = false;
                    unitData.IsAvailable = true;
                    if (scenarioLogic.ScenarioDatas.UnitsInReinforcementBox.Contains(unitData))
                        scenarioLogic.ScenarioDatas.UnitsInReinforcementBox.Remove(unitData);
                    if (!scenarioLogic.ScenarioDatas.UnitsList.Contains(unitData))
                        scenarioLogic.ScenarioDatas.UnitsList.Add(unitData);
                }

                // LogicStack then reports the stack occupying the hex, which is the receiving
                // stack after a merge.
                m_stackLogic = tmpTargetHexagon.StackLogic;

            }
            return result;
        }
    }
}
