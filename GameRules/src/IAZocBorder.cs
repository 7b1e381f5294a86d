using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// Used by IA: enemy stacks sharing one zone of control, and the hexagons at its border.
    /// </summary>
    public class IAZocBorder
    {
        public List<StackLogic> Enemies = new List<StackLogic>();
        public List<HexagonLogic> HexagonBorder = new List<HexagonLogic>();
    }
}
