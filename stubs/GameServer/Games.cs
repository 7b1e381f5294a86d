// Stand-in for the game's server, written for this project.
// Multiplayer games (GameRules' MultiplayerGame, two sides, one player each): CreateGame,
// ShowGames, ShowMyGames, JoinGame, LeaveGame, GetScenarioData, SendNextTurn, CloseGame and
// Surrender. Called under the server's lock; every operation needs a logged-in player.
// States (ScenarioConstants.GameStates): Created while a side is free, Playing once both are
// taken, Waiting when the scenario ended or a player gave up, Finished once a player closed it.
// GameReady (with the game seen from the receiver's side) goes to both players when the game is
// full, and to the player whose turn it becomes after SendNextTurn.

using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using GameRules;
using WBShared;
using static GameServer.Messages;

namespace GameServer
{
    public class Games
    {
        private const int PlayerMax = 2;

        private readonly Accounts accounts;
        private readonly Rules rules;
        private readonly Server server;
        private readonly List<MultiplayerGame> games = new List<MultiplayerGame>();
        private int lastId;

        public Games(Accounts accounts, Rules rules, Server server)
        {
            this.accounts = accounts;
            this.rules = rules;
            this.server = server;
        }

        private static ScenarioConstants.Faction Other(ScenarioConstants.Faction faction)
        {
            return faction == ScenarioConstants.Faction.Blue ? ScenarioConstants.Faction.Red : ScenarioConstants.Faction.Blue;
        }

        private static bool Plays(MultiplayerGame game, Account account, out ScenarioConstants.Faction faction)
        {
            faction = game.Players.FirstOrDefault(player => player.Value == account.Id).Key;
            return game.Players.ContainsValue(account.Id);
        }

        /// <summary>
        /// The game named by the request that the logged-in player plays in, or the refusal.
        /// </summary>
        private OperationResponse Find(Session session, OperationRequest request, out MultiplayerGame game, out ScenarioConstants.Faction faction)
        {
            faction = ScenarioConstants.Faction.Invalid;
            int id = Read(request, OperationParametersCode.MultiplayerGameId, 0);
            game = games.FirstOrDefault(candidate => candidate.Id == id);
            if (session.Account == null)
                return Answer(request, ReturnCode.OperationFailed);
            if (game == null || !Plays(game, session.Account, out faction) || game.ClosedBy.Contains(session.Account.Id))
                return Answer(request, ReturnCode.GameDoesntExist, OperationParametersCode.MultiplayerGameId, id);
            return null;
        }

        private OperationResponse AnswerWithGame(OperationRequest request, ReturnCode code, MultiplayerGame game, ScenarioConstants.Faction faction)
        {
            OperationResponse response = Answer(request, code, OperationParametersCode.MultiplayerGameId, game.Id);
            response[(byte)OperationParametersCode.ScenarioData] = rules.Copy(game.ScenarioData, faction);
            return response;
        }

        /// <summary>The other side's player, or null while that side is free.</summary>
        private Account Opponent(MultiplayerGame game, ScenarioConstants.Faction faction)
        {
            int id;
            return game.Players.TryGetValue(Other(faction), out id) ? accounts.Find(id) : null;
        }

        /// <summary>The game as a list shows it to an account; the opponent is the creator for an
        /// account that does not play in it.</summary>
        private WBGameInfo Info(MultiplayerGame game, Account viewer)
        {
            ScenarioConstants.Faction faction;
            if (!Plays(game, viewer, out faction))
                faction = Other(game.CreatorFaction);
            Account creator = accounts.Find(game.Players[game.CreatorFaction]);
            Account opponent = Opponent(game, faction);
            ScenarioData data = game.ScenarioData;
            // A game that waits to be closed is played once more by the side that did not give up,
            // or whose turn came when the scenario ended, to see the end (the card's play button).
            bool waitsForViewer = data.GameState == ScenarioConstants.GameStates.Waiting && faction != game.SurrenderedFaction
                && (game.SurrenderedFaction != ScenarioConstants.Faction.Invalid || data.ActiveFaction == faction);
            bool canPlay = ((data.GameState == ScenarioConstants.GameStates.Playing && data.ActiveFaction == faction) || waitsForViewer) && game.Players.ContainsValue(viewer.Id);
            return new WBGameInfo(PlayerMax, game.Players.Count, game.Id, data.ExcelId,
                                  creator.Name, creator.Grade, (int)game.CreatorFaction, creator.Email,
                                  canPlay, data.CurrentTurn, rules.EndTurn(data.ExcelId), (int)data.GameState,
                                  opponent == null ? "" : opponent.Name, opponent == null ? 0 : opponent.Grade, (int)Other(faction));
        }

        /// <summary>
        /// Scenario (251), the creator's side (244). The client sends its game type as the player
        /// maximum (245): a game here always has two sides, so two players.
        /// </summary>
        public OperationResponse Create(Session session, OperationRequest request)
        {
            string scenarioId = Read<string>(request, OperationParametersCode.ScenarioDataId);
            ScenarioConstants.Faction faction = (ScenarioConstants.Faction)Read(request, OperationParametersCode.Faction, -1);
            if (session.Account == null || !rules.IsShipped(scenarioId)
                || (faction != ScenarioConstants.Faction.Blue && faction != ScenarioConstants.Faction.Red))
                return Answer(request, ReturnCode.OperationFailed);

            MultiplayerGame game = new MultiplayerGame();
            game.Id = ++lastId;
            game.CreatorFaction = faction;
            game.Players[faction] = session.Account.Id;
            game.ScenarioData = rules.NewGame(scenarioId, faction);
            game.ScenarioData.Id = game.Id;
            game.ScenarioData.PlayerMax = PlayerMax;
            game.ScenarioData.GameState = ScenarioConstants.GameStates.Created;
            games.Add(game);

            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.MultiplayerGameId, game.Id);
            response[(byte)OperationParametersCode.ScenarioDataId] = game.Id;
            response[(byte)OperationParametersCode.GameInfo] = Info(game, session.Account);
            return response;
        }

        /// <summary>
        /// Games waiting for a player, other than the asker's, of one scenario (234) or of a war
        /// (236, 0 for all) and mode (235), from index 233 on, at most 232 of them, as WBGameInfo[]
        /// (250). The reset flag (231) is sent back; a page shorter than asked tells there are no more.
        /// </summary>
        public OperationResponse Show(Session session, OperationRequest request)
        {
            if (session.Account == null)
                return Answer(request, ReturnCode.OperationFailed);
            string scenarioId = Read<string>(request, OperationParametersCode.ExcelId);
            int war = Read(request, OperationParametersCode.WarId, 0);
            int mode = Read(request, OperationParametersCode.ModeId, (int)ScenarioConstants.BattleModes.Invalid);
            IEnumerable<MultiplayerGame> open = games.Where(game =>
                game.ScenarioData.GameState == ScenarioConstants.GameStates.Created
                && game.Players.Count < PlayerMax
                && !game.Players.ContainsValue(session.Account.Id)
                && (scenarioId != null
                    ? game.ScenarioData.ExcelId == scenarioId
                    : (war == 0 || int.Parse(game.ScenarioData.ExcelId.Substring(2, 3)) == war) && rules.IsInMode(game.ScenarioData.ExcelId, mode)));
            WBGameInfo[] page = open.Skip(System.Math.Max(0, Read(request, OperationParametersCode.LimitIndexScenarioToSkip, 0)))
                                    .Take(System.Math.Max(0, Read(request, OperationParametersCode.NbScenarioToTake, 0)))
                                    .Select(game => Info(game, session.Account)).ToArray();

            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.GameScenarioList, page);
            response[(byte)OperationParametersCode.ResetGameList] = Read(request, OperationParametersCode.ResetGameList, false);
            return response;
        }

        /// <summary>The asker's games that they have not put away, as WBGameInfo[] (250).</summary>
        public OperationResponse ShowMine(Session session, OperationRequest request)
        {
            if (session.Account == null)
                return Answer(request, ReturnCode.OperationFailed);
            WBGameInfo[] mine = games.Where(game => game.Players.ContainsValue(session.Account.Id) && !game.ClosedBy.Contains(session.Account.Id))
                                     .Select(game => Info(game, session.Account)).ToArray();
            return Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.GameScenarioList, mine);
        }

        /// <summary>Takes the free side, whatever side is asked; a full game gets GameReady to both.</summary>
        public OperationResponse Join(Session session, OperationRequest request)
        {
            int id = Read(request, OperationParametersCode.MultiplayerGameId, 0);
            MultiplayerGame game = games.FirstOrDefault(candidate => candidate.Id == id);
            if (session.Account == null)
                return Answer(request, ReturnCode.OperationFailed);
            if (game == null)
                return Answer(request, ReturnCode.GameDoesntExist, OperationParametersCode.MultiplayerGameId, id);
            if (game.Players.Count >= PlayerMax)
                return Answer(request, ReturnCode.GameFull, OperationParametersCode.MultiplayerGameId, id);
            if (game.ScenarioData.GameState != ScenarioConstants.GameStates.Created)
                return Answer(request, ReturnCode.GameAlreadyStarted, OperationParametersCode.MultiplayerGameId, id);
            if (game.Players.ContainsValue(session.Account.Id))
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.MultiplayerGameId, id);

            ScenarioConstants.Faction faction = Other(game.CreatorFaction);
            game.Players[faction] = session.Account.Id;
            if (game.Players.Count == PlayerMax)
            {
                game.ScenarioData.GameState = ScenarioConstants.GameStates.Playing;
                foreach (KeyValuePair<ScenarioConstants.Faction, int> player in game.Players)
                    Notify(game, player.Key);
            }
            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.MultiplayerGameId, id);
            response[(byte)OperationParametersCode.GameInfo] = Info(game, session.Account);
            return response;
        }

        private void Notify(MultiplayerGame game, ScenarioConstants.Faction faction)
        {
            EventData ready = new EventData((byte)EventCode.GameReady);
            ready[(byte)EventParametersCode.ScenarioData] = rules.Copy(game.ScenarioData, faction);
            server.Notify(accounts.Find(game.Players[faction]), ready);
        }

        /// <summary>Gives up a seat before the first turn; the game goes when nobody is left.</summary>
        public OperationResponse Leave(Session session, OperationRequest request)
        {
            MultiplayerGame game;
            ScenarioConstants.Faction faction;
            OperationResponse refusal = Find(session, request, out game, out faction);
            if (refusal != null)
                return refusal;
            if (game.TurnsPlayed > 0 || (game.ScenarioData.GameState != ScenarioConstants.GameStates.Created && game.ScenarioData.GameState != ScenarioConstants.GameStates.Playing))
                return Answer(request, ReturnCode.GameAlreadyStarted, OperationParametersCode.MultiplayerGameId, game.Id);

            game.Players.Remove(faction);
            if (game.Players.Count == 0)
                games.Remove(game);
            else
            {
                game.CreatorFaction = game.Players.Keys.First();
                game.ScenarioData.GameState = ScenarioConstants.GameStates.Created;
            }
            return Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.MultiplayerGameId, game.Id);
        }

        /// <summary>
        /// The game seen from the asker's side (243), the last impulsion's actions (241), impulsion
        /// (227), turn (228), the opponent's grade (226) and name (224).
        /// </summary>
        public OperationResponse GetScenarioData(Session session, OperationRequest request)
        {
            MultiplayerGame game;
            ScenarioConstants.Faction faction;
            OperationResponse refusal = Find(session, request, out game, out faction);
            if (refusal != null)
                return refusal;
            if (game.SurrenderedFaction == Other(faction))
                return AnswerWithGame(request, ReturnCode.OpponentSurrendered, game, faction);
            if (game.Players.Count < PlayerMax)
                return Answer(request, ReturnCode.GameNotFull, OperationParametersCode.MultiplayerGameId, game.Id);

            Account opponent = Opponent(game, faction);
            OperationResponse response = AnswerWithGame(request, ReturnCode.OperationSuccess, game, faction);
            response[(byte)OperationParametersCode.ActionList] = game.PreviousTurn.ToArray();
            response[(byte)OperationParametersCode.MultiCurrentImpulsion] = game.ScenarioData.CurrentImpulsion;
            response[(byte)OperationParametersCode.MultiCurrentTurn] = game.ScenarioData.CurrentTurn;
            response[(byte)OperationParametersCode.MultiOpponentGrade] = opponent.Grade;
            response[(byte)OperationParametersCode.MultiOpponentName] = opponent.Name;
            response[(byte)OperationParametersCode.MultiPlayerGrade] = session.Account.Grade;
            return response;
        }

        /// <summary>
        /// Plays the sender's impulsion again with GameRules from the actions sent (241), keeps them
        /// for the other side, and hands the game over; the sender's grade (225) is kept.
        /// </summary>
        public OperationResponse SendNextTurn(Session session, OperationRequest request)
        {
            MultiplayerGame game;
            ScenarioConstants.Faction faction;
            OperationResponse refusal = Find(session, request, out game, out faction);
            if (refusal != null)
                return refusal;
            if (game.SurrenderedFaction == Other(faction))
                return AnswerWithGame(request, ReturnCode.OpponentSurrendered, game, faction);
            if (game.Players.Count < PlayerMax)
                return Answer(request, ReturnCode.GameNotFull, OperationParametersCode.MultiplayerGameId, game.Id);
            if (game.ScenarioData.GameState != ScenarioConstants.GameStates.Playing)
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.MultiplayerGameId, game.Id);
            if (game.ScenarioData.ActiveFaction != faction)
                return Answer(request, ReturnCode.NotYourTurn, OperationParametersCode.MultiplayerGameId, game.Id);
            WBAction[] actions = Read<WBAction[]>(request, OperationParametersCode.ActionList);
            bool ended = false;
            ScenarioData next = actions == null ? null : rules.PlayImpulsion(game.ScenarioData, actions, out ended);
            if (next == null)
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.MultiplayerGameId, game.Id);

            next.GameState = ended ? ScenarioConstants.GameStates.Waiting : ScenarioConstants.GameStates.Playing;
            game.ScenarioData = next;
            game.PreviousTurn = actions.ToList();
            game.TurnsPlayed++;
            object grade = request[(byte)OperationParametersCode.MultiPlayerGrade];
            if (grade is int)
                session.Account.Grade = (int)grade;
            Notify(game, Other(faction));

            OperationResponse response = Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.MultiplayerGameId, game.Id);
            response[(byte)OperationParametersCode.MultiCurrentTurn] = next.CurrentTurn;
            response[(byte)OperationParametersCode.MultiCurrentImpulsion] = next.CurrentImpulsion;
            return response;
        }

        /// <summary>Puts away a game that is over, answering its final state (229, 243).</summary>
        public OperationResponse Close(Session session, OperationRequest request)
        {
            MultiplayerGame game;
            ScenarioConstants.Faction faction;
            OperationResponse refusal = Find(session, request, out game, out faction);
            if (refusal != null)
                return refusal;
            if (game.ScenarioData.GameState != ScenarioConstants.GameStates.Waiting && game.ScenarioData.GameState != ScenarioConstants.GameStates.Finished)
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.MultiplayerGameId, game.Id);

            game.ScenarioData.GameState = ScenarioConstants.GameStates.Finished;
            OperationResponse response = AnswerWithGame(request, ReturnCode.OperationSuccess, game, faction);
            PutAway(game, session.Account);
            return response;
        }

        /// <summary>
        /// Gives up: a game nobody joined goes; a game in play waits for the other player, who is
        /// told OpponentSurrendered when they next ask for it.
        /// </summary>
        public OperationResponse Surrender(Session session, OperationRequest request)
        {
            MultiplayerGame game;
            ScenarioConstants.Faction faction;
            OperationResponse refusal = Find(session, request, out game, out faction);
            if (refusal != null)
                return refusal;
            if (game.ScenarioData.GameState == ScenarioConstants.GameStates.Created)
                games.Remove(game);
            else if (game.ScenarioData.GameState == ScenarioConstants.GameStates.Playing)
            {
                game.SurrenderedFaction = faction;
                game.ScenarioData.GameState = ScenarioConstants.GameStates.Waiting;
                PutAway(game, session.Account);
            }
            else
                return Answer(request, ReturnCode.OperationFailed, OperationParametersCode.MultiplayerGameId, game.Id);
            return Answer(request, ReturnCode.OperationSuccess, OperationParametersCode.MultiplayerGameId, game.Id);
        }

        private void PutAway(MultiplayerGame game, Account account)
        {
            game.ClosedBy.Add(account.Id);
            if (game.Players.Values.All(game.ClosedBy.Contains))
                games.Remove(game);
        }
    }
}
