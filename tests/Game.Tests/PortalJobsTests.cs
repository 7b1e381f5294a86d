/*
 * Drives single-player portal features end to end through Player, one game process per Play call.
 * Most tests have no server, so Play points the game at an unused loopback port. NewProfile
 * creates the profile on the first start, and SameProfile reopens it on later runs; tests with
 * several Play calls therefore share one Player and its data folder. Assertions read both the
 * printed output and files the game writes into that folder, such as game.log, PlayerPrefs.txt and
 * the saves folder. WriteSave writes a save file directly from the shipped scenario data, letting
 * a test load a save it never made through the game.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using GameRules;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Has no shared fixture; the one test that talks to the server starts and stops its own.
    /// </summary>
    public class PortalJobsTests
    {
        /// <summary>
        /// From the start to the battle choice, with a new profile.
        /// </summary>
        private const string NewProfile = SameProfile + Alice;

        /// <summary>
        /// From the start to the battle choice, with the profile made before (without one, to the
        /// profile page).
        /// </summary>
        private const string SameProfile = "wait 6\nclick touchScreenText\nwait 2\n";

        /// <summary>
        /// The profile page validated with the name Alice.
        /// </summary>
        private const string Alice = "type usernameInput.inputText Alice\nclick validateCreateProfile\nwait 3\n";

        /// <summary>
        /// Opens the options menu. Tests append one of its buttons, and some repeat this string to
        /// reopen the menu after closing a page.
        /// </summary>
        private const string Options = "click optionsButton\nwait 2\n";

        [Fact]
        public void StartShowsTheLogosThenThePortal()
        {
            using (Player player = new Player())
            {
                // One show before the wait and one after, so the output should hold the logo
                // screen first and the portal text later.
                string shown = player.Play("show\nwait 7\nshow");

                int logos = shown.IndexOf("torletixLogo");
                int portal = shown.IndexOf("Touch the screen to start");
                // IndexOf returns -1 for missing text, so this check requires both texts to be
                // present and the portal to come after the logos; the whole output is the failure
                // message.
                Assert.True(logos >= 0 && portal > logos, shown);
                Assert.Contains("Application Started", player.Log);
            }
        }

        [Fact]
        public void ProfileCreatedIsTheOneOfTheNextStart()
        {
            using (Player player = new Player())
            {
                // The second run starts with SameProfile only. If ProfileCreationPanel is absent
                // from its output, the profile was read back from the data folder rather than
                // asked for again.
                player.Play(SameProfile + "drag scrollList 0 668\n" + Alice);
                string shown = player.Play(SameProfile + "show");

                Assert.DoesNotContain("ProfileCreationPanel", shown);
                Assert.Contains("nom \"Alice\"", shown);
                Assert.Contains("Country loaded: 4", player.Log);
            }
        }

        [Fact]
        public void SoloGameStartsWithTheBattleModeScenarioAndSideChosen()
        {
            using (Player player = new Player())
            {
                // Picks the first battle, its training mode, the scenario and the axis side; the
                // show is printed right after playButton, where LoadingScreenPanel is expected.
                string shown = player.Play(NewProfile + "click imgCabochon@0\nwait 2\nclick playButton@0\nwait 2\nclick trainingButton\nwait 2\n"
                    + "click ScenarioScrollListText\nclick axisCampButton\nwait 1\nclick playButton\nshow\nwait 3");

                Assert.Contains("BATTLE OF THE FORD  >  TRAINING", shown);
                Assert.Contains("LoadingScreenPanel", shown);
                // The logged launch line ties the three choices to battle, scenario and side
                // identifiers, and must match the log text exactly.
                Assert.Contains("Portal Launch {Portal Battle=WB001, Portal Scenario=WB001S01, Portal Camp=Red}", player.Log);
                Assert.Contains("LoadScene executing", player.Log);
            }
        }

        [Fact]
        public void SavedGamesAreDeletedRenamedAndLoaded()
        {
            using (Player player = new Player())
            {
                // A game of the Allies saved from its menu once the infantry moved (-2,0) to
                // (-1,0): 2 of the 3 activation points left, 5 of the infantry's 8 movement points.
                player.Play(NewProfile + "click imgCabochon@0\nwait 1\nclick playButton@0\nwait 2\nclick trainingButton\nwait 2\n"
                    + "click ScenarioScrollListText\nclick allyCampButton\nclick PortalScenarioChoicePanel.playButton\nwaitfor BigTuto.skipButton 60\n"
                    + "click BigTuto.skipButton\nwaitfor turnBeginning.playButton\nclick turnBeginning.playButton\nwait 4\n"
                    + "taphex -2 0\nwait 1\ntaphex -1 0\nwait 1\ntaphex -1 0\nwait 6\n"
                    + "click btnMenu\nwait 2\nclick saveButton\nwait 2\ntype saveTitle.inputText Bravo\nclick IngameSavePanel.saveButton\nwait 2");
                // Written after the first run, so the next run's save list holds two saves: the
                // one made through the game and this one.
                WriteSave(player, "alpha");

                // The game saved, renamed and loaded goes on: the journal of its turn, then the
                // infantry moves on with its points left and no activation point, the tanks with
                // one, and the impulsion ends with the computer's.
                string shown = player.Play(SameProfile + "click loadButton\nwait 2\nclick deleteButton@0\nclick validateButton\nwait 1\n"
                    + "click editButton\ntype rename.inputText Charlie\nclick modifButton\nshow\nclick loadButton\nshow\n"
                    + "waitfor BigTuto.skipButton 60\nclick BigTuto.skipButton\nwaitfor turnBeginning.playButton\nshow\nclick turnBeginning.playButton\nwait 4\n"
                    + "taphex -1 0\nwait 1\nshow\ntaphex -1 1\nwait 1\ntaphex -1 1\nwait 6\nshow\n"
                    + "taphex -1 1\nwait 1\ntaphex -2 1\nwait 1\ntaphex -1 0\nwait 1\ntaphex -1 0\nwait 6\nshow\n"
                    + "click btnPass\nwaitfor IaTurn.textValue\nwait 20\nshow");

                // Passing keeps the game in the autosave.
                string saves = Path.Combine(player.DataFolder, "WBSavesSingle");
                // GetFiles gives no guaranteed order, hence the ordinal sort before comparing with
                // an exact list.
                string[] files = Directory.GetFiles(saves, "*.wbs");
                System.Array.Sort(files, System.StringComparer.Ordinal);
                // Only the autosave and the renamed save may remain: one earlier save was deleted
                // through deleteButton@0, and the other was renamed to Charlie.
                Assert.Equal(new[] { Path.Combine(saves, "autosave.wbs"), Path.Combine(saves, "charlie.wbs") }, files);
                // The script prints seven shows, so pages[1] through pages[7] hold them in order
                // and pages[0] holds the text before the first. For example, pages[4] follows the
                // first tap on (-1,0), and pages[6] follows the tanks' moves.
                string[] pages = shown.Split("stage *");
                Assert.Contains("saveName \"Charlie\"", pages[1]);
                Assert.Contains("LoadingScreenPanel", pages[2]);
                Assert.Contains("LoadScene executing", player.Log);
                Assert.Contains("IngameJournalPanel", pages[3]);
                Assert.Contains("turn \"Turn 1/6\"", pages[3]);
                Assert.Contains("activationPointsText \"2/3\"", pages[3]);
                Assert.Contains("movement \"5\"", pages[4]);
                Assert.Contains("activationPointsText \"2/3\"", pages[4]);
                Assert.Contains("movement \"4\"", pages[5]);
                Assert.Contains("activationPointsText \"2/3\"", pages[5]);
                Assert.Contains("movement \"7\"", pages[6]);
                Assert.Contains("activationPointsText \"1/3\"", pages[6]);
                Assert.Contains("textValue \"The enemy has finished its turn\"", pages[7]);
                Assert.DoesNotContain("Exception:", player.Log);
            }
        }

        [Fact]
        public void SettingsAndPreferencesOutliveARestart()
        {
            using (Player player = new Player())
            {
                // Changes the music volume by a drag and a tap and validates, then changes
                // preferences and confirms. None of this is checked in this run, only after the
                // restart below.
                player.Play(NewProfile + Options + "click settingsButton\nwait 2\ndrag musicBar.cursor.inputZone 40 300\ntap 90 300\nwait 2\nclick validateButton\nwait 1\n"
                    + Options + "click preferenceButton\nwait 2\nclick toggleMap\nclick buttonGrid.clickZone\nclick buttonGrid.cadreList.choice3\nclick confirmButton\nwait 1");
                // Reopens the preferences to print their state, then reopens the settings and
                // validates them without changes.
                string shown = player.Play(SameProfile + Options + "click preferenceButton\nwait 2\nshow\nclick closeButton\nwait 1\n"
                    + Options + "click settingsButton\nwait 2\nclick validateButton\nwait 1");

                Assert.Contains("toggleMap [2/2]", shown);
                Assert.Contains("lastChoice \"Off\"", shown);
                // Reads the stored preferences file directly; the expected line is the key, a tab
                // and the value.
                Assert.Contains("com.warsandbattles.MusicVolume\t40", File.ReadAllText(Path.Combine(player.DataFolder, "PlayerPrefs.txt")));
            }
        }

        [Fact]
        public void CreditsAreShown()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(NewProfile + Options + "click creditButton\nwait 2\nshow");

                Assert.Contains("PortalCreditsPanel", shown);
                Assert.Contains("Thanks for playing.", shown);
            }
        }

        [Fact]
        public void ExternalLinksOpenTheirPages()
        {
            using (Player player = new Player())
            {
                // The assertions check only the lines the game logs for each button pressed.
                player.Play(NewProfile + Options + "click linkButton\nwait 2\nclick btnForum\nclick btnTwitter");

                Assert.Contains("[OpenURL] http://game-portal.example/forum/", player.Log);
                Assert.Contains("[OpenURL] https://twitter.com/examplegamepage", player.Log);
            }
        }

        [Fact]
        public void ActivationCodeIsRefusedAndUnlocksNothing()
        {
            // This test needs the server, so it builds its own, as the class has none.
            GameServer.Server server = new GameServer.Server(GameServer.Program.FindResources());
            try
            {
                // Port 0 lets the server choose; the returned port goes to Play so that this
                // server checks the code.
                int port = server.Start(0);
                using (Player player = new Player())
                {
                    string shown = player.Play(NewProfile + Options + "click codeButton\nwait 2\ntype inputText.inputText WB002-0000\nclick btnValidate\nwait 3\nshow", port);

                    Assert.Contains("This code is not valid.", shown);
                    Assert.DoesNotContain("Unlocked", player.Log);
                }
            }
            finally
            {
                // Stopped in finally, so a failing assertion still stops the server.
                server.Stop();
            }
        }

        [Fact]
        public void LockedBattleOffersThePurchaseWhichStaysUnpaid()
        {
            using (Player player = new Player())
            {
                // Picks the second battle and opens the purchase offer. It confirms the purchase,
                // dismisses the failure and presses play again; afterwards the log must show no
                // unlock and no launch.
                string shown = player.Play(NewProfile + "click imgCabochon@1\nwait 2\nclick playButton@1\nwait 2\nclick trainingButton\nwait 2\n"
                    + "click playButton\nwait 1\nshow\nclick confirmBtn\nwait 2\nshow\nclick validateButton\nwait 1\nclick playButton\nwait 3");

                Assert.Contains("titleAchat \"Unlock this battle\"", shown);
                Assert.Contains("The purchase did not go through.", shown);
                Assert.DoesNotContain("Unlocked", player.Log);
                Assert.DoesNotContain("Portal Launch", player.Log);
                Assert.DoesNotContain("LoadScene", player.Log);
            }
        }

        [Fact]
        public void OnlyTheActiveBattlesCanBePlayed()
        {
            using (Player player = new Player())
            {
                string shown = player.Play(NewProfile + "click imgCabochon@0\nwait 2\nshow");

                // Regex.Matches counts every occurrence of the text anywhere in the output, so the
                // expected counts cover all printed names containing it.
                Assert.Equal(7, Regex.Matches(shown, "BattlePanel").Count);
                Assert.Equal(2, Regex.Matches(shown, "playButton").Count);
            }
        }

        [Fact]
        public void NothingIsKeptUntilValidated()
        {
            using (Player player = new Player())
            {
                // First validates the profile page with no name, and that show must still list
                // ProfileCreationPanel. Later it drags the music volume and closes without
                // validating, then reopens the settings and validates them untouched.
                string shown = player.Play("wait 6\nclick touchScreenText\nwait 2\nclick validateCreateProfile\nwait 3\nshow\n"
                    + "type usernameInput.inputText Alice\nclick validateCreateProfile\nwait 3\n"
                    + Options + "click settingsButton\nwait 2\ndrag musicBar.cursor.inputZone 40 300\nclick closeButton\nwait 1\n"
                    + Options + "click settingsButton\nwait 2\nclick validateButton\nwait 1");

                Assert.Contains("ProfileCreationPanel", shown);
                // The later validation changed nothing, so a 40 here could only come from the drag
                // that was closed without validating.
                Assert.DoesNotContain("MusicVolume\t40", File.ReadAllText(Path.Combine(player.DataFolder, "PlayerPrefs.txt")));
            }
        }

        /// <summary>
        /// A save of the shipped scenario as the game writes it (SaveManager): the scenario's data
        /// as ScenarioDataXML, in WBSavesSingle/NAME.wbs of the player's data folder.
        /// </summary>
        private static void WriteSave(Player player, string name)
        {
            string resources = GameServer.Program.FindResources();
            // Each sheet is read from the ParametersData folder under the battle's resource folder
            // and split into lines.
            WBParametersData parameters = new WBParametersData((battle, sheet) => File.ReadAllText(Path.Combine(resources, battle, "ParametersData", sheet + ".txt")).SplitString('\n'));
            // Builds the starting data of the shipped training scenario; the player's side is then
            // set to Red.
            ScenarioData data = ScenarioDataHelper.CreateScenarioData("WB001S01", parameters);
            data.PlayerFaction = ScenarioConstants.Faction.Red;
            // The clock and calendar fields and the turn text 1/6 are fixed values written into
            // the save.
            ScenarioDataXML save = new ScenarioDataXML(data) { Hour = 15, Minute = 4, Day = 2, Month = 3, Year = 2024, CurrentAndEndTurns = "1/6" };

            // CreateDirectory returns the folder even if it already exists, so this works whether
            // or not the game has already saved.
            string folder = Directory.CreateDirectory(Path.Combine(player.DataFolder, "WBSavesSingle")).FullName;
            using (StreamWriter writer = new StreamWriter(Path.Combine(folder, name + ".wbs")))
            {
                // StreamWriter replaces any file of the same name, so writing the same save name
                // twice keeps only the last.
                new XmlSerializer(typeof(ScenarioDataXML)).Serialize(writer, save);
            }
        }
    }
}
