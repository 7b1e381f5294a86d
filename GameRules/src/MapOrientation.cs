namespace GameRules
{
    /// <summary>
    /// Used by BattlePiece main parent class to orient its graphical attachments (flag, box, ... see
    /// PieceMap in C++ engine for the list of orientable graphics)
    /// </summary>
    public enum MapOrientation : byte
    {
        /// <summary>
        /// The six directions are listed in order around the hex. Each opposite lies three steps
        /// away, for example NE (1) and SW (4).
        /// </summary>
        N = 0,	// MUST BE 0 for GetOppositeOrientation() to use %
        NE,
        SE,
        S,
        SW,
        NW,
    }
}
