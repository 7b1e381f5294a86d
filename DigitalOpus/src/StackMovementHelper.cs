/*
 * Animates a unit stack, or only its selected units, along a hex path and applies the game-state
 * effects of the move. Initialize checks the input, runs the logical move through the unit
 * manager, fits a Bezier curve through the world positions of the path hexes and starts the
 * movement effects. UpdateMovement is then called repeatedly: it advances a time counter that
 * steps through path indices and, on each index change, recomputes fog and unit visibility for the
 * new hex. Once the index runs past the last hex the state becomes EndRotation, and the next call
 * runs EndMovement and sets MovementEnded. Orientation changes found at the end are gathered into
 * two dictionaries that callers read afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using GameRules;
using UnityEngine;

internal class StackMovementHelper
{
    /// <summary>
    /// Moving animates along the curve, EndRotation means the path is finished and EndMovement must
    /// still run on the next update, and MovementEnded is final.
    /// </summary>
    public enum MovementState
    {
        Moving,
        EndRotation,
        MovementEnded
    }

    /// <summary>
    /// Time units per hex; UpdateUnitMovement hard-codes the same 50 when stepping to the next path
    /// index, so the two values must change together.
    /// </summary>
    private const int m_segmentsPerCurve = 50;

    /// <summary>
    /// Initialize overwrites this with 10, so the initializer only applies if Initialize is never
    /// called.
    /// </summary>
    private int m_speedRotation = 5;

    private MovementState m_currentState;

    private StackLogic m_stackLogic;

    private GameObject m_currentSelectedStack;

    private GameObject m_currentTargetStack;

    /// <summary>
    /// Hexes from start to destination. Index 0 is the starting hex, and Initialize rejects paths
    /// with fewer than two entries.
    /// </summary>
    private List<HexagonLogic> m_hexMovementPath;

    /// <summary>
    /// Hexes whose movement border has already been updated during this move, so
    /// UpdateDisplayBorder handles each hex only once.
    /// </summary>
    private List<HexagonLogic> m_alreadyUpdate;

    private BezierPath m_beziserP;

    /// <summary>
    /// The stack actually moving. It can differ from the stack passed to Initialize when only some
    /// units move, and after a fusion EndMovement switches it to the target stack.
    /// </summary>
    public UnitStack m_unitStack;

    private HexagonLogic m_finalHex;

    /// <summary>
    /// World positions matching m_hexMovementPath index for index; the Bezier path is interpolated
    /// from them.
    /// </summary>
    private List<Vector3> m_hexPathPos;

    /// <summary>
    /// Index of the path hex the curve is currently heading from. It reaches m_hexPathPos.Count
    /// when the path is done.
    /// </summary>
    private int m_currentPosTarget;

    private Quaternion m_currentRot;

    private Vector3 m_currentPos;

    private Quaternion m_targetRot;

    private Vector3 m_targetPos;

    /// <summary>
    /// Time units gained per second. 100 gives 0.5 s per hex, and SkipAnimation raises it.
    /// </summary>
    private int m_speed;

    private Quaternion m_firstRotationTime;

    /// <summary>
    /// Progress within the current hex, counted from 0 up to 50 before the index advances.
    /// </summary>
    private float m_time;

    /// <summary>
    /// Stacks mapped to the orientation they should turn to after the move. Filled only by
    /// EndMovement.
    /// </summary>
    private Dictionary<UnitStack, MapOrientation> m_unitsRotation;

    /// <summary>
    /// Same keys as m_unitsRotation, mapped to the orientation each stack had before the turn.
    /// </summary>
    private Dictionary<UnitStack, MapOrientation> m_unitsOriginRotation;

    private List<string> m_selectedUnits;

    private MovementHeightAnimationData m_movementHeightAnimationData;

    public EffectManager m_currentEffectManager;

    public Animation m_currentAnimation;

    /// <summary>
    /// True only during the update call in which the path index advanced. It is reset at the start
    /// of every UpdateMovement.
    /// </summary>
    private bool m_switchCoordinate;

    public bool m_iaTurn;

    /// <summary>
    /// Number of zones the player faction controlled before the move; EndMovement compares against
    /// it for the border achievement.
    /// </summary>
    private int m_lastTerritoryPlayer;

    public MovementState CurrentState
    {
        get { return m_currentState; }
    }

    public StackLogic StackLogic
    {
        get { return m_stackLogic; }
    }

    public List<HexagonLogic> HexMovementPath
    {
        get { return m_hexMovementPath; }
    }

    /// <summary>
    /// Exposes the per-hex time constant.
    /// </summary>
    public int SEGMENTPERCURVE
    {
        get { return m_segmentsPerCurve; }
    }

    /// <summary>
    /// Exposes the progress within the current hex, from 0 up to 50.
    /// </summary>
    public float m_Time
    {
        get { return m_time; }
    }

    /// <summary>
    /// Returns false and leaves the state untouched if the stack or path is invalid or the logical
    /// move produced no stack. On success the animation has already started, and skipAnim only
    /// raises the speed.
    /// </summary>
    public bool Initialize(UnitStack unitstack, List<HexagonLogic> hexMovementPath, List<HexagonLogic> hexDisplayPath,
        MapOrientation previousOrientation, MovementHeightAnimationData movementHeightAnimationData, bool skipAnim,
        int pursuit = 0, bool iaTurn = false, MoveAction moveAction = null)
    {
        // A stack that is null, has no units or has no top unit cannot be moved.
        if (!unitstack || unitstack.LogicStack.Units.Count <= 0 || unitstack.LogicStack.GetStackTopUnitId() == null)
        {
            Debug.LogError("StackMovementHelper> Invalid stack ");
            return false;
        }

        // A single-hex path has no step to animate.
        if (hexMovementPath.Count <= 1)
        {
            Debug.LogError("StackMovementHelper> Invalid Movement path for stack " +
                           unitstack.LogicStack.GetStackTopUnitId().ExcelId);
            return false;
        }

        m_iaTurn = iaTurn;

        m_stackLogic = unitstack.LogicStack;
        m_currentSelectedStack =
            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[unitstack.LogicStack];
        m_hexMovementPath = hexMovementPath;
        m_movementHeightAnimationData = movementHeightAnimationData;
        // The destination hex may already hold a stack, which is kept as the fusion target for
        // EndMovement.
        if (m_hexMovementPath[m_hexMovementPath.Count - 1].StackLogic != null)
        {
            m_currentTargetStack =
                WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[
                    m_hexMovementPath[m_hexMovementPath.Count - 1].StackLogic];
        }
        else
        {
            m_currentTargetStack = null;
        }

        // With 50 units per hex, 100 units per second moves one hex every 0.5 s.
        m_speed = 100;

        m_speedRotation = 10;
        m_time = 0;

        m_unitsRotation = new Dictionary<UnitStack, MapOrientation>();
        m_unitsOriginRotation = new Dictionary<UnitStack, MapOrientation>();

        m_finalHex = m_hexMovementPath[m_hexMovementPath.Count - 1];

        m_selectedUnits = new List<string>();
        List<UnitData> units = null;
        // An empty selection means the whole stack moves.
        if (m_stackLogic.SelectedUnits.Count == 0)
        {
            units = m_stackLogic.Units;
        }
        else
        {
            units = m_stackLogic.SelectedUnits;
        }

        m_selectedUnits.AddRange(units.Select(unit => unit.ExcelId));
        foreach (UnitData data in units)
        {
            // The cost is that of the displayed path. Any moving unit whose movement points are
            // below that cost is flagged as making a strategic move.
            if (m_stackLogic.GetPathCost(hexDisplayPath) > data.m_unitImpulsionData.MovementPoints)
            {
                data.m_unitImpulsionData.HasStratMove = true;
            }
        }

        // Registers the moving unit ids with the unit manager before the logical move runs.
        WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.MovingUnits.AddRange(m_selectedUnits);
        // A supplied MoveAction goes through MoveLogicUnits, otherwise the player move path is
        // used. Both can return a different stack from the one passed in.
        if (moveAction == null)
        {
            m_unitStack =
                WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.PlayerMoveLogicUnits(
                    m_currentSelectedStack, hexMovementPath, hexDisplayPath, m_selectedUnits, pursuit);
        }
        else
        {
            m_unitStack =
                WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.MoveLogicUnits(moveAction,
                    m_currentSelectedStack, hexMovementPath, hexDisplayPath, m_selectedUnits, pursuit);
        }

        if (!m_unitStack)
        {
            Debug.LogError("StackMovementHelper> Move action error!");
            return false;
        }

        // A partial move produced a new stack. Its logic is followed from now on, and the stack
        // left behind gets its previous orientation back and is redrawn.
        if (unitstack != m_unitStack)
        {
            m_stackLogic = m_unitStack.LogicStack;
            unitstack.LogicStack.SetOrientation(previousOrientation);
            unitstack.UpdateGraphicStack(unitstack.LogicStack);
        }

        m_unitStack.BeginStackPieceMovement();
        // Hex coordinates are converted to world positions before the curve is interpolated
        // through them.
        m_hexPathPos = FromMapcoordinateToVector3();
        m_beziserP = new BezierPath();
        m_beziserP.Interpolate(m_hexPathPos);

        m_currentPosTarget = 0;
        m_alreadyUpdate = new List<HexagonLogic>();
        // Runs the border update for the starting hex at index 0.
        UpdateDisplayBorder();

        // Only the player's own moves count toward the movement meter, one unit per step, so a
        // 4-hex path adds 3.
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().IsPlayerTurn())
        {
            WBProfileManager.Instance.CurrentProfile.IncreaseAchievementMeter(
                WBProfile.WBAchievementsMeters.UnitsMovementMeters, m_hexMovementPath.Count - 1);
        }

        // Territory baseline taken before any animation, so the border gain at the end reflects
        // only this move.
        m_lastTerritoryPlayer =
            WBGameSceneManager.GetSceneManager()
                .m_scenarioManager.GetScenarioLogic()
                .GetFactionControledZone(
                    WBGameSceneManager.GetSceneManager()
                        .m_scenarioManager.GetScenarioLogic()
                        .ScenarioDatas.PlayerFaction)
                .Count;

        StartMovement();
        // SkipAnimation(10) sets the speed to 500, which is ten hexes per second.
        if (skipAnim)
        {
            SkipAnimation(10);
        }

        return true;
    }

    /// <summary>
    /// Switches the stack's effect manager into the movement state and caches it with its current
    /// animation, so UpdateMovement can spot when the animation changes and call this again.
    /// </summary>
    private void StartMovement()
    {
        if (m_unitStack != null)
        {
            m_currentEffectManager = m_unitStack.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent
                <EffectManager>();
            m_currentAnimation = m_currentEffectManager.m_animation;

            if (m_currentEffectManager != null)
            {
                m_currentEffectManager.SetState(ActionManager.ActionStates.MovementState);
                m_currentEffectManager.AccelerationTurn = true;
            }

            // The acceleration effect only plays with the 3D camera, and it is flagged visible
            // only if the stack graphic is visible and the stack is not merely Detected.
            if (!WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
            {
                m_currentEffectManager.PlayAcceleration(
                    m_unitStack.m_graphicStack.GetComponent<StackGraphic>().m_graphicStackVisible && !(m_unitStack.LogicStack.Visibility == StackVisibility.Detected)); 
            }
            
        }
    }

    /// <summary>
    /// The speed scales with the per-hex constant: the default of 10 gives 10 × 50 = 500 units per
    /// second, which is 10 hexes per second.
    /// </summary>
    public void SkipAnimation(int speed = 10)
    {
        m_speed = speed*m_segmentsPerCurve;
    }

    /// <summary>
    /// Sets the movement speed in raw time units per second, not scaled like SkipAnimation.
    /// </summary>
    public void SetSpeed(int speed, int rotationSpeed)
    {
        m_speed = speed;
        m_speedRotation = rotationSpeed;
    }

    /// <summary>
    /// True while the curve heads away from the last hex. It turns false once the index has passed
    /// the end.
    /// </summary>
    public bool IsLastMovementPortion()
    {
        return m_currentPosTarget == m_hexMovementPath.Count - 1;
    }

    public bool HasSwitchedCoordinate()
    {
        return m_switchCoordinate;
    }

    public MapCoordinate GetCurrentCoordinate()
    {
        MapCoordinate coordinate = m_hexMovementPath[m_currentPosTarget].m_gridCoordinates;
        return coordinate;
    }

    /// <summary>
    /// The index is clamped to the last hex, so looking past the end returns the destination.
    /// </summary>
    public MapCoordinate GetNextCoordinate(int nextIndex = 1)
    {
        MapCoordinate coordinate = m_hexMovementPath[Mathf.Min(m_currentPosTarget + nextIndex, m_hexMovementPath.Count - 1)].m_gridCoordinates;
        return coordinate;
    }

    public bool HasMovementEnded()
    {
        return m_currentState == MovementState.MovementEnded;
    }

    /// <summary>
    /// Drives one step of the state machine. The caller keeps calling it until HasMovementEnded
    /// returns true.
    /// </summary>
    public void UpdateMovement(bool updateFog)
    {
        // A click during the animation speeds the rest of the move to the skip speed.
        if (InputManagerUnity.Instance.InputManager.HasClicked)
        {
            SkipAnimation();
        }
        m_switchCoordinate = false;
        // Without a stack or path nothing can move, so the movement ends at once.
        if (m_unitStack == null || m_hexMovementPath == null)
        {
            m_currentState = MovementState.MovementEnded;
            m_unitStack = null;
            return;
        }

        if (m_currentState == MovementState.Moving)
        {
            if (m_unitStack != null)
            {
                EffectManager currentEffectManager =
                    m_unitStack.m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
                // The stack's effect manager can swap animations during the move; restarting keeps
                // the cached manager and its movement effects in step.
                if (currentEffectManager.m_animation != m_currentAnimation)
                {
                    StartMovement();
                }
            }
            UpdateUnitMovement();
        }
        else if (m_currentState == MovementState.EndRotation)
        {
            // EndRotation is only reached one update after the path finished, so the HUD refresh
            // and EndMovement run exactly once before the final state.
            m_unitStack.StackHud.GetComponent<StackHud>().UpdateInformations(3, false,
                false);
            EndMovement();
            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.RefreshVisibilityInformation();
            m_currentState = MovementState.MovementEnded;
        }

        // Visibility is recomputed only on the update where the stack entered a new hex; updateFog
        // controls whether the fog of war is also revealed.
        if (HasSwitchedCoordinate())
        {
            MapCoordinate coordinate = GetCurrentCoordinate();
            if (updateFog)
            {
                WBGameSceneManager.GetSceneManager()
                    .m_fogOfWar.ComputeMovementTerritoryHexagonsVisibility(m_stackLogic, coordinate);
            }

            WBGameSceneManager.GetSceneManager()
                .m_scenarioManager.GetScenarioLogic()
                .ComputeUnitImpulsionVisibility(m_stackLogic, coordinate);
            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.RefreshVisibilityInformation();
        }
        // The move sounds fade during the last stretch, before the stack arrives.
        if (IsLastMovementPortion())
        {
            m_currentEffectManager.FadeOutMoveSounds();
        }
    }

    /// <summary>
    /// Moves the stack one frame along the curve. The time counter picks the segment and its
    /// progress, the height change between hexes picks a pitch curve, and position and rotation
    /// ease toward the curve point.
    /// </summary>
    private void UpdateUnitMovement()
    {
        //Get information to move
        m_currentPos = m_unitStack.gameObject.transform.position;
        m_currentRot = m_unitStack.m_graphicStack.transform.rotation;

        // Per-frame gain is capped at 100. Only one index step is taken per frame, and any excess
        // over 50 carries into the next hex.
        m_time += Mathf.Min(m_speed*Time.deltaTime, 100);
        // For example, at speed 100 and a 0.02 s frame the gain is 2, so 25 frames cross one hex.
        if (m_time >= 50.0f)
        {
            m_time -= 50.0f;
            m_currentPosTarget++;
            if (m_currentPosTarget < m_hexPathPos.Count)
            {
                m_switchCoordinate = true;
                UpdateDisplayBorder();
            }
        }

        // The index has moved past the last hex, so the curve is done and no target is computed
        // this frame.
        if (m_currentPosTarget == m_hexPathPos.Count)
        {
            //On a fini le path
            m_currentState = MovementState.EndRotation;
            return;
        }

        // Normalized progress through the current curve piece, used for both the point and the
        // height ratio.
        float textT = m_time/50.0f;
        float heightRatio = m_beziserP.GetProgressionRatio(m_currentPosTarget, textT);
        int segmentIndex = m_beziserP.GetSegmentIndex(m_currentPosTarget, textT);

        // The flat curve is the default. The up or down curve is used when the two hexes of the
        // current segment differ in elevation.
        AnimationCurve a = m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveFlat;
        if (m_hexMovementPath.Count > segmentIndex + 1)
        {
            HexagonLogic hexLogic1 = m_hexMovementPath[segmentIndex];
            HexagonLogic hexLogic2 = m_hexMovementPath[segmentIndex + 1];
            if (hexLogic1.m_elevation > hexLogic2.m_elevation)
            {
                a = m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveDown;
            }
            else if (hexLogic1.m_elevation < hexLogic2.m_elevation)
            {
                a = m_movementHeightAnimationData.m_vehiculeRotationAnimationCurveUp;
            }
        }

        // The evaluated curve value is turned into a pitch angle about the local X axis and
        // applied on top of the heading.
        float heightEval = a.Evaluate(heightRatio);
        float angle = WBMath.Lerp(heightEval, 0.5f, 1.5f, 90.0f, -90.0f);
        Quaternion addRotation = Quaternion.AngleAxis(angle, Vector3.right);

        m_targetPos = m_beziserP.CalculateBezierPoint(m_currentPosTarget, textT);
        Vector3 tangent = m_targetPos - m_currentPos;
        // Dropping the vertical part keeps the heading a pure yaw, so slope tilt comes only from
        // addRotation.
        tangent.y = 0;
        m_targetRot = Quaternion.LookRotation(tangent)*addRotation;

        // Quaternion.Lerp clamps its factor to 1, so at high speeds the stack snaps straight to
        // the target rotation.
        if (Quaternion.Angle(m_currentRot, m_targetRot) != 0)
        {
            m_unitStack.m_graphicStack.transform.rotation = Quaternion.Lerp(m_unitStack.m_graphicStack.transform.rotation,
                m_targetRot, m_speedRotation*m_speed*Time.deltaTime);
        }

        // The factor is deltaTime × 18: at 60 fps it closes about 30% of the remaining gap each
        // frame, so the stack trails slightly behind the curve point.
        m_unitStack.gameObject.transform.position = Vector3.Lerp(m_unitStack.gameObject.transform.position, m_targetPos,
            Time.deltaTime*60.0f*30.0f/100.0f);
    }

    /// <summary>
    /// Builds one world position per path hex, in path order.
    /// </summary>
    private List<Vector3> FromMapcoordinateToVector3()
    {
        List<Vector3> hexPosPath = new List<Vector3>();
        foreach (HexagonLogic logic in m_hexMovementPath)
        {
            hexPosPath.Add(
                WBGameSceneManager.GetSceneManager()
                    .m_mapManager.GetWorldPositionFromGridCoordinates(logic.m_gridCoordinates));
        }
        return hexPosPath;
    }

    /// <summary>
    /// Finishes the move: it snaps the stack to the destination, merges it into the target stack on
    /// fusion, sets orientations, reveals enemies whose zone of control covers the destination and
    /// updates effects and the border achievement.
    /// </summary>
    private void EndMovement()
    {
        MapOrientation tmpMapOrientation;
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        m_unitStack.EndStackPieceMovement();
        m_stackLogic.ClearAvailable();
        // Snaps to the exact centre of the final hex, since the eased position may still lag
        // behind the curve end.
        m_unitStack.gameObject.transform.position =
            WBGameSceneManager.GetSceneManager()
                .m_mapManager.GetWorldPositionFromGridCoordinates(m_hexMovementPath[m_hexMovementPath.Count - 1].m_gridCoordinates);

        // Fusion: the moving stack's graphic is removed and destroyed, and the stack already on
        // the destination becomes m_unitStack and is refreshed.
        if (m_unitStack.Fusion)
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT023");

            WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.RemoveStack(m_unitStack);
            m_currentSelectedStack = m_currentTargetStack;
            m_unitStack.Destroy();
            m_unitStack = m_currentTargetStack.GetComponent<UnitStack>();

            m_unitStack.UpdateUnitStack();
            m_unitStack.LogicStack.UpdateZoc();
            m_unitStack.LogicStack.SetOrientation(m_unitStack.LogicStack.GetOrientation());
            m_currentTargetStack.GetComponent<UnitStack>().LogicStack.ResetSelectedUnits();
            m_currentTargetStack.GetComponent<UnitStack>().UpdateUnitStack(false);
            m_currentTargetStack.GetComponent<UnitStack>()
                .StackHud.GetComponent<StackHud>()
                .UpdateInformations(3, false, false);

            // Only a stack whose surroundings call for a different orientation is recorded, keyed
            // by the merged stack.
            tmpMapOrientation =
                m_unitStack.LogicStack.GetOrientationFromSurrounding(m_unitStack.LogicStack.GetOrientation());
            if (m_unitStack.LogicStack.GetOrientation() != tmpMapOrientation)
            {
                m_unitsOriginRotation.Add(m_unitStack, m_unitStack.LogicStack.GetOrientation());
                m_unitsRotation.Add(m_unitStack, tmpMapOrientation);
            }
        }
        else
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT023");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT024");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT025");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT026");
            // Without fusion the stack faces the direction of the last path step.
            m_unitStack.LogicStack.SetOrientation(ScenarioLogic.GetMoveOrientation(m_hexMovementPath,
                m_hexMovementPath.Count - 1));
            m_stackLogic.UpdateZoc();

            tmpMapOrientation = m_stackLogic.GetOrientationFromSurrounding(m_stackLogic.GetOrientation());
            if (m_stackLogic.GetOrientation() != tmpMapOrientation)
            {
                m_unitsOriginRotation.Add(m_unitStack, m_stackLogic.GetOrientation());
                m_unitsRotation.Add(m_unitStack, tmpMapOrientation);
            }
        }

        UnitManager unitManager = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager;
        List<StackLogic> listOfStackZocEnemy;
        // The enemy zone-of-control list on the final hex is chosen by faction: red owners for a
        // blue stack, blue owners otherwise.
        if (m_stackLogic.GetStackFaction() == ScenarioConstants.Faction.Blue)
        {
            listOfStackZocEnemy = m_finalHex.stackLogicZocOwnerRed;
        }
        else
        {
            listOfStackZocEnemy = m_finalHex.stackLogicZocOwnerBlue;
        }

        // Each enemy stack projecting its zone of control onto the destination becomes Identified.
        // Its turn is recorded only if its surroundings call for a new orientation.
        foreach (StackLogic opponentStackLogic in listOfStackZocEnemy)
        {
            opponentStackLogic.Visibility = StackVisibility.Identified;
            tmpMapOrientation = opponentStackLogic.GetOrientationFromSurrounding(opponentStackLogic.GetOrientation());
            if (opponentStackLogic.GetOrientation() != tmpMapOrientation)
            {
                m_unitsOriginRotation.Add(unitManager.UnitStacks[opponentStackLogic].GetComponent<UnitStack>(),
                    opponentStackLogic.GetOrientation());
                m_unitsRotation.Add(unitManager.UnitStacks[opponentStackLogic].GetComponent<UnitStack>(),
                    tmpMapOrientation);
            }
            else
            {
                continue;
            }
        }
        scenarioLogic.ComputeEnemyUnitsVisibility(m_iaTurn);

        m_currentEffectManager.StopMoveAndIdleEffect();
        m_currentEffectManager.PlayAnimOnce("Idle");

        // Only a gain in player-controlled zones counts; a loss is clamped to 0, so 12 before and
        // 10 after adds nothing.
        int currentNbTerritory = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetFactionControledZone(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.PlayerFaction).Count;
        WBProfileManager.Instance.CurrentProfile.IncreaseAchievementMeter(WBProfile.WBAchievementsMeters.BordersExtended, System.Math.Max(currentNbTerritory - m_lastTerritoryPlayer, 0));
    }

    /// <summary>
    /// Runs the movement border logic for the current path hex with the orientation of the step
    /// that enters it, then redraws the controlled-zone border.
    /// </summary>
    private void UpdateDisplayBorder()
    {
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        // The index can reach Count at the end of the path, where there is no hex to update.
        if (m_currentPosTarget >= m_hexMovementPath.Count)
        {
            return;
        }

        if (!m_alreadyUpdate.Contains(m_hexMovementPath[m_currentPosTarget]))
        {
            scenarioLogic.UpdateMovementBorder(m_stackLogic, m_hexMovementPath[m_currentPosTarget],
                ScenarioLogic.GetMoveOrientation(m_hexMovementPath, m_currentPosTarget));
            m_alreadyUpdate.Add(m_hexMovementPath[m_currentPosTarget]);
        }

        // The zone border is redrawn even when this hex was already handled.
        WBGameSceneManager.GetSceneManager().m_controledZoneBorder.UpdateZoneBorder();
    }

    /// <summary>
    /// Stacks to turn after the move, with their target orientations. It is empty until EndMovement
    /// has run.
    /// </summary>
    public Dictionary<UnitStack, MapOrientation> GetUnitToRotate()
    {
        return m_unitsRotation;
    }

    /// <summary>
    /// The orientation each stack in GetUnitToRotate had before turning.
    /// </summary>
    public Dictionary<UnitStack, MapOrientation> GetUnitOriginToRotate()
    {
        return m_unitsOriginRotation;
    }
}
