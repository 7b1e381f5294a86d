using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One test per in-game job, played from the start as a player would: the portal to the first
    /// scenario of the battle of the ford (WB001S01, Allies against the computer), then taps on the
    /// map (taphex) and clicks on the game's pages.
    /// </summary>
    public class IngameJobsTests
    {
        /// <summary>
        /// From the portal to the scenario's lesson: profile, battle, training mode, the scenario,
        /// the Allies, play; the game works the scenario out on threads of its own.
        /// </summary>
        private const string ToTheLesson =
            "wait 6\nclick touchScreenText\nwait 2\ntype usernameInput.inputText Alice\nclick validateCreateProfile\nwait 3\n" +
            "click imgCabochon@0\nwait 1\nclick playButton@0\nwait 2\nclick trainingButton\nwait 2\n" +
            "click ScenarioScrollListText\nclick allyCampButton\nclick PortalScenarioChoicePanel.playButton\n" +
            "waitfor BigTuto.skipButton 60\n";

        /// <summary>
        /// The lesson closed, the journal of the first turn.
        /// </summary>
        private const string ToTheJournal = ToTheLesson + "click BigTuto.skipButton\nwaitfor turnBeginning.playButton\n";

        /// <summary>
        /// To the map, the first impulsion of the Allies.
        /// </summary>
        private const string ToTheMap = ToTheJournal + "click turnBeginning.playButton\nwait 4\n";

        /// <summary>
        /// The same with the Axis, once the computer has played the Allies' first impulsion.
        /// </summary>
        private static readonly string AxisToTheMap = ToTheJournal.Replace("allyCampButton", "axisCampButton") +
            "click turnBeginning.playButton\nwait 4\nwaitfor IaTurn.textValue\nwait 20\nclick btnPass\nwait 4\n";

        /// <summary>
        /// The Allies' impulsion passed, the computer's played, the journal of turn 2 closed.
        /// </summary>
        private const string ToTurnTwo = ToTheMap + NextTurn;

        /// <summary>
        /// A turn passed: the player's impulsion, then the computer's, then the journal of the next
        /// turn closed.
        /// </summary>
        private const string NextTurn =
            "click btnPass\nwaitfor IaTurn.textValue\nwait 20\nclick btnPass\nwaitfor turnBeginning.playButton\nclick turnBeginning.playButton\nwait 4\n";

        /// <summary>
        /// The game saved from the menu as "Turn" (see SavedUnit).
        /// </summary>
        private const string SaveAsTurn = "click btnMenu\nwait 2\nclick saveButton\nwait 2\ntype saveTitle.inputText Turn\nclick IngameSavePanel.saveButton\nwait 2";

        /// <summary>
        /// The infantry (-2,0) and the tanks (-2,1) are brought next to the panzers (2,0).
        /// </summary>
        private const string NextToThePanzers =
            "taphex -2 1\nwait 1\ntaphex 1 1\nwait 1\ntaphex 1 1\nwait 8\n" +
            "taphex -2 0\nwait 1\ntaphex 1 0\nwait 1\ntaphex 1 0\nwait 8\n";

        /// <summary>
        /// A unit's data in the game saved as "Turn", as SaveManager writes it.
        /// </summary>
        private static string SavedUnit(Player player, string excelId)
        {
            string save = System.IO.File.ReadAllText(System.IO.Path.Combine(player.DataFolder, "WBSavesSingle", "turn.wbs"));
            string unit = save.Substring(save.IndexOf("<ExcelId>" + excelId + "</ExcelId>"));
            return unit.Substring(0, unit.IndexOf("</UnitData>"));
        }

        [Fact]
        public void SoloGameFromThePortalOpensTheJournalOfTheFirstTurn()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheJournal + "show");

                Assert.Contains("IngameJournalPanel", shown);
                Assert.Contains("scenarioTitle \"CROSSING AT DAWN\"", shown);
                Assert.Contains("turn \"Turn 1/6\"", shown);
                Assert.Contains("activationPointsText \"3/3\"", shown);
            }
        }

        [Fact]
        public void NextStackBringsTheSecondStackToTheCentreWhereATapShowsItAndItsUnitsDetails()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "click nextStackBtn\nwait 2\nclick nextStackBtn\nwait 2\ntap 512 307\nwait 1\nshow\n" +
                    "click toggleButton\nwait 1\nclick detailButton\nwait 2\nshow");

                string[] pages = shown.Split("stage *");
                Assert.Contains("unitCount \"1 UNIT\"", pages[1]);
                Assert.Contains("movement \"8\"", pages[1]);
                Assert.Contains("player_act\n    open", pages[1]);
                Assert.Contains("UnitDetailsPanel", pages[2]);
                Assert.Contains("unitName \"2ND ARMOURED DIVISION\"", pages[2]);
            }
        }

        [Fact]
        public void ASecondTapOnAReachableHexagonMovesTheStack()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "taphex -2 0\nwait 1\ntaphex -1 0\nwait 1\nshow\ntaphex -1 0\nwait 6\nshow");

                string[] pages = shown.Split("stage *");
                Assert.Contains("activationPointsText \"3/3\"", pages[1]);
                Assert.Contains("activationPointsText \"2/3\"", pages[2]);
                Assert.Contains("movement \"5\"", pages[2]);
            }
        }

        [Fact]
        public void AnEnemyStackTurnsToFaceAStackThatComesNextToIt()
        {
            using (Player player = new Player())
            {
                player.Play(ToTheMap + "taphex -2 0\nwait 1\ntaphex 1 0\nwait 1\ntaphex 1 0\nwait 8\n" + SaveAsTurn);

                string redInfantry = SavedUnit(player, "WB001GRUNUM011");
                Assert.StartsWith("<ExcelId>WB001GRUNUM011</ExcelId>\n      <Orientation>NW</Orientation>", redInfantry.Replace("\r", string.Empty));
            }
        }

        [Fact]
        public void AnAttackShowsItsResultThenTheWinnerPursues()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + NextToThePanzers +
                    "taphex 2 0\nwait 2\nshow\nclick validationButton\nwaitfor IngameCombatResultPanel.closeButton\nshow\n" +
                    "click IngameCombatResultPanel.closeButton\nwait 2\nshow\nclick validationButton\nwait 6\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("ratioValue \"6:1\"", pages[1]);
                Assert.Contains("luckyText \"100 % chance of victory\"", pages[1]);
                Assert.Contains("combatLineStackTitle \"A > MAIN STACK\"", pages[1]);
                Assert.Contains("title \"THE ENEMY RETREATS\"", pages[2]);
                Assert.Contains("legendInitialRoll \"Dice roll\"", pages[2]);
                Assert.Contains("legend \"The enemy retreats\"", pages[2]);
                Assert.Contains("textUnit \"MAIN STACK  A\"", pages[2]);
                // The defender lost a step of status in the combat.
                Assert.Contains("statusLostContainerCamp2\n              bg\n              text \"1\"", pages[2]);
                Assert.Contains("valueStatusDetail1Camp2\n              bg\n              text \"1\"", pages[2]);
                Assert.Contains("btnText \"PURSUE\"", pages[3]);
                Assert.Contains("unitCount \"1 UNIT\"", pages[4]);
                Assert.Contains("movement \"0\"", pages[4]);
            }
        }

        [Fact]
        public void TanksAttackingInfantryInAVillageAreAmbushed()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "taphex -2 1\nwait 1\ntaphex 1 -1\nwait 1\ntaphex 1 -1\nwait 8\n" +
                    "taphex 2 -1\nwait 2\nshow\nclick validationButton\nwaitfor IngameCombatResultPanel.closeButton\nshow", seed: 1);

                // The village's defence takes the ratio of 7 against 5 (1:1) a column down.
                Assert.Contains("ratioValue \"1:2\"", shown.Split("stage *")[1]);
                Assert.Contains("IngameCombatResultPanel", shown);
                Assert.Contains("legend \"Ambush\"", shown);
                Assert.Contains("legend \"Initial ratio\"", shown);
            }
        }

        [Fact]
        public void AnAirUnitBombsTheStackChosen()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "click supportBtn\nwait 1\ntaphex 3 -1\nwait 2\nshow\nclick validationButton\nwaitfor IngameCombatResultPanel.closeButton\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("unitName \"Typhoon squadron\"", pages[1]);
                Assert.Contains("unitName \"Flak Rgt.\"", pages[1]);
                Assert.Contains("ratioValue \"5 attack points\"", pages[1]);
                Assert.Contains("luckyText \"60 % chance of victory\"", pages[1]);
                Assert.Contains("IngameCombatResultPanel", pages[2]);
                Assert.Contains("textUnit \"SUPPORT  AIU\"", pages[2]);
                Assert.Contains("legendRatio \"ATTACK POINTS\"", pages[2]);
                Assert.Contains("legendRoll \"Dice roll\"", pages[2]);
            }
        }

        [Fact]
        public void TheReinforcementOfTurnTwoEntersItsZone()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTurnTwo + "click inoutBtn\nwait 1\nclick reinforcementButton\nwait 2\nshow\n" +
                    "click UnitReinforcementPanel.selectionClicZone\nwait 1\ntaphex -5 1\nwait 3\ntaphex -5 1\nwait 1\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("UnitReinforcementPanel", pages[1]);
                Assert.Contains("activationPointsText \"2/3\"", pages[2]);
                Assert.Contains("unitCount \"1 UNIT\"", pages[2]);
            }
        }

        [Fact]
        public void PassingLetsTheComputerPlayThenTheNextTurnBegins()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "click btnPass\nwaitfor IaTurn.textValue\nwait 20\nshow\nclick btnPass\nwaitfor turnBeginning.playButton\nshow\n" +
                    "click turnBeginning.playButton\nwait 4\ntaphex 0 0\nwait 1\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("textValue \"The enemy has finished its turn\"", pages[1]);
                Assert.Contains("turn \"Turn 2/6\"", pages[2]);
                // The computer brought its three stacks together on the ford, which was empty.
                Assert.Contains("unitCount \"3 UNITS\"", pages[3]);
            }
        }

        [Fact]
        public void PlayingTheAxisTheComputerPlaysTheAlliesSecondTurnThenHandsItBack()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(AxisToTheMap + "click btnPass\nwaitfor turnBeginning.playButton\nclick turnBeginning.playButton\nwait 4\n" +
                    "waitfor IaTurn.textValue\nwait 20\nshow\nclick btnPass\nwait 4\ntaphex 0 -1\nwait 1\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("textValue \"The enemy has finished its turn\"", pages[1]);
                Assert.Contains("activationPointsText \"3/3\"", pages[2]);
                // The Allies' reinforcement entered and went on to (0,-1).
                Assert.Contains("unitCount \"1 UNIT\"", pages[2]);
            }
        }

        [Fact]
        public void TheAxisGiveAReplenishmentPointToTheirBeatenPanzers()
        {
            using (Player player = new Player())
            {
                // Turn 1: the panzers (2,0) attack the ford from (1,0) and lose; turn 2: the
                // computer beats them again, then they go back to (2,1), out of the enemy's zone of
                // control, where the Axis's manual replenishment can give them points.
                string shown = player.Play(AxisToTheMap +
                    "taphex 2 0\nwait 1\ntaphex 1 0\nwait 1\ntaphex 1 0\nwait 8\ntaphex 0 0\nwait 2\nclick validationButton\n" +
                    "waitfor IngameCombatResultPanel.closeButton\nclick IngameCombatResultPanel.closeButton\nwait 2\n" +
                    "click btnPass\nwaitfor turnBeginning.playButton\nclick turnBeginning.playButton\nwait 4\n" +
                    "waitfor IaTurn.textValue\nwait 20\nclick btnPass\nwait 4\n" +
                    "taphex 1 1\nwait 1\ntaphex 2 1\nwait 1\ntaphex 2 1\nwait 8\n" +
                    "click inoutBtn\nwait 1\nclick replenishmentButton\nwait 2\nshow\n" +
                    "click rightArrow\nwait 1\nshow\nclick rightArrow\nwait 1\nshow\nclick ReplenishmentPanel.validateBtn\nwait 2\nshow\n" + SaveAsTurn, seed: 6);

                string[] pages = shown.Split("stage *");
                // The page lists the stack's armour: the panzers' line, with its arrows.
                Assert.Contains("replenishmentPoints \"2\"", pages[1]);
                Assert.Contains("replenishmentLineStackTitle \"ARMOUR\"", pages[1]);
                Assert.Contains("unitName \"Pz. Div.\"", pages[1]);
                Assert.Contains("pvValue \"Life points 3/8\"", pages[1]);
                Assert.Contains("pvAllocated \"0\"\n            rightArrow *", pages[1]);
                // A point of the armour's two is given to them, a click each.
                Assert.Contains("replenishmentPoints \"1\"", pages[2]);
                Assert.Contains("pvValue \"Life points 4/8\"", pages[2]);
                Assert.Contains("pvAllocated \"1\"", pages[2]);
                // The second point too: a turn gives back up to half of their 8.
                Assert.Contains("replenishmentPoints \"0\"", pages[3]);
                Assert.Contains("pvValue \"Life points 5/8\"", pages[3]);
                Assert.DoesNotContain("ReplenishmentPanel", pages[4]);
                Assert.Contains("IngameStackPanelUI", pages[4]);

                string panzers = SavedUnit(player, "WB001GRUNUM012");
                Assert.Contains("<CurrentLifePoint>5</CurrentLifePoint>", panzers);
            }
        }

        [Fact]
        public void TanksBeatenTwiceAreReplenishedAtTheStartOfTheThirdTurn()
        {
            using (Player player = new Player())
            {
                player.Play(ToTheMap + "taphex -2 1\nwait 1\ntaphex -1 1\nwait 1\ntaphex -1 1\nwait 6\n" + NextTurn + NextTurn + SaveAsTurn, seed: 5);

                string tanks = SavedUnit(player, "WB001GRUNUM002");
                // Attacked next to the ford in turns 1 and 2, the tanks fell back to 3 of their 8
                // life points; the Allies' automatic replenishment gives them half of 8 back.
                Assert.Contains("<CurrentLifePoint>7</CurrentLifePoint>", tanks);
            }
        }

        [Fact]
        public void AfterTheLastTurnTheJournalGivesTheResultThenThePortalComesBack()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + NextTurn + NextTurn + NextTurn + NextTurn + NextTurn +
                    "click btnPass\nwaitfor IaTurn.textValue\nwait 20\nclick btnPass\nwaitfor scenarioEnding.closeButton\nshow\n" +
                    "click scenarioEnding.closeButton\nwaitfor PortalScenarioChoicePanel.playButton\nshow", seed: 1);

                string[] pages = shown.Split("stage *");
                Assert.Contains("turn \"SCORE\"", pages[1]);
                Assert.Contains("victoryTextType1", pages[1]);
                Assert.Contains("typeOfVictoryNext", pages[1]);
                Assert.Contains("PortalScenarioChoicePanel", pages[2]);
                Assert.Contains("WB001S01", player.Log.Substring(player.Log.LastIndexOf("Scenario Start Level")));
            }
        }

        [Fact]
        public void AVictoryGivesItsExperienceWhichRaisesTheGradeShownOnThePortal()
        {
            using (Player player = new Player())
            {
                // A profile 5 experience points short of the next grade.
                player.Play("wait 6\nclick touchScreenText\nwait 2\ntype usernameInput.inputText Alice\nclick validateCreateProfile\nwait 3");
                string profileFile = System.IO.Path.Combine(player.DataFolder, "WBSavesSingle", "LocalProfile.wbp");
                GameRules.WBProfile profile = (GameRules.WBProfile)WBShared.WBCustomTypes.DeserializeWBProfile(System.IO.File.ReadAllBytes(profileFile));
                profile.Xp = 95;
                System.IO.File.WriteAllBytes(profileFile, WBShared.WBCustomTypes.SerializeWBProfile(profile));

                // The tanks, the infantry and the artillery take the ford (0,0) and hold it.
                string shown = player.Play(ToTheMap.Replace("type usernameInput.inputText Alice\nclick validateCreateProfile\n", string.Empty) +
                    "taphex -2 1\nwait 1\ntaphex 0 0\nwait 1\ntaphex 0 0\nwait 8\ntaphex 0 0\nwait 1\n" +
                    "taphex -2 0\nwait 1\ntaphex 0 0\nwait 1\ntaphex 0 0\nwait 8\ntaphex 0 0\nwait 1\n" +
                    "taphex -3 0\nwait 1\ntaphex 0 0\nwait 1\ntaphex 0 0\nwait 8\n" + NextTurn + NextTurn + NextTurn + NextTurn + NextTurn +
                    "click btnPass\nwaitfor IaTurn.textValue\nwait 20\nclick btnPass\nwaitfor scenarioEnding.closeButton\nshow\n" +
                    "click scenarioEnding.closeButton\nshow\nwaitfor PortalScenarioChoicePanel.playButton\nshow", seed: 203142728);

                string[] pages = shown.Split("stage *");
                Assert.Contains("text \"MINOR\"", pages[1]);
                Assert.Contains("xp \"+12XP\"", pages[2]);
                Assert.Contains("PortalScenarioChoicePanel", pages[3]);
                Assert.Contains("grade \"Private\"", pages[3]);
                profile = (GameRules.WBProfile)WBShared.WBCustomTypes.DeserializeWBProfile(System.IO.File.ReadAllBytes(profileFile));
                Assert.Equal(107, profile.Xp);
                Assert.Equal(1, profile.Grade);
            }
        }

        [Fact]
        public void TheScenarioTeachesItsLessonThenEachStepWhenItComes()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheLesson + "show\nclick BigTuto.skipButton\nwaitfor turnBeginning.playButton\n" +
                    "click turnBeginning.playButton\nwait 4\nshow\ntaphex -2 0\nwait 1\nshow");

                string[] pages = shown.Split("stage *");
                Assert.Contains("bigTuto \"Crossing at dawn\"", pages[1]);
                Assert.Contains("title \"TERRAIN\"", pages[2]);
                Assert.Contains("title \"STACKS\"", pages[3]);
                Assert.Contains("Tutorial Id=WB001S01TUTBIG", player.Log);
            }
        }

        [Fact]
        public void TheMenuSavesGivesUpThenQuitsTheGame()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(ToTheMap + "taphex -2 0\nwait 1\ntaphex -1 0\nwait 1\ntaphex -1 0\nwait 6\n" +
                    "click btnMenu\nwait 2\nclick saveButton\nwait 2\ntype saveTitle.inputText Ford\nclick IngameSavePanel.saveButton\nwait 2\n" +
                    "click btnMenu\nwait 2\nclick IngameOptionsMenu.restartButton\nwait 2\nclick popUpSmall.validateButton\nwaitfor turnBeginning.playButton\n" +
                    "click turnBeginning.playButton\nwait 4\nshow\n" +
                    "click btnMenu\nwait 2\nclick IngameOptionsMenu.menuButton\nwait 2\nclick popUpSmall.validateButton\nwaitfor PortalScenarioChoicePanel.playButton\nshow");

                string[] pages = shown.Split("stage *");
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(player.DataFolder, "WBSavesSingle", "ford.wbs")));
                // The restarted game starts anew, without the panel of the stack moved before.
                Assert.Contains("activationPointsText \"3/3\"", pages[1]);
                Assert.DoesNotContain("IngameStackPanelUI", pages[1]);
                // Giving a solo game up keeps it in the autosave and goes back to the portal.
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(player.DataFolder, "WBSavesSingle", "autosave.wbs")));
                Assert.Contains("PortalScenarioChoicePanel", pages[2]);
                Assert.DoesNotContain("NullReferenceException", player.Log);
            }
        }
    }
}
