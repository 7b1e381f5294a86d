// The start of the game: the prefabs of the game scene, built in code as the Unity editor would have
// saved them: those its managers point at (hexagons, unit stacks and their hud, piece and effects,
// borders, flags, marks) and those its code loads by name (ResourceManager.LoadResource and
// Resources.Load: "<battle>/Maps/<battle>" the graphic map, "<battle>/Units/<graph>" a unit's model,
// "<battle>/Units/BakedUnits/<graph>_MeshBaker" its baker, "<battle>/FX/Effects/<fx>" an effect).
// Each is the plainest object that the code can use: nothing is drawn, but meshes have their real
// size, so that the hexagons are laid out and the map is framed.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class IngamePrefabs
{
    /// <summary>
    /// The battles of the shipped data.
    /// </summary>
    public static readonly string[] Battles = { "WB001" };

    /// <summary>
    /// Width of a hexagon, from one corner to the opposite one (its height is √3/2 of it).
    /// </summary>
    public const float HexagonWidth = 2f;

    /// <summary>
    /// The effects the code loads by name, besides those the unit sheets name.
    /// </summary>
    private static readonly string[] Effects =
    {
        "Bomb_Impact", "Zone_Bombing", "Plane_Fire", "Anti_Air_Explosions", "Plane_Hit_Smoke",
        "Plane_Hit_Smoke_Burning", "Plane_Explosion", "Bomber_Attack", "Fighter_Bomb_Attack",
    };

    /// <summary>
    /// The dummies of a unit's model, where its effects and hud are placed.
    /// </summary>
    private static readonly string[] Dummies =
    {
        "Dummy_Root", "Dummy_Particle_Fire", "Dummy_Particle_Moving", "Dummy_Particle_Moving_Smoke",
        "Dummy_Particle_Hit", "Dummy_Particle_Explosion", "Dummy_Particle_Bomb",
        "Dummy_Particle_Fire1", "Dummy_Particle_Fire2", "Dummy_Particle_Fire3", "Dummy_Particle_Fire4",
        "Dummy_Particle_Fire5", "Dummy_Particle_Fire6", "Dummy_Particle_Flak1", "Dummy_Particle_Flak2",
        "Dummy_Particle_Flak3", "Dummy_Particle_Flak4",
    };

    private static readonly Dictionary<string, GameObject> s_assets = new Dictionary<string, GameObject>();

    public static void Register()
    {
        foreach (string battle in Battles)
        {
            string battleFolder = battle;
            Engine.RegisterPrefab(battle + "/Maps/" + battle, () => BuildMap(battleFolder));
            foreach (string graph in UnitGraphs(battle))
            {
                string graphName = graph;
                Engine.RegisterPrefab(battle + "/Units/" + graph, () => BuildUnitModel(graphName));
                Engine.RegisterPrefab(battle + "/Units/BakedUnits/" + graph + "_MeshBaker", () => BuildMeshBaker(graphName + "_MeshBaker"));
            }
            foreach (string effect in EffectNames(battle))
            {
                string effectName = effect;
                Engine.RegisterPrefab(battle + "/FX/Effects/" + effect, () => BuildEffect(effectName));
            }
        }
    }

    /// <summary>
    /// The 3D models the units of a battle show: column 6 of the equipment sheet, and the flags
    /// of the stacks only detected.
    /// </summary>
    private static IEnumerable<string> UnitGraphs(string battle)
    {
        HashSet<string> graphs = new HashSet<string> { "GRUFLABLU", "GRUFLARED" };
        foreach (string[] line in SheetLines(battle, "MEQ"))
        {
            if (line.Length > 7 && line[7] != "0")
            {
                graphs.Add(line[7]);
            }
        }
        return graphs;
    }

    /// <summary>
    /// The effects the equipment sheet names (columns 55 to 62), with those the code names.
    /// </summary>
    private static IEnumerable<string> EffectNames(string battle)
    {
        HashSet<string> effects = new HashSet<string>(Effects);
        foreach (string[] line in SheetLines(battle, "MEQ"))
        {
            for (int column = 56; column <= 63 && column < line.Length; column++)
            {
                if (line[column] != "0" && line[column].Length > 0)
                {
                    effects.Add(line[column]);
                }
            }
        }
        return effects;
    }

    private static IEnumerable<string[]> SheetLines(string battle, string sheet)
    {
        string file = Path.Combine(Engine.ResourcesRoot, battle, "ParametersData", sheet + ".txt");
        if (!File.Exists(file))
        {
            yield break;
        }
        foreach (string line in File.ReadAllLines(file))
        {
            yield return line.TrimEnd('\r').Split(';');
        }
    }

    /// <summary>
    /// An asset built once and kept, as a prefab the inspector points at.
    /// </summary>
    private static GameObject Asset(string name, Func<GameObject> build)
    {
        GameObject asset;
        if (!s_assets.TryGetValue(name, out asset) || asset == null)
        {
            asset = Engine.BuildAsset(build);
            s_assets[name] = asset;
        }
        return asset;
    }

    /// <summary>
    /// The logic part of a hexagon; its graphic part is made apart and set under it.
    /// </summary>
    public static GameObject Hexagon
    {
        get
        {
            return Asset("Hexagon", () =>
            {
                GameObject hexagon = new GameObject("Hexagon");
                hexagon.AddComponent<Hexagon>();
                return hexagon;
            });
        }
    }

    /// <summary>
    /// The mesh of a hexagon (flat topped, HexagonWidth wide), whose size lays the map out.
    /// </summary>
    public static GameObject GraphicHexagon
    {
        get
        {
            return Asset("GraphicHexagon", () =>
            {
                GameObject hexagon = new GameObject("GraphicHexagon");
                hexagon.AddComponent<GraphicHexagon>();
                Mesh mesh = new Mesh();
                Vector3[] corners = new Vector3[6];
                for (int i = 0; i < 6; i++)
                {
                    double angle = Math.PI / 3.0 * i;
                    corners[i] = new Vector3((float)Math.Cos(angle) * HexagonWidth / 2f, 0f, (float)Math.Sin(angle) * HexagonWidth / 2f);
                }
                mesh.vertices = corners;
                mesh.triangles = new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4, 0, 4, 5 };
                hexagon.AddComponent<MeshFilter>().sharedMesh = mesh;
                hexagon.AddComponent<MeshRenderer>();
                return hexagon;
            });
        }
    }

    /// <summary>
    /// An object with a flat square mesh of that side, for the things that only need a renderer.
    /// </summary>
    public static GameObject Flat(string name, float side)
    {
        return Asset(name, () => BuildFlat(new GameObject(name), side));
    }

    private static GameObject BuildFlat(GameObject gameObject, float side)
    {
        Mesh mesh = new Mesh();
        float half = side / 2f;
        mesh.vertices = new[] { new Vector3(-half, 0f, -half), new Vector3(half, 0f, -half), new Vector3(half, 0f, half), new Vector3(-half, 0f, half) };
        mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        gameObject.AddComponent<MeshFilter>().sharedMesh = mesh;
        gameObject.AddComponent<MeshRenderer>();
        return gameObject;
    }

    /// <summary>
    /// The graphic map of a battle: the ground seen, and the logic map's extent that frames the fog
    /// camera (a little larger than the 11 x 9 hexagons of the map).
    /// </summary>
    private static GameObject BuildMap(string battle)
    {
        GameObject map = new GameObject(battle);
        BuildFlat(GameScenario.Child(map, "Ground"), 40f);
        BuildFlat(GameScenario.Child(map, "LogicMap"), 20f);
        return map;
    }

    /// <summary>
    /// A unit's model: its animations, its dummies and a skinned mesh that the bakers take.
    /// </summary>
    private static GameObject BuildUnitModel(string graph)
    {
        GameObject model = new GameObject(graph);
        model.AddComponent<Animation>();
        foreach (string dummy in Dummies)
        {
            GameScenario.Child(model, dummy);
        }
        SkinnedMeshRenderer skin = GameScenario.Child(model, graph + "_Mesh").AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = Flat("UnitMesh", 1f).GetComponent<MeshFilter>().sharedMesh;
        return model;
    }

    private static GameObject BuildMeshBaker(string name)
    {
        GameObject baker = new GameObject(name);
        baker.AddComponent<MB2_MeshBaker>();
        return baker;
    }

    public static GameObject MeshBaker
    {
        get { return Asset("StackPieceMeshBaker", () => BuildMeshBaker("StackPieceMeshBaker")); }
    }

    private static GameObject BuildEffect(string name)
    {
        GameObject effect = new GameObject(name);
        effect.AddComponent<ParticleSystem>();
        return effect;
    }

    /// <summary>
    /// A stack on the map: its model's holder (graphic stack), its hud and its piece of the 2D map.
    /// </summary>
    public static GameObject UnitStack
    {
        get
        {
            return Asset("UnitStack", () =>
            {
                GameObject stack = new GameObject("UnitStack");
                UnitStack unitStack = stack.AddComponent<UnitStack>();
                unitStack.m_graphicStack = GraphicStack;
                unitStack.m_stackHudPrefab = StackHud;
                unitStack.m_stackPiecePrefab = StackPiece;
                return stack;
            });
        }
    }

    private static GameObject GraphicStack
    {
        get
        {
            return Asset("GraphicStack", () =>
            {
                GameObject graphicStack = new GameObject("GraphicStack");
                StackGraphic stackGraphic = graphicStack.AddComponent<StackGraphic>();
                stackGraphic.m_correctionRotation = GameScenario.Child(graphicStack, "CorrectionRotation");

                GameObject fxManager = GameScenario.Child(graphicStack, "FXManager");
                stackGraphic.m_FXManager = fxManager;
                FXManager fx = fxManager.AddComponent<FXManager>();

                GameObject effect = GameScenario.Child(graphicStack, "EffectManager");
                EffectManager effectManager = effect.AddComponent<EffectManager>();
                effectManager.m_fxManager = fx;
                effectManager.m_audioIdle = effect.AddComponent<AudioSource>();
                effectManager.m_audioMove = GameScenario.Child(effect, "AudioMove").AddComponent<AudioSource>();
                effectManager.m_combatAmbiance = GameScenario.Child(effect, "AudioCombatAmbiance").AddComponent<AudioSource>();
                effectManager.m_audioFXs = new AudioSource[3];
                for (int i = 0; i < effectManager.m_audioFXs.Length; i++)
                {
                    effectManager.m_audioFXs[i] = GameScenario.Child(effect, "AudioFX" + i).AddComponent<AudioSource>();
                }
                stackGraphic.m_effect = effect;
                return graphicStack;
            });
        }
    }

    private static GameObject StackHud
    {
        get
        {
            return Asset("StackHud", () =>
            {
                GameObject hud = new GameObject("StackHud");
                StackHud stackHud = hud.AddComponent<StackHud>();
                stackHud.m_stackHud = ClipObject(hud, "StackHudClip", "IngameHud.swf:StackHud");
                stackHud.m_commandHud = ClipObject(hud, "CommandHudClip", "IngameHud.swf:CommandHud");
                return hud;
            });
        }
    }

    private static GameObject StackPiece
    {
        get
        {
            return Asset("StackPiece", () =>
            {
                GameObject piece = new GameObject("StackPiece");
                StackPiece stackPiece = piece.AddComponent<StackPiece>();
                stackPiece.m_bgClip = ClipObject(piece, "BgClip", "IngameHud.swf:StackPieceBg").GetComponent<MovieClipBehaviour>();
                stackPiece.m_profilClip = ClipObject(piece, "ProfilClip", "IngameHud.swf:StackPieceProfil").GetComponent<MovieClipBehaviour>();
                stackPiece.m_commandUnit = ClipObject(piece, "CommandUnitClip", "IngameHud.swf:StackPieceCommand").GetComponent<MovieClipBehaviour>();
                stackPiece.m_stackStatus = ClipObject(piece, "StackStatusClip", "IngameHud.swf:StackPieceStatus").GetComponent<MovieClipBehaviour>();
                stackPiece.m_stackUnknown = ClipObject(piece, "StackUnknownClip", "IngameHud.swf:StackPieceUnknown").GetComponent<MovieClipBehaviour>();
                stackPiece.m_bg3DPrefab = StackPieceBackground;
                // Places of the backgrounds: 0 for one unit, 1-2 for two, 3-5 for three, 6-8 the
                // commander's mark, 9 a lone piece with marks.
                stackPiece.m_positionsList = new List<GameObject>();
                for (int i = 0; i < 10; i++)
                {
                    GameObject position = GameScenario.Child(piece, "Position" + i);
                    position.transform.position = new Vector3(0.2f * i, 0.05f * i, 0f);
                    stackPiece.m_positionsList.Add(position);
                }
                return piece;
            });
        }
    }

    private static GameObject StackPieceBackground
    {
        get
        {
            return Asset("StackPieceBG", () =>
            {
                GameObject background = new GameObject("StackPieceBG");
                StackPieceBG stackPieceBG = background.AddComponent<StackPieceBG>();
                stackPieceBG.m_meshBG = BuildFlat(GameScenario.Child(background, "MeshBG"), 1f);
                return background;
            });
        }
    }

    /// <summary>
    /// A child showing a clip in the 3D scene (MovieClipBehaviour) on a renderer.
    /// </summary>
    private static GameObject ClipObject(GameObject parent, string name, string symbol)
    {
        GameObject clip = GameScenario.Child(parent, name);
        GameScenario.Clip(clip, symbol);
        clip.AddComponent<MeshRenderer>();
        return clip;
    }

    /// <summary>
    /// A line of a zone's border: its renderer, a line and its transparent edge.
    /// </summary>
    public static GameObject ZoneBorderRenderer
    {
        get
        {
            return Asset("ZoneBorderRenderer", () =>
            {
                GameObject border = new GameObject("ZoneBorderRenderer");
                BorderRenderer borderRenderer = border.AddComponent<BorderRenderer>();
                borderRenderer.m_lineRenderer = border.AddComponent<LineRenderer>();
                borderRenderer.m_alphaLineRenderer = GameScenario.Child(border, "AlphaLine").AddComponent<LineRenderer>();
                return border;
            });
        }
    }

    /// <summary>
    /// A line of the map's limit.
    /// </summary>
    public static GameObject Line
    {
        get
        {
            return Asset("BorderLine", () =>
            {
                GameObject line = new GameObject("BorderLine");
                line.AddComponent<LineRenderer>();
                return line;
            });
        }
    }

    public static GameObject FloatingText
    {
        get
        {
            return Asset("FloatingText", () =>
            {
                GameObject text = new GameObject("FloatingText");
                FloatingText floatingText = text.AddComponent<FloatingText>();
                floatingText.m_floatingTextClip = GameScenario.Clip(text, "IngameHud.swf:FloatingText");
                return text;
            });
        }
    }

    public static GameObject BoltAnimation
    {
        get
        {
            return Asset("BoltAnimation", () =>
            {
                GameObject bolt = new GameObject("BoltAnimation");
                BoltAnimation boltAnimation = bolt.AddComponent<BoltAnimation>();
                boltAnimation.m_boltAnimationClip = GameScenario.Clip(bolt, "IngameHud.swf:BoltAnimation");
                return bolt;
            });
        }
    }

    /// <summary>
    /// A mark of the combats over a stack: an object with a renderer.
    /// </summary>
    public static GameObject CombatMark(string name)
    {
        return Flat(name, 1f);
    }

    /// <summary>
    /// The flag raised at each impulsion: a skinned cloth and its animation.
    /// </summary>
    public static GameObject ImpulseFlag
    {
        get
        {
            return Asset("ImpulseFlag", () =>
            {
                GameObject flag = new GameObject("ImpulseFlag");
                flag.AddComponent<Animation>();
                SkinnedMeshRenderer cloth = GameScenario.Child(flag, "Cloth").AddComponent<SkinnedMeshRenderer>();
                cloth.sharedMesh = Flat("FlagMesh", 10f).GetComponent<MeshFilter>().sharedMesh;
                return flag;
            });
        }
    }

    /// <summary>
    /// The anti-air missile: its flight curve and its two effects.
    /// </summary>
    public static GameObject Sam
    {
        get
        {
            return Asset("Sam", () =>
            {
                GameObject sam = new GameObject("Sam");
                SamTrajectory trajectory = sam.AddComponent<SamTrajectory>();
                trajectory.m_speedAnimationCurve = GameScenario.Linear();
                trajectory.m_movementFx = GameScenario.Child(sam, "MovementFx").AddComponent<ParticleSystem>();
                trajectory.m_explosionFx = GameScenario.Child(sam, "ExplosionFx").AddComponent<ParticleSystem>();
                return sam;
            });
        }
    }
}
