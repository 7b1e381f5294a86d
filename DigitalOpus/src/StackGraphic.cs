/*
 * Builds and maintains the 3D model for a unit stack or air unit on the map, together with its
 * sound names and effects. The public CreateVisualStack overloads and the visibility handling all
 * lead into one private CreateVisualStack. It releases the old model, loads or reuses one,
 * registers it with the scene's mesh baker and hooks its animation into the EffectManager on
 * m_effect. UpdateGraphicVisibility chooses between dropping the baked mesh, showing a faction
 * flag model and showing the real unit. The mesh baker calls find a unit's mesh by
 * m_currentUnitId, m_graphName and m_availableTexture, so each rebuild removes the mesh under the
 * old values before it changes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameRules;

public class StackGraphic : MonoBehaviour {

    /// <summary>
    /// m_effect carries the EffectManager and m_FXManager the FXManager; both are fetched with
    /// GetComponent each time they are used.
    /// </summary>
    public GameObject m_visualStack = null,
                      m_effect = null,
                      m_FXManager = null;

    /// <summary>
    /// Each register and remove call to the mesh baker receives its negation, so the value must be
    /// the same for a pair of these calls.
    /// </summary>
    bool m_availableTexture = true;

    private string  m_graphName = "",
                    m_currentUnitId = "";
    public float m_stackBottomDefaultY = 0f;

    public GameObject m_correctionRotation = null;
    /// <summary>
    /// Set while the flag model stands in for the unit. SetAvailableTexture does nothing in that
    /// time, and CreateVisualStack clears it.
    /// </summary>
    private bool    m_detectedGraphic = false;

    /// <summary>
    /// Cleared when the stack turns invisible. CreateVisualStack then destroys the old object
    /// directly instead of through the mesh baker, and sets the flag again.
    /// </summary>
    public bool m_graphicStackVisible = true;

    /// <summary>
    /// Layer of the last creation, reused by SetAvailableTexture.
    /// </summary>
    int m_layer = 0;
    /// <summary>
    /// ExcelId of the top unit whose FX were last prepared; empty makes the next InitializeFxStack
    /// prepare them again.
    /// </summary>
    string m_lastFxsUnitId = string.Empty;

    #region Accessors

    public string GraphName
    {
        get { return m_graphName; }
        set { m_graphName = value; }
    }

    public string CurrentUnitId
    {
        get { return m_currentUnitId; }
        set { m_currentUnitId = value; }
    }

    #endregion

    #region Creation / Deletion methods

    /// <summary>
    /// With debug set, sound and FX setup are skipped. A given visualStack is reused instead of
    /// loading a new model.
    /// </summary>
    public void CreateVisualStack(StackLogic logicStack, int layer, GameObject visualStack = null, bool debug = false)
    {
        UnitData topUnitData = logicStack.GetStackTopUnitId();
        bool available = logicStack.DisplayUnitAvailable();

        this.CreateVisualStack(topUnitData.ExcelId, logicStack.Get3DAssetsName(topUnitData), available, layer, visualStack);

        if (!debug)
        {
            this.InitializeSoundStack(logicStack);
            this.InitializeFxStack(logicStack);
        }
    }

    /// <summary>
    /// Air units are always shown as available and get air FX instead of the stack FX.
    /// </summary>
    public void CreateVisualStack(AirUnitLogic airUnitLogic, int layer)
    {
        this.CreateVisualStack(airUnitLogic.AirUnitData.ExcelId, airUnitLogic.Get3DAssetsName(airUnitLogic.AirUnitData), true, layer);
        this.InitializeAirUnitSound(airUnitLogic);
        this.InitializeFxAirUnit(airUnitLogic.CanBombing());
    }

    private void CreateVisualStack(string unitId, string graphName, bool displayAvailable, int layer, GameObject visualStack = null)
    {
        // The old model is released only when a different object replaces it, so passing the
        // current m_visualStack keeps it. While visible, it goes through the mesh baker under the
        // old ids. Once hidden, its baked mesh was already removed, so the object is destroyed
        // directly.
        if (visualStack != m_visualStack)
        {
            if (m_graphicStackVisible)
            {
                DestroyCurrentBakedMesh(m_visualStack);
            }
            else
            {
                UnityEngine.Object.Destroy(m_visualStack);
            }
        }

        m_currentUnitId = unitId;
        m_graphName = graphName;
        m_layer = layer;

        if (visualStack == null)
        {
            // The resource folder is the first five characters of the unit id plus /Units/. An id
            // shorter than five characters makes Substring throw.
            UnityEngine.Object resource = ResourceManager.Instance.LoadResource(m_currentUnitId.Substring(0, 5) + "/Units/", m_graphName);
            if (null != resource)
            {
                m_visualStack = GameObject.Instantiate(resource) as GameObject;
            }

            // Falls back to an empty GameObject so the transform setup and mesh baker calls below
            // still have an object.
            if (m_visualStack == null)
            {
                Debug.LogError("Could not instantiate resource with path : " + m_currentUnitId.Substring(0, 5) + "/Units/" + m_graphName);
                m_visualStack = new GameObject();
            }
            m_visualStack.transform.parent = this.transform;
            // Rotation comes from m_correctionRotation and position from this object's parent, so
            // both must exist.
            m_visualStack.transform.rotation = m_correctionRotation.transform.rotation;
            m_visualStack.transform.position = this.transform.parent.position;
            Vector3 visualPosition = m_visualStack.transform.position;
            m_visualStack.transform.position = visualPosition;
            m_visualStack.name = "Mesh_" + m_currentUnitId;
        }
        else
        {
            m_visualStack = visualStack;
        }

        this.m_availableTexture = displayAvailable;

        // Registers the new model under the fields just assigned, so this must follow them.
        this.CreateCurrentBakedMesh(layer);

        this.m_graphicStackVisible = true;
        this.m_detectedGraphic = false;

        m_effect.name = "EffectManager_" + m_currentUnitId;

        // Flag models get no animation hookup.
        if (!this.IsUnknownUnitMesh())
        {
            m_effect.GetComponent<EffectManager>().InitializeAnimationSystem(m_visualStack.GetComponent<Animation>());
        }
    }

    /// <summary>
    /// Removes this unit's mesh from the baker using the current fields. An object passed in is
    /// handed to the baker for destruction rather than destroyed here.
    /// </summary>
    public void DestroyCurrentBakedMesh(GameObject delayedObjectDestruction = null)
    {
        WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryDestroyUnitMesh(m_currentUnitId, m_graphName, m_visualStack, !m_availableTexture);

        if (delayedObjectDestruction != null)
        {
            WBGameSceneManager.GetSceneManager().m_meshBakerManager.DestroyObjectUsedByMeshBaker(delayedObjectDestruction);
        }
    }

    public void CreateCurrentBakedMesh(int layer)
    {
        WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryRegroupUnitMesh(m_currentUnitId, m_graphName, m_visualStack, layer, !m_availableTexture);
    }

    #endregion

    #region State handling

    /// <summary>
    /// Invisible acts only on the first call after the stack was visible, while Detected rebuilds
    /// the flag on every call. Both clear m_lastFxsUnitId so the FX are prepared again when the
    /// unit reappears.
    /// </summary>
    public void UpdateGraphicVisibility(StackLogic logicStack)
    {
        switch (logicStack.Visibility)
        {
            case StackVisibility.Invisible:
                if (this.m_graphicStackVisible)
                {
                    this.m_graphicStackVisible = false;

                    DestroyCurrentBakedMesh();

                    m_lastFxsUnitId = string.Empty;
                }
                break;
            case StackVisibility.Detected:
                DetectedGraphic(logicStack);
                // Set after DetectedGraphic because the CreateVisualStack call inside it clears
                // this flag.
                m_detectedGraphic = true;

                m_lastFxsUnitId = string.Empty;
                break;
            case StackVisibility.PartlyIdentified:
                ShowStack(logicStack);
                break;
            case StackVisibility.Identified: // User stack.
                ShowStack(logicStack);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// When the asset name matches the current model, the existing object and its texture state are
    /// kept, so CreateVisualStack neither destroys nor reloads anything.
    /// </summary>
    private void ShowStack(StackLogic logicStack)
    {
        UnitData topUnitData = logicStack.GetStackTopUnitId();
        bool available = logicStack.DisplayUnitAvailable();

        GameObject visualStackReference = null;
        if (logicStack.Get3DAssetsName(topUnitData) == m_graphName)
        {
            visualStackReference = this.m_visualStack;
            available = m_availableTexture;
        }

        this.CreateVisualStack(logicStack.GetStackTopUnitId().ExcelId, logicStack.Get3DAssetsName(topUnitData), available, LayerMask.NameToLayer("Units"), visualStackReference);

        this.InitializeSoundStack(logicStack);
        this.InitializeFxStack(logicStack);

        this.gameObject.transform.rotation = Quaternion.Euler(0, MapConstants.GetAngleFromOrientation(topUnitData.Orientation), 0);

        // A stack in movement state keeps it; any other state is forced to selection.
        if (m_effect.GetComponent<EffectManager>().m_state != ActionManager.ActionStates.MovementState)
        {
            m_effect.GetComponent<EffectManager>().ForceState(ActionManager.ActionStates.SelectionState);
        }
    }

    public void SetAvailableTexture(bool available)
    {
        // Rebuilds only when the value really changes and a real unit model is shown. While the
        // stack is hidden or flagged, the new value is dropped.
        if (m_availableTexture != available && m_graphicStackVisible && !m_detectedGraphic)
        {
            DestroyCurrentBakedMesh();
            m_availableTexture = available;
            CreateCurrentBakedMesh(m_layer);    // Layer should not have changed.
        }
    }

    /// <summary>
    /// Returns the root renderer if there is one. Otherwise it collects SkinnedMeshRenderers from
    /// direct children only, so other renderer types and deeper descendants are left out.
    /// </summary>
    public List<Renderer> GetRenderers()
    {
        List<Renderer> renderers = new List<Renderer>();
        Renderer rendererTmp = m_visualStack.GetComponent<Renderer>();
       
        if (rendererTmp == null)
        {
            for (int childIndex = 0; childIndex < m_visualStack.transform.childCount; ++childIndex)
            {
                GameObject child = m_visualStack.transform.GetChild(childIndex).gameObject;
                if (child != null)
                {
                    SkinnedMeshRenderer smr = child.GetComponent<Renderer>() as SkinnedMeshRenderer;
                    if (smr != null)
                    {
                        renderers.Add(smr);
                    }                    
                }
            }
        }
        else
        {
            renderers.Add(rendererTmp);
        }

        return renderers;
    }

    /// <summary>
    /// The Blue faction gets GRUFLABLU and every other faction GRUFLARED. The new id keeps the old
    /// five-character prefix so the resource folder stays the same, and its GRUFLA part is what
    /// IsUnknownUnitMesh tests.
    /// </summary>
    private void DetectedGraphic(StackLogic logicStack)
    {

        string graphName = null;
        if (logicStack.GetStackFaction() == ScenarioConstants.Faction.Blue)
        {
            graphName = "GRUFLABLU";
        }
        else
        {
            graphName = "GRUFLARED";
        }
        string unitId = m_currentUnitId.Substring(0, 5) + graphName;

        this.CreateVisualStack(unitId, graphName, true, LayerMask.NameToLayer("Units"));

        // Flags face a fixed 180 degrees instead of the unit's orientation.
        this.gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
        m_effect.GetComponent<EffectManager>().SetState(ActionManager.ActionStates.DetectedFlagState);
    }

    #endregion

    #region Sound & FX

    /// <summary>
    /// A null stack is ignored without a message, while InitializeFxStack logs an error for it.
    /// </summary>
    public void InitializeSoundStack(StackLogic logicStack)
    {
        if (logicStack != null)
        {
            UnitData unitData = logicStack.GetStackTopUnitId();
            string movementFileName = logicStack.GetUnitSoundName(unitData, SOUSME.e_MoveFileName004);
            string shootFileName = logicStack.GetUnitSoundName(unitData, SOUSME.e_FightFileName005);
            string deathFileName = logicStack.GetUnitSoundName(unitData, SOUSME.e_LostFileName009);
            string hitFileName = logicStack.GetUnitSoundName(unitData, SOUSME.e_ParFileName008);
            m_effect.GetComponent<EffectManager>().SetFileNames(movementFileName, shootFileName, deathFileName, hitFileName);
        }
    }

    public void InitializeAirUnitSound(AirUnitLogic airUnitLogic)
    {
        string movementFileName = airUnitLogic.GetUnitSoundName(airUnitLogic.AirUnitData, SOUSME.e_MoveFileName004);
        string shootFileName = airUnitLogic.GetUnitSoundName(airUnitLogic.AirUnitData, SOUSME.e_FightFileName005);
        string deathFileName = airUnitLogic.GetUnitSoundName(airUnitLogic.AirUnitData, SOUSME.e_LostFileName009);
        // No hit sound name is read for air units, so the movement sound fills that slot.
        m_effect.GetComponent<EffectManager>().SetFileNames(movementFileName, shootFileName, deathFileName, movementFileName);
    }

    public void InitializeFxStack(StackLogic stackLogic)
    {
        if (stackLogic != null)
        {
            UnitData unitData = stackLogic.GetStackTopUnitId();
            // All work is skipped while the top unit stays the same. At Detected or lower
            // visibility the id is not remembered, so the next call prepares the FX again; this
            // depends on weaker levels having lower StackVisibility values.
            if (unitData.ExcelId != m_lastFxsUnitId)
            {
                if (stackLogic.Visibility <= StackVisibility.Detected)
                {
                    m_lastFxsUnitId = string.Empty;
                }
                else
                {
                    m_lastFxsUnitId = unitData.ExcelId;
                }

                string movementFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_MoveFxFileName060);
                string moveSecondFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_MoveFxFileName2061);
                string hitFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_HitFxFileName062);
                string deathFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_DeathFxFileName063);
                string missFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_MissFxFileName064);
                string fireFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_FireFxFileName065);
                string fireSecondFxName = stackLogic.GetUnitFXName(unitData, MEQNUM.e_FireFxFileName2067);

                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Moving, m_visualStack, movementFxName, 0);
                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.MovingSecond, m_visualStack, moveSecondFxName, 0);
                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Hit, m_visualStack, hitFxName, 0);
                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Death, m_visualStack, deathFxName, 0);
                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Miss, m_visualStack, missFxName, 0);
                m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Fire, m_visualStack, fireFxName, 0);
                // The second fire FX is optional; a null, empty or "0" name means there is none.
                if (fireSecondFxName != null && fireSecondFxName != "0" && fireSecondFxName.Length > 0)
                {
                    m_FXManager.GetComponent<FXManager>().PrepareFxForDummy(FxType.Fire2, m_visualStack, fireSecondFxName, 0);
                }

                if (m_effect != null && m_effect.GetComponent<EffectManager>() != null)
                {
                    string reactionFx = stackLogic.GetFireFXEvents(unitData, MEQNUM.e_FxFireEvents057);
                    m_effect.GetComponent<EffectManager>().CreateFireFXEvents(reactionFx, stackLogic.GetShootType());
                }
            }
        }
        else
        {
            Debug.LogError("InitializeFxStack> Error called with null stack");
        }
    }

    public void InitializeFxAirUnit(bool isBomber)
    {
        m_FXManager.GetComponent<FXManager>().InitializeAirFx(m_visualStack, isBomber);
    }

    #endregion

    /// <summary>
    /// True for the flag ids built by DetectedGraphic, which contain GRUFLA.
    /// </summary>
    public bool IsUnknownUnitMesh()
    {
        return this.m_currentUnitId.Contains("GRUFLA");
    }
}
