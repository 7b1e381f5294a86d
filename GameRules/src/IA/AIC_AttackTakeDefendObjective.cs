/*
 * Scores moving a defending stack onto an objective hex. The move is possible only when the stack
 * is not already there, the hex is empty or accepts its units, and the stack can reach it. A
 * possible move scores the objective's interest from MasterMind's table plus a small term from the
 * stack's defense points.
 */
#region AIC_AttackTakeDefendObjective
using System.Collections.Generic;
namespace GameRules.IA
{
	/// <summary>
	/// Condition de choix du noeud AIA_AttackDefendTakeObjective<br/>
	/// </summary>
	internal class AIC_AttackTakeDefendObjective : ArtificialIntelligenceCondition
	{
		/// <summary>Get NodeType</summary>
		public override NodeType GetNodeType()
		{
			return NodeType.ConditionAttackTakeDefendObjective;
		}

		/// <summary>Compute algorithm</summary>
		public override void ComputeConditionValueInternal()
		{
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaTitleCondition, "Condition - AttackTakeDefendObjective" );
			StackLogic defendingStack = GetParameter<StackLogic>( ParamType.DefendingStack );
			MapCoordinate objectiveCoord = GetParameter<MapCoordinate>( ParamType.ObjectiveCoord );
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDescription, "Stack : " + defendingStack.GetStackTopUnitId().ExcelId + " / Position : " + defendingStack.GetCoordinates().PrintString() + " / Strat move pts : " + defendingStack.GetStrategicMovementPoints() );
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDescription, "Obj target Coord : ", objectiveCoord.PrintString() );

			// The 0.001 scale keeps this term small next to the interest, e.g. 12 defense points
			// add 0.012.
			float stackDefenseCoordInterest = defendingStack.GetDefensePoints() * 0.001f;
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "stackDefenseCoordInterest : ", stackDefenseCoordInterest );

			HexagonLogic hexagonLogic = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( objectiveCoord );
			bool canStack = true;
			bool alreadyOnHex = false;
			// Compared by reference, so only this same stack object counts as already on the hex.
			if( hexagonLogic.StackLogic == defendingStack )
			{
				alreadyOnHex = true;
			}
			else
			{
				canStack = hexagonLogic.StackLogic == null || hexagonLogic.StackLogic != null && hexagonLogic.StackLogic.CanAddUnits( defendingStack.Units );
			}
			bool isPossible = canStack && !alreadyOnHex;
			if( isPossible )
			{
				// Reachability is only checked once stacking allows the move.
				bool isReachable = defendingStack.CanReachWithMovement( hexagonLogic, true );
				LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "isReachable : ", isReachable ? "true" : "false");
				isPossible = isReachable;
			}
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "isPossible : " + isPossible + " canStack : " + canStack + " alreadyOnHex : " + alreadyOnHex );

			// Written whatever the outcome, so it may hold null or the defending stack itself.
			SetParameter<StackLogic>( ParamType.ToRemoveStackLogic, hexagonLogic.StackLogic );

			// Interest coord -> previous interest
			Dictionary<MapCoordinate, float> takeDefendObjectiveInterestRatio = MasterMind.GetParameter<Dictionary<MapCoordinate, float>>( ParamType.AttackDefendTakeObjectiveInterestRatio );
			// The table must already hold objectiveCoord; the dictionary indexer throws otherwise.
			float interest = takeDefendObjectiveInterestRatio[objectiveCoord];
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "interest : ", interest );
			
			// An impossible move leaves m_conditionValue as it was before this method.
			if( isPossible )
			{
				m_conditionValue = stackDefenseCoordInterest + interest;
			}

			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "m_conditionValue : ", m_conditionValue );
		}
	}
}
#endregion
