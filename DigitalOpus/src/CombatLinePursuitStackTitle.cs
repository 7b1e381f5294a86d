/*
 * A title row for a pursuit stack. It shows the stack letter before the localized title and a
 * force value, and it has no click handling. Initialize calls the base Initialize, then caches the
 * "combatStackForce" text field and writes the given force into it. UpdateForce sums the attacks
 * of the UnitList keys through StackLogic and pushes the result through Update. Update uses the
 * text field without a null check, so UpdateForce must only be called after Initialize.
 */
using UnityEngine;
using System.Collections.Generic;
using GameRules;

public class CombatLinePursuitStackTitle : CombatLineStackTitle
{
    private string m_stackLettre;
    private string m_stackForce;

    private float m_startClick;

    /// <summary>
    /// Only the keys are read here. The list is reachable from outside only through UnitList, which
    /// can replace it entirely.
    /// </summary>
    private Dictionary<UnitData, bool> m_unitList = new Dictionary<UnitData, bool>();

    private pumpkin.text.TextField m_stackForceStr;

    public Dictionary<UnitData, bool> UnitList
    {
        get
        {
            return m_unitList;
        }
        set
        {
            m_unitList = value;
        }
    }

    #region Public API

    public void Initialize(GuiUniSWF panelRef, Color color, string titleId, string stackLettre, string stackForce, StackLogic stack = null)
    {
        // Runs first so that m_movieClip's title field, m_titleId and m_color are ready before the
        // title text is rewritten below.
        Initialize(panelRef, color, titleId, stack);

        m_stackForceStr = m_movieClip.getChildByName("combatStackForce") as pumpkin.text.TextField;
        m_stackForce = stackForce;
        m_stackLettre = stackLettre;
        m_stackName.text = m_stackLettre + " > " + LocalstringManager.Instance.GetLocalstring(m_titleId).ToUpper();

        m_stackForceStr = m_movieClip.getChildByName("combatStackForce") as pumpkin.text.TextField;
        m_stackForceStr.colorTransform = m_color;
        m_stackForceStr.text = m_stackForce;
    }

    /// <summary>
    /// Adds each key's normal attack and skips values of -1 or lower. For example, attacks of 4, -1
    /// and 2 give 6, and an empty list gives 0.
    /// </summary>
    public float GetStackForce(GameRules.StackLogic stackRef)
    {
        float returnedForce = 0f;

        float tmpAttack = 0f;

        foreach (UnitData unit in m_unitList.Keys)
        {
            tmpAttack = stackRef.GetUnitNormalAttack(unit, false);

            if (tmpAttack > -1f)
            {
                returnedForce += tmpAttack;
            }
        }

        return returnedForce;
    }

    public void UpdateForce(GameRules.StackLogic stackRef)
    {
        float newStackForce = GetStackForce(stackRef);

        m_stackForce = newStackForce.ToString();

        Update();
    }

    public void Update()
    {
        m_stackForceStr.text = m_stackForce;
    }
    #endregion
}
