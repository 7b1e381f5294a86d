/*
 * For each stack in the MasterMind's movable-stack list, adds one child node of the
 * AIC_AttackObjectiveMoveAndGetStronger condition type, typed with its action and this generation.
 * Each child receives the stack to move and the objective coordinate taken from the parent
 * action's condition, and this happens only when the ContinueGeneration parameter is true.
 */
using System.Collections.Generic;
using static GameRules.WBString;

namespace GameRules.IA
{
    /// <summary>
    /// ArtificialIntelligenceGeneration - Attack Objective Move - Shadows & Phoenix Project
    /// </summary>
    public class AIG_AttackObjectiveMove : ArtificialIntelligenceGeneration
    {
        #region ArtificialIntelligenceGeneration

        public override NodeType GetNodeType()
        {
            return NodeType.GenerationAttackObjectiveMove;
        }

        public override void ExecuteBeginnerGenerationInternal()
        {
            LogIa(ArtificialIntelligenceNode.DebugLogType.IaTitleGeneration, "Generation - ArtificialIntelligenceActionAttackObjectiveMove");

            /*Get Parameters*/
            MapCoordinate attackObjectiveCoord = ParentAction.ParentCondition.GetParameter<MapCoordinate>(ParamType.ObjectiveCoord);
            // Shared list kept by the MasterMind; it is read here and not changed.
            List<StackLogic> movableStacks = MasterMind.GetParameter<List<StackLogic>>(ParamType.MovableStacks);


            /*Check if continue is requested*/
            if (GetParameter<bool>(ParamType.ContinueGeneration))
            {
                // An empty list adds no children, which ends this branch of generation.
                foreach (StackLogic friendStack in movableStacks)
                {
                    LogIa(ArtificialIntelligenceNode.DebugLogType.IaDetail, "friend stack to move closer : " + friendStack.GetStackTopUnitId().ExcelId);

                    // The generic arguments set the condition, action and generation types of the
                    // new child; the child is attached under this node, so its parameters are
                    // separate for each stack.
                    AIC_AttackObjectiveMoveAndGetStronger icMove = this.AddChild<AIC_AttackObjectiveMoveAndGetStronger, AIA_AttackObjectiveMoveAndGetStronger, AIG_AttackObjectiveMove>();
                    icMove.SetParameter<StackLogic>(ParamType.ToMoveStack, friendStack);
                    icMove.SetParameter<MapCoordinate>(ParamType.ObjectiveCoord, attackObjectiveCoord); // Widely used by other nodes below
                }
            }
        }

        #endregion
    }
}
