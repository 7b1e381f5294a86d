// The start of the game: the game scene "GameScenario" and the battle environments it loads on top
// (WBGameSceneManager.LoadEnv3D), built in code as the Unity editor would have saved them: the
// object tagged "SceneManager" with WBGameSceneManager, and one object for each manager its fields
// point at, with the inspector values their code reads. Art is blank; the geometry (hexagon size,
// camera poses and profiles) is plain and real, so that a tap on the screen meets the map.
using System;
using UnityEngine;

/// <summary>
/// Builds scenes in code and gives each one to Engine under a name. Register maps the game scene to
/// Build, and each battle's two environment names to BuildEnvironment. Build creates the managers
/// and stores each in a WBGameSceneManager field. HexScreenPoint later reads that wiring back to
/// find where a hexagon appears on screen.
/// </summary>
public static class GameScenario
{
    /// <summary>
    /// Scene name under which Register records Build.
    /// </summary>
    public const string Name = "GameScenario";

    /// <summary>
    /// The scenario manager's m_overwriteImpulsionStartingSeed (the start's --seed): the dice's
    /// seed of a new game, or 0 for a new one each game.
    /// </summary>
    public static int Seed = 0;

    /// <summary>
    /// Where the camera looks down from at the start of the game, at the journal and at play.
    /// </summary>
    private static readonly Vector3 IntroPosition = new Vector3(0f, 90f, -70f);
    private static readonly Vector3 JournalPosition = new Vector3(0f, 60f, -45f);
    /// <summary>
    /// BuildCamera uses IngamePosition three times: as the camera's own start position, as
    /// CameraInitPos and as CameraStartPositionIngame, so the camera starts on its play pose.
    /// </summary>
    private static readonly Vector3 IngamePosition = new Vector3(0f, 28f, -22f);

    /// <summary>
    /// Gives Engine one builder for each scene name. Each battle in IngamePrefabs.Battles gets two
    /// names, such as WB001_Env3D_1 and WB001_Env3D_3 for a battle WB001. Both names run
    /// BuildEnvironment, so either variant yields the same four walls.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(Name, Build);
        foreach (string battle in IngamePrefabs.Battles)
        {
            Engine.RegisterScene(battle + "_Env3D_1", BuildEnvironment);
            Engine.RegisterScene(battle + "_Env3D_3", BuildEnvironment);
        }
    }

    private static void Build()
    {
        // HexScreenPoint finds this root through the SceneManager tag, so the tag and the
        // WBGameSceneManager on this object must stay together.
        GameObject root = new GameObject("SceneManager");
        root.tag = "SceneManager";
        WBGameSceneManager sceneManager = root.AddComponent<WBGameSceneManager>();

        // Input first: its Update reads the frame's taps before the managers that use them.
        GameObject inputObject = new GameObject("InputManagerUnity");
        sceneManager.m_inputManager = inputObject.AddComponent<InputManagerUnity>();

        // The library object keeps its own tag, and BuildMaterialLibrary fills its Material fields
        // by reflection.
        GameObject library = new GameObject("HexagonMaterialLibrary");
        library.tag = "HexagonMaterialLibrary";
        BuildMaterialLibrary(library.AddComponent<HexagonMaterialLibrary>());

        // The pool gets two prefab kinds, each with one child root for instances in use and one
        // for spare instances.
        GameObject pool = new GameObject("PrefabManager");
        PrefabManager prefabManager = pool.AddComponent<PrefabManager>();
        prefabManager.m_hexagonPrefab = IngamePrefabs.Hexagon;
        prefabManager.m_hexagonPrefabRootUsed = Child(pool, "HexagonsUsed");
        prefabManager.m_hexagonPrefabRootNotUsed = Child(pool, "HexagonsNotUsed");
        prefabManager.m_hexagonHeight0Prefab = IngamePrefabs.GraphicHexagon;
        prefabManager.m_hexagonHeight0PrefabRootUsed = Child(pool, "GraphicHexagonsUsed");
        prefabManager.m_hexagonHeight0PrefabRootNotUsed = Child(pool, "GraphicHexagonsNotUsed");

        GameObject scenarioObject = new GameObject("ScenarioManager");
        ScenarioManager scenarioManager = scenarioObject.AddComponent<ScenarioManager>();
        scenarioManager.m_startingBattle = "WB001";
        scenarioManager.m_startingScenario = "S01";
        // Seed is read only here, when Build runs, so a value set after the scene is built reaches
        // no game until the scene is built again.
        scenarioManager.m_overwriteImpulsionStartingSeed = Seed;
        // The data loader sits on the scenario object itself and is handed to the scenario manager
        // by reference.
        scenarioManager.m_parametersDataLoader = scenarioObject.AddComponent<ParametersDataLoader>();
        sceneManager.m_scenarioManager = scenarioManager;

        GameObject mapObject = new GameObject("MapManager");
        MapManager mapManager = mapObject.AddComponent<MapManager>();
        mapManager.m_hexagonPrefab = IngamePrefabs.Hexagon;
        // The loop does not allocate m_graphicHexagonPrefabs. It takes the array the MapManager
        // already holds and puts the same graphic hexagon prefab in every slot, whatever the
        // array's length.
        for (int i = 0; i < mapManager.m_graphicHexagonPrefabs.Length; i++)
        {
            mapManager.m_graphicHexagonPrefabs[i] = IngamePrefabs.GraphicHexagon;
        }
        // The scenario manager and the scene manager get the same MapManager instance, so both act
        // on one map.
        scenarioManager.m_mapManager = mapManager;
        sceneManager.m_mapManager = mapManager;

        GameObject unitObject = new GameObject("UnitManager");
        UnitManager unitManager = unitObject.AddComponent<UnitManager>();
        unitManager.UnitStackPrefab = IngamePrefabs.UnitStack;
        unitManager.m_flatRetreat = IngamePrefabs.Flat("RetreatFlag", 1f);
        scenarioManager.m_unitManager = unitManager;

        // BuildCamera returns the controller, and HexScreenPoint later projects through that
        // controller's camera.
        sceneManager.m_cameraController = BuildCamera();

        GameObject actionObject = new GameObject("ActionManager");
        ActionManager actionManager = actionObject.AddComponent<ActionManager>();
        GameObject cursor = new GameObject("SelectionCursor");
        SelectedUnitCursor selectedUnitCursor = cursor.AddComponent<SelectedUnitCursor>();
        selectedUnitCursor.m_movieClipBehavior = Clip(cursor, "IngameHud.swf:SelectedUnitCursor");
        // The action manager receives the cursor GameObject, not the SelectedUnitCursor component
        // on it.
        actionManager.m_selectionCursor = cursor;
        sceneManager.m_actionManager = actionManager;

        GameObject fogObject = new GameObject("LosAndControlZoneFeedback");
        LosAndControlZoneFeedback fog = fogObject.AddComponent<LosAndControlZoneFeedback>();
        fog.m_graphicHexagon = IngamePrefabs.GraphicHexagon;
        // A blank material named FogOfWar, made by NewMaterial.
        fog.m_feedbackMaterial = NewMaterial("FogOfWar");
        sceneManager.m_fogOfWar = fog;

        // Both borders come from ZoneBorder and use the same zone border renderer prefab.
        sceneManager.m_controledZoneBorder = ZoneBorder("ControledZoneBorder");
        sceneManager.m_supplyZoneBorder = ZoneBorder("SupplyZoneBorder");

        GameObject limitObject = new GameObject("MapLimitBorders");
        MapLimitBorders mapLimitBorders = limitObject.AddComponent<MapLimitBorders>();
        mapLimitBorders.m_borderPrefab = IngamePrefabs.Line;
        sceneManager.m_mapLimitBorders = mapLimitBorders;

        GameObject bakerObject = new GameObject("MeshBakerManager");
        MeshBakerManager meshBakerManager = bakerObject.AddComponent<MeshBakerManager>();
        // Each baker lives on its own child object, so the two MB2_MeshBaker components stay
        // apart.
        meshBakerManager.m_hexMeshBaker = Child(bakerObject, "HexMeshBaker").AddComponent<MB2_MeshBaker>();
        meshBakerManager.m_hexMeshBakerStandardGrid = Child(bakerObject, "HexMeshBakerStandardGrid").AddComponent<MB2_MeshBaker>();
        // One stack piece baker a battle, indexed by the battle's number (WB001 is 1).
        meshBakerManager.m_stackPieceBGMeshBakerPrefabs = new GameObject[IngamePrefabs.Battles.Length + 1];
        // With N battles the array has N + 1 slots, and slot 0 is filled too. Every index from 0
        // to N holds the same mesh baker prefab; for example, three battles give indices 0 to 3.
        for (int i = 0; i < meshBakerManager.m_stackPieceBGMeshBakerPrefabs.Length; i++)
        {
            meshBakerManager.m_stackPieceBGMeshBakerPrefabs[i] = IngamePrefabs.MeshBaker;
        }
        sceneManager.m_meshBakerManager = meshBakerManager;

        // These two managers get no inspector values here, only an object each.
        sceneManager.m_debugMenuScript = new GameObject("DebugMenuScript").AddComponent<DebugMenuScript>();
        sceneManager.m_tutorialManager = new GameObject("TutorialManager").AddComponent<TutorialManager>();

        GameObject floatingObject = new GameObject("FloatingTextManager");
        FloatingTextManager floatingTextManager = floatingObject.AddComponent<FloatingTextManager>();
        floatingTextManager.m_floatingTextPrefab = IngamePrefabs.FloatingText;
        sceneManager.m_floatingText = floatingTextManager;

        GameObject combatObject = new GameObject("VisualCombatObject");
        VisualCombatObject visualCombatObject = combatObject.AddComponent<VisualCombatObject>();
        // CombatMark builds the three stack marks under distinct names, one for each stack role in
        // a combat.
        visualCombatObject.m_mainStackObjectPrefab = IngamePrefabs.CombatMark("MainStackObject");
        visualCombatObject.m_supportStackObjectPrefab = IngamePrefabs.CombatMark("SupportStackObject");
        visualCombatObject.m_attackedStackObjectPrefab = IngamePrefabs.CombatMark("AttackedStackObject");
        sceneManager.m_visualCombatObject = visualCombatObject;

        GameObject boltObject = new GameObject("BoltAnimationManager");
        BoltAnimationManager boltAnimationManager = boltObject.AddComponent<BoltAnimationManager>();
        boltAnimationManager.m_boltAnimationPrefab = IngamePrefabs.BoltAnimation;
        sceneManager.m_boltAnimationManager = boltAnimationManager;

        GameObject textureObject = new GameObject("HexagonTextureManager");
        HexagonTextureManager hexagonTextureManager = textureObject.AddComponent<HexagonTextureManager>();
        // A one-element array holding the shared material of the graphic hexagon prefab's
        // renderer.
        hexagonTextureManager.m_hexagonMaterials = new[] { IngamePrefabs.GraphicHexagon.renderer.sharedMaterial };
        sceneManager.m_hexagonTextureManager = hexagonTextureManager;

        GameObject flagObject = new GameObject("FlagContainer");
        FlagContainer flagContainer = flagObject.AddComponent<FlagContainer>();
        flagContainer.m_prefabImpulseFlag = IngamePrefabs.ImpulseFlag;
        sceneManager.m_flagContainer = flagContainer;

        GameObject fxObject = new GameObject("FXSceneManager");
        FXSceneManager fxSceneManager = fxObject.AddComponent<FXSceneManager>();
        fxSceneManager.m_samPrefab = IngamePrefabs.Sam;
        sceneManager.m_fxSceneManager = fxSceneManager;

        GameObject feedbackObject = new GameObject("Combat2DFeedbackManager");
        Combat2DFeedbackManager combat2DFeedbackManager = feedbackObject.AddComponent<Combat2DFeedbackManager>();
        combat2DFeedbackManager.m_attackFeedbackPrefab = IngamePrefabs.CombatMark("AttackFeedback");
        combat2DFeedbackManager.m_targetFeedbackPrefab = IngamePrefabs.CombatMark("TargetFeedback");
        combat2DFeedbackManager.m_deathFeedbackPrefab = IngamePrefabs.CombatMark("DeathFeedback");
        sceneManager.m_combat2DFeedbackManager = combat2DFeedbackManager;

        GameObject fogCameraObject = new GameObject("FogOfWarCamera");
        // The fog camera sits 100 above the origin and pitches 90 degrees, so it looks straight
        // down. Being orthographic, its view does not shrink with height.
        fogCameraObject.transform.position = new Vector3(0f, 100f, 0f);
        fogCameraObject.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Camera fogCamera = fogCameraObject.AddComponent<Camera>();
        fogCamera.orthographic = true;
        // FogOfWarCamera goes on the same object as the Camera.
        sceneManager.m_fogOfWarCamera = fogCameraObject.AddComponent<FogOfWarCamera>();
    }

    /// <summary>
    /// The game's camera: its profiles (a perspective pair for the 3D view, an orthographic pair
    /// for the 2D one), the poses of the intro and the bounds of the point it looks at.
    /// </summary>
    private static IngameCameraController BuildCamera()
    {
        GameObject cameraObject = new GameObject("IngameCamera");
        // MainCamera is the tag Unity's Camera.main looks for.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = IngamePosition;
        // A pitch of 52 matches CameraInitPos and CameraStartPositionIngame.
        cameraObject.transform.rotation = Quaternion.Euler(52f, 0f, 0f);
        Camera camera = cameraObject.AddComponent<Camera>();
        // 40 degrees equals the FOV of both 3D profiles.
        camera.fieldOfView = 40f;
        IngameCameraController controller = cameraObject.AddComponent<IngameCameraController>();

        // Profile takes its arguments in this order: ortho, height, rotation X, FOV, near, far.
        // The 3D pair goes from height 20 pitched 50 to height 60 pitched 70, with the far plane
        // going from 500 to 1000.
        controller.CameraProfile3DMin = Profile(false, 20f, 50f, 40f, 1f, 500f);
        controller.CameraProfile3DMax = Profile(false, 60f, 70f, 40f, 1f, 1000f);
        // The 2D pair is orthographic and looks straight down (90) from height 50. Only its FOV
        // differs: 8 against 20.
        controller.CameraProfile2DMin = Profile(true, 50f, 90f, 8f, 1f, 500f);
        controller.CameraProfile2DMax = Profile(true, 50f, 90f, 20f, 1f, 500f);
        // Both blend curves return their input unchanged; for example, 0.5 gives 0.5.
        controller.m_farPlaneBlendCurve = Linear();
        controller.m_nearPlaneBlendCurve = Linear();
        // An empty array rather than null, so a loop over it does nothing.
        controller.m_additionalCameras = new GameObject[0];
        controller.m_2DLight = new GameObject("Light2D");
        controller.m_3DLight = new GameObject("Light3D");
        controller.ProjectedTransform = new GameObject("CameraProjectedPoint").transform;
        controller.m_forcePointsRoot = new GameObject("ForcePointsRoot");
        controller.m_objectivesDetailRoot = new GameObject("ObjectivesDetailRoot");

        GameObject dataObject = new GameObject("CameraData");
        CameraData data = dataObject.AddComponent<CameraData>();
        // The look-at bounds run from -14 to 14 on x and z at ground height, inside the walls
        // BuildEnvironment places at 20.
        data.CameraPosMin = Pose(dataObject, "CameraPosMin", new Vector3(-14f, 0f, -14f), 0f);
        data.CameraPosMax = Pose(dataObject, "CameraPosMax", new Vector3(14f, 0f, 14f), 0f);
        data.CameraInitPos = Pose(dataObject, "CameraInitPos", IngamePosition, 52f);
        // The intro, journal and ingame poses step down and forward: heights 90, 60 and 28, depths
        // -70, -45 and -22, pitches 50, 55 and 52.
        data.CameraStartPositionIntro = Pose(dataObject, "CameraStartPositionIntro", IntroPosition, 50f);
        data.CameraStartPositionJournal = Pose(dataObject, "CameraStartPositionJournal", JournalPosition, 55f);
        data.CameraStartPositionIngame = Pose(dataObject, "CameraStartPositionIngame", IngamePosition, 52f);
        data.IntroToJournalCurve = Linear();
        data.JournalToIngameCurve = Linear();
        data.IngameToScenarioCurve = Linear();
        controller.m_cameraData = data;
        return controller;
    }

    /// <summary>
    /// The screen point (pixels, origin bottom left) where the game's camera shows the centre of
    /// the hexagon at grid coordinates (x, y), as a player sees it; null outside the game scene or
    /// the map.
    /// </summary>
    public static Vector2? HexScreenPoint(int x, int y)
    {
        GameObject root = GameObject.FindGameObjectWithTag("SceneManager");
        WBGameSceneManager sceneManager = root != null ? root.GetComponent<WBGameSceneManager>() : null;
        // Also returns null while the manager is not Initialized, so no map lookup runs before
        // then.
        if (sceneManager == null || !sceneManager.Initialized)
        {
            return null;
        }
        // Returns null for coordinates that have no graphic hexagon.
        GameObject hexagon = sceneManager.m_mapManager.GetGraphicHexagonByCoord(new GameRules.MapCoordinate(x, y));
        if (hexagon == null)
        {
            return null;
        }
        Camera camera = sceneManager.m_cameraController.camera;
        // In camera-local coordinates, x points right, y points up and z is the depth ahead along
        // the view.
        Vector3 local = camera.transform.InverseTransformPoint(hexagon.transform.position);
        // Half the visible height at that depth: orthographicSize for an orthographic camera,
        // otherwise depth times tan(FOV/2), where FOV*π/360 is half the FOV in radians. With the
        // camera at its start pose (28 up, 22 back, pitch 52, FOV 40), the origin lies about 35.6
        // ahead, which gives a half height of about 12.96.
        float halfHeight = camera.orthographic ? camera.orthographicSize : local.z * (float)Math.Tan(camera.fieldOfView * Math.PI / 360.0);
        float viewportX = (local.x / (halfHeight * camera.aspect) + 1f) / 2f;
        // Each axis maps the range from minus half to plus half onto 0 to 1, where half width is
        // half height times aspect. In the example above, the origin lies about 0.1 above the
        // axis, so viewportY is about 0.504 and x 0 gives 0.5, near the screen centre.
        float viewportY = (local.y / halfHeight + 1f) / 2f;
        // Viewport fractions are multiplied by screen pixels, and both keep the bottom left
        // origin.
        return new Vector2(viewportX * Screen.width, viewportY * Screen.height);
    }

    private static IngameCameraController.CameraProfile Profile(bool ortho, float height, float rotationX, float fov, float near, float far)
    {
        IngameCameraController.CameraProfile profile = new IngameCameraController.CameraProfile();
        // The fields are set in the same order as the arguments.
        profile.IsOrtho = ortho;
        profile.Height = height;
        profile.RotationX = rotationX;
        profile.FOV = fov;
        profile.Near = near;
        profile.Far = far;
        return profile;
    }

    private static Transform Pose(GameObject parent, string name, Vector3 position, float pitch)
    {
        // The pose is a child of the CameraData object. Setting position after parenting makes it
        // the world position, and the rotation keeps only the pitch, with yaw and roll at 0.
        Transform pose = Child(parent, name).transform;
        pose.position = position;
        pose.rotation = Quaternion.Euler(pitch, 0f, 0f);
        return pose;
    }

    /// <summary>
    /// A curve from 0 at 0 to 1 at 1, straight.
    /// </summary>
    public static AnimationCurve Linear()
    {
        // A tangent of 1 at both keys keeps the curve on y = x between them; for example, 0.25
        // gives 0.25.
        return new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
    }

    private static CustomZoneBorder ZoneBorder(string name)
    {
        // Each border gets its own object, named as passed, plus the shared renderer prefab.
        CustomZoneBorder border = new GameObject(name).AddComponent<CustomZoneBorder>();
        border.m_zoneBorderRendererPrefab = IngamePrefabs.ZoneBorderRenderer;
        return border;
    }

    private static void BuildMaterialLibrary(HexagonMaterialLibrary library)
    {
        // GetFields without flags lists public fields only, and of those only the Material fields
        // get a value.
        foreach (System.Reflection.FieldInfo field in typeof(HexagonMaterialLibrary).GetFields())
        {
            if (field.FieldType == typeof(Material))
            {
                // The material's name is the field name without its first two characters, so a
                // field named m_Water would get a material named Water.
                field.SetValue(library, NewMaterial(field.Name.Substring(2)));
            }
        }
    }

    /// <summary>
    /// The environment of a battle, loaded over the game scene: the ground and its four walls,
    /// which the camera hides on the side it looks over.
    /// </summary>
    private static void BuildEnvironment()
    {
        // The walls stand 20 from the centre on each side, beyond the camera's look-at bounds of
        // 14.
        GameObject environment = new GameObject("Env3D");
        Wall(environment, "SouthWall", new Vector3(0f, 0f, -20f));
        Wall(environment, "NorthWall", new Vector3(0f, 0f, 20f));
        Wall(environment, "WestWall", new Vector3(-20f, 0f, 0f));
        Wall(environment, "EstWall", new Vector3(20f, 0f, 0f));
    }

    private static void Wall(GameObject environment, string tag, Vector3 position)
    {
        GameObject wall = Child(environment, tag);
        // Each wall is tagged with its own name; for example, the east wall carries EstWall,
        // spelled as here.
        wall.tag = tag;
        wall.transform.position = position;
    }

    /// <summary>
    /// A blank material, as the art placeholders are.
    /// </summary>
    public static Material NewMaterial(string name)
    {
        // Passing true lets Activator call a parameterless constructor even if it is not public,
        // so no shader or source material is needed.
        Material material = (Material)Activator.CreateInstance(typeof(Material), true);
        material.name = name;
        return material;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        // Parenting in world space keeps the child's world pose, and callers set its position
        // afterwards.
        child.transform.parent = parent.transform;
        return child;
    }

    public static MovieClipBehaviour Clip(GameObject gameObject, string symbol)
    {
        MovieClipBehaviour clip = gameObject.AddComponent<MovieClipBehaviour>();
        // The symbol is a file name and a symbol in that file, joined by a colon, as in
        // IngameHud.swf:SelectedUnitCursor.
        clip.symbol = symbol;
        return clip;
    }
}
