/*
 * Checks that a map written by SaveOptimized reads back through LoadOptimized with its hexagon
 * count, version, the centre hexagon's terrain and elevation, and the infrastructure and separator
 * set on two of its links. It also checks that map text naming an unknown terrain gives null
 * instead of a map.
 */
using System.IO;
using GameRules;
using static GameRules.WBString;
using Xunit;

namespace GameRules.Tests
{
    public class MapLogicTests
    {
        [Fact]
        public void SavedMapLoadsBackWithItsHexagonsAndLinks()
        {
            MapLogic map = new MapLogic(3, 3, "1.0.0.0");
            HexagonLogic center = map.GetHexagonByGridCoord(new MapCoordinate(0, 0));
            center.m_terrainType = TerrainTypes.terrain4;
            center.m_elevation = Elevation.level1;
            center.GetNeighborLinkByGridCoords(new MapCoordinate(0, 1)).infrastructureType = InfrastructureTypes.infra4;
            center.GetNeighborLinkByGridCoords(new MapCoordinate(1, 0)).separatorType = SeparatorTypes.separator3;
            string path = Path.GetTempFileName();
            map.SaveOptimized(path);

            MapLogic loaded = MapLogic.LoadOptimized(new StringContainer(File.ReadAllText(path)));
            // The temporary file is removed as soon as its text is read, before any assertion can
            // fail.
            File.Delete(path);

            // A 3 by 3 map gives 9 hexagons. The centre (0,0) is expected to have all 6
            // neighbours, while the corner (-1,-1) has only 2.
            Assert.Equal(9, loaded.HexagonList.Length);
            Assert.Equal("1.0.0.0", loaded.m_mapVersionNumber.ToString());
            HexagonLogic loadedCenter = loaded.GetHexagonByGridCoord(new MapCoordinate(0, 0));
            Assert.Equal(TerrainTypes.terrain4, loadedCenter.m_terrainType);
            Assert.Equal(Elevation.level1, loadedCenter.m_elevation);
            Assert.Equal(6, loadedCenter.m_neighbors.Count);
            Assert.Equal(InfrastructureTypes.infra4, loadedCenter.GetNeighborLinkByGridCoords(new MapCoordinate(0, 1)).infrastructureType);
            Assert.Equal(SeparatorTypes.separator3, loadedCenter.GetNeighborLinkByGridCoords(new MapCoordinate(1, 0)).separatorType);
            Assert.Equal(2, loaded.GetHexagonByGridCoord(new MapCoordinate(-1, -1)).m_neighbors.Count);
        }

        [Fact]
        public void MapTextWithAnUnknownTerrainGivesNoMap()
        {
            // The terrain named here is one the loader does not know, so LoadOptimized returns
            // null instead of throwing.
            Assert.Null(MapLogic.LoadOptimized(new StringContainer("1\n1\n1.0\nground\nswamp\n")));
        }
    }
}
