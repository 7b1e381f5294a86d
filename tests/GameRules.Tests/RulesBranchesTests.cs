/*
 * Each test starts a fresh shipped scenario through Start, which returns both the logic and its
 * data, then acts through actions or the ShippedGame helpers and checks the resulting state.
 * Refused actions are checked to leave positions, activation points and units unchanged. The
 * special-unit test edits a row of the shared Parameter instance and restores it in a finally
 * block, so later tests read the original value.
 */
using System.Collections.Generic;
using Xunit;
using static GameRules.Tests.ShippedGame;

namespace GameRules.Tests
{
    /// <summary>
    /// Rules the jobs rest on: refusals, zones of control, supply, stacking, replenishment reasons,
    /// weather and the victory's degrees.
    /// </summary>
    public class RulesBranchesTests
    {
        [Fact]
        public void ActionsOutOfReachAreRefused()
        {
            ScenarioLogic logic = Start(out ScenarioData data);

            // The target is out of reach, so the move is expected to fail with the stack still on
            // (-2,0) and all 3 activation points unspent.
            Assert.False(Move(logic, "GRUNUM001", 5, -4));
            Assert.Equal(new MapCoordinate(-2, 0), Stack(logic, "GRUNUM001").GetCoordinates());
            Assert.Equal(3, logic.ActivationPoints);
            // IsRealizable only checks the attack without executing it, and the panzer's hexagon
            // is out of the infantry's reach.
            Assert.False(new AttackAction(new MapCoordinate(2, 0), new List<string> { "WB001GRUNUM001" }).IsRealizable(logic));
        }

        [Fact]
        public void ReinforcementOutsideItsZoneIsRefused()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            // Advances play to the Blue faction at 2 before trying the reinforcement.
            PlayUntil(logic, ScenarioConstants.Faction.Blue, 2);

            Assert.False(new ReinforcementAction(new MapCoordinate(-2, 2), new List<string> { "WB001GRUNUM004" }).ExecuteAction(logic));

            // The refused unit must still be the single one waiting in the reinforcement box.
            Assert.Single(data.UnitsInReinforcementBox);

            // A hexagon of the zone that holds a full stack refuses it too, and it costs nothing.
            StackLogic infantry = Stack(logic, "GRUNUM001");
            // (-5,1) lies inside the reinforcement zone, so filling that stack tests the stacking
            // refusal rather than the zone refusal.
            Assert.True(Move(logic, "GRUNUM001", -5, 1));
            infantry.AddUnits(Stack(logic, "GRUNUM002").Units);
            infantry.AddUnits(Stack(logic, "GRUNUM003").Units);
            // Kept so the assertion below can prove that the refusal spent no activation points.
            int points = logic.ActivationPoints;

            Assert.False(new ReinforcementAction(new MapCoordinate(-5, 1), new List<string> { "WB001GRUNUM004" }).ExecuteAction(logic));

            Assert.Equal(points, logic.ActivationPoints);
            // A refused reinforcement must not mark the unit as activated either.
            Assert.False(data.UnitsInReinforcementBox[0].m_unitImpulsionData.Activated);
        }

        [Fact]
        public void EnemyZoneOfControlSurroundsAStackAndStopsMovementThrough()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic panzer = Stack(logic, "GRUNUM012");
            HexagonLogic besidePanzer = logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(1, 0));

            // The panzer's zone of control includes (1,0), but only as a Red zone; Blue has none
            // there.
            Assert.Contains(besidePanzer, panzer.ZocList);
            Assert.NotEqual(ZocType.NoZoc, besidePanzer.zocTypeRed);
            Assert.Equal(ZocType.NoZoc, besidePanzer.zocTypeBlue);

            Assert.True(Move(logic, "GRUNUM002", 1, 0));
            StackLogic tanks = Stack(logic, "GRUNUM002");
            // The available hexagons are recomputed after the move, so they reflect the stack's
            // new position inside the enemy zone.
            tanks.ComputeAvailableHexagons();
            // Starting inside an enemy zone, the tanks cannot continue to (1,-1).
            Assert.DoesNotContain(logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(1, -1)), tanks.AvailablesHexagons);
        }

        [Fact]
        public void SupplyFallsWithTheDistanceFromTheDepotAndStopsOutsideTheTerritory()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            // Maps each supplied hexagon to its level; a hexagon outside the territory has no key
            // at all rather than a lower level.
            Dictionary<HexagonLogic, ScenarioConstants.SupplyLevel> blueSupply = logic.BlueSupplyHexes;

            Assert.Equal(ScenarioConstants.SupplyLevel.Ok, blueSupply[logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(-5, 2))]);
            Assert.Equal(ScenarioConstants.SupplyLevel.Medium, blueSupply[logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(-1, 0))]);
            Assert.False(blueSupply.ContainsKey(logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(3, 0))));
        }

        [Fact]
        public void AHexagonTakesNoMoreUnitsThanTheStackingLimit()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic infantry = Stack(logic, "GRUNUM001");

            // CanAddUnits is checked before adding, showing that two stacks fit together.
            Assert.True(infantry.CanAddUnits(Stack(logic, "GRUNUM002").Units));
            infantry.AddUnits(Stack(logic, "GRUNUM002").Units);
            infantry.AddUnits(Stack(logic, "GRUNUM003").Units);

            // After three stacks are merged, even one more unit exceeds the stacking limit.
            Assert.False(infantry.CanAddUnit(data.UnitsInReinforcementBox[0]));
        }

        [Fact]
        public void ReplenishmentIsRefusedWithItsReason()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            UnitData infantry = Stack(logic, "GRUNUM001").Units[0];

            // At full life points the reason is TooMuchLP.
            Assert.Equal(ScenarioConstants.NoReplenishmentReason.TooMuchLP, logic.IsUnitBaseReplenishable(infantry, ScenarioConstants.Faction.Blue));
            infantry.CurrentLifePoint = 5;
            infantry.HasReplenished = true;
            // With life points lowered, the earlier replenishment becomes the reported reason.
            Assert.Equal(ScenarioConstants.NoReplenishmentReason.HasReplenished, logic.IsUnitBaseReplenishable(infantry, ScenarioConstants.Faction.Blue));
            infantry.IsAvailable = false;
            // Unavailability is reported even though HasReplenished is still true, so it takes
            // precedence.
            Assert.Equal(ScenarioConstants.NoReplenishmentReason.NotAvailable, logic.IsUnitBaseReplenishable(infantry, ScenarioConstants.Faction.Blue));
        }

        [Fact]
        public void AReplenishmentThatIsNotPaidHealsNothing()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            PlayUntil(logic, ScenarioConstants.Faction.Red, 1);
            UnitData panzer = Stack(logic, "GRUNUM012").Units[0];
            panzer.CurrentLifePoint = 5;
            // With no points left the replenishment cannot be paid.
            logic.ActivationPoints = 0;

            Assert.False(new ReplenishmentAction(new MapCoordinate(2, 0), new List<string> { "WB001GRUNUM012" }, 2).ExecuteAction(logic));

            // The life points must stay at 5, so the refused action heals nothing.
            Assert.Equal(5, panzer.CurrentLifePoint);
        }

        [Fact]
        public void ASpecialUnitsBonusHelpsTheSideItStandsWith()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic infantry = Stack(logic, "GRUNUM001");
            // Selected units are the ones counted as attackers in the force ratio.
            infantry.AddSelectedUnits(infantry.Units);
            List<StackLogic> attackers = new List<StackLogic> { infantry };
            logic.ComputePreCombatModifiedForceRatio(attackers, Stack(logic, "GRUNUM012"));
            // Baseline column before the defender gets any bonus.
            int column = logic.GetGlobalRatioModifier().m_columnValue;

            // The defending panzer gets a special unit's bonus of two columns.
            List<string> panzerRow = Parameter.Instance.Get("WB001GRUNUM012");
            // Index 20 of the panzer's parameter row holds the bonus.
            panzerRow[20] = "C2";
            try
            {
                logic.ComputePreCombatModifiedForceRatio(attackers, Stack(logic, "GRUNUM012"));
                // The bonus helps the defender, so the column drops by exactly two from the
                // baseline.
                Assert.Equal(column - 2, logic.GetGlobalRatioModifier().m_columnValue);
            }
            finally
            {
                // The Parameter instance is shared, so the row is reset even if the assertion
                // fails.
                panzerRow[20] = "0";
            }
        }

        [Fact]
        public void HistoricalWeatherFollowsTheTurnsOfTheBattle()
        {
            ScenarioLogic logic = Start(out ScenarioData data);

            Assert.Equal(ScenarioLogic.WeatherMode.Historical, logic.Weathermode);
            // The historical weather starts at 1, and turn 1 lasts 6.
            Assert.Equal(1, logic.CurrentWeather);
            Assert.Equal(6, logic.GetTurnDuration(1));
            // Turn 1 is a day turn and turn 4 is not.
            Assert.True(logic.IsDayTurn(1));
            Assert.False(logic.IsDayTurn(4));
        }

        [Fact]
        public void HoldingTheObjectiveScoresAndDecidesTheVictory()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            // With nothing scored yet, the result is a draw.
            Assert.Equal(ScenarioLogic.EndGameType.Draw, logic.GetVictoryType());
            // The infantry moves onto the objective at (0,0) so that holding it earns points over
            // the following turns.
            Assert.True(Move(logic, "GRUNUM001", 0, 0));

            PlayUntil(logic, ScenarioConstants.Faction.Blue, 3);

            // Holding the objective through to Blue's turn 3 earns at least 2 victory points.
            Assert.True(data.Scores[ScenarioConstants.Faction.Blue].AllTurnVictoryPoints >= 2);
            Assert.True(logic.GetVictoryPointsDifference() > 0);
            // A bonus of 30 widens the difference enough for a decisive victory.
            data.Scores[ScenarioConstants.Faction.Blue].Bonus = 30;
            Assert.Equal(ScenarioLogic.EndGameType.Decisive_victory, logic.GetVictoryType());
            // With the flag set, the same scores give Loose instead.
            Assert.Equal(ScenarioLogic.EndGameType.Loose, logic.GetVictoryType(true));
        }
    }
}
