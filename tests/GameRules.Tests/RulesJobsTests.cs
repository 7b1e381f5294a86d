using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using GameRules.IA;
using Xunit;
using static GameRules.Tests.ShippedGame;

namespace GameRules.Tests
{
    /// <summary>
    /// One test per job of the rules, each on the shipped scenario WB001S01.
    /// </summary>
    public class RulesJobsTests
    {
        [Fact]
        public void NewGameStartsOnTheFirstTurnWithTheScenarioUnits()
        {
            ScenarioLogic logic = Start(out ScenarioData data);

            Assert.Equal(1, data.CurrentTurn);
            Assert.Equal(1, data.CurrentImpulsion);
            Assert.Equal(ScenarioConstants.Faction.Blue, data.ActiveFaction);
            Assert.Equal(3, logic.ActivationPoints);
            Assert.Equal(6, logic.Stacks.Count);
            Assert.Equal(new MapCoordinate(-2, 0), Stack(logic, "GRUNUM001").GetCoordinates());
            Assert.Single(data.UnitsInReinforcementBox);
            Assert.Single(data.UnitsToSpawn);
            Assert.Single(logic.OccupationObjectifs);
            Assert.Equal(2, data.BluePlayerScoreList.Count);
            Assert.True(data.BlueHexagonIndexControledZone.Count > 0 && data.RedHexagonIndexControledZone.Count > 0);
        }

        [Fact]
        public void MoveTakesTheStackToItsTargetAndSpendsAnActivationPoint()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic infantry = Stack(logic, "GRUNUM001");

            Assert.True(Move(logic, "GRUNUM001", -1, 0));

            Assert.Equal(new MapCoordinate(-1, 0), infantry.GetCoordinates());
            Assert.Same(infantry, logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(-1, 0)).StackLogic);
            Assert.Null(logic.LogicMap.GetHexagonByGridCoord(new MapCoordinate(-2, 0)).StackLogic);
            Assert.Equal(2, logic.ActivationPoints);
            Assert.True(infantry.Units[0].m_unitImpulsionData.MovementPoints < 6);
        }

        [Fact]
        public void AttackResolvesTheCombatTableAndTheDefenderRetreats()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            Move(logic, "GRUNUM002", 1, 1);
            Move(logic, "GRUNUM001", 1, 0);
            StackLogic panzer = Stack(logic, "GRUNUM012");
            AttackAction attack = new AttackAction(new MapCoordinate(2, 0), new List<string> { "WB001GRUNUM002", "WB001GRUNUM001" });
            logic.m_diceDebug = 10;

            Assert.True(attack.IsRealizable(logic));
            Assert.True(attack.ExecuteAction(logic));

            Assert.True(logic.m_combatLosses.defPVLosses > 0);
            Assert.NotEqual(new MapCoordinate(2, 0), panzer.GetCoordinates());
            Assert.Same(Stack(logic, "GRUNUM002"), logic.m_pursuitStack);
            Assert.NotEmpty(logic.m_pursuitList);
        }

        [Fact]
        public void AttackOnInfantryInAVillageIsAmbushed()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            Assert.True(Move(logic, "GRUNUM002", 1, -1));
            StackLogic tanks = Stack(logic, "GRUNUM002");
            int tanksLifeBefore = tanks.Units[0].CurrentLifePoint;
            AttackAction attack = new AttackAction(new MapCoordinate(2, -1), new List<string> { "WB001GRUNUM002" });

            Assert.True(attack.ExecuteAction(logic));

            Assert.True(logic.m_combatLosses.hasAmbushOccured);
            Assert.True(logic.m_combatLosses.ambushPVLosses > 0);
            Assert.True(tanks.Units[0].CurrentLifePoint < tanksLifeBefore);
        }

        [Fact]
        public void BombingByAnAirUnitHitsTheTargetStack()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            UnitData flak = Stack(logic, "GRUNUM013").Units[0];
            logic.m_diceDebug = 12;

            Assert.True(new BombingAction(new MapCoordinate(3, -1), new List<string> { "WB001AIUNUM001" }).ExecuteAction(logic));

            Assert.True(logic.m_combatLosses.defPVLosses > 0);
            Assert.True(flak.CurrentLifePoint < 6);
            Assert.False(logic.GetAirUnitFromId("WB001AIUNUM001").IsAvailable());
        }

        [Fact]
        public void ReinforcementEntersAZoneHexagonFromTheBox()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            PlayUntil(logic, ScenarioConstants.Faction.Blue, 2);
            Assert.False(new ReinforcementAction(new MapCoordinate(-2, 2), new List<string> { "WB001GRUNUM004" }).ExecuteAction(logic));

            Assert.True(new ReinforcementAction(new MapCoordinate(-5, 1), new List<string> { "WB001GRUNUM004" }).ExecuteAction(logic));

            Assert.Empty(data.UnitsInReinforcementBox);
            Assert.Equal(new MapCoordinate(-5, 1), Stack(logic, "GRUNUM004").GetCoordinates());
        }

        [Fact]
        public void ReplenishmentGivesBackLifePoints()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            UnitData blueInfantry = Stack(logic, "GRUNUM001").Units[0];
            blueInfantry.CurrentLifePoint = 5;

            List<ReplenishmentAction> automatic = logic.LaunchAutomaticReplenishment(ScenarioConstants.Faction.Blue);
            Assert.NotEmpty(automatic);
            automatic.ForEach(action => action.ExecuteAction(logic));
            Assert.True(blueInfantry.CurrentLifePoint > 5);

            PlayUntil(logic, ScenarioConstants.Faction.Red, 1);
            UnitData redInfantry = Stack(logic, "GRUNUM011").Units[0];
            redInfantry.CurrentLifePoint = 5;
            Assert.Equal(ScenarioConstants.NoReplenishmentReason.OkToReplenish, logic.IsUnitManualReplenishable(redInfantry, ScenarioConstants.Faction.Red));
            Assert.True(new ReplenishmentAction(redInfantry.Coordinates, new List<string> { redInfantry.ExcelId }, 2).ExecuteAction(logic));
            Assert.Equal(7, redInfantry.CurrentLifePoint);
            Assert.True(redInfantry.HasReplenished);
        }

        [Fact]
        public void RotationTurnsTheStack()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            StackLogic artillery = Stack(logic, "GRUNUM003");

            Assert.True(new RotationAction(artillery.GetCoordinates(), new List<string> { "WB001GRUNUM003" }, MapOrientation.NE, MapOrientation.S).ExecuteAction(logic));

            Assert.Equal(MapOrientation.S, artillery.Units[0].Orientation);
        }

        [Fact]
        public void EndingImpulsionsAlternatesTheSidesThenStartsTheNextTurn()
        {
            ScenarioLogic logic = Start(out ScenarioData data);

            logic.EndImpulsion();
            logic.StartNewImpulsion();
            Assert.Equal(ScenarioConstants.Faction.Red, data.ActiveFaction);
            Assert.Equal(2, data.CurrentImpulsion);

            logic.EndImpulsion();
            logic.StartNewImpulsion();
            Assert.Equal(ScenarioConstants.Faction.Blue, data.ActiveFaction);
            Assert.Equal(2, data.CurrentTurn);
            Assert.Equal(1, data.CurrentImpulsion);
            Assert.NotNull(Stack(logic, "GRUNUM014"));
            Assert.Empty(data.UnitsToSpawn);
        }

        [Fact]
        public void TheComputerOpponentPlansActionsForItsSide()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            logic.EndImpulsion();
            logic.StartNewImpulsion();
            ArtificialIntelligenceMasterMind masterMind = new ArtificialIntelligenceMasterMind();
            masterMind.Initialize(logic, Map(), ScenarioConstants.Faction.Red);

            masterMind.PrepareIAScenarioLogicCopy();
            masterMind.ExecuteRootNode();

            Assert.NotEmpty(masterMind.ResultActions);
            Assert.All(masterMind.ResultActions, action => Assert.True(action.Key.ActorsList.All(actor => actor.Contains("NUM01"))));
            Assert.True(masterMind.ResultActions[0].Key.ExecuteAction(logic));
        }

        [Fact]
        public void TheWrappedEngineMovesTheActiveSide()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            Telveren telveren = new Telveren();
            telveren.InitializeScenario(logic, Map(), data.ActiveFaction);
            telveren.InitIA();

            telveren.MoveUnits(logic);
            telveren.FreeIA();

            Assert.NotEmpty(telveren.m_resultActionsMove);
            Assert.All(telveren.m_resultActionsMove, action => Assert.Equal(WBActionType.Move, action.Key.ActionType));
        }

        [Fact]
        public void HoldingTheObjectiveScoresAndDecidesTheVictory()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            Assert.Equal(ScenarioLogic.EndGameType.Draw, logic.GetVictoryType());
            Assert.True(Move(logic, "GRUNUM001", 0, 0));

            PlayUntil(logic, ScenarioConstants.Faction.Blue, 3);

            Assert.True(data.Scores[ScenarioConstants.Faction.Blue].AllTurnVictoryPoints >= 2);
            Assert.True(logic.GetVictoryPointsDifference() > 0);
            data.Scores[ScenarioConstants.Faction.Blue].Bonus = 30;
            Assert.Equal(ScenarioLogic.EndGameType.Decisive_victory, logic.GetVictoryType());
            Assert.Equal(ScenarioLogic.EndGameType.Loose, logic.GetVictoryType(true));
        }

        [Fact]
        public void SavedGamesLoadBackFromTheDatabaseAndTheXmlForms()
        {
            ScenarioLogic logic = Start(out ScenarioData data);
            Move(logic, "GRUNUM001", -1, 0);

            ScenarioData fromDatabase = new ScenarioData(new ScenarioDataDB(data), 0, data.PlayerFaction);
            XmlSerializer serializer = new XmlSerializer(typeof(ScenarioDataXML));
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, new ScenarioDataXML(logic));
            ScenarioDataXML xml = (ScenarioDataXML)serializer.Deserialize(new StringReader(writer.ToString()));
            ScenarioData fromXml = new ScenarioData(xml);
            // The XML form keeps the activation points left to the impulsion, which the scenario
            // data does not hold.
            Assert.Equal(2, xml.ActivationPoints);

            foreach (ScenarioData saved in new[] { fromDatabase, fromXml })
            {
                ScenarioLogic loaded = new ScenarioLogic();
                loaded.StartSavedGame(saved, Parameters(), Map());
                Assert.Equal(data.CurrentTurn, saved.CurrentTurn);
                Assert.Equal(data.UnitsList.Count, saved.UnitsList.Count);
                Assert.Equal(new MapCoordinate(-1, 0), Stack(loaded, "GRUNUM001").GetCoordinates());
                Assert.Equal(6, loaded.Stacks.Count);
            }
        }
    }
}
