/*
 * Drives the unit-swapping stage of objective defense. While swappable units remain and
 * ContinueGeneration is true, it adds one swapping child per unit, each reusing this generation,
 * and passes on the defense direction and objective from the grandparent condition. Otherwise it
 * turns the defending units into the stacks that hold them as selected units and stores those as
 * DefendingStacks. It then starts the stack-position stage with a custom-value condition.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
    class AIG_DefenseObjectiveUnitSwapping : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationDefenseObjectiveUnitSwapping;
        }


        public override void ExecuteIntermediateGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleAction, "Generation - DefenseObjectiveUnitSwapping");

            List<UnitData> swappableUnits = MasterMind.GetParameter<List<UnitData>>(ParamType.SwappableUnits);

            // Both a non-empty swappable list and the ContinueGeneration flag set by the parent
            // action are needed to keep swapping.
            if (swappableUnits.Count > 0 && GetParameter<bool>(ParamType.ContinueGeneration))
            {
                foreach (UnitData unit in swappableUnits)
                {
                    UnitData currentUnitToSwap = unit as UnitData;

                    var choice = AddChild<AIC_DefenseObjectiveUnitSwapping, AIA_DefenseObjectiveUnitSwapping, AIG_DefenseObjectiveUnitSwapping>();
                    choice.SetParameter(ParamType.SwappableUnit, currentUnitToSwap);
                    choice.SetParameter(ParamType.DefenseDirection, ParentAction.ParentCondition.GetParameter<MapOrientation>(ParamType.DefenseDirection));
                    choice.SetParameter(ParamType.ObjectiveCoord, ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord));
                }
            }
            else
            {
                List<UnitData> defendingUnits = MasterMind.GetParameter<List<UnitData>>(ParamType.DefendingUnits);

                // The stack lookup takes unit identifiers, so each defending unit is reduced to
                // its ExcelId.
                List<string> defendingUnitsAsExcelId = new List<string>();
                foreach (UnitData unit in defendingUnits)
                {
                    UnitData currentUnitToSwap = unit as UnitData;
                    defendingUnitsAsExcelId.Add(currentUnitToSwap.ExcelId);
                }


                List<StackLogic> stackLogicList = ScenarioLogicAi.GetStacksWithSelectedUnitsFromActorsList(defendingUnitsAsExcelId);

                // Replaces the MasterMind list that the position-choice generation iterates over.
                MasterMind.SetParameter(ParamType.DefendingStacks, stackLogicList);

                MapOrientation directionDefense = ParentAction.ParentCondition.GetParameter<MapOrientation>(ParamType.DefenseDirection);
                MapCoordinate coordObjective = ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);

                // generation child
                ArtificialIntelligenceConditionCustomValue defenseCustomCondition = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseObjectiveStackPositionChoice>();
                // Per-position parameters start out null at this level. Only direction and
                // objective carry real values, and the next generation reads them from its parent
                // action's condition.
                defenseCustomCondition.SetParameter(ParamType.DefendingStack, null);
                defenseCustomCondition.SetParameter(ParamType.DefenseCoord, null);
                defenseCustomCondition.SetParameter(ParamType.DefenseCoordsSide, null);
                defenseCustomCondition.SetParameter(ParamType.DefenseDirection, directionDefense);
                defenseCustomCondition.SetParameter(ParamType.ObjectiveCoord, coordObjective);
            }
        }
    }
}
