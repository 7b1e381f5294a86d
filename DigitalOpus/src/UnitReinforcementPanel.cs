/*
 * A row in the reinforcement list: it shows a unit's name, attack, defense and movement from its
 * stack, with profile and insignia images, and lets the player pick it. Selection state is kept in
 * step in three places: m_selected here, the parent panel's SelectedUnits list, and the parent's
 * running weight and special-unit counters. UnitSelected checks activation points and the faction
 * stacking limits, charges either the weight or the special count, and records which one in
 * m_countedAsSpecial. SetSelected then updates the list and the visuals, and tells the parent when
 * the state flips. Initialize must run before any click, since the handlers use the references it
 * stores.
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

public class UnitReinforcementPanel : WBMovieClip
{
    /// <summary>
    /// Appended to the profile name to build the image file name.
    /// </summary>
    private const string m_suffixeImg = "_128";
    ReinforcementPanel m_reinforcementPanelRef;
    UnitData m_unitData;
    StackLogic m_stackRef;
    bool m_selected;
    /// <summary>
    /// Records whether this pick was charged to the parent's special-unit count instead of its
    /// weight total, so deselection undoes the same counter.
    /// </summary>
    bool m_countedAsSpecial;
    protected ImgContainer m_imgContainerUnitInsign;
    /// <summary>
    /// Whether an insignia image was found, set in Initialize.
    /// </summary>
    protected bool m_lastUnitInsignVisible;

    Color m_color;
    Color m_colorLight;
    bool m_parentIsClosing;
    TextField m_attackValue;
    TextField m_defenseValue;
    TextField m_movementValue;


    public UnitReinforcementPanel()
        : base()
    {

    }

    public bool ParentIsClosing
    {
        get { return m_parentIsClosing; }
        set { m_parentIsClosing = value; }
    }

    /// <summary>
    /// The stat texts are filled once here from the stack and are not refreshed afterwards.
    /// </summary>
    public void Initialize(Color color, Color lightColor, StackLogic stackRef, UnitData unitData,ReinforcementPanel reinforcementPanelRef)
    {
        // set a one frame sticked panel
        m_movieClip.x = 0.0f;
        m_movieClip.y = 0.0f;
        m_movieClip.visible = true;

        m_selected = false;

        // init listeners
        MovieClip button = m_movieClip.getChildByName("detailClicZone") as MovieClip;
        button.alpha = 0;
        button.addEventListener(MouseEvent.CLICK, UnitDetailsClick);

        MovieClip selectionClicZone = m_movieClip.getChildByName("selectionClicZone") as MovieClip;
        selectionClicZone.alpha = 0;
        selectionClicZone.addEventListener(MouseEvent.CLICK, UnitSelected);

        m_unitData = unitData;
        m_stackRef = stackRef;
        m_reinforcementPanelRef = reinforcementPanelRef;

        m_color = color;
        m_colorLight = lightColor;

        
        (m_movieClip.getChildByName("unitName") as TextField).text = LocalstringManager.Instance.GetLocalstring(m_stackRef.GetNameLocalId(unitData));
        (m_movieClip.getChildByName("unitName") as TextField).colorTransform = m_colorLight;
        (m_movieClip.getChildByName("attackTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001");
        (m_movieClip.getChildByName("attackTitle") as TextField).colorTransform = m_colorLight;
        (m_movieClip.getChildByName("defenseTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT002");
        (m_movieClip.getChildByName("defenseTitle") as TextField).colorTransform = m_colorLight;
        (m_movieClip.getChildByName("movementTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT003");
        (m_movieClip.getChildByName("movementTitle") as TextField).colorTransform = m_colorLight;

        m_attackValue = m_movieClip.getChildByName("attackValue") as TextField;
        m_attackValue.text = m_stackRef.GetUnitNormalAttack(unitData, false).ToString();
        m_attackValue.colorTransform = m_colorLight;
        m_defenseValue = m_movieClip.getChildByName("defenseValue") as TextField;
        m_defenseValue.text = m_stackRef.GetUnitNormalDefense(unitData).ToString();
        m_defenseValue.colorTransform = m_colorLight;
        m_movementValue = m_movieClip.getChildByName("movementValue") as TextField;
        m_movementValue.text = m_stackRef.GetUnitCurrentMovement(unitData, false).ToString();
        m_movementValue.colorTransform = m_colorLight;
        

        // "0" marks that there is no image; both values are overwritten by the stack calls just
        // below.
        String profileName = "0";
        String insigniaName = "0";
        
        profileName = m_stackRef.Get2DProfileName(unitData, 1, false);
        insigniaName = m_stackRef.GetUnitInsignia(unitData);

        ImgContainer profileContainer = new ImgContainer(m_movieClip.getChildByName("ImgContainerUnitH") as MovieClip, false);
        m_imgContainerUnitInsign = new ImgContainer(m_movieClip.getChildByName("img2") as MovieClip, false);

        // The insignia is loaded from the battle's UnitFlag folder only when a name is returned,
        // and its container is hidden otherwise.
        if (insigniaName != "0")
        {
            m_imgContainerUnitInsign.AddImage(m_stackRef.ScenarioLogic.BattleName + "/UniSWF/UnitFlag/", insigniaName, true, false, false, new Color(0, 0, 0, 0));
            m_lastUnitInsignVisible = true;
        }
        else
        {
            m_lastUnitInsignVisible = false;
        }
        m_imgContainerUnitInsign.Root.visible = m_lastUnitInsignVisible;
        if (profileName != "0")
        {
            profileContainer.AddImage(m_stackRef.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", profileName + m_suffixeImg, false, true, false, new Color(0, 0, 0, 0));
        }

        // m_selected is already false here, so SelectionChange is not called. The unit is only
        // removed from the parent's list if it is there.
        SetSelected(false);
    }

    /// <summary>
    /// Has no effect without unit data. The parent's list is updated before SelectionChange is
    /// called, so the parent sees the new list.
    /// </summary>
    public void SetSelected(bool selected)
    {
        if (m_unitData != null)
        {
            if (selected)
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(2);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(2);
                if (!m_reinforcementPanelRef.SelectedUnits.Contains(m_unitData))
                {
                    m_reinforcementPanelRef.SelectedUnits.Add(m_unitData);
                }
            }
            else
            {
                m_movieClip.getChildByName<MovieClip>("selectToggle").gotoAndStop(1);
                m_movieClip.getChildByName<MovieClip>("selectBackground").gotoAndStop(1);
                if (m_reinforcementPanelRef.SelectedUnits.Contains(m_unitData))
                {
                    m_reinforcementPanelRef.SelectedUnits.Remove(m_unitData);
                }
            }

            // The parent is notified only when the state actually flips; setting the same state
            // twice sends nothing.
            if (m_selected != selected)
            {
                m_reinforcementPanelRef.SelectionChange();
            }

            m_selected = selected;

            SetColorTransform();

        }
    }

    private void SetColorTransform()
    {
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

    /// <summary>
    /// Selection needs at least one activation point, which is checked but not spent here. The new
    /// weight total must also stay within the faction's stack limit. For example, with 8 already
    /// selected, a weight of 3 and a limit of 10, the total would be 11, so the pick is refused.
    /// </summary>
    private void UnitSelected(CEvent mouseEvent)
    {
        if (m_reinforcementPanelRef.UnitScrollListLeft.IsValidClick())
        {
            int weight = m_stackRef.GetUnitWeight(m_unitData);
            if (!m_selected)
            {
                if (m_reinforcementPanelRef.FakeActivationPoints - 1 >= 0 &&
                    m_reinforcementPanelRef.SelectedUnitsWeight + weight <= m_stackRef.ScenarioLogic.GetMaxStackLimitForFaction(m_reinforcementPanelRef.Faction))
                {
                    // A zero-weight unit counts as special while the special limit allows. Past
                    // that limit it falls to the weight branch and adds 0, so it is still
                    // selected. For example, with a limit of 2 and 2 already counted, a third
                    // zero-weight unit is charged 0 weight.
                    if (weight == 0 && m_reinforcementPanelRef.SelectedSpecialUnitsCount + 1 <= m_stackRef.ScenarioLogic.GetMaxStackSpecialUnitsLimitForFaction(m_reinforcementPanelRef.Faction))
                    {
                        m_reinforcementPanelRef.SelectedSpecialUnitsCount++;
                        m_countedAsSpecial = true;
                    }
                    else
                    {
                        m_reinforcementPanelRef.SelectedUnitsWeight += m_stackRef.GetUnitWeight(m_unitData);
                        m_countedAsSpecial = false;
                    }
                    SetSelected(true);
                }
                else
                {
                    Debug.Log("[UnitSelected] you can't select this unit.");
                }
            }
            else
            {
                // Undoes the pick along the same path it took on selection: the special count if
                // it was counted as special, otherwise the weight.
                if (m_countedAsSpecial)
                {
                    m_reinforcementPanelRef.SelectedSpecialUnitsCount--;
                    m_countedAsSpecial = false;
                }
                else
                {
                    m_reinforcementPanelRef.SelectedUnitsWeight -= m_stackRef.GetUnitWeight(m_unitData);
                }
                SetSelected(false);
            }
        }
    }

    /// <summary>
    /// A valid click opens the details page, with the reinforcement panel as the page to return to,
    /// and hides that panel. Nothing opens while the parent is closing, but the click sound still
    /// plays.
    /// </summary>
    private void UnitDetailsClick(CEvent mouseEvent)
    {
        if (m_reinforcementPanelRef.UnitScrollListLeft.IsValidClick())
        {
            if (!m_parentIsClosing)
            {
                UnitDetailsPanel p = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
                p.NewDisplayUnitDetailsPanel(m_unitData, m_stackRef, UniSWFPageId.ReinforcementPanel);
                
                m_reinforcementPanelRef.HideReinforcementPanel();
            }

            GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0f);
        }
    }


}
