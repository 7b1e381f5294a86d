/*
 * Builds and drives the spline animations for one round of air combat. Initialize reads the
 * scenario's per-unit air results and creates one animation per resolved unit, each starting later
 * than the one before. It also spreads the scenario's SAM stacks over those units, fires a SAM
 * effect for each pairing, and plays an ambience on the last effect manager it finds. Update then
 * advances every animation each frame, HasMovementEnded reports when all are done, and
 * DestroyGroundFxs clears their bomb particles; all three read the map that Initialize creates.
 */
using UnityEngine;
using GameRules;
using System.Collections.Generic;

internal class AirUnitCombatHelper
{
	/// <summary>
	/// Air results keyed by unit id string, fetched from the scenario logic in Initialize and used
	/// to pick each unit's spline type and to feed its animation.
	/// </summary>
	private Dictionary<string, AirUnitResult> m_airCombatResult;
	private ScenarioManager m_scenarioManager;
	private Dictionary<AirUnitLogic, AirUnitSplineAnimation> m_airAnimations;
	/// <summary>
	/// Effect manager of the last unit stack in the loop that has one; the ambience is played once,
	/// only on it.
	/// </summary>
	private EffectManager m_lastEffectManager;

	public AirUnitCombatHelper()
	{

	}

	public Dictionary<AirUnitLogic, AirUnitSplineAnimation> AirAnimations
	{
		get { return m_airAnimations; }
		set { m_airAnimations = value; }
	}

	public void Initialize(GameObject currentSelectedStack, GameObject currentTargetStack, AirUnitSplineParameters airUnitSplineParameters, AirUnitSplineParameters airUnitSplineParameters_bombing)
	{
        // Both parameter sets get their half-section duration from the field chosen by whether the
        // scenario ExcelId contains WB002, before any animation reads them.
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ExcelId.Contains("WB002"))
        {
            airUnitSplineParameters.HalfSectionDuration = airUnitSplineParameters.m_halfSectionDurationNormandy;
            airUnitSplineParameters_bombing.HalfSectionDuration = airUnitSplineParameters_bombing.m_halfSectionDurationNormandy;
        }
        else
        {
            airUnitSplineParameters.HalfSectionDuration = airUnitSplineParameters.m_halfSectionDurationOctoberWar;
            airUnitSplineParameters_bombing.HalfSectionDuration = airUnitSplineParameters_bombing.m_halfSectionDurationOctoberWar;
        }
           

        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().IsPlayerTurn())
        {
            WBProfileManager.Instance.CurrentProfile.IncreaseAchievementMeter(GameRules.WBProfile.WBAchievementsMeters.AircraftLaunched, 1);
        }

		m_airAnimations = new Dictionary<AirUnitLogic, AirUnitSplineAnimation>();

		m_scenarioManager = WBGameSceneManager.GetSceneManager().m_scenarioManager;

		m_airCombatResult = m_scenarioManager.GetScenarioLogic().AirUnitCombatResult;

        Debug.Log("NumberOfAirUnitAttacks : " + m_scenarioManager.GetScenarioLogic().NumberOfAirUnitAttacks);

		
		List<AirUnitLogic> airUnits = new List<AirUnitLogic>();

        // Only result keys that resolve to an air unit are animated; a key for which
        // GetAirUnitFromId returns null is skipped.
        foreach (KeyValuePair<string, AirUnitResult> entry in m_airCombatResult)
        {
            Debug.Log("Key : " + entry.Key);
            Debug.Log("Value : m_passDCA : " + entry.Value.m_passDCA);
            Debug.Log("Value : m_totalPvLoss : " + entry.Value.m_totalPvLoss);
            Debug.Log("Value : m_initialPv : " + entry.Value.m_initialPv);
            Debug.Log("Value : m_numberFireDCA : " + entry.Value.m_numberFireDCA);

            AirUnitLogic airUnitLogic = m_scenarioManager.GetScenarioLogic().GetAirUnitFromId(entry.Key);
            if (airUnitLogic != null)
    	    {
    			airUnits.Add(airUnitLogic);
    		}
    	}
	
		m_scenarioManager.m_unitManager.CreateAirUnits(airUnits);

		// One 50/50 draw per attack, passed unchanged to every animation.
		bool additiveVariation = Random.Range(0.0f, 100.0f) < 50.0f;
		int i = 0;
		float delay = 0;
        // A null selected stack means a bombing run: planes start at the world origin and use the
        // bombing spline parameters.
        bool isBombing = currentSelectedStack == null;

        Dictionary<AirUnitLogic, List<MapCoordinate>> samMissileAssociation = GetSamMissileAssociation(airUnits);

        foreach (AirUnitLogic airUnit in airUnits)
        {
		    GameObject unitStack = m_scenarioManager.m_unitManager.AirUnits[airUnit];
		    AirUnitSplineAnimation graphic = new AirUnitSplineAnimation();
		    AirUnitSplineAnimation.AirSplineType sType = GetAirSplineType(m_airCombatResult[airUnit.AirUnitData.ExcelId]);
            Vector3 beginPoint;
            AirUnitSplineParameters graphicSplineParameters;

            if (isBombing == false)
            {
                beginPoint = currentSelectedStack.transform.position;
                graphicSplineParameters = airUnitSplineParameters;
            }
            else
            {
                beginPoint = new Vector3(0, 0, 0);
                graphicSplineParameters = airUnitSplineParameters_bombing;
            }

		    graphic.Initialize(unitStack, sType, beginPoint, currentTargetStack.transform.position, additiveVariation, graphicSplineParameters, delay, m_airCombatResult[airUnit.AirUnitData.ExcelId], isBombing);
		    // Dictionary.Add throws if the same unit appears twice in airUnits.
		    m_airAnimations.Add(airUnit, graphic);
            

            //Setting effect manager up
            UnitStack stackComponent = unitStack.GetComponent<UnitStack>();
            if (stackComponent != null)
            {
                StackGraphic stackGraphic = stackComponent.m_graphicStack.GetComponent<StackGraphic>();
                if (stackGraphic != null && stackGraphic.m_effect != null)
                {
                    m_lastEffectManager = stackGraphic.m_effect.GetComponent<EffectManager>();
                }
            }
        
            //Launching sam missiles
            if (samMissileAssociation.ContainsKey(airUnit) && samMissileAssociation[airUnit].Count > 0)
            {
                int k = 0;
                foreach (MapCoordinate coord in samMissileAssociation[airUnit])
                {
                    
                    // The SAM leaves the plane's spline at a random point between 20% and 40% of
                    // it.
                    float samStartTimingSplinePercentage = 0.2f;
                    samStartTimingSplinePercentage += Random.Range(0, 0.2f);
                    
                    // The allowed explosion offset grows with each extra missile on the same
                    // plane, capped at 1 before scaling, and is centered on zero. For example,
                    // with HalfSectionDuration 2, missile k=0 gets offset 0, and k=1 gets a scale
                    // of 0.4/2 = 0.2 and an offset between -0.1 and 0.1.
                    float samExplosionAvailableTimeScale = Mathf.Min((0.4f)*k, 1.0f) / airUnitSplineParameters.HalfSectionDuration;
                    float samExplosionOffsetRateDeltaMax = Random.Range(0, samExplosionAvailableTimeScale) - (samExplosionAvailableTimeScale/2);

                    float samExplosionDuration = 0.1f;

                    // The plane's own start delay is added, so the missile launches relative to
                    // its plane.
                    float samExplosionDelay = samStartTimingSplinePercentage + delay;

                    GameObject hexagone = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.GetGraphicHexagonByCoord(coord);


                    WBGameSceneManager.GetSceneManager().m_fxSceneManager.LaunchSam(hexagone.transform.position,
                        graphic.GetStartPosition(samStartTimingSplinePercentage),
                        graphic.GetSamExplosionPosition(samExplosionOffsetRateDeltaMax),
                        graphic.GetSamDuration(samExplosionOffsetRateDeltaMax, samStartTimingSplinePercentage, samExplosionDuration),
                        samExplosionDelay);


                    k++;
                }
            
            }	    

            // Each plane starts m_delayBetweenPlane plus a random extra after the previous one;
            // the non-bombing parameters are used even for a bombing run.
            delay += airUnitSplineParameters.m_delayBetweenPlane + Random.Range(0, airUnitSplineParameters.m_randomAddedDelayBetweenPlane);
		    i++;
        }

        if (m_lastEffectManager != null)
        {
            Debug.Log("PLAY ENV : bombing " + isBombing);
            m_lastEffectManager.PlayAirCombatAmbiance(isBombing);
        }
	}

    /// <summary>
    /// Hands out the scenario's SAM stacks in order, round-robin over spline-type values 2, then 1,
    /// then 0, giving one stack to each unit whose type value matches the current level. For
    /// example, with three stacks, unit A at value 2 and unit B at value 0: A gets stack 0, B gets
    /// stack 1, and the next pass gives A stack 2.
    /// </summary>
    private Dictionary<AirUnitLogic, List<MapCoordinate>> GetSamMissileAssociation(List<AirUnitLogic> airUnits)
    {
        Dictionary<AirUnitLogic, List<MapCoordinate>> associationSamMissile = new Dictionary<AirUnitLogic, List<MapCoordinate>>();

        int i = 0;
        int level = 2;
        bool hasAccomplishTurn = true;
        bool finished = true;

        
        // Stops once every stack is assigned, or after a full 2-to-0 pass that assigned none,
        // which happens when no unit's type value is 0, 1 or 2.
        while (i < m_scenarioManager.GetScenarioLogic().SamMissileStacks.Count && finished == true)
        {
            
            if (level == 2)
            {
                hasAccomplishTurn = false;
            }

            foreach (AirUnitLogic airUnit in airUnits)
            {
                AirUnitSplineAnimation.AirSplineType sType = GetAirSplineType(m_airCombatResult[airUnit.AirUnitData.ExcelId]);
                if ((int)sType == level)
                {
		            // Rechecked inside the loop because several units at one level can use up the
		            // remaining stacks.
		            if (i < m_scenarioManager.GetScenarioLogic().SamMissileStacks.Count)
		            {
                        if (!associationSamMissile.ContainsKey(airUnit))
                        {
                            associationSamMissile.Add(airUnit, new List<MapCoordinate>());
                        }

                        associationSamMissile[airUnit].Add(m_scenarioManager.GetScenarioLogic().SamMissileStacks[i]);
                        i++;
                        hasAccomplishTurn = true;

		            }
		        }
        
            }

            level--;
            if (level < 0)
            {
                level = 2;
                if (!hasAccomplishTurn)
                {
                    finished = false;
                }
            }
        
        }


        return associationSamMissile;
    }

	public void Update()
	{
		if (m_airAnimations != null)
		{
            foreach (AirUnitSplineAnimation graphic in m_airAnimations.Values)
            {
				graphic.Update();
	    	}
    	}
	}

    /// <summary>
    /// Reads the map that Initialize creates, so it must run after Initialize.
    /// </summary>
    public void DestroyGroundFxs()
    {
        foreach (AirUnitSplineAnimation graphic in m_airAnimations.Values)
        {
            graphic.DestroyBombParticle();
        }
    }

	/// <summary>
	/// Destruction takes priority: with initial PV 10 and a loss of 10, the result is Destroyed
	/// even if m_passDCA is true. Otherwise a failed DCA pass gives Retreat, and everything else
	/// gives AttackOk.
	/// </summary>
	private AirUnitSplineAnimation.AirSplineType GetAirSplineType(AirUnitResult airCombatResult)
	{
		AirUnitSplineAnimation.AirSplineType sType = AirUnitSplineAnimation.AirSplineType.AttackOk;
		if (airCombatResult.m_totalPvLoss >= airCombatResult.m_initialPv)
		{
			sType = AirUnitSplineAnimation.AirSplineType.Destroyed;
		}
		else if (!airCombatResult.m_passDCA)
		{
			sType = AirUnitSplineAnimation.AirSplineType.Retreat;
		}
		return sType;
	}

	/// <summary>
	/// A single unfinished animation makes the result false; the whole list is still walked.
	/// </summary>
	public bool HasMovementEnded()
	{
		if (m_airAnimations != null)
		{
			bool endAnim = true;
			foreach (AirUnitSplineAnimation graphic in m_airAnimations.Values)
			{
				if (!graphic.HasMovementEnded())
				{
					endAnim = false;
				}
			}
			return endAnim;
		}
		// False before Initialize, so callers waiting for the end keep waiting.
		return false;
	}
}
