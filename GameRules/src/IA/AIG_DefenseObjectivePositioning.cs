using System.Collections.Generic;

namespace GameRules.IA
{
    /// <summary>
    /// Sets up the defence of one objective: hands its defending stacks to the master mind, builds
    /// the defence sides around it from the defence direction, then starts the stack placement. In
    /// intermediate difficulty the units on the objective may first be swapped for stronger ones.
    /// </summary>
    public class AIG_DefenseObjectivePositioning : ArtificialIntelligenceGeneration
    {
        public override NodeType GetNodeType()
        {
            return NodeType.GenerationDefenseObjectivePositioning;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_DefenseObjectivePositioning");

            InitializeObjectiveDefense();

            AddStackPositionChoiceChild();
        }

        public override void ExecuteIntermediateGenerationInternal()
        {
            LogIa(DebugLogType.IaTitleGeneration, "Generation - AIG_DefenseObjectivePositioning");

            List<StackLogic> defendingStacks = InitializeObjectiveDefense();

            MapCoordinate objectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            HexagonLogic objectiveHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord(objectiveCoord);

            // Swapping trades units with the stack standing on the objective, so it needs one of
            // the AI's stacks there; otherwise placement starts at once.
            if (objectiveHexagon == null || objectiveHexagon.StackLogic == null || objectiveHexagon.StackLogic.GetStackFaction() != MasterMind.IaFaction)
            {
                AddStackPositionChoiceChild();
                return;
            }

            // Every unit of the defenders is kept to rebuild the defending stacks after swapping;
            // the units not already on the objective are the ones that may swap onto it.
            List<UnitData> defendingUnits = new List<UnitData>();
            List<UnitData> swappableUnits = new List<UnitData>();
            foreach (StackLogic stack in defendingStacks)
            {
                defendingUnits.AddRange(stack.Units);
                if (stack != objectiveHexagon.StackLogic)
                {
                    swappableUnits.AddRange(stack.Units);
                }
            }
            LogIa(DebugLogType.IaDetail, "Swappable units : ", swappableUnits.Count);

            MasterMind.SetParameter<List<UnitData>>(ParamType.DefendingUnits, defendingUnits);
            MasterMind.SetParameter<List<UnitData>>(ParamType.SwappableUnits, swappableUnits);

            ArtificialIntelligenceConditionCustomValue unitSwapping = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseObjectiveUnitSwapping>();
            unitSwapping.SetParameter<MapOrientation>(ParamType.DefenseDirection, GetParameter<MapOrientation>(ParamType.DefenseDirection));
            unitSwapping.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, objectiveCoord);
            // The swapping generation does nothing unless it is told to continue.
            unitSwapping.ChildAction.ChildGeneration.SetParameter<bool>(ParamType.ContinueGeneration, true);
        }

        /// <summary>
        /// Stores the state that the placement, supply-cut and attack-opportunity nodes share for
        /// this objective. Each objective starts afresh, since its generation replaces all of it.
        /// Returns the defending stacks, commanders taken out.
        /// </summary>
        private List<StackLogic> InitializeObjectiveDefense()
        {
            MapCoordinate objectiveCoord = GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            MapOrientation directionDefense = GetParameter<MapOrientation>(ParamType.DefenseDirection);

            // A copy, so placing stacks does not empty the per-objective table of the plan.
            List<StackLogic> defendingStacks = new List<StackLogic>(GetParameter<List<StackLogic>>(ParamType.DefendingStacks));

            LogIa(DebugLogType.IaDetail, "Objective : " + objectiveCoord.PrintString() + " / Direction : " + directionDefense);
            LogIa(DebugLogType.IaDetail, "Defending stacks : ", defendingStacks);

            // As in an attack setup, commander-only stacks are taken out and kept in the master
            // mind, where the attack-opportunity condition counts them among the attackers.
            SplitCommanders(defendingStacks);

            MasterMind.SetParameter<List<StackLogic>>(ParamType.DefendingStacks, defendingStacks);
            MasterMind.SetParameter<List<StackLogic>>(ParamType.DefendingAttackOpportunityStacks, new List<StackLogic>());
            MasterMind.SetParameter<List<StackLogic>>(ParamType.DefendingSupplyCutStacksTryMoved, new List<StackLogic>());

            // The hex interests are cached for the first side centre and orientation asked, so the
            // cache of the previous objective is dropped.
            IADefenseObjectiveSide.ResetInterestCache();

            // Every side starts centred on the objective; the wings move their centre outward as
            // stacks cover them.
            SetDefenseSide(ParamType.DefenseCoordsCenter, objectiveCoord, GetExcelParameterFloat(ParamExcelType.DefenseInitialCenterInterest), DefenseSideDirection.Center, directionDefense);
            SetDefenseSide(ParamType.DefenseCoordsLeftWing, objectiveCoord, GetExcelParameterFloat(ParamExcelType.DefenseInitialSideInterest), DefenseSideDirection.Left, directionDefense);
            SetDefenseSide(ParamType.DefenseCoordsRightWing, objectiveCoord, GetExcelParameterFloat(ParamExcelType.DefenseInitialSideInterest), DefenseSideDirection.Right, directionDefense);
            SetDefenseSide(ParamType.DefenseCoordsFront, objectiveCoord, GetExcelParameterFloat(ParamExcelType.DefenseInitialFrontInterest), DefenseSideDirection.Front, directionDefense);
            SetDefenseSide(ParamType.DefenseCoordsRear, objectiveCoord, GetExcelParameterFloat(ParamExcelType.DefenseInitialRearInterest), DefenseSideDirection.Rear, directionDefense);
            // The supply cut is the only user of the "none" side and scores without its modifier,
            // which is left neutral; the side holds no coordinates.
            SetDefenseSide(ParamType.DefenseCoordsNone, objectiveCoord, 1.0f, DefenseSideDirection.NoSide, directionDefense);

            return defendingStacks;
        }

        private void SetDefenseSide(ParamType sideParamType, MapCoordinate sideCenter, float sideModifier, DefenseSideDirection sideDirection, MapOrientation directionDefense)
        {
            IADefenseObjectiveSide defenseSide = new IADefenseObjectiveSide(ScenarioLogicAi, sideCenter, sideModifier, sideDirection);
            defenseSide.GenerateSideCoordinates(directionDefense);
            MasterMind.SetParameter<IADefenseObjectiveSide>(sideParamType, defenseSide);
        }

        private void AddStackPositionChoiceChild()
        {
            // The placement generation takes the stacks and sides from the master mind and the
            // objective and direction from this condition, whose custom value of 1 lets it start.
            ArtificialIntelligenceConditionCustomValue stackPositionChoice = AddChild<ArtificialIntelligenceConditionCustomValue, ArtificialIntelligenceActionEmpty, AIG_DefenseObjectiveStackPositionChoice>();
            stackPositionChoice.SetParameter(ParamType.DefenseDirection, GetParameter<MapOrientation>(ParamType.DefenseDirection));
            stackPositionChoice.SetParameter(ParamType.ObjectiveCoord, GetParameter<MapCoordinate>(ParamType.ObjectiveCoord));
        }
    }
}
