/*
 * Specialises the combat unit row for a pursuit screen: it adds an invisible detail zone, shows
 * only the attack value, and lets the player toggle units in a selection list shared with the
 * owning UnitPursuitPanel. Initialize runs the base setup and then sets the selection state
 * without notifying the panel. Only units that can pursue get a click handler on the selection
 * zone; the others are drawn white and forced unselected. A selection change switches the toggle
 * and background clips between frame 1 and frame 2, updates the shared list, retints the row, and
 * notifies the panel when a click caused it. The activation bolt is always hidden here.
 */
using UnityEngine;
using GameRules;
using pumpkin.display;
using pumpkin.text;
using pumpkin.events;
using System.Collections.Generic;

public class UnitSmallPursuitPanel : UnitSmallCombatPanel {

    /// <summary>
    /// Selection state for this row, kept in step with the shared list by SetSelected.
    /// </summary>
    bool m_selected;
    List<string> m_selectedUnitsRef;
    /// <summary>
    /// Set in Initialize; decides there whether the row gets a selection handler or white tints,
    /// and in UnitSelected whether selecting is allowed.
    /// </summary>
    bool m_canPursuit;
    
    public UnitSmallPursuitPanel()
    {
    }

    /// <summary>
    /// Called by UnitPursuitPanel for each row; base.Initialize runs first with null as its last
    /// argument, and the code below reads members inherited from the base.
    /// </summary>
    public void Initialize(UnitPursuitPanel unitPursuitPanelRef, Color color, Color colorLight, GameRules.UnitData unitData, GameRules.StackLogic stackToDisplay, List<string> selectedUnits, bool canPursuit)
    {
        // C'est cette méthode dans laquelle on met réelement les infos dans l'icone
        // Elle est appelée par UnitPursuitPanel

        base.Initialize(unitPursuitPanelRef, color, colorLight, unitData, stackToDisplay, null);

        MovieClip detailClicZoneBut = m_movieClip.getChildByName("detailClicZone") as MovieClip;
        detailClicZoneBut.alpha = 0;
        detailClicZoneBut.addEventListener(MouseEvent.CLICK, UnitDetailsClick);

        m_selectedUnitsRef = selectedUnits;
        m_canPursuit = canPursuit;

        MovieClip selectUnitZoneBut = m_movieClip.getChildByName("selectionClicZone") as MovieClip;
        selectUnitZoneBut.alpha = 0;

        TextField attackTitle = m_movieClip.getChildByName("attackTitle") as TextField;
        TextField attack = m_movieClip.getChildByName("attack") as TextField;

        // Stays 0 when no stack is given.
        float attackValue = 0;
        if (stackToDisplay != null)
        {
            attackValue = stackToDisplay.GetUnitNormalAttack(unitData);
        }

        // A unit that cannot pursue has both tints set to white and is forced out of the shared
        // list; passing false keeps the panel from being notified during setup.
        if (!m_canPursuit)
        {
            m_color = new Color(1, 1, 1, 1);
            m_colorLight = new Color(1, 1, 1, 1);

            SetSelected(false, false);
        }
        else
        {
            // Restores any earlier selection from the shared list without notifying the panel.
            SetSelected(m_selectedUnitsRef.Contains(m_excelId), false);
            selectUnitZoneBut.addEventListener(MouseEvent.CLICK, UnitSelected);
        }

        attackTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001");
        attack.text = attackValue.ToString();

        SetColorTransform();
        UpdateBolt();
    }

    /// <summary>
    /// Pursuit rows never show the activation bolt, whatever the unit state.
    /// </summary>
    public void UpdateBolt()
    {
        MovieClip activateBolt = m_movieClip.getChildByName("activateBolt") as MovieClip;
        activateBolt.visible = false;
    }


    /// <summary>
    /// Works like the stack row's detail click, but checks the left scroll list, skips opening the
    /// page while the parent screen is closing, and returns to the pursuit page afterwards; the
    /// click sound plays for every valid click.
    /// </summary>
    private void UnitDetailsClick(CEvent mouseEvent)
    {
        if (((UnitPursuitPanel)m_panelRef).UnitScrollListLeft.IsValidClick())
        {
            if (m_stackToDisplayRef != null)
            {
                UnitData unitRef = m_stackToDisplayRef.GetUnit(m_excelId);
            
                if (unitRef != null)
                {
                    if (!m_parentIsClosing)//petite vérif pour éviter de bousiller l'anim quand on est en train de fermer l'écran
                    {
                        UnitDetailsPanel unitDetailsPanelRef = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
                        unitDetailsPanelRef.NewDisplayUnitDetailsPanel(unitRef, m_stackToDisplayRef, UniSWFPageId.UnitPursuitPanel);

                        UnitPursuitPanel unitPursuitPanelRef = (UnitPursuitPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitPursuitPanel);
                        unitPursuitPanelRef.HidePursuitUnitStack();
                    }
                }
                else
                {
                    Debug.LogError("Could not find Unit to display : " + m_excelId);
                }
            }
            else
            {
                Debug.LogError("Could not find m_stackToDisplayRef or m_airUnitRef");
            }

            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click, 0);
        }
    }

    /// <summary>
    /// Selecting requires m_canPursuit; deselecting requires approval from EnoughUnitSelected,
    /// otherwise a 3-second message is shown and the unit stays selected.
    /// </summary>
    private void UnitSelected(CEvent mouseEvent)
    {
        if (((UnitPursuitPanel)m_panelRef).UnitScrollListLeft.IsValidClick())
        {
            if (!m_selected)
            {
                if (m_canPursuit)
                {
                    SetSelected(true, true);
                }
                else
                {
                    Debug.Log("[UnitSelected] you can't select this unit.");
                }
            }
            else if (((UnitPursuitPanel)m_panelRef).EnoughUnitSelected(GetUnitData()))
            {
                SetSelected(false, true);
            }
            else
            {
                GUIManager.Instance.DisplayIngameMessage("WB000TRAUCT033", "WB000TRAUCT035", 3f);
            }
        }
    }

    /// <summary>
    /// Set Unit2d selected
    /// </summary>
    public override void SetSelected(bool selected, bool updateParentPanel)
    {
        // Without unit data, only the bolt is hidden.
        if(m_unitData != null)
        {
            m_selected = selected;
            if (m_selected)
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(2);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(2);

                // Make sure it's in selected Units
                if (!m_selectedUnitsRef.Contains(m_excelId))
                {
                    m_selectedUnitsRef.Add(m_excelId);
                }
            }
            else
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(1);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(1);
                // Make sure it's not in selected Units
                if (m_selectedUnitsRef.Contains(m_excelId))
                {
                    m_selectedUnitsRef.Remove(m_excelId);
                }
            }

            SetColorTransform();

            // False during Initialize and true for clicks, so the panel only hears of changes the
            // player makes.
            if (updateParentPanel)
            {
                ((UnitPursuitPanel)m_panelRef).UnitSelectionChange(m_stackToDisplayRef, m_selectedUnitsRef);
            }
        }
        UpdateBolt();
    }

    public bool IsSelected()
    {
        return m_selected;
    }

    /// <summary>
    /// Attack title and value always use the light colour. The toggle and background use the light
    /// colour when selected and the normal colour otherwise; for units that cannot pursue both are
    /// white, so selection shows no colour difference.
    /// </summary>
    protected override void SetColorTransform()
    {
        base.SetColorTransform();

        TextField textField = m_movieClip.getChildByName("attackTitle") as TextField;
        textField.colorTransform = m_colorLight;
        textField = m_movieClip.getChildByName("attack") as TextField;
        textField.colorTransform = m_colorLight;

        MovieClip selectBackground = m_movieClip.getChildByName("selectBackground") as MovieClip;
        MovieClip selectToggle = m_movieClip.getChildByName("selectToggle") as MovieClip;
        if (m_selected)
        {
            selectToggle.colorTransform = m_colorLight;
            selectBackground.colorTransform = m_colorLight;
        }
        else
        {
            selectToggle.colorTransform = m_color;
            selectBackground.colorTransform = m_color;
        }
    }
}
