/*
 * Loads particle effect prefabs, places them on named dummy transforms inside a unit's visual
 * model, and records which effect name and dummy belong to each effect type so other code can look
 * them up later. InitializeAirFx is the plane entry point: it builds the fire and flak effect
 * arrays directly through CreateFXOnDummy and registers the hit, destruction and bomb types
 * through PrepareFxForDummy. Lookups go through the fixed table of dummy names, so types that
 * share a dummy name share one stored transform, and the most recently prepared visual wins. The
 * getters only return what earlier preparation calls stored.
 */
using UnityEngine;

using System;

using GameRules;
using System.Collections.Generic;

public class FXManager : MonoBehaviour
{

    /// <summary>
    /// Effect prefab name for each type, overwritten by every PrepareFxForDummy call for that type.
    /// </summary>
    private Dictionary<FxType, string> m_fxDictionary = null;       //store FxName
    /// <summary>
    /// Keyed by dummy name, not by effect type, so Moving and MovingSecond, or the three plane hit
    /// types, overwrite one another's entry.
    /// </summary>
    private Dictionary<string, Transform> m_fxDummyDictionary = null;    //Dummy Node in prefab

    public GameObject[] m_firePlaneFxs = null;
    public GameObject[] m_dcaPlaneFxs = null;

    /// <summary>
    /// Only used to name the visual in the error logged by GetSnapParticleDummy.
    /// </summary>
    private string m_lastVisualStackName = null;

    /// <summary>
    /// Fixed map from effect type to the dummy name searched for in the visual; every type passed
    /// to the prepare and lookup methods must be a key here or the indexer throws.
    /// </summary>
    private Dictionary<FxType, string> m_fxDictionaryDummyName = null;

    public FXManager()
    {
        m_fxDictionary = new Dictionary<FxType, string>();
        m_fxDummyDictionary = new Dictionary<string, Transform>();

        m_fxDictionaryDummyName = new Dictionary<FxType,string>()
        {
	        {FxType.None,                 string.Empty}, 
	        {FxType.Fire,                 "Dummy_Particle_Fire"}, 
	        {FxType.Fire2,                "Dummy_Particle_Fire"}, 
	        {FxType.Moving,               "Dummy_Particle_Moving"}, 
	        {FxType.MovingSecond,         "Dummy_Particle_Moving"}, 
	        {FxType.Hit,                  "Dummy_Particle_Hit"}, 
	        {FxType.Death,                "Dummy_Particle_Explosion"}, 
	        {FxType.FirePlane,            string.Empty}, 
	        {FxType.DcaPlane,             string.Empty}, 
	        {FxType.HitPlane,             "Dummy_Particle_Hit"}, 
	        {FxType.HitFatalPlane,        "Dummy_Particle_Hit"}, 
	        {FxType.DestroyPlane,         "Dummy_Particle_Hit"}, 
	        {FxType.Miss,                 "Dummy_Particle_Explosion"}, 
	        {FxType.BomberDropBomb,       "Dummy_Particle_Bomb"}, 
	        {FxType.FighterDropBomb,      "Dummy_Particle_Bomb"}
        };
    }

    /// <summary>
    /// A null fxName does nothing. Otherwise the effect is cached through the scene's FX manager,
    /// then the type's dummy is found under visualStack and stored; visualStack must not be null
    /// here because its transform is read directly, even though PrepareFXOnDummy skips a null
    /// visual.
    /// </summary>
    public void PrepareFxForDummy(FxType type, GameObject visualStack, string fxName, float delay = 0)
    {
        if (fxName != null)
        {
            if (!m_fxDictionary.ContainsKey(type))
            {
                m_fxDictionary.Add(type, string.Empty);
            }

            PrepareFXOnDummy(visualStack, fxName, type);

            m_fxDictionary[type] = fxName;
            Transform dummy = UnityHelper.FindTransform(visualStack.transform, m_fxDictionaryDummyName[type]);
            m_lastVisualStackName = visualStack.name;

            // MovingSecond uses the smoke dummy when the model has one, but stores it under the
            // shared moving dummy name, replacing the transform Moving registered.
            if (type == FxType.MovingSecond)
            {
                Transform dummy1 = UnityHelper.FindTransform(visualStack.transform, "Dummy_Particle_Moving_Smoke");
                if (dummy1 != null)
                {
                    dummy = dummy1;
                }
            }

            // A null dummy is stored as well, and GetSnapParticleDummy then treats that entry as
            // missing.
            if (!m_fxDummyDictionary.ContainsKey(m_fxDictionaryDummyName[type]))
            {
                m_fxDummyDictionary.Add(m_fxDictionaryDummyName[type], dummy);
            }
            else
            {
                m_fxDummyDictionary[m_fxDictionaryDummyName[type]] = dummy;
            }
        }
    }

    public Transform GetSnapParticleDummy(FxType fxType)
    {
        Transform dummy = null;

        // Also fails when the stored transform is null, which happens when FindTransform found no
        // dummy at preparation time or when the Unity object has since been destroyed.
        if (!m_fxDummyDictionary.TryGetValue(m_fxDictionaryDummyName[fxType], out dummy) || dummy == null)
        {
            Debug.LogError(string.Format("Can not find dummy \"{0}\" for fx {1} with visual \"{2}\"", m_fxDictionaryDummyName[fxType], fxType, m_lastVisualStackName));
            return null;
        }
        return dummy;
    }

    public void InitializeAirFx(GameObject visualStack, bool isBomber)
    {
        // FIRE
        List<GameObject> fxs = new List<GameObject>();
        // Six fire effects go on Dummy_Particle_Fire1 to Dummy_Particle_Fire6, each with its own
        // random start delay between 0 and 0.025 seconds, so they start at slightly different
        // times.
        int fireNumber = 6;
        float maxDelay = 0.025f;
        for (int i = 0; i < fireNumber; i++)
        {
            GameObject go = CreateFXOnDummy(visualStack, "Plane_Fire", "Dummy_Particle_Fire" + (i + 1), true, UnityEngine.Random.Range(0, maxDelay));
            fxs.Add(go);
        }
        // Entries are null where a dummy or the prefab was missing, since CreateFXOnDummy then
        // returns null and the result is added anyway.
        m_firePlaneFxs = fxs.ToArray();
        
        // DCA


        List<GameObject> dcaFxs = new List<GameObject>();
        int dcaNumber = 4;
        // Each flak burst starts where the previous one did plus a random 0.04 to 0.08 and the
        // fixed step for its index; with every random step at 0.06 the four start delays are 0,
        // 0.23, 0.66 and 0.82 seconds.
        float[] delays = new float[4] { .17F, .37f, .1f, .07F };
        float minDelay = 0.04F;
        float maxDelay1 = 0.08F;
        float delay = 0;
        for (int i = 0; i < dcaNumber; i++)
        {
            float delayAdd = UnityEngine.Random.Range(minDelay, maxDelay1);
            GameObject go = CreateFXOnDummy(visualStack, "Anti_Air_Explosions", "Dummy_Particle_Flak" + (i + 1), true, delay);
            delay += delayAdd;
            delay += delays[i];
            dcaFxs.Add(go);
        }
        m_dcaPlaneFxs = dcaFxs.ToArray();

        PrepareFxForDummy(FxType.HitPlane, visualStack, "Plane_Hit_Smoke");
        PrepareFxForDummy(FxType.HitFatalPlane, visualStack, "Plane_Hit_Smoke_Burning");
        PrepareFxForDummy(FxType.DestroyPlane, visualStack, "Plane_Explosion");

        // Only one of the two bomb types is prepared per visual, so GetSnapParticleDummy logs an
        // error for the other.
        if (isBomber)
        {
            PrepareFxForDummy(FxType.BomberDropBomb, visualStack, "Bomber_Attack");
        }
        else
        {
            PrepareFxForDummy(FxType.FighterDropBomb, visualStack, "Fighter_Bomb_Attack");
        }
    }


    /// <summary>
    /// Returns null for a type that no preparation call has registered.
    /// </summary>
    public string GetFXName(FxType name)
    {
        if (m_fxDictionary.ContainsKey(name))
        {
            return m_fxDictionary[name];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Only the two plane arrays are held; both stay null until InitializeAirFx has run.
    /// </summary>
    public GameObject[] GetFXsByName(FxType name)
    {
        switch (name)
        {
            case FxType.FirePlane:              return m_firePlaneFxs;
            case FxType.DcaPlane:               return m_dcaPlaneFxs;

            default: return null;
        }
    }

    void PrepareFXOnDummy(GameObject visualStack, string fxName, FxType fxType)
    {
        // A name equal to "0" or a missing visual skips caching.
        if (!"0".Equals(fxName) && visualStack != null)
        {
            WBGameSceneManager.GetSceneManager().m_fxSceneManager.PrepareCachedFx(fxName, fxType);
        }
    }

    GameObject CreateFXOnDummy(GameObject visualStack, string fxName, string dummyName, bool useDelay = false, float delay = 0)
    {
        if (!"0".Equals(fxName) && visualStack != null)
        {
            // Effect prefabs are loaded from the current battle's folder, so this needs the
            // scenario logic to exist already.
            string mapName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;

            GameObject temp = null;
        
            UnityEngine.Object FXObject = null;
            Transform dummy = UnityHelper.FindTransform(visualStack.transform, dummyName);
            if (dummy != null)
            {
                FXObject = ResourceManager.Instance.LoadResource(mapName + "/FX/Effects/", fxName);
                if (FXObject != null)
                {
                    //Instance de même type que FXObject
                    temp = UnityEngine.Object.Instantiate(FXObject) as GameObject;
                    if (temp != null)
                    {
                        if (useDelay)
                        {
                            ParticleSystem[] children = temp.GetComponentsInChildren<ParticleSystem>();
                            foreach(ParticleSystem child in children)
                            {
                                // startDelay is set on every particle system under the instance,
                                // so nested emitters are delayed together.
                                child.startDelay = delay;
                            }
                        }

                        // World position and rotation are copied before parenting; assigning
                        // transform.parent keeps the world pose, so the effect sits on the dummy
                        // and then follows it.
                        temp.transform.position = dummy.position;

                        //Orientation du particule = celle du dummy
                        temp.transform.rotation = dummy.rotation;

                       
                        
                        //Rattacher le particule en tant que FILS du dummy (même local height aussi)
                        temp.transform.parent = dummy;
                    }
                }
            }

            return temp;
        }

        return null;
    }
}
