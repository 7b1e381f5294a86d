/*
 * Shows a faction-coloured impulsion flag in front of the game camera. Initialize must run first:
 * it creates the hidden flag instance and loads the blue and red textures named in the scenario
 * parameters. DisplayFlag then swaps the texture, attaches the flag to the camera, plays its
 * animation and scales it for the current camera mode, and HideFlag hides it again. LateUpdate
 * keeps the flag's materials in a late render queue every frame.
 */
using UnityEngine;
using GameRules;

public class FlagContainer : MonoBehaviour {

	// flags for impulsion
	public GameObject m_prefabImpulseFlag;
	[SerializeField]
	private Vector3 m_flagPos;
	[SerializeField]
	private Quaternion m_flagRotation;
	private GameObject m_impulseFlag;
	private Texture blueImpulsionFlagTexture;
	private Texture redImpulsionFlagTexture;
	
	/// <summary>
	/// Toggles renderers rather than the object itself, so components such as Animation stay
	/// active; a null object is ignored.
	/// </summary>
	public void SetVisibilityGameObject(GameObject gameObj, bool visible) {
		if (gameObj) {
			Renderer[] gameObjRenderers = gameObj.GetComponentsInChildren<Renderer> ();
			foreach (Renderer gameObjRenderer in gameObjRenderers) {
				gameObjRenderer.enabled = visible;
			}
		}
	}
	
	public void Initialize () {
		Debug.Log ("FlagContainer::Initialize");
		m_impulseFlag = Instantiate (m_prefabImpulseFlag) as GameObject;
		SetVisibilityGameObject(m_impulseFlag, false);
		
		ScenarioLogic scenario = (WBGameSceneManager.GetSceneManager() as WBGameSceneManager).m_scenarioManager.GetScenarioLogic ();
		// The texture suffix comes from a parameter keyed by the battle-and-scenario name plus
		// "GEN022" for blue and "GEN023" for red.
		string flagPath = scenario.BattleName + "/ImpulsionFlags/ImpulsionFlag_" +
						scenario.ParametersData.GetParameterString(
							ScenarioDataHelper.GetBattleAndScenarioName(scenario.ScenarioDatas.ExcelId)+"GEN022", 1);
		blueImpulsionFlagTexture = Resources.Load( flagPath ) as Texture;
		
		flagPath = scenario.BattleName + "/ImpulsionFlags/ImpulsionFlag_" +
						scenario.ParametersData.GetParameterString(
							ScenarioDataHelper.GetBattleAndScenarioName(scenario.ScenarioDatas.ExcelId)+"GEN023", 1);
		redImpulsionFlagTexture = Resources.Load( flagPath ) as Texture;
	}

	public void Update () {
	}

	public void LateUpdate () {
		if(m_impulseFlag!=null)
		{
			foreach(Renderer renderer in m_impulseFlag.GetComponentsInChildren<SkinnedMeshRenderer>() )
				renderer.sharedMaterial.renderQueue = 3030;
			foreach(Renderer renderer in m_impulseFlag.GetComponentsInChildren<Renderer>() )
				renderer.sharedMaterial.renderQueue = 3030;
		}
	}

	public void HideFlag()
	{
		SetVisibilityGameObject (m_impulseFlag, false);
		m_impulseFlag.GetComponentInChildren<Animation> ().Stop();
	}
	/// <summary>
	/// Displays the flag specific to the faction.
	/// </summary>
	/// <param name='faction'>
	/// Faction: display flag specific for this faction
	/// </param>
	public void DisplayFlag(ScenarioConstants.Faction faction)
	{
		// Any faction other than Blue gets the red texture.
		if (faction == ScenarioConstants.Faction.Blue)
		{
			m_impulseFlag.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_MainTex", blueImpulsionFlagTexture);
		}
		else
		{
			m_impulseFlag.GetComponentInChildren<SkinnedMeshRenderer>().material.SetTexture("_MainTex", redImpulsionFlagTexture);
		}
		
		Camera m_uiCamera = WBGameSceneManager.GetSceneManager().m_cameraController.camera;
		// Parenting to the camera makes the flag follow later camera moves.
		m_impulseFlag.transform.parent = m_uiCamera.transform;
		Vector3 flagPosition = m_uiCamera.transform.position + m_uiCamera.transform.forward * 100;
		m_impulseFlag.transform.position = flagPosition;
		// Points the flag's forward axis along the camera's right with the camera's up, so it
		// stands 100 units ahead, facing sideways to the view.
		m_impulseFlag.transform.rotation = Quaternion.LookRotation(m_uiCamera.transform.right, m_uiCamera.transform.up);
		
		m_impulseFlag.GetComponentInChildren<Animation> ().Play();
		SetVisibilityGameObject(m_impulseFlag, true);
		
		// Resizing in case of a 2D/3D transition
		if (WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera()) {
			// We deal with an orthographic camera here.
			Renderer flagRenderer = m_impulseFlag.GetComponentInChildren<Renderer>();
			if (flagRenderer != null) {
				
				// orthographicSize is half of the view size in unit 
				float size = (m_uiCamera.orthographicSize * 2.0f) / flagRenderer.bounds.size.x;
				m_impulseFlag.transform.localScale = new Vector3 (
					m_impulseFlag.transform.localScale.x * size, 
					m_impulseFlag.transform.localScale.y * size, 
					m_impulseFlag.transform.localScale.z * size); 
			}
		}
		else {
			// The camera is in perspective mode
			
			m_impulseFlag.transform.localScale = Vector3.one * 0.8f;
		}
	}
}
