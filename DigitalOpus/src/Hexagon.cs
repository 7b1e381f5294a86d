/*
 * Links a map cell's logic hexagon to its rendered object and switches that object's shared
 * material to show move, attack, objective, supply and other overlays. Initialize stores the logic
 * hexagon and the out-of-map flag, and the rendered object is assigned through GraphicHexagon.
 * SetMaterial maps an enum value to a material from the scene's HexagonMaterialLibrary, which is
 * found by tag and cached. When the material actually changes, it reports the old and new state to
 * the scene's mesh baker manager. Cells flagged out of map keep their material.
 */
using UnityEngine;
using GameRules;

/*!
 * \class 	Hexagon
 * \brief 	Classe gérant l'affichage d'un Hexagon.
 * \date 	2014, 05, 14 (date de création)
 */
public class Hexagon : MonoBehaviour
{
	/// <summary>
	/// Each value picks one HexagonMaterialLibrary field in SetMaterial; any value without a case
	/// falls back to the standard material.
	/// </summary>
	public	enum HexagonTexture
	{
		AttackTexture,
		MoveTexture,
		StandardTexture,
		StrategicMoveTexture,
		TargetTexture,
		ZocTexture,
		HexPathTexture,

		///Objectives
		ImmediateObjectiveTexture,
		NormalObjectiveTexture,

		///Supply
		SupplyPointTexture,
		SupplyAttackLevelTexture,
		SupplyOkLevelTexture,
		SupplyMediumLevelTexture,
		SupplyLowLevelTexture,
		SupplyVeryLowLevelTexture,
		NoSupplyZoneTexture,
	};

	/********** Attributes **********/

	///Gestion de la représentation graphique de la case.
	private GameObject m_graphicHexagon;
		
	/*!
     * \brief Hexagon logique
     */
	public HexagonLogic m_logicHexagon;
	/// <summary>
	/// Shared material the renderer had just before the most recent change made by SetMaterial; it
	/// stays untouched when SetMaterial is called with the material already shown.
	/// </summary>
	public Material m_oldMaterial;

	/// <summary>
	/// Cache for the tagged library object, so the tag search runs only while this is still null.
	/// </summary>
	GameObject HexagonMaterialLibraryObject;

	/********** Getter / Setter **********/
	
	public GameObject GraphicHexagon {
		get {
			return this.m_graphicHexagon;
		}
		set {
			this.m_graphicHexagon = value;
		}
	}
	
	
	/// <summary>
	/// Finds the object tagged "HexagonMaterialLibrary" on first use, then reuses it; GetComponent
	/// still runs on every read.
	/// </summary>
	public HexagonMaterialLibrary HexagonMaterialLibrary {
		get {
			if ( HexagonMaterialLibraryObject == null )
			{
				HexagonMaterialLibraryObject = GameObject.FindGameObjectWithTag("HexagonMaterialLibrary");
			}
			return HexagonMaterialLibraryObject.GetComponent<HexagonMaterialLibrary>();
		}
	}

	public bool m_outOfMap = false;

	public bool OutOfMap
	{
		get
		{
			return m_outOfMap;
		}

		set
		{
			m_outOfMap = value;
		}
	}

	/********** Methods **********/

	/*!
	 * \brief Méthode apellée lors du chargement du script - Initialise la représentation grapique de l'hexagone logique
	 * \param hexagonLogic
	 *	L'hexagone logique
	 * \param outOfMap
	 */
	public void Initialize(HexagonLogic hexagonLogic,bool outOfMap)
	{
		m_logicHexagon = hexagonLogic;
		m_outOfMap = outOfMap;
	}

	/// <summary>
	/// Tests by reference whether the renderer currently shows one of six supply materials. The
	/// no-supply material is not among them, so a cell showing NoSupplyZoneTexture returns false.
	/// </summary>
	public bool IsSupplyMaterial()
	{
		return (this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyAttackLevelMaterial ) ||
			(this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyLowLevelMaterial ) ||
				(this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyMediumLevelMaterial ) ||
				(this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyOkLevelMaterial ) ||
				(this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyPointMaterial ) ||
				(this.GraphicHexagon.renderer.sharedMaterial == this.HexagonMaterialLibrary.m_supplyVeryLowLevelMaterial );
	}

	/*!
	 * \brief Méthode retournant la référence au prefab jouant le réle de représentation graphique pour l'hexagone en fonction de son type
	 * \return Return le nom du prefab correspondant à l'hexagone
	 */
	public string GetGraphicHexagonName()
	{
		// The logic hexagon's elevation indexes MapConstants.ElevationPrefabName directly, so
		// Initialize must have set m_logicHexagon and the elevation must be a valid index.
		string prefabName = MapConstants.ElevationPrefabName[m_logicHexagon.m_elevation];
		return prefabName;
	}

	/// <summary>
	/// Works on sharedMaterial, not an instance copy, so the library references stay comparable
	/// here and in IsSupplyMaterial.
	/// </summary>
	public void SetMaterial(Hexagon.HexagonTexture texture)
	{
		// Out-of-map cells return before any lookup, so they never reach the renderer or the mesh
		// baker.
		if ( m_outOfMap )
		{
			return ;
		}
		Material newMaterial = null;

		switch( texture )
		{
		case HexagonTexture.AttackTexture:
			newMaterial = this.HexagonMaterialLibrary.m_attackMaterial;
			break;

		case HexagonTexture.MoveTexture:
			newMaterial = this.HexagonMaterialLibrary.m_moveMaterial;
			break;

		case HexagonTexture.StandardTexture:
			newMaterial = this.HexagonMaterialLibrary.m_standardMaterial;
			break;

		case HexagonTexture.StrategicMoveTexture:
			newMaterial = this.HexagonMaterialLibrary.m_strategicMoveMaterial;
			break;

		case HexagonTexture.TargetTexture:
			newMaterial = this.HexagonMaterialLibrary.m_targetMaterial;
			break;

		case HexagonTexture.ZocTexture:
			newMaterial = this.HexagonMaterialLibrary.m_zocMaterial;
			break;	

		case HexagonTexture.HexPathTexture:
			newMaterial = this.HexagonMaterialLibrary.m_hexPathMaterial;
			break;	

		case HexagonTexture.ImmediateObjectiveTexture:
			newMaterial = this.HexagonMaterialLibrary.m_immediateObjectiveMaterial;
			break;	

		case HexagonTexture.NormalObjectiveTexture:
			newMaterial = this.HexagonMaterialLibrary.m_normalObjectiveMaterial;
			break;	

		case HexagonTexture.NoSupplyZoneTexture:
			newMaterial = this.HexagonMaterialLibrary.m_noSupplyMaterial;
			break;	

		case HexagonTexture.SupplyPointTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyPointMaterial;
			break;	
		
		case HexagonTexture.SupplyAttackLevelTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyAttackLevelMaterial;
			break;	

		case HexagonTexture.SupplyOkLevelTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyOkLevelMaterial;
			break;	

		case HexagonTexture.SupplyMediumLevelTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyMediumLevelMaterial;
			break;	

		case HexagonTexture.SupplyLowLevelTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyLowLevelMaterial;
			break;	

		case HexagonTexture.SupplyVeryLowLevelTexture:
			newMaterial = this.HexagonMaterialLibrary.m_supplyVeryLowLevelMaterial;
			break;

		default:
			newMaterial = this.HexagonMaterialLibrary.m_standardMaterial;
			break;
		}

		// Reassigning the same material would only repeat the baker calls, so nothing happens
		// unless the material really changes.
		if ( newMaterial != GraphicHexagon.renderer.sharedMaterial )
		{
			// True when the new material is the standard one; it goes to TryRegroupHexMesh below.
			bool wasStandard = (newMaterial == this.HexagonMaterialLibrary.m_standardMaterial);
			// Saved before the swap, because the next line overwrites the value that the destroy
			// call needs.
			this.m_oldMaterial = this.GraphicHexagon.renderer.sharedMaterial;

			
			this.GraphicHexagon.renderer.sharedMaterial = newMaterial;

			// The baker is told first about the old state (whether the replaced material was
			// standard), then about the new one; both calls come after the swap, so the renderer
			// already carries the new material.
			WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryDestroyHexMesh(this.GraphicHexagon,this.m_oldMaterial == this.HexagonMaterialLibrary.m_standardMaterial);
			WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryRegroupHexMesh(this.GraphicHexagon, wasStandard);
		}
	}
}
