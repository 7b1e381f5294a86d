using GameRules;
using System.Collections.Generic;
using UnityEngine;

public static class MapConstants
{
    /// <summary>
    /// Terrain types missing here draw black through HexHelper, which is also the colour IMPASSABLE
    /// uses, so the two look alike.
    /// </summary>
    public static Dictionary<TerrainTypes, Color> TerrainColors = new Dictionary<TerrainTypes, Color>() {
        { TerrainTypes.IMPASSABLE,  Color.black },
        { TerrainTypes.OPEN,  Color.white },
        { TerrainTypes.WOODS,  new Color(0.2f, 0.5f, 0.1f, 1.0f) },
        { TerrainTypes.BRUSH,  Color.red },
        { TerrainTypes.BOCAGE,  Color.green },
        { TerrainTypes.VILLAGE,  new Color(1.0f, 0.5f, 0.7f, 1.0f) },
        { TerrainTypes.VINEYARD,  Color.yellow },
        { TerrainTypes.FARM,  Color.gray },
        { TerrainTypes.STREAM,  Color.blue },
        { TerrainTypes.SWAMP,  Color.magenta },
        { TerrainTypes.ORCHARD,  new Color(0.0f, 0.3f, 0.0f, 1.0f) },
        { TerrainTypes.RESACA,  new Color(0.5f, 0.0f, 0.7f, 1.0f) },
    };

    public static Dictionary<InfrastructureTypes, Color> InfrastructureColors = new Dictionary<InfrastructureTypes, Color>() {
        { InfrastructureTypes.NONE, Color.white },
        { InfrastructureTypes.ROAD, Color.red },
        { InfrastructureTypes.MAINROAD, Color.yellow },
        { InfrastructureTypes.BRIDGE, Color.blue },
        { InfrastructureTypes.MAINTARGETHEX, Color.green }
    };

    public static Dictionary<SeparatorTypes, Color> SeparatoColors = new Dictionary<SeparatorTypes, Color>() {
        { SeparatorTypes.NONE, Color.white },
        { SeparatorTypes.GULLY, Color.cyan },
        { SeparatorTypes.RIVER, Color.blue },
        { SeparatorTypes.WALL, Color.red },
        { SeparatorTypes.FORDOASIS, Color.magenta }
    };

	/// <summary>
	/// Steps are 60 degrees, one per hex side; the southern-west sides use negative angles, so SO
	/// is -120 rather than 240.
	/// </summary>
	public static float GetAngleFromOrientation(MapOrientation orientation)
	{
		switch (orientation)
		{
			case MapOrientation.N: return 0f;
			case MapOrientation.NE: return 60f;
			case MapOrientation.SE: return 120f;
			case MapOrientation.S: return 180f;
			case MapOrientation.SO: return -120f;
			case MapOrientation.NO: return -60f;
			// Unrecognised orientations fall back to north rather than failing.
			default: return 0f;
		}
	}

	/// <summary>
	/// Paths are project-relative asset paths, so they only resolve through editor asset loading.
	/// </summary>
	public static Dictionary<Elevation, string> ElevationPrefabName = new Dictionary<Elevation, string>()
	{
		{ Elevation.Level0, "Assets/Prefabs/Hexagons/hexagon_0.prefab" },
		{ Elevation.Level1, "Assets/Prefabs/Hexagons/hexagon_1.prefab" },
		{ Elevation.Level2, "Assets/Prefabs/Hexagons/hexagon_2.prefab" },
		{ Elevation.Level3, "Assets/Prefabs/Hexagons/hexagon_3.prefab" }
	};

	public enum MouseButton
	{
		Left = 0,
		Right = 1
	}

	public enum Layers
	{
		/// <summary>
		/// Eight is the Unity layer index, so a raycast mask for hexes is 1 &lt;&lt; 8 = 256.
		/// </summary>
		Hexes = 8
	}
}
