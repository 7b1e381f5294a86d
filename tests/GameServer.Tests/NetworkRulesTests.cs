using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using GameRules;
using WBClient;
using WBShared;
using Xunit;

namespace GameServer.Tests
{
    /// <summary>
    /// The refusals the network jobs rest on (account page, joining, a game in play), that the
    /// client turns into its messages: the first player through WBClientListener, the others
    /// through Photon stand-in peers.
    /// </summary>
    public class NetworkRulesTests : IDisposable
    {
        private const string Password = "secret";

        private readonly Server server;
        private readonly int port;
        private readonly ListenerClient first;
        private readonly List<PeerClient> others = new List<PeerClient>();

        public NetworkRulesTests()
        {
            server = new Server(Program.FindResources());
            port = server.Start(0);
            first = new ListenerClient(port);
            first.Listener.RegisterNewUser("First", Password, "first@example.org", 0, new WBProfile(WBProfile.WBProfileType.Local));
            first.Answer(OperationCode.RegisterAccount);
            first.Listener.LogIn("first@example.org", Password, true);
            first.Answer(OperationCode.Login);
        }

        public void Dispose()
        {
            first.Listener.Disconnect();
            others.ForEach(other => other.Peer.Disconnect());
            server.Stop();
        }

        /// <summary>Another player, registered and logged in.</summary>
        private PeerClient Other(string name)
        {
            PeerClient other = new PeerClient(port);
            others.Add(other);
            other.Send(OperationCode.RegisterAccount, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.UserAccountName, name }, { (byte)OperationParametersCode.UserPassword, Password },
                { (byte)OperationParametersCode.UserEmail, name + "@example.org" }, { (byte)OperationParametersCode.UserCountry, 0 } });
            other.Send(OperationCode.Login, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.UserPassword, Password }, { (byte)OperationParametersCode.UserEmail, name + "@example.org" },
                { (byte)OperationParametersCode.Autologin, false }, { (byte)OperationParametersCode.Version, WBClientListener.wbclientversion.ToString() } });
            return other;
        }

        private int CreateGame()
        {
            first.Listener.CreateGame("WB001S01", 2, (int)ScenarioConstants.Faction.Blue);
            return (int)first.Answer(OperationCode.CreateGame)[(byte)OperationParametersCode.MultiplayerGameId];
        }

        private static short Join(PeerClient player, int game)
        {
            return player.Send(OperationCode.JoinGame, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.MultiplayerGameId, game }, { (byte)OperationParametersCode.Faction, (int)ScenarioConstants.Faction.Red } }).ReturnCode;
        }

        private short ChangeUserInfo(string password, string email, string newPassword, string confirmation)
        {
            first.Listener.ChangeUserInfo(password, email, 0, "First", newPassword, confirmation);
            return first.Answer(OperationCode.ChangeUserInfo).ReturnCode;
        }

        [Fact]
        public void AccountChangesNeedTheCurrentPasswordAFreeEmailAndAConfirmedPassword()
        {
            Other("second");

            Assert.Equal((short)ReturnCode.ChangeUserInfoPasswordInvalid, ChangeUserInfo("wrong", "first@example.org", "", ""));
            Assert.Equal((short)ReturnCode.ChangeUserInfoEmailAlreadyTaken, ChangeUserInfo(Password, "second@example.org", "", ""));
            Assert.Equal((short)ReturnCode.ChangeUserInfoNoMatchChangePassword, ChangeUserInfo(Password, "first@example.org", "new1", "new2"));
            Assert.Equal((short)ReturnCode.ChangeUserInfoNoConfirmPassword, ChangeUserInfo(Password, "first@example.org", "new1", ""));
        }

        [Fact]
        public void AChangedPasswordEndsTheAutoLogin()
        {
            first.Listener.LogIn("first@example.org", Password, true);
            byte[] token = (byte[])first.Answer(OperationCode.Login)[(byte)OperationParametersCode.EncryptedLogin];
            Assert.Equal((short)ReturnCode.OperationSuccess, ChangeUserInfo(Password, "first@example.org", "new1", "new1"));

            first.Listener.LogIn("first@example.org", token);
            Assert.Equal((short)ReturnCode.TokenInvalid, first.Answer(OperationCode.AutoLogin).ReturnCode);
        }

        [Fact]
        public void AGameIsJoinedOnceAndNotByItsCreator()
        {
            int game = CreateGame();
            PeerClient second = Other("second");
            PeerClient third = Other("third");

            first.Listener.JoinGame(new WBGameInfo { IdGameOnServer = game }, (int)ScenarioConstants.Faction.Red);
            Assert.Equal((short)ReturnCode.OperationFailed, first.Answer(OperationCode.JoinGame).ReturnCode);
            Assert.Equal((short)ReturnCode.OperationSuccess, Join(second, game));
            Assert.Equal((short)ReturnCode.GameFull, Join(third, game));
            Assert.Equal((short)ReturnCode.GameDoesntExist, Join(third, game + 1));
        }

        [Fact]
        public void AGameInPlayWaitsForItsTurnAndCannotBeClosed()
        {
            int game = CreateGame();
            first.Listener.AskScenarioData(game);
            Assert.Equal((short)ReturnCode.GameNotFull, first.Answer(OperationCode.GetScenarioData).ReturnCode);
            PeerClient second = Other("second");
            Join(second, game);

            OperationResponse early = second.Send(OperationCode.SendNextTurn, new Dictionary<byte, object> {
                { (byte)OperationParametersCode.MultiplayerGameId, game }, { (byte)OperationParametersCode.ActionList, new WBAction[0] } });
            first.Listener.CloseGame(game);

            Assert.Equal((short)ReturnCode.NotYourTurn, early.ReturnCode);
            Assert.Equal((short)ReturnCode.OperationFailed, first.Answer(OperationCode.CloseGame).ReturnCode);
        }
    }
}
