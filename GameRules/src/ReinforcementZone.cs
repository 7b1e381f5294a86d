using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// A named zone where reinforcements may enter, with the orientation given to a unit on each hexagon.
    /// </summary>
    public class ReinforcementZone
    {
        public string Name;
        public DeploymentType DeploymentType;
        public Dictionary<MapCoordinate, MapOrientation> CoordinatesList = new Dictionary<MapCoordinate, MapOrientation>();

        public ReinforcementZone(string name, DeploymentType deploymentType)
        {
            Name = name;
            DeploymentType = deploymentType;
        }
    }
}
