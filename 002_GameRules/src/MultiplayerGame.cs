namespace GameRules
{
    /// <summary>
    /// A multiplayer game as the server keeps it: the scenario data of each game points back to it.
    /// </summary>
    public class MultiplayerGame
    {
        public virtual int Id { get; set; }
    }
}
