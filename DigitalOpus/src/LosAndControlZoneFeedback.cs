/*
 * Draws fog of war as one grid mesh laid over the map, with each vertex's colour alpha giving the
 * fog density. Initialize builds the grid, paints playable hexagons at the fog alpha and clears
 * the edges; it must run before anything else, and Update does nothing until it has.
 * ComputeAllHexagonsVisibility collects every hexagon seen by the player's stacks, or every
 * coordinate when fog is off, adds the player's territory, and compares that set with the previous
 * one. Hexagons that appear get a target alpha of 0 and hexagons that disappear get the fog alpha.
 * Update then eases queued vertices toward their targets each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameRules;

/*!
 * \class 	LosAndControlZoneFeedback
 * \brief 	Classe gérant le brouillard de guerre (ligne de vue et zone de contrôle)
 */
public class LosAndControlZoneFeedback : MonoBehaviour
{

	/// <summary>
	/// Fraction of a column step that odd rows are shifted by, which staggers the grid like hexagon
	/// rows.
	/// </summary>
	private const float m_equilateralConstant = 0.5f;

	private bool m_initialized;

	/// <summary>
	/// Vertex index to target alpha for vertices still fading. A new request for a queued vertex
	/// replaces its target, so the latest request wins.
	/// </summary>
	private Dictionary<int, float> m_targetVertexAlpha;
	private Mesh m_feedbackMesh;
	private MeshFilter m_feedbackMeshFilter;
	private ScenarioLogic m_scenarioLogic;

	/// <summary>
	/// Coordinates currently revealed, used as a set: each key is stored as its own value.
	/// </summary>
	Dictionary<MapCoordinate, MapCoordinate> m_visibleCoordinates;
	/// <summary>
	/// Coordinates revealed only by the stack currently moving or attacking; they are dropped at
	/// its next step unless something else still sees them.
	/// </summary>
	List<MapCoordinate> m_movementTempVisibleCoordinates;

	public GameObject m_graphicHexagon;
	public Material m_feedbackMaterial;

	public Color m_defaultColor = Color.black;
	public Color m_playableZoneColor = Color.white;
	/// <summary>
	/// Fraction of the 7-unit hexagon radius within which vertices are affected; at 0.8 a vertex
	/// must lie within 5.6 units of the hexagon centre.
	/// </summary>
	public float m_fogHexRadius = 0.8f;

	public float m_alphaAnimationSpeed = 5f;
	/// <summary>
	/// Alpha of fogged playable hexagons; visible ones go to 0.
	/// </summary>
	public float m_fogTargetAlpha = 0.5f;
	
	private	Vector3[]	m_meshVertices;
	private	Color[]		m_meshColors;

	private	float		m_mapSizeHorizontal;
	private	float		m_mapSizeVertical;
	private	int			m_mapSizeHeight;
	private	int			m_mapSizeWidth;

	/// <summary>
	/// When false, every coordinate counts as visible and the whole object is deactivated in
	/// Initialize.
	/// </summary>
	private bool m_isFogInit = true;

	public	Dictionary<MapCoordinate, MapCoordinate>	VisibleCoordinates
	{
		get
		{
			return m_visibleCoordinates;
		}
	}

	public void Initialize(ScenarioLogic scenarioLogic, int mapSizeHeight, int mapSizeWidth, bool isFogInit = true)
	{
		// An inactive GameObject gets no Update calls, so fog off also means no alpha animation.
		this.gameObject.SetActive(isFogInit);
		m_isFogInit = isFogInit;

		// The half-width and half-depth of the sample hexagon's bounds become the column and row
		// spacing of the grid.
		m_mapSizeHorizontal = m_graphicHexagon.renderer.bounds.size.x / 2.0f;
		m_mapSizeVertical = m_graphicHexagon.renderer.bounds.size.z / 2.0f;
		// Grid size in vertices. For example, height 10 gives (10+1)*2 = 22 rows, and width 20
		// gives (18*5)/3 = 30 columns, with integer division applied after the multiply.
		m_mapSizeHeight = (mapSizeHeight + 1) * 2;
		m_mapSizeWidth = (mapSizeWidth - 2) * 5 / 3;
		float leftX = -m_mapSizeHorizontal / 2.0f;
		// With spacing 2 by 1.5, width 11 and height 10, this gives (-1, 0.3, 15); every extra map
		// column beyond 11 moves the mesh one further column step toward negative x.
		this.gameObject.transform.position = new Vector3 (leftX - m_mapSizeHorizontal * (mapSizeWidth - 11), 0.3f, m_mapSizeVertical * mapSizeHeight);

		m_scenarioLogic = scenarioLogic;
		
		m_targetVertexAlpha = new Dictionary<int, float> ();

		// Creates the mesh
		m_feedbackMesh = new Mesh();
		// Vertices are assigned before the triangles, because Unity checks triangle indices
		// against the current vertex count.
		m_feedbackMesh.vertices = this.CreateVertices(m_mapSizeHeight, m_mapSizeWidth);
		// Mesh.vertices returns a copy, so the positions are cached once for the distance tests
		// instead of being copied on every query.
		m_meshVertices = m_feedbackMesh.vertices;
		m_feedbackMesh.uv = this.CreateUVs(m_feedbackMesh.vertices);
		m_feedbackMesh.triangles = this.CreateTriangles(m_mapSizeHeight, m_mapSizeWidth);
		m_feedbackMesh.colors = CreateColors( m_feedbackMesh.vertices.Length, m_defaultColor );

		// Adds the MeshFilter and renderer that the renderQueue line and every later
		// InverseTransformPoint call depend on.
		this.SetupMesh();

		m_visibleCoordinates = new Dictionary<MapCoordinate, MapCoordinate>();
		m_movementTempVisibleCoordinates = new List<MapCoordinate>();

		// Border alphas are applied after the playable area so they override it along the edges.
		this.SetupPlayableArea();
		SetMeshBorderAlphaValue(m_mapSizeHeight, m_mapSizeWidth);
		// Changes the render queue on the shared material, so the change applies to every renderer
		// using that material; the mesh starts hidden.
		this.renderer.sharedMaterial.renderQueue = 2960;
		this.renderer.enabled = false;

		// Re-read after the border pass so that Update animates from the final starting colours.
		m_meshColors = m_feedbackMesh.colors;
		m_initialized = true;
	}
	
	// Vertice creation
	private Vector3[] CreateVertices(int mapSizeHeight, int mapSizeWidth)
	{
		int len = mapSizeHeight * mapSizeWidth;
		Vector3[] vertices = new Vector3[len];
		
		for (int x = 0; x < mapSizeWidth; ++x)
		{
			for (int z = 0; z < mapSizeHeight; ++z) 
			{
				float posWidth = 0f;
				// Layout is column-major with rows varying fastest: the vertex at column 3, row 1
				// with 22 rows is index 3*22+1 = 67.
				int i = x * mapSizeHeight + z;
				// With a column step of 2, odd row 1 of column 3 sits at z = 6 - 1 = 5, while even
				// rows sit at z = 6.
				if (z % 2 == 1)
				{
					posWidth = x * m_mapSizeHorizontal - m_equilateralConstant * m_mapSizeHorizontal;
				}
				else
				{
					posWidth = x * m_mapSizeHorizontal;
				}
				// The row index runs along local x and the column index along local z.
				vertices[i] = new Vector3(z * m_mapSizeVertical, 0, posWidth);
			}
		}

		return vertices;
	}

	// UV actually maps back the UVs to the same positions as the vertices
	private Vector2[] CreateUVs(Vector3[] vertices)
	{
		// UVs are the raw x and z positions, not values normalised to 0..1.
		Vector2[] uv = new Vector2[vertices.Length];
		for(int i=0; i<uv.Length; ++i)
		{
			uv[i] = new Vector2 (vertices [i].x, vertices [i].z);
		}
		return uv;
	}

	// The triangles
	private int[] CreateTriangles(int mapSizeHeight, int mapSizeWidth)
	{
		// Two triangles per grid cell: 22 rows by 30 columns give 21*29*6 = 3654 indices.
		int[] triangles = new int[(mapSizeHeight - 1) * (mapSizeWidth - 1) * 6];
		int t = 0;

		for (int x = 0; x < mapSizeWidth - 1; ++x)
		{
			for (int z = 0; z < mapSizeHeight - 1; ++z) 
			{
				int v0 = z + x * mapSizeHeight;
				int v1 = z + (x + 1) * mapSizeHeight;
				// The diagonal of each cell changes with row parity to follow the half-column
				// offset of odd rows.
				if (z % 2 == 1)
				{
					triangles [t] = v1;
					triangles [t + 1] = v1 + 1;
					triangles [t + 2] = v0 + 1;

					triangles [t + 3] = v1;
					triangles [t + 4] = v0 + 1;
					triangles [t + 5] = v0;
				}
				else
				{
					triangles [t] = v0;
					triangles [t + 1] = v1;
					triangles [t + 2] = v1 + 1;
					
					triangles [t + 3] = v0;
					triangles [t + 4] = v1 + 1;
					triangles [t + 5] = v0 + 1;
				}
				t += 6;
			}
		}
		return triangles;
	}

	private Color[] CreateColors(int arrayLength, Color baseColor)
	{
		Color[] colors = new Color[arrayLength];
		
		for(int t = 0; t < colors.Length; ++t)
		{
			colors [t] = baseColor;
		}

		return colors;
	}

	// Setup the mesh
	private void SetupMesh()
	{
		m_feedbackMesh.RecalculateNormals();
		m_feedbackMesh.RecalculateBounds();
		
		// Adds new components, so this runs once per object, from Initialize.
		m_feedbackMeshFilter = gameObject.AddComponent<MeshFilter>();
		MeshRenderer meshRenderer = gameObject.AddComponent<MeshRenderer>() as MeshRenderer;
		
		meshRenderer.castShadows = false;
		meshRenderer.receiveShadows = false;
		meshRenderer.material = m_feedbackMaterial;
		
		m_feedbackMeshFilter.mesh = m_feedbackMesh;
	}

	// Setup zone du joueur
	private void SetupPlayableArea()
	{
		m_meshColors = m_feedbackMesh.colors;
		// Every hexagon flagged possible on the scenario gets the playable colour, then the fog
		// alpha, both written straight into the array; hexagons outside keep the default colour.
		foreach ( HexagonLogic hexagonLogic in m_scenarioLogic.LogicMap.HexagonList )
		{
			if(hexagonLogic.isPossibleOnScenario )
			{
				SetMeshFeedbackColor(hexagonLogic.m_gridCoordinates, m_playableZoneColor, m_fogHexRadius, m_meshColors);
				// Immediate mode skips the animation queue, so the starting fog appears at once
				// instead of fading in.
				SetMeshFeedbackAlphaValue(hexagonLogic.m_gridCoordinates, m_fogTargetAlpha, m_fogHexRadius, m_meshColors, true);
			}
		}
		m_feedbackMesh.colors = m_meshColors;
		m_visibleCoordinates.Clear();
	}

	// Update is called once per frame
	private void Update()
	{
		if(!m_initialized)
		{
			return ;
		}
		// Finished vertices are collected and removed after the loop, because removing from a
		// dictionary while enumerating it throws.
		List<int> verticesToRemove = new List<int>();
		foreach(KeyValuePair<int, float> pair in m_targetVertexAlpha)
		{
			float distanceFromTarget = pair.Value - m_meshColors[pair.Key].a;

			// Close enough to the target: snap to it and stop animating that vertex.
			if( Math.Abs(distanceFromTarget) < 0.1f)
			{
				m_meshColors[pair.Key].a = pair.Value;
				verticesToRemove.Add(pair.Key);
			}
			else
			{
				// Moves a fixed share of the remaining gap each frame: with speed 5, a frame of
				// 0.02 s, alpha 0.5 and target 0, the alpha falls to 0.45.
				m_meshColors[pair.Key].a += (m_alphaAnimationSpeed * Time.deltaTime * distanceFromTarget);
			}
		}

		// Remove all vertex which have reach target color
		foreach( int vertex in verticesToRemove )
		{
			m_targetVertexAlpha.Remove(vertex);
		}

		// Update mesh's colors
		if(m_targetVertexAlpha.Count > 0)
		{
			m_feedbackMesh.colors = m_meshColors;
		}
	}

	// Method used to set mesh value with given values.
	private void	SetMeshFeedbackAlphaValue(MapCoordinate coord, float value, float hexRadius, Color[] meshColors, bool immediate = false)
	{
		// Coordinates with no rendered hexagon are ignored silently.
		GameObject hexObject = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord (coord);
		if(hexObject == null)
		{
			return;
		}
		Hexagon hexagon = hexObject.transform.parent.GetComponent<Hexagon>();
	
		if ( hexObject != null && hexagon != null && hexagon.m_logicHexagon.isPossibleOnScenario)
		{
			// The w component carries the 7-unit radius that vertex distances are divided by.
			Vector4 center = new Vector4(hexObject.transform.position.x, hexObject.transform.position.y,hexObject.transform.position.z, 7f);
			SetMeshFeedbackAlphaValue(center, value, hexRadius, meshColors, immediate);
		}
	}

	private void	SetMeshFeedbackAlphaValue( Vector4 posAndRadius, float value, float hexRadius, Color[] meshColors, bool immediate = false )
	{
		Vector3 pos = new Vector3(posAndRadius.x, posAndRadius.y, posAndRadius.z);
		float radius = posAndRadius.w;

		// Works in mesh-local space, the same space as the cached vertex positions.
		Vector3 localPos = m_feedbackMeshFilter.transform.InverseTransformPoint(pos);

		Vector3 direction;
		float ratio = 0;

		// Estimates the nearest grid row from local x and the nearest column from local z; the
		// scan below covers up to three rows and columns on each side, clipped to the grid.
		int posX = (int)(localPos.x / m_mapSizeVertical);
		int posZ = (int)(localPos.z / m_mapSizeHorizontal);
		int precision = (int)3;
		int minZ = Math.Max(posZ - precision, 0);
		int maxZ = Math.Min(posZ + precision, m_mapSizeWidth - 1);
		int minX = Math.Max(posX - precision, 0);
		int maxX = Math.Min(posX + precision, m_mapSizeHeight - 1);

		for (int z = minZ; z <= maxZ; z++)
		{
			for (int x = minX; x <= maxX; x++ )
			{
				// Same column-major index as in CreateVertices: column z times the row count, plus
				// row x.
				int ind = z * m_mapSizeHeight + x ;
				direction = m_meshVertices[ind] - localPos;
				ratio = (direction.magnitude / radius);

				// The effective limit is the smaller of 1 and hexRadius: at radius 7 and hexRadius
				// 0.8, a vertex 4 units away (ratio 0.57) is affected and one 6 units away (0.86)
				// is not.
				if (ratio <= 1 && ratio <= hexRadius)
				{
					if(immediate)
					{
						meshColors[ind].a = value;
					}
					else if( m_targetVertexAlpha.ContainsKey(ind) )
					{
						// Replaces any pending target, so the vertex fades toward the new value
						// from wherever it currently is.
						m_targetVertexAlpha[ind] = value;
					}
					else
					{
						m_targetVertexAlpha.Add(ind, value);
					}
				}
			}
		}
	}

	private void	SetMeshFeedbackColor( MapCoordinate coord, Color value, float hexRadius, Color[] meshColors, bool immediate = false )
	{
		// Uses the same vertex selection as SetMeshFeedbackAlphaValue, but writes the whole colour
		// at once with no animation.
		GameObject hexObject = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord (coord);
		Hexagon hexagon = hexObject.transform.parent.GetComponent<Hexagon>();
		
		if ( hexObject != null && hexagon != null && hexagon.m_logicHexagon.isPossibleOnScenario)
		{
			Vector4 posAndRadius = new Vector4(hexObject.transform.position.x, hexObject.transform.position.y,hexObject.transform.position.z, 7f);

			Vector3 pos = new Vector3(posAndRadius.x, posAndRadius.y, posAndRadius.z);
			float radius = posAndRadius.w;
			
			Vector3 localPos = m_feedbackMeshFilter.transform.InverseTransformPoint(pos);
			
			Vector3 direction;
			float ratio = 0;
			
			int posX = (int)(localPos.x / m_mapSizeVertical);
			int posZ = (int)(localPos.z / m_mapSizeHorizontal);
			int precision = (int)3;
			int minZ = Math.Max(posZ - precision, 0);
			int maxZ = Math.Min(posZ + precision, m_mapSizeWidth - 1);
			int minX = Math.Max(posX - precision, 0);
			int maxX = Math.Min(posX + precision, m_mapSizeHeight - 1);
			
			for (int z = minZ; z <= maxZ; z++)
			{
				for (int x = minX; x <= maxX; x++ )
				{
					int ind = z * m_mapSizeHeight + x ;
					direction = m_meshVertices[ind] - localPos;
					ratio = (direction.magnitude / radius);
					
					if (ratio <= 1 && ratio <= hexRadius)
					{
						meshColors[ind].r = value.r;
						meshColors[ind].g = value.g;
						meshColors[ind].b = value.b;
						meshColors[ind].a = value.a;
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts from a clean slate: hexagons revealed during movement are forgotten, and the full set
	/// is rebuilt from every player stack and the player's territory.
	/// </summary>
	public void ComputeAllHexagonsVisibility()
	{
		m_movementTempVisibleCoordinates.Clear();
		Dictionary<MapCoordinate, MapCoordinate> currentVisibleHexCoordinates = this.ComputeAllStacksLineOfSightImpactOnFog();
		this.ApplyTerritoryVisibilityOnFog(currentVisibleHexCoordinates);
		this.ApplyFogVisibleCoordinates(currentVisibleHexCoordinates);
	}

	/// <summary>
	/// Builds the static set (the previous visible set minus the hexagons revealed by the last
	/// movement step, plus territory), then adds what the stack sees from currentCoord. For
	/// example, with static {A, B}, earlier temporary {C} and the stack now seeing {B, D}, the
	/// temporary set becomes {D} and C fades back.
	/// </summary>
	public void ComputeMovementTerritoryHexagonsVisibility(StackLogic stackLogic, MapCoordinate currentCoord)
	{
		// On sauvegarde le fog actuel pour tester si un changement a eu lieu pour les hexagones
		Dictionary<MapCoordinate, MapCoordinate> lastVisibleCoordinates = new Dictionary<MapCoordinate, MapCoordinate>(m_visibleCoordinates);

		// On récupere ensuite les hexagones visibles actuellement, sans prendre en compte les hexagones visibles lors du mouvement / attaque
		foreach( MapCoordinate currentVisibleCoord in m_movementTempVisibleCoordinates )
		{
			lastVisibleCoordinates.Remove(currentVisibleCoord);
		}

		// On applique sur les hexagones fixes
		this.ApplyTerritoryVisibilityOnFog(lastVisibleCoordinates);

		// Copied before the stack's sight is added, so the comparison below can find hexagons seen
		// only from the current position.
		Dictionary<MapCoordinate, MapCoordinate> staticVisibleHexCoordinates = new Dictionary<MapCoordinate, MapCoordinate>(lastVisibleCoordinates);

		// On efface la liste temporaire des hexagones visibles lors du mouvement / attaque
		m_movementTempVisibleCoordinates.Clear();

		// On ajoute sur les hexagones fixes les hexagone visibles lors du mouvement / attaque
		this.GetStackLineOfSightImpactOnFog(stackLogic, currentCoord, ref lastVisibleCoordinates);

		// On compare les hexagones fixes aux hexagones mobiles pour définir la liste temporaire des hexagones visibles lors d'un mouvement / attaque
		foreach(MapCoordinate move in lastVisibleCoordinates.Keys)
		{
			if(!staticVisibleHexCoordinates.ContainsKey(move))
			{
				m_movementTempVisibleCoordinates.Add(move);
			}
		}

		// On met a jour les hexagones visibles
		this.ApplyFogVisibleCoordinates(lastVisibleCoordinates);
	}

	/// <summary>
	/// With fog on, this is the union of the sight of every stack returned for
	/// StackGetterFlags.Player, each at its own coordinates. With fog off, it is every x in
	/// [-mapHeight, mapHeight) and z in [-mapWidth, mapWidth): a height of 2 and a width of 3 give
	/// 4*6 = 24 coordinates.
	/// </summary>
	private Dictionary<MapCoordinate, MapCoordinate> ComputeAllStacksLineOfSightImpactOnFog()
	{
		Dictionary<MapCoordinate, MapCoordinate> result = new Dictionary<MapCoordinate, MapCoordinate>();

		if(m_isFogInit)
		{
			List<StackLogic> allGreenStack = m_scenarioLogic.GetStacks(StackGetterFlags.Player);
			
			foreach( StackLogic stack in allGreenStack )
			{
				GetStackLineOfSightImpactOnFog(stack, stack.GetCoordinates(), ref result);
			}
		}
		else
		{
			for (int x = -m_scenarioLogic.LogicMap.m_mapHeight; x < m_scenarioLogic.LogicMap.m_mapHeight; x++)
			{
				for (int z = -m_scenarioLogic.LogicMap.m_mapWidth; z < m_scenarioLogic.LogicMap.m_mapWidth; z++)
				{
					MapCoordinate tempCoord = new MapCoordinate(x, z);
					result.Add(tempCoord, tempCoord);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// ComputeMaxDistanceOfSight runs first because the loop bound reads MaxDistanceOfSight. Rings
	/// run from 1 up to MaxDistanceOfSight - 1, so a value of 4 checks rings 1 to 3. The search
	/// stops after the first ring in which no hexagon is visible or already in the set.
	/// </summary>
	private void GetStackLineOfSightImpactOnFog(StackLogic stack, MapCoordinate stackPosition, ref Dictionary<MapCoordinate, MapCoordinate> visibleHexes)
	{
		// Retrieve maximum distance of the piece.
		stack.ComputeMaxDistanceOfSight( stackPosition );
		
		// Add start point (the stack position)
		if( !visibleHexes.ContainsKey(stackPosition))
		{
			visibleHexes.Add(stackPosition, stackPosition);
		}
		
		// Loop on the max distance
		for (int currentDistance = 1; currentDistance < stack.MaxDistanceOfSight; ++currentDistance)
		{
			// Get all current distance's hexes
			var ring = stackPosition.GetRingCoordinates(currentDistance);
			
			bool canContinueSearching = false;
			
			// loop on hexes
			foreach (var currentPosition in ring)
			{
				// If the hex was already computed it could not see further
				if( !visibleHexes.ContainsKey(currentPosition) )
				{
					// Only hexagons not yet in the set are tested, so hexagons already revealed by
					// another stack cost nothing and still let the search continue.
					StackVisibility isVisible = stack.ComputeVisibilityLevel(stackPosition, currentPosition);
					
					if (isVisible > StackVisibility.Invisible)
					{
						canContinueSearching = true;
						visibleHexes.Add(currentPosition, currentPosition);
					}
				}
				else
				{
					canContinueSearching = true;
				}
			}
			
			// If not visible but another ring of visible hexes can be seen the process continue
			if (!canContinueSearching)
			{
				break;
			}
		}
	}

	/// <summary>
	/// Adds the player's territory to the given dictionary in place, so the caller's set grows and
	/// no new one is returned.
	/// </summary>
	void ApplyTerritoryVisibilityOnFog(Dictionary<MapCoordinate, MapCoordinate> currentVisibleCoordinates)
	{
		List<MapCoordinate> playerTerritory =  m_scenarioLogic.GetPlayerTerritory();
		if( !PersistantSceneObjectHandler.Instance.IaActive && !PersistantSceneObjectHandler.Instance.MultiplayerGame )
		{
			playerTerritory = m_scenarioLogic.GetPlayerTerritory();
		}

		// On ajoute a ces hexagones visibles les hexagones du territoire du joueur
		foreach( MapCoordinate coord in playerTerritory)
		{
			if(!currentVisibleCoordinates.ContainsKey(coord))
			{
				currentVisibleCoordinates.Add(coord, coord);
			}
		}
	}

	/// <summary>
	/// Diffs the new set against m_visibleCoordinates: hexagons that left get the fog alpha as
	/// target and hexagons that entered get 0, while hexagons in both sets keep their targets.
	/// Afterwards the given dictionary itself, not a copy, becomes the stored visible set.
	/// </summary>
	private void ApplyFogVisibleCoordinates(Dictionary<MapCoordinate, MapCoordinate> currentVisibileCoordinates)
	{
		// Reloads the array from the mesh before queuing targets.
		m_meshColors = m_feedbackMesh.colors;

		// Hex no longer visible
		foreach(MapCoordinate beforehand in m_visibleCoordinates.Keys)
		{
			if (!currentVisibileCoordinates.ContainsKey(beforehand))
			{
				SetMeshFeedbackAlphaValue(beforehand, m_fogTargetAlpha, m_fogHexRadius, m_meshColors);
			}
		}
		
		// Hex now visible
		foreach(MapCoordinate  currentVisible in currentVisibileCoordinates.Keys)
		{
			if(!m_visibleCoordinates.ContainsKey(currentVisible))
			{
				SetMeshFeedbackAlphaValue(currentVisible, 0, m_fogHexRadius, m_meshColors);
			}
			
		}
		// Update colors
		m_feedbackMesh.colors = m_meshColors;
		
		// Save current visible hexagons
		m_visibleCoordinates = currentVisibileCoordinates;
	}

	/// <summary>
	/// mapSizeX is the row count and mapSizeZ the column count. The else-if order makes the low-z
	/// edge win at corners.
	/// </summary>
	private void	SetMeshBorderAlphaValue(int mapSizeX, int mapSizeZ )
	{
		Color[] colors = m_feedbackMesh.colors;
		float mapSizeHorizontal = m_graphicHexagon.renderer.bounds.size.x / 2.0f;
		float mapSizeVertical = m_graphicHexagon.renderer.bounds.size.z / 2.0f;
		
		for (int i = 0; i < m_meshVertices.Length; ++i)
		{
			// Clears the low-z edge: with a column step of 2, every vertex at z <= 1 becomes fully
			// transparent, and a vertex exactly at z = 1 (column 1, odd row) gets 0.3.
			if( m_meshVertices[i].z <= mapSizeHorizontal / 2.0f)
			{
				colors[i].a = 0.0f;
				if( m_meshVertices[i].z == mapSizeHorizontal / 2.0f)
				{
					colors[i].a = 0.3f;
				}
			}
			else if ( m_meshVertices[i].x <= mapSizeVertical )
			{
				// Rows 0 and 1, at x <= one row step, become fully transparent.
				colors[i].a = 0.0f;
			}
			else if ( m_meshVertices[i].z >= mapSizeHorizontal * (mapSizeZ - 2.5f))
			{
				// Clears the high-z edge: with a column step of 2 and 30 columns the limit is
				// 2*27.5 = 55, so column 28's even-row vertices at z = 56 get 0 and its odd-row
				// vertices at exactly 55 get 0.3.
				colors[i].a = 0.0f;
				if( m_meshVertices[i].z == mapSizeHorizontal * (mapSizeZ - 2.5f))
				{
					colors[i].a = 0.3f;
				}
			}
			else if ( m_meshVertices[i].x >= mapSizeVertical * ( mapSizeX - 2 ) )
			{
				// Rows from mapSizeX - 2 to the last row become transparent.
				colors[i].a = 0.0f;
			}
		}
		
		m_feedbackMesh.colors = colors;
		
	}

}
