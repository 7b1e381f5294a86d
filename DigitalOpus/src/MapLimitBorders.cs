/*
 * Draws the scenario's playable-area outline as a rounded rectangle between the two corner
 * hexagons, smoothed into a Bézier path and shown with a LineRenderer created from a prefab. The
 * outline is built only when the two corners differ. The object is deactivated as soon as it
 * exists, so it starts hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameRules;

/*!
 * \class 	MapLimitBorders
 * \brief 	Class générant les bordures de la map
 */
public class MapLimitBorders : MonoBehaviour
{
	public GameObject m_borderPrefab;

	public GameObject m_mapLimitRenderer;

	public void CreateMapLimitBorder()
	{
		ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		// Equal corners describe no area, so no outline is built; a renderer created earlier is
		// still hidden below.
		if( scenarioLogic.m_upCorner != scenarioLogic.m_downCorner )
		{
			// Both corners are raised 1.5 units above their hexagons' positions.
			Vector3 rectUp =  WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(scenarioLogic.m_upCorner).transform.position + Vector3.up * 3.0f/2.0f;
			Vector3 rectDown =  WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(scenarioLogic.m_downCorner).transform.position + Vector3.up * 3.0f/2.0f;
			
			// The other two corners are formed by swapping x and z between the two corner points.
			// All four share the upper corner's height except rectDown itself, which keeps its
			// own.
			Vector3	upLeft = new Vector3(rectUp.x,rectUp.y,rectUp.z);
			Vector3	upRight = new Vector3(rectDown.x,rectUp.y,rectUp.z);
			Vector3	DownLeft = new Vector3(rectUp.x,rectUp.y,rectDown.z);
			
			List<Vector3>	originalList = new List<Vector3>();
			
			originalList.Add(upLeft);
			originalList.Add(upRight);
			originalList.Add(rectDown);
			originalList.Add(DownLeft);
			
			// The four corners are passed in order (upLeft, upRight, rectDown, DownLeft) together
			// with the 5.0 value for the rounded angles.
			List<Vector3>	uniformList = GeometryUtils.CreateUniformMapLimitRectWithRoundedAngle(originalList,5.0f);
			
			BezierPath curve = new BezierPath();
			curve.Interpolate(uniformList);
			
			m_mapLimitRenderer = Instantiate(m_borderPrefab) as GameObject;
			
			LineRenderer lineRend =  m_mapLimitRenderer.GetComponent<LineRenderer>();
			
			DrawBorder(lineRend,curve,uniformList.Count,3);
		}
		if( m_mapLimitRenderer != null )
		{
			m_mapLimitRenderer.SetActive(false);
		}

	}

	/// <summary>
	/// Draws a straight two-point line on a new instance of the border prefab.
	/// </summary>
	void CreateLine(Vector3 firstPosition, Vector3 secondPosition)
	{
		GameObject tempLineRenderer = Instantiate(m_borderPrefab) as GameObject;

		LineRenderer lineRend = tempLineRenderer.GetComponent<LineRenderer>();
		
		lineRend.SetVertexCount(2);

		lineRend.SetPosition(0, firstPosition);

		lineRend.SetPosition(1, secondPosition);
	}

	void DrawBorder(LineRenderer lineRenderer, BezierPath bezierPath, int pointCount, int resolution)
	{
		// Sets the queue on the shared material, which affects every renderer using that material;
		// 2982 puts the border after the fog mesh's 2960.
		lineRenderer.sharedMaterial.renderQueue = 2982;

		List<Vector3>	bezierPointsPos = new List<Vector3> ();

		// Samples each point index at t = 0, 1/3 and 2/3 for resolution 3, then adds the end of
		// the last segment: 8 points give 8*3+1 = 25 line vertices.
		for(int j = 0; j < pointCount; j++ )
		{
			for(int i = 0; i < resolution; i++)
			{
				bezierPointsPos.Add(bezierPath.CalculateBezierPoint(j, i * (1.0f / resolution)));
			}
		}
		bezierPointsPos.Add(bezierPath.CalculateBezierPoint (pointCount - 1, 1.0f));
		
		lineRenderer.SetVertexCount (bezierPointsPos.Count);
		
		for(int i = 0; i < bezierPointsPos.Count; ++i )
		{
			lineRenderer.SetPosition(i, new Vector3(bezierPointsPos[i].x,bezierPointsPos[i].y,bezierPointsPos[i].z));
		}

	}
}
