namespace GameRules
{
    /// <summary>
    /// Link from a hexagon to one of its neighbours: what stands on the edge between them.
    /// </summary>
    public class NeighborHexagonLink
    {
        public MapCoordinate neighborCoordinate;
        public MapOrientation orientation;
        public InfrastructureTypes infrastructureType = InfrastructureTypes.none;
        public SeparatorTypes separatorType = SeparatorTypes.none;
    }
}
