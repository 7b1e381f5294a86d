/*
 * Ties a StackLogic, or an AirUnitLogic, to its scene objects: a cloned graphic stack under this
 * object, a HUD under the camera controller's force points root, and a stack piece used in the 2D
 * view. Initialize builds all three and subscribes to the camera's 2D and 3D events, which Destroy
 * unsubscribes. Logic changes go through UpdateUnitStack or UpdateGraphicStack, which turn the
 * graphic toward the top unit, rebuild it when that unit changes, and then force UpdateVisibility.
 * The 2D event hides the HUD and graphic stack and lets the piece decide its own visibility; the
 * 3D event reverses this and hides the piece.
 */
using UnityEngine;
using System;
using GameRules;

public class UnitStack : MonoBehaviour
{
	private StackLogic m_logicStack;

	public GameObject m_graphicStack;

	public StackLogic LogicStack
	{
		get { return m_logicStack; }
		set { m_logicStack = value; }
	}

	private MapCoordinate targetpos;
	
	public GameObject m_stackHudPrefab;
	private GameObject m_stackHud;
		
	public GameObject m_stackPiecePrefab;
	private GameObject m_stackPiece;
	public float m_pieceHeight = 5.0f;
	
	public GameObject StackHud
	{
		get { return m_stackHud; }
	}
	
	private AirUnitLogic m_airUnitLogic;
	public AirUnitLogic AirUnitLogic
	{
		get { return m_airUnitLogic; }
		set { m_airUnitLogic = value; }
	}

	/// <summary>
	/// This is the visibility last applied by UpdateVisibility, and it is used to skip repeated
	/// updates.
	/// </summary>
	private StackVisibility m_oldStackVisibility;

	public StackVisibility OldStackVisibility
	{
		get { return m_oldStackVisibility; }
		set { m_oldStackVisibility = value; }
	}
	
	private bool m_fusion;
	public bool Fusion
	{
		get { return m_fusion; }
		set { m_fusion = value; }
	}
	
	public void SetStackHudText(string txt)
	{
		StackHud hud = StackHud.GetComponent<StackHud>();
		hud.SetText(txt);
	}
	
	public void Initialize(StackLogic logicStack, MapCoordinate unitPos = null, GameObject visualStack = null)
	{
		// The field holds the prefab until here; afterwards it refers to the clone parented under
		// this object.
		m_graphicStack = Instantiate(m_graphicStack) as GameObject;
		m_graphicStack.transform.parent = transform;
		
		m_fusion = false;
		
		m_oldStackVisibility = StackVisibility.Invisible;
		
		// With both an existing visual stack and a grid position, that visual stack is adopted
		// instead of building a new one.
		if(visualStack != null && unitPos != null)
		{
			if (logicStack != null)
			{
				m_logicStack = logicStack;
				UnitData unit = m_logicStack.GetStackTopUnitId();
				m_graphicStack.transform.rotation = new Quaternion { eulerAngles = new UnityEngine.Vector3(0, MapConstants.GetAngleFromOrientation(unit.Orientation), 0)};
				gameObject.name = "UnitStack_" + m_logicStack.Units.Count + "_" + unit.ExcelId;
				m_graphicStack.name = "UnitGraphStack_" + unit.ExcelId;
				gameObject.transform.position = WBGameSceneManager.GetSceneManager().m_mapManager.GetWorldPositionFromGridCoordinates(unitPos);
				m_graphicStack.GetComponent<StackGraphic>().CurrentUnitId = unit.ExcelId;
				
				//evolution
				m_graphicStack.GetComponent<StackGraphic>().GraphName = m_logicStack.Get3DAssetsName(unit);
				
				m_graphicStack.GetComponent<StackGraphic>().CreateVisualStack(m_logicStack, LayerMask.NameToLayer("Units"), visualStack, false);
				gameObject.name = "UnitStack_" + m_logicStack.Units.Count + "_" + unit.ExcelId;
				m_graphicStack.name = "UnitGraphStack_" + unit.ExcelId;
				
				UpdateAvailableFeedback();
			}
			
			m_graphicStack.GetComponent<StackGraphic>().m_visualStack = visualStack;
			m_graphicStack.GetComponent<StackGraphic>().m_visualStack.transform.parent = m_graphicStack.transform;
			// The graphic stack's parent is this transform, so the adopted visual stack sits at
			// this object's position raised by m_stackBottomDefaultY.
			UnityEngine.Vector3 vs2Pos = m_graphicStack.transform.parent.position;
			vs2Pos.y += m_graphicStack.GetComponent<StackGraphic>().m_stackBottomDefaultY;
			m_graphicStack.GetComponent<StackGraphic>().m_visualStack.transform.position = vs2Pos;
		}
		else
		{
			// Otherwise the visual stack is built from the logic, and CreateNewGraphicStack moves
			// this object to the stack's grid coordinates.
			m_logicStack = logicStack;
			CreateNewGraphicStack(m_logicStack);
			m_graphicStack.transform.rotation = new Quaternion { eulerAngles = new UnityEngine.Vector3(0, MapConstants.GetAngleFromOrientation(m_logicStack.GetStackTopUnitId().Orientation), 0)};
		}
			
		CreateStackHud();
		CreateStackPiece();
			
		// The call is not forced, but OldStackVisibility was just set to Invisible, so it runs for
		// every logic visibility except Invisible.
		UpdateVisibility(false, true);
		
		WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera2D += OnCamera2D;
		WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera3D += OnCamera3D;
	}
	
	/// <summary>
	/// Air units get only a graphic stack on the Hud3D layer. No HUD, stack piece or camera
	/// subscription is created, and the object is not positioned here.
	/// </summary>
	public void InitializeAirUnit(AirUnitLogic airUnitLogic)
	{
		m_graphicStack = Instantiate(m_graphicStack) as GameObject;
		m_graphicStack.transform.parent = transform;
		
		m_airUnitLogic = airUnitLogic;
		
		gameObject.name = "UnitStack_" + m_airUnitLogic.AirUnitData.ExcelId;
		m_graphicStack.name = "UnitGraphStack_" + m_airUnitLogic.AirUnitData.ExcelId;
		m_graphicStack.GetComponent<StackGraphic>().CurrentUnitId = m_airUnitLogic.AirUnitData.ExcelId;
		
		//evolution airunits 
		m_graphicStack.GetComponent<StackGraphic>().GraphName = m_airUnitLogic.Get3DAssetsName(m_airUnitLogic.AirUnitData);
		
		m_graphicStack.GetComponent<StackGraphic>().CreateVisualStack(airUnitLogic, LayerMask.NameToLayer("Hud3D"));
		
	}
	
	public void Destroy()
	{
		if (m_graphicStack != null && m_graphicStack.GetComponent<StackGraphic>())
			m_graphicStack.GetComponent<StackGraphic>().DestroyCurrentBakedMesh(gameObject);
		
		// The HUD lives under the camera's force points root, outside this object's hierarchy, so
		// it is destroyed explicitly.
		if (m_stackHud != null)
			Destroy(m_stackHud);
		
		StackPiece piece = m_stackPiece.GetComponent<StackPiece>();
		if(piece != null)
		{
			piece.Destroy();
		}
		
		// These unsubscribes pair the subscriptions made in Initialize.
		WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera2D -= OnCamera2D;
		WBGameSceneManager.GetSceneManager().m_cameraController.OnCamera3D -= OnCamera3D;	
	}
	
	private void CreateStackHud()
	{
		if(m_stackHud != null)
		{
			Destroy(m_stackHud);
		}
		
		m_stackHud = Instantiate(m_stackHudPrefab) as GameObject;
		m_stackHud.transform.parent = WBGameSceneManager.GetSceneManager().m_cameraController.m_forcePointsRoot.transform;
		m_stackHud.transform.rotation = WBGameSceneManager.GetSceneManager().m_cameraController.m_forcePointsRoot.transform.rotation;
		m_stackHud.name = "StackHud_" + gameObject.name;

		StackHud hud = m_stackHud.GetComponent<StackHud>();
		if(hud != null)
		{
			hud.Initialize(this);
		}
	}
	
	private void CreateStackPiece()
	{
		if (m_stackPiece != null)
		{
			Destroy(m_stackPiece);
		}
		
		m_stackPiece = Instantiate(m_stackPiecePrefab) as GameObject;
		// Height is the map height at the stack's coordinates plus m_pieceHeight. For example, a
		// map height of 2 with the default 5 puts the piece at y 7.
		float height = WBGameSceneManager.GetSceneManager().m_mapManager.GetCoordinatesHeight(m_logicStack.GetCoordinates());
		m_stackPiece.transform.position = new UnityEngine.Vector3(transform.position.x, height + m_pieceHeight, transform.position.z);
		// The piece is parented after positioning, and assigning Transform.parent keeps the world
		// position.
		m_stackPiece.transform.parent = transform;
		m_stackPiece.name = "StackPiece_" + gameObject.name;
		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		if(script != null)
		{
			script.Initialize(m_logicStack, true);
		}
		// The piece starts hidden; later UpdateVisibility calls and camera events decide when it
		// shows.
		script.Hide();
	}
	
	public void BeginStackPieceMovement()
	{
		float deltaHeight = 0.5f;
		// During movement the piece ignores map height: with the default m_pieceHeight it sits at
		// y 5.5.
		m_stackPiece.transform.position = new UnityEngine.Vector3(transform.position.x, m_pieceHeight + deltaHeight, transform.position.z);
	}
	
	public void EndStackPieceMovement()
	{
		// The map-based height is restored once the stack has arrived, and then the HUD bolt and
		// the piece information are refreshed.
		float height = WBGameSceneManager.GetSceneManager().m_mapManager.GetCoordinatesHeight(m_logicStack.GetCoordinates());
		m_stackPiece.transform.position = new UnityEngine.Vector3(transform.position.x, height + m_pieceHeight, transform.position.z);
		
		if(m_stackHud != null)
		{
			m_stackHud.GetComponent<StackHud>().UpdateBolt();
		}
		m_stackPiece.GetComponent<StackPiece>().UpdateInformations(m_logicStack);
	}
	
	public void UpdateUnitStack(bool updateHud = true)
	{
		UpdateGraphicStack(m_logicStack, updateHud);
		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		if(script != null)
		{
			script.UpdateVisibility(m_logicStack);
		}
	}
	
	/// <summary>
	/// Does the same as UpdateUnitStack with the HUD refreshed, then clears the logic stack's
	/// selected units.
	/// </summary>
	public void UpdateOldUnitStack()
	{
		Debug.Log("UpdateOldUnitStack " + m_logicStack.GetStackTopUnitId().ExcelId);
		UpdateGraphicStack(m_logicStack);
		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		if(script != null)
		{
			script.UpdateVisibility(m_logicStack);
		}
		m_logicStack.ResetSelectedUnits();
	}
	
	public void UpdateGraphicStack(StackLogic stackLogic, bool updateStackHud = true)
	{
		// Rotation follows the top unit's orientation from the stackLogic argument, while the
		// stack piece is refreshed from m_logicStack.
		m_graphicStack.transform.rotation = UnityEngine.Quaternion.Euler(0, MapConstants.GetAngleFromOrientation(stackLogic.GetStackTopUnitId().Orientation), 0);

		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		if(script != null)
		{
			script.UpdateVisibility(m_logicStack);
		}

		if (updateStackHud)
			m_stackHud.GetComponent<StackHud>().UpdateInformations(3);
		
		// The graphic is rebuilt only when the top unit's ExcelId differs from the one the graphic
		// records, and the HUD then updates its dummy root.
		if(stackLogic.GetStackTopUnitId().ExcelId != m_graphicStack.GetComponent<StackGraphic>().CurrentUnitId)
		{
			CreateNewGraphicStack(stackLogic);
			m_stackHud.GetComponent<StackHud>().UpdateDummyRoot();
		}
		
		// The call is forced so visibility is reapplied even when the logic visibility has not
		// changed.
		UpdateVisibility(true, updateStackHud);
		UpdateAvailableFeedback();
	}

	private void CreateNewGraphicStack(StackLogic stackLogic)
	{
		m_graphicStack.GetComponent<StackGraphic>().CreateVisualStack(stackLogic, LayerMask.NameToLayer("Units"));

		UnitData unit = stackLogic.GetStackTopUnitId();
		// The name and position use m_logicStack, not the stackLogic argument.
		gameObject.name = "UnitStack_" + m_logicStack.Units.Count + "_" + unit.ExcelId;
		m_graphicStack.name = "UnitGraphStack_" + unit.ExcelId;
		gameObject.transform.position = WBGameSceneManager.GetSceneManager().m_mapManager.GetWorldPositionFromGridCoordinates(m_logicStack.GetCoordinates());
	}

	public void UpdateVisibility(bool forceUpdate = false, bool updateStackHud = true)
	{
		// For example, if the old and current visibility are both PartlyIdentified, the method
		// returns here unless forceUpdate is set.
		if (!forceUpdate && OldStackVisibility == LogicStack.Visibility)
			return;
		
		if(WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
		{
			//HACK (meme si pas visible)
			// on load de suite avant que la coroutine aillent les gerer
			StackPiece script = m_stackPiece.GetComponent<StackPiece>();
			if(script != null)
			{
				script.UpdateVisibility(m_logicStack);
			}
			// In the 2D view the HUD always gets PartlyIdentified, whatever the logic visibility.
			m_stackHud.GetComponent<StackHud>().UpdateVisibility(StackVisibility.PartlyIdentified);
		}
		else
		{
			if(m_stackHud != null && updateStackHud)
			{
				m_stackHud.GetComponent<StackHud>().UpdateVisibility(LogicStack.Visibility);
			}
			m_graphicStack.GetComponent<StackGraphic>().UpdateGraphicVisibility(LogicStack);
			UpdateAvailableFeedback();
		}
		
		// The value is recorded in both branches, so an unchanged visibility skips the next
		// unforced call whichever camera is active.
		OldStackVisibility = LogicStack.Visibility;
	}
	
	public void UpdateAvailableFeedback()
	{
		m_graphicStack.GetComponent<StackGraphic>().SetAvailableTexture(LogicStack.DisplayUnitAvailable());
	}
	
	private void OnCamera2D()
	{
		// The 2D view hides the HUD and graphic stack; the stack piece decides its own visibility
		// from the logic.
		m_stackHud.SetActive(false);
		m_graphicStack.SetActive(false);
		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		if(script != null)
		{
			script.UpdateVisibility(m_logicStack);
		}
	}
	
	private void OnCamera3D()
	{
		// The effect animation is stopped before the graphic stack is reactivated, and the piece
		// is hidden because the 3D view shows the graphic stack instead.
		m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>().StopAnim();
		m_stackHud.SetActive(true);
		StackHud hud = m_stackHud.GetComponent<StackHud>();
		if(hud != null)
		{
			hud.UpdateVisibility(LogicStack.Visibility);
		}
		m_graphicStack.SetActive(true);
		StackPiece script = m_stackPiece.GetComponent<StackPiece>();
		script.Hide();
	}	

	public void StopMoveAndIdleEffect()
	{
		// Each link from graphic stack to effect manager is null-checked, so the method does
		// nothing on a stack lacking any of them.
		if(m_graphicStack != null)
		{
			StackGraphic stackGraphic = m_graphicStack.GetComponent<StackGraphic>();
			if(stackGraphic != null 
			&& stackGraphic.m_effect != null)
			{
				EffectManager effectManager = stackGraphic.m_effect.GetComponent<EffectManager>();
				if(effectManager != null)
				{
					effectManager.StopMoveAndIdleEffect();
				}	
			}
		}
	}
	
	public void UnloadMovieClip()
	{
		// The piece or the HUD may be absent, as on an air unit, and is then skipped.
		if(m_stackPiece != null)
		{
			StackPiece piece = m_stackPiece.GetComponent<StackPiece>();
			if(piece != null)
			{
				piece.UnloadMovieClip();
			}
		}
		
		if (m_stackHud != null)
		{
			StackHud hud = m_stackHud.GetComponent<StackHud>();
			if(hud != null)
			{
				hud.UnloadMovieClip();
			}
		}
	}
	
	void OnDrawGizmos()
	{
		Color tmpColor = Gizmos.color;
		try
		{
		// m_logicStack is null before Initialize and on an air unit. The NullReferenceException is
		// swallowed, and the sphere keeps the current gizmo color.
		switch(m_logicStack.GetStackFaction())
		{
		case ScenarioConstants.Faction.Blue:
			Gizmos.color = Color.blue;
			break;
		case ScenarioConstants.Faction.Red:
			Gizmos.color = Color.red;
			break;
		case ScenarioConstants.Faction.Invalid:
			Gizmos.color = Color.grey;
			break;
		}
		}
		catch(System.NullReferenceException)
		{
		}
		
		// Draws a radius 1 sphere two units above the stack, then restores the previous gizmo
		// color.
		Gizmos.DrawSphere(transform.position + 2 * Vector3.up, 1);
		Gizmos.color = tmpColor;
	}
}
