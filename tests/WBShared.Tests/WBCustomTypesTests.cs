/*
 * Round-trips shared data types through the paired Serialize and Deserialize methods of
 * WBCustomTypes: a profile, two action kinds, scenario data with units and scores, and game info
 * records. Each test fills an object with distinct values, serializes it, casts the returned
 * object back to its type and compares the fields. A field that is dropped or read into the wrong
 * slot shows up as a mismatch.
 */
using System.Collections.Generic;
using GameRules;
using WBShared;
using Xunit;

namespace WBShared.Tests
{
    public class WBCustomTypesTests
    {
        [Fact]
        public void ProfileRoundTrips()
        {
            WBProfile profile = new WBProfile(WBProfile.WBProfileType.Network);
            profile.Email = "a@b.c";
            profile.ProfileName = "Ney";
            profile.IdSave = 12;
            // A victory added through AddOrUpdateScenarioVictory is read back through ScoreList,
            // keyed by the scenario id.
            profile.AddOrUpdateScenarioVictory(new ScenarioVictory("WB001S01B", 340, ScenarioLogic.EndGameType.Tactical_victory));
            profile.TutorialsDone.Add("WB000TUTTUT021");
            profile.Country = 7;
            profile.Popup = true;
            profile.Grid = 2;
            profile.Objectives = 1;
            profile.MusicVolume = 80;
            profile.EffectVolume = 60;
            profile.Xp = 1500;
            profile.Grade = 3;
            profile.ReviewAsked = true;
            // The read-back expects exactly 9, so it relies on a new profile's meter starting at
            // 0.
            profile.IncreaseAchievementMeter(WBProfile.WBAchievementsMeters.BordersExtended, 9);

            WBProfile back = (WBProfile)WBCustomTypes.DeserializeWBProfile(WBCustomTypes.SerializeWBProfile(profile));

            Assert.Equal(WBProfile.WBProfileType.Network, back.ProfileType);
            Assert.Equal("a@b.c", back.Email);
            Assert.Equal("Ney", back.ProfileName);
            Assert.Equal(12, back.IdSave);
            Assert.Equal(340, back.ScoreList["WB001S01B"].Score);
            Assert.Equal(ScenarioLogic.EndGameType.Tactical_victory, back.ScoreList["WB001S01B"].VictoryType);
            Assert.Equal(new[] { "WB000TUTTUT021" }, back.TutorialsDone);
            Assert.Equal(7, back.Country);
            // Camera3D and WidgetTerrain are never set above. They are expected to come back
            // false.
            Assert.False(back.Camera3D);
            Assert.True(back.Popup);
            Assert.False(back.WidgetTerrain);
            Assert.Equal(2, back.Grid);
            Assert.Equal(1, back.Objectives);
            Assert.Equal(80, back.MusicVolume);
            Assert.Equal(60, back.EffectVolume);
            Assert.Equal(1500, back.Xp);
            Assert.Equal(3, back.Grade);
            Assert.True(back.ReviewAsked);
            Assert.Equal(9, back.AchievementsMeters[WBProfile.WBAchievementsMeters.BordersExtended]);
        }

        /// <summary>
        /// Only two kinds are covered. Rotation also carries the two orientations checked below,
        /// and Replenishment with 3 checks a non-zero Option1.
        /// </summary>
        [Theory]
        [InlineData(WBActionType.Rotation, 0)]
        [InlineData(WBActionType.Replenishment, 3)]
        public void EachActionKindRoundTrips(WBActionType type, int option1)
        {
            // Two actors check that the list and its order survive the trip.
            List<string> actors = new List<string> { "WB001GRUNUM004", "WB001AIUNUM012" };
            WBAction action = WBActionFactory.CreateWBAction(type, new MapCoordinate(5, 9), actors, MapOrientation.NE, MapOrientation.S, option1);

            WBAction back = (WBAction)WBCustomTypes.DeserializeWBAction(WBCustomTypes.SerializeWBAction(action));

            Assert.Equal(action.GetType(), back.GetType());
            Assert.Equal(type, back.ActionType);
            Assert.Equal(5, back.TargetCoordinates.m_x);
            Assert.Equal(9, back.TargetCoordinates.m_y);
            Assert.Equal(actors, back.ActorsList);
            Assert.Equal(option1, back.Option1);
            // Only RotationAction exposes origin and target orientations, so only that kind is
            // cast and checked.
            if (type == WBActionType.Rotation)
            {
                Assert.Equal(MapOrientation.NE, ((RotationAction)back).ActorsOriginOrientation);
                Assert.Equal(MapOrientation.S, ((RotationAction)back).ActorsTargetOrientation);
            }
        }

        [Fact]
        public void ScenarioDataRoundTripsWithItsUnitsAndScores()
        {
            // The constructor argument becomes the Id checked after the round trip.
            ScenarioData data = new ScenarioData(42);
            data.ExcelId = "WB001S02";
            data.IdCamp = 1;
            data.CurrentTurn = 6;
            data.CurrentImpulsion = 2;
            data.RandomSeed = 123456;
            data.PlayerFaction = ScenarioConstants.Faction.Red;
            data.ActiveFaction = ScenarioConstants.Faction.Blue;
            data.PlayerMax = 2;
            data.GameState = ScenarioConstants.GameStates.Playing;
            UnitData unit = new UnitData();
            unit.ExcelId = "WB001GRUNUM017";
            unit.Coordinates = new MapCoordinate(3, 4);
            unit.PossibleReinforcementZones.Add('B');
            unit.SupplyLevel = ScenarioConstants.SupplyLevel.Low;
            unit.Status = ScenarioConstants.UnitStatus.Reduced;
            unit.NextImpulsionVisibility = StackVisibility.Detected;
            unit.Orientation = MapOrientation.SW;
            // Each byte of these values is distinct, so swapped or dropped bytes would show up in
            // the comparison.
            unit.TurnInfo = 0x0102;
            unit.UnitInfo = 0x0304;
            data.UnitsList.Add(unit);
            // LostUnits gets a copy made by the UnitData copy constructor, so the unit is
            // serialized once in each list.
            data.LostUnits.Add(new UnitData(unit));
            // The zero in the middle checks that zero entries are kept in place rather than
            // skipped.
            data.BluePlayerScoreList = new List<int> { 4, 0, 7 };
            data.RedHexagonIndexControledZone = new List<int> { 30, 31 };
            data.LostUnitsCountRed = 1;
            data.TBPBlueVictoryType = ScenarioLogic.EndGameType.Minor_victory;
            data.TBPBluePlayerScore = 21;
            // Scores is indexed by faction. Blue gets every field set, while Red gets only
            // AllTurnVictoryPoints.
            Score blue = data.Scores[ScenarioConstants.Faction.Blue];
            blue.AllTurnVictoryPoints = 10;
            blue.EndTurnVictoryPoints = 5;
            blue.InflictedDamagePoints = 12.5f;
            blue.InflictedDamageRatioValue = 0.5f;
            blue.Bonus = 3;
            data.Scores[ScenarioConstants.Faction.Red].AllTurnVictoryPoints = 8;

            ScenarioData back = (ScenarioData)WBCustomTypes.DeserializeScenarioData(WBCustomTypes.SerializeScenarioData(data));

            Assert.Equal(42, back.Id);
            Assert.Equal("WB001S02", back.ExcelId);
            Assert.Equal(1, back.IdCamp);
            Assert.Equal(6, back.CurrentTurn);
            Assert.Equal(2, back.CurrentImpulsion);
            Assert.Equal(123456, back.RandomSeed);
            Assert.Equal(ScenarioConstants.Faction.Red, back.PlayerFaction);
            Assert.Equal(ScenarioConstants.Faction.Blue, back.ActiveFaction);
            Assert.Equal(2, back.PlayerMax);
            Assert.Equal(ScenarioConstants.GameStates.Playing, back.GameState);
            // Assert.Single both checks that there is exactly one unit and returns it.
            UnitData backUnit = Assert.Single(back.UnitsList);
            Assert.Equal("WB001GRUNUM017", backUnit.ExcelId);
            Assert.Equal(3, backUnit.Coordinates.m_x);
            Assert.Equal(4, backUnit.Coordinates.m_y);
            Assert.Equal(new List<char> { 'B' }, backUnit.PossibleReinforcementZones);
            Assert.Equal(ScenarioConstants.SupplyLevel.Low, backUnit.SupplyLevel);
            Assert.Equal(ScenarioConstants.UnitStatus.Reduced, backUnit.Status);
            Assert.Equal(StackVisibility.Detected, backUnit.NextImpulsionVisibility);
            Assert.Equal(MapOrientation.SW, backUnit.Orientation);
            Assert.Equal(0x0102, backUnit.TurnInfo);
            Assert.Equal(0x0304, backUnit.UnitInfo);
            Assert.Equal("WB001GRUNUM017", Assert.Single(back.LostUnits).ExcelId);
            Assert.Equal(new List<int> { 4, 0, 7 }, back.BluePlayerScoreList);
            Assert.Equal(new List<int> { 30, 31 }, back.RedHexagonIndexControledZone);
            Assert.Equal(1, back.LostUnitsCountRed);
            Assert.Equal(ScenarioLogic.EndGameType.Minor_victory, back.TBPBlueVictoryType);
            Assert.Equal(21, back.TBPBluePlayerScore);
            Score backBlue = back.Scores[ScenarioConstants.Faction.Blue];
            Assert.Equal(10, backBlue.AllTurnVictoryPoints);
            Assert.Equal(5, backBlue.EndTurnVictoryPoints);
            Assert.Equal(3, backBlue.Bonus);
            // The damage fields are compared only through TotalVictoryPoint, computed on both
            // objects, so the check holds whatever formula builds the total.
            Assert.Equal(blue.TotalVictoryPoint, backBlue.TotalVictoryPoint);
            // Red had only AllTurnVictoryPoints set, to 8, and its total is expected to be 8 as
            // well.
            Assert.Equal(8, back.Scores[ScenarioConstants.Faction.Red].TotalVictoryPoint);
        }

        [Fact]
        public void GameInfoListRoundTrips()
        {
            // The second record has a false flag and zero trailing numbers, where the first has a
            // true flag and non-zero values.
            WBGameInfo[] games =
            {
                new WBGameInfo(2, 1, 17, "WB001S01", "Ney", 4, 0, "ney@b.c", true, 3, 12, 2, "Blucher", 5, 1),
                new WBGameInfo(2, 2, 18, "WB001S03", "Kutuzov", 1, 1, "k@b.c", false, 1, 10, 3, "", 0, 0),
            };

            foreach (WBGameInfo game in games)
            {
                // The generic deserializer still returns object, so the result must be cast.
                WBGameInfo back = (WBGameInfo)WBCustomTypes.DeserializeStandardObject<WBGameInfo>(WBCustomTypes.SerializeStandardObject(game));

                // Equality is judged on the DisplayObjectInfo text of both objects, so it covers
                // whatever fields that method prints.
                Assert.Equal(WBCustomTypes.DisplayObjectInfo(game), WBCustomTypes.DisplayObjectInfo(back));
            }
        }
    }
}
