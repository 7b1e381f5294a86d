using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// A multiplayer game as the server keeps it: the scenario data of each game points back to it.
    /// </summary>
    public class MultiplayerGame
    {
        public virtual int Id { get; set; }

        /// <summary>
        /// The game as it stands between two impulsions; its GameState is the game's state.
        /// </summary>
        public virtual ScenarioData ScenarioData { get; set; }

        /// <summary>
        /// The player of each side, by account id; a side is free until a player takes it.
        /// </summary>
        public virtual Dictionary<ScenarioConstants.Faction, int> Players { get; set; } = new Dictionary<ScenarioConstants.Faction, int>();

        /// <summary>
        /// The side of the player who opened the game (the first one listed to others).
        /// </summary>
        public virtual ScenarioConstants.Faction CreatorFaction { get; set; }

        /// <summary>
        /// The actions of the last impulsion played, for the other side to see them again.
        /// </summary>
        public virtual List<WBAction> PreviousTurn { get; set; } = new List<WBAction>();

        public virtual int TurnsPlayed { get; set; }

        /// <summary>
        /// The side that gave up, Invalid while nobody did.
        /// </summary>
        public virtual ScenarioConstants.Faction SurrenderedFaction { get; set; } = ScenarioConstants.Faction.Invalid;

        /// <summary>
        /// Account ids of the players who put the game away (closed or gave up); it is dropped when
        /// every player did.
        /// </summary>
        public virtual List<int> ClosedBy { get; set; } = new List<int>();
    }
}
