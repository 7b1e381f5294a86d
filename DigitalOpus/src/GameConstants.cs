namespace GameRules
{
    /// <summary>
    /// Constants of a game as the server knows it.
    /// </summary>
    public static class GameConstants
    {
        /// <summary>
        /// The kind of a game; its value is the number of players the game takes.
        /// </summary>
        public enum GameType
        {
            Multiplayer = 2
        }
    }
}
