/*
 * When the parent condition scores above zero, this action queues move orders that send the
 * condition's unit to the objective coordinate. If the action also holds a unit to swap with, that
 * unit's move to the swap coordinate is queued first. Every order goes to MasterMind with the
 * condition value and this node's id and type. The moved unit is then taken out of the
 * swappable-unit list, and generation of child nodes is set to continue. A zero or negative value
 * queues nothing and stops generation.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIA_DefenseObjectiveUnitSwapping : ArtificialIntelligenceAction
    {
        public override NodeType GetNodeType()
        {
            return NodeType.ActionDefenseObjectiveUnitSwapping;
        }

        public override void ExecuteActionInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Action - ActionDefenseObjectiveUnitSwapping");

            List<UnitData> mobileUnits = MasterMind.GetParameter<List<UnitData>>(ParamType.SwappableUnits);
            List<UnitData> alreadyPerformingUnits = MasterMind.GetParameter<List<UnitData>>(ParamType.DefendingUnits);
            UnitData conditionUnit = ParentCondition.GetParameter<UnitData>(ParamType.SwappableUnit);
            MapCoordinate objectiveCoordinate = ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

            LogIa(DebugLogType.IaDetail, "condition value :" + ParentCondition.GetConditionValue());

            // The condition value is read again at each use, so the logged value, the gate here
            // and the value attached to every queued order all come from the same call.
            if (ParentCondition.GetConditionValue() > 0)
            {
                // A null result selects the plain branch below, where only the objective move is
                // queued.
                UnitData swappingUnitData = this.GetParameter<UnitData>(ParamType.UnitToSwapWith);
                if (swappingUnitData != null)
                {
                    MapCoordinate swapCoordinate = this.GetParameter<MapCoordinate>(ParamType.SwapCoordinate);

                    LogIa(DebugLogType.IaDetail, conditionUnit.ExcelId);
                    LogIa(DebugLogType.IaDetail, "swapping units");
                    LogIa(DebugLogType.IaDetail, "objective coord : " + objectiveCoordinate.PrintString());
                    LogIa(DebugLogType.IaDetail, "unit to swap with : " + swappingUnitData.ExcelId);
                    LogIa(DebugLogType.IaDetail, "swapping coord : " + swapCoordinate.PrintString());

                    // The partner's order is added before the objective order, so MasterMind
                    // receives the two moves in that sequence.
                    MoveAction swappedMoveOrder = IAOrderHelper.CreateMoveOrder(swappingUnitData.ExcelId,
                            swapCoordinate);

                    MasterMind.AddWBAction(swappedMoveOrder, ParentCondition.GetConditionValue(),
                            m_nodeId, GetNodeType());

                    MoveAction objectiveMoveOrder =
                            IAOrderHelper.CreateMoveOrder(conditionUnit.ExcelId, objectiveCoordinate);
                    MasterMind.AddWBAction(objectiveMoveOrder, ParentCondition.GetConditionValue(),
                            m_nodeId, GetNodeType());
                }
                else
                {
                    LogIa(DebugLogType.IaDetail, conditionUnit.ExcelId);
                    LogIa(DebugLogType.IaDetail, "objective coord : " + objectiveCoordinate.PrintString());

                    MoveAction objectiveMoveOrder =
                            IAOrderHelper.CreateMoveOrder(conditionUnit.ExcelId, objectiveCoordinate);
                    MasterMind.AddWBAction(objectiveMoveOrder, ParentCondition.GetConditionValue(),
                            m_nodeId, GetNodeType());
                }

                // The same unit is removed whichever branch ran, because in both branches it has
                // been given an order toward the objective.
                mobileUnits.Remove(conditionUnit);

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
