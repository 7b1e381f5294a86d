/*
 * Holds the materials Hexagon chooses from: Hexagon finds this component by tag, picks one field
 * per texture value in SetMaterial and tells supply states apart by comparing shared materials
 * with these same references.
 */
using UnityEngine;

public class HexagonMaterialLibrary : MonoBehaviour {

	public Material m_attackMaterial;
	public Material m_moveMaterial;
	public Material m_standardMaterial;
	public Material m_strategicMoveMaterial;
	public Material m_targetMaterial;
	public Material m_zocMaterial;
	public Material m_hexPathMaterial;
	public Material m_immediateObjectiveMaterial;
	public Material m_normalObjectiveMaterial;

	public Material m_supplyPointMaterial;
	public Material m_supplyAttackLevelMaterial;
	public Material m_supplyOkLevelMaterial;
	public Material m_supplyMediumLevelMaterial;
	public Material m_supplyLowLevelMaterial;
	public Material m_supplyVeryLowLevelMaterial;
	public Material m_noSupplyMaterial;
}
