/*
 * Maps terrain, infrastructure and separator types to colors through the MapConstants tables,
 * returning black for any type missing from a table. It also holds a static gizmo mode that is
 * shared by all code.
 */
using GameRules;
using UnityEngine;
using UnityEngine.EventSystems;


public class HexHelper : MonoBehaviour
{

	public enum GizmoTypes
	{
		None,
		Terrain,
		Height,
		Infrastructure,
		Separator
	}

	/// <summary>
	/// Static, so one gizmo mode is shared by every HexHelper and every caller; it starts at None.
	/// </summary>
	public static GizmoTypes GizmoType = GizmoTypes.None;

	void Start()
	{

	}

	void Update()
	{
	}

    public static Color GetColorFromTerrain(TerrainTypes terrain)
    {
        // ContainsKey guards the indexer, which would throw for an unmapped type. Terrain none is
        // also mapped to black, so an unmapped terrain and none give the same color.
        if (MapConstants.TerrainColors.ContainsKey(terrain))
            return MapConstants.TerrainColors[terrain];
        return Color.black;
    }

    public static Color GetColorFromInfrastructure(InfrastructureTypes infra)
    {
        if (MapConstants.InfrastructureColors.ContainsKey(infra))
            return MapConstants.InfrastructureColors[infra];
        return Color.black;
    }

    public static Color GetColorFromSeparator(SeparatorTypes separator)
    {
        if (MapConstants.SeparatoColors.ContainsKey(separator))
            return MapConstants.SeparatoColors[separator];
        return Color.black;
    }
}
