/*
 * Scores an AI condition for moving a stack toward an objective coordinate while ending close to
 * other friendly stacks, and passes the chosen hexagon to the child action. It first walks a
 * terrain-only shortest path toward the first hexagon from the ITE query, keeping the furthest
 * step the stack can reach and enter. It then scans rings around each friendly stack no farther
 * from the objective than the current best distance plus one, keeping any reachable, enterable
 * hexagon that is no farther from the objective. The value is zero when the objective hexagon
 * holds this stack or no move is found; otherwise it is 0.11 plus a relative distance gain plus a
 * small closeness bonus.
 */
using System.Collections.Generic;

namespace GameRules.IA
{
	internal class AIC_AttackObjectiveMoveAndGetStronger : ArtificialIntelligenceCondition
	{

		public override NodeType GetNodeType()
		{
			return NodeType.ConditionAttackObjectiveMoveAndGetStronger;
		}

		public override void ComputeConditionValueInternal()
		{
			LogIa( DebugLogType.IaTitleCondition, "Condition - AttackObjective MoveAndGetStronger" );

			MapCoordinate objcoords = GetParameter<MapCoordinate>( ParamType.ObjectiveCoord );
			StackLogic stackToMove = GetParameter<StackLogic>( ParamType.ToMoveStack );

			LogIa( DebugLogType.IaDetail, "With stack ", stackToMove.GetStackTopUnitId().ExcelId );


			// Get distance from stack to possible target coordinates
			float originalDistanceFromObjective = stackToMove.GetCoordinates().DistanceTo( objcoords );

			// Extra damage of 1*0.1 for objectives closer, effectively prioritizing them
			float extraDamageBecauseOfDistanceFromObjective = ( 1f / ( originalDistanceFromObjective + 1 ) );
			// Worked example: at distance 4, 1/(4+1) = 0.2, and dividing by 10 gives 0.02; at
			// distance 0 the bonus peaks at 0.1.
			extraDamageBecauseOfDistanceFromObjective /= 10f;

			// Dont destroy the current stack
			HexagonLogic objectHexagon = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( objcoords );
			if (objectHexagon.StackLogic == stackToMove)
			{
				m_conditionValue = 0f;
				return;
			}

			stackToMove.SelectAllUnits();

			List<HexagonLogic> hexagonListAtMaximumITE =  stackToMove.IAComputeAvailableITE( objectHexagon.m_gridCoordinates );

			List<HexagonLogic> ite = null;
			HexagonLogic targetHexagon = null;

			float distanceFromObjective = 0;
			if (hexagonListAtMaximumITE.Count > 0)
			{
				// Only the first entry of the ITE list is used as the path goal.
				ite = stackToMove.ComputeShortestPathListTerrainOnly(  hexagonListAtMaximumITE[0] );


				if (ite.Count > 1)
				{
					// Starts at index 1, skipping the first path entry, and stops at the first
					// hexagon that is blocked by a stack unable to take these units or is out of
					// movement range. targetHexagon therefore ends as the last unbroken reachable
					// step.
					for (int i = 1; i < ite.Count; ++i)
					{
						HexagonLogic iter = ite[i];
						if(iter.StackLogic != null && !iter.StackLogic.CanAddUnits( stackToMove.Units ))
						{
							break;
						}
						else if (!stackToMove.CanReachWithMovement( iter ))
						{
							break;
						}

						targetHexagon = iter;
						LogIa( DebugLogType.IaDetail, "Can reach ", targetHexagon.m_gridCoordinates.PrintString() );
					}
				}

			}
			// With no path step found, the stack's own distance is the bar, so ring candidates
			// must be at least as close as the current position.
			distanceFromObjective = originalDistanceFromObjective;
			if (targetHexagon != null)
			{
				distanceFromObjective = targetHexagon.m_gridCoordinates.DistanceTo( objcoords );
			}

			// Compute a good move (friendly ITE + 1)
			List<StackLogic> friendlyStacks = MasterMind.GetStacks( StackGetterFlags.Friendly );
			foreach(StackLogic friendlyStack in friendlyStacks)
			{
				if(friendlyStack == stackToMove)
				{
					continue;
				}

				float friendlyDistanceFromObjective = friendlyStack.GetCoordinates().DistanceTo( objcoords );
				// Example: with a best distance of 3, a friendly stack at 4 is kept (4 - 1 = 3 is
				// not > 3), and one at 5 is skipped. The bar tightens as better hexagons are
				// found.
				if(friendlyDistanceFromObjective - 1.0f > distanceFromObjective)
				{
					continue;
				}

				// Look in the first ring
				List<MapCoordinate> ring = friendlyStack.GetCoordinates().GetRingCoordinates( 1 );
				MapCoordinate mcoord;
				HexagonLogic hex;


				// OPTIM: Only trigger expensive compute when mandatory
				// If the first ring is (almost) empty - look at the second ring
				int freeHexagonCount = 0;
				foreach(MapCoordinate iterator in ring)
				{
					mcoord = iterator;
					hex = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( mcoord );
					if(hex != null)
					{
						if(hex.StackLogic == null)
						{
							freeHexagonCount++;
						}
					}
				}

				int thresholdForOptimisationFreeHexagonCount = 2;
				// With two or fewer empty hexagons, the radius-2 ring replaces the radius-1 list,
				// so only the second ring is scanned.
				if( freeHexagonCount <= thresholdForOptimisationFreeHexagonCount )
				{
					ring = friendlyStack.GetCoordinates().GetRingCoordinates( 2 );
				}
				// ~OPTIM


				foreach (MapCoordinate iterator in ring)
				{
					mcoord = iterator;
					hex = ScenarioLogicAi.LogicMap.GetHexagonByGridCoord( mcoord );
					if(hex != null)
					{
						float distanceToFriendlyStack = hex.m_gridCoordinates.DistanceTo( objcoords );
						// Ties are accepted, so a later hexagon at equal distance overwrites an
						// earlier target.
						if(distanceToFriendlyStack <= distanceFromObjective)
						{
							bool canMoveOnThisHex = hex.StackLogic == null ||
													(hex.StackLogic != null && hex.StackLogic.CanAddUnits( stackToMove.Units ));

							// if free hex or friendly stack that has room left
							if(canMoveOnThisHex)
							{
								// And if we can reach it
								if(stackToMove.CanReachWithMovement( hex ) )
								{
									targetHexagon = hex;
									distanceFromObjective = distanceToFriendlyStack;
									LogIa( DebugLogType.IaDetail, "Can reach neighbor", targetHexagon.m_gridCoordinates.PrintString() );
								}
							}
						}
					}
				}
			}


			if (targetHexagon != null)
			{
				// A target equal to the current hexagon means no actual move, which scores zero.
				if (targetHexagon != stackToMove.CurrentOccupiedHexagon)
				{
					LogIa( DebugLogType.IaDetail, "stack " + stackToMove.GetStackTopUnitId().ExcelId + " on "
									+ ( stackToMove.GetCoordinates().PrintString() )
									+ " original dist : " + originalDistanceFromObjective );

					// ITE + 1
					float distanceToUse = targetHexagon.m_gridCoordinates.DistanceTo( objcoords );
					// Example: original distance 5 and target at 3 gives (5 - 3) / 5 = 0.4, plus
					// the bonus 1/6/10 ≈ 0.017, for a value of about 0.517.
					float movementDerivedDamageAdjustment = originalDistanceFromObjective - distanceToUse;

					// Higher is better
					movementDerivedDamageAdjustment = movementDerivedDamageAdjustment / originalDistanceFromObjective;
					// The move coordinate is only set when a real move is scored.
					ChildAction.SetParameter<MapCoordinate>( ParamType.ToMoveCoord, targetHexagon.m_gridCoordinates );

					m_conditionValue = 0.11f +
										movementDerivedDamageAdjustment +
										extraDamageBecauseOfDistanceFromObjective;
					LogIa( DebugLogType.IaDetail, "m_conditionValue " + m_conditionValue + " - for coord : "
						+ ( ( targetHexagon != null ) ? targetHexagon.m_gridCoordinates.PrintString() : "null hex" ) );
				}
				else
				{
					m_conditionValue = 0f;
					LogIa( DebugLogType.IaDetail, "m_conditionValue " + m_conditionValue + " could not find any hex to move on!" );
				}
			}
			else
			{
				m_conditionValue = 0f;
				LogIa( DebugLogType.IaDetail, "m_conditionValue " + m_conditionValue + " could not find any hex to move on!" );
			}
		}
	}
}
