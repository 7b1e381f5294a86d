/*
 * Pools visual effect instances per effect name, hands them out in rotation snapped to a transform
 * they then follow every frame, and also spawns SAM projectiles. PrepareCachedFx loads an effect
 * from the battle's FX folder and grows that name's pool by one instance per call, up to the cap
 * for its type. GetAndSnapFxCached cycles through the pool and binds the returned instance to a
 * transform, and Update copies each bound transform onto its instance. StopMovingFxs halts the
 * moving kinds but leaves them in their pools.
 */
using UnityEngine;
using GameRules;
using System.Collections.Generic;


public class FXSceneManager : MonoBehaviour 
{
	public GameObject m_samPrefab;
	/// <summary>
	/// Cap on pooled instances per effect type; since each prepare call adds one instance, filling
	/// a Fire pool to its cap of 3 takes three calls.
	/// </summary>
	private Dictionary<FxType, int> m_fxLimits = new Dictionary<FxType, int>{ 	{FxType.None, 0}
																				,{FxType.Fire, 3}
																				,{FxType.Fire2, 3}
																				,{FxType.Moving, 1}
																				,{FxType.MovingSecond, 1}
																				,{FxType.Hit, 1}
																				,{FxType.Death, 1}
																				,{FxType.FirePlane, 2}
																				,{FxType.DcaPlane, 2}
																				,{FxType.HitPlane, 1}
																				,{FxType.HitFatalPlane, 1}
																				,{FxType.DestroyPlane, 1}
																				,{FxType.Miss, 1}
																				,{FxType.BomberDropBomb, 1}
																				,{FxType.FighterDropBomb, 1}
																			};
	/// <summary>
	/// One pool per effect resource name; the pool keeps the type given on its first prepare call.
	/// </summary>
	private Dictionary<string, FxCached> m_fxDictionary = new Dictionary<string, FxCached> ();

	
	/// <summary>
	/// Only creates the prefab instance and passes the parameters on; SamTrajectory drives the
	/// motion.
	/// </summary>
	public void LaunchSam(Vector3 initialPosition, Vector3 targetStartPosition, Vector3 targetEndPosition, float totalDuration, float delay)
	{
		GameObject samInstance = Instantiate (m_samPrefab) as GameObject;
		SamTrajectory sam = samInstance.GetComponent<SamTrajectory>();
		sam.Initialize(initialPosition, targetStartPosition, targetEndPosition, totalDuration, delay);
	}

	public void PrepareCachedFx(string fxName, FxType fxType)
	{
		string battleName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;
		Object resource = ResourceManager.Instance.LoadResource (battleName+"/FX/Effects/" , fxName);
		// If the resource fails to load, no pool is created, so GetAndSnapFxCached returns null
		// for that name.
		if (resource != null) {
			if(!m_fxDictionary.ContainsKey (fxName)){
				m_fxDictionary.Add(fxName, new FxCached(fxType));
			}
			// The cap is looked up from the fxType passed in this call, not from the type stored
			// in the pool.
			m_fxDictionary[fxName].PrepareCachedFx(resource, m_fxLimits[fxType], this.transform);
		}
	}

	/// <summary>
	/// Once every pooled instance is in use, the next call returns the oldest one again and rebinds
	/// it, even if it is still playing.
	/// </summary>
	public GameObject GetAndSnapFxCached (string fxName, Transform dummy)
	{
		if (m_fxDictionary.ContainsKey (fxName)) {
			GameObject go = m_fxDictionary[fxName].GetFxCached();
			m_fxDictionary[fxName].SetDummyForFx(go, dummy);
			// Snapping here places the effect at once instead of waiting for the next Update; a
			// null dummy clears the binding and leaves the instance where it was.
			if(dummy != null)
			{
				go.transform.position = dummy.position;
				go.transform.rotation = dummy.rotation;
			}
			return go;
		} else {
			return null;
		}
	}

	public void Update()
	{
		foreach(FxCached fxCached in m_fxDictionary.Values)
		{
			if(fxCached != null)
			{
				fxCached.UpdatePosition();
			}
		}
	}

	public void StopMovingFxs()
	{
		foreach(FxCached fxCached in m_fxDictionary.Values)
		{
			// Other types are ignored; instances stay alive and can be handed out again.
			if(fxCached.m_fxType == FxType.Moving || fxCached.m_fxType == FxType.MovingSecond)
			{
				foreach(GameObject go in fxCached.m_fxGameObjects)
				{
					if(go != null)
					{
						go.GetComponent<ParticleSystem>().Stop();
						foreach(TrailRenderer trail in go.GetComponentsInChildren<TrailRenderer>())
						{
							trail.enabled = false;
						}
					}
				}
			}
		}
	}
	
}

/// <summary>
/// Fixed-size ring of instances for one effect, with a map from each instance to the transform it
/// follows.
/// </summary>
public class FxCached
{
	public List<GameObject> m_fxGameObjects;
	public FxType m_fxType;

	public int m_currentIndex;

	/// <summary>
	/// Each pooled instance has a key here, with a null value while it follows nothing.
	/// </summary>
	public Dictionary<GameObject, Transform> m_fxToDummy;

	public FxCached(FxType type)
	{
		m_fxType = type;
		m_fxGameObjects = new List<GameObject>();
		m_currentIndex = 0;
		m_fxToDummy = new Dictionary<GameObject, Transform>();
	}

	public void PrepareCachedFx(Object resource, int limit, Transform parent)
	{
		if (m_fxGameObjects.Count < limit) {
			GameObject gameObj = Object.Instantiate (resource) as GameObject;
			gameObj.transform.parent = parent;
			// Zeroing the start delay makes a reused effect start emitting as soon as it is
			// played.
			foreach (ParticleSystem go in gameObj.GetComponentsInChildren<ParticleSystem>()) {
								go.startDelay = 0;
						}
			m_fxGameObjects.Add (gameObj);
			m_fxToDummy.Add(gameObj, null);
		}
	}

	public void SetDummyForFx (GameObject fx, Transform dummy) {
		m_fxToDummy[fx] = dummy;
	}

	public void UpdatePosition()
	{
		foreach(GameObject go in m_fxGameObjects)
		{
			if( go != null && m_fxToDummy[go] != null)
			{
				go.transform.position = m_fxToDummy[go].position;
				go.transform.rotation = m_fxToDummy[go].rotation;
			}
		}
	}

	public GameObject GetFxCached()
	{
		GameObject goToReset = m_fxGameObjects [m_currentIndex];

		// Wraps around the pool, e.g. with 3 instances an index of 2 becomes (2+1)%3 = 0.
		m_currentIndex = (m_currentIndex + 1) % m_fxGameObjects.Count;

		return goToReset;
	}
}
