/*
 * Drives a Unity camera through two states. In the Journal state the transform is interpolated
 * between poses taken from CameraData along an AnimationCurve. In the Ingame state zoom, drag
 * translation and rotation are applied each frame from InputManagerUnity input, and
 * RefreshProjectedPos runs first so that ProjectedTransform marks the ground point at screen
 * centre; zoom blending, bounds clamping and the rotation pivot all rely on it. Zoom is a 0..1
 * ratio that blends a Min and a Max CameraProfile, chosen from the 2D or 3D pair by Use2DProfiles,
 * and SwitchOrtho flips that pair behind a fade panel. Initialize must run first, because Update
 * does nothing until m_initialized is set and CameraTransform and the bounds are assigned there.
 */
using UnityEngine;
using GameRules;

public class IngameCameraController : MonoBehaviour
{
	/// <summary>
	/// Selects what Update runs: Journal only advances UpdateIntroInterpolation, while Ingame runs
	/// the input-driven UpdateIngame.
	/// </summary>
	public enum IngameCameraState
	{
		Journal,
		Ingame,
	}
	
    /// <summary>
    /// One end of a zoom range. Blend interpolates Height, RotationX, FOV, Near and Far between a
    /// Min and a Max profile. IsOrtho and the three Allow flags are read only from the Min profile
    /// of the active pair.
    /// </summary>
    [System.Serializable]
    public class CameraProfile
    {
        public bool IsOrtho;
        /// <summary>
        /// Distance from ProjectedTransform at which Blend places the camera, measured along the
        /// current camera-to-focus direction.
        /// </summary>
        public float Height = 5.0f;
        public float RotationX = 90.0f;
        /// <summary>
        /// Blend writes the interpolated value to both fieldOfView and orthographicSize, so for an
        /// orthographic profile it acts as the half-height of the view.
        /// </summary>
        public float FOV = 20.0f;
        public float Near = 30.0f;
        public float Far = 1500.0f;

        public bool AllowTranslation = true;
        public bool AllowRotation = true;
        public bool AllowZoom = true;
    }
    public CameraProfile CameraProfile3DMin = new CameraProfile();
    public CameraProfile CameraProfile3DMax = new CameraProfile();
    public CameraProfile CameraProfile2DMin = new CameraProfile();
    public CameraProfile CameraProfile2DMax = new CameraProfile();
    /// <summary>
    /// Zoom ratio currently applied through PrepareBlend: 0 gives the Min profile and 1 gives the
    /// Max profile.
    /// </summary>
    [SerializeField]
    private float m_currentProfileLerp = 0.1f;
    /// <summary>
    /// Value that m_currentProfileLerp eases toward under wheel or pinch input. It is clamped to
    /// 0..1 when input changes it.
    /// </summary>
    [SerializeField]
    private float m_targetProfileLerp = 0.1f;
    
    public GameObject m_2DLight;
    public GameObject m_3DLight;

    /// <summary>
    /// Moved each ingame frame to the point where the screen-centre ray meets the y = 0 plane.
    /// Bounds are checked against this ground point, not against the camera position.
    /// </summary>
    public Transform ProjectedTransform;
    
    private IngameCameraState m_currentCameraState;
    public IngameCameraState CurrentCameraState
	{
		get { return m_currentCameraState; }
		set { m_currentCameraState = value;}
	}
    
    /// <summary>
    /// Elapsed time of the current intro interpolation. It is reset by StartIntroTransition and
    /// advanced in UpdateIntroInterpolation.
    /// </summary>
    private float m_currentTime;
    
    private float m_currentInterpolationDuration;
    private AnimationCurve m_currentCurve;
    private Vector3 m_currentInterpolationTargetTransformPosition;
    private Quaternion m_currentInterpolationTargetTransformRotation;
    /// <summary>
    /// Pose captured when StartIntroTransition is called. It serves as the fixed start of the
    /// interpolation, so later moves of the transform do not shift the path.
    /// </summary>
    private Vector3 m_startingInterpolationTransformPosition;
    private Quaternion m_startingInterpolationTransformRotation;

    /// <summary>
    /// When set, Update leaves the Journal state for Ingame as soon as no interpolation is in
    /// progress.
    /// </summary>
    private bool m_toIngameScenarioRequested = false;
    private bool m_interpolationInProgress = false;
	public bool InterpolationInProgress
	{
		get { return m_interpolationInProgress; }
	}

    /// <summary>
    /// Camera position, computed in Initialize, that centres the chosen map hexagon.
    /// StartIngameToScenarioTransition uses it as its destination.
    /// </summary>
    private Vector3 m_cameraStartPositionScenario;
    
    /// <summary>
    /// Saved ingame pose. SetIngameCameraPositionInstant, Restore2DPosition and
    /// StartJournalToScenarioTransition return the camera to it.
    /// </summary>
    private Vector3 m_cameraOldPositionScenario;
    
    private Quaternion m_cameraOldRotationScenario;

    /// <summary>
    /// Horizontal plane through the origin. Screen and viewport rays are cast onto it to find
    /// ground points.
    /// </summary>
    private Plane ReferencePlane = new Plane(Vector3.up, Vector3.zero);

    /// <summary>
    /// Corners of the allowed ground area, checked on x and z only. If either is null, that side is
    /// unbounded.
    /// </summary>
    private Transform PosMin;
    private Transform PosMax;


    public float CurrentProfileLerp
    {
        get { return m_currentProfileLerp; }
    }

    
    #region translationVariables
    [System.Serializable]
    public class CameraTranslationParams
    {
        public float CameraSpeed   = 1.0f;
        public float TargetBlendFactor   = 7.0f;
        /// <summary>
        /// Decay rate of drag inertia. At 60 fps with the default of 2, Time.deltaTime * 2 is about
        /// 0.033, so the coasting delta loses roughly 3.3% per frame.
        /// </summary>
        public float CameraSpeedDamp = 2.0f;
        public float CameraVelocitySlowing = 8.0f;
        public float CameraVelocityFactor = 5.0f;
    }
    public CameraTranslationParams cameraTranslationParams = new CameraTranslationParams();

    /// <summary>
    /// Runtime translation state: a timed blend or follow target, the drag anchor points and the
    /// last drag delta used for coasting.
    /// </summary>
    class CameraTranslationVars
    {
        public bool IsBlendingToTarget;
        public float BlendingFloatTotalTime;
        public float BlendingCurrentTime;
        public GameObject FollowObject;
        /// <summary>
        /// Counts consecutive drag frames in which the camera moved less than
        /// MIN_DISTANCE_BETWEEN_VECTOR.
        /// </summary>
        public int frameCount;
        /// <summary>
        /// Last per-frame camera displacement from dragging. After release it is reused and damped
        /// to give inertia.
        /// </summary>
        public Vector3 LastDragDelta = Vector3.zero;
        public Vector3 BlendTargetPos = Vector3.zero;
        public Vector2 TargetScreenOffset = Vector2.zero;
        public Vector3 OriginPosition = Vector3.zero;
        public Vector3 PreviousDragPos = Vector3.zero;
        /// <summary>
        /// Ground point under the pointer when the drag began. Vector3.zero means no anchor has
        /// been taken yet.
        /// </summary>
        public Vector3 ReferenceClicPoint = Vector3.zero;
        /// <summary>
        /// Camera position when the drag anchor was taken. CameraFollowClick measures all later
        /// movement against it.
        /// </summary>
        public Vector3 ReferenceCameraPoint = Vector3.zero;
        public CameraTranslationVars()
        {

        }
    }
    CameraTranslationVars cameraTranslationVars = new CameraTranslationVars();
    #endregion

    #region rotationVariables
    [System.Serializable]
    public class CameraRotationParams
    {
        /// <summary>
        /// TargetBlendSpeed is the per-second angle step of the automatic return to yaw 0.
        /// TargetLerpSpeed is the decay rate of rotation inertia after input stops.
        /// </summary>
        public float TargetBlendSpeed = 1.0f;
        public float TargetLerpSpeed = 1.0f;
    }
    public CameraRotationParams cameraRotationParams = new CameraRotationParams();

    /// <summary>
    /// Keeps the last applied rotation angle and pivot so that rotation can continue and fade out
    /// after the gesture ends.
    /// </summary>
    class CameraRotationVars
    {
        public bool IsBlendingToTarget;
        public Vector2 LastRotatePos = Vector2.zero;
        public float LastRotateAngle;
        public CameraRotationVars()
        {

        }
    }
    CameraRotationVars cameraRotationVars = new CameraRotationVars();
    #endregion
    
    #region zoomVariables
    [System.Serializable]
    public class CameraZoomParams
    {
        public float ZoomSpeed = 0.25f;
        public float ZoomBlendSpeed = 1f;
    }
    public CameraZoomParams cameraZoomParams = new CameraZoomParams();

    /// <summary>
    /// Timed zoom blend set by SetZoomTarget. While it is active it takes priority over user zoom
    /// input in UpdateCameraZoom.
    /// </summary>
    class CameraZoomVars
    {
        public bool IsBlendingZoomToTarget;
        public float BlendingZoomFloatTotalTime;
        public float BlendingZoomCurrentTime;
        public float OriginProfileLerp;
        public float TargetProfileLerp;
        public CameraZoomVars()
        {

        }
    }
    CameraZoomVars cameraZoomVars = new CameraZoomVars();
    #endregion

    private Vector3 m_cameraOldPositionCombat;
    private Quaternion m_cameraOldRotationCombat;
    
    
    /// <summary>
    /// OnCamera2D and OnCamera3D are raised by SwitchOrtho after the projection changes.
    /// OnCameraRotate receives the pivot point and angle of each rotation step.
    /// </summary>
    public event System.Action OnCamera2D;
    public event System.Action OnCamera3D;
    public event System.Action<Vector3, float> OnCameraRotate;

    /// <summary>
    /// Gates only user dragging. Timed blends, follow and inertia still move the camera while it is
    /// false.
    /// </summary>
    private bool m_translationEnabled = true;
    public bool TranslationEnabled
    {
        get { return m_translationEnabled; }
        set
        {
            m_translationEnabled = value;
        }
    }
    /// <summary>
    /// Gates only the rotation gesture. Automatic blending to yaw 0 and rotation inertia still run
    /// while it is false.
    /// </summary>
    private bool m_rotationEnabled = true;
    public bool RotationEnabled
    {
        get { return m_rotationEnabled; }
        set
        {
            m_rotationEnabled = value;
        }
    }
    /// <summary>
    /// Gates only new zoom input. The current ratio still eases toward the existing target while it
    /// is false.
    /// </summary>
    private bool m_zoomEnabled = true;
    public bool ZoomEnabled
    {
        get { return m_zoomEnabled; }
        set
        {
            m_zoomEnabled = value;
        }
    }

    /// <summary>
    /// Extra per-frame smoothing in follow mode. At 60 fps, 15 * 0.0167 is about 0.25, so the
    /// camera covers about a quarter of the remaining gap each frame.
    /// </summary>
    [SerializeField]
    private float m_automaticTransitionSmoothFactor = 15f;


    /// <summary>
    /// Found by tag in Initialize. Blend hides whichever of these face the camera's current yaw.
    /// </summary>
    GameObject m_southWall;
    GameObject m_northWall;
    GameObject m_westWall;
    GameObject m_estWall;


    /// <summary>
    /// Toggles each child of m_forcePointsRoot individually and leaves the root's own active state
    /// unchanged, unlike SetForcePointsVisible.
    /// </summary>
    public void SetAllForcePointActive(bool value)
    {
	    for (int i = 0; i < m_forcePointsRoot.transform.childCount; ++i)
	    {
	    	GameObject currentObject = m_forcePointsRoot.transform.GetChild(i).gameObject;
	    	if(currentObject != null)
	    	{
		        currentObject.SetActive(value);
		    }
	    }
	}

    /// <summary>
    /// Remap the zoom ratio before the near and far clip planes are lerped, so clipping can follow
    /// a different profile than height and FOV.
    /// </summary>
    public AnimationCurve m_farPlaneBlendCurve;
    public AnimationCurve m_nearPlaneBlendCurve;
    public CameraData m_cameraData;
    /// <summary>
    /// Selects the 2D or 3D profile pair. Only SwitchOrtho changes it.
    /// </summary>
    private bool Use2DProfiles = false;
    private Transform CameraTransform;
    /// <summary>
    /// Given the same rotation, projection, FOV and far plane as the main camera in Blend, but not
    /// its position or near plane.
    /// </summary>
    public GameObject[] m_additionalCameras;
    public GameObject m_forcePointsRoot;
    public GameObject m_objectivesDetailRoot;
    /// <summary>
    /// Set when the automatic rotation reaches yaw 0, so that UpdateCameraRotation clears its
    /// inertia instead of storing the final step.
    /// </summary>
    public bool m_resetCameraRotationAfterBlend = false;
    public bool m_initialized = false;
    /// <summary>
    /// Decides whether UpdateCameraTranslation writes a position this frame. It stays true after a
    /// drag so that coasting continues.
    /// </summary>
    private bool updateCamPos = false;


    public void SetForcePointsVisible(bool visibility)
    {
        m_forcePointsRoot.gameObject.SetActive(visibility);
    }

    /// <summary>
    /// Setup is done in Initialize, and Update waits for it through m_initialized.
    /// </summary>
    public void Start()
    {
    }
    public void Initialize()
    {
    	// Must be assigned before ComputeCameraPosition is called below, because that method reads
    	// CameraTransform.
    	CameraTransform = base.transform;

        PosMin = m_cameraData.CameraPosMin;
        PosMax = m_cameraData.CameraPosMax;

        // The camera is first placed at CameraInitPos so that the scenario start position below is
        // computed from rays cast from that pose.
        base.transform.position = new Vector3(m_cameraData.CameraInitPos.position.x, m_cameraData.CameraInitPos.position.y, m_cameraData.CameraInitPos.position.z);
        m_currentCameraState = IngameCameraState.Journal;
        
        // When IsEndGame_Destruction reports true, the scenario start pose is not computed and the
        // saved position fields keep their previous values.
        if(!WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().IsEndGame_Destruction())
        {
	        //Calcul the middle of the map loaded on screen
	        
	        //Check if map limits has been declared
	        //Warning : We assume that if map limits are declared they are coherent
	        MapCoordinate middleCoordinate = new MapCoordinate(0,0);
	        // Midpoint of the declared map corners, using integer division. For example, x corners
	        // 2 and 9 give (2 + 9) / 2 = 5.
	        if(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().DoesMapLimitExist())
	        {
	        	int xMiddle = (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetUpCorner().m_x + 
	        	WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetDownCorner().m_x)/2;
	        	
	        	int yMiddle = (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetUpCorner().m_y + 
	        	WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetDownCorner().m_y)/2;
	        	
	        	middleCoordinate = new MapCoordinate(xMiddle, yMiddle);
	        }
	        //Then, the position of the first visible friendly stack is used instead if there is one
	        foreach(StackLogic iterationStack in WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetStacks(StackGetterFlags.Friendly))
	        {
	        	// The first friendly stack that is not Invisible overrides the map midpoint. If
	        	// there is no such stack, the midpoint or (0,0) is used.
	        	if(iterationStack.Visibility != StackVisibility.Invisible)
	        	{
	        		middleCoordinate = iterationStack.GetCoordinates();
	        		break;
	        	}
	        }
        	GameObject centerHexagon = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(middleCoordinate);
            if (centerHexagon != null)
            {
                Vector3 centerHexagonPosition = centerHexagon.transform.position;
                // Viewport (0.5, 0.5) is screen centre, so the result puts the hexagon in the
                // middle of the view with the current rotation.
                Vector3 cameraPositionMiddleMap = ComputeCameraPosition(centerHexagonPosition, new Vector2(0.5f, 0.5f));

                m_cameraStartPositionScenario = cameraPositionMiddleMap;

                m_cameraOldPositionScenario = cameraPositionMiddleMap;
                m_cameraOldRotationScenario = base.transform.rotation;
                Debug.Log("m_cameraOldPositionScenario " + m_cameraOldPositionScenario);
            }
        }

        // After the scenario pose is computed, the camera moves to the intro start pose, and the
        // Journal state drives it from there.
        base.transform.position = new Vector3(m_cameraData.CameraStartPositionIntro.position.x, m_cameraData.CameraStartPositionIntro.position.y, m_cameraData.CameraStartPositionIntro.position.z);
        base.transform.rotation = new Quaternion(m_cameraData.CameraStartPositionIntro.rotation.x, m_cameraData.CameraStartPositionIntro.rotation.y, m_cameraData.CameraStartPositionIntro.rotation.z, m_cameraData.CameraStartPositionIntro.rotation.w);
        
        m_toIngameScenarioRequested = false;
        
        SetForcePointsVisible(false);
        m_2DLight.SetActive(false);
        m_3DLight.SetActive(true);
		
		//Add each wall to get the corresponding gameobject in the hierarchy
		m_southWall = GameObject.FindGameObjectWithTag("SouthWall");
		m_northWall = GameObject.FindGameObjectWithTag("NorthWall");
		m_westWall = GameObject.FindGameObjectWithTag("WestWall");
		m_estWall = GameObject.FindGameObjectWithTag("EstWall");

        // Set last so that Update starts only after every field above is ready.
        m_initialized = true;
    }

    /// <summary>
    /// Jumps straight to the saved ingame pose without interpolation and enables input handling.
    /// </summary>
    public void SetIngameCameraPositionInstant()
    {
        base.transform.position = m_cameraOldPositionScenario;
        base.transform.rotation = m_cameraOldRotationScenario;
        m_currentCameraState = IngameCameraState.Ingame;
    }

    /// <summary>
    /// Tests x and z with strict inequalities, so a point exactly on a PosMin or PosMax edge counts
    /// as outside. A null corner adds no constraint on its side.
    /// </summary>
    bool IsPosInCameraBounds(Vector3 pos)
    {
        bool clampedPos = true;
        if (clampedPos && PosMin)
        {
            clampedPos = false;
            if (pos.x > PosMin.position.x)
            {
                if (pos.z > PosMin.position.z)
                {
                    clampedPos = true;
                }
            }
        }
        if (clampedPos && PosMax)
        {
            clampedPos = false;
            if (pos.x < PosMax.position.x)
            {
                if (pos.z < PosMax.position.z)
                {
                    clampedPos = true;
                }
            }
        }
        return clampedPos;
    }
    /// <summary>
    /// Clamps x and z separately and reports which axes changed, passing y through. With PosMin at
    /// (0,_,0) and PosMax at (10,_,10), the point (12,3,-1) becomes (10,3,0) and both flags are
    /// true.
    /// </summary>
    Vector3 ClampPosInBounds(Vector3 pos, out bool clampedPosX, out bool clampedPosZ)
    {
        clampedPosX = false;
        clampedPosZ = false;
        Vector3 resPos = pos;
        if (PosMin)
        {
            if (resPos.x < PosMin.position.x)
            {
                clampedPosX = true;
                resPos.x = PosMin.position.x;
            }
            if (resPos.z < PosMin.position.z)
            {
                clampedPosZ = true;
                resPos.z = PosMin.position.z;
            }
        }
        if (PosMax)
        {
            if (resPos.x > PosMax.position.x)
            {
                clampedPosX = true;
                resPos.x = PosMax.position.x;
            }
            if (resPos.z > PosMax.position.z)
            {
                clampedPosZ = true;
                resPos.z = PosMax.position.z;
            }
        }
        return resPos;
    }

    /// <summary>
    /// Finds where the ray through the viewport point meets a horizontal plane at the target's
    /// height, then shifts the camera by target minus hit, keeping its rotation. If the ray hits
    /// (4,0,6) and the target is (5,0,8), the camera moves by (1,0,2). When the ray misses the
    /// plane, it logs an error and returns Vector3.zero.
    /// </summary>
    public Vector3 ComputeCameraPosition(Vector3 targetPosition, Vector2 unitPositionOnScreen)
    {
        Plane ReferenceTargetPlane = new Plane(Vector3.up, targetPosition);
        float hitDistance = 0.0f;
        //Generate the ray
        Ray ray = GetComponent<Camera>().ViewportPointToRay(unitPositionOnScreen);
        bool hitSomething = ReferenceTargetPlane.Raycast(ray, out hitDistance);

        if (hitSomething)
        {
            Vector3 offset = targetPosition - (ray.origin + (ray.direction.normalized * hitDistance));
            Vector3 targetCameraPosition = CameraTransform.position + offset;
            return targetCameraPosition;
        }
        else
        {
            Debug.LogError("IngameCameraController> ComputeCameraPosition could not find new camera position");
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Starts a timed blend from the current position toward a camera pose that shows targetPos at
    /// the given viewport point. Any follow target is cleared.
    /// </summary>
    public void SetTranslationTargetPos(Vector3 targetPos, Vector2 targetScreenOffset, float blendingDuration = 0.33f)
    {
        cameraTranslationVars.BlendTargetPos = targetPos;
        cameraTranslationVars.TargetScreenOffset = targetScreenOffset;
        cameraTranslationVars.OriginPosition = CameraTransform.position;
        cameraTranslationVars.IsBlendingToTarget = true;
        cameraTranslationVars.BlendingCurrentTime = 0f;
        cameraTranslationVars.BlendingFloatTotalTime = blendingDuration;
        cameraTranslationVars.FollowObject = null;
    }
    /// <summary>
    /// BlendTargetPos is zeroed because, while FollowObject is set, the target is recomputed every
    /// frame from the object's position.
    /// </summary>
    public void SetTranslationTargetPosFollow(GameObject followObject, float blendingDuration = 0.33f)
    {
        cameraTranslationVars.BlendTargetPos = Vector3.zero;
        cameraTranslationVars.OriginPosition = CameraTransform.position;
        cameraTranslationVars.IsBlendingToTarget = true;
        cameraTranslationVars.BlendingCurrentTime = 0f;
        cameraTranslationVars.BlendingFloatTotalTime = blendingDuration;
        cameraTranslationVars.FollowObject = followObject;
    }
	/// <summary>
	/// Acts only while following, so an ordinary target blend started by SetTranslationTargetPos is
	/// not cancelled.
	/// </summary>
	public void StopFollow()
	{
		if(cameraTranslationVars.FollowObject != null)
		{
	        cameraTranslationVars.FollowObject = null;
	        cameraTranslationVars.IsBlendingToTarget = false;
	    }
    }
    /// <summary>
    /// Does nothing when the target exactly equals the current ratio. Otherwise it starts a timed
    /// blend from the current ratio.
    /// </summary>
    public void SetZoomTarget(float targetLerp, float blendingDuration = 0.33f)
    {
        if (targetLerp != m_currentProfileLerp)
        {
            cameraZoomVars.IsBlendingZoomToTarget = true;
            cameraZoomVars.OriginProfileLerp = m_currentProfileLerp;
            cameraZoomVars.TargetProfileLerp = targetLerp;
            cameraZoomVars.BlendingZoomCurrentTime = 0f;
            cameraZoomVars.BlendingZoomFloatTotalTime = blendingDuration;
        }
    }

    bool IsTranslationBlending()
    {
        return cameraTranslationVars.IsBlendingToTarget;
    }

    void CancelTranslationBlending()
    {
        cameraTranslationVars.IsBlendingToTarget = false;
    }

    /// <summary>
    /// If the centre ray misses the plane, ProjectedTransform keeps its previous position.
    /// </summary>
    private void RefreshProjectedPos()
    {
        //Generate the ray
        Ray ray = GetComponent<Camera>().ViewportPointToRay(new Vector3(0.5f, 0.5f));
        float hitDistance = 0.0f;
        if (ReferencePlane.Raycast(ray, out hitDistance))
        {
            ProjectedTransform.position = ray.origin + hitDistance * ray.direction;
        }
    }

    /// <summary>
    /// When the projected ground point is out of bounds, the camera is shifted by the same x/z
    /// correction. This brings the focus back inside while keeping the view direction.
    /// </summary>
    void ClampPos(out bool clampedPosX, out bool clampedPosZ)
    {
        clampedPosX = false;
        clampedPosZ = false;
        if (ProjectedTransform)
        {
            Vector3 clampedPos = ClampPosInBounds(ProjectedTransform.position, out clampedPosX, out clampedPosZ);
            if (clampedPosX || clampedPosZ)
            {
                // ProjectedTransform itself is not moved here. It is refreshed again by
                // RefreshProjectedPos.
                CameraTransform.position += (clampedPos - ProjectedTransform.position);
            }
        }
    }

    /// <summary>
    /// Camera forward flattened onto the ground. When looking straight down, forward has no
    /// horizontal part, so it is built from right rotated 90 degrees about y: right (1,0,0) gives
    /// (0,0,1).
    /// </summary>
    public Vector3 GetForward2D()
    {
        Vector3 right2D = new Vector3(CameraTransform.right.x, 0, CameraTransform.right.z).normalized;
        Vector3 forward2D = new Vector3(CameraTransform.forward.x, 0, CameraTransform.forward.z).normalized;
        if (forward2D == Vector3.zero)
        {
            forward2D = new Vector3(-right2D.z, 0, right2D.x);
        }
        return forward2D;
    }

    /// <summary>
    /// If the camera moves less than 0.05 units per frame for 5 frames while dragging,
    /// LastDragDelta is replaced by that small step. Pausing before release therefore leaves little
    /// inertia.
    /// </summary>
    const int FRAME_COUNT_BEFORE_RESET_DELTA = 5;
    const float MIN_DISTANCE_BETWEEN_VECTOR = 0.05f;
    /// <summary>
    /// On the first drag frame it records the ground point under the pointer and the camera
    /// position, and returns the current position. On later frames it corrects the new ground hit
    /// for the camera's own movement since the anchor, so the grabbed point stays under the
    /// pointer.
    /// </summary>
    Vector3 CameraFollowClick(Vector3 newPos)
    {
        // A ground hit exactly at the origin, or a missed ray that GetPlanPosFromScreenPos reports
        // as zero, also reads as "no anchor", so the anchor is taken again.
        if (cameraTranslationVars.ReferenceClicPoint == Vector3.zero)
        {
            updateCamPos = false;
            cameraTranslationVars.ReferenceClicPoint = GetPlanPosFromScreenPos(InputManagerUnity.Instance.InputManager.Pos);
            cameraTranslationVars.ReferenceCameraPoint = CameraTransform.position;
            newPos = cameraTranslationVars.ReferenceCameraPoint;
        }
        else
        {
            Vector3 delta = cameraTranslationVars.ReferenceClicPoint - (GetPlanPosFromScreenPos(InputManagerUnity.Instance.InputManager.Pos) - (CameraTransform.position - cameraTranslationVars.ReferenceCameraPoint));
            // Height is dropped so dragging never changes camera altitude. updateCamPos is raised
            // only when there was movement.
            if (delta != Vector3.zero)
            {
                delta.y = 0;
                updateCamPos = true;
            }
            newPos = cameraTranslationVars.ReferenceCameraPoint + delta;
        }
        return newPos;
    }
    void CameraSetPositionClamped(Vector3 newPos)
    {
        RefreshProjectedPos();

        bool clampedPosX = false;
        bool clampedPosZ = false;
        CameraTransform.position = newPos;
        ClampPos(out clampedPosX, out clampedPosZ);
        if (clampedPosX)
        {
            cameraTranslationVars.LastDragDelta.x /= 1.1f;
            cameraTranslationVars.LastDragDelta.x *= -0.02f;
        }
        if (clampedPosZ)
        {
            cameraTranslationVars.LastDragDelta.z /= 1.1f;
            cameraTranslationVars.LastDragDelta.z *= -0.02f;
        }
    }

    /// <summary>
    /// Picks one mode per frame, in priority order: timed blend or follow, then user drag, then
    /// coasting on the last drag delta. A follow target moves the camera even when the profile
    /// disallows translation.
    /// </summary>
    void UpdateCameraTranslation()
    {
        CameraProfile profile = (Use2DProfiles ? CameraProfile2DMin : CameraProfile3DMin);
        bool willDrag = InputManagerUnity.Instance.InputManager.IsDragging && m_translationEnabled;
        bool hasFollowTarget = (cameraTranslationVars.FollowObject != null);

        if (profile.AllowTranslation || hasFollowTarget)
        {
            Vector3 newPos = Vector3.zero;
            if (IsTranslationBlending() || hasFollowTarget)
            {
                cameraTranslationVars.BlendingCurrentTime += Time.deltaTime;

                // Maps elapsed time over the blend duration to a ratio that is capped at 1 just
                // below.
                float translationRatio = GameRules.WBMath.Lerp(cameraTranslationVars.BlendingCurrentTime, 0f, cameraTranslationVars.BlendingFloatTotalTime, 0.0f, 1.0f);                
                if (translationRatio >= 1f)
                {
                    translationRatio = 1f;
                    // Follow mode never ends on its own: reaching the ratio of 1 only re-enables
                    // rotation. Rotation is disabled while the follow approach is still running.
                    if (hasFollowTarget)
                    {
                        RotationEnabled = true;
                    }
                    if (cameraTranslationVars.FollowObject == null)
                    {
                    	cameraTranslationVars.IsBlendingToTarget = false;
                    }
                }
                else if (hasFollowTarget)
                {
                    RotationEnabled = false;
                }

                if (cameraTranslationVars.FollowObject == null)
                {
                    Vector3 targetCameraPos = ComputeCameraPosition(cameraTranslationVars.BlendTargetPos, cameraTranslationVars.TargetScreenOffset);
                    newPos = Vector3.Lerp(cameraTranslationVars.OriginPosition, targetCameraPos, translationRatio);
                }
                else
                {
                    Vector3 targetCameraPos = ComputeCameraPosition(cameraTranslationVars.FollowObject.transform.position, new Vector2(0.5f, 0.5f));
                    newPos = Vector3.Lerp(cameraTranslationVars.OriginPosition, targetCameraPos, translationRatio);
                    // The follow target can move between frames, so the result is smoothed again
                    // from the actual camera position to avoid jumps.
                    newPos = Vector3.Lerp(CameraTransform.position, newPos, Mathf.Clamp01(Time.deltaTime * m_automaticTransitionSmoothFactor));
                }
                updateCamPos = true;

            }
            else if (willDrag)
            {
                // A drag takes over from any automatic translation or rotation.
                CancelTranslationBlending();
                CancelRotationBlending();
                newPos = CameraFollowClick(newPos);
                bool same = Vector3.Distance(newPos, CameraTransform.position) < MIN_DISTANCE_BETWEEN_VECTOR;
                if (!same || cameraTranslationVars.frameCount >= FRAME_COUNT_BEFORE_RESET_DELTA)
                {
                    cameraTranslationVars.LastDragDelta = newPos - CameraTransform.position;
                    cameraTranslationVars.frameCount = 0;
                }
                else
                {
                    cameraTranslationVars.frameCount++;
                }
            }
            else
            {
                if (updateCamPos)
                {
                    // Damps the stored delta toward zero and applies it, producing inertia after
                    // the pointer is released.
                    cameraTranslationVars.LastDragDelta = Vector3.Lerp(cameraTranslationVars.LastDragDelta, Vector3.zero, Mathf.Clamp01(Time.deltaTime * cameraTranslationParams.CameraSpeedDamp));
                    newPos = CameraTransform.position + cameraTranslationVars.LastDragDelta;
                }
            }

            if (!willDrag)
            {
                // Clearing the anchors means the next drag starts with a fresh reference in
                // CameraFollowClick.
                cameraTranslationVars.ReferenceClicPoint = Vector3.zero;
                cameraTranslationVars.ReferenceCameraPoint = Vector3.zero;
            }
            if (updateCamPos)
            {
                CameraSetPositionClamped(newPos);
            }
        }
        else
        {
            // With translation disallowed and no follow target, any coasting stops immediately.
            updateCamPos = false;
        }
    }

    /// <summary>
    /// Starts the automatic rotation back to yaw 0, which GetAngleBlendingtoTarget advances each
    /// frame.
    /// </summary>
    public void ResetRotationAngle()
    {
        cameraRotationVars.IsBlendingToTarget = true;
    }

    bool IsRotationBlending()
    {
        return cameraRotationVars.IsBlendingToTarget;
    }

    /// <summary>
    /// Returns this frame's yaw step toward 0 by the shorter way: a yaw of 180 or more turns up to
    /// 360, and a smaller yaw turns down to 0. The last step is trimmed to land exactly and ends
    /// the blend. For example, at yaw 359.5 with speed 60 and a 0.0167 s frame, the step of 1.0 is
    /// cut to 0.5.
    /// </summary>
    float GetAngleBlendingtoTarget()
    {
        float blendingSpeed = cameraRotationParams.TargetBlendSpeed;
        float camAngle = Mathf.Abs(CameraTransform.rotation.eulerAngles.y) % 360f;
        float blendStep = Time.deltaTime * blendingSpeed;

        if (camAngle >= 180f)
        {
            if (camAngle + blendStep > 360f)
            {
                blendStep = 360f - camAngle;
                m_resetCameraRotationAfterBlend = true;
                CancelRotationBlending();
            }
        }
        else
        {
            blendStep = -blendStep;
            if (camAngle + blendStep < 0f)
            {
                blendStep = -camAngle;
                m_resetCameraRotationAfterBlend = true;
                CancelRotationBlending();
            }
        }
        return blendStep;
    }

    void CancelRotationBlending()
    {
        cameraRotationVars.IsBlendingToTarget = false;
    }

    /// <summary>
    /// Uses pixel coordinates. It returns Vector3.zero when the ray does not reach the ground
    /// plane.
    /// </summary>
    Vector3 GetPlanPosFromScreenPos(Vector2 screenPos)
    {
        Vector3 planPos = Vector3.zero;
        //Generate the ray
        Ray ray = GetComponent<Camera>().ScreenPointToRay(screenPos);
        float hitDistance = 0.0f;
        if (ReferencePlane.Raycast(ray, out hitDistance))
        {
            planPos = ray.origin + (ray.direction * hitDistance);
        }
        return planPos;
    }

    /// <summary>
    /// Rotates about the vertical axis through the ground point under screenPos. If that point is
    /// outside the bounds, the screen-centre focus is used as the pivot instead.
    /// </summary>
    void RotateCamera(Vector2 screenPos, float angle)
    {
        Vector3 rotationPos = GetPlanPosFromScreenPos(screenPos);
        //Check if rotation pos is clamped
        if (ProjectedTransform && !IsPosInCameraBounds(rotationPos))
        {
            rotationPos = ProjectedTransform.position;
        }
        CameraTransform.RotateAround(rotationPos, Vector3.up, angle);

        if (OnCameraRotate != null)
        {
            OnCameraRotate(rotationPos, angle);
        }
    }

    /// <summary>
    /// Chooses the rotation in priority order: the live gesture, then the automatic blend to yaw 0,
    /// then inertia. Inertia reapplies the last angle, decayed toward zero, around the last pivot.
    /// </summary>
    void UpdateCameraRotation()
    {
        bool willRotate = InputManagerUnity.Instance.InputManager.IsRotating && m_rotationEnabled;
        CameraProfile profile = (Use2DProfiles ? CameraProfile2DMin : CameraProfile3DMin);

        if (profile.AllowRotation)
        {
            Vector2 screenPos = Vector2.zero;
            float rotateAngle = 0;

            if (willRotate)
            {
                CancelTranslationBlending();
                CancelRotationBlending();
                screenPos = InputManagerUnity.Instance.InputManager.MultiTouchAveragePos;
                rotateAngle = InputManagerUnity.Instance.InputManager.DeltaAngle;
            }
            else if (IsRotationBlending())
            {
                rotateAngle = GetAngleBlendingtoTarget();
                // The automatic blend pivots around the ground point at screen centre.
                screenPos = GetComponent<Camera>().ViewportToScreenPoint(new Vector2(0.5f, 0.5f));
            }
            else
            {
                screenPos = cameraRotationVars.LastRotatePos;
                rotateAngle = Mathf.Lerp(cameraRotationVars.LastRotateAngle, 0f, Mathf.Clamp01(Time.deltaTime * cameraRotationParams.TargetLerpSpeed));
            }

            if (Mathf.Abs(rotateAngle) > 0)
            {
                RotateCamera(screenPos, rotateAngle);
                // After the final automatic step, the stored angle is cleared so that no inertia
                // carries the camera past yaw 0.
                if (m_resetCameraRotationAfterBlend)
                {
                    cameraRotationVars.LastRotateAngle = 0;
                    cameraRotationVars.LastRotatePos = Vector2.zero;
                    m_resetCameraRotationAfterBlend = false;
                }
                else
                {
                    cameraRotationVars.LastRotateAngle = rotateAngle;
                    cameraRotationVars.LastRotatePos = screenPos;
                }
            }
        }
    }

    /// <summary>
    /// Keeps ProjectedTransform as the focus and places the camera along its current direction from
    /// the focus, at a height lerped between the profiles. For example, heights 30 and 100 at ratio
    /// 0.5 give 65 units. Orthographic profiles reset yaw to 0, while perspective profiles keep yaw
    /// and roll.
    /// </summary>
    void Blend(CameraProfile profileMin, CameraProfile profileMax, float ratio)
    {
        Vector3 forward = (CameraTransform.position - ProjectedTransform.position).normalized;

        Vector3 newPos = Vector3.Lerp(ProjectedTransform.position + (forward * profileMin.Height), ProjectedTransform.position + (forward * profileMax.Height), ratio);
        CameraTransform.position = newPos;

        float newRotX = Mathf.Lerp(profileMin.RotationX, profileMax.RotationX, ratio);
        Quaternion quat = Quaternion.identity;
        if (profileMin.IsOrtho)
        {
            quat = Quaternion.Euler(newRotX, 0, 0);
        }
        else
        {
            Vector3 currentAngles = CameraTransform.rotation.eulerAngles;
            quat = Quaternion.Euler(newRotX, currentAngles.y, currentAngles.z);
        }
        CameraTransform.rotation = quat;

        GetComponent<Camera>().orthographic = profileMin.IsOrtho;
        GetComponent<Camera>().fieldOfView = Mathf.Lerp(profileMin.FOV, profileMax.FOV, ratio);
        GetComponent<Camera>().orthographicSize = Mathf.Lerp(profileMin.FOV, profileMax.FOV, ratio);

        GetComponent<Camera>().nearClipPlane = Mathf.Lerp(profileMin.Near, profileMax.Near, m_nearPlaneBlendCurve.Evaluate(ratio));
        GetComponent<Camera>().farClipPlane = Mathf.Lerp(profileMin.Far, profileMax.Far, m_farPlaneBlendCurve.Evaluate(ratio));


        // In perspective mode, all four walls are shown and then any wall within 75 degrees of its
        // facing yaw is hidden. At yaw 100 only m_westWall is hidden (15 < 100 < 165). At yaw 40
        // both m_southWall and m_westWall are hidden.
        float deltaYAngle = 75f;
        float cameraYAngle = GetComponent<Camera>().transform.rotation.eulerAngles.y;

        if(profileMin.IsOrtho == false)
        {
	        if(m_southWall != null && m_westWall != null && m_northWall != null && m_estWall != null)
				{
					m_southWall.SetActive(true);
					m_westWall.SetActive(true);
					m_northWall.SetActive(true);
					m_estWall.SetActive(true);
					
					if(cameraYAngle < deltaYAngle || cameraYAngle > (360 - deltaYAngle))
					{
						m_southWall.SetActive(false);
					}
					
					if(cameraYAngle > (90- deltaYAngle) && cameraYAngle < (90+ deltaYAngle))
					{
						m_westWall.SetActive(false);
					}
					
					if(cameraYAngle > (180 - deltaYAngle) && cameraYAngle < (180+ deltaYAngle))
					{
						m_northWall.SetActive(false);
					}
					
					if(cameraYAngle > (270 - deltaYAngle) && cameraYAngle < (270 + deltaYAngle))
					{
						m_estWall.SetActive(false);
					}
	        }
        }

        foreach (GameObject iterationCamera in m_additionalCameras)
        {
            iterationCamera.transform.rotation = quat;
            iterationCamera.camera.orthographic = profileMin.IsOrtho;
            iterationCamera.camera.fieldOfView = Mathf.Lerp(profileMin.FOV, profileMax.FOV, ratio);
            iterationCamera.camera.orthographicSize = Mathf.Lerp(profileMin.FOV, profileMax.FOV, ratio);
            iterationCamera.camera.farClipPlane = Mathf.Lerp(profileMin.Far, profileMax.Far, m_farPlaneBlendCurve.Evaluate(ratio));
        }
    }
    /// <summary>
    /// Applies the active profile pair at the given ratio, then clamps the moved camera to the
    /// bounds.
    /// </summary>
    void PrepareBlend(float ratio)
    {
        CameraProfile profile = (Use2DProfiles ? CameraProfile2DMin : CameraProfile3DMin);
        CameraProfile profileB = (Use2DProfiles ? CameraProfile2DMax : CameraProfile3DMax);
        Blend(profile, profileB, ratio);
        bool clampedPosX = false;
        bool clampedPosZ = false;
        ClampPos(out clampedPosX, out clampedPosZ);
    }

    /// <summary>
    /// Chooses the zoom in priority order: a timed blend, then user zoom when the profile allows it
    /// and no drag is in progress. Otherwise the target is kept equal to the current ratio.
    /// </summary>
    void UpdateCameraZoom()
    {
        bool willZoom = InputManagerUnity.Instance.InputManager.IsZooming && m_zoomEnabled;
        CameraProfile profile = (Use2DProfiles ? CameraProfile2DMin : CameraProfile3DMin);

        if (cameraZoomVars.IsBlendingZoomToTarget)
        {
            cameraZoomVars.BlendingZoomCurrentTime += Time.deltaTime;

            float zoomRatio = GameRules.WBMath.LerpClamped(cameraZoomVars.BlendingZoomCurrentTime, 0f, cameraZoomVars.BlendingZoomFloatTotalTime, cameraZoomVars.OriginProfileLerp, cameraZoomVars.TargetProfileLerp);
            // The blend ends only when the ratio from LerpClamped exactly equals the target.
            if (zoomRatio == cameraZoomVars.TargetProfileLerp)
            {
                cameraZoomVars.IsBlendingZoomToTarget = false;
            }
            m_currentProfileLerp = zoomRatio;
            m_targetProfileLerp = m_currentProfileLerp;
            PrepareBlend(m_currentProfileLerp);
        }
        else if (profile.AllowZoom && !InputManagerUnity.Instance.InputManager.IsDragging)
        {
            if (willZoom)
            {
                // Input is negated and scaled. With the default ZoomSpeed of 0.25, an input of 1
                // lowers the target by 0.25, toward the Min profile.
                m_targetProfileLerp += (InputManagerUnity.Instance.InputManager.ZoomSpeed * -1) * cameraZoomParams.ZoomSpeed;
                m_targetProfileLerp = Mathf.Clamp(m_targetProfileLerp, 0f, 1f);
            }
            m_currentProfileLerp = Mathf.Lerp(m_currentProfileLerp, m_targetProfileLerp, Mathf.Clamp01(Time.deltaTime * cameraZoomParams.ZoomBlendSpeed));
            PrepareBlend(m_currentProfileLerp);
        }
        else
        {
            // Keeping the target equal to the current ratio stops zoom from jumping to a stale
            // target when input handling resumes.
            m_targetProfileLerp = m_currentProfileLerp;
        }
    }

    /// <summary>
    /// Runs when the fade-in completes and unsubscribes itself, so it fires once per request.
    /// Update is called at once so the restored pose is processed in the same frame.
    /// </summary>
    private void Restore2DPosition()
    {
        transform.position = m_cameraOldPositionScenario;
        transform.rotation = m_cameraOldRotationScenario;
        Update();
        GUIManager.Instance.GetFadePanel().FadeInCompletedEvent -= Restore2DPosition;
    }

    /// <summary>
    /// Centres the switched view on the first friendly stack's hexagon.
    /// </summary>
    private void SwitchOrthoIntro()
    {
        GUIManager.Instance.GetFadePanel().FadeInCompletedEvent -= SwitchOrthoIntro;

	    MapCoordinate centerCoord = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetStacks(StackGetterFlags.Friendly)[0].GetCoordinates();
	    GameObject centerHexagon = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(centerCoord);

        Update();
        SwitchOrtho(centerHexagon.transform.position);
    }

    /// <summary>
    /// Uses the ground point at screen centre as the focus, so the same spot stays centred across
    /// the projection switch.
    /// </summary>
    private void SwitchOrthoCurrentPosition()
    {
        Update();
        GUIManager.Instance.GetFadePanel().FadeInCompletedEvent -= SwitchOrthoCurrentPosition;
        Vector3 centerPos = Vector3.zero;

        Vector2 mainScreenPos = new Vector2(0.5f, 0.5f);

        Ray ray = GetComponent<Camera>().ViewportPointToRay(mainScreenPos);
        float hitDistance = 0.0f;
        if (ReferencePlane.Raycast(ray, out hitDistance))
        {
            centerPos = ray.origin + (ray.direction * hitDistance);
        }

        SwitchOrtho(centerPos);
    }
    
    /// <summary>
    /// Ends the pending request and hands control to input by entering the Ingame state.
    /// </summary>
    public void ConfirmSwitchOrthoCompleted()
    {
        m_toIngameScenarioRequested = false;
        m_currentCameraState = IngameCameraState.Ingame;
    }

    /// <summary>
    /// Flips the profile pair and shifts the zoom ratio by 20% of itself: toward Max when entering
    /// 2D and toward Min when leaving it. For example, 0.5 becomes 0.6 when switching to 2D. The
    /// blend is then applied and the camera is recentred on centerPos.
    /// </summary>
    private void SwitchOrtho(Vector3 centerPos)
    {
        Use2DProfiles = !Use2DProfiles;
        float cutStep = 0.2f;
        cutStep *= CurrentProfileLerp;

        if (Use2DProfiles)
        {
            m_currentProfileLerp += cutStep;
        }
        else
        {
            m_currentProfileLerp -= cutStep;
        }

        m_targetProfileLerp = Mathf.Clamp01(CurrentProfileLerp);

        PrepareBlend(Mathf.Clamp01(CurrentProfileLerp));
        Update();

        Vector3 cameraPositionCenterMap = ComputeCameraPosition(centerPos, new Vector2(0.5f, 0.5f));
        CameraSetPositionClamped(cameraPositionCenterMap);

        if (GetComponent<Camera>().orthographic && OnCamera2D != null)
        {
            m_2DLight.SetActive(true);
            m_3DLight.SetActive(false);
            OnCamera2D();
        }
        if (!GetComponent<Camera>().orthographic && OnCamera3D != null)
        {
            m_2DLight.SetActive(false);
            m_3DLight.SetActive(true);
            OnCamera3D();
        }

        // Runs a full garbage collection and unloads unreferenced assets on every switch.
        System.GC.Collect();

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Reports false when the GameObject has no Camera component.
    /// </summary>
    public bool IsOn2DCamera()
    {
        if(GetComponent<Camera>() != null)
        {
            return GetComponent<Camera>().orthographic;
        }
        return false;
    }

    /// <summary>
    /// Only when all three input gates are on and no fade is running. The switch itself happens in
    /// SwitchOrthoCurrentPosition once the fade-in completes.
    /// </summary>
    public void RequestSwitchOrtho()
    {
        if (TranslationEnabled && RotationEnabled && ZoomEnabled && !GUIManager.Instance.GetFadePanel().IsInFade)
        {
            GUIManager.Instance.GetFadePanel().StartFadeIn(true);
            GUIManager.Instance.GetFadePanel().FadeInCompletedEvent += SwitchOrthoCurrentPosition;
        }
    }

    /// <summary>
    /// Ignored while a fade is running. The pose is restored from the fade-in completion handler.
    /// </summary>
    public void RequestRestore2DPosition()
    {
        if (!GUIManager.Instance.GetFadePanel().IsInFade)
        {
            GUIManager.Instance.GetFadePanel().StartFadeIn(true);
            GUIManager.Instance.GetFadePanel().FadeInCompletedEvent += Restore2DPosition;
        }
    }
    /// <summary>
    /// Ignored while a fade is running. The switch and centring on the first friendly stack happen
    /// when the fade-in completes.
    /// </summary>
    public void RequestSwitchOrthoIntro()
    {
        if (!GUIManager.Instance.GetFadePanel().IsInFade)
        {
            GUIManager.Instance.GetFadePanel().StartFadeIn(true);
            GUIManager.Instance.GetFadePanel().FadeInCompletedEvent += SwitchOrthoIntro;
        }
    }

    void Update()
    {
        if( ! m_initialized )
        {
            return;
        }
        switch (m_currentCameraState)
        {
            case IngameCameraState.Journal:
                UpdateIntroInterpolation();
                
                // A pending request moves to Ingame only after the journal interpolation has
                // finished.
                if(m_toIngameScenarioRequested && !m_interpolationInProgress)
                {
                    m_toIngameScenarioRequested = false;
                    m_currentCameraState = IngameCameraState.Ingame;
                }
            break;
            
            case IngameCameraState.Ingame:
                UpdateIngame();
            break;
            
            default:break;
        }
    }

    /// <summary>
    /// Refreshing the projection first means zoom, translation and clamping all use this frame's
    /// screen-centre focus. Zoom runs before translation and rotation.
    /// </summary>
    public void UpdateIngame()
    {
        if (InputManagerUnity.Instance.InputManager == null)
        {
            return;
        }

        RefreshProjectedPos();
        UpdateCameraZoom();
        UpdateCameraTranslation();
        UpdateCameraRotation();
    }

    /// <summary>
    /// Locks all three user controls during combat, or unlocks them again.
    /// </summary>
    public void RestrictCameraCombat(bool restrict)
    {
        if(restrict)
        {
            TranslationEnabled = false;
            RotationEnabled = false;
            ZoomEnabled = false;
        }
        else
        {
            TranslationEnabled = true;
            RotationEnabled = true;
            ZoomEnabled = true;
        }
    }
    /// <summary>
    /// Unlike the combat restriction, rotation stays allowed during the opponent's turn.
    /// </summary>
    public void RestrictCameraOpponentTurn(bool restrict)
    {
        if (restrict)
        {
            TranslationEnabled = false;
            RotationEnabled = true;
            ZoomEnabled = false;
        }
        else
        {
            TranslationEnabled = true;
            RotationEnabled = true;
            ZoomEnabled = true;
        }
    }

#region Intro gestion
    /// <summary>
    /// Reads the target Transform's pose once, so later changes to that Transform do not affect the
    /// running transition.
    /// </summary>
    public void StartIntroTransition(float interpolationDuration, AnimationCurve curve, Transform currentInterpolationTargetTransform)
    {
        StartIntroTransition(interpolationDuration, curve, currentInterpolationTargetTransform.position, currentInterpolationTargetTransform.rotation);
    }
    /// <summary>
    /// Forces the Journal state, which stops ingame input handling until the state changes back.
    /// </summary>
    public void StartIntroTransition(float interpolationDuration, AnimationCurve curve, Vector3 currentInterpolationTargetTransformPosition, Quaternion currentInterpolationTargetTransformRotation)
    {
        m_currentCameraState = IngameCameraState.Journal;

        m_currentTime = 0f;
        m_currentInterpolationDuration = interpolationDuration;
        m_currentCurve = curve;
        m_currentInterpolationTargetTransformPosition = currentInterpolationTargetTransformPosition;
        m_currentInterpolationTargetTransformRotation = currentInterpolationTargetTransformRotation;

        m_startingInterpolationTransformPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        m_startingInterpolationTransformRotation = new Quaternion(transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
        
        m_interpolationInProgress = true;
    }
    /// <summary>
    /// Time advances after sampling, so the first frame uses ratio 0. Once the elapsed time reaches
    /// the duration, the exact target pose is written and the interpolation ends.
    /// </summary>
    public void UpdateIntroInterpolation()
    {
        if (m_interpolationInProgress)
        {
            if (m_currentTime < m_currentInterpolationDuration)
            {
                float ratio = GameRules.WBMath.LerpClamped(m_currentTime, 0f, m_currentInterpolationDuration, 0f, 1f);
                float curveValue = m_currentCurve.Evaluate(ratio);

                Vector3 newPosition = Vector3.Lerp(m_startingInterpolationTransformPosition, m_currentInterpolationTargetTransformPosition, curveValue);
                Quaternion newRotation = Quaternion.Lerp(m_startingInterpolationTransformRotation, m_currentInterpolationTargetTransformRotation, curveValue);

                transform.position = newPosition;
                transform.rotation = newRotation;
            }
            else
            {
                m_interpolationInProgress = false;

                transform.position = m_currentInterpolationTargetTransformPosition;
                transform.rotation = m_currentInterpolationTargetTransformRotation;
            }
            m_currentTime += Time.deltaTime;
        }
    }

    public void StartIntroToJournalTransition()
    {
        StartIntroTransition(m_cameraData.IntroToJournalDuration, m_cameraData.IntroToJournalCurve, m_cameraData.CameraStartPositionJournal);
    }
    
    public void StartJournalToIngameTransition()
    {
        StartIntroTransition(m_cameraData.JournalToIngameDuration, m_cameraData.JournalToIngameCurve, m_cameraData.CameraStartPositionIngame);
    }

    /// <summary>
    /// Writes the precomputed scenario position into CameraData's CameraInitPos, then interpolates
    /// there. The request flag is set before the hexagon check, so if no hexagon is found and
    /// nothing is interpolating, the next Journal update switches straight to Ingame.
    /// </summary>
    public void StartIngameToScenarioTransition()
    {
		if(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetStacks(StackGetterFlags.Friendly).Count > 0)
		{
		    MapCoordinate centerCoord = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetStacks(StackGetterFlags.Friendly)[0].GetCoordinates();
	        GameObject centerHexagon = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(centerCoord);
	        m_toIngameScenarioRequested = true;
	        if (centerHexagon != null)
	        {
	            m_cameraData.CameraInitPos.position = m_cameraStartPositionScenario;
	            StartIntroTransition(m_cameraData.IngameToScenarioDuration, m_cameraData.IngameToScenarioCurve, m_cameraData.CameraInitPos);
	        }
	    }
	    else
	    {
	    	Debug.LogError("IngameCameraController> Error! Could not find a friendly stack to center camera");
	    }
	}
	/// <summary>
	/// Saves the current ingame pose before jumping, so that StartJournalToScenarioTransition can
	/// return to it later.
	/// </summary>
	public void StartToJournalInstantTransition()
	{
        m_currentCameraState = IngameCameraState.Journal;
        m_cameraOldPositionScenario = transform.position;
        m_cameraOldRotationScenario = transform.rotation;
        transform.position = m_cameraData.CameraStartPositionJournal.position;
        transform.rotation = m_cameraData.CameraStartPositionJournal.rotation;
	}
	/// <summary>
	/// Interpolates back to the pose saved by StartToJournalInstantTransition and enters Ingame
	/// when the interpolation finishes.
	/// </summary>
	public void StartJournalToScenarioTransition()
	{
        m_toIngameScenarioRequested = true;
		StartIntroTransition(m_cameraData.JournalToIngameDuration, m_cameraData.JournalToIngameCurve, m_cameraOldPositionScenario, m_cameraOldRotationScenario);
    }
    
    /// <summary>
    /// Shows any walls that Blend had hidden, but only when all four walls were found in
    /// Initialize.
    /// </summary>
    public void DisplayAllEnvironmentWalls()
    {
    	if (m_southWall != null && m_westWall != null && m_northWall != null && m_estWall != null)
        {
            m_southWall.SetActive(true);
            m_westWall.SetActive(true);
            m_northWall.SetActive(true);
            m_estWall.SetActive(true);
        }
    }

#endregion
}
