/*
 * Drives a short, timer-based ambush sequence in which the target stack fires on the selected
 * stack. Initialize caches both stacks' logic and coordinates and builds the effect-manager
 * dictionary, so it must run before StartCombatAmbushAnimation. That start call plays the fire
 * animation and floating text and picks either the 3D or the 2D-camera path. Update is then called
 * repeatedly and steps a small state machine until IsAmbushEnded reports EndCombat.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AmbushCombatHelper: StackCombatHelper
{
    public void Initialize( GameObject currentTargetStack, GameObject currentSelectedStack)
    {
        m_targetStackLogic = currentTargetStack.GetComponent<UnitStack>().LogicStack ;
        m_targetStackPosition = m_targetStackLogic.GetCoordinates() ;

        m_currentSelectedStackLogic = currentSelectedStack.GetComponent<UnitStack>().LogicStack ;
        m_currentSelectedStackPosition = m_currentSelectedStackLogic.GetCoordinates() ;

        CreateEffectManagerDictionary() ;
    }

    public void StartCombatAmbushAnimation()
    {
        // The target is the one firing here, so its fire direction is taken toward the selected
        // stack's position.
        string toFire = m_targetStackLogic.GetFireDirection(m_currentSelectedStackPosition);
        string anim = "Attack_Main"+toFire;
        // This only catches a stored null or a destroyed Unity object; a missing key would still
        // throw before the check. It then rebuilds the manager through the same lookup chain as
        // CreateEffectManagerDictionary.
        if(m_effectManagers[m_targetStackLogic] == null)
        {
            Debug.LogError("Problem somewhere with the effectManager") ;
            m_effectManagers[m_targetStackLogic] = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.m_unitStacks[m_targetStackLogic].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>();
        }
        m_effectManagers[m_targetStackLogic].PlayAnimOnce(anim);
        Vector3 pos = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.transform.position;
        // The height is raised to the top of the hex renderer's bounds so the text appears above
        // the tile rather than at its pivot.
        pos.y = WBGameSceneManager.GetSceneManager().m_mapManager.GetGraphicHexagonByCoord(m_targetStackPosition).gameObject.renderer.bounds.max.y;
        WBGameSceneManager.GetSceneManager().m_floatingText.DisplayMessageAtCoord(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN024"), String.Empty, pos, Color.white, false);
        // The timer is reset before either state is chosen, so both the 2D and 3D waits in Update
        // count from zero.
        m_timer = 0f ;
        m_currentCombatState = CombatState.FireAnimation ;

        if(WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera())
        {
           WBGameSceneManager.GetSceneManager().m_combat2DFeedbackManager.PlayCombatFeedback(m_currentSelectedStackPosition,m_targetStackPosition);
           
           m_start2DDeathFeedbackTimer = 1.5f;
           m_offset2DDeathFeedbackTimer = 0.2f;
           m_end2DAnimationTimer = 1.8f;
            
           // A skip request speeds the 2D timings up fivefold: for example, the 1.8 s end wait
           // becomes 0.36 s and the 1.5 s death delay becomes 0.3 s.
           if(PersistantSceneObjectHandler.Instance.IaRequestSkip)
           {
                m_start2DDeathFeedbackTimer/=5f;
                m_offset2DDeathFeedbackTimer/=5f;
                m_end2DAnimationTimer/=5f;
           }

           m_currentCombatState = CombatState.WaitFrameFor2D;
        }

    }

    public void Update()
    {
 

        // The 2D path waits m_end2DAnimationTimer, while the 3D fire path waits a fixed 2 seconds;
        // both then pass through DestroyDead, which lasts exactly one call.
        if (m_currentCombatState == CombatState.WaitFrameFor2D)
        {
            m_timer+=Time.deltaTime;

            if (m_timer > m_end2DAnimationTimer)
            {
                m_currentCombatState = CombatState.DestroyDead;
            }
        }
        else
        if (m_currentCombatState == CombatState.FireAnimation)
        {
            m_timer += Time.deltaTime;
            if (m_timer > 2f)
            {
                m_currentCombatState = CombatState.DestroyDead;
            }
        }
        else
        if (m_currentCombatState == CombatState.DestroyDead)
        {
            m_currentCombatState = CombatState.EndCombat;
        }
    }

    public bool IsAmbushEnded()
    {
        if (m_currentCombatState == CombatState.EndCombat)
            return true;
        return false;

    }

    private void CreateEffectManagerDictionary()
    {
        UnitManager um = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager;
        // The dictionary holds a single entry, for the target stack only, because only the target
        // plays an animation in an ambush.
        m_effectManagers = new Dictionary<GameRules.StackLogic, EffectManager>();
        m_effectManagers.Add(m_targetStackLogic, um.m_unitStacks[m_targetStackLogic].GetComponent<UnitStack>().m_graphicStack.GetComponent<StackGraphic>().m_effect.GetComponent<EffectManager>()) ;
    }
} // end class AmbushCombatHelper
