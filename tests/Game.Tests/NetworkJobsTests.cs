/*
 * Runs account and multiplayer scenarios end to end. Each test drives one or two Player instances.
 * Every Play call launches a fresh game process against the Server built here, so state carries
 * between calls only through a player's data folder and the server. xUnit creates a new class
 * instance, and so a new server, for each test, and Dispose stops that server afterwards. Script
 * builders compose the command text: Newcomer creates a profile, registers and logs in; Start
 * reopens an existing account; MyGames reaches the player's own games list. Calls within a test
 * run strictly in sequence, because each step depends on server state left by the one before.
 */
using System;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The network jobs played from the start, each player a start process of its own with its own
    /// data folder, against the game server stand-in started here on a free loopback port.
    /// </summary>
    public class NetworkJobsTests : IDisposable
    {
        /// <summary>
        /// Every registration and the login helper use this same value, so a player registered by
        /// Newcomer can log in again with it; the account test replaces it with a second value.
        /// </summary>
        private const string Password = "secret1";

        /// <summary>The start up to the portal, logged in again by the account kept in the data folder.</summary>
        private const string Start = "wait 6\nclick touchScreenText\nwaitfor !connectionButton\n";

        /// <summary>
        /// Appended after Start to reach the player's own games list; it waits for
        /// MyGameBattlePanel, whose entries the game tests then click or show.
        /// </summary>
        private const string MyGames = "click multiplayerButton\nwait 2\nclick historicalButton\nwaitfor MyGameBattlePanel\n";

        /// <summary>
        /// Built once per test instance, and it finds its resources through the same lookup the
        /// server program exposes.
        /// </summary>
        private readonly Server server = new Server(GameServer.Program.FindResources());
        private readonly int port;

        public NetworkJobsTests()
        {
            // Passing 0 lets Start pick the port. The returned value must go to every Play call in
            // the test; otherwise the player process is pointed at an unused port.
            port = server.Start(0);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, passing or failing, so the server is stopped
            // with its test.
            server.Stop();
        }

        /// <summary>
        /// From the first start: a profile, an account registered from the head bar, then logged in.
        /// </summary>
        private static string Newcomer(string name)
        {
            // Reaches the login page only after registration: the confirmation popup is printed
            // and dismissed, then LogIn uses the same derived email and Password. The caller ends
            // logged in, with the account kept in the data folder.
            return "wait 6\nclick touchScreenText\nwait 2\ntype usernameInput.inputText " + name + "\nclick validateCreateProfile\nwait 3\nsleep 1\n"
                + "click connectionButton\nwaitfor registerButton\nclick registerButton\nwait 1\n"
                + "type textEmail.inputText " + Email(name) + "\ntype textPassword.inputText " + Password + "\ntype textPasswordConfirm.inputText " + Password + "\n"
                + "click registerAccount\nwaitfor popUpText\nshow\nclick validateButton\nwait 1\n"
                + LogIn(Email(name), Password);
        }

        private static string LogIn(string email, string password)
        {
            // Ends by waiting until connectionButton is gone, which the tests treat as being
            // logged in; callers append further commands after this wait.
            return "click connectionButton\nwaitfor loginButton\ntype emailField.inputText " + email + "\ntype passwordField.inputText " + password
                + "\nclick loginButton\nwaitfor !connectionButton\n";
        }

        private static string Email(string name)
        {
            // Derives the login from the display name, lowercased before a fixed domain, so the
            // same name always maps to the same account.
            return name.ToLowerInvariant() + "@example.org";
        }

        /// <summary>What the last show printed.</summary>
        private static string LastShown(string output)
        {
            // Cuts the output at the last occurrence of stage, so assertions see only the final
            // show. If the output never contains stage, LastIndexOf returns -1 and Substring
            // throws.
            return output.Substring(output.LastIndexOf("stage"));
        }

        [Fact]
        public void J10_RegisterLogInAndLogInAgainAtTheNextStart()
        {
            using (Player alice = new Player())
            {
                // The first run starts with an empty data folder, so the full registration path
                // runs; the trailing show prints the state after login.
                string registered = alice.Play(Newcomer("Alice") + "show", port);
                // The second run types no credentials. If connectionButton is absent from its
                // output, the login was restored from what the first run left in the data folder.
                string next = alice.Play(Start + "show", port);

                Assert.Contains("Your account is registered.", registered);
                Assert.DoesNotContain("connectionButton", LastShown(registered));
                Assert.DoesNotContain("connectionButton", next);
                Assert.Contains("nom \"Alice\"", next);
            }
        }

        [Fact]
        public void J11_AccountPageChangesNameEmailAndPassword()
        {
            using (Player alice = new Player())
            {
                alice.Play(Newcomer("Alice"), port);
                string changed = alice.Play(Start + "click optionsButton\nwait 1\nclick accountButton\nwait 1\n"
                    + "type pseudoInput.inputText Alicia\ntype emailInput.inputText alicia@example.org\ntype lastPasswordInput.inputText " + Password + "\n"
                    + "type passwordInput.inputText secret2\ntype confirmationInput.inputText secret2\nclick confirmButton\nwaitfor popUpText\nshow", port);
                // Logs in with the changed email and password, so the assertions below fail unless
                // the update was stored by the server.
                string next = alice.Play("wait 6\nclick touchScreenText\nwait 2\nsleep 1\n" + LogIn("alicia@example.org", "secret2") + "show", port);

                Assert.Contains("popUpText \"Your account is updated.\"", changed);
                Assert.DoesNotContain("no visible", next);
                Assert.DoesNotContain("connectionButton", next);
                Assert.Contains("nom \"Alicia\"", next);
            }
        }

        [Fact]
        public void J12_NewGameJoinReportLoadAbandonAndClose()
        {
            using (Player alice = new Player())
            using (Player bob = new Player())
            {
                // The game must be created before the second player's run, because that run joins
                // the first listed game through joinButton@0.
                string created = alice.Play(Newcomer("Alice") + "click multiplayerButton\nwait 2\nclick newGameButton\nwait 2\nclick createButton\nwaitfor MyGameBattlePanel\nshow", port);
                // The report is sent and its popup dismissed before joining, so one run checks
                // both the report confirmation and the join.
                string joined = bob.Play(Newcomer("Bob") + "click multiplayerButton\nwait 2\nclick fullBattleButton\nwaitfor JoinGameSmallPanel\n"
                    + "click JoinGameSmallPanel.spacingBox\nwait 2\nclick reportButton\nwait 1\nclick validateButton\nwaitfor popUpText\nshow\nclick validateButton\nwait 1\n"
                    + "click joinButton@0\nwaitfor MyGameBattlePanel\nshow", port);
                // With both players in the game, the creator's run finds its turn active; clicking
                // playButton should lead to LoadingScreenPanel, checked in the last show.
                string loaded = alice.Play(Start + MyGames + "show\nclick playButton\nwaitfor LoadingScreenPanel\nshow", port);
                // The second player abandons, which should leave that player's list empty; the
                // creator's next run then gets the game-over popup with a score.
                string abandoned = bob.Play(Start + MyGames + "click abandonButton\nwait 1\nclick validateButton\nwaitfor MyGameBattlePanelEmpty\nshow", port);
                string closed = alice.Play(Start + MyGames + "click playButton\nwaitfor popUpText\nshow\nclick validateButton\nwaitfor MyGameBattlePanelEmpty\nshow", port);

                Assert.Contains("playerTurn \"Waiting for an opponent\"", created);
                Assert.Contains("Thank you, the report was sent.", joined);
                Assert.Contains("opponentName \"Alice\"", LastShown(joined));
                Assert.Contains("playerTurn \"Opponent's turn\"", LastShown(joined));
                Assert.Contains("playerTurn \"Your turn\"", loaded);
                Assert.Contains("LoadingScreenPanel", LastShown(loaded));
                Assert.Contains("MyGameBattlePanelEmpty", abandoned);
                Assert.Contains("Game over. Your score:", closed);
                Assert.Contains("MyGameBattlePanelEmpty", LastShown(closed));
            }
        }

        /// <summary>
        /// Alice opens the game, moves her infantry from (-2,0) to (-1,0) and ends her impulsion,
        /// which sends her turn; Bob opens the game on it, finds her infantry moved, and ends his
        /// impulsion in turn, which hands the turn back to Alice.
        /// </summary>
        [Fact]
        public void J24_ATurnSentAtTheEndOfTheImpulsionReachesTheOpponentWhoSendsHisBack()
        {
            using (Player alice = new Player())
            using (Player bob = new Player())
            {
                // Enters the map of the first listed game: waits, with a longer waitfor limit, for
                // the turn start button, presses it, then waits before tapping.
                const string ToTheMap = Start + MyGames + "click playButton\nwaitfor turnBeginning.playButton 60\nclick turnBeginning.playButton\nwait 4\n";
                // Ending the impulsion sends the turn; waiting for MyGameBattlePanel makes sure
                // the games list is back before the final show.
                const string Pass = "click btnPass\nwaitfor MyGameBattlePanel\nshow";
                alice.Play(Newcomer("Alice") + "click multiplayerButton\nwait 2\nclick newGameButton\nwait 2\nclick createButton\nwaitfor MyGameBattlePanel", port);
                bob.Play(Newcomer("Bob") + "click multiplayerButton\nwait 2\nclick fullBattleButton\nwaitfor JoinGameSmallPanel\n"
                    + "click JoinGameSmallPanel.spacingBox\nwait 2\nclick joinButton@0\nwaitfor MyGameBattlePanel", port);
                // Taps the infantry's hexagon, then the destination twice, the same taps the solo
                // save test uses to move from (-2,0) to (-1,0).
                string sent = alice.Play(ToTheMap + "taphex -2 0\nwait 1\ntaphex -1 0\nwait 1\ntaphex -1 0\nwait 6\n" + Pass, port);
                // Taps the old and the new hexagon with a show after each, giving three shows in
                // all with the one inside Pass.
                string received = bob.Play(ToTheMap + "taphex -2 0\nwait 2\nshow\ntaphex -1 0\nwait 2\nshow\n" + Pass, port);
                string back = alice.Play(Start + MyGames + "show", port);

                Assert.Contains("playerTurn \"Opponent's turn\"", LastShown(sent));
                // Splitting on the show marker puts the text before the first show in pages[0].
                // Then pages[1] follows the tap on (-2,0), pages[2] the tap on (-1,0), and
                // pages[3] the pass.
                string[] pages = received.Split("stage *");
                Assert.DoesNotContain("unitCount", pages[1]);
                Assert.Contains("unitCount \"1 UNIT\"", pages[2]);
                Assert.Contains("playerTurn \"Opponent's turn\"", pages[3]);
                Assert.Contains("playerTurn \"Your turn\"", back);
                // Reads the second player's game log, which stays in its data folder until Dispose
                // deletes it.
                Assert.DoesNotContain("[log] Exception", bob.Log);
            }
        }
    }
}
