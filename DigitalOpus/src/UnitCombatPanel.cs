/*
 * Builds and drives the pre-combat panel for a ground attack or a bombing run. Attacking units are
 * listed on the left and the target stack on the right, with an odds gauge and a foldable list of
 * combat modifiers. NewDisplayUnitStack and RedisplayUnitStack both go through DisplayUnitStack,
 * which fills the lists for the mode, recomputes the odds with UpdateRatio and tweens the panel
 * in. Selection is kept as ExcelIds in one list shared with every left unit panel, and
 * UnitSelectionChange writes it back into the stacks and air units. Activation points spent
 * meanwhile sit in a pool until ConfirmUnitsActivated or ResetAttackingUnits is called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using GameRules;

public class UnitCombatPanel : GuiUniSWF
{
	/// <summary>
	/// Asset paths in the form file.swf:symbol. The first names the panel root; the others name the
	/// symbols that CreateUI pools or instances for list entries and for the modifier panel.
	/// </summary>
	private const string m_combatPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:IngameCombatPanelUI";
	private const string m_unitPlayerPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:UnitPlayerSmallPanel";
	private const string m_unitEnemyPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:UnitEnemySmallPanel";
	private const string m_combatLinePlayerStackClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:CombatLinePlayerStackTitle";
	private const string m_combatLineEnemyStackClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:CombatLineEnemyStackTitle";
	private const string m_modifiersTitleName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ModifiersTitle";
	private const string m_modifiersLineName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ModifiersLine";
	private const string m_modifiersResultName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ModifiersResult";
	private const string m_modifiersSeparatorName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ModifiersSeparator";

	/// <summary>
	/// Both lists are replaced by new ScrollList instances over the same child clips on every
	/// DisplayUnitStack_* call. ShowAnimation reads their CurrentY and HeightY, so a display call
	/// has to come before it.
	/// </summary>
	private ScrollList m_unitScrollListLeft = null;
	private ScrollList m_unitScrollListRight = null;
	/// <summary>
	/// Holds the modifier details. UpdateRatio_GroundAttack fills it, and LateUpdate updates it
	/// only while m_showDetails is true.
	/// </summary>
	private BarScrollList m_modifiersScrollList = null;


	/// <summary>
	/// Created once in CreateUI, added back to the modifier list on each ground ratio update and
	/// released in Unload. The first and second instances frame the column section and the line
	/// section.
	/// </summary>
	private ModifiersTitle m_modifiersTitle1 = null;
	private ModifiersTitle m_modifiersTitle2 = null;
	private ModifiersResult m_modifiersResult1 = null;
	private ModifiersResult m_modifiersResult2 = null;
	private ModifiersSeparator m_modifiersSeparator = null;

	private bool m_showDetails = false;
	/// <summary>
	/// ExcelIds of the chosen attacking ground and air units. The same list instance is handed to
	/// every left UnitPlayerSmallCombatPanel, and UnitSelectionChange pushes it back into the
	/// stacks. It is therefore cleared at each redisplay rather than replaced.
	/// </summary>
	private List<string> m_selectedUnitsLeft = null;
	private List<string> m_selectedUnitsRight = null;
	/// <summary>
	/// Stacks of the current display, which RedisplayUnitStack replays. In bombing mode the left
	/// one is null and the target goes on the right.
	/// </summary>
	private StackLogic m_lastDisplayedStackLeft = null;
	private StackLogic m_lastDisplayedStackRight = null;
	/// <summary>
	/// The possible stacks as passed in. m_attackingStacks is the list given to the combat
	/// computations: the main stack plus these in ground mode, and these alone in bombing mode.
	/// </summary>
	private List<StackLogic> m_possibleAttackingStacks = null;
	private List<StackLogic> m_attackingStacks = null;
	private List<AirUnitLogic> m_possibleAirUnits = null;
	private StackLogic m_defendingStacks = null;
	/// <summary>
	/// Activation points taken from the scenario total for units activated during this selection
	/// and not yet confirmed. DecreaseVirtualActivationPoints and IncreaseVirtualActivationPoints
	/// move points between the two, so their sum stays the same.
	/// </summary>
	private int m_activationPointsPool = 0;
	/// <summary>
	/// ExcelIds of units activated during this selection. AddTmpUnitActivated stores each id at
	/// most once, so each entry matches one point in m_activationPointsPool.
	/// </summary>
	private List<string> m_activatedTmpUnits = null;

	/// <summary>
	/// The buttons set these flags and every DisplayUnitStack_* call clears them. The owner polls
	/// them through AttackValidated and CancelRequested.
	/// </summary>
	private bool m_attackValidated = false;
	private bool m_cancelRequested = false;

	//couleurs
	private Color m_colorLeft = Color.white;
	/// <summary>
	/// Full and light tints for each side, taken from the first unit of the relevant stacks in
	/// DisplayUnitStack_*. They colour the unit panels, the modifier lines and the gauge.
	/// </summary>
	private Color m_colorRight = Color.white;
	private Color m_colorLightLeft = Color.white;
	private Color m_colorLightRight = Color.white;

    /// <summary>
    /// Support hint clip. LateUpdate shows it when the first support or air entry sits at the
    /// bottom of the left list, and ShowAnimation pins it to the bottom of that list.
    /// </summary>
    private pumpkin.display.MovieClip m_widgetSupport = null;

    private TwoStateButton m_attackButton = null;
    private TwoStateButton m_cancelButton = null;
    private TwoStateButton m_detailButton = null;
    private TwoStateButton m_closeDetailButton = null;

    /// <summary>
    /// The title map, the arrow map and the temporary activation list are created once per panel.
    /// The selection lists are different: CreateUI recreates them on each Load. Activation
    /// bookkeeping therefore already works before Load runs.
    /// </summary>
    public UnitCombatPanel()
    {
        m_combatLineStackTitleList = new Dictionary<GameRules.StackLogic, CombatLinePlayerStackTitle>();
		arrowDictionnary = new Dictionary<StackLogic, bool>();
        m_activatedTmpUnits = new List<string>();
    }

    public ScrollList UnitScrollListLeft
    {
        get
        {
            return m_unitScrollListLeft;
        }
    }

    public ScrollList UnitScrollListRight
    {
        get
        {
            return m_unitScrollListRight;
        }
    }

    public bool AttackValidated
    {
        get { return m_attackValidated; }
    }

	/// <summary>
	/// Cancel button have been pressed
	/// </summary>
    public bool CancelRequested
    {
        get { return m_cancelRequested; }
    }

    /// <summary>
    /// Every small unit panel of both lists for the current display, cleared at each fill.
    /// HideUnitStack and the Unselect* methods walk this list.
    /// </summary>
    private List<UnitSmallCombatPanel> m_smallCombatPanels = null;
    public List<UnitSmallCombatPanel> SmallCombatPanels
    {
        get
        {
            return m_smallCombatPanels;
        }
    }

    //=========================================================================
    // Overrides
    //=========================================================================
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.UnitCombatPanel;
    }

    /// <summary>
    /// Builds the clip tree before handing over to base.Load.
    /// </summary>
    public override void Load()
    {
        CreateUI();
        base.Load();
    }

    /// <summary>
    /// Releases only the five modifier clips instanced in CreateUI. Pooled list entries are not
    /// released here.
    /// </summary>
    public override void Unload()
    {
        UnloadMovieClip(m_modifiersTitle1);
        UnloadMovieClip(m_modifiersTitle2);
        UnloadMovieClip(m_modifiersResult1);
        UnloadMovieClip(m_modifiersResult2);
        UnloadMovieClip(m_modifiersSeparator);
    }

    //=========================================================================
    // Instanciation
    //=========================================================================
    private void CreateUI()
    {
        // The selection lists and the small-panel list start empty on every Load.
        m_selectedUnitsLeft = new List<string>();
        m_selectedUnitsRight = new List<string>();

        m_smallCombatPanels = new List<UnitSmallCombatPanel>();

        // prepare pools
        GUIManager.Instance.CreateMovieClipPool<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName, 8);
        GUIManager.Instance.CreateMovieClipPool<UnitEnemySmallCombatPanel>(m_unitEnemyPanelClipName, 4);
        GUIManager.Instance.CreateMovieClipPool<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName, 4);
        GUIManager.Instance.CreateMovieClipPool<CombatLineStackTitle>(m_combatLineEnemyStackClipName, 4);
        GUIManager.Instance.CreateMovieClipPool<ModifiersLine>(m_modifiersLineName, 5);

        m_root = new WBMovieClipOptimized(m_combatPanelClipName);
        // Centres the root horizontally. With a 1024-wide stage and a 600-wide clip, x = 512 - 300
        // = 212. ShowAnimation later moves it to m_initialPosition.
        m_root.x = GetStage().stageWidth * 0.5f - m_root.width * 0.5f;
        GUIManager.Instance.AddDisplayObject(m_root, 16, false);
        // The root stays hidden until a display call or ShowAnimation makes it visible. LateUpdate
        // does nothing while it is hidden.
        m_root.visible = false;

        pumpkin.display.MovieClip combatRatioClip = m_root.getChildByName("combatRatioClip") as pumpkin.display.MovieClip;

        // Only the click callback is supplied. The button's interaction zone is made transparent,
        // and its label is set from a localized string in upper case.
        m_attackButton = new TwoStateButton(m_root.getChildByName("validationButton") as pumpkin.display.MovieClip, null, null, AttackValidatedClick, null);
        m_attackButton.Root.getChildByName<pumpkin.display.MovieClip>("interactionZone").alpha = 0f;
		m_attackButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAUCT002").ToUpper(), "btnText");
        
		m_cancelButton = new TwoStateButton(m_root.getChildByName("cancelBtn") as pumpkin.display.MovieClip, null, null, CancelClick, null);
        m_cancelButton.Root.getChildByName<pumpkin.display.MovieClip>("interactionZone").alpha = 0f;
        m_cancelButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN009").ToUpper(), "btnText");

		// The details and close buttons live inside the ratio clip. ShowDetails and HideDetails
		// switch which of the two is visible.
		m_detailButton = new TwoStateButton(combatRatioClip.getChildByName("detailsButton") as pumpkin.display.MovieClip, null, null, DetailsClick, null);
		m_closeDetailButton = new TwoStateButton(combatRatioClip.getChildByName("closeButtonDetails") as pumpkin.display.MovieClip, null, null, CloseDetailsClick, null);
		
        pumpkin.display.MovieClip combatDetailsPanel = m_root.getChildByName("combatDetailsPanel") as pumpkin.display.MovieClip;
		m_modifiersScrollList = new BarScrollList(combatDetailsPanel.getChildByName("modifiersScrollList") as pumpkin.display.MovieClip, combatDetailsPanel.getChildByName("barre") as pumpkin.display.MovieClip, 5, ScrollList.ScrollListDirection.None);
		// Each pair shares one symbol. The boolean tells the first instance of the pair from the
		// second.
		m_modifiersTitle1 = new ModifiersTitle(m_modifiersTitleName, true);
        m_modifiersTitle2 = new ModifiersTitle(m_modifiersTitleName, false);
		m_modifiersResult1 = new ModifiersResult(m_modifiersResultName, true);
        m_modifiersResult2 = new ModifiersResult(m_modifiersResultName, false);
		m_modifiersSeparator = new ModifiersSeparator(m_modifiersSeparatorName);

		pumpkin.text.TextField _subtitle = combatRatioClip.getChildByName("ratiosubTitle") as pumpkin.text.TextField;
		_subtitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN006");

		_subtitle = combatRatioClip.getChildByName("diceTitle") as pumpkin.text.TextField;
		_subtitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN007");

        m_widgetSupport = m_root.getChildByName<pumpkin.display.MovieClip>("supportWidget");
        m_widgetSupport.getChildByName<pumpkin.text.TextField>("text").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT038");
    }

	//=========================================================================
	// Public methods
	//=========================================================================
	public bool CanActivateUnit()
	{
        // True while the scenario has at least one activation point left. This is exactly the
        // condition under which DecreaseVirtualActivationPoints(1) does not throw.
        return (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints > 0);   
    }
    
    /// <summary>
    /// Answers whether one more unit may be selected. Non-support units always pass. For a support
    /// unit, it counts the selected support units of every attacking stack plus every selected air
    /// unit, and refuses once that count has reached the limit. Example: with a limit of 2, one
    /// selected support unit and one selected air unit give 2 &gt;= 2, so the result is false.
    /// </summary>
    public bool NotTooManySupport(bool IsSupportUnit)
    {
        if (IsSupportUnit)
        {
            int nbSupportUnit = 0;

            foreach (StackLogic stackLogic in m_attackingStacks)
            {
                foreach (UnitData unit in stackLogic.SelectedUnits)
                {
                    if (stackLogic.IsUnitSupport(unit))
                    {
                        ++nbSupportUnit;
                    }
                }
            }

            foreach (AirUnitLogic airUnitLogic in m_possibleAirUnits)
            {
                if (airUnitLogic.Selected)
                {
                    ++nbSupportUnit;
                }
            }

            if (nbSupportUnit >= GetSupportLimit())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The mode picks the pair of codes and the player faction picks one of the pair. Any faction
    /// other than Blue takes the second code.
    /// </summary>
    public int GetSupportLimit()
    {
        ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        string limitCode = string.Empty;

        if (m_bombing)
        {
            if (scenario.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
                limitCode = "007";
            else
                limitCode = "008";
        }
        else
        {
            if (scenario.ScenarioDatas.PlayerFaction == ScenarioConstants.Faction.Blue)
                limitCode = "005";
            else
                limitCode = "006";
        }

        // The parameter key is the scenario id plus "SUP" plus a code that depends on mode and
        // faction (007/008 for bombing, 005/006 for ground, Allies first); the limit is column 1
        // of that row, 0 when the row is not found.
        return scenario.ParametersData.GetParameterInt(scenario.ScenarioDatas.ExcelId + "SUP" + limitCode, 1);
    }

    /// <summary>
    /// Counts the selected units of the stack that are not support units. EnoughUnitSelected uses
    /// it so that at least one main unit stays selected.
    /// </summary>
    private int CountListWithoutSupport(StackLogic stackLogic)
    {
        int support = 0;
        foreach (UnitData unit in stackLogic.SelectedUnits)
        {
            if (!stackLogic.IsUnitSupport(unit))
            {
                support++;
            }
        }

        return support;
    }

    /// <summary>
    /// Returns true when at least one attacker would remain after taking this unit away. Bombing
    /// mode counts every selected unit across the left stack (null in that mode), the possible
    /// stacks and the selected air units, and needs more than one. Ground mode requires the main
    /// stack to keep another selected non-support unit, unless the unit is outside that stack or is
    /// a support unit. Example: a main stack with one selected non-support unit, asked about that
    /// unit, gives false.
    /// </summary>
    public bool EnoughUnitSelected(UnitData unit)
    {
        if (m_bombing)
            {
                int nbSelectedUnits = 0;
    
                if (m_lastDisplayedStackLeft != null)
                {
                    nbSelectedUnits += m_lastDisplayedStackLeft.SelectedUnits.Count;
                }
                foreach (StackLogic stackLogic in m_possibleAttackingStacks)
                {
                    nbSelectedUnits += stackLogic.SelectedUnits.Count;
                }
                foreach (AirUnitLogic airUnit in m_possibleAirUnits)
                {
                    if (airUnit.Selected)
                    {
                        ++nbSelectedUnits;
                    }
                }
    
                return nbSelectedUnits > 1;
            }

            return CountListWithoutSupport(m_lastDisplayedStackLeft) > 1 || !m_lastDisplayedStackLeft.Units.Contains(unit) || m_lastDisplayedStackLeft.IsUnitSupport(unit);   
    }

	/// <summary>
	/// Moves pts from the scenario's activation points into the local pool, so the scenario total
	/// drops at once and can be given back. It throws when the scenario holds fewer than pts.
	/// Example: 3 scenario points, pool 0 and pts 1 give 2 and 1.
	/// </summary>
	public void DecreaseVirtualActivationPoints(int pts = 1)
	{
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints >= pts)
		{
            WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints -= pts;
			m_activationPointsPool += pts;
		}
		else 
		{
			throw new System.Exception("Not enough ap");
		}
	}
	
	/// <summary>
	/// The reverse of DecreaseVirtualActivationPoints: pts go from the pool back to the scenario.
	/// It throws when the pool holds fewer than pts, so only points taken through this panel can
	/// come back.
	/// </summary>
	public void IncreaseVirtualActivationPoints(int pts = 1)
	{
		if (m_activationPointsPool >= pts)
		{
			m_activationPointsPool -= pts;
            WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints += pts;
		}
		else
		{
			throw new System.Exception("Not enough ap in pool.");
		}
	}

	/// <summary>
	/// Records a unit as activated during this selection, sets its impulsion flag and charges one
	/// point. A repeat call with the same ExcelId does nothing, so a unit is never charged twice.
	/// The charge throws unless CanActivateUnit holds.
	/// </summary>
	public void AddTmpUnitActivated(UnitData unit)
	{
		if (!m_activatedTmpUnits.Contains(unit.ExcelId))
		{
			m_activatedTmpUnits.Add(unit.ExcelId);
			unit.m_unitImpulsionData.Activated = true;
			DecreaseVirtualActivationPoints(1);
		}
	}

	/// <summary>
	/// Undoes AddTmpUnitActivated for an id. The unit is looked up in the scenario so its flag can
	/// be cleared, and its point goes back from the pool. Ids not in the list are ignored.
	/// </summary>
	public void RemoveTmpUnitActivated(string unitExcelId)
	{
		if (m_activatedTmpUnits.Exists(excel => excel == unitExcelId))
		{
			m_activatedTmpUnits.Remove(unitExcelId);
            UnitData unit = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetUnitByExcelId(unitExcelId);
			unit.m_unitImpulsionData.Activated = false;
			IncreaseVirtualActivationPoints(1);
		}
	}

	/// <summary>
	/// Same as the string overload; the UnitData is already at hand, so no scenario lookup is
	/// needed.
	/// </summary>
	public void RemoveTmpUnitActivated(UnitData unit)
	{
		if (m_activatedTmpUnits.Exists(excel => excel == unit.ExcelId))
		{
			m_activatedTmpUnits.Remove(unit.ExcelId);
			unit.m_unitImpulsionData.Activated = false;
			IncreaseVirtualActivationPoints(1);
		}
	}

	public bool IsUnitActivatedTmp(string excelId)
	{
		return m_activatedTmpUnits.Contains(excelId);
	}

    /// <summary>
    /// Per-frame refresh, skipped before Load and while the panel is hidden. Nothing is updated in
    /// bombing mode. Both unit lists update each frame; the modifier list updates only while the
    /// details are open.
    /// </summary>
    private void LateUpdate()
    {
        if (!m_loaded || !m_root.visible)
        {
            return;
        }

        if (!m_bombing)
        {
            if (m_unitScrollListLeft != null)
            {
                m_unitScrollListLeft.Update();

                // The hint follows the first ground support entry when that group was drawn,
                // otherwise the first air entry. Both positions were recorded as child indices
                // while the left list was being filled.
                bool support = false;
                if (m_groundSupport)
                {
                    support = m_unitScrollListLeft.ElementAtTheBottom(m_firstGroundSupportPosition);
                }
                else if (m_airSupport)
                {
                    support = m_unitScrollListLeft.ElementAtTheBottom(m_firstAirSupportPosition);
                }
                m_widgetSupport.visible = support;           
            }

            if (m_unitScrollListRight != null)
            {
                m_unitScrollListRight.Update();                
            }

            if (m_modifiersScrollList != null && m_showDetails)
            {
                m_modifiersScrollList.Update();
            }
        }
    }

    /// <summary>
    /// Rebuilds the panel from the last stacks, lists and mode. Unlike NewDisplayUnitStack, it
    /// keeps the current selections.
    /// </summary>
    public void RedisplayUnitStack()
    {
        DisplayUnitStack(m_lastDisplayedStackLeft, m_lastDisplayedStackRight, m_possibleAttackingStacks, m_possibleAirUnits, m_bombing);
    }

    /// <summary>
    /// Starts a fresh display. Support selections of every possible stack and the Selected flag of
    /// every air unit are cleared first, so no earlier support choice carries over into the new
    /// panel.
    /// </summary>
    public void NewDisplayUnitStack(StackLogic stackToDisplayLeft, StackLogic stackToDisplayRight, List<StackLogic> possibleAttackingStacks, List<AirUnitLogic> airUnitLogics, bool bombing)
    {
        foreach (StackLogic stack in possibleAttackingStacks)
        {
            stack.UnselectedSupportUnits();
        }
        foreach (AirUnitLogic airUnit in airUnitLogics)
        {
            airUnit.Selected = false;
        }
        DisplayUnitStack(stackToDisplayLeft, stackToDisplayRight, possibleAttackingStacks, airUnitLogics, bombing);
    }
    
	/// <summary>
	/// Shared path for both modes. It records the mode, hides the support hint, fills the lists,
	/// computes the odds and then runs the show tween. UpdateRatio has to follow the fill because
	/// it reads the attacking stacks, colours and selection that the fill sets up.
	/// </summary>
	private void DisplayUnitStack(StackLogic stackToDisplayLeft, StackLogic stackToDisplayRight, List<StackLogic> possibleAttackingStacks, List<AirUnitLogic> airUnitLogics, bool bombing)
	{
	    m_bombing = bombing;
        m_widgetSupport.visible = false;
	    
		if (m_bombing)
		{
		    DisplayUnitStack_Bombing(stackToDisplayLeft, stackToDisplayRight, possibleAttackingStacks, airUnitLogics);
		}
		else
		{
		    DisplayUnitStack_GroundAttack(stackToDisplayLeft, stackToDisplayRight, possibleAttackingStacks, airUnitLogics);
		}
		
		UpdateRatio();

        ShowAnimation();
    }


	/// <summary>
	/// Recomputes the odds for the current mode and advances the tutorial. In ground mode, the
	/// tutorial anchored on the details button is started until the profile records it as done;
	/// after that, the next step is started instead.
	/// </summary>
	public void UpdateRatio()
	{
		WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT023");

		if (m_bombing)
		{
		    WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT029", false);

			UpdateRatio_Bombing();
		}
		else
		{
			UpdateRatio_GroundAttack();
		}

        if (!m_bombing)
        {
            if (WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains("WB000TUTTUT021"))
            {
				WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT029", false);
            }
            else
            {
                pumpkin.display.MovieClip combatRatioClip = m_root.getChildByName("combatRatioClip") as pumpkin.display.MovieClip;
                pumpkin.display.MovieClip detailButton = combatRatioClip.getChildByName("detailsButton") as pumpkin.display.MovieClip;

				// Anchor point: the ratio clip's position offset by half the details button's
				// width and height.
				WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT021", true, combatRatioClip.x + detailButton.width/2, combatRatioClip.y + detailButton.height/2);
            }
        }
	}

	/// <summary>
	/// Rebuilds selection from the shared id list. The stack's SelectedUnits is cleared and
	/// refilled with those of its units whose ExcelId is listed, and the air unit is selected only
	/// when its id is listed. Ids belonging to other stacks are simply skipped, so the same list
	/// can be applied to every stack in turn. An empty list deselects everything. With updateRatio
	/// set, the odds are recomputed and the details are refreshed if they are open.
	/// </summary>
	public void UnitSelectionChange(StackLogic stackToDisplay, AirUnitLogic airUnitLogic, List<string> selectedUnits, bool updateRatio)
	{
		if (stackToDisplay != null)
		{
			stackToDisplay.SelectedUnits.Clear();
		}

		if (airUnitLogic != null)
		{
			airUnitLogic.Selected = false;
		}

		for (int i=0; i<selectedUnits.Count; i++)
		{
			string excelId = selectedUnits[i];
			
			if (stackToDisplay != null && excelId != null)
			{
                foreach (UnitData uinitData in stackToDisplay.Units)
                {
                    if (uinitData.ExcelId == excelId)
                        stackToDisplay.SelectedUnits.Add(uinitData);
                }
		    }

            if (airUnitLogic != null && airUnitLogic.AirUnitData.ExcelId == excelId)
            {
                airUnitLogic.Selected = true;
            }
		}

        if (updateRatio)
        {
            UpdateRatio();
            
            if (m_showDetails)
            {
                ShowDetails();
            }
		}
	}

	/// <summary>
	/// Appends the ExcelIds of selectedUnits to the target list. It neither clears the list nor
	/// removes duplicates, so the display methods clear their lists first when rebuilding.
	/// </summary>
	public void SelectionTransfert(List<UnitData> selectedUnits, List<string> selectedUnitsListToUpdate)
	{
		for(int i = 0; i < selectedUnits.Count; i++)
		{
			selectedUnitsListToUpdate.Add(selectedUnits[i].ExcelId);
		}
    }

    /// <summary>
    /// Marks each small panel as closing before the hide tween starts.
    /// </summary>
    public void HideUnitStack()
    {
        foreach(UnitSmallCombatPanel combatPanel in m_smallCombatPanels)
        {
            combatPanel.ParentIsClosing = true;
        }
        HideAnimation();
    }

    /// <summary>
    /// Only raises the flag. The owner reads AttackValidated, and the next display call lowers the
    /// flag again.
    /// </summary>
    public void AttackValidatedClick(pumpkin.events.CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT022");

        if (!m_attackValidated)
        {
            m_attackValidated = true;
        }
    }

	/// <summary>
	/// Keeps the points already spent and the units' activated flags, and only forgets which units
	/// were temporary. After this call ResetAttackingUnits can no longer undo them.
	/// </summary>
	public void ConfirmUnitsActivated()
	{
		m_activationPointsPool = 0;
		m_activatedTmpUnits.Clear();
	}

	public List<string> GetTmpList()
	{
		return m_activatedTmpUnits;
	}

    /// <summary>
    /// Title clip for each possible ground stack. DisplayUnitStack_GroundAttack fills the map and
    /// UpdateRatio_GroundAttack refreshes the titles.
    /// </summary>
    private Dictionary<StackLogic, CombatLinePlayerStackTitle> m_combatLineStackTitleList = null;
    /// <summary>
    /// The main stack's title and the air group's title, kept so that the ratio update and
    /// ResetArrowDictionnary can reach them.
    /// </summary>
    private CombatLinePlayerStackTitle combatListStackTitleAttacker = null;
    private CombatLinePlayerStackTitle combatListStackTitleAttackerAirUnit = null;
    /// <summary>
    /// Stacks that get an attack arrow, each with the flag passed on to AttachObject*. Later adds
    /// for a stack are skipped, so the first value stored stays. The display calls never clear this
    /// map; only ResetArrowDictionnary does.
    /// </summary>
    private Dictionary<StackLogic, bool> arrowDictionnary = null;

	/// <summary>
	/// Undoes the whole temporary activation. The pooled points go back to the scenario in one
	/// step, and every listed unit loses its activated flag.
	/// </summary>
	public void ResetAttackingUnits()
	{
        WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ActivationPoints += m_activationPointsPool;
        m_activationPointsPool = 0;

        List<UnitData> units = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().GetUnitsByExcelId(m_activatedTmpUnits);
        foreach (UnitData unit in units)
		{
			unit.m_unitImpulsionData.Activated = false;
		}

        m_activatedTmpUnits.Clear();
    }

    /// <summary>
    /// Drops all tutorials, plays a sound and raises the cancel flag that the owner polls.
    /// </summary>
    public void CancelClick(pumpkin.events.CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropAllTutorials();
        GUIManager.Instance.m_soundGUIManager.PlayGUISound(6, 0.0f);
        m_cancelRequested = true;
    }

    /// <summary>
    /// Both detail clicks are ignored while the panel tween is running.
    /// </summary>
    public void DetailsClick(pumpkin.events.CEvent mouseEvent)
    {
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			ShowDetails();
		}
	}
	
	public void CloseDetailsClick(pumpkin.events.CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{			
			GUIManager.Instance.m_soundGUIManager.PlayGUISound(4, 0.0f);
			HideDetails();
		}
    }

    /// <summary>
    /// Forwards the stage-up event to each of the four buttons.
    /// </summary>
    public override void StageUp()
    {
        m_attackButton.StageUp();
        m_cancelButton.StageUp();
        m_detailButton.StageUp();
        m_closeDetailButton.StageUp();
    }

	/// <summary>
	/// Replaces the small ratio background and details button with the large background, the close
	/// button and the modifier panel, and moves the tutorial on to its next step.
	/// </summary>
	public void ShowDetails()
	{
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT021");
		WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT022", false);

		pumpkin.display.MovieClip bgSmall = m_root.getChildByName("combatRatioClip").getChildByName("bgSmall") as pumpkin.display.MovieClip;
		bgSmall.visible = false;
		pumpkin.display.MovieClip bgBig = m_root.getChildByName("combatRatioClip").getChildByName("bgBig") as pumpkin.display.MovieClip;
		bgBig.visible = true;
		pumpkin.display.MovieClip btnBig = m_root.getChildByName("combatRatioClip").getChildByName("closeButtonDetails") as pumpkin.display.MovieClip;
		btnBig.visible = true;
		pumpkin.display.MovieClip btnSmall = m_root.getChildByName("combatRatioClip").getChildByName("detailsButton") as pumpkin.display.MovieClip;
		btnSmall.visible = false;
		pumpkin.display.MovieClip combatDetails = m_root.getChildByName("combatDetailsPanel") as pumpkin.display.MovieClip;
		combatDetails.visible = true;
		m_showDetails = true;
	}

	/// <summary>
	/// The reverse of ShowDetails. The details button stays hidden in bombing mode, where the
	/// modifier panel is never filled.
	/// </summary>
	public void HideDetails()
	{
		pumpkin.display.MovieClip bgSmall = m_root.getChildByName("combatRatioClip").getChildByName("bgSmall") as pumpkin.display.MovieClip;
		bgSmall.visible = true;
		pumpkin.display.MovieClip bgBig = m_root.getChildByName("combatRatioClip").getChildByName("bgBig") as pumpkin.display.MovieClip;
		bgBig.visible = false;
		pumpkin.display.MovieClip btnBig = m_root.getChildByName("combatRatioClip").getChildByName("closeButtonDetails") as pumpkin.display.MovieClip;
		btnBig.visible = false;
		pumpkin.display.MovieClip btnSmall = m_root.getChildByName("combatRatioClip").getChildByName("detailsButton") as pumpkin.display.MovieClip;
		btnSmall.visible = !m_bombing;
		pumpkin.display.MovieClip combatDetails = m_root.getChildByName("combatDetailsPanel") as pumpkin.display.MovieClip;
		combatDetails.visible = false;
		m_showDetails = false;

		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT022");
	}

	/// <summary>
	/// Resets the root and closes the details, then slides both unit lists up from below the stage
	/// and fades in the ratio clip and the buttons. Child clips are placed in root coordinates, so
	/// root.x is subtracted to reach a stage position. The left list sits m_ingameScreenOffset from
	/// the left edge and the right list mirrors it from the right edge.
	/// </summary>
	public override void ShowAnimation()
	{
		m_root.visible = true;
		m_root.x = m_initialPosition.x;
		m_root.y = m_initialPosition.y;
		m_root.alpha = 1.0f;
		HideDetails();
		
		float ingameOffset = -m_ingameScreenOffset;

		//Left
		pumpkin.display.MovieClip m_movieClipLeft = m_root.getChildByName("unitScrollListLeft") as pumpkin.display.MovieClip;
		m_movieClipLeft.alpha = 0.0f;
        m_movieClipLeft.x = m_ingameScreenOffset - m_root.x;
		m_movieClipLeft.y = GetStage().stageHeight;
		
		// A list rises only as high as its content, capped at its visible height. Example: stage
		// height 768, CurrentY 300, HeightY 500 and offset 20 give a target y of 768 - 300 - 20 =
		// 448.
		float heightL = Mathf.Min(m_unitScrollListLeft.CurrentY, m_unitScrollListLeft.HeightY);
        float positionYL = GetStage().stageHeight - heightL + ingameOffset;

        GUIManager.AddTween(m_movieClipLeft, 
                    new Hashtable() 
                    {
                        {"time", m_transitionTime},
                        {"y", positionYL},
                        {"alpha", 1},
                        {"transition", "easeInOutQuint"}
                    }
               );

        //m_widget ------------------------------------------------------------------------
        m_widgetSupport.y = positionYL + heightL - m_widgetSupport.srcHeight;
        m_widgetSupport.x = m_ingameScreenOffset;

        //Right
		float heightR = Mathf.Min(m_unitScrollListRight.CurrentY, m_unitScrollListRight.HeightY);
		pumpkin.display.MovieClip m_movieClipRight = m_root.getChildByName("unitScrollListRight") as pumpkin.display.MovieClip;
		m_movieClipRight.alpha = 0.0f;
        m_movieClipRight.x = GetStage().stageWidth - m_root.x - m_ingameScreenOffset - m_movieClipRight.width;
		m_movieClipRight.y = GetStage().stageHeight;
        float positionYR = GetStage().stageHeight - heightR + ingameOffset;
        GUIManager.AddTween(m_movieClipRight,
                    new Hashtable()
                    {
                        {"time", m_transitionTime},
                        {"y", positionYR},
                        {"alpha", 1},
                        {"transition", "easeInOutQuint"}
                    }
               );

        //Ratio
        pumpkin.display.MovieClip ratioClip = m_root.getChildByName("combatRatioClip") as pumpkin.display.MovieClip;
        // Only the ratio clip that matches the mode is shown. It fades in over 1.5 times the list
        // transition time.
        ratioClip.visible = !m_bombing;
        pumpkin.display.MovieClip ratioClipBom = m_root.getChildByName("bombingRatioClip") as pumpkin.display.MovieClip;
        ratioClipBom.visible = m_bombing;
        if (m_bombing)
        {
            ratioClipBom.alpha = 0.0f;

            GUIManager.AddTween(ratioClipBom,
                        new Hashtable() 
                        {
                            {"time", 1.5f * m_transitionTime},
                            {"alpha", 1},
                            {"transition", "easeInOutQuint"}
                        }
                );
        }
        else
        {
            ratioClip.alpha = 0.0f;

            GUIManager.AddTween(ratioClip,
                        new Hashtable() 
                        {
                            {"time", 1.5f * m_transitionTime},
                            {"alpha", 1},
                            {"transition", "easeInOutQuint"}
                        }
                );
        }

        //Cancel btn
        pumpkin.display.MovieClip cancelBtn = m_root.getChildByName("cancelBtn") as pumpkin.display.MovieClip;
        cancelBtn.alpha = 0;

        GUIManager.AddTween(cancelBtn,
                    new Hashtable() 
                    {
                        {"time", 1.5f * m_transitionTime},
                        {"alpha", 1},
                        {"transition", "easeInOutQuint"}
                    }
                );

        //Validate btn
        pumpkin.display.MovieClip validateBtn = m_root.getChildByName("validationButton") as pumpkin.display.MovieClip;
        validateBtn.alpha = 0;

        GUIManager.AddTween(validateBtn,
                    new Hashtable() 
                    {
                        {"time", 1.5f * m_transitionTime},
                        {"alpha", 1},
                        {"transition", "easeInOutQuint"}
                    }
                );
    }

    public bool IsHidden()
    {
        return !m_root.visible;
    }
    
    /// <summary>
    /// The same title key is used in both modes; only the body key changes with the mode.
    /// </summary>
    public void DisplayTooManySupportMessage()
    {
        if (m_bombing)
            GUIManager.Instance.DisplayIngameMessage("WB000TRAUCT015", "WB000TRAUCT014", 3);
        else
            GUIManager.Instance.DisplayIngameMessage("WB000TRAUCT015", "WB000TRAUCT013", 3);
    }

	//=========================================================================
	// stack unit displays
	//=========================================================================
    private bool m_bombing = false;

    public bool Bombing
    {
        get { return m_bombing; }
    }

	/// <summary>
	/// Fills the panel for a bombing run. The left list shows the ground stacks' support units that
	/// can fire at the target hex, split into a non-naval group and a naval group, followed by the
	/// air units. The right list shows the target's units only when the target is identified.
	/// Supports are preselected up to the limit when nothing was selected, and the final id list is
	/// then applied to every ground stack and air unit.
	/// </summary>
	public void DisplayUnitStack_Bombing(StackLogic stackToDisplayLeft, StackLogic targetStackLogic, List<StackLogic> bombingGroundStacks, List<AirUnitLogic> bombingAirUnits)
	{
		// Returns every entry clip to its pool before any is taken, so repeated displays reuse the
		// same clips.
		GUIManager.Instance.ResetMovieClipPool(m_unitPlayerPanelClipName);
		GUIManager.Instance.ResetMovieClipPool(m_unitEnemyPanelClipName);
		GUIManager.Instance.ResetMovieClipPool(m_combatLinePlayerStackClipName);
		GUIManager.Instance.ResetMovieClipPool(m_combatLineEnemyStackClipName);
		m_root.visible = true;
        pumpkin.text.TextField titleBomb = m_root.getChildByName("bombingRatioClip").getChildByName("ratioTitle") as pumpkin.text.TextField;
        titleBomb.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT023").ToUpper();
		m_attackValidated = false;
        m_cancelRequested = false;
		// Bombing has no main stack: the target becomes the right stack and every bombing stack
		// counts as an attacker.
		m_lastDisplayedStackLeft = null;
		m_lastDisplayedStackRight = targetStackLogic;
		m_possibleAttackingStacks = bombingGroundStacks;
		m_possibleAirUnits = bombingAirUnits;
		// The left tints come from the target's colour for the first attacking ground unit, or
		// else the first air unit. With neither, both arrays stay at zero and the colours are
		// transparent black. The target needs at least one unit for the right tints.
		float[] color = new float[4];
		float[] color2 = new float[4];
		if (bombingGroundStacks.Count > 0)
		{
			color = targetStackLogic.GetUnitColor(bombingGroundStacks[0].Units[0]);
			color2 = targetStackLogic.GetUnitLightColor(bombingGroundStacks[0].Units[0]);
		}
		else if (bombingAirUnits.Count > 0)
		{
			color = targetStackLogic.GetUnitColor(bombingAirUnits[0].AirUnitData);
			color2 = targetStackLogic.GetUnitLightColor(bombingAirUnits[0].AirUnitData);
		}
		m_colorLeft = new Color(color[0], color[1], color[2], color[3]);
		m_colorLightLeft = new Color(color2[0], color2[1], color2[2], color2[3]);
		float[] colorRight = targetStackLogic.GetUnitColor(targetStackLogic.Units[0]);
		m_colorRight = new Color(colorRight[0], colorRight[1], colorRight[2], colorRight[3]);
		float[] colorLightRight = targetStackLogic.GetUnitLightColor(targetStackLogic.Units[0]);
		m_colorLightRight = new Color(colorLightRight[0], colorLightRight[1], colorLightRight[2], colorLightRight[3]);
		
		m_attackingStacks = new List<StackLogic>();
		m_attackingStacks.AddRange(bombingGroundStacks);
		m_defendingStacks = targetStackLogic;
		
		pumpkin.display.MovieClip movieClipLeft = m_root.getChildByName("unitScrollListLeft") as pumpkin.display.MovieClip;
		m_unitScrollListLeft = new ScrollList(movieClipLeft, ScrollList.ScrollListDirection.None);
		m_unitScrollListLeft.Clear();
		
		pumpkin.display.MovieClip movieClipRight = m_root.getChildByName("unitScrollListRight") as pumpkin.display.MovieClip;
		m_unitScrollListRight = new ScrollList(movieClipRight, ScrollList.ScrollListDirection.None);
		m_unitScrollListRight.Clear();
		
		m_smallCombatPanels.Clear();


        m_selectedUnitsLeft.Clear();
        
        // Every attacking stack gets a support arrow here; UpdateRatio_Bombing later redraws only
        // those with a selected unit.
        foreach (StackLogic logic in m_attackingStacks)
        {
        	WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectSupportStack(logic, logic.GetAttackPoints(), false);
			if (!arrowDictionnary.ContainsKey(logic))
			{
				arrowDictionnary.Add(logic, false);
			}
        }
        WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectAttackedStack(targetStackLogic);
        
        // A ground unit qualifies when it is a support unit that can attack and can range-attack
        // the target's hex. Dictionary.Add throws on a repeated key, so a unit must belong to one
        // stack only.
        Dictionary<UnitData, StackLogic> bombingRangedList = new Dictionary<UnitData, StackLogic>();
        foreach (StackLogic stack in bombingGroundStacks)
        {
            foreach (UnitData unit in stack.Units)
            {
                if ( stack.IsUnitSupport(unit) && stack.CanUnitAttack(unit) && stack.CanUnitRangeAttackHex(unit, targetStackLogic.CurrentOccupiedHexagon))
			    {
			        bombingRangedList.Add(unit, stack);
			    }
            }
        }
		
		// Read per faction from the parameters. A value of 2 drops the non-naval ground group and
		// its preselection, and a value of 3 drops the air group. A player with any other faction
		// causes a throw.
		int supportType;
		switch (PersistantSceneObjectHandler.Instance.PlayerFaction)
		{
			case ScenarioConstants.Faction.Blue:
				supportType = Parameter.Instance.GetInt(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId + "SUP003", 1);
				break;
			case ScenarioConstants.Faction.Red:
				supportType = Parameter.Instance.GetInt(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId + "SUP004", 1);
				break;
			default:
				throw new System.NotImplementedException("The player have no faction");
		}
		
		if (bombingRangedList.Count > 0)
		{
		    foreach (StackLogic stack in bombingGroundStacks)
		    {
		        // Existing support selections of all bombing stacks are carried into the list
		        // first.
		        SelectionTransfert(stack.GetStackSupportSelectedUnits(), m_selectedUnitsLeft);
		    }

			bool foundOne = false;
			
			if (supportType != 2)
			{

				// When nothing was carried over, up to GetSupportLimit qualifying units of
				// stackToDisplayLeft are preselected in enumeration order. Without a left stack,
				// the first qualifying unit is preselected instead. Example: a limit of 2 and
				// three qualifying units in the left stack selects the first two.
				if (m_selectedUnitsLeft.Count == 0)
				{
                    var lastList = new List<UnitData>();
                    if (stackToDisplayLeft != null)
                    {
                        int max = GetSupportLimit();
                        int nb = 0;
                        foreach (UnitData unitData in bombingRangedList.Keys)
                        {
                            if (stackToDisplayLeft.Units.Contains(unitData) && nb < max)
                            {
                                lastList.Add(unitData);
                                ++nb;
                            }
                        }
                        SelectionTransfert(lastList, m_selectedUnitsLeft);
                    }
                    else
                    {
                        lastList.Add(new List<UnitData>(bombingRangedList.Keys)[0]);
                        SelectionTransfert(lastList, m_selectedUnitsLeft);
                    }
                }
						
						
						
     

                // The group title is added only when at least one qualifying unit is non-naval.
                // The naval group below uses the opposite check.
                foreach (KeyValuePair<UnitData, StackLogic> pair in bombingRangedList)
                {
                    if (!pair.Value.IsUnitNaval(pair.Key))
                    {
                        foundOne = true;
                        break;
                    }
                }
                
                if (foundOne)
                {
                    CombatLinePlayerStackTitle combatList = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
                    combatList.Initialize(this, Color.white, "WB000TRAUCT025");
                    m_unitScrollListLeft.AddItem(combatList.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);

                    foreach (KeyValuePair<UnitData, StackLogic> pair in bombingRangedList)
                    {
                        if (!pair.Value.IsUnitNaval(pair.Key))
                        {
                            UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
                            panel.Initialize(this, m_colorLeft, m_colorLightLeft, pair.Key, pair.Value, null, m_selectedUnitsLeft);
                            m_smallCombatPanels.Add(panel);
                            m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
                        }
                    }
                }
            }

			// Naval units get their own title and panels whatever the support type.
			foundOne = false;
			
			
			foreach (KeyValuePair<UnitData, StackLogic> pair in bombingRangedList)
            {
                if (pair.Value.IsUnitNaval(pair.Key))
                {
                    foundOne = true;
                    break;
                }
            }
			
			if (foundOne)
			{
				CombatLinePlayerStackTitle combatList = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
				combatList.Initialize(this, Color.white, "WB000TRAUCT026");
				m_unitScrollListLeft.AddItem(combatList.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
				
				foreach (KeyValuePair<UnitData, StackLogic> pair in bombingRangedList)
	            {
	                if (pair.Value.IsUnitNaval(pair.Key))
	                {
                        UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
						panel.Initialize(this, m_colorLeft, m_colorLightLeft, pair.Key, pair.Value, null, m_selectedUnitsLeft);
                        m_smallCombatPanels.Add(panel);
                        m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
	                }
	            }
			}
        }

        // Air group: existing air selections are carried over. If the whole list is still empty,
        // the first air unit is preselected, so the run starts with at least one attacker whenever
        // an air unit exists.
        if (supportType != 3)
		{
			if (bombingAirUnits.Count > 0)
			{
				CombatLinePlayerStackTitle combatList = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
				combatList.Initialize(this, Color.white, "WB000TRAGEN010");
				m_unitScrollListLeft.AddItem(combatList.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
				
				List<UnitData> airUnits = new List<UnitData>();
				foreach (AirUnitLogic airLogic in bombingAirUnits)
				{
				    if (airLogic.Selected)
				    {
				        airUnits.Add(airLogic.AirUnitData);
				    }
                }
                SelectionTransfert(airUnits, m_selectedUnitsLeft);
                
                if (m_selectedUnitsLeft.Count == 0)
                {
                    List<UnitData> lastList = new List<UnitData>();
                    lastList.Add(bombingAirUnits[0].AirUnitData);
                    SelectionTransfert(lastList, m_selectedUnitsLeft);
                }


                // Every air unit gets a panel, selected or not, and all of these panels share
                // m_selectedUnitsLeft.
                foreach (AirUnitLogic airLogic in bombingAirUnits)
				{
                    UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
					panel.Initialize(this, m_colorLeft, m_colorLightLeft, airLogic.AirUnitData, null, airLogic, m_selectedUnitsLeft);
                	
                    m_smallCombatPanels.Add(panel);
                    m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
				}

			}
        }
        
        // Pushes the combined id list back into each stack and air unit without recomputing the
        // odds; DisplayUnitStack calls UpdateRatio afterwards.
        foreach (StackLogic logic in bombingGroundStacks)
        {
            UnitSelectionChange(logic, null, m_selectedUnitsLeft, false);
        }


		foreach (AirUnitLogic logic in bombingAirUnits)
        {
            UnitSelectionChange(null, logic, m_selectedUnitsLeft, false);
        }
        
    	
    	//-------------------------------------------------------------------------------
		// Right Stack
		//-------------------------------------------------------------------------------
		
		m_selectedUnitsRight.Clear();
		// Right side: the target's current selection is copied. Its title and unit panels are
		// added only when the stack is identified, so an unidentified target leaves the right list
		// empty.
		SelectionTransfert(targetStackLogic.SelectedUnits, m_selectedUnitsRight);
		
		if (targetStackLogic.Visibility == StackVisibility.Identified)
		{
			CombatLineStackTitle combatListStackTitle = GUIManager.Instance.GetMovieClipPooled<CombatLineStackTitle>(m_combatLineEnemyStackClipName);
			combatListStackTitle.Initialize(this, Color.white, "WB000TRAUCT018", targetStackLogic);
	        m_unitScrollListRight.AddItem(combatListStackTitle.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
	    
	        foreach (UnitData unit in targetStackLogic.Units)
	        {
                UnitEnemySmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitEnemySmallCombatPanel>(m_unitEnemyPanelClipName);
				panel.Initialize(this, m_colorRight, m_colorLightRight, unit, targetStackLogic, null);
                m_smallCombatPanels.Add(panel);
                m_unitScrollListRight.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);	        
            }
		}
	}
		
	/// <summary>
	/// Computes the bombing odds. It first shows the total attack points. Then, for each count i of
	/// air units whose average points are taken off that total, it weights the resulting victory
	/// percentage by a binomial probability. The expected value fills the text and the gauge.
	/// </summary>
	public void UpdateRatio_Bombing()
	{
        // All arrows are cleared and the target is redrawn before support arrows are attached
        // again for stacks that have a selected unit.
        WBGameSceneManager.GetSceneManager().m_visualCombatObject.HideAllObject(false);
        WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectAttackedStack(m_lastDisplayedStackRight);

		ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

        pumpkin.text.TextField diceField = m_root.getChildByName("bombingRatioClip").getChildByName("ratioValue") as pumpkin.text.TextField;
        int attackPoints = (int)scenarioLogic.GetBombingAttackPoints(m_attackingStacks, m_possibleAirUnits, m_defendingStacks);
        // One label is used for 0 or 1 and another for larger values.
        if (attackPoints <= 1)
        {
            diceField.text = attackPoints.ToString() + " " + LocalstringManager.Instance.GetLocalstring("WB000TRAUCT029");
        }
        else
        {
            diceField.text = attackPoints.ToString() + " " + LocalstringManager.Instance.GetLocalstring("WB000TRAGEN011");
        }
        
        // isSelectedStack becomes false as soon as any unit of the stack is selected. Only those
        // stacks get their arrow back, using the flag stored in arrowDictionnary.
        foreach (KeyValuePair<StackLogic, bool> pair in arrowDictionnary)
        {
        	bool isSelectedStack = true;
        	foreach (UnitData unit in pair.Key.Units)
			{
				if (m_selectedUnitsLeft.Contains(unit.ExcelId))
				{
					isSelectedStack = false;
					break;
				}
			}
			if (!isSelectedStack)
			{
				WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectSupportStack(pair.Key, pair.Key.GetAttackPoints(), pair.Value);
			}
        }
    				
        // The loop runs i from 0 up to the smaller of two numbers: the scenario's count of air
        // attacks on the target and the count of selected air units.
        int maxAirAttacks = scenarioLogic.ComputeNumberOfAirUnitAttacks(m_lastDisplayedStackRight);
        int nbAirUnit = 0;
        foreach (AirUnitLogic airLogic in m_possibleAirUnits)
        {
            if (airLogic.Selected)
            {
            	++nbAirUnit;
            }
        }
 		
 		// Integer average of the selected air units' bombing points, or 0 when none is selected.
 		// Example: 7 points over 2 units gives 3.
 		int averageAirUnitAttackPoints = (nbAirUnit == 0 ? 0 : (int)scenarioLogic.GetAirBombingAttackPoints(m_possibleAirUnits)/(nbAirUnit));
		
		List<KeyValuePair<float, float>> listVictoryProb = new List<KeyValuePair<float, float>>();
        int victoryPercentage = 0;
        
        int maxAirUnitAttack = Mathf.Min(maxAirAttacks, nbAirUnit);
        for (int i = 0; i <= maxAirUnitAttack; i++)
        {
            // Points left after removing i average air contributions. At 0 or below, that outcome
            // counts as no victory.
            int localAttackPoints = attackPoints - (i * averageAirUnitAttackPoints);
            if (localAttackPoints > 0)
            {
	            // The bombing step selects the SCTRAT row (step 4 reads key suffix 004). Its value
	            // is clamped to 1..12, and that column's MCTVIC row gives the victory percentage.
	            int step = scenarioLogic.GetBombingStep(localAttackPoints);
	            
	            int col = 1;
	            col = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.ScenarioDatas.ExcelId.Substring(0, 5) + "SCTRAT" + step.ToString("000"), 1);
	            if (col > 12)
	            {
	            	col = 12;
	            }
	            if (col < 1)
	            {
	            	col = 1;
	            }
	            victoryPercentage = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.ScenarioDatas.ExcelId.Substring(0, 5) + "MCTVIC" + col.ToString("000"), 0);
	    	}
	    	else
	    	{
	    		victoryPercentage = 0;
	    	}
	    	
	    	// pa comes from the parameters and acts as the per-attack probability in the binomial
	    	// term C(n,i)·pa^i·(1-pa)^(n-i), with WBMath.Factoriel read as n!.
	    	float pa = scenarioLogic.ParametersData.GetParameterFloat(scenarioLogic.ScenarioDatas.ExcelId.Substring(0, 5) + "AACAAD002", 1);
	    	float probaVictory = WBMath.Factoriel(maxAirUnitAttack) / (WBMath.Factoriel(i) * (WBMath.Factoriel(maxAirUnitAttack - i))) * Mathf.Pow(pa, i) * Mathf.Pow(1 - pa, maxAirUnitAttack - i);
            listVictoryProb.Add(new KeyValuePair<float, float>(probaVictory, victoryPercentage / 100.0f));
		}
        
        
        
        // Expected victory is the sum of probability times victory fraction, truncated to a whole
        // percent. Example: n = 2 and pa = 0.5 give weights 0.25, 0.5 and 0.25; with percentages
        // 60, 40 and 0 the sum is 0.15 + 0.2 = 0.35, shown as 35.
        float victoryProb = 0;
        
        foreach(KeyValuePair<float, float> pair in listVictoryProb)
        {
            victoryProb += pair.Key * pair.Value;
        }
        
        victoryPercentage = (int)(victoryProb * 100);
        
        pumpkin.text.TextField diceFieldLucky = m_root.getChildByName("bombingRatioClip").getChildByName("luckyText") as pumpkin.text.TextField;
        // The %d in the localized text is replaced by the percentage.
        diceFieldLucky.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT039").Replace("%d", victoryPercentage.ToString());
		
		pumpkin.display.MovieClip jauge = m_root.getChildByName("bombingRatioClip").getChildByName("jauge") as pumpkin.display.MovieClip;
		pumpkin.display.MovieClip jaugeLeft = jauge.getChildByName("jaugeLeft") as pumpkin.display.MovieClip;
		// The gauge scale is the left bar's source width per percent. Example: a width of 200
		// gives 2 per percent. At 35 the left bar is clipped to width 70, the right bar starts at
		// 70 with width 130, and the cursor sits at 70.
		float ratioJauge = jaugeLeft.srcWidth/100.0f;
		jaugeLeft.colorTransform = m_colorLightLeft;
		jaugeLeft.clipRect = new Rect(0, 0, victoryPercentage * ratioJauge, jaugeLeft.srcHeight);
		// At 0 the left bar is hidden, and at 100 the right bar is hidden. At 100 the cursor's
		// clip starts at minus half its width; at 0 it starts at zero; both are half its width
		// wide. In between, the cursor gets an empty clip rectangle.
		jaugeLeft.visible = victoryPercentage == 0 ? false : true;
		pumpkin.display.MovieClip jaugeRight = jauge.getChildByName("jaugeRight") as pumpkin.display.MovieClip;
		jaugeRight.colorTransform = m_colorLightRight;
		jaugeRight.clipRect = new Rect(victoryPercentage * ratioJauge, 0, (100 - victoryPercentage) * ratioJauge, jaugeRight.srcHeight);
		jaugeRight.visible = victoryPercentage == 100 ? false : true;
		pumpkin.display.MovieClip jaugeCursor = jauge.getChildByName("jaugeCursor") as pumpkin.display.MovieClip;
		jaugeCursor.x = victoryPercentage * ratioJauge;
		if (victoryPercentage == 100)
		{
			jaugeCursor.clipRect = new Rect(-jaugeCursor.srcWidth/2, 0, jaugeCursor.srcWidth/2, jaugeCursor.srcHeight);
		}
		else if (victoryPercentage == 0)
		{
			jaugeCursor.clipRect = new Rect(0, 0, jaugeCursor.srcWidth/2, jaugeCursor.srcHeight);
		}
		else
		{
			jaugeCursor.clipRect = new Rect(0, 0, 0, 0);
		}
	}
	
	//Ground Attack --------------------------------------------------------------------------------------
	public void UnselectAll()
	{
        // Deselects every small panel on both sides through SetSelected(false, true).
        foreach (UnitSmallCombatPanel panel in m_smallCombatPanels)
        {
            panel.SetSelected(false, true);
		}
    }
    
    /// <summary>
    /// Same, limited to air unit panels.
    /// </summary>
    public void UnselectAllAirUnit()
	{
        foreach (UnitSmallCombatPanel panel in m_smallCombatPanels)
        {
            if (panel.IsUnitAir())
            {
                panel.SetSelected(false, true);
            }
		}
    }
    
    /// <summary>
    /// Same, limited to ground support panels.
    /// </summary>
    public void UnselectAllSupportUnit()
	{
        foreach (UnitSmallCombatPanel panel in m_smallCombatPanels)
        {
            if (!panel.IsUnitAir() && panel.IsSupportUnit())
            {
                panel.SetSelected(false, true);
            }
		}
    }

    /// <summary>
    /// True only when every stack in both lists holds nothing but support units; two empty lists
    /// also give true.
    /// </summary>
    public bool IsOnlySupport()
    {
        foreach (StackLogic stackLogic in m_attackingStacks)
        {
            if (!stackLogic.IsStackOnlySupport())
            {
                return false;
            }
        }
        foreach (StackLogic stackLogic in m_possibleAttackingStacks)
        {
            if (!stackLogic.IsStackOnlySupport())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Number of selected ids on the left, air units included.
    /// </summary>
    public int SelectedCount()
    {
        return m_selectedUnitsLeft.Count;
    }
    
    /// <summary>
    /// Forgets all arrow stacks and empties the unit lists of the two cached title clips; the next
    /// display rebuilds them.
    /// </summary>
    public void ResetArrowDictionnary()
	{
		arrowDictionnary.Clear();
		if (combatListStackTitleAttacker != null)
		{
			combatListStackTitleAttacker.m_unitList.Clear();
		}
		if (combatListStackTitleAttackerAirUnit != null)
		{
			combatListStackTitleAttackerAirUnit.m_unitList.Clear();
		}
	}
    
	//=========================================================================
	// stack unit displays
    //=========================================================================
    private int m_firstGroundSupportPosition = -1;
    /// <summary>
    /// Child indices, within the left list content, of the first ground support panel and the first
    /// air panel; LateUpdate reads them for the support hint. The two flags record whether each
    /// group was drawn in the current display.
    /// </summary>
    private int m_firstAirSupportPosition = -1;
    private bool m_groundSupport = false;
    private bool m_airSupport = false;
	/// <summary>
	/// Fills the panel for a ground attack. The left list shows, in order: the main stack's title
	/// and its non-support units that can range-attack the target hex; a title and every
	/// non-support unit for each possible stack that has such a unit; the support groups per stack;
	/// and finally the air group. The right list shows the defender's title and all its units. Both
	/// stacks need at least one unit for the tints.
	/// </summary>
	public void DisplayUnitStack_GroundAttack(StackLogic stackToDisplayLeft, StackLogic stackToDisplayRight, List<StackLogic> possibleAttackingStacks, List<AirUnitLogic> airUnitLogics)
	{
        m_groundSupport = false;
        m_airSupport = false;

		GUIManager.Instance.ResetMovieClipPool(m_unitPlayerPanelClipName);
        GUIManager.Instance.ResetMovieClipPool(m_unitEnemyPanelClipName);
		GUIManager.Instance.ResetMovieClipPool(m_combatLinePlayerStackClipName);
		GUIManager.Instance.ResetMovieClipPool(m_combatLineEnemyStackClipName);
		m_root.visible = true;
        pumpkin.text.TextField titleStd = m_root.getChildByName("combatRatioClip").getChildByName("ratioTitle") as pumpkin.text.TextField;
        titleStd.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN003").ToUpper();
		m_attackValidated = false;
        m_cancelRequested = false;
		m_lastDisplayedStackLeft = stackToDisplayLeft;
		m_lastDisplayedStackRight = stackToDisplayRight;
		m_possibleAttackingStacks = possibleAttackingStacks;
		m_possibleAirUnits = airUnitLogics;
		float[] colorLeft = stackToDisplayLeft.GetUnitColor(stackToDisplayLeft.Units[0]);
		m_colorLeft = new Color(colorLeft[0], colorLeft[1], colorLeft[2], colorLeft[3]);
		float[] colorRight = stackToDisplayRight.GetUnitColor(stackToDisplayRight.Units[0]);
		m_colorRight = new Color(colorRight[0], colorRight[1], colorRight[2], colorRight[3]);
		float[] colorLightLeft = stackToDisplayLeft.GetUnitLightColor(stackToDisplayLeft.Units[0]);
		m_colorLightLeft = new Color(colorLightLeft[0], colorLightLeft[1], colorLightLeft[2], colorLightLeft[3]);
		float[] colorLightRight = stackToDisplayRight.GetUnitLightColor(stackToDisplayRight.Units[0]);
		m_colorLightRight = new Color(colorLightRight[0], colorLightRight[1], colorLightRight[2], colorLightRight[3]);
		
		m_attackingStacks = new List<StackLogic>();
		ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		
		m_combatLineStackTitleList.Clear();
		m_attackingStacks.Add(stackToDisplayLeft);
		m_attackingStacks.AddRange(m_possibleAttackingStacks);
		m_defendingStacks = stackToDisplayRight;
		
		pumpkin.display.MovieClip movieClipLeft = m_root.getChildByName("unitScrollListLeft") as pumpkin.display.MovieClip;
		m_unitScrollListLeft = new ScrollList(movieClipLeft, ScrollList.ScrollListDirection.None);
		m_unitScrollListLeft.Clear();
		
		pumpkin.display.MovieClip movieClipRight = m_root.getChildByName("unitScrollListRight") as pumpkin.display.MovieClip;
		m_unitScrollListRight = new ScrollList(movieClipRight, ScrollList.ScrollListDirection.None);
		m_unitScrollListRight.Clear();
		

        m_selectedUnitsLeft.Clear();
        // Selection starts from the main stack's own SelectedUnits. The main stack's support ids
        // are taken out again in the loop below.
        SelectionTransfert(stackToDisplayLeft.SelectedUnits, m_selectedUnitsLeft);

		float attackPoint = stackToDisplayLeft.GetAttackPoints();
		// The main stack gets its arrow and is stored with flag true. Each title also sets its
		// stack's HUD text to the stack code.
		WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectMainStack(stackToDisplayLeft, attackPoint, true);
		if (!arrowDictionnary.ContainsKey(stackToDisplayLeft))
		{
			arrowDictionnary.Add(stackToDisplayLeft, true);
		}

		//Title
		CombatLinePlayerStackTitle combatListStackTitle = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
		combatListStackTitle.UnitList.Clear();
		combatListStackTitle.Initialize(this, m_colorLightLeft, "WB000TRAUCT017", 
			scenario.GetStackLogicCode(stackToDisplayLeft),
			attackPoint.ToString(),
			stackToDisplayLeft);
		
		WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stackToDisplayLeft].GetComponent<UnitStack>().StackHud.GetComponent<StackHud>().SetImmediateText(scenario.GetStackLogicCode(stackToDisplayLeft));
		
		// Before UpdateForce is called, the title's unit list is loaded with the main stack's
		// non-support units.
		foreach (UnitData unitData in stackToDisplayLeft.Units)
		{
			if (!stackToDisplayLeft.IsUnitSupport(unitData))
			{
				combatListStackTitle.UnitList.Add(unitData, true);
			}
		}
		combatListStackTitle.UpdateForce(stackToDisplayLeft);
        m_unitScrollListLeft.AddItem(combatListStackTitle.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
        combatListStackTitleAttacker = combatListStackTitle;
        
        List<UnitData> suppportHandled = new List<UnitData>();

        m_smallCombatPanels.Clear();

        Dictionary<UnitData, StackLogic> possibleStackList = new Dictionary<UnitData, StackLogic>();

        //unités principales
        foreach (UnitData unit in stackToDisplayLeft.Units)
        {
            if (stackToDisplayLeft.IsUnitSupport(unit))
            {
                possibleStackList.Add(unit, stackToDisplayLeft);
                
                m_selectedUnitsLeft.Remove(unit.ExcelId);
            }
            else if (stackToDisplayLeft.CanUnitRangeAttackHex(unit, stackToDisplayRight.CurrentOccupiedHexagon))
            {
                UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
				panel.Initialize(this, m_colorLeft, m_colorLightLeft, unit, stackToDisplayLeft, null, m_selectedUnitsLeft);
                m_smallCombatPanels.Add(panel);
                m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
                
                suppportHandled.Add(unit);
            }
        }
        UnitSelectionChange(stackToDisplayLeft, null, m_selectedUnitsLeft, false);

        // Units of the possible stacks that can range-attack the target hex are split into two
        // maps. Support units go into the support map. The others go into the possible-stacks map,
        // which decides which stacks get a main-unit group.
        Dictionary<UnitData, StackLogic> possibleStacksList = new Dictionary<UnitData, StackLogic>();
        foreach (StackLogic stack in m_possibleAttackingStacks)
        {
            foreach (UnitData unit in stack.Units)
            {
                //unités de soutien
                if ( stack.IsUnitSupport(unit))
                {
                    if (stack.CanUnitRangeAttackHex(unit, m_defendingStacks.CurrentOccupiedHexagon))
					{
                    	possibleStackList.Add(unit, stack);
					}
                }
                //possible stacks
                else if (stack.CanUnitRangeAttackHex(unit, m_defendingStacks.CurrentOccupiedHexagon))
			    {
			        possibleStacksList.Add(unit, stack);
			    }
            }
        }
		
		// For each possible stack with a qualifying non-support unit, this adds a support arrow
		// with flag true, a title and HUD text, and carries over its selected non-support ids. It
		// also adds a panel for every non-support unit of that stack, whether or not the unit
		// qualifies.
		if (possibleStacksList.Count > 0)
		{
			foreach (StackLogic stack in m_possibleAttackingStacks)
			{
				if (possibleStacksList.ContainsValue(stack))
				{
					WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectSupportStack(stack, stack.GetAttackPoints(), true);
					if (!arrowDictionnary.ContainsKey(stack))
					{
						arrowDictionnary.Add(stack, true);
					}
					//Title
					CombatLinePlayerStackTitle combatList = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
					combatList.m_unitList.Clear();
					combatList.Initialize(this, Color.white, "WB000TRAUCT020", 
					                      scenario.GetStackLogicCode(stack),
					                      stack.GetAttackPoints().ToString(),
					                      stack);
					
					WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stack].GetComponent<UnitStack>().StackHud.GetComponent<StackHud>().SetImmediateText(scenario.GetStackLogicCode(stack));
					m_unitScrollListLeft.AddItem(combatList.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
					SelectionTransfert(stack.GetStackNonSupportSelectedUnits(), m_selectedUnitsLeft);
	                    
					combatList.m_unitList.Clear();
					foreach (UnitData unitData in stack.GetStackNonSupportUnits())
					{
						combatList.m_unitList.Add(unitData, true);
					}
					
					combatList.UpdateForce(stack);
					if (!m_combatLineStackTitleList.ContainsKey(stack))
					{
						m_combatLineStackTitleList.Add(stack, combatList);
					}
					
					//Unit for non support
					foreach (UnitData unit in stack.GetStackNonSupportUnits())
					{
						UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
						panel.Initialize(this, m_colorLeft, m_colorLightLeft, unit, stack, null, m_selectedUnitsLeft);
						m_smallCombatPanels.Add(panel);
						m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
					}
				}
			}
		}
		
		// Same lookup as in bombing, using the ground codes. A value of 2 skips the ground support
		// groups and 3 skips the air group. A player without a faction causes a throw.
		int supportType;
		switch (PersistantSceneObjectHandler.Instance.PlayerFaction)
		{
			case ScenarioConstants.Faction.Blue:
				supportType = Parameter.Instance.GetInt(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId + "SUP001", 1);
				break;
			case ScenarioConstants.Faction.Red:
				supportType = Parameter.Instance.GetInt(PersistantSceneObjectHandler.Instance.m_scenarioData.ExcelId + "SUP002", 1);
				break;
			default:
				throw new System.NotImplementedException("The player have no faction");
		}
		
		
		
		//possible support type
		if (supportType != 2)
		{
			if (possibleStackList.Count > 0)
			{
				// Support groups are walked with the main stack first, then the possible stacks.
				// Only stacks with a qualifying support unit get an arrow (flag false unless a
				// value is already stored), a title and panels. HUD text is set here only for
				// stacks not already titled in the main-unit groups.
				bool firstTime = true;
				List<StackLogic> supportList;
				if (m_possibleAttackingStacks.Count == 0)
				{
					supportList = new List<StackLogic>(1);
					supportList.Add(stackToDisplayLeft);
				}
				else
				{
					supportList = new List<StackLogic>(m_possibleAttackingStacks);
					supportList.Insert(0, stackToDisplayLeft);
				}
	            foreach (StackLogic stack in supportList)
	            {
	            	if (possibleStackList.ContainsValue(stack))
					{
						WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectSupportStack(stack, stack.GetAttackPoints(), false);
						if (!arrowDictionnary.ContainsKey(stack))
						{
							arrowDictionnary.Add(stack, false);
						}
						CombatLinePlayerStackTitle combatList = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
						combatList.m_unitList.Clear();
						combatList.Initialize(this, Color.white, "WB000TRAUCT019", 
						                      scenario.GetStackLogicCode(stack),
						                      stack.GetAttackPoints().ToString(),
						                      stack);
                        m_groundSupport = true;

                        if (!possibleStacksList.ContainsValue(stack))
						{
							WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stack].GetComponent<UnitStack>().StackHud.GetComponent<StackHud>().SetImmediateText(scenario.GetStackLogicCode(stack));
						}
						m_unitScrollListLeft.AddItem(combatList.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
					
						foreach (UnitData unitData in stack.GetStackSupportUnits())
						{
							combatList.m_unitList.Add(unitData, true);
						}
						
						combatList.UpdateForce(stack);
						SelectionTransfert(stack.GetStackSupportSelectedUnits(), m_selectedUnitsLeft);
	
						foreach (KeyValuePair<UnitData, StackLogic> pair in possibleStackList)
						{
							if (stack.Units.Contains(pair.Key))
							{
								UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
								panel.Initialize(this, m_colorLeft, m_colorLightLeft, pair.Key, pair.Value, null, m_selectedUnitsLeft);
								m_smallCombatPanels.Add(panel);
								m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
								// The first support panel's child index is read right after it is
								// added, so numChildren - 1 is its position.
								if (firstTime)
								{
									m_firstGroundSupportPosition = m_unitScrollListLeft.Content.numChildren - 1;
									firstTime = false;
								}
							}
						}
					}
				}
			}
		}

		// The air title clip is taken from the pool and cached even when there are no air units,
		// because UpdateRatio_GroundAttack always updates its force. It is added to the list only
		// when air units exist.
		combatListStackTitleAttackerAirUnit = GUIManager.Instance.GetMovieClipPooled<CombatLinePlayerStackTitle>(m_combatLinePlayerStackClipName);
		combatListStackTitleAttackerAirUnit.m_unitList.Clear();
		if (supportType != 3)
		{
			// The title first shows the sum of every possible air unit's ground attack, selected
			// or not. The ratio update later replaces it with the sum over selected units only.
			float airAttack = 0;
			foreach (AirUnitLogic logicUnit in m_possibleAirUnits)
			{
				airAttack += logicUnit.GetGroundAttack();
			}

			if (m_possibleAirUnits.Count > 0)
			{
				combatListStackTitleAttackerAirUnit.Initialize(this, Color.white, "WB000TRAUCT019", scenario.GetStackLogicCode(null), 
					airAttack.ToString(), null);
				
				m_unitScrollListLeft.AddItem(combatListStackTitleAttackerAirUnit.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
				m_airSupport = true;
			}
            // Selected air units are carried over. Every air unit gets a panel, and the first
            // panel's child index is recorded.
            List<UnitData> airUnits = new List<UnitData>();
			foreach (AirUnitLogic logicUnit in m_possibleAirUnits)
			{
			    if (logicUnit.Selected)
			    {
			        airUnits.Add(logicUnit.AirUnitData);
			    }
            }
            SelectionTransfert(airUnits, m_selectedUnitsLeft);

            bool firstTime = true;
			foreach (AirUnitLogic logicUnit in m_possibleAirUnits)
			{
                UnitPlayerSmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitPlayerSmallCombatPanel>(m_unitPlayerPanelClipName);
				panel.Initialize(this, m_colorLeft, m_colorLightLeft, logicUnit.AirUnitData, null, logicUnit, m_selectedUnitsLeft);
                m_smallCombatPanels.Add(panel);
                m_unitScrollListLeft.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
                if (firstTime)
                {
                    m_firstAirSupportPosition = m_unitScrollListLeft.Content.numChildren - 1;
                    firstTime = false;
                }
			}
		}
	
        // The combined id list is pushed into every possible stack and air unit; the main stack
        // was already synced above.
        foreach (StackLogic logic in m_possibleAttackingStacks)
        {
            UnitSelectionChange(logic, null, m_selectedUnitsLeft, false);
        }
        foreach (AirUnitLogic logic in m_possibleAirUnits)
        {
            UnitSelectionChange(null, logic, m_selectedUnitsLeft, false);
        }

        WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectAttackedStack(stackToDisplayRight);
		
		//-------------------------------------------------------------------------------
		// Right Stack
		//-------------------------------------------------------------------------------
		
        m_selectedUnitsRight.Clear();
        // Right side: the defender's selection is copied and a title plus one panel per unit are
        // added, with no identification check.
        SelectionTransfert(stackToDisplayRight.SelectedUnits, m_selectedUnitsRight);
		//Title
		CombatLineStackTitle combatListStackTitleRight = GUIManager.Instance.GetMovieClipPooled<CombatLineStackTitle>(m_combatLineEnemyStackClipName);
		combatListStackTitleRight.Initialize(this, Color.white, "WB000TRAUCT018", stackToDisplayRight);
        m_unitScrollListRight.AddItem(combatListStackTitleRight.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
    
        foreach (UnitData unit in stackToDisplayRight.Units)
        {
            UnitEnemySmallCombatPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitEnemySmallCombatPanel>(m_unitEnemyPanelClipName);
			panel.Initialize(this, m_colorRight, m_colorLightRight, unit, stackToDisplayRight, null);
            m_smallCombatPanels.Add(panel);
            m_unitScrollListRight.AddItem(panel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
        }

	}
    
    /// <summary>
    /// Hides only the ground ratio clip; UpdateRatio_GroundAttack shows it again.
    /// </summary>
    public void HideRatio()
    {
    	pumpkin.display.MovieClip combatRatioClip = m_root.getChildByName("combatRatioClip") as pumpkin.display.MovieClip;
    	combatRatioClip.visible = false;
    }
	
	/// <summary>
	/// Computes the ground-attack odds and the details panel. The pre-combat ratio gives a base
	/// column. The table entry for that column plus the global line modifier gives a clamped
	/// victory column, whose row gives the percentage shown in the text and the gauge. The method
	/// then lists the column and line modifiers, refreshes the force titles and redraws the arrows.
	/// </summary>
	public void UpdateRatio_GroundAttack()
	{
        WBGameSceneManager.GetSceneManager().m_visualCombatObject.HideAllObject(false);
        WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectAttackedStack(m_lastDisplayedStackRight);

        pumpkin.display.MovieClip combatRatioClip = m_root.getChildByName("combatRatioClip") as pumpkin.display.MovieClip;
        combatRatioClip.visible = true;

        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        
        scenarioLogic.ComputePreCombatModifiedForceRatio(m_attackingStacks, m_defendingStacks, m_possibleAirUnits, CombatAttackStrength.Normal);
        
        GlobalCombatModifier globalRatioModifier = scenarioLogic.GetGlobalRatioModifier();

        // Base column from the modified ratio: 1:3, 1:2 and 1:1 give 1, 2 and 3. An attack value
        // of 2 to 8 gives 4 to 10 whatever the defence. Any other ratio keeps 1. Example: 3:1
        // gives 5, which is read as key suffix MCTRAT005.
        int originalCol = 1;
        //Compute original
        switch(scenarioLogic.ModifiedRatio.m_attack)
        {
            case 1:
                switch(scenarioLogic.ModifiedRatio.m_defense)
                {
                    case 3:
                        originalCol = 1;
                        break;
                    case 2:
                        originalCol = 2;
                        break;
                    case 1:
                        originalCol = 3;
                        break;
                }
                break;
            case 2:
                originalCol = 4;
                break;
            case 3:
                originalCol = 5;
                break;
            case 4:
                originalCol = 6;
                break;
            case 5:
                originalCol = 7;
                break;
            case 6:
                originalCol = 8;
                break;
            case 7:
                originalCol = 9;
                break;
            case 8:
                originalCol = 10;
                break;
        }
        
        int victoryCol = 1;

        // Column from the table plus the line modifier, clamped to 1..12. Example: a table value
        // of 6 and a modifier of -2 give 4, so the percentage comes from MCTVIC004.
        victoryCol = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.ScenarioDatas.ExcelId.Substring(0, 5) + "MCTRAT" + originalCol.ToString("000"), 0);
        victoryCol += globalRatioModifier.m_lineValue;

        if (victoryCol > 12)
        {
            victoryCol = 12;
        }

        if (victoryCol < 1)
        {
            victoryCol = 1;
        }
        
        int victoryPercentage = 0;
        
        victoryPercentage = scenarioLogic.ParametersData.GetParameterInt(scenarioLogic.ScenarioDatas.ExcelId.Substring(0, 5) + "MCTVIC" + victoryCol.ToString("000"), 0);

        pumpkin.text.TextField diceFieldLucky = combatRatioClip.getChildByName("luckyText") as pumpkin.text.TextField;
        diceFieldLucky.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT039").Replace("%d", victoryPercentage.ToString());

        //Compute ratio
        scenarioLogic.ComputePreCombatModifiedForceRatio(m_attackingStacks, m_defendingStacks, m_possibleAirUnits, CombatAttackStrength.Normal);

        pumpkin.text.TextField ratioField = combatRatioClip.getChildByName("ratioValue") as pumpkin.text.TextField;
        // Shown as attack:defence, for example 3:1.
        ratioField.text = scenarioLogic.ModifiedRatio.m_attack + ":" + scenarioLogic.ModifiedRatio.m_defense;
		
		
		//Update Modifier panel
        globalRatioModifier = scenarioLogic.GetGlobalRatioModifier();
        
        //Update left modifiers
        GUIManager.Instance.ResetMovieClipPool(m_modifiersLineName);
        // The modifier lines go back to their pool and the list is rebuilt in this order: title,
        // one line per column-impact key, column total, separator, second title, one line per
        // line-impact key, and line total.
        m_modifiersScrollList.Clear();
        m_modifiersScrollList.AddItem(m_modifiersTitle1, 0, ScrollList.ScrollListDirection.Vertical);
		
		Dictionary<string, ModifiersLine> modifierDictionnary = new Dictionary<string, ModifiersLine>();
        foreach (CombatModifier modifier in scenarioLogic.m_combatModifiers)
        {
            if (modifier.m_impact == CombatModifierImpact.Column)
            {
			    // Modifiers of the same type share one line. The key is the battle name, a fixed
			    // infix and the type number on two digits, so type 7 ends in TRAUCT007. A later
			    // modifier of the same camp and type overwrites the earlier value.
			    string key = scenarioLogic.BattleName + "TRAUCT0" + ((int)modifier.m_type).ToString("00");
			    if (!modifierDictionnary.ContainsKey(key))
			    {
			    	ModifiersLine modifierLine = GUIManager.Instance.GetMovieClipPooled<ModifiersLine>(m_modifiersLineName);
				    modifierLine.Initialize(key, 0, 0, m_colorLeft, m_colorRight, m_colorLightLeft, m_colorLightRight);
					m_modifiersScrollList.AddItem(modifierLine.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);

				    modifierDictionnary.Add(key, modifierLine);
			    }
			    if (modifier.m_camp == CombatCamp.Attack)
			    {
			    	modifierDictionnary[key].AttackValue = modifier.m_value;
			    }
			    else if (modifier.m_camp == CombatCamp.Defense)
			    {
			    	modifierDictionnary[key].DefenseValue = modifier.m_value;
			    }
			    modifierDictionnary[key].UpdateValues(m_colorLightLeft, m_colorLightRight);
            }
        }

        m_modifiersResult1.Initialize(globalRatioModifier.m_columnValue);
        m_modifiersScrollList.AddItem(m_modifiersResult1, 0, ScrollList.ScrollListDirection.Vertical);
        m_modifiersScrollList.AddItem(m_modifiersSeparator, 0, ScrollList.ScrollListDirection.Vertical);
		m_modifiersScrollList.AddItem(m_modifiersTitle2, 0, ScrollList.ScrollListDirection.Vertical);
		

        Dictionary<string, ModifiersLine> notModifierDictionnary = new Dictionary<string, ModifiersLine>();
        foreach(CombatModifier modifier in scenarioLogic.m_combatModifiers)
        {
            if (modifier.m_impact == CombatModifierImpact.Line)
            {
                string key = scenarioLogic.BattleName + "TRAUCT0" + ((int)modifier.m_type).ToString("00");
                if (!notModifierDictionnary.ContainsKey(key))
                {
                	ModifiersLine modifierLine = GUIManager.Instance.GetMovieClipPooled<ModifiersLine>(m_modifiersLineName);
                	modifierLine.Initialize(key, 0, 0, m_colorLeft, m_colorRight, m_colorLightLeft, m_colorLightRight);
                	m_modifiersScrollList.AddItem(modifierLine.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
            
                    notModifierDictionnary.Add(key, modifierLine);
                }
                if (modifier.m_camp == CombatCamp.Attack)
                {
                    notModifierDictionnary[key].AttackValue = modifier.m_value;
                }
                else if (modifier.m_camp == CombatCamp.Defense)
                {
                    notModifierDictionnary[key].DefenseValue = modifier.m_value;
                }
				notModifierDictionnary[key].UpdateValues(m_colorLightLeft, m_colorLightRight);
            }
        }
        
		m_modifiersResult2.Initialize(globalRatioModifier.m_lineValue);
		m_modifiersScrollList.AddItem(m_modifiersResult2, 0, ScrollList.ScrollListDirection.Vertical);
		
		pumpkin.text.TextField diceField = combatRatioClip.getChildByName("diceValue") as pumpkin.text.TextField;
		// A line modifier of zero is shown as a dash.
		if (globalRatioModifier.m_lineValue != 0)
		{
			diceField.text = GameRules.WBString.FormatCombatModifierInteger(globalRatioModifier.m_lineValue);
		}
		else
		{
			diceField.text = "-";
		}
		// Refreshes the main title's force, then sets each possible stack's title to that stack's
		// attack points.
		combatListStackTitleAttacker.UpdateForce(m_lastDisplayedStackLeft);
		
		foreach (KeyValuePair<StackLogic, CombatLinePlayerStackTitle> pair in m_combatLineStackTitleList)
		{
			float att = 0;
			foreach (UnitData unit in pair.Key.Units)
			{
				if (m_selectedUnitsLeft.Contains(unit.ExcelId))
				{
					att += pair.Key.GetUnitNormalAttack(unit, false);
				}
			}
			pair.Value.UpdateForce(pair.Key.GetAttackPoints());
		}
		// Air flags are resynced from the id list. The air title then shows the summed ground
		// attack of the air units whose ids are selected.
		foreach (AirUnitLogic airLogic in m_possibleAirUnits)
		{
		    UnitSelectionChange(null, airLogic, m_selectedUnitsLeft, false);
		}
		float sumAir = 0;
		foreach (AirUnitLogic airUnit in m_possibleAirUnits)
		{
		    if (m_selectedUnitsLeft.Exists(delegate(string air){return air == airUnit.AirUnitData.ExcelId;}))
            {
                sumAir += airUnit.GetGroundAttack();
            }
		}
		combatListStackTitleAttackerAirUnit.UpdateForce(sumAir);
		// The main stack always gets its arrow back. Other stacks get theirs only when one of
		// their units is selected, each with its stored flag.
		foreach (KeyValuePair<StackLogic, bool> pair in arrowDictionnary)
		{
			if (pair.Key == m_lastDisplayedStackLeft)
			{
				WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectMainStack(pair.Key, pair.Key.GetAttackPoints(), pair.Value);
			}
			else
			{
				//Manage the mutlti-ranged unit, return true if we have to display the stack support arrow
				bool isSelectedStack = true;
				foreach (UnitData unit in pair.Key.Units)
				{
					if (m_selectedUnitsLeft.Contains(unit.ExcelId))
					{
						isSelectedStack = false;
						break;
					}
				}
				if (!isSelectedStack)
				{
					WBGameSceneManager.GetSceneManager().m_visualCombatObject.AttachObjectSupportStack(pair.Key, pair.Key.GetAttackPoints(), pair.Value);
				}
			}
		}
		
        // Draws the gauge the same way as UpdateRatio_Bombing, using the ground percentage.
        pumpkin.display.MovieClip jauge = combatRatioClip.getChildByName("jauge") as pumpkin.display.MovieClip;
		pumpkin.display.MovieClip jaugeLeft = jauge.getChildByName("jaugeLeft") as pumpkin.display.MovieClip;
		float ratioJauge = jaugeLeft.srcWidth/100.0f;
		jaugeLeft.colorTransform = m_colorLightLeft;
		jaugeLeft.clipRect = new Rect(0, 0, victoryPercentage * ratioJauge, jaugeLeft.srcHeight);
		jaugeLeft.visible = victoryPercentage == 0 ? false : true;
		pumpkin.display.MovieClip jaugeRight = jauge.getChildByName("jaugeRight") as pumpkin.display.MovieClip;
		jaugeRight.colorTransform = m_colorLightRight;
		jaugeRight.clipRect = new Rect(victoryPercentage * ratioJauge, 0, (100 - victoryPercentage) * ratioJauge, jaugeRight.srcHeight);
		jaugeRight.visible = victoryPercentage == 100 ? false : true;
		pumpkin.display.MovieClip jaugeCursor = jauge.getChildByName("jaugeCursor") as pumpkin.display.MovieClip;
		jaugeCursor.x = victoryPercentage * ratioJauge;
		if (victoryPercentage == 100)
		{
			jaugeCursor.clipRect = new Rect(-jaugeCursor.srcWidth/2, 0, jaugeCursor.srcWidth/2, jaugeCursor.srcHeight);
		}
		else if (victoryPercentage == 0)
		{
			jaugeCursor.clipRect = new Rect(0, 0, jaugeCursor.srcWidth/2, jaugeCursor.srcHeight);
		}
		else
		{
			jaugeCursor.clipRect = new Rect(0, 0, 0, 0);
		}
	}
}
