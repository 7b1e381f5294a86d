/*
 * Drives the floating combat badge drawn above one unit stack, using Flash movie clips for a
 * background, a status icon, a number and an activation bolt, plus a separate commander badge.
 * Initialize must run first: it stores the stack, finds the anchor transform and derives the
 * colours that later refreshes reuse. UpdateInformations rebuilds the badge from the stack's
 * logic, and text changes reach the screen only through m_toDisplayText, which Update copies into
 * the text field each frame. Each LateUpdate places both badges over the anchor; scale and offsets
 * are static, so all badges share values computed once per frame.
 */
using UnityEngine;
using System.Collections;
using pumpkin.tweener;
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;

public class StackHud : MonoBehaviour 
{
	/// <summary>
	/// Stack whose logic data (units, faction, points, visibility) feeds every refresh; null until
	/// Initialize runs.
	/// </summary>
	private UnitStack m_unitStack;
	/// <summary>
	/// Transform the badges follow; found by UpdateDummyRoot and looked up again in LateUpdate if
	/// it becomes null.
	/// </summary>
	private Transform m_unitStackDummyRoot;
	private Color m_unitLightColor;
	/// <summary>
	/// Mid grey (0.5, 0.5, 0.5) used by UpdateColor to dim the badge of an own stack whose top unit
	/// is unavailable.
	/// </summary>
	private Color m_unitColorDeep;
	
	public GameObject m_stackHud = null;
	public GameObject m_commandHud = null;
	
	private GameObject m_stackHudTextInstance = null;

	/// <summary>
	/// Badge scale runs linearly from this value to m_maxScaleValue as the camera's profile lerp
	/// goes from 0 to 1.
	/// </summary>
	public float m_minScaleValue = 1.5f;
	public float m_maxScaleValue = 3f;
	public Vector3 m_offsetStack = new Vector3(0f,0f,0f);
	public Vector3 m_offsetCameraStack = new Vector3(0f,0f,0f);
	public Color m_grayColor = new Color(1.0f,1.0f,1.0f,1.0f);
	public Vector3 m_offsetCommand = new Vector3(0f,0f,0f);
	public Vector3 m_offsetCameraCommand = new Vector3(0f,0f,0f);

	private IngameCameraController cameraController;
	/// <summary>
	/// Cached text field inside the "stackHudText" clip; it is fetched again whenever the movie
	/// clip may have been rebuilt.
	/// </summary>
	TextField m_stackHudTextField = null;

	/// <summary>
	/// Shared by all badges: Update clears it each frame, and the first LateUpdate to run
	/// recomputes the shared scale and offsets. The public offset and scale fields of whichever
	/// instance runs first therefore apply to every badge.
	/// </summary>
	static bool m_positionUpdated = false;
	static Vector3 m_commonOffset = Vector3.zero;
	static Vector3 m_commonOffsetCommand = Vector3.zero;
	static Vector3 m_commonScale = Vector3.zero;

	/// <summary>
	/// Text the badge should show; RefreshStackhudText copies it into the text field each Update
	/// when it differs.
	/// </summary>
	string m_toDisplayText = string.Empty;

	/// <summary>
	/// Unloads the swf behind each badge that has a MovieClipBehaviour; a badge without one is
	/// skipped.
	/// </summary>
	public void UnloadMovieClip()
	{
		if(m_commandHud != null && m_commandHud.GetComponent<MovieClipBehaviour>() != null)
		{
			MovieClipPlayer.unloadSwf(m_commandHud.GetComponent<MovieClipBehaviour>().movieClip.swfUri.swf);
		}
		if(m_stackHud != null && m_stackHud.GetComponent<MovieClipBehaviour>() != null)
		{
			MovieClipPlayer.unloadSwf(m_stackHud.GetComponent<MovieClipBehaviour>().movieClip.swfUri.swf);
		}

	}

	/// <summary>
	/// The bolt shows as soon as at least one unit is both activated and available, since the flag
	/// is ORed over the units. It is tinted with the stack's light colour.
	/// </summary>
	public void UpdateBolt() 
	{
		MovieClip boltMovieClip = m_stackHud.GetComponent<MovieClipBehaviour>().movieClip.getChildByName<MovieClip>("activateBolt");

		bool allUnitActivated = false;
		foreach(GameRules.UnitData unit in m_unitStack.LogicStack.Units)
		{
			allUnitActivated |= unit.m_unitImpulsionData.Activated && unit.IsAvailable;
		}
		boltMovieClip.visible = allUnitActivated;
		boltMovieClip.colorTransform = m_unitLightColor;
	}

	/// <summary>
	/// Writes straight to the text field, bypassing m_toDisplayText; the next Update puts the field
	/// back to m_toDisplayText if the two differ.
	/// </summary>
	public void SetText(string txt)
	{
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		MovieClip stackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");
		m_stackHudTextField = stackHudTextMovieClip.getChildByName<TextField>("stackHud");
		m_stackHudTextField.text = txt;
	}

	// Use this for initialization
	public void Initialize (UnitStack unitStack)
	{
		m_unitStack = unitStack;
		
		//parente au root
		UpdateDummyRoot();
		
		// The clip is set to 30 fps here, so the UpdateInformations(3) call below sees a different
		// rate and rebuilds the clip at 3 fps.
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		stackHudMovieClipBehaviour.fps = 30;
		
		UpdateBolt();
		
		// Colours come from the first unit, so the stack must hold at least one unit here.
		float[] unitColor = unitStack.LogicStack.GetUnitColor(unitStack.LogicStack.Units[0]);
		float[] lightUnitColor = unitStack.LogicStack.GetUnitLightColor(unitStack.LogicStack.Units[0]);
		m_unitLightColor = new Color(lightUnitColor[0],lightUnitColor[1],lightUnitColor[2],lightUnitColor[3]);
		float colorDeep = 0.5f;
		m_unitColorDeep = new Color(colorDeep,colorDeep,colorDeep,1f);
		stackHudMovieClipBehaviour.movieClip.colorTransform = m_grayColor;

		cameraController = WBGameSceneManager.GetSceneManager().m_cameraController;


		UpdateInformations(3);
		
		// The commander badge is hidden when no unit in the stack is a commander.
		if(unitStack.LogicStack.Units.Find(unit => unitStack.LogicStack.IsUnitCommander(unit) == true) == null)
		{
			m_commandHud.SetActive(false);
		}
	}
	
	/// <summary>
	/// Only writes and re-renders when the text actually changed, so an unchanged badge costs no
	/// render each frame.
	/// </summary>
	void RefreshStackhudText()
	{
		if(m_stackHud != null)
		{
			MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();

			if(m_stackHudTextField != null && m_stackHudTextField.text != m_toDisplayText)
			{
				m_stackHudTextField.text = m_toDisplayText;
				stackHudMovieClipBehaviour.renderFrame();
			}
		}
	}

	void Update()
	{
		m_positionUpdated = false;
		// update stack hud text
		RefreshStackhudText();
	}

	private void LateUpdate()
	{
		if(!m_positionUpdated)
		{
			// Example: profile lerp 0.5 with the defaults 1.5 and 3 gives 0.5 * 1.5 + 1.5 = 2.25
			// on every axis.
			m_commonScale = (cameraController.CurrentProfileLerp * (m_maxScaleValue - m_minScaleValue) + m_minScaleValue) * Vector3.one;
			
			// The camera-relative offset is rotated by the camera, so it stays fixed on screen.
			// m_offsetStack is added in world space.
			m_commonOffset = cameraController.gameObject.transform.rotation * m_offsetCameraStack + m_offsetStack;
			m_commonOffsetCommand = cameraController.gameObject.transform.rotation * m_offsetCameraCommand + m_offsetCommand;

			
			m_positionUpdated = true;
		}

		if(cameraController != null)
		{
			if(m_unitStackDummyRoot == null)
			{
				UpdateDummyRoot();
			}
			
			m_stackHud.transform.position = m_unitStackDummyRoot.transform.position + m_commonOffset;
			m_stackHud.transform.localScale = m_commonScale;
			
			if(m_stackHudTextInstance != null)
			{
				m_stackHudTextInstance.transform.position = m_stackHud.transform.position;
				m_stackHudTextInstance.transform.localScale = m_commonScale;
			}
			
			m_commandHud.transform.position = m_unitStackDummyRoot.transform.position + m_commonOffsetCommand;
			m_commandHud.transform.localScale = m_commonScale;
		}
	}

	/// <summary>
	/// First half of an animated text change: the "stackHudText" clip grows to 4x over one second
	/// with an ease-in. ChangeHudText then swaps the text and shrinks it back. The mClip argument
	/// is not used; the target is looked up again.
	/// </summary>
	public void SetStackHudText(MovieClip mClip, string newValue)
	{
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		MovieClip stackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");

		MovieClip mcTarget = stackHudTextMovieClip;
		Hashtable parameters = new Hashtable();
		parameters.Add("time", 1f);
		parameters.Add("scaleX", 4f);
		parameters.Add("scaleY", 4f);
        parameters.Add("transition", "easeInQuint");
		TweenerObj tweener = GUIManager.AddTween(mcTarget,parameters);

		tweener.OnComplete(ChangeHudText, newValue);
	}

	/// <summary>
	/// Called when the grow tween ends. It stores the new text, which the next Update displays,
	/// then shrinks the clip back to 1x. ChangeHudTextComplete runs a final refresh after that.
	/// </summary>
	public void ChangeHudText(object arg)
	{
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		MovieClip stackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");

		// We used the old technique to change the text at the beggining of the tween, since we use a different technique for the tween, we need to wait for the end of the tween to change the text, but we can't change the final value of the tween because we can no longer change the value of the text.
		m_toDisplayText = (string)arg;
		
		MovieClip mcTarget = stackHudTextMovieClip;
		Hashtable parameters = new Hashtable();
		parameters.Add("time", 1f);
		parameters.Add("scaleX", 1f);
		parameters.Add("scaleY", 1f);
		parameters.Add("transition", "easeOutQuint");
		TweenerObj tweener = GUIManager.AddTween(mcTarget,parameters);
		
		tweener.OnComplete(ChangeHudTextComplete, arg);
	}

	public void ChangeHudTextComplete(object arg)
	{
		UpdateInformations(3);
	}

	/// <summary>
	/// The refresh runs first so the given text overrides any value UpdateInformations writes into
	/// m_toDisplayText.
	/// </summary>
	public void SetImmediateText(string newText)
	{
		UpdateInformations();
		m_toDisplayText = newText;
	}
	
	/// <summary>
	/// Rebuilds the whole badge from stack logic: frame rate, background variant, status icon,
	/// number, commander badge, colours and bolt, then renders one frame. With updateText the
	/// number changes through the scale tween; otherwise it is set at once. forceUpdateText makes
	/// that path run even when the number already matches.
	/// </summary>
	public void UpdateInformations(int fps = 3, bool updateText = false, bool forceUpdateText = false)
	{	
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		MovieClip stackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");

		// Awake rebuilds the clip for the new rate, so child clips fetched earlier may no longer
		// be the displayed ones. The text field is fetched again from the rebuilt clip.
		if(stackHudMovieClipBehaviour.fps != fps)
		{
			stackHudMovieClipBehaviour.fps = fps;
			stackHudMovieClipBehaviour.Awake();
			
			MovieClip newStackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");
			m_stackHudTextField = newStackHudTextMovieClip.getChildByName<TextField>("stackHud");

			RefreshStackhudText();
		}else
		{
			m_stackHudTextField = stackHudTextMovieClip.getChildByName<TextField>("stackHud");
		}

		MovieClip stackHudStatusMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackStatus");
		MovieClip stackHudBackgroundMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudBg");

		MovieClip attackPointBackgroundMovieClip = stackHudBackgroundMovieClip.getChildByName<MovieClip>("AttackBg");
		MovieClip defensePointBackgroundMovieClip = stackHudBackgroundMovieClip.getChildByName<MovieClip>("DefenseBg");

		MovieClip bgHudMovieClip = null;

		// The attack background is used when the stack belongs to the active faction, the defense
		// background otherwise. Only one of them is visible.
		if(IsAttackHud())
		{
			attackPointBackgroundMovieClip.visible = true;
			defensePointBackgroundMovieClip.visible = false;
			bgHudMovieClip = attackPointBackgroundMovieClip;
		}else
		{
			attackPointBackgroundMovieClip.visible = false;
			defensePointBackgroundMovieClip.visible = true;
			bgHudMovieClip = defensePointBackgroundMovieClip;
		}

		// The background frame follows the unit count, capped at 4; for example, 6 units give
		// frame 4.
		int numberDuplicatedUnits = Mathf.Clamp(m_unitStack.LogicStack.Units.Count,0,4);
		bgHudMovieClip.gotoAndStop(numberDuplicatedUnits);

		// A partly identified stack shows "?" and the "Unknown" icon, whatever its real points.
		if(m_unitStack.LogicStack.Visibility == GameRules.StackVisibility.PartlyIdentified)
		{
			m_toDisplayText = "?";

			int state = stackHudStatusMovieClip.getFrameLabel("Unknown");
			stackHudStatusMovieClip.gotoAndStop(state);
		}else
		{
			ScenarioConstants.UnitStatus status = m_unitStack.LogicStack.GetStackStatus();
			// "Full" is the fallback frame when the status is none of Ok, Reduced or Desorganised.
			int state = stackHudStatusMovieClip.getFrameLabel("Full");
			if(status == ScenarioConstants.UnitStatus.Ok)
			{
				state = stackHudStatusMovieClip.getFrameLabel("Ok");
			}else if(status == ScenarioConstants.UnitStatus.Reduced)
			{
				state = stackHudStatusMovieClip.getFrameLabel("Reduced");
			}else if(status == ScenarioConstants.UnitStatus.Desorganised)
			{
				state = stackHudStatusMovieClip.getFrameLabel("Desorganised");
			}
			stackHudStatusMovieClip.gotoAndStop(state);

			// Attack points are compared for an attacking badge and defense points otherwise;
			// forceUpdateText alone also enters the block.
			if( (IsAttackHud() && m_unitStack.LogicStack.GetAttackPoints().ToString() != m_toDisplayText) || (!IsAttackHud() && m_unitStack.LogicStack.GetDefensePoints().ToString() != m_toDisplayText || forceUpdateText) )
			{
				if(updateText)
				{
					if(IsAttackHud())
					{
						SetStackHudText(stackHudTextMovieClip,m_unitStack.LogicStack.GetAttackPoints().ToString());
					}else
					{
						SetStackHudText(stackHudTextMovieClip,m_unitStack.LogicStack.GetDefensePoints().ToString());
					}
				}else
				{
					if(IsAttackHud())
					{
						m_toDisplayText = m_unitStack.LogicStack.GetAttackPoints().ToString();
					}else
					{
						m_toDisplayText = m_unitStack.LogicStack.GetDefensePoints().ToString();
					}
				}
			}
		}


		if(m_unitStack.LogicStack.Units.Find(unit => m_unitStack.LogicStack.IsUnitCommander(unit) == true) == null)
		{
			m_commandHud.SetActive(false);
		}else
		{
			m_commandHud.SetActive(true);
		}
		
		UpdateColor();
		UpdateBolt();

		//Refresh the graphics
		stackHudMovieClipBehaviour.renderFrame();
	}

	/// <summary>
	/// True when the stack's faction is the scenario's active faction; this picks both the
	/// background and which points are displayed.
	/// </summary>
	public bool IsAttackHud()
	{
		if( WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ActiveFaction == m_unitStack.LogicStack.GetStackFaction() )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Refreshes the content first, then turns both badge renderers on for PartlyIdentified and
	/// Identified and off for Invisible and Detected. Nothing is toggled unless both badges have a
	/// MeshRenderer.
	/// </summary>
	public void UpdateVisibility(GameRules.StackVisibility visibility, int updateInfoFps = 3, bool updateInfoUpdateText = false)
	{
		UpdateInformations(updateInfoFps, updateInfoUpdateText);

		//On récupère les meshRenderer pour permettre l'activation et la désactivation d'affichage
		MeshRenderer stackHudMeshRenderer		= m_stackHud.GetComponent<MeshRenderer>();
		MeshRenderer commandHudMeshRenderer		= m_commandHud.GetComponent<MeshRenderer>();
		if(stackHudMeshRenderer!=null && commandHudMeshRenderer!=null)
		{
			switch(visibility)
			{
			case GameRules.StackVisibility.Invisible:
				stackHudMeshRenderer.enabled		= false;
				commandHudMeshRenderer.enabled		= false;
				break;
			case GameRules.StackVisibility.Detected:
				stackHudMeshRenderer.enabled		= false;
				commandHudMeshRenderer.enabled		= false;
				break;
			case GameRules.StackVisibility.PartlyIdentified:
				stackHudMeshRenderer.enabled		= true;
				commandHudMeshRenderer.enabled		= true;
				break;
			case GameRules.StackVisibility.Identified:
				stackHudMeshRenderer.enabled		= true;
				commandHudMeshRenderer.enabled		= true;
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Enemy stacks always use the light unit colour. Own stacks turn grey when their top unit
	/// exists and is unavailable. Background, status icon and text always get the same colour.
	/// </summary>
	private void UpdateColor()
	{
		MovieClipBehaviour stackHudMovieClipBehaviour = m_stackHud.GetComponent<MovieClipBehaviour>();
		MovieClip stackHudStatusMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackStatus");
		MovieClip stackHudBackgroundMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudBg");

		MovieClip stackHudTextMovieClip = stackHudMovieClipBehaviour.movieClip.getChildByName<MovieClip>("stackHudText");
		TextField stackHudTextField = stackHudTextMovieClip.getChildByName<TextField>("stackHud");

		Color stackTypeEnemyColor = new Color();
		Color textColor = new Color();
		if (m_unitStack.LogicStack.IsEnemyStack())
		{
			stackTypeEnemyColor = m_unitLightColor;
			textColor = m_unitLightColor;
		}
		else
		{
			GameRules.UnitData topUnit = m_unitStack.LogicStack.GetStackTopUnitId();
			if (topUnit != null && !topUnit.IsAvailable)
			{
				stackTypeEnemyColor = m_unitColorDeep;
				textColor = m_unitColorDeep;
			}
			else
			{
				stackTypeEnemyColor = m_unitLightColor;
				textColor = m_unitLightColor;
			}
		}

		stackHudBackgroundMovieClip.colorTransform = stackTypeEnemyColor;
		stackHudStatusMovieClip.colorTransform = textColor;
		stackHudTextField.colorTransform = textColor;
	}
	
	/// <summary>
	/// Searches the stack's graphic hierarchy for "Dummy_Root". If it is missing, it logs a warning
	/// and anchors to the stack's own transform, so LateUpdate always has a target.
	/// </summary>
	public void UpdateDummyRoot()
	{
		m_unitStackDummyRoot = UnityHelper.FindTransform(m_unitStack.m_graphicStack.transform, "Dummy_Root");
		if(m_unitStackDummyRoot == null)
		{
			Debug.LogWarning("Could not find dummy root for unit stack : " + m_unitStack.name);
			m_unitStackDummyRoot = m_unitStack.transform;
		}
	}
}
