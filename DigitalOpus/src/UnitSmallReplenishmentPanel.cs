/*
 * Shows one unit of a stack inside a replenishment panel: its name, attack, defense, life text and
 * life bar, plus either arrows for allocating life points or a localized reason why it cannot be
 * replenished. Initialize must run first; it stores the stack, unit and parent panel, computes the
 * per-unit point cap and calls InitAllocationBloc. Each arrow click moves one point between this
 * panel's m_pvAllocated and the parent's shared ReplenishmentPoints pool for the unit's type. A
 * click may also spend or return one of the parent's fake activation points, and it refreshes a
 * preview of life and stats through UpdateAttDefPvPoints. GetUnitReplenishmentValuePair reads back
 * the pending allocation.
 */
using System.Collections.Generic;
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using GameRules;

public class UnitSmallReplenishmentPanel : WBMovieClip
{
    ReplenishmentPanel m_replenishmentPanelRef;
    StackLogic m_stackRef;
    UnitData m_unitData;
    ScenarioConstants.UnitType m_unitType;
    /// <summary>
    /// Most life points this unit may receive in one allocation: the faction's per-turn percentage
    /// times base life, rounded; for example 0.3 of 10 base points gives 3.
    /// </summary>
    int m_unitMaxReplenishmentPV;

    /// <summary>
    /// m_color is the pressed tint set on MOUSE_DOWN; m_colorLight is the normal tint for texts,
    /// enabled arrows and the bolt.
    /// </summary>
    Color m_color;
    Color m_colorLight;

    bool m_parentIsClosing = false;

    TextField m_attackValue;
    TextField m_defenseValue;
    TextField m_pvValue;

    TextField m_pvAllocatedTextField;
    MovieClip m_rightArrow;
    MovieClip m_leftArrow;
    MovieClip m_pvPointsBar;
    MovieClip m_activateBolt;

    /// <summary>
    /// Points given to this unit for now; in the arrow click handlers each change here is mirrored
    /// by the opposite change in the parent's pool for this unit type.
    /// </summary>
    int m_pvAllocated = 0;

    public ScenarioConstants.UnitType GetUnitPanelType
    {
        get { return m_unitType; }
    }
    public bool ParentIsClosing
    {
        get { return m_parentIsClosing; }
        set { m_parentIsClosing = value; }
    }
    /// <summary>
    /// The type and cap are derived from stackRef and unitData, and InitAllocationBloc reads the
    /// parent's pool, so those assignments must stay ahead of that call.
    /// </summary>
    public void Initialize(Color color, Color lightColor, StackLogic stackRef, UnitData unitData, ReplenishmentPanel replenishmentPanelRef)
    {
        // DisplayPanel
        m_movieClip.x = 0.0f;
        m_movieClip.y = 0.0f;
        m_movieClip.visible = true;
        m_movieClip.gotoAndStop(1);

        m_stackRef = stackRef;
        m_unitData = unitData;
        m_unitType = m_stackRef.GetUnitType(m_unitData);
        m_unitMaxReplenishmentPV = WBMath.Round(WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetMaxLPReplenishedPercentageByTurnForFaction(m_stackRef.GetStackFaction()) * m_stackRef.GetBaseLifePoints(m_unitData));

        m_replenishmentPanelRef = replenishmentPanelRef;

        m_color = color;
        m_colorLight = lightColor;

        (m_movieClip.getChildByName("unitName") as TextField).text = LocalstringManager.Instance.GetLocalstring(stackRef.GetNameLocalId(unitData));
        (m_movieClip.getChildByName("unitName") as TextField).colorTransform = m_colorLight;
        
        (m_movieClip.getChildByName("attackTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001");
        (m_movieClip.getChildByName("attackTitle") as TextField).colorTransform = m_colorLight;
        (m_movieClip.getChildByName("defenseTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT002");
        (m_movieClip.getChildByName("defenseTitle") as TextField).colorTransform = m_colorLight;

        // Stats
        m_attackValue = m_movieClip.getChildByName("attackValue") as TextField;
        m_attackValue.text = stackRef.GetUnitNormalAttack(unitData, false).ToString();
        m_attackValue.colorTransform = m_colorLight;
        m_defenseValue = m_movieClip.getChildByName("defenseValue") as TextField;
        m_defenseValue.text = stackRef.GetUnitNormalDefense(unitData).ToString();
        m_defenseValue.colorTransform = m_colorLight;

        //Pv Stats  
        float unitLifePoints = unitData.CurrentLifePoint;

        m_pvValue = (m_movieClip.getChildByName("pvValue") as TextField);
        // Shows the localized label followed by current and base life, for example 4/10.
        m_pvValue.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT013") + " " + unitLifePoints.ToString() + "/" + m_stackRef.GetBaseLifePoints(m_unitData);

        float maxLifePoints = m_stackRef.GetBaseLifePoints(unitData);
        m_pvPointsBar = m_movieClip.getChildByName("pvBloc") as MovieClip;
        // Maps life onto the bar's frames in reverse: with 11 frames, 4 of 10 life gives 11 -
        // round(4 * 10 / 10) = 7; full life gives frame 1 and zero life the last frame.
        int currentLifePoints = m_pvPointsBar.getTotalFrames() - WBMath.Round(unitLifePoints * (m_pvPointsBar.getTotalFrames() - 1f) / maxLifePoints);
        m_pvPointsBar.gotoAndStop(currentLifePoints);
        m_pvPointsBar.colorTransform = Color.white;

        InitAllocationBloc(m_stackRef, m_unitData, unitLifePoints);
        
        m_activateBolt = m_movieClip.getChildByName("bolt") as MovieClip;
        // The bolt starts out showing the unit's real activation; the arrow handlers later switch
        // it to the fake activation state.
        UpdateBolt(unitData.m_unitImpulsionData.Activated);
    }

    /// <summary>
    /// Only OkToReplenish shows the allocation block, fetches the arrows and wires their listeners.
    /// Every other listed reason hides the block and shows its localized text instead, and an
    /// unlisted value changes nothing. The arrow fields therefore stay null for units that cannot
    /// be replenished, which UpdateArrows and StageUp check for.
    /// </summary>
    public void InitAllocationBloc(StackLogic stackLogic, UnitData unitData, float currentLifePoints)
    {
        switch(stackLogic.ScenarioLogic.IsUnitManualReplenishable(unitData, stackLogic.GetUnitFaction(unitData)))
        {
            case ScenarioConstants.NoReplenishmentReason.OkToReplenish:
                //Allocation
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = true;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = false;

                m_pvAllocatedTextField = (m_movieClip.getChildByName("allocationBloc") as MovieClip).getChildByName("pvAllocated") as TextField;
                // Shows the current allocation, which is 0 unless points were already allocated on
                // this instance.
                m_pvAllocatedTextField.text = m_pvAllocated.ToString();

                m_rightArrow = (m_movieClip.getChildByName("allocationBloc") as MovieClip).getChildByName("rightArrow") as MovieClip;
                m_leftArrow = (m_movieClip.getChildByName("allocationBloc") as MovieClip).getChildByName("leftArrow") as MovieClip;

                // The pool is indexed by unit type value minus one, so type value 1 reads slot 0;
                // with an empty pool the right arrow is disabled, and the left one only stays
                // usable if points are already allocated.
                if (m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1] <= 0)
                {
                    UpdateArrows(false);
                }
                else
                {
                    UpdateArrows(true);
                }

                // MOUSE_DOWN only tints the arrow with the pressed color; CLICK restores the
                // normal tint and applies the change.
                m_rightArrow.addEventListener(MouseEvent.MOUSE_DOWN, RightArrowMouseDown);
                m_rightArrow.addEventListener(MouseEvent.CLICK, RightArrowMouseClick);
                m_leftArrow.addEventListener(MouseEvent.MOUSE_DOWN, LeftArrowMouseDown);
                m_leftArrow.addEventListener(MouseEvent.CLICK, LeftArrowMouseClick);
                
                break;
            case ScenarioConstants.NoReplenishmentReason.HasAttack:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT002"); //ALREADY HAS ATTACKED
                break;

            case ScenarioConstants.NoReplenishmentReason.TooMuchLP:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT003"); //STACK AT FULL POINT OF VIE
                break;

            case ScenarioConstants.NoReplenishmentReason.UnableToReplenish:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT004"); //CAN T RECHARGE RULE
                break;

            case ScenarioConstants.NoReplenishmentReason.SupplyLevelToLow:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT005"); //SUPPLIED UNIT
                break;

            case ScenarioConstants.NoReplenishmentReason.HasMove:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT006"); //UNIT PLAYED
                break;

            case ScenarioConstants.NoReplenishmentReason.EnemyZoC:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT007"); //ASSAULT
                break;

            case ScenarioConstants.NoReplenishmentReason.NotAvailable:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT008"); //NEED ACTIVATION OR TURN BEGIN
                break;
            case ScenarioConstants.NoReplenishmentReason.HasReplenished:
                ((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible = false;
                ((m_movieClip.getChildByName("noReplenishmentText") as TextField)).visible = true;
                (m_movieClip.getChildByName("noReplenishmentText") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT009");
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Returns one point from this unit to the parent's pool and refreshes the preview; with
    /// nothing allocated a click only plays the sound and resets the tint.
    /// </summary>
    void LeftArrowMouseClick(CEvent e)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        m_leftArrow.getChildByName("img").colorTransform = m_colorLight;

        if(m_pvAllocated > 0)
        {
            m_pvAllocated--;                
            m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1]++;

            // Stats
            UpdateAttDefPvPoints();

            //Give back the fake activation once no point is allocated anymore
            if (m_pvAllocated < 1 && m_replenishmentPanelRef.FakeActivatedUnits.Contains(m_unitData))
            {
                m_replenishmentPanelRef.FakeActivatedUnits.Remove(m_unitData);
                m_replenishmentPanelRef.FakeActivationPoints++;
                UpdateBolt(m_replenishmentPanelRef.FakeActivatedUnits.Contains(m_unitData));
                UpdateFakeActivationPointsText();
            }

            // Once the pool holds at least one point again, the parent is asked to re-enable
            // arrows for panels of this unit type.
            if (m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1] >= 1)
            {
                m_replenishmentPanelRef.UpdateChildrenArrows(m_stackRef.GetUnitType(m_unitData), true);
            }
        }
    }

    private void LeftArrowMouseDown(CEvent e)
    {
        m_leftArrow.getChildByName("img").colorTransform = m_color;
    }

    /// <summary>
    /// Adds one point only when the unit stays below its base life and cap, the pool for its type
    /// is not empty, and activation is satisfied; otherwise the click only plays the sound and
    /// resets the tint.
    /// </summary>
    private void RightArrowMouseClick(CEvent e)
    {
        GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
        m_rightArrow.getChildByName("img").colorTransform = m_colorLight;

        if(IsMaxAllocatedPVValid() && HasEnoughReplenishmentPointType() && IsActivationValid())       
        {
            m_pvAllocated++;
            m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1]--;

            // Stats
            UpdateAttDefPvPoints();

            //Spend a fake activation point if the unit needs to be activated to be replenished
            if (!m_replenishmentPanelRef.FakeActivatedUnits.Contains(m_unitData) && !m_unitData.m_unitImpulsionData.Activated && m_stackRef.ScenarioLogic.IsUnitReplenishedActivatedByFaction(m_stackRef.GetStackFaction()))
            {                
                // Recording the unit makes the point be spent once per unit: later clicks skip
                // this block while it stays in FakeActivatedUnits, and LeftArrowMouseClick gives
                // the point back when the allocation returns to 0.
                m_replenishmentPanelRef.FakeActivatedUnits.Add(m_unitData);
                m_replenishmentPanelRef.FakeActivationPoints--;
                UpdateBolt(m_replenishmentPanelRef.FakeActivatedUnits.Contains(m_unitData));
                UpdateFakeActivationPointsText();                
            }  




            // An emptied pool makes the parent disable arrows for this unit type; otherwise only
            // this panel re-evaluates its arrows, which turns off its right arrow if the cap is
            // now reached.
            if (m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1] == 0)
            {
                m_replenishmentPanelRef.UpdateChildrenArrows(m_stackRef.GetUnitType(m_unitData), false);
            }
            else
            {
                UpdateArrows(true);
            }
        }
    }



    private void RightArrowMouseDown(CEvent e)
    {
        m_rightArrow.getChildByName("img").colorTransform = m_color;
    }

    /// <summary>
    /// True when the unit is really activated, when the faction's rules do not require activation
    /// for replenishment, or when the parent still has a fake activation point to spend.
    /// </summary>
    private bool IsActivationValid()
    {
        return m_unitData.m_unitImpulsionData.Activated || !m_stackRef.ScenarioLogic.IsUnitReplenishedActivatedByFaction(m_stackRef.GetStackFaction()) || m_replenishmentPanelRef.FakeActivationPoints > 0;
    }
    private bool HasEnoughReplenishmentPointType()
    {
        return m_replenishmentPanelRef.ReplenishmentPoints[(int)m_stackRef.GetUnitType(m_unitData) - 1] > 0;
    }

    private bool IsMaxAllocatedPVValid()
    {
        // The check runs before the increment, so life can reach base life exactly: 9 + 0 < 10
        // allows a tenth point. The second limit keeps the point count under the per-unit cap.
        return (m_unitData.CurrentLifePoint + m_pvAllocated < m_stackRef.GetBaseLifePoints(m_unitData) && m_pvAllocated < m_unitMaxReplenishmentPV);
    }

    /// <summary>
    /// Previews the unit as if the allocation were applied: text, bar frame and stats all use
    /// CurrentLifePoint + m_pvAllocated, and the status for that total picks which attack and
    /// defense getters apply. A status outside the four handled ones shows 0 for both. Relies on
    /// m_pvAllocatedTextField, which is only set in the OkToReplenish branch.
    /// </summary>
    public void UpdateAttDefPvPoints()
    {
        m_pvAllocatedTextField.text = m_pvAllocated.ToString();

        m_pvValue.text = LocalstringManager.Instance.GetLocalstring("WB000TRACRT013") + " " + (m_unitData.CurrentLifePoint + m_pvAllocated).ToString() + "/" + m_stackRef.GetBaseLifePoints(m_unitData);
       
        // Same reversed frame mapping as in Initialize, applied to the previewed life.
        int currentLifePoints = m_pvPointsBar.getTotalFrames() - WBMath.Round((m_unitData.CurrentLifePoint + m_pvAllocated) * (m_pvPointsBar.getTotalFrames() - 1f) / m_stackRef.GetBaseLifePoints(m_unitData));
        m_pvPointsBar.gotoAndStop(currentLifePoints);

        //Stats
        ScenarioConstants.UnitStatus newStatus = m_stackRef.ComputeFakeUnitStatusReplenishment(m_unitData, m_unitData.CurrentLifePoint + m_pvAllocated);
        int unitAttackStat = 0;
        switch (newStatus)
        {
            case ScenarioConstants.UnitStatus.Full:
                unitAttackStat = m_stackRef.GetUnitFullStatusAttack(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Ok:
                unitAttackStat = m_stackRef.GetUnitOkStatusAttack(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Reduced:
                unitAttackStat = m_stackRef.GetUnitReducedStatusAttack(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Desorganised:
                unitAttackStat = m_stackRef.GetUnitDesorganisedStatusAttack(m_unitData);
                break;
            default:
                break;
        }
        m_attackValue.text = unitAttackStat.ToString();

        int unitDefenseStat = 0;
        switch (newStatus)
        {
            case ScenarioConstants.UnitStatus.Full:
                unitDefenseStat = m_stackRef.GetUnitFullStatusDefense(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Ok:
                unitDefenseStat = m_stackRef.GetUnitOkStatusDefense(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Reduced:
                unitDefenseStat = m_stackRef.GetUnitReducedStatusDefense(m_unitData);
                break;
            case ScenarioConstants.UnitStatus.Desorganised:
                unitDefenseStat = m_stackRef.GetUnitDesorganisedStatusDefense(m_unitData);
                break;
            default:
                break;
        }
        m_defenseValue.text = unitDefenseStat.ToString();
    }    

    /// <summary>
    /// Puts the normal tint back on arrows that accept input, undoing the pressed tint from
    /// MOUSE_DOWN, while disabled arrows keep white. The visibility test comes first because the
    /// arrow fields are only assigned in the branch that shows the allocation block.
    /// </summary>
    public void StageUp()
    {
        if(((m_movieClip.getChildByName("allocationBloc") as MovieClip)).visible == true)
        {
            if(m_leftArrow.mouseEnabled == true)
            {
                m_leftArrow.getChildByName("img").colorTransform = m_colorLight;
            }
            if (m_rightArrow.mouseEnabled == true)
            {
                m_rightArrow.getChildByName("img").colorTransform = m_colorLight;
            }
        }        
    }

    /// <summary>
    /// Visibility follows the flag, while the tint depends on whether the unit has already
    /// attacked: light color if not, plain white (1, 1, 1, 1) if it has.
    /// </summary>
    public void UpdateBolt(bool visibleBolt)
    {               
        m_activateBolt.visible = visibleBolt;
        if (!m_unitData.m_unitImpulsionData.HasAlreadyAttack)
        {
            m_activateBolt.colorTransform = m_colorLight;
        }
        else
        {
            m_activateBolt.colorTransform = new Color(1, 1, 1, 1);
        }        
    }

    /// <summary>
    /// Writes the remaining fake activation points over the impulse's total activation points on
    /// the menu bar, for example 2/5.
    /// </summary>
    public void UpdateFakeActivationPointsText()
    {
        IngameMenuBar ingameMenuBarPage = GUIManager.Instance.GetPage<IngameMenuBar>(UniSWFPageId.IngameMenuBar);
        ingameMenuBarPage.ActivationPointsText.text = m_replenishmentPanelRef.FakeActivationPoints.ToString() + "/" + WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetImpulseTotalActivationPoints().ToString();
    }

    /// <summary>
    /// Pairs the unit with its pending points; nothing in this class writes the allocation to the
    /// unit itself.
    /// </summary>
    public KeyValuePair<UnitData, int> GetUnitReplenishmentValuePair()
    {
        return new KeyValuePair<UnitData, int>(m_unitData, m_pvAllocated);
    }

    /// <summary>
    /// Returns early when the arrows were never fetched. When active, the right arrow is disabled
    /// at the cap or when the unit already has its base life, and reaching the cap also shows an
    /// in-game message, for example with a cap of 3 and 3 allocated. Inactive mode always disables
    /// the right arrow. In both modes the left arrow follows the allocation, so points can still be
    /// taken back while inactive.
    /// </summary>
    public void UpdateArrows(bool isActive)
    {
        if(m_rightArrow == null || m_leftArrow == null)
        {
            return;
        }
        if (isActive)
        {
            //RIGHT ARROW
            if (m_pvAllocated >= m_unitMaxReplenishmentPV || m_unitData.CurrentLifePoint == m_stackRef.GetBaseLifePoints(m_unitData))
            {
                m_rightArrow.getChildByName("img").colorTransform = Color.white;
                m_rightArrow.mouseEnabled = false;
                if (m_pvAllocated >= m_unitMaxReplenishmentPV)
                {
                    GUIManager.Instance.DisplayIngameMessage("WB000TRARPT001", "WB000TRARPT015", 3f);
                }                
            }
            else
            {
                m_rightArrow.getChildByName("img").colorTransform = m_colorLight;
                m_rightArrow.mouseEnabled = true;
            }
            //LEFT ARROW
            if (m_pvAllocated < 1)
            {
                m_leftArrow.getChildByName("img").colorTransform = Color.white;
                m_leftArrow.mouseEnabled = false;
            }
            else
            {
                m_leftArrow.getChildByName("img").colorTransform = m_colorLight;
                m_leftArrow.mouseEnabled = true;
            }
        }
        else //IS INACTIVE
        {
            //RIGHT ARROW
            m_rightArrow.getChildByName("img").colorTransform = Color.white;
            m_rightArrow.mouseEnabled = false;

            //LEFT ARROW
            if (m_pvAllocated < 1)
            {
                m_leftArrow.getChildByName("img").colorTransform = Color.white;
                m_leftArrow.mouseEnabled = false;
            }
            else
            {
                m_leftArrow.getChildByName("img").colorTransform = m_colorLight;
                m_leftArrow.mouseEnabled = true;
            }
        }
    }
}
