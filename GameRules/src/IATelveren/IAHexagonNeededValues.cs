namespace GameRules.IATelveren
{
    /// <summary>
    /// A hexagon of a defense line and the defense it needs against the enemy units in range.
    /// </summary>
    public class IAHexagonNeededValues
    {
        public HexagonLogic Hex;
        public float fDefense;
    }
}
