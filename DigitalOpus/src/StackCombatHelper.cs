/*
 * Abstract base holding the state of a stack-versus-stack combat sequence: the current step, a
 * timer, the attacking and target stacks with their map coordinates, an effect manager per stack,
 * and timers for the 2D animation and death feedback.
 */
using System.Collections.Generic;
using GameRules;
using UnityEngine;

public abstract class StackCombatHelper
{
    public enum CombatState
    {
        Invalid,
        FireAnimation,
        WaitRotationState,
        DeathAnimation,
        DestroyDead,
        EndCombat,
        WaitFrameFor2D
    }

   

    protected CombatState m_currentCombatState;
    protected float m_timer;

    
    protected GameRules.StackLogic m_currentSelectedStackLogic;
    protected GameRules.StackLogic m_targetStackLogic;

    protected GameRules.MapCoordinate m_targetStackPosition;
    protected GameRules.MapCoordinate m_currentSelectedStackPosition;

    /// <summary>
    /// Keyed by stack logic, so each combatant can look up its own effect manager.
    /// </summary>
    protected Dictionary<StackLogic, EffectManager> m_effectManagers;

    protected float m_end2DAnimationTimer = 0;
    protected float m_start2DDeathFeedbackTimer = 0;
    protected float m_offset2DDeathFeedbackTimer = 0;
}
