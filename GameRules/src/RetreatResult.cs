namespace GameRules
{
    /// <summary>
    /// Used by method ComputeMove to determine how unit should retreat if blocked by other units and forced
    /// to retreat. Defines the difference between retreat for a lost combat and for a lost probe (move
    /// restrictions are different)
    /// </summary>
    public enum RetreatResult
    {
        /// <summary>For error handling, shall never be used</summary>
        Invalid = 0,
        /// <summary>Unit can strategically move, do full move evaluation</summary>
        Move,
        /// <summary>Unit has little move choice, only death path available</summary>
        ZocDeath,
        /// <summary>Unit can avoid ZOCs, but a zoc must be crossed anyway</summary>
        ZocHit,
        /// <summary>Unit can't move at all</summary>
        Surrender,
    }
}
