/*
 * Scores how worthwhile it is to attack one target stack in the attack plan toward an objective.
 * Every stack in MasterMind's attacking, still-usable and commander lists is tested against each
 * hex next to the target. Those able to strike from that hex or reach it within their movement
 * points are recorded as combat possibilities. With no possibility the score is zero; otherwise a
 * combat interest picked by the best attack ratio, eased by available air support, is added to a
 * distance interest from the target to the objective. The combat helper is handed to the child
 * action either way.
 */
#region AIC_AttackStackObjective
using System;
using System.Collections.Generic;
namespace GameRules.IA
{
	/// <summary>
	/// Condition d'attaque d'un stack : intérêt selon le meilleur ratio de combat et la distance à l'objectif<br/>
	/// </summary> 
	internal class AIC_AttackStackObjective : ArtificialIntelligenceCondition
	{
		/// <summary>Get NodeType</summary>
		public override NodeType GetNodeType()
		{
			return NodeType.ConditionAttackStackObjective;
		}

		/// <summary>Compute algorithm</summary>
		public override void ComputeConditionValueInternal()
		{
			LogIa( ArtificialIntelligenceNode.DebugLogType.IaTitleCondition, "Condition - ArtificialIntelligenceConditionAttackStackObjective" );
			StackLogic attackingStack = GetParameter<StackLogic>( ParamType.TargetStack );

			MapCoordinate attackingObjective = GetParameter<MapCoordinate>( ParamType.ObjectiveCoord );
			List<StackLogic> listOfStacks = MasterMind.GetParameter<List<StackLogic>>( ParamType.AttackingStacks );
			List<StackLogic> listOfUsableStacks = MasterMind.GetParameter<List<StackLogic>>( ParamType.StillUsableStacks );
			List<StackLogic> listOfCommanders = MasterMind.GetParameter<List<StackLogic>>( ParamType.CommanderStacks );

			List<StackLogic> listOfAttackers = new List<StackLogic>( listOfStacks );
			listOfAttackers.AddRange( listOfUsableStacks );
			listOfAttackers.AddRange( listOfCommanders );
			HexagonLogic targetHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( attackingStack.GetCoordinates() );
			// The helper is built on the target stack, not on an attacker.
			IACombatHelper combatPossibilities = new IACombatHelper( attackingStack, 3 );

			LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "Target stack ", attackingStack.GetStackTopUnitId().ExcelId );

			foreach( StackLogic stackLogic in listOfAttackers )
			{
				// Selection is changed on every candidate stack before any of them is tested, and
				// it is not restored here.
				stackLogic.SelectAllUnits();
			}

			foreach( NeighborHexagonLink link in targetHexagon.m_neighbors )
			{
				HexagonLogic neighborHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( link.neighborCoordinate );
				if( neighborHexagon != null )
				{
					foreach( StackLogic attackerStackLogic in listOfAttackers )
					{
						bool indexRange = attackerStackLogic.CanBeAtRange( neighborHexagon.m_gridCoordinates );
						bool sameCoordinate = neighborHexagon.m_gridCoordinates == attackerStackLogic.GetCoordinates();
						bool canAttack = attackerStackLogic.GetAttackPoints() > 0.0f;
						bool isCommander = attackerStackLogic.IsOnlyCommanders();
						// A candidate qualifies when it can be at range of the neighbour hex or
						// already stands on it, and has attack points or holds only commanders.
						if( ( indexRange || sameCoordinate ) && ( canAttack || isCommander ) )
						{
							List<HexagonLogic> shortestPathList = attackerStackLogic.ComputeShortestPathList( neighborHexagon, false );
							if( shortestPathList.Count > 0 || sameCoordinate )
							{
								List<HexagonLogic> possiblePath = attackerStackLogic.ComputePossiblePath( shortestPathList );
								// A route counts only when the whole shortest path is possible and
								// its cost fits the movement points, with 0.01 of slack for float
								// rounding; a stack already on the hex skips both tests.
								if( ( possiblePath.Count == shortestPathList.Count && attackerStackLogic.CurrentPathCost < attackerStackLogic.GetMovementPoints() + 0.01f ) || sameCoordinate )
								{
									combatPossibilities.AddPosibility( neighborHexagon.m_gridCoordinates, attackerStackLogic );
								}
							}
						}
					}
				}
			}

			if( !combatPossibilities.IsValid() )
			{
				//no condition possible
				m_conditionValue = 0;
				ChildAction.SetParameter<IACombatHelper>( ParamType.CombatHelper, combatPossibilities );

				LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(no combat possibilities found)" );
			}
			else
			{
				// BEST POSITIONING
				HexagonLogic objectiveHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( attackingObjective );
				bool isAlreadyEnemy = false;
				// The flag is set when the objective hex holds a stack of MasterMind's own
				// faction.
				if( objectiveHexagon != null && objectiveHexagon.StackLogic != null && objectiveHexagon.StackLogic.GetStackFaction() == MasterMind.IaFaction )
				{
					isAlreadyEnemy = true;
				}

				float distanceFactor = attackingObjective.DistanceTo( attackingStack.GetCoordinates() );
				float distanceInterest = 0.0f;
				// Up to 1.1 the target counts as on or next to the objective and takes the
				// spreadsheet value; farther targets get 1/(d+1)/10, e.g. 3 hexes gives 0.025.
				if( distanceFactor <= 1.1f && !isAlreadyEnemy )
				{
					float interest = GetExcelParameterFloat( ParamExcelType.NeighborDistanceInterestValue );
					distanceInterest = interest;
				}
				else
				{
					distanceInterest = 1.0f / ( distanceFactor + 1.0f );
					distanceInterest /= 10.0f;
				}

				// Compute best attack position (may change BestRatio from positioning)
				combatPossibilities.ComputeBestCombatPositionning();
				
				ChildAction.SetParameter<IACombatHelper>( ParamType.CombatHelper, combatPossibilities );

				int lowRatioInterest = GetExcelParameterInt( ParamExcelType.AttackLowInterestRatio );
				int mediumRatioInterest = GetExcelParameterInt( ParamExcelType.AttackMediumInterestRatio );
				// The air bonus lowers both ratio thresholds, floored at 1. With medium 3, low 2
				// and bonus 1, an attack ratio above 2 rates high and above 1 rates medium. With
				// bonus 2 both thresholds become 1, so the medium tier can no longer be reached.
				int airUnitBonusRatioEvaluation = 0;
				List<AirUnitLogic> restrictedUnitLogicAvailableForAttack = ScenarioLogicAi.GetAirUnits( StackGetterFlags.Friendly | StackGetterFlags.Available, AirUnitMissionFlags.GroundAttack );
				restrictedUnitLogicAvailableForAttack = ScenarioLogicAi.GetAirUnitsRestricted( restrictedUnitLogicAvailableForAttack, attackingStack.GetCoordinates() );
				if( restrictedUnitLogicAvailableForAttack.Count > 0 )
				{
					airUnitBonusRatioEvaluation = GetExcelParameterInt( ParamExcelType.AttackAirUnitRatioEvaluationBonus );
				}

				float combatInterest = 0.0f;
				// A defense side above 1 zeroes both interests, so the score ends at 0 even though
				// possibilities exist.
				if( combatPossibilities.BestRatio.m_defense > 1 )
				{
					combatInterest = 0.0f;
					distanceInterest = 0.0f;
				}
				else if( combatPossibilities.BestRatio.m_attack > Math.Max( mediumRatioInterest - airUnitBonusRatioEvaluation, 1 ) )
				{
					float interest = GetExcelParameterFloat( ParamExcelType.AttackHighInterestValue );
					combatInterest = interest;
				}
				else if( combatPossibilities.BestRatio.m_attack > Math.Max( lowRatioInterest - airUnitBonusRatioEvaluation, 1 ) )
				{
					float interest = GetExcelParameterFloat( ParamExcelType.AttackMediumInterestValue );
					combatInterest = interest;
				}
				else
				{
					float interest = GetExcelParameterFloat( ParamExcelType.AttackLowInterestValue );
					combatInterest = interest;
				}

				m_conditionValue = combatInterest + distanceInterest;
				LogIa( ArtificialIntelligenceNode.DebugLogType.IaDetail, "m_conditionValue : " + m_conditionValue + "(distance : " + distanceInterest + ")(combat : " + combatInterest + ")" );
			}
		}
	}
}
#endregion
