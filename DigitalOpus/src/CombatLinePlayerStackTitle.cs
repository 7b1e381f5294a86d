/*
 * A title row for a player stack in the combat panel. It shows the stack letter before the
 * localized title, shows a force value, and treats a short click as a toggle that selects or
 * deselects the stack's units. Initialize must run first, because it calls the base Initialize
 * that fills the shared fields and then attaches the press and release handlers. The force is
 * either recomputed from the UnitList keys through StackLogic attacks or set directly, and Update
 * copies it into the text field. The click handler casts m_panelRef to UnitCombatPanel, so the
 * panel passed in must be one.
 */
using UnityEngine;
using System.Collections.Generic;
using GameRules;

public class CombatLinePlayerStackTitle : CombatLineStackTitle
{
    private string m_stackLettre;
    private string m_stackForce;

    private float m_startClick;

    /// <summary>
    /// Only the keys are read in this file, by GetStackForce; the bool values play no part in the
    /// force.
    /// </summary>
    public Dictionary<UnitData, bool> m_unitList = new Dictionary<UnitData, bool>();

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

    /// <summary>
    /// The base Initialize must come first because it sets m_movieClip's title field, m_titleId and
    /// m_color, which are used below. The title text is then replaced so it carries the letter, for
    /// example "A &gt; " followed by the uppercased localized title.
    /// </summary>
    public void Initialize(GuiUniSWF panelRef, Color color, string titleId, string stackLettre, string stackForce, StackLogic stack = null)
    {
        Initialize(panelRef, color, titleId, stack);

        m_movieClip.addEventListener(pumpkin.events.MouseEvent.MOUSE_DOWN, StartTimer);
        m_movieClip.addEventListener(pumpkin.events.MouseEvent.MOUSE_UP, SelectEntireStack);

        m_stackForce = stackForce;
        m_stackLettre = stackLettre;
        m_stackName.text = m_stackLettre + " > " + LocalstringManager.Instance.GetLocalstring(m_titleId).ToUpper();

        // The "combatStackForce" child must exist and be a TextField, since the result of the
        // as-cast is used on the next line.
        m_stackForceStr = m_movieClip.getChildByName("combatStackForce") as pumpkin.text.TextField;
        m_stackForceStr.colorTransform = m_color;
        m_stackForceStr.text = m_stackForce;
    }

    /// <summary>
    /// Adds GetUnitNormalAttack for each key and skips any value of -1 or lower. For example,
    /// attacks of 5, -1 and 3 give 8. An empty list gives 0.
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

        // Uses the default float formatting, so 12.5 shows as "12.5" and 12 shows as "12".
        m_stackForce = newStackForce.ToString();

        Update();
    }

    public void UpdateForce(float force)
    {
        m_stackForce = force.ToString();

        Update();
    }

    public void Update()
    {
        // If this runs before Initialize, the value is only stored, and Initialize later
        // overwrites it with its own stackForce argument.
        if (m_stackForceStr != null)
        {
            m_stackForceStr.text = m_stackForce;
        }
    }
    #endregion

    #region EventHandler

    public void StartTimer(pumpkin.events.CEvent mouseEvent)
    {
        // Records the press time so that SelectEntireStack can measure how long the button was
        // held.
        m_startClick = Time.time;
    }

    public void SelectEntireStack(pumpkin.events.CEvent mouseEvent)
    {
        UnitCombatPanel combatPanel = (UnitCombatPanel)m_panelRef;

        // A release less than 0.3 s after the press counts as a click. For example, press at 10.0
        // and release at 10.2 acts, while release at 10.5 is ignored. A stack and a panel are also
        // required.
        if (Time.time - m_startClick < 0.3f && m_stack != null && m_panelRef != null)
        {
            //soit on déselectionne l'armée
            if (m_stack.SelectedUnits.Count != 0)
            {
                // When some units are already selected, every panel whose unit is in SelectedUnits
                // is deselected. Each matching panel must be a UnitPlayerSmallCombatPanel.
                foreach (UnitSmallCombatPanel testUnit in combatPanel.SmallCombatPanels)
                {
                    if (m_stack.SelectedUnits.Contains(testUnit.GetUnitData()))
                    {
                        ((UnitPlayerSmallCombatPanel)testUnit).SetSelected(false, true);
                    }
                }

                //Si c'est attaquant on resélectionne toutes les unités utilisées
                if (m_stackLettre.Contains("A"))
                {
                    // The check is case-sensitive and matches any letter string containing "A".
                    // Each panel whose unit belongs to the stack and is available is reselected,
                    // and the break stops scanning once a panel has matched.
                    foreach (UnitSmallCombatPanel testComp in combatPanel.SmallCombatPanels)
                    {
                        for (int i = 0; i < m_stack.Units.Count; i++)
                        {
                            if (m_stack.Units[i] == testComp.GetUnitData() && testComp.GetUnitData().IsAvailable)
                            {
                                ((UnitPlayerSmallCombatPanel)testComp).SetSelected(true, true);
                                break;
                            }
                        }
                    }
                }
            }
            //Soit on sélectionne l'attaquant
            else
            {
                Debug.Log("SelectAll");
                // Keeps the too-many-support message to at most one display per click, however
                // many units are refused.
                bool alreadyDisplayed = false;

                foreach (UnitSmallCombatPanel testComp in combatPanel.SmallCombatPanels)
                {
                    if (m_stack.Units.Contains(testComp.GetUnitData()) && testComp.GetUnitData().IsAvailable)
                    {
                        // The support limit is checked unit by unit. A refused unit stays
                        // unselected while the loop goes on to the others.
                        if (combatPanel.NotTooManySupport(testComp.IsSupportUnit()))
                        {
                            ((UnitPlayerSmallCombatPanel)testComp).SetSelected(true, true);
                        }
                        else
                        {
                            if (!alreadyDisplayed)
                            {
                                combatPanel.DisplayTooManySupportMessage();
                                alreadyDisplayed = true;
                            }
                        }
                    }
                }
            }
        }
    }
    
    #endregion
}
