/*
 * Holds static lookup tables for map drawing: colors per terrain, infrastructure and separator
 * type, and prefab asset paths per elevation. It also converts an orientation to an angle and
 * defines enums for mouse buttons and layers. HexHelper reads the color tables and guards each
 * lookup with ContainsKey. The dictionaries are public mutable static fields, so any entry changed
 * at run time is seen by every later lookup.
 */
using GameRules;
using System.Collections.Generic;
using UnityEngine;

public static class MapConstants
{
    /// <summary>
    /// Here none is black, while the infrastructure and separator tables map none to white.
    /// </summary>
    public static Dictionary<TerrainTypes, Color> TerrainColors = new Dictionary<TerrainTypes, Color>() {
        { TerrainTypes.none,  Color.black },
        { TerrainTypes.terrain11,  Color.white },
        { TerrainTypes.terrain4,  new Color(0.2f, 0.5f, 0.1f, 1.0f) },
        { TerrainTypes.terrain5,  Color.red },
        { TerrainTypes.terrain6,  Color.green },
        { TerrainTypes.terrain8,  new Color(1.0f, 0.5f, 0.7f, 1.0f) },
        { TerrainTypes.terrain9,  Color.yellow },
        { TerrainTypes.terrain7,  Color.gray },
        { TerrainTypes.terrain2,  Color.blue },
        { TerrainTypes.terrain3,  Color.magenta },
        { TerrainTypes.terrain10,  new Color(0.0f, 0.3f, 0.0f, 1.0f) },
        { TerrainTypes.terrain1,  new Color(0.5f, 0.0f, 0.7f, 1.0f) },
    };

    public static Dictionary<InfrastructureTypes, Color> InfrastructureColors = new Dictionary<InfrastructureTypes, Color>() {
        { InfrastructureTypes.none, Color.white },
        { InfrastructureTypes.infra4, Color.red },
        { InfrastructureTypes.infra3, Color.yellow },
        { InfrastructureTypes.infra2, Color.blue },
        { InfrastructureTypes.infra1, Color.green }
    };

    public static Dictionary<SeparatorTypes, Color> SeparatoColors = new Dictionary<SeparatorTypes, Color>() {
        { SeparatorTypes.none, Color.white },
        { SeparatorTypes.separator2, Color.cyan },
        { SeparatorTypes.separator3, Color.blue },
        { SeparatorTypes.separator1, Color.red },
        { SeparatorTypes.separator4, Color.magenta }
    };

	/// <summary>
	/// Headings step by 60 degrees around the hexagon. Western headings use negative angles, such
	/// as SW giving -120 rather than 240, so results stay within -180 to 180.
	/// </summary>
	public static float GetAngleFromOrientation(MapOrientation orientation)
	{
		switch (orientation)
		{
			case MapOrientation.N: return 0f;
			case MapOrientation.NE: return 60f;
			case MapOrientation.SE: return 120f;
			case MapOrientation.S: return 180f;
			case MapOrientation.SW: return -120f;
			case MapOrientation.NW: return -60f;
			// Any unlisted value falls back to 0, the same as N.
			default: return 0f;
		}
	}

	/// <summary>
	/// Values are project-relative paths starting with Assets/. Indexing an elevation with no entry
	/// throws KeyNotFoundException.
	/// </summary>
	public static Dictionary<Elevation, string> ElevationPrefabName = new Dictionary<Elevation, string>()
	{
		{ Elevation.ground, "Assets/Prefabs/Hexagons/hexagon_0.prefab" },
		{ Elevation.level1, "Assets/Prefabs/Hexagons/hexagon_1.prefab" },
		{ Elevation.level2, "Assets/Prefabs/Hexagons/hexagon_2.prefab" },
		{ Elevation.level3, "Assets/Prefabs/Hexagons/hexagon_3.prefab" }
	};

	public enum MouseButton
	{
		/// <summary>
		/// These values match Unity's mouse button indices, so a cast to int can be passed to
		/// Input.GetMouseButton.
		/// </summary>
		Left = 0,
		Right = 1
	}

	public enum Layers
	{
		/// <summary>
		/// 8 is a layer index, not a mask; a raycast mask for it is 1 &lt;&lt; 8.
		/// </summary>
		Hexes = 8
	}
}
