namespace GameRules
{
    /// <summary>
    /// For AI usage, occupation state of an hexagon used by AIUNIT::GetBestAdjacantHex.
    /// </summary>
    public enum HexagonIAState
    {
        /// <summary>
        /// This sits outside the 0-based range of real states.
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// The values rise from Enemy (0) to Ally (4), so their order can be compared numerically.
        /// </summary>
        Enemy = 0,
        EnemyZoc,
        Empty,
        AllyZoc,
        Ally,
    }
}
