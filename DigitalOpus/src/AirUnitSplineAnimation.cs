/*
 * Flies an air unit's game object along a three-point Bezier path laid out around a target stack,
 * firing timed effects, sounds and floating texts on the way. Initialize picks one of six path
 * builders from the spline type and the bombing flag, parks the object at the first key point and
 * sets WaitStart. Each Update counts time. After the wait, StartMovement resets the clock, and
 * m_ratio (elapsed time over HalfSectionDuration) drives height, position, roll and every one-shot
 * effect threshold. Callers poll HasMovementEnded, and the SAM helpers sample the same path, so
 * Initialize must run before any of them.
 */
using System.Collections.Generic;
using UnityEngine;


internal class AirUnitSplineAnimation
{
    /******************************************
        MEMBERS
    ******************************************/
    public enum AirCombatState
    {
        /// <summary>
        /// Holds until Initialize sets WaitStart. None of Update's blocks act in this state, and
        /// without an effect manager nothing else runs, so an uninitialized object stays put.
        /// </summary>
        Invalid = 0,
        /// <summary>
        /// States only move forward: WaitStart until the wait time passes, MovementStarted while
        /// the path is flown, and MovementEnded once the last section's ratio passes 1. Only a new
        /// Initialize sets an earlier state again.
        /// </summary>
        WaitStart,
        MovementStarted,
        MovementEnded,
    }

    public enum AirSplineType
    {
        /// <summary>
        /// Chooses both the path builder in Initialize and the height and roll curves used in
        /// flight. Only AttackOk plays shooting and bombing effects, only Destroyed plays the
        /// explosion, and only Retreat shows the retreat text.
        /// </summary>
        AttackOk = 0,
        Retreat,
        Destroyed
        
    }

    AirSplineType m_airSplineType;
    AirCombatState m_airCombatState;

    AirUnitSplineParameters m_airUnitSplineParameters;
    GameRules.AirUnitResult m_airUnitResult;

    Vector3 m_currentSelectedStackPosition;
    Vector3 m_currentTargetStackPosition;

    /// <summary>
    /// Thirty sampled points, ten per key point index at t = 0, 0.1 … 0.9, filled by the builders
    /// and exposed through BezierTrajectory. The flight itself samples m_bezierPathAttackTrajectory
    /// directly, not this list.
    /// </summary>
    List<Vector3> m_bezierAttackTrajectory;
    /// <summary>
    /// Holds three points after Initialize: start, center and last. The first two set the initial
    /// position and heading, and Count - 2 is the last section index UpdateMovement will advance
    /// to.
    /// </summary>
    public List<Vector3> m_keyAttackPoints;

    BezierPath m_bezierPathAttackTrajectory;

    GameObject m_airUnitObject;
    EffectManager m_effectManager;

    /// <summary>
    /// Seconds spent in the current phase. StartMovement resets it, and UpdateMovement subtracts
    /// one HalfSectionDuration whenever it moves on to the next section.
    /// </summary>
    float m_time;
    /// <summary>
    /// Progress through the current section, m_time / HalfSectionDuration. For example, 1.5 s into
    /// a 2 s section gives 0.75, which is also the sound fade-out threshold in Update.
    /// </summary>
    float m_ratio;
    /// <summary>
    /// Section index passed to CalculateBezierPoint; StartMovement sets it to 1.
    /// </summary>
    int m_bezierIndex;

    Vector3 m_previousPosition;
    Quaternion m_previousRotation;

    /// <summary>
    /// Path size in world units: how far along the flight direction the start and exit points lie
    /// from the target, and how far they are offset sideways.
    /// </summary>
    float m_length = 150.0f;
    float m_halfWidth = 20f;

    bool m_reverseSpline = false;
    /// <summary>
    /// -1 when the spline is reversed, +1 otherwise. Multiplying the sideways offsets and the roll
    /// angle by it mirrors the path and the bank to the other side.
    /// </summary>
    float m_reverseSplineModifier = 1.0f;

    /// <summary>
    /// Seconds spent in WaitStart before StartMovement runs.
    /// </summary>
    float m_waitTime = 0f;

    bool m_isBomber = false;

    //state
    bool m_dcaPlayed;
    /// <summary>
    /// One-shot flags. Each effect in UpdateDCAShoot and UpdateParticleFeedback sets its flag when
    /// it fires, so it plays once per Initialize even though the ratio stays above its threshold on
    /// later frames.
    /// </summary>
    bool m_destructionPlayed;
    bool m_shootPlayed;
    bool m_shootBombPlayed;
    bool m_hitPlayed;
    bool m_bomberDropBombPlayed;
    bool m_fighterDropBombPlayed;
    /// <summary>
    /// Last spawned impact effect, kept so DestroyBombParticle can remove it.
    /// </summary>
    GameObject m_groundHitParticle;

    /// <summary>
    /// These guard two once-only requests in Update: fading all sounds and stopping the hit
    /// effects.
    /// </summary>
    bool m_fadeOutRequested = false;
    bool m_stopFxRequested = false;

    /// <summary>
    /// Cleared after the retreat text is shown once. Initialize does not reset it, so a reused
    /// instance shows the text only on its first retreat.
    /// </summary>
    bool m_displayAirUnitText = true;
    /******************************************
        METHODS
    ******************************************/
    public List<Vector3> BezierTrajectory
    {
        get { return m_bezierAttackTrajectory; }
        set { m_bezierAttackTrajectory = value; }
    }

    public List<Vector3> KeyPoints
    {
        get { return m_keyAttackPoints; }
        // Replacing the list after Initialize changes the Count that UpdateMovement checks, while
        // the Bezier path stays built from the old points.
        set { m_keyAttackPoints = value; }
    }

    public float Ratio
    {
        // During WaitStart this also counts the wait against HalfSectionDuration, and it is
        // clamped to 1 when movement ends.
        get { return m_ratio; }
    }

    /// <summary>
    /// Must be called before Update. It allocates fresh key point and trajectory lists, so a
    /// repeated call discards the previous path. The bombing flag both selects the bombing builders
    /// and marks the unit as a bomber for the effects.
    /// </summary>
    public void Initialize(GameObject airUnitObject, AirSplineType splineType, Vector3 currentSelectedStackPosition, Vector3 currentTargetStackPosition, bool reverseSpline, AirUnitSplineParameters airUnitSplineParameters, float waitTime, GameRules.AirUnitResult airUnitResult, bool bombing)
    {
        m_bezierAttackTrajectory = new List<Vector3>();
        m_keyAttackPoints = new List<Vector3>();

        m_currentSelectedStackPosition = currentSelectedStackPosition;
        m_currentTargetStackPosition = currentTargetStackPosition;
        m_airUnitSplineParameters = airUnitSplineParameters;
        m_airUnitObject = airUnitObject;
        m_reverseSpline = reverseSpline;
        m_airSplineType = splineType;
        m_reverseSplineModifier = m_reverseSpline ? -1 : 1;
        m_waitTime = waitTime;
        m_airUnitResult = airUnitResult;

        //States
        m_dcaPlayed = false;
        m_destructionPlayed = false;
        m_hitPlayed = false;
        m_shootPlayed = false;
        m_shootBombPlayed = false;
        m_bomberDropBombPlayed = false;
        m_fighterDropBombPlayed = false;

        m_fadeOutRequested = false;
        m_stopFxRequested = false;

        m_isBomber = bombing;

        // Every builder adds exactly three key points, which the indexing of points 0 and 1 below
        // relies on.
        if(m_airSplineType == AirSplineType.AttackOk)
        {
            if(bombing == true)
            {
                GenerateAttackSpline_bombing();
            }
            else
            {
                GenerateAttackSpline();
            }
            
        }
        else if (m_airSplineType == AirSplineType.Retreat)
        {
            if (bombing == true)
            {
                GenerateRetreatSpline_bombing();
            }
            else
            {
                GenerateRetreatSpline();
            }
        }
        else if (m_airSplineType == AirSplineType.Destroyed)
        {
            if (bombing == true)
            {
                GenerateDestroySpline_bombing();
            }
            else
            {
                GenerateDestroySpline();
            }
        }
        
        // The starting height is a fixed 50, not m_startHeight. The height curve takes over once
        // movement starts, and the position lerp in UpdateMovement eases the object from here
        // toward it.
        float height = 50;
        m_airUnitObject.transform.position = new Vector3(m_keyAttackPoints[0].x, height, m_keyAttackPoints[0].z);
        // Points the object from the first key point toward the second so it starts facing along
        // the approach.
        Quaternion rotation = Quaternion.LookRotation(m_keyAttackPoints[1] - m_keyAttackPoints[0]);
        m_airUnitObject.transform.rotation = rotation;
        m_airCombatState = AirCombatState.WaitStart;
    }

    /// <summary>
    /// Called once from Update when the wait ends, so the flight begins at ratio 0 on section 1.
    /// The effect manager is looked up here rather than in Initialize, so every effect call before
    /// this point is skipped by its null check.
    /// </summary>
    void StartMovement()
    {
        m_airCombatState = AirCombatState.MovementStarted;
        m_time = 0f;
        m_ratio = 0f;
        m_bezierIndex = 1;

        UnitStack unitStack = m_airUnitObject.GetComponent<UnitStack>();
        if (unitStack != null)
        {
            StackGraphic stackGraphic = unitStack.m_graphicStack.GetComponent<StackGraphic>();
            if (stackGraphic != null && stackGraphic.m_effect != null)
            {
                stackGraphic.InitializeFxAirUnit(m_isBomber);
                m_effectManager = stackGraphic.m_effect.GetComponent<EffectManager>();
                if (m_effectManager != null)
                {
                    m_effectManager.AccelerationTurn = true;
                    m_effectManager.PlayAcceleration(true);
                }
            }
        }
    }

    /// <summary>
    /// The three state blocks are plain ifs, not else-ifs. When StartMovement runs, the movement
    /// block also runs in the same frame, and when UpdateMovement sets MovementEnded, the
    /// effect-stop block runs in that frame too.
    /// </summary>
    public void Update()
    {
        if (m_airCombatState == AirCombatState.WaitStart)
        {
            m_time += Time.deltaTime;
            m_ratio = m_time / m_airUnitSplineParameters.HalfSectionDuration;
            if (m_time > m_waitTime)
            {
                StartMovement();
            }
        }

        if (m_airCombatState == AirCombatState.MovementStarted)
        {
            m_time += Time.deltaTime;
            m_ratio = m_time / m_airUnitSplineParameters.HalfSectionDuration;
            UpdateMovement();
            UpdateParticleFeedback();
            UpdateDCAShoot();
        }

        if (m_airCombatState == AirCombatState.MovementEnded)
        {
            // Stops the looping hit effects once, after the path ends.
            if (m_stopFxRequested == false)
            {

                if (m_effectManager != null)
                {
                    m_effectManager.StopFx(FxType.HitFatalPlane);
                    m_effectManager.StopFx(FxType.HitPlane);
                }
                m_stopFxRequested = true;
            }
        }

        // Fades all sounds once, when the ratio passes 0.75. Because the end of movement clamps
        // the ratio to 1, this fires by the last frame at the latest whenever an effect manager
        // exists.
        if (m_effectManager != null && m_fadeOutRequested == false)
        {
            if (m_ratio > 0.75f)
            {
                m_effectManager.FadeOutAllSounds();
                m_fadeOutRequested = true;
            }
        }
    }

    /// <summary>
    /// Both checks share one threshold, so anti-air fire and hit feedback start on the same frame.
    /// Anti-air needs at least one DCA shot in the result. The hit is fatal when total PV loss
    /// reaches the initial PV or the path is Destroyed, plain when any PV was lost, and absent
    /// otherwise.
    /// </summary>
    public void UpdateDCAShoot()
    {
        if (m_ratio > m_airUnitSplineParameters.m_dcaShootStartTiming && m_dcaPlayed == false)
        {

            if (m_airUnitResult.m_numberFireDCA > 0 && m_effectManager != null)
            {
                m_effectManager.PlayFx(FxType.DcaPlane, -1, "Fire/WAV/AntiAir");
            }

            m_dcaPlayed = true;
        }

        if (m_ratio > m_airUnitSplineParameters.m_dcaShootStartTiming && m_hitPlayed == false)
        {
            if (m_effectManager != null && (m_airUnitResult.m_totalPvLoss >= m_airUnitResult.m_initialPv || m_airSplineType == AirSplineType.Destroyed))
            {
                m_effectManager.PlayFx(FxType.HitFatalPlane, -1, string.Empty);
            }
            else if (m_effectManager != null && m_airUnitResult.m_totalPvLoss > 0)
            {
                m_effectManager.PlayFx(FxType.HitPlane, -1, string.Empty);
            }

            m_hitPlayed = true;

            // The floating text shows whether or not a hit effect played. It appears above the
            // target stack at half the plane's current height, so a plane at y 40 puts it at y 20.
            Vector3 hitPosition = m_currentTargetStackPosition;
            hitPosition.y = m_airUnitObject.gameObject.transform.position.y;
            hitPosition.y /= 2.0f;
            WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRAAUM003"), string.Empty, hitPosition, Color.white, false);
        }
    }

    /// <summary>
    /// Only AttackOk and Destroyed paths have effects here. Each effect fires on the first frame
    /// the ratio exceeds its timing, guarded by its own flag.
    /// </summary>
    public void UpdateParticleFeedback()
    {
        if(m_airSplineType == AirSplineType.AttackOk)
        {
            if(m_ratio > m_airUnitSplineParameters.m_airUnitShootTiming && m_shootPlayed == false && m_isBomber == false && m_effectManager != null)
            {
                m_shootPlayed = true;

                m_effectManager.PlayFx(FxType.FirePlane, -1, string.Empty);

                string sSound = "AirUnits/SFX_WAB_Avion_Chasseur_Mitrailleuse_V" + UnityEngine.Random.Range(1, 2).ToString();
                m_effectManager.PlaySound(m_effectManager.GetAudioSourceFx(), sSound, 1f, 0.1f);
            }

            // Unlike the other AttackOk effects, this impact fires for fighters and bombers alike
            // and needs no effect manager. Only the resource name and the sound differ between
            // them.
            if(m_ratio > m_airUnitSplineParameters.m_airUnitShootBombTiming && m_shootBombPlayed == false)
            {
                m_shootBombPlayed = true;

                // Impact prefabs are loaded from a folder named after the current battle.
                string battle = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;

                Object go = null;

                if(m_isBomber == false)
                {
                    go = ResourceManager.Instance.LoadResource(battle + "/FX/Effects/", "Bomb_Impact");

                    string sSound = "AirUnits/SFX_WAB_Avion_Chasseur_Explo_Bombe_V" + UnityEngine.Random.Range(1, 2).ToString();
                    if (m_effectManager != null)
                    {
                        m_effectManager.PlaySound(m_effectManager.GetAudioSourceFx(), sSound, 1f, 0.1f);
                    }
                }
                else
                {
                    go = ResourceManager.Instance.LoadResource(battle + "/FX/Effects/", "Zone_Bombing");
                    string sSound = "AirUnits/SFX_WAB_Avion_Bombardier_Bombe_Explo_V" + UnityEngine.Random.Range(1, 2).ToString();
                    if (m_effectManager != null)
                    {
                        m_effectManager.PlaySound(m_effectManager.GetAudioSourceFx(), sSound, 1f, 0.1f);
                    }
                }

                if(go != null)
                {
                    m_groundHitParticle = GameObject.Instantiate(go) as GameObject;
                    if(m_groundHitParticle != null)
                    {
                        m_groundHitParticle.transform.position = m_currentTargetStackPosition;

                        // Each axis is offset by a random fraction in [-1, 1] of the matching
                        // m_randomGroundBombing component. With (5, 0, 5), the impact lands up to
                        // 5 units off in x and z and stays at the target's height.
                        Vector3 randomPositionOffset = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f) * m_airUnitSplineParameters.m_randomGroundBombing.x, UnityEngine.Random.Range(-1.0f, 1.0f) * m_airUnitSplineParameters.m_randomGroundBombing.y, UnityEngine.Random.Range(-1.0f, 1.0f) * m_airUnitSplineParameters.m_randomGroundBombing.z);
                        m_groundHitParticle.transform.position += randomPositionOffset;
                    }
                }

                if (m_groundHitParticle != null)
                {
                    UnityHelper.ParticleCorrectBugPosition(m_groundHitParticle);

                    ParticleSystem particleSystem = m_groundHitParticle.GetComponent<ParticleSystem>();
                    particleSystem.Play();
                }
            }

            // Bomber-only drop effect with its falling-bomb sound; it needs the effect manager.
            if (m_ratio > m_airUnitSplineParameters.m_airUnitBomberDropBombTiming && m_isBomber == true && m_bomberDropBombPlayed == false && m_effectManager != null)
            {
                m_bomberDropBombPlayed = true;

                m_effectManager.PlayFx(FxType.BomberDropBomb, -1, string.Empty);

                string sSound = "AirUnits/SFX_WAB_Avion_Bombardier_Bombe_Chute_V" + UnityEngine.Random.Range(1, 2).ToString();
                m_effectManager.PlaySound(m_effectManager.GetAudioSourceFx(), sSound, 1f, 0.1f);
            }

            // Fighter-only drop effect, with no sound.
            if (m_ratio > m_airUnitSplineParameters.m_airUnitFighterDropBombTiming && m_isBomber == false && m_fighterDropBombPlayed == false && m_effectManager != null)
            {
                m_fighterDropBombPlayed = true;

                m_effectManager.PlayFx(FxType.FighterDropBomb, -1, string.Empty);
            }
        }
        else if (m_airSplineType == AirSplineType.Destroyed)
        {
            // Plays the explosion sound and effect once, then calls DestroyCurrentBakedMesh with
            // null, whereas the end of movement passes the air unit object instead.
            if (m_ratio > m_airUnitSplineParameters.m_airUnitDestroyTiming && m_destructionPlayed == false)
            {
                m_destructionPlayed = true;

                string sSound = "AirUnits/SFX_WAB_Plane_Explo_V" + UnityEngine.Random.Range(1, 2).ToString();
                if (m_effectManager != null)
                {
                    m_effectManager.PlaySound(m_effectManager.GetAudioSourceFx(), sSound, 1f, 0.1f);

                    m_effectManager.PlayFx(FxType.DestroyPlane, -1, string.Empty);
                }

                UnitStack unitStack = m_airUnitObject.GetComponent<UnitStack>();
                if (unitStack != null)
                {
                    StackGraphic stackGraphic = unitStack.m_graphicStack.GetComponent<StackGraphic>();
                    if (stackGraphic != null)
                    {
                        stackGraphic.DestroyCurrentBakedMesh(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Polled by the caller; true from the frame the last section is completed onward.
    /// </summary>
    public bool HasMovementEnded()
    {
        return m_airCombatState == AirCombatState.MovementEnded;
    }

    /// <summary>
    /// Runs every frame while MovementStarted. It first handles the section boundary, then shows
    /// the retreat text if due, then moves the object toward the sampled path point and turns it
    /// along this frame's actual displacement.
    /// </summary>
    public void UpdateMovement()
    {
        if (m_airUnitObject == null)
        {
            return;
        }
        // Saved before moving so the heading can be taken from this frame's displacement.
        m_previousPosition = m_airUnitObject.transform.position;
        m_previousRotation = m_airUnitObject.transform.rotation;

        UnitStack unitStack = m_airUnitObject.GetComponent<UnitStack>();
        if (m_ratio > 1.0f)
        {
            // With three key points, Count - 2 is 1, which m_bezierIndex already equals, so this
            // branch is skipped and the flight ends the first time the ratio passes 1; only
            // section 1 is flown. With more points the overshoot carries over: ratio 1.2 becomes
            // 0.2, and m_time drops by one HalfSectionDuration to match.
            if (m_bezierIndex < m_keyAttackPoints.Count - 2)
            {
                m_ratio -= 1;
                m_time -= m_airUnitSplineParameters.HalfSectionDuration;
                m_bezierIndex = Mathf.Min(m_bezierIndex + 1, m_keyAttackPoints.Count - 1);
            }
            else
            {
                m_airCombatState = AirCombatState.MovementEnded;

                if (unitStack != null)
                {
                    StackGraphic stackGraphic = unitStack.m_graphicStack.GetComponent<StackGraphic>();
                    if (stackGraphic != null)
                    {
                        stackGraphic.DestroyCurrentBakedMesh(m_airUnitObject);
                    }
                }

                // Clamping to 1 puts this last sample exactly at the end of the section and keeps
                // the height and roll curves from being evaluated past 1.
                m_ratio = 1.0f;
            }
        }

        switch (m_airSplineType)
        {
            case AirSplineType.AttackOk:
                break;
            case AirSplineType.Retreat:
                // && binds tighter than ||. Units that cannot bomb use the retreat text timing,
                // and units that can bomb use the bombing text timing; m_displayAirUnitText limits
                // the message to once.
                if (unitStack.AirUnitLogic.CanBombing() == false && m_ratio > m_airUnitSplineParameters.m_displayRetreatTextTiming || unitStack.AirUnitLogic.CanBombing() == true && m_ratio > m_airUnitSplineParameters.m_displayBombingTextTiming)
                {
                    if (m_displayAirUnitText)
                    {
                        WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRAAUM002"), string.Empty, m_airUnitObject.transform.position, Color.white, false);

                        m_displayAirUnitText = false;
                    }
                }
                    
                break;
            case AirSplineType.Destroyed:
                break;
            default:
                break;
        }

        // Height comes from the type's curve scaled by m_startHeight and replaces the Bezier
        // point's own y. A curve value of 0.5 with a start height of 60 flies at y 30.
        float height = GetHeightAnimationCurve().Evaluate(m_ratio) * m_airUnitSplineParameters.m_startHeight;
        Vector3 targetPosition = m_bezierPathAttackTrajectory.CalculateBezierPoint(m_bezierIndex, m_ratio);
        targetPosition.y = height;
        // The object eases toward the sampled point instead of jumping. The factor deltaTime * 18
        // is 0.3 at 60 fps, closing 30% of the gap each frame. Vector3.Lerp clamps it to 1 for
        // frames longer than about 0.056 s, where the object snaps.
        m_airUnitObject.transform.position = Vector3.Lerp(m_airUnitObject.transform.position, targetPosition, Time.deltaTime * 60.0f * 0.3f);

        //Orientation
        if (m_airUnitObject.transform.position != m_previousPosition)
        {
            // The heading follows the actual displacement, which is why frames without movement
            // are skipped: that avoids a zero look direction.
            Quaternion quaternion = Quaternion.LookRotation(m_airUnitObject.transform.position - m_previousPosition);

            // The roll curve gives a fraction of 90 degrees about the local forward axis. It is
            // applied after the heading, so it banks the plane. A curve value of 0.5 banks 45
            // degrees, to the other side when the spline is reversed.
            Quaternion rotationXAxis = Quaternion.AngleAxis(m_reverseSplineModifier * 90.0f * GetRotationAnimationCurve().Evaluate(m_ratio), Vector3.forward);
            quaternion *= rotationXAxis;

            // Rotation is eased only when the target differs from the rotation at the start of the
            // frame.
            if (Quaternion.Angle(m_previousRotation, quaternion) != 0)
            {
                m_airUnitObject.transform.rotation = Quaternion.Lerp(m_airUnitObject.transform.rotation, quaternion, Time.deltaTime * 60.0f * 0.3f);
            }
        }
    }

    /// <summary>
    /// Destroys the last impact effect, if any; this is the only place this class removes it.
    /// </summary>
    public void DestroyBombParticle()
    {
        if (m_groundHitParticle != null)
        {
            GameObject.Destroy(m_groundHitParticle);
        }
    }

    /// <summary>
    /// Builds an approach that starts m_length behind the target and m_halfWidth to one side, then
    /// exits sideways on the opposite side at about the same distance. With the target level with
    /// m_startHeight, hyp is the hypotenuse of 150 and 20, about 151.3. Otherwise it also includes
    /// the height difference, because the target keeps its own y.
    /// </summary>
    void GenerateAttackSpline()
    {
        Vector3 staticDirection = m_currentTargetStackPosition - m_currentSelectedStackPosition;
        staticDirection.Normalize();
        // Crossing the flight direction with up gives a horizontal sideways axis.
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        float inverse = 1.0f;
        if (m_reverseSpline == true)
        {
            inverse = -1.0f;
        }

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth * inverse;

        float hyp = (m_currentTargetStackPosition - startPoint).magnitude;
        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        lastPoint = lastPoint + perpendicularDirection * hyp * inverse;

        // The center is placed so the curve bends through the target. Its height is forced back to
        // m_startHeight because the target's y enters the formula.
        Vector3 centerPoint = GetCenterPoint(startPoint, lastPoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;
        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        // Samples ten points for each of the three key point indices into m_bezierAttackTrajectory
        // for BezierTrajectory.
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }

    /// <summary>
    /// Uses the same start and center construction as the attack, but the exit is folded back. The
    /// raw last point mirrors the start across the approach line, then is taken 75% of the way from
    /// the sideways middle point toward it, so the plane turns away. middlePoint only shapes the
    /// center and last point and is not itself a key point.
    /// </summary>
    void GenerateRetreatSpline()
    {
        Vector3 staticDirection = m_currentTargetStackPosition - m_currentSelectedStackPosition;
        staticDirection.Normalize();
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth * m_reverseSplineModifier;

        float hyp = (m_currentTargetStackPosition - startPoint).magnitude;
        Vector3 middlePoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        middlePoint = middlePoint + perpendicularDirection * hyp * m_reverseSplineModifier;

        Vector3 centerPoint = GetCenterPoint(startPoint, middlePoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;

        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        lastPoint = lastPoint - staticDirection * m_length * 1.0f + perpendicularDirection * m_halfWidth * m_reverseSplineModifier;
        // For instance, a middle point at x 150 and a raw last point at x 20 give x 150 + 0.75 *
        // (20 - 150) = 52.5.
        lastPoint = middlePoint + 0.75f * (lastPoint - middlePoint);

        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }

    /// <summary>
    /// Works like the retreat, but the raw last point lies m_length past the target. It is also 1
    /// to 4 times m_halfWidth toward the start's side, chosen randomly per call, before the same
    /// 75% pull from the middle point, so each destroyed path ends somewhere different.
    /// </summary>
    void GenerateDestroySpline()
    {
        Vector3 staticDirection = m_currentTargetStackPosition - m_currentSelectedStackPosition;
        staticDirection.Normalize();
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth * m_reverseSplineModifier;

        float hyp = (m_currentTargetStackPosition - startPoint).magnitude;
        Vector3 middlePoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        middlePoint = middlePoint + perpendicularDirection * hyp * m_reverseSplineModifier;

        Vector3 centerPoint = GetCenterPoint(startPoint, middlePoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;

        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        float randomFactor = UnityEngine.Random.Range(1.0f, 4.0f);
        // With a random factor of 2.5, the sideways part of the raw last point is 2.5 * 20 = 50
        // units.
        lastPoint = lastPoint + staticDirection * m_length * 1.0f - randomFactor * perpendicularDirection * m_halfWidth * m_reverseSplineModifier;
        lastPoint = middlePoint + 0.75f * (lastPoint - middlePoint);

        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }

    /// <summary>
    /// Returns (8T - F - L) / 6, the point C for which a cubic Bezier with controls F, C, C, L
    /// passes through T at its midpoint, since (F + 6C + L) / 8 = T. For F (0,0,0), L (12,0,0) and
    /// T (6,0,6), this gives (6,0,8), pushed past T away from the F–L chord.
    /// </summary>
    public Vector3 GetCenterPoint(Vector3 firstPoint, Vector3 lastPoint, Vector3 targetedPoint)
    {
        Vector3 midPoint = (8f * targetedPoint - firstPoint - lastPoint) / 6f;
        return midPoint;
    }

    /// <summary>
    /// Returns null only for a spline type outside the three named ones.
    /// </summary>
    public AnimationCurve GetHeightAnimationCurve()
    {
        if(m_airSplineType == AirSplineType.AttackOk)
        {
            return m_airUnitSplineParameters.m_attackOkHeight;
        }
        else if (m_airSplineType == AirSplineType.Retreat)
        {
            return m_airUnitSplineParameters.m_retreatHeight;
        }
        else if (m_airSplineType == AirSplineType.Destroyed)
        {
            return m_airUnitSplineParameters.m_destroyedHeight;
        }

        return null;
    }

    /// <summary>
    /// Matches GetHeightAnimationCurve case by case, for the roll curves used in UpdateMovement.
    /// </summary>
    public AnimationCurve GetRotationAnimationCurve()
    {
        if (m_airSplineType == AirSplineType.AttackOk)
        {
            return m_airUnitSplineParameters.m_attackOkRotation;
        }
        else if (m_airSplineType == AirSplineType.Retreat)
        {
            return m_airUnitSplineParameters.m_retreatRotation;
        }
        else if (m_airSplineType == AirSplineType.Destroyed)
        {
            return m_airUnitSplineParameters.m_destroyedRotation;
        }

        return null;
    }

    /// <summary>
    /// Converts a delay in seconds to a ratio on section 1, the section StartMovement begins on,
    /// and returns the path point there with the path's own y rather than the height curve. A 0.5 s
    /// delay with a HalfSectionDuration of 2 gives ratio 0.25.
    /// </summary>
    public Vector3 GetStartPosition(float misileBaseDelay)
    {
        float ratio = misileBaseDelay / m_airUnitSplineParameters.HalfSectionDuration;
        Vector3 position = m_bezierPathAttackTrajectory.CalculateBezierPoint(1, ratio);

        return position;
    }

    /// <summary>
    /// Samples section 1 at the explosion timing plus randomFactorDelay, which is a ratio rather
    /// than seconds. Only the Destroyed case replaces y with the destroyed height curve, evaluated
    /// at the timing without the random delay. Retreat and AttackOk keep the path's y and use the
    /// miss timing.
    /// </summary>
    public Vector3 GetSamExplosionPosition(float randomFactorDelay)
    {
        Vector3 position = Vector3.zero;

        if (m_airSplineType == AirSplineType.Destroyed)
        {
            float height = m_airUnitSplineParameters.m_startHeight * m_airUnitSplineParameters.m_destroyedHeight.Evaluate(m_airUnitSplineParameters.m_samHitExplosionTiming);
            position = m_bezierPathAttackTrajectory.CalculateBezierPoint(1, m_airUnitSplineParameters.m_samHitExplosionTiming + randomFactorDelay);
            position.y = height;
        }
        else if (m_airSplineType == AirSplineType.Retreat)
        {
            position = m_bezierPathAttackTrajectory.CalculateBezierPoint(1, m_airUnitSplineParameters.m_samMissExplosionTiming + randomFactorDelay);
        }
        else
        {
            position = m_bezierPathAttackTrajectory.CalculateBezierPoint(1, m_airUnitSplineParameters.m_samMissExplosionTiming + randomFactorDelay);
        }
        return position;
    }

    /// <summary>
    /// Returns a duration in seconds: the explosion ratio converted to seconds, minus the missile
    /// delay. Destroyed adds lateOffset back, while the other types subtract it twice. With
    /// HalfSectionDuration 2, timing 0.5, random 0.1, delay 0.4 and lateOffset 0.1, Destroyed gives
    /// 1.2 - 0.4 + 0.1 = 0.9 and the others 1.2 - 0.4 - 0.2 = 0.6.
    /// </summary>
    public float GetSamDuration(float randomFactorDelay, float missileBaseDelay, float lateOffset)
    {
        float explosionTime = 0.0f;

        if (m_airSplineType == AirSplineType.Destroyed)
        {
            explosionTime = m_airUnitSplineParameters.HalfSectionDuration * (m_airUnitSplineParameters.m_samHitExplosionTiming + randomFactorDelay);
            explosionTime -= missileBaseDelay - lateOffset;
        }
        else if (m_airSplineType == AirSplineType.Retreat)
        {
            explosionTime = m_airUnitSplineParameters.HalfSectionDuration * (m_airUnitSplineParameters.m_samMissExplosionTiming + randomFactorDelay);
            explosionTime -= missileBaseDelay + 2 * lateOffset;
        }
        else
        {
            explosionTime = m_airUnitSplineParameters.HalfSectionDuration * (m_airUnitSplineParameters.m_samMissExplosionTiming + randomFactorDelay);
            explosionTime -= missileBaseDelay + 2 * lateOffset;
        }
        return explosionTime;
    }

    /************************************************************************************************/
    /*                                          BOMBING                                             */
    /************************************************************************************************/
    void GenerateAttackSpline_bombing()
    {
        // Bombing paths ignore the two stack positions for direction. They fly roughly along -z
        // with a random x tilt of up to 0.2 before normalizing, centered on the target stack.
        Vector3 staticDirection = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0.0f, -1.0f);
        staticDirection.Normalize();
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        // This is a straight pass: the start lies m_length behind and m_halfWidth to one side, and
        // the exit lies m_length ahead and m_halfWidth to the other side, so the path crosses over
        // the target. The reverse flag is not used in this builder.
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth;

        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        lastPoint = lastPoint + staticDirection * m_length + perpendicularDirection * m_halfWidth;

        Vector3 centerPoint = GetCenterPoint(startPoint, lastPoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;
        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }

    /// <summary>
    /// Starts like the bombing attack, with the side of the start mirrored by the reverse flag. It
    /// then tilts the direction's x by 0.3 toward the reverse side before placing the exit, bending
    /// the exit off the straight line.
    /// </summary>
    void GenerateRetreatSpline_bombing()
    {
        Vector3 staticDirection = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0.0f, -1.0f);
        staticDirection.Normalize();
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth * m_reverseSplineModifier;
        // The tilted vector is not renormalized, so the exit lies further out. From (0, 0, -1),
        // its length becomes about 1.044, placing the exit about 156.6 units along it. The exit's
        // sideways offset does not use the modifier.
        staticDirection.x += 0.3f * m_reverseSplineModifier;

        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        lastPoint = lastPoint + staticDirection * m_length + perpendicularDirection * m_halfWidth;

        Vector3 centerPoint = GetCenterPoint(startPoint, lastPoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;
        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }

    /// <summary>
    /// Same as the bombing retreat but with a 0.5 tilt, so the exit swings further aside. From (0,
    /// 0, -1), the tilted vector has length about 1.118, placing the exit about 168 units along it.
    /// </summary>
    void GenerateDestroySpline_bombing()
    {
        Vector3 staticDirection = new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0.0f, -1.0f);
        staticDirection.Normalize();
        Vector3 perpendicularDirection = Vector3.Cross(staticDirection, Vector3.up);
        perpendicularDirection.Normalize();

        Vector3 startPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        startPoint = startPoint - staticDirection * m_length - perpendicularDirection * m_halfWidth * m_reverseSplineModifier;

        staticDirection.x += 0.5f * m_reverseSplineModifier;
        Vector3 lastPoint = new Vector3(m_currentTargetStackPosition.x, m_airUnitSplineParameters.m_startHeight, m_currentTargetStackPosition.z);
        lastPoint = lastPoint + staticDirection * m_length + perpendicularDirection * m_halfWidth;

        Vector3 centerPoint = GetCenterPoint(startPoint, lastPoint, m_currentTargetStackPosition);
        centerPoint.y = m_airUnitSplineParameters.m_startHeight;
        m_keyAttackPoints.Add(startPoint);
        m_keyAttackPoints.Add(centerPoint);
        m_keyAttackPoints.Add(lastPoint);

        m_bezierPathAttackTrajectory = new BezierPath();
        m_bezierPathAttackTrajectory.Interpolate(m_keyAttackPoints);
        int numControlPoint = 10;
        for (int i = 0; i < m_keyAttackPoints.Count; i++)
        {
            for (int j = 0; j < numControlPoint; j++)
            {
                m_bezierAttackTrajectory.Add(m_bezierPathAttackTrajectory.CalculateBezierPoint(i, j * (1.0f / numControlPoint)));
            }
        }
    }
}
