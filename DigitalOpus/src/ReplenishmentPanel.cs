using System;
using System.Collections;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameRules;
using pumpkin.text;

/*
 Replenish panel
 */
public class ReplenishmentPanel : GuiUniSWF
{
    // Clip name
    const string m_replenishmentPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ReplenishmentPanel";
    const string m_unitPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:UnitSmallReplenishmentPanel";
    const string m_titleLineStackClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ReplenishmentLineStackTitle";
    const string m_topUnitClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:ReplenishmentTopUnit";

    const float m_topSpace = 6f;

    // Unit scroll lists
    ScrollList m_unitScrollListLeft;

    // Replenishment top part clip
    MovieClip m_topReplenishmentClip;

    // The buttons
    TwoStateButton m_validateButton;
    TwoStateButton m_cancelButton;

    // Replenish request
    bool m_cancelRequested;
    bool m_validateRequested;

    // The replenishment done for each unit
    Dictionary<UnitData, int> m_unitReplenishmentValues;
    // Current replenishment points per type, this is the one modified by the user, this is how we compute the positions icons
    List<int> m_replenishmentPoints;

    // Fake activated units, this list is computed from current replenishment
    List<UnitData> m_fakeActivatedUnits;
    // And for points used for that
    int m_fakeActivationPoints;

    // The list for our panels
    List<UnitSmallReplenishmentPanel> m_smallReplenishmentPanels;

    // Title information
    List<ReplenishmentLineStackTitle> m_replenishmentLineStackTitles;

    // Top replenishment
    List<ReplenishmentTopUnit> m_replenishmentTopUnitPanels;

    // Page name
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.ReplenishmentPanel;
    }

    // Accessors
    public ScrollList UnitScrollListLeft { get { return m_unitScrollListLeft; } }

    public bool CancelRequested { get { return m_cancelRequested; } }
    public bool ValidateRequested { get { return m_validateRequested; } }

    public Dictionary<UnitData, int> UnitReplenishmentValues { get { return m_unitReplenishmentValues; } }
    public List<int> ReplenishmentPoints { get { return m_replenishmentPoints; } }

    public List<UnitData> FakeActivatedUnits { get { return m_fakeActivatedUnits; } }
    public int FakeActivationPoints { get { return m_fakeActivationPoints; } set { m_fakeActivationPoints = value; } }

    public override void Load()
    {
        // Create UI
        CreateUI();

        // Call base method
        base.Load();
    }

    void CreateUI()
    {
        // Set the clip
        m_root = new WBMovieClipOptimized(m_replenishmentPanelClipName);
        // The panel stays hidden after creation. DisplayReplenishmentStack shows it through
        // ShowAnimation.
        GUIManager.Instance.AddDisplayObject(m_root, 18, false);

        // Do not display it, it's automatic
        m_root.visible = false;

        ///////////
        // Top part
        ///////////

        // Clip for replenishment top part
        m_topReplenishmentClip = m_root.getChildByName("replenishmentTop") as MovieClip;

        // Centered on x
        m_topReplenishmentClip.x = GetStage().stageWidth * 0.5f - m_topReplenishmentClip.width * 0.5f;

        // Title
        TextField titleTextField = m_topReplenishmentClip.getChildByName("replenishmentTitle") as TextField;
        titleTextField.text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT001").ToUpper();

        // If there is no text indicating no replenishment for this turn
        TextField noReplenishmentTextField = m_topReplenishmentClip.getChildByName("noTurnReplenishmentText") as TextField;
        noReplenishmentTextField.text = LocalstringManager.Instance.GetLocalstring("WB000TRARPT010");

        // Top right buttons
        m_validateButton = new TwoStateButton(m_root.getChildByName("validateBtn") as MovieClip,
                                              null, null,
                                              ValidateClick, null);
        m_validateButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN022").ToUpper(), "btnText");

        m_cancelButton = new TwoStateButton(m_root.getChildByName("cancelBtn") as MovieClip,
                                            null, null,
                                            CancelClick, null);
        m_cancelButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN009").ToUpper(), "btnText");

        // Position them on each side of the stage center
        m_root.getChildByName("validateBtn").x = GetStage().stageWidth * 0.5f;
        m_root.getChildByName("cancelBtn").x = GetStage().stageWidth * 0.5f - m_root.getChildByName("cancelBtn").width;

        //////////////////
        // Replenishments
        //////////////////

        m_smallReplenishmentPanels = new List<UnitSmallReplenishmentPanel>();
        // The pools are created once here. DisplayReplenishmentStack draws panels from these pools
        // each time it runs.
        GUIManager.Instance.CreateMovieClipPool<UnitSmallReplenishmentPanel>(m_unitPanelClipName, 12, string.Empty);

        m_replenishmentLineStackTitles = new List<ReplenishmentLineStackTitle>();
        GUIManager.Instance.CreateMovieClipPool<ReplenishmentLineStackTitle>(m_titleLineStackClipName, 8, string.Empty);

        m_replenishmentTopUnitPanels = new List<ReplenishmentTopUnit>();
        GUIManager.Instance.CreateMovieClipPool<ReplenishmentTopUnit>(m_topUnitClipName, 8, string.Empty);

        // Left scroll list is placed on the ui clip
        MovieClip leftListClip = m_root.getChildByName("unitScrollList") as MovieClip;
        m_unitScrollListLeft = new ScrollList(leftListClip, ScrollList.ScrollListDirection.None);

        //////////
        // Values
        //////////

        m_unitReplenishmentValues = new Dictionary<UnitData, int>();
        m_replenishmentPoints = new List<int>();

        m_fakeActivatedUnits = new List<UnitData>();
    }

    public void DisplayReplenishmentStack(StackLogic stackLogic)
    {
        // Init
        m_smallReplenishmentPanels.Clear();
        m_replenishmentLineStackTitles.Clear();
        m_unitScrollListLeft.Clear();
        m_unitReplenishmentValues.Clear();
        m_fakeActivatedUnits.Clear();
        m_validateRequested = false;
        m_cancelRequested = false;
        // The fake activation points start from the scenario's real points on each display, so a
        // preview from a previous stack is never carried over.
        m_fakeActivationPoints = stackLogic.ScenarioLogic.ActivationPoints;

        if (stackLogic.GetStackFaction() == ScenarioConstants.Faction.Blue)
        {
            // The list is copied so the player's changes do not write back into the scenario data.
            // Blue uses the BlueG1 list and every other faction uses the RedG3 list.
            m_replenishmentPoints = new List<int>(stackLogic.ScenarioLogic.ScenarioDatas.BlueG1ReplenishmentPoints);
        }
        else
        {
            m_replenishmentPoints = new List<int>(stackLogic.ScenarioLogic.ScenarioDatas.RedG3ReplenishmentPoints);
        }

        // Reset top replenishment panels
        foreach (ReplenishmentTopUnit topUnitPanel in m_replenishmentTopUnitPanels)
        {
            m_topReplenishmentClip.removeChild(topUnitPanel.m_movieClip);
        }
        m_replenishmentTopUnitPanels.Clear();

        // Init main panel
        if (stackLogic != null && stackLogic.Units.Count > 0)
        {
            // Get the unit color
            float[] unitColor = stackLogic.GetUnitColor(stackLogic.Units.ElementAt(0));
            float[] unitColorLight = stackLogic.GetUnitLightColor(stackLogic.Units.ElementAt(0));
            Color faction = new Color(unitColor[0], unitColor[1], unitColor[2], unitColor[3]);
            Color factionLight = new Color(unitColorLight[0], unitColorLight[1], unitColorLight[2], unitColorLight[3]);

            // Sort units in stack for display (use the unit type ascending as sort criteria)
            List<UnitData> sortedStackedUnits = new List<UnitData>(stackLogic.Units);
            UnitTypeComparer comparer = new UnitTypeComparer(stackLogic);
            // Sort
            sortedStackedUnits.Sort(comparer);

            ScenarioConstants.UnitType unitType;
            // The default type marks the start, so the first unit adds a title unless its type
            // equals the default value. Titles are only correct because the units are sorted by
            // type first; unsorted input would repeat a title for each run of a type.
            ScenarioConstants.UnitType previousUnitType = default(ScenarioConstants.UnitType);

            // Loop on units sorted by type
            foreach (UnitData unitData in sortedStackedUnits)
            {
                unitType = stackLogic.GetUnitType(unitData);

                // Add title
                if (unitType != previousUnitType)
                {
                    previousUnitType = unitType;

                    // Create a title
                    ReplenishmentLineStackTitle title = GUIManager.Instance.GetMovieClipPooled<ReplenishmentLineStackTitle>(m_titleLineStackClipName, string.Empty);

                    // Init it
                    title.Initialize(unitType);

                    // Add to the title list
                    m_replenishmentLineStackTitles.Add(title);

                    // Push it on the scrolllist
                    m_unitScrollListLeft.AddItem(title.m_movieClip, 0f, ScrollList.ScrollListDirection.Vertical);
                }

                // Get a unit panel from our pool
                UnitSmallReplenishmentPanel panel = GUIManager.Instance.GetMovieClipPooled<UnitSmallReplenishmentPanel>(m_unitPanelClipName, string.Empty);

                // Init it
                panel.Initialize(faction, factionLight, stackLogic, unitData, this);

                // Add to the panel list
                m_smallReplenishmentPanels.Add(panel);

                // Push the smallpanel on the scrolllist
                m_unitScrollListLeft.AddItem(panel.m_movieClip, 0f, ScrollList.ScrollListDirection.Vertical);
            }

            // Build top replenishment panels

            // Build an array of existing types
            List<ScenarioConstants.UnitType> notEmptyTypes = new List<ScenarioConstants.UnitType>();
            // Each slot of m_replenishmentPoints holds the points for one unit type, and -1 means
            // that type gets no replenishment. Slot i maps to UnitType i + 1, so slot 0 is the
            // type with value 1 and a type with value 0 never gets a top panel.
            for (int typeIndex = 0; typeIndex < m_replenishmentPoints.Count; typeIndex++)
            {
                if (m_replenishmentPoints[typeIndex] != -1)
                {
                    notEmptyTypes.Add((ScenarioConstants.UnitType)(typeIndex + 1));
                }
            }

            if (notEmptyTypes.Count > 0)
            {
                // Hide default text
                TextField noReplenishmentTextField = m_topReplenishmentClip.getChildByName("noTurnReplenishmentText") as TextField;
                noReplenishmentTextField.visible = false;

                ///
                /// Compute position for a top panel
                /// We choose an horizontal offset (defined by the design)
                /// Then we have a set with all the panels we display
                /// We want to display them centered so we just need the center of the set
                /// We compute half the width of the set. Then for each element we remove from the center
                /// We also add the local offset between the items
                ///

                // Get the first ReplenishmentTopUnit from the pool
                ReplenishmentTopUnit replen = GUIManager.Instance.GetMovieClipPooled<ReplenishmentTopUnit>(m_topUnitClipName, string.Empty);

                // Initialize it
                replen.Initialize(notEmptyTypes[0], this);

                float panelWidth = replen.GetWidth();
                // Left edge of the first top panel so the whole row sits centred in the top clip.
                // It is half of the clip width minus the row width, where the row is N panel
                // widths plus N - 1 gaps. Example: clip 400, panel 80, N = 3 gives (400 - (240 +
                // 12)) / 2 = 74, so the panels start at 74, 160 and 246. The width is read from
                // the first pooled panel, so every top panel is assumed to be that wide.
                float topPanelXcenter = (m_topReplenishmentClip.width - (notEmptyTypes.Count * panelWidth + (notEmptyTypes.Count - 1) * m_topSpace)) / 2f;
                float topPanelDisplayXPosition = topPanelXcenter;

                // Set the position
                replen.SetPositionX(topPanelDisplayXPosition);

                // Store it
                m_replenishmentTopUnitPanels.Add(replen);

                // Add it
                m_topReplenishmentClip.addChild(replen.m_movieClip);

                // Now other replenishment panels if needed
                if (notEmptyTypes.Count > 1)
                {
                    // For each non empty type
                    for (int notEmptyTypeIndex = 1; notEmptyTypeIndex < notEmptyTypes.Count; notEmptyTypeIndex++)
                    {
                        // Get the next ReplenishmentTopUnit from the pool
                        replen = GUIManager.Instance.GetMovieClipPooled<ReplenishmentTopUnit>(m_topUnitClipName, string.Empty);

                        // Initialize it
                        replen.Initialize(notEmptyTypes[notEmptyTypeIndex], this);

                        // Set the position
                        topPanelDisplayXPosition = topPanelXcenter + notEmptyTypeIndex * (panelWidth + m_topSpace);
                        replen.SetPositionX(topPanelDisplayXPosition);

                        // Store it
                        m_replenishmentTopUnitPanels.Add(replen);

                        // Add it
                        m_topReplenishmentClip.addChild(replen.m_movieClip);
                    }
                }
            }
            else
            {
                // Show default text
                TextField noReplenishmentTextField = m_topReplenishmentClip.getChildByName("noTurnReplenishmentText") as TextField;
                noReplenishmentTextField.visible = true;
            }
        }

        ShowAnimation();

        // FTUE Start tutorial validation if needed
        MovieClip validateBtn = m_root.getChildByName("validateBtn") as MovieClip;
        // The tutorial marker is placed at the centre of the validate button in the panel's
        // coordinates, which is why the root offset is added. ValidateClick validates the same
        // tutorial id.
        WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial(
            "WB000TUTTUT040",
            true, 
            m_root.x + validateBtn.x + validateBtn.width/2f, 
            m_root.y + validateBtn.y + validateBtn.height/2f, 
            true, 
            false);
    }

    /// <summary>
    /// This runs every frame while the panel is shown, so the top panels always show the points
    /// left as the player changes the values.
    /// </summary>
    void LateUpdate()
    {
        // Hidden
        if (!m_loaded || !m_root.visible)
        {
            return;
        }

        // Update scroll list
        if (m_unitScrollListLeft != null)
        {
            m_unitScrollListLeft.Update();
        }

        foreach (ReplenishmentTopUnit topUnit in m_replenishmentTopUnitPanels)
        {
            topUnit.UpdatePoints();
        }
    }

    public void HideReplenishmentPanel()
    {
        HideAnimation();
    }

    public override void ShowAnimation()
    {
        // Slide up

        // Replenish panel is displayed
        m_root.visible = true;

        // Reset position
        m_root.x = m_initialPosition.x;
        m_root.y = m_initialPosition.y;
        m_root.alpha = 1f;

        float offset = -m_ingameScreenOffset;

        // Left
        MovieClip leftScroll = m_root.getChildByName("unitScrollList") as MovieClip;
        // The list starts fully transparent just below the stage, so the tween both slides it up
        // and fades it in.
        leftScroll.alpha = 0f;
        leftScroll.x = m_ingameScreenOffset;
        leftScroll.y = GetStage().stageHeight;

        // Slide the list up from the bottom of the stage
        float h = Math.Min(m_unitScrollListLeft.CurrentY, m_unitScrollListLeft.HeightY);
        // The list ends up raised above the stage bottom by its height plus the in-game screen
        // offset.
        float leftScrollStackHeight = GetStage().stageHeight - h + offset;

        Hashtable tweenForSlide = new Hashtable();
        tweenForSlide.Add("time", m_transitionTime);
        tweenForSlide.Add("y", leftScrollStackHeight);
        tweenForSlide.Add("alpha", 1);
        tweenForSlide.Add("transition", "easeInOutQuint");

        GUIManager.AddTween(leftScroll, tweenForSlide);

        // Show the buttons
        ShowMovieClip(m_validateButton.Root);
        ShowMovieClip(m_cancelButton.Root);
    }

    public override void StageUp()
    {
        base.StageUp();
        
        // The buttons and every unit panel must get StageUp as well, or they stay sized for the
        // old stage.
        m_validateButton.StageUp();
        m_cancelButton.StageUp();

        foreach(UnitSmallReplenishmentPanel panel in m_smallReplenishmentPanels)
        {
            panel.StageUp();
        }
    }

    // Click functions
    private void ValidateClick(CEvent e)
    {
        // The tutorial step is validated on every click, even when the validate request was
        // already recorded.
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT040");

        // The values are gathered only on the first click. A second click before the caller resets
        // the flag would add the same unit key to the dictionary again.
        if (!m_validateRequested)
        {
            // Compute replenishment
            KeyValuePair<UnitData, int> unitReplenishmentValuePair = new KeyValuePair<UnitData, int>();
            foreach (UnitSmallReplenishmentPanel panel in m_smallReplenishmentPanels)
            {
                unitReplenishmentValuePair = panel.GetUnitReplenishmentValuePair();
                // Only units with a positive amount are recorded, so a unit the player left at
                // zero never shows up in the result.
                if (unitReplenishmentValuePair.Value > 0)
                {
                    m_unitReplenishmentValues.Add(unitReplenishmentValuePair.Key, unitReplenishmentValuePair.Value);
                }
            }

            m_validateRequested = true;
        }
    }

    private void CancelClick(CEvent e)
    {
        // Cancel
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Cancel, 0f);
        m_cancelRequested = true;
    }

    // Update children arrows
    public void UpdateChildrenArrows(ScenarioConstants.UnitType unitType, bool isActive)
    {
        foreach(UnitSmallReplenishmentPanel panel in m_smallReplenishmentPanels)
        {
            if (panel.GetUnitPanelType == unitType)
            {
                panel.UpdateArrows(isActive);
            }
        }
    }
}
