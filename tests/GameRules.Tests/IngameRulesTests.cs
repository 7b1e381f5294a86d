using Xunit;
using static GameRules.Tests.ShippedGame;

namespace GameRules.Tests
{
    /// <summary>
    /// The rules the in-game controller rests on that the jobs' tests do not show.
    /// </summary>
    public class IngameRulesTests
    {
        /// <summary>
        /// The hexagons of an enemy zone of control a stack reaches are listed apart from the
        /// others (the game marks them), and the stack can move there.
        /// </summary>
        [Fact]
        public void ReachableHexagonsOfAnEnemyZoneOfControlAreListedApartAndCanBeMovedTo()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic infantry = Stack(logic, "GRUNUM001");
            infantry.AddSelectedUnits(infantry.Units);
            infantry.ComputeAvailableHexagons();

            HexagonLogic zoc = logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(1, 0));
            Assert.Contains(zoc, infantry.VisibleZocHexagons);
            Assert.DoesNotContain(zoc, infantry.AvailablesHexagons);

            Assert.True(Move(logic, "GRUNUM001", 1, 0));
            Assert.Equal(new MapCoordinate(1, 0), infantry.GetCoordinates());
        }
    }
}
