namespace GameRules
{
    /// <summary>
    /// Option1 of a move: a pursuit goes straight to the target hexagon after a combat.
    /// </summary>
    public enum PursuitType
    {
        none = 0,
        pursuit = 1
    }
}
