/*
 * Assigns a stack's background material to m_meshBG and keeps the scene's mesh baker manager in
 * step with it. SetMaterialBG loads a material only when the stack, unit or stripe flag changed or
 * the background is hidden. Update then regroups the mesh into the baker a frame later. Hide
 * removes the mesh, and Show replays the last settings.
 */
using UnityEngine;
using System;
using GameRules;

public class StackPieceBG : MonoBehaviour 
{
	public GameObject m_meshBG;

	private StackLogic m_currentStackLogic;
	private UnitData m_currentUnitData;
	private bool m_currentStriped = false;
	private string m_currentName = string.Empty;
		
	private bool m_visible = false;
	private bool m_requestVisible = false;
	private bool m_waitedOneFrame = false;
	
	public void SetMaterialBG(StackLogic stackLogic, UnitData unit, bool striped)
	{
		// These are the defaults for the unchanged case: nothing is pending, so Update does not
		// regroup again.
		m_requestVisible = false;
		m_waitedOneFrame = true;
		
		if(m_currentStackLogic != stackLogic 
		|| m_currentUnitData != unit 
		|| m_currentStriped != striped 
		|| m_visible == false)
		{
			if(m_visible)
			{
				WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryDestroyStackPieceMesh(m_meshBG);
			}
			m_visible = false;
			m_requestVisible = true;
			m_waitedOneFrame = false;
			m_currentStackLogic = stackLogic;
			m_currentUnitData = unit;
			m_currentStriped = striped;

			string assetName = stackLogic.GetPieceAssetName(unit);
			if(striped)
			{
				assetName += "_Striped";
			}
			// The path is the battle name, a fixed folder and the asset name. For example, asset X
			// with striped set loads BattleName/Units/UnitPieceBg/Materials/X_Striped.
			string path = stackLogic.ScenarioLogic.BattleName + "/Units/UnitPieceBg/Materials/" + assetName;
			
			Material mat = Resources.Load(path) as Material;
			m_meshBG.renderer.sharedMaterial = mat;
			m_currentName = assetName;
		}
	}

	public void Update()
	{
		if(m_requestVisible && !m_visible)
		{
			// The first Update after a request only sets this flag, and the regroup happens on the
			// following Update.
			if(m_waitedOneFrame)
			{
				WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryRegroupStackPieceMesh(m_meshBG);
				m_visible = true;
				m_requestVisible = false;
			}
			else
			{
				m_waitedOneFrame = true;
			}
		}
		// While this unit's ExcelId is among the moving units, the baked mesh is refreshed every
		// frame.
		if(m_currentName != string.Empty && WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.MovingUnits.Count > 0 && WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.MovingUnits.Contains(m_currentUnitData.ExcelId))
		{
			WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryUpdateStackPieceMesh(m_meshBG);
		}
	}
	
	
	public void Hide()
	{
		WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryDestroyStackPieceMesh(m_meshBG);
		m_visible = false;
		m_requestVisible = false;
		m_meshBG.SetActive(false);
	}

	public void Show()
	{
		// An empty name means SetMaterialBG never loaded a material, so there are no settings to
		// replay.
		if(m_currentName != string.Empty)
		{
			SetMaterialBG(m_currentStackLogic, m_currentUnitData, m_currentStriped);
		}
		else
		{
			Hide();
		}
	}

}
