using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using GameRules;
using WBClient;
using WBShared;
using Xunit;

namespace GameServer.Tests
{
    /// <summary>
    /// The game's server stand-in on a free loopback port, with two players: the first through
    /// WBClientListener, the second through a Photon stand-in peer. One job per test, on the
    /// shipped scenario WB001S01.
    /// </summary>
    public class GameServerTests : IDisposable
    {
        private const string Scenario = "WB001S01";
        private const string FirstEmail = "first@example.org";
        private const string SecondEmail = "second@example.org";
        private const string Password = "secret";

        private readonly Server server;
        private readonly ListenerClient first;
        private readonly PeerClient second;

        public GameServerTests()
        {
            server = new Server(Program.FindResources());
            int port = server.Start(0);
            first = new ListenerClient(port);
            second = new PeerClient(port);
        }

        public void Dispose()
        {
            first.Listener.Disconnect();
            second.Peer.Disconnect();
            server.Stop();
        }

        [Fact]
        public void RegisterKeepsTheAccountAndRefusesItsEmailTwice()
        {
            OperationResponse registered = RegisterFirst();

            Assert.Equal((short)ReturnCode.OperationSuccess, registered.ReturnCode);
            Assert.Equal("First", registered[(byte)OperationParametersCode.UserAccountName]);
            Assert.Equal(FirstEmail, registered[(byte)OperationParametersCode.UserEmail]);
            Assert.Equal((short)ReturnCode.RegisterAccountEmailAlreadyExists, RegisterFirst().ReturnCode);
        }

        [Fact]
        public void LogInAnswersTheAccountAndATokenThatLogsInAgain()
        {
            RegisterFirst();
            OperationResponse logged = LogInFirst(Password);

            Assert.Equal((short)ReturnCode.OperationSuccess, logged.ReturnCode);
            Assert.Equal("First", logged[(byte)OperationParametersCode.UserAccountName]);
            Assert.Equal(FirstEmail, ((WBProfile)logged[(byte)OperationParametersCode.Profile]).Email);
            Assert.Equal(true, logged[(byte)OperationParametersCode.AskDeviceToken]);
            byte[] token = (byte[])logged[(byte)OperationParametersCode.EncryptedLogin];
            first.Listener.LogOff();
            Assert.Equal((short)ReturnCode.OperationSuccess, first.Answer(OperationCode.LogOff).ReturnCode);
            first.Listener.LogIn(FirstEmail, token);
            Assert.Equal((short)ReturnCode.OperationSuccess, first.Answer(OperationCode.AutoLogin).ReturnCode);
        }

        [Fact]
        public void LogInWithAWrongPasswordIsRefused()
        {
            RegisterFirst();

            Assert.Equal((short)ReturnCode.OperationFailed, LogInFirst("wrong").ReturnCode);
        }

        [Fact]
        public void CreateGameHoldsTheShippedScenario()
        {
            int id = CreateGame();

            first.Listener.ShowMyGames();
            WBGameInfo game = ((WBGameInfo[])first.Answer(OperationCode.ShowMyGames)[(byte)OperationParametersCode.GameScenarioList]).Single();
            Assert.Equal(id, game.IdGameOnServer);
            Assert.Equal(Scenario, game.ScenarioId);
            Assert.Equal(1, game.PlayersConnected);
            Assert.Equal(6, game.EndingTurn);
            Assert.Equal((int)ScenarioConstants.GameStates.Created, game.GameStates);
        }

        [Fact]
        public void SecondPlayerListsTheGameAndJoinsIt()
        {
            int id = CreateGame();
            SecondLogsIn();

            WBGameInfo listed = SecondListsGames().Single();
            Assert.Equal(id, listed.IdGameOnServer);
            Assert.Equal("First", listed.NamePlayerOne);
            Assert.Equal((short)ReturnCode.OperationSuccess, SecondJoins(id).ReturnCode);

            Wait.Until(first.Listener.UpdateClient, () => first.GameReady.Count == 1);
            Assert.Equal(ScenarioConstants.Faction.Blue, first.GameReady[0].PlayerFaction);
            ScenarioData secondReady = (ScenarioData)second.Events.Single(e => e.Code == (byte)EventCode.GameReady)[(byte)EventParametersCode.ScenarioData];
            Assert.Equal(ScenarioConstants.Faction.Red, secondReady.PlayerFaction);
            Assert.Equal(Scenario, secondReady.ExcelId);
        }

        [Fact]
        public void TurnSentByTheFirstReachesTheSecond()
        {
            int id = CreateGame();
            SecondLogsIn();
            SecondJoins(id);

            first.Listener.SendTurn(id, new List<WBAction> { new MoveAction(new MapCoordinate(-1, 0), new List<string> { "WB001GRUNUM001" }) }, 3);
            Assert.Equal((short)ReturnCode.OperationSuccess, first.Answer(OperationCode.SendNextTurn).ReturnCode);

            Wait.Until(second.Peer.Service, () => second.Events.Count(e => e.Code == (byte)EventCode.GameReady) == 2);
            OperationResponse turn = second.Send(OperationCode.GetScenarioData, new Dictionary<byte, object> { { (byte)OperationParametersCode.MultiplayerGameId, id } });
            Assert.Equal((short)ReturnCode.OperationSuccess, turn.ReturnCode);
            ScenarioData data = (ScenarioData)turn[(byte)OperationParametersCode.ScenarioData];
            Assert.Equal(ScenarioConstants.Faction.Red, data.ActiveFaction);
            Assert.Equal(new MapCoordinate(-1, 0), data.UnitsList.Single(unit => unit.ExcelId == "WB001GRUNUM001").Coordinates);
            Assert.IsType<MoveAction>(((WBAction[])turn[(byte)OperationParametersCode.ActionList]).Single());
            Assert.Equal(1, turn[(byte)OperationParametersCode.MultiCurrentTurn]);
            Assert.Equal(2, turn[(byte)OperationParametersCode.MultiCurrentImpulsion]);
            Assert.Equal(3, turn[(byte)OperationParametersCode.MultiOpponentGrade]);
        }

        private OperationResponse RegisterFirst()
        {
            first.Listener.RegisterNewUser("First", Password, FirstEmail, 0, new WBProfile(WBProfile.WBProfileType.Local));
            return first.Answer(OperationCode.RegisterAccount);
        }

        private OperationResponse LogInFirst(string password)
        {
            first.Listener.LogIn(FirstEmail, password, true);
            return first.Answer(OperationCode.Login);
        }

        /// <summary>The first player registers, logs in and opens a game on the side that moves first.</summary>
        private int CreateGame()
        {
            RegisterFirst();
            LogInFirst(Password);
            first.Listener.CreateGame(Scenario, 2, (int)ScenarioConstants.Faction.Blue);
            OperationResponse created = first.Answer(OperationCode.CreateGame);
            Assert.Equal((short)ReturnCode.OperationSuccess, created.ReturnCode);
            return (int)created[(byte)OperationParametersCode.MultiplayerGameId];
        }

        private void SecondLogsIn()
        {
            second.Send(OperationCode.RegisterAccount, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.UserAccountName, "Second" }, { (byte)OperationParametersCode.UserPassword, Password },
                { (byte)OperationParametersCode.UserEmail, SecondEmail }, { (byte)OperationParametersCode.UserCountry, 0 } });
            OperationResponse logged = second.Send(OperationCode.Login, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.UserPassword, Password }, { (byte)OperationParametersCode.UserEmail, SecondEmail },
                { (byte)OperationParametersCode.Autologin, false }, { (byte)OperationParametersCode.Version, WBClientListener.wbclientversion.ToString() } });
            Assert.Equal((short)ReturnCode.OperationSuccess, logged.ReturnCode);
        }

        private WBGameInfo[] SecondListsGames()
        {
            OperationResponse listed = second.Send(OperationCode.ShowGames, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.ExcelId, Scenario }, { (byte)OperationParametersCode.LimitIndexScenarioToSkip, 0 },
                { (byte)OperationParametersCode.NbScenarioToTake, 10 }, { (byte)OperationParametersCode.ResetGameList, true } });
            Assert.Equal(true, listed[(byte)OperationParametersCode.ResetGameList]);
            return (WBGameInfo[])listed[(byte)OperationParametersCode.GameScenarioList];
        }

        private OperationResponse SecondJoins(int id)
        {
            return second.Send(OperationCode.JoinGame, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.MultiplayerGameId, id }, { (byte)OperationParametersCode.Faction, (int)ScenarioConstants.Faction.Red } });
        }
    }
}
