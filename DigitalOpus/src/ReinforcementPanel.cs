/*
 * Drives the reinforcement selection panel. Load builds the hidden root clip, a pool of unit
 * panels and a scroll list. DisplayReinforcementPanel then fills the list with one pooled panel
 * per unit of the chosen faction and animates the list up from the bottom of the stage. Selection
 * totals (selected units, weight, special-unit count and a working copy of activation points) are
 * held here and reset on each display, and every unit panel receives a reference to this object.
 * LateUpdate advances the scroll list while the panel is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;
using GameRules;
using UnityEngine;

public class ReinforcementPanel : GuiUniSWF
{
    private const string m_reinforcementPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ReinforcementPanel";
    private const string m_unitPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:UnitReinforcementPanel";

    private ScrollList m_unitScrollListLeft;

    private List<UnitReinforcementPanel> m_unitReinforcementPanels;

    private List<UnitData> m_unitsList;

    private List<UnitData> m_selectedUnits;
    private int m_selectedUnitsWeight;
    private int m_selectedSpecialUnitsCount;
    /// <summary>
    /// Working copy of activation points, reset to ScenarioLogic.ActivationPoints on each display;
    /// nothing in this class writes back to the scenario value.
    /// </summary>
    private int m_fakeActivationPoints;
    private ScenarioConstants.Faction m_faction;

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.ReinforcementPanel;
    }

    public ScrollList UnitScrollListLeft
    {
        get { return this.m_unitScrollListLeft;}
    }

    public List<UnitData> SelectedUnits
    {
        get { return this.m_selectedUnits; }
        set { this.m_selectedUnits = value; }
    }

    public int SelectedUnitsWeight
    {
        get { return this.m_selectedUnitsWeight; }
        set { this.m_selectedUnitsWeight = value; }
    }

    public int SelectedSpecialUnitsCount
    {
        get { return this.m_selectedSpecialUnitsCount; }
        set { this.m_selectedSpecialUnitsCount = value; }
    }

    public int FakeActivationPoints
    {
        get { return this.m_fakeActivationPoints; }
        set { this.m_fakeActivationPoints = value; }
    }

    public ScenarioConstants.Faction Faction
    {
        get { return this.m_faction; }
        set { this.m_faction = value; }
    }

    public override void Load()
    {
        // The UI is built before base.Load so that m_root and the scroll list already exist by
        // then.
        this.CreateUI();
        base.Load();
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_reinforcementPanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, 21, false);
        this.m_root.visible = false; //masked

        m_selectedUnits = new List<UnitData>();

        m_unitReinforcementPanels = new List<UnitReinforcementPanel>();

        // Pre-creates 12 UnitReinforcementPanel clips, which DisplayReinforcementPanel later takes
        // from the pool.
        GUIManager.Instance.CreateMovieClipPool<UnitReinforcementPanel>(m_unitPanelClipName, 12, string.Empty);

        pumpkin.display.MovieClip unitScrollListLeft = this.m_root.getChildByName("unitScrollList") as pumpkin.display.MovieClip;
        this.m_unitScrollListLeft = new ScrollList(unitScrollListLeft, ScrollList.ScrollListDirection.None);
    }

    public void DisplayReinforcementPanel(List<UnitData> unitsList, ScenarioConstants.Faction faction)
    {
        ScenarioLogic scenarioLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
        StackLogic stackLogic = null;
        // Unit factions are read through the first stack. With no stack, no panel is built, but
        // the selection is still reset and the panel is still shown.
        if (scenarioLogic.Stacks.Count > 0)
        {
            stackLogic = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().Stacks[0];
        }

        this.m_unitsList = unitsList;
        this.m_faction = faction;
        this.m_fakeActivationPoints = scenarioLogic.ActivationPoints;
        this.m_selectedSpecialUnitsCount = 0;
        this.m_selectedUnitsWeight = 0;

        // All three collections are emptied before refilling, so a repeated display does not
        // duplicate entries.
        this.m_selectedUnits.Clear();
        this.m_unitReinforcementPanels.Clear();
        this.m_unitScrollListLeft.Clear();

        if (this.m_unitsList.Count > 0 && stackLogic != null)
        {
            float[] factionColorBool = scenarioLogic.GetFactionColor(faction);
            // The outline uses the requested faction's color, while the fill uses the light color
            // of the player's faction, whichever faction is listed.
            float[] factionLightColor = scenarioLogic.GetFactionLightColor(scenarioLogic.ScenarioDatas.PlayerFaction);
            Color strokeColor = new Color(factionColorBool[0], factionColorBool[1], factionColorBool[2], factionColorBool[3]);
            Color fillColor = new Color(factionLightColor[0], factionLightColor[1], factionLightColor[2], factionLightColor[3]);
            // Sorts the caller's list in place with CompareUnitDataForIAReinforcement and a third
            // argument of 1.
            this.m_unitsList.Sort(delegate(UnitData a, UnitData b)
                                    {
                                        return scenarioLogic.CompareUnitDataForIAReinforcement(a, b, 1);
                                    });
            foreach (UnitData unitData in this.m_unitsList)
            {
                // Only units that the stack assigns to m_faction get a panel; other units stay in
                // m_unitsList but are not shown.
                if (stackLogic.GetUnitFaction(unitData) == this.m_faction)
                {
                    var unitPanel = GUIManager.Instance.GetMovieClipPooled<UnitReinforcementPanel>(m_unitPanelClipName, string.Empty);
                    unitPanel.Initialize(strokeColor, fillColor, stackLogic, unitData, this);
                    this.m_unitReinforcementPanels.Add(unitPanel);
                    this.m_unitScrollListLeft.AddItem(unitPanel.m_movieClip, 0f, ScrollList.ScrollListDirection.Vertical);
                }
            }
        }

        // Runs even when no panel was built, so the reinforcement zone is refreshed after every
        // reset.
        this.SelectionChange();

        this.ShowAnimation();
    }

    public void RedisplayReinforcementPanel()
    {
        // Requires an earlier DisplayReinforcementPanel call, because m_unitsList is assigned only
        // there; it rebuilds every panel and resets the selection totals.
        this.DisplayReinforcementPanel(this.m_unitsList, this.m_faction);
    }

    void LateUpdate()
    {
        // Unity calls this every frame after Update; the scroll list advances only while the panel
        // is loaded and visible.
        if (!this.m_loaded || this.m_root.visible == false)
        {
            return;
        }

        if (this.m_unitScrollListLeft != null)
        {
            this.m_unitScrollListLeft.Update();
        }
    }

    public void HideReinforcementPanel()
    {
        foreach (UnitReinforcementPanel unitReinforcementPanel in this.m_unitReinforcementPanels)
        {
            unitReinforcementPanel.ParentIsClosing = true;
        }
        this.HideAnimation();
    }

    public override void ShowAnimation()
    {
        this.m_root.visible = true;

		// reset the scrollbarUp
		m_root.x = m_initialPosition.x;
		m_root.y = m_initialPosition.y;
		m_root.alpha = 1.0f;

		float originalX = -m_ingameScreenOffset;
		
		// reset the scrollbarDown and its scrollList
		pumpkin.display.MovieClip scrollListDown = m_root.getChildByName("unitScrollList") as pumpkin.display.MovieClip;
		// The list starts transparent at the bottom edge, so the tween fades it in while moving it
		// up.
		scrollListDown.alpha = 0.0f;
		scrollListDown.x = m_ingameScreenOffset; 
		scrollListDown.y = GetStage().stageHeight;
	
		
		// The target lifts the list by its scrolled height, capped at HeightY, minus the screen
		// offset. With stageHeight 768, CurrentY 300, HeightY 500 and offset 20, initY is 300 and
		// targetY is 768 - 300 - 20 = 448.
		float initY = Math.Min(m_unitScrollListLeft.CurrentY, m_unitScrollListLeft.HeightY);
		float targetY = GetStage().stageHeight - initY + originalX;
		
		pumpkin.display.MovieClip scrollDown = scrollListDown;
		Hashtable scrollDowntweener = new Hashtable();
		scrollDowntweener.Add("time", m_transitionTime);
        scrollDowntweener.Add("y", targetY);
		scrollDowntweener.Add("alpha", 1);
		scrollDowntweener.Add("transition", "easeInOutQuint");
		GUIManager.AddTween(scrollDown, scrollDowntweener);
    }

    public void SelectionChange()
    {
        // Delegates to the action manager so that the reinforcement zone display is refreshed from
        // the current state.
        WBGameSceneManager.GetSceneManager().m_actionManager.DisplayReinforcementZone();
    }
}
