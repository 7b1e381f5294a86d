/*
 * Player-side row in the combat unit list: it extends the shared small combat row with a selection
 * toggle, an attack value and an activation bolt. Initialize restores the selected state from a
 * list of unit ids shared with the caller. It then decides whether the unit can attack, and only
 * attack-capable rows get a selection listener. A selection click goes through UnitSelected, which
 * applies the parent panel's bombing, support and activation limits before calling SetSelected.
 * SetSelected keeps the shared id list and the panel's temporary-activation set in step, redraws
 * the row and refreshes the bolt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using pumpkin.display;
using GameRules;
using pumpkin.events;
using WBShared;
using pumpkin.text;
using UnityEngine;

public class UnitPlayerSmallCombatPanel : UnitSmallCombatPanel
{
    /// <summary>
    /// Set in Initialize from the shared list, then kept in step with that list by SetSelected.
    /// </summary>
    private bool m_selected;
    /// <summary>
    /// Held by reference, not copied, so ids added or removed here are seen by the caller and
    /// passed on to the parent panel in UnitSelectionChange.
    /// </summary>
    private List<String> m_selectedUnitsRef;

    public UnitPlayerSmallCombatPanel()
        : base()
    {
    }


    /// <summary>
    /// selectedUnits must be non-null because Contains is called on it. The base Initialize runs
    /// first because it sets m_excelId, m_unitData, the colors and the stack or air reference that
    /// everything below reads.
    /// </summary>
    public void Initialize(UnitCombatPanel unitCombatPanelRef, Color color, Color colorLight, UnitData unitData, StackLogic stackToDisplay, AirUnitLogic airUnitRef, List<String> selectedUnits)
    {
        base.Initialize(unitCombatPanelRef, color, colorLight, unitData, stackToDisplay, airUnitRef);

        // init listeners
        MovieClip button = m_movieClip.getChildByName("detailClicZone") as MovieClip;
        // The click zone is made transparent; its listener opens the unit details page.
        button.alpha = 0;
        button.addEventListener(MouseEvent.CLICK, UnitDetailsClick);

        m_selectedUnitsRef = selectedUnits;
        // A unit whose id is already in the shared list comes back selected when the row is
        // rebuilt.
        m_selected = m_selectedUnitsRef.Contains(m_excelId);

        // select units if in activation phase (command points > 0) OR unit already used and activated (after reset)
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints > 0 || m_unitData.m_unitImpulsionData.Activated)
        {
            // A restored selection is kept while activation points remain or once the unit is
            // already activated. Passing false for updateParentPanel avoids notifying the parent
            // while rows are still being built.
            SetSelected(m_selected, false);
        }
        else
        {
            // Otherwise the selection is cleared, which drops the id from the shared list.
            // Activated is false on this branch, so the temporary-activation set is not touched.
            SetSelected(false, false);
        }

        MovieClip selectionClicZone = m_movieClip.getChildByName("selectionClicZone") as MovieClip;
        selectionClicZone.alpha = 0;

        TextField attackTitle = m_movieClip.getChildByName("attackTitle") as TextField;
        TextField attack = m_movieClip.getChildByName("attack") as TextField;

        // These defaults stand when neither a stack nor an air unit is given: the row cannot
        // attack and shows 0.
        bool canAttack = false;
        float currentAttack = 0;

        if (stackToDisplay != null)
        {
            // A commander counts as able to attack even when CanUnitAttack returns false.
            canAttack = stackToDisplay.CanUnitAttack(unitData) || stackToDisplay.IsUnitCommander(unitData);
            currentAttack = stackToDisplay.GetUnitNormalAttack(unitData, false);
        }
        // This check comes after the stack check, so if both references are set the air unit's
        // availability and values win.
        if (airUnitRef != null)
        {
            canAttack = airUnitRef.AirUnitData.IsAvailable;

            // The ground attack value is preferred; the bombing value is shown only when the air
            // unit cannot attack ground.
            if (airUnitRef.CanGroundAttack())
            {
                currentAttack = airUnitRef.GetGroundAttack();
            }
            else
            {
                currentAttack = airUnitRef.GetBombingValue();
            }

        }

        if (!canAttack)
        {
            // set a "disabled" color color
            m_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            m_colorLight = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // Rows that cannot attack are drawn in plain white and forced unselected. No selection
            // listener is attached, so clicks on the selection zone do nothing.
            SetSelected(false, false);
        }
        else
        {
            // Only units able to attack get the selection handler.
            selectionClicZone.addEventListener(MouseEvent.CLICK, UnitSelected);


            // SetSelected registers a temporary activation only when it newly adds the id to the
            // list. A restored selection is already in the list, so its temporary activation is
            // re-registered here instead.
            if (!m_unitData.m_unitImpulsionData.Activated &&
                m_selected &&
                WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints > 0)
            {
                ((UnitCombatPanel)m_panelRef).AddTmpUnitActivated(m_unitData);
            }
        }

        // let's set the texts
        attackTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001").ToUpper();
        // The float is written with its default ToString, so a whole value such as 4 shows as "4".
        attack.text = currentAttack.ToString();

        // This is applied again because the colors may have been replaced with white after the
        // earlier SetSelected call had already drawn them.
        SetColorTransform();

        UpdateBolt();
    }

    /// <summary>
    /// The bolt shows only for a unit marked Activated whose id is not in the parent's
    /// temporary-activation set. It uses the light color until the unit has attacked, then white.
    /// </summary>
    public void UpdateBolt()
    {
        MovieClip boltMc = m_movieClip.getChildByName("activateBolt") as MovieClip;
        boltMc.visible = m_unitData.m_unitImpulsionData.Activated && !((UnitCombatPanel)m_panelRef).IsUnitActivatedTmp(m_unitData.ExcelId);
        if (!m_unitData.m_unitImpulsionData.HasAlreadyAttack)
        {
            boltMc.colorTransform = m_colorLight;
        }
        else
        {
            boltMc.colorTransform = new Color(1, 1, 1, 1);
        }
    }

    /// <summary>
    /// Clicks are ignored unless the left scroll list reports a valid click.
    /// </summary>
    private void UnitSelected(CEvent mouseEvent)
    {
        UnitCombatPanel panel = (UnitCombatPanel)m_panelRef;
        if (panel.UnitScrollListLeft.IsValidClick())
        {
            if (!m_selected)
            {
                // While bombing with a support limit of 1 and that limit already reached for this
                // kind of unit, the click replaces every current selection. This happens only if
                // the unit is already activated or the panel can still activate one.
                if (panel.Bombing &&
                    panel.GetSupportLimit() == 1 &&
                    !panel.NotTooManySupport(IsSupportUnit()))
                {
                    // in the case of bombing, we must select the non-support unit (we ignore the max since its duplicated logic
                    // with the bomber)
                    if (m_unitData.m_unitImpulsionData.Activated ||
                        panel.CanActivateUnit())
                    {
                        panel.UnselectAll();
                        SetSelected(true, true);
                    }

                }
                else if (panel.NotTooManySupport(IsSupportUnit()))
                {
                    // A per-faction scenario parameter decides whether picking a unit swaps out
                    // the other kind. The key is the scenario ExcelId plus SUP001 for Blue or
                    // SUP002 for Red, and it defaults to 1. Any other faction throws.
                    int isSupportSwapping = 0;
                    switch(PersistantSceneObjectHandler.Instance.PlayerFaction)
                    {
                        case ScenarioConstants.Faction.Blue:
                            isSupportSwapping = Parameter.Instance.GetInt(((ScenarioDataParent)PersistantSceneObjectHandler.Instance.m_scenarioData).ExcelId + "SUP001",1);
                            break;
                        case ScenarioConstants.Faction.Red:
                            isSupportSwapping = Parameter.Instance.GetInt(((ScenarioDataParent)PersistantSceneObjectHandler.Instance.m_scenarioData).ExcelId + "SUP002", 1);
                            break;
                        default:
                            throw new NotImplementedException("The player have no faction");
                    }
                    
                    // compare the max and count
                    if (m_unitData.m_unitImpulsionData.Activated ||
                        panel.CanActivateUnit())
                    {
                        // we can select, we need to unselect supports if we try to select one support
                        if (isSupportSwapping == 1)
                        {
                            // With swapping on, picking a ground unit clears all selected air
                            // units. Picking an air unit clears all selected support units.
                            if (m_stackToDisplayRef != null)
                            {
                                panel.UnselectAllAirUnit();
                            }
                            else
                            {
                                panel.UnselectAllSupportUnit();
                            }
                        }

                        SetSelected(true, true);
                    }
                    else if (!panel.CanActivateUnit())
                    {
                        // When no more units can be activated, an air or support unit may still be
                        // picked if the panel holds only supports. All air and support picks are
                        // then cleared first; otherwise a message is shown.
                        if (IsUnitAir() || IsSupportUnit())
                        {
                            if (panel.IsOnlySupport())
                            {
                                panel.UnselectAllAirUnit();
                                panel.UnselectAllSupportUnit();
                                SetSelected(true, true);
                            }
                            else
                            {
                                GUIManager.Instance.DisplayIngameMessage("WB000TRAIGM009", "WB000TRAIGM010", 3.0f);
                            }
                        }
                        else if (panel.SelectedCount() == 1)
                        {
                            // A ground unit replaces the selection only when exactly one unit is
                            // selected, so the activated count does not grow.
                            panel.UnselectAll();
                            SetSelected(true, true);
                        }
                        else
                        {
                            GUIManager.Instance.DisplayIngameMessage("WB000TRAIGM009", "WB000TRAIGM010", 3.0f);
                        }
                    }
                }
                else
                {
                    // The support limit for this kind of unit is already reached, so the parent
                    // shows its message and nothing changes.
                    panel.DisplayTooManySupportMessage();
                    Debug.Log("[UnitSelected] you can't select this unit.");
                }

            }
            else
            {
                // Deselecting is refused, with a message, when the parent says the remaining
                // selection would not be enough.
                if (panel.EnoughUnitSelected(m_unitData))
                {
                    SetSelected(false, true);
                }
                else
                {
                    GUIManager.Instance.DisplayIngameMessage("WB000TRAUCT033", "WB000TRAUCT034", 3.0f);
                }
            }
        }
    }

    /// <summary>
    /// Frame 2 of the toggle and background means selected and frame 1 means unselected. Everything
    /// except the bolt refresh is skipped when no unit data is set.
    /// </summary>
    public override void  SetSelected(bool selected, bool updateParentPanel)
    {
        if (m_unitData != null)
        {
            m_selected = selected;

            if (m_selected)
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(2);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(2);
                // This guard makes a repeated SetSelected(true) leave the list and the
                // temporary-activation set unchanged. A temporary activation is added only for a
                // unit not yet Activated.
                if (!m_selectedUnitsRef.Contains(m_excelId))
                {
                    m_selectedUnitsRef.Add(m_excelId);
                    if (!m_unitData.m_unitImpulsionData.Activated)
                    {
                        ((UnitCombatPanel)m_panelRef).AddTmpUnitActivated(m_unitData);
                    }
                }
            }
            else
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(1);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(1);
                if (m_selectedUnitsRef.Contains(m_excelId))
                {
                    m_selectedUnitsRef.Remove(m_excelId);
                    if (m_unitData.m_unitImpulsionData.Activated)
                    {
                        ((UnitCombatPanel)m_panelRef).RemoveTmpUnitActivated(m_unitData);
                    }
                }
            }

            // The insignia visibility saved in the base Initialize is applied again.
            if (m_imgContainerUnitInsign != null)
            {
                m_imgContainerUnitInsign.Root.visible = m_lastUnitInsignVisible;
            }

            // Redrawn after m_selected changes because the toggle and background colors depend on
            // it.
            SetColorTransform();

            // Only clicks pass true here, so building rows does not trigger parent updates.
            if (updateParentPanel)
            {
                ((UnitCombatPanel)m_panelRef).UnitSelectionChange(m_stackToDisplayRef, m_airUnitRef, m_selectedUnitsRef, true);
            }
        }
        // The bolt is refreshed on every call so it reflects any change to the
        // temporary-activation set just made.
        UpdateBolt();
    }


    public bool IsSelected()
    {
        return m_selected;
    }

    /// <summary>
    /// A valid click from either scroll list opens the details page, with the combat panel as the
    /// page to return to, and then hides the unit stack. Nothing opens while the parent is closing,
    /// but the click sound still plays.
    /// </summary>
    private void UnitDetailsClick(CEvent mouseEvent)
    {
        if (((UnitCombatPanel)m_panelRef).UnitScrollListLeft.IsValidClick() || ((UnitCombatPanel)m_panelRef).UnitScrollListRight.IsValidClick())
        {
            if (m_stackToDisplayRef != null)
            {
                // The unit is looked up again by id in the stack rather than using m_unitData.
                GameRules.UnitData unitData = m_stackToDisplayRef.GetUnit(m_excelId);
                if (unitData != null)
                {
                    if (!m_parentIsClosing)
                    {
                        UnitDetailsPanel p = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
                        p.NewDisplayUnitDetailsPanel(unitData, m_stackToDisplayRef, UniSWFPageId.UnitCombatPanel);
                        
                        UnitCombatPanel cP = (UnitCombatPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel);
                        cP.HideUnitStack();
                    }
                }
                else
                {
                    Debug.LogError("Could not find Unit to display : " + m_excelId );
                }
            }
            else if (m_airUnitRef != null)
            {
                if (!m_parentIsClosing)
                {
                    AirUnitDetailsPanel airUnitD = (AirUnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.AirUnitDetailsPanel);
                    airUnitD.DisplayAirUnitDetails(m_airUnitRef, UniSWFPageId.UnitCombatPanel);

                    UnitCombatPanel cP = (UnitCombatPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel);
                    cP.HideUnitStack();
                }
            }
            else
            {
                Debug.LogError("Could not find m_stackToDisplayRef or m_airUnitRef");
            }

            GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0f);
        }
    }

    /// <summary>
    /// The base colors are applied first, then the attack texts and the selection visuals. The
    /// toggle and background use the light color when selected and the normal color when not, so
    /// this must follow any change to m_selected.
    /// </summary>
    protected override void SetColorTransform()
    {
        base.SetColorTransform();

        TextField detailsTitle = m_movieClip.getChildByName("attackTitle") as TextField;
        detailsTitle.colorTransform = m_colorLight;

        detailsTitle = m_movieClip.getChildByName("attack") as TextField;
        detailsTitle.colorTransform = m_colorLight;

        MovieClip backgroung = m_movieClip.getChildByName("selectBackground") as MovieClip;
        MovieClip selectToggle = m_movieClip.getChildByName("selectToggle") as MovieClip;

        if (m_selected)
        {
            selectToggle.colorTransform = m_colorLight;
            backgroung.colorTransform = m_colorLight;
        }
        else
        {
            selectToggle.colorTransform = m_color;
            backgroung.colorTransform = m_color;
        }
    }

}
