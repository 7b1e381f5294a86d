/*
 * Shows the in-game panel for one unit stack. The panel has a recap of the stack's attack, defense
 * and movement points and a toggle button that slides a scroll list of per-unit small panels in
 * and out. DisplayUnitStack fills the panel from a StackLogic, takes UnitSmallPanel clips from a
 * GUIManager pool and records the stack so RedisplayUnitStack can draw it again. Selection is kept
 * as a list of unit ExcelIds that is handed to every small panel. UnitSelectionChange turns that
 * list back into the stack's SelectedUnits and refreshes the recap totals. Tutorial steps are
 * started, validated or dropped at each display, toggle and hide. Load must run first so that
 * m_root and m_selectedUnits exist.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using pumpkin.tweener;
using GameRules;
using GameRules.Entity;

public class UnitStackPanel : GuiUniSWF
{
    /// <summary>
    /// Root clip of the panel. It holds the overview (toggle button, stack top, recap) and the
    /// unitScrollList clip.
    /// </summary>
    private const string m_stackPanelClipName = "Swf/Ingame/IngameStackPanel.swf:IngameStackPanelUI";
    /// <summary>
    /// Per-unit clip that is pooled and reused for each unit row.
    /// </summary>
    private const string m_unitPanelClipName = "Swf/Ingame/IngameStackPanel.swf:UnitSmallPanel";
    
    /// <summary>
    /// Rebuilt on every DisplayUnitStack call, so it is null until the first stack is displayed.
    /// </summary>
    private ScrollList m_unitScrollList;
    
    /// <summary>
    /// Whether the unit list is open. It persists between displays, so a new stack opens with the
    /// list in its last state.
    /// </summary>
    private bool m_toggled;
    private Vector2 m_initialPositionScrollList;
    /// <summary>
    /// Offset applied to the list at the closed end of the open and close tweens.
    /// </summary>
    private Vector2 m_transitionOffsetScrollList;
    private float m_transitionTimeScrollList;
    
    /// <summary>
    /// ExcelIds of the selected units, shared by reference with every small panel. Each id appears
    /// at most once.
    /// </summary>
    private List<string> m_selectedUnits;
    
    /// <summary>
    /// The stack drawn most recently, used by RedisplayUnitStack and EnoughUnitSelected.
    /// </summary>
    private StackLogic m_lastStackToDisplay;
    
    public UnitStackPanel() 
    {
        
    }
    
    // Accesselora
    public ScrollList UnitScrollList { get { return m_unitScrollList; } }
    
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.UnitStackPanel;
    }
    
    public override void Load()
    {
        CreateUI();
        
        base.Load();
    }
    public override void Unload()
    {
    }
    
    private void CreateUI()
    {
        m_selectedUnits = new List<string>();
        
        // On crée le movieclip principal
        m_root = new WBMovieClipOptimized(m_stackPanelClipName);
        int nbMovieClip = 6;
        // Prepares six UnitSmallPanel clips under the unit panel clip name. DisplayUnitStack takes
        // clips from this pool and resets it.
        GUIManager.Instance.CreateMovieClipPool<UnitSmallPanel>(m_unitPanelClipName, nbMovieClip, string.Empty);
        
        // on balance le Root
        MovieClip unitStackPanelOverview = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview") as MovieClip;
        
        // Setup button functions
        MovieClip toggleButton = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("toggleButton") as MovieClip;
        // Click toggles the list. Mouse down and mouse up only switch the button background
        // between frames 2 and 1.
        toggleButton.addEventListener(MouseEvent.CLICK, ToggleClickHandler);
        toggleButton.addEventListener(MouseEvent.MOUSE_UP, ToggleMouseUpHandler);
        toggleButton.addEventListener(MouseEvent.MOUSE_DOWN, ToggleMouseDownHandler);
        
        MovieClip toggleBtnBG = ((DisplayObjectContainer)toggleButton).getChildByName("toggleBtnBG") as MovieClip;
        // Frame 1 of the background is the released look. Frame 1 of the arrow is the look that
        // UpdateToggleButton uses while the list is open.
        toggleBtnBG.gotoAndStop(1);
        
        MovieClip toggleBtnArrow = ((DisplayObjectContainer)toggleButton).getChildByName("toggleBtnArrow") as MovieClip;
        toggleBtnArrow.gotoAndStop(1);
        
        // On Setup les textfields
        MovieClip recap = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("recap") as MovieClip;
        
        TextField attackTitle = ((DisplayObjectContainer)recap).getChildByName("attackTitle") as TextField;
        attackTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT001").ToUpper();
        TextField defenseTitle = ((DisplayObjectContainer)recap).getChildByName("defenseTitle") as TextField;
        defenseTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT002").ToUpper();
        TextField movementTitle = ((DisplayObjectContainer)recap).getChildByName("movementTitle") as TextField;
        movementTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT003").ToUpper();
        
        
        // On l'ajoute au display
        GUIManager.Instance.AddDisplayObject(m_root, 12, false);
        m_root.visible = false;
        
        // On met les mouseChilred a false sur les status pour qu'ils soit prioritaires
        recap.mouseChildrenEnabled = false;
        recap.mouseEnabled = false;
        
        // on récupère les informations du scrollpanel
        MovieClip unitScrollList = ((DisplayObjectContainer)m_root).getChildByName("unitScrollList") as MovieClip;
        // The list starts transparent and hidden, so m_toggled below starts false.
        unitScrollList.alpha = 0;
        unitScrollList.visible = false;
        
        m_initialPositionScrollList = new Vector2(unitScrollList.x, unitScrollList.y);
        // The list is drawn 40 units up on y at the closed end of each tween, which takes 0.3
        // seconds.
        m_transitionOffsetScrollList = new Vector2(0, -40);
        m_transitionTimeScrollList = 0.3f;
        m_toggled = unitScrollList.visible;
    }
    
    private void ToggleMouseUpHandler(CEvent mouseEvent)
    {
        MovieClip unitStackPanelOverview = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview") as MovieClip;
        MovieClip toggleButton = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("toggleButton") as MovieClip;
        MovieClip toggleBtnBG = ((DisplayObjectContainer)toggleButton).getChildByName("toggleBtnBG") as MovieClip;
        toggleBtnBG.gotoAndStop(1);
    }
    
    private void ToggleMouseDownHandler(CEvent mouseEvent)
    {
        MovieClip unitStackPanelOverview = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview") as MovieClip;
        MovieClip toggleButton = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("toggleButton") as MovieClip;
        MovieClip toggleBtnBG = ((DisplayObjectContainer)toggleButton).getChildByName("toggleBtnBG") as MovieClip;
        toggleBtnBG.gotoAndStop(2);
    }
    
    private void ToggleClickHandler(CEvent mouseEvent)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT025");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT026");
        MovieClip unitScrollList = ((DisplayObjectContainer)m_root).getChildByName("unitScrollList") as MovieClip;
        
        m_toggled = !m_toggled;
        
        if(m_toggled)
        {
            // The extra tutorial step starts only when the list holds more than one unit.
            if(m_unitScrollList.Count > 1)
            {
                WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT024", false, 0, 0, false, false);
            }
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT027", true, 200, 240, false, false);
            unitScrollList.visible = true;
            
            // Opening snaps the list to the offset position at alpha 0 and tweens it to its
            // resting place at alpha 1.
            Vector2 transitionPosition = m_initialPositionScrollList + m_transitionOffsetScrollList;
            unitScrollList.x = transitionPosition.x;
            unitScrollList.y = transitionPosition.y;
            unitScrollList.alpha = 0;
            
            Hashtable tweenValues = new Hashtable();
            tweenValues.Add("time",m_transitionTimeScrollList);
            tweenValues.Add("x",m_initialPositionScrollList.x);
            tweenValues.Add("y",m_initialPositionScrollList.y);
            tweenValues.Add("alpha", 1);
            tweenValues.Add("transition", "easeInOutQuint");
            GUIManager.AddTween(unitScrollList, tweenValues);
                      
        }
        else
        {
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT027");
            WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT024");
            // Closing does the reverse: it snaps to the resting place at alpha 1 and tweens to the
            // offset at alpha 0.
            Vector2 transitionPosition = m_initialPositionScrollList + m_transitionOffsetScrollList;
            
            unitScrollList.x = m_initialPositionScrollList.x;
            unitScrollList.y = m_initialPositionScrollList.y;
            unitScrollList.alpha = 1;
            
            Hashtable tweenValues = new Hashtable();
            tweenValues.Add("time",m_transitionTimeScrollList);
            tweenValues.Add("x",transitionPosition.x);
            tweenValues.Add("y", transitionPosition.y);
            tweenValues.Add("alpha", 0);
            tweenValues.Add("transition", "easeInOutQuint");
            // Once the fade-out ends, the list is made invisible, not just left transparent.
            GUIManager.AddTween(unitScrollList, tweenValues).OnComplete(this.HideScrollList);
        }
        
        // Update the toggle button state
        UpdateToggleButton();
        
        GUIManager.Instance.m_soundGUIManager.PlayGUISound(1, 0);
    }

    public override void  StageUp()
    {
        // Reuses the mouse-up handler, which ignores its event argument, so the toggle background
        // returns to frame 1.
        ToggleMouseUpHandler(null);
    }
    
    private void HideScrollList()
    {
        MovieClip unitScrollList = ((DisplayObjectContainer)m_root).getChildByName("unitScrollList") as MovieClip;
        unitScrollList.visible = false;
    }
    
    private void UpdateToggleButton()
    {
        MovieClip toggleBtnArrow = ((DisplayObjectContainer)((DisplayObjectContainer)((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview")).getChildByName("toggleButton")).getChildByName("toggleBtnArrow") as MovieClip;
        
        if(m_toggled)
        {
            toggleBtnArrow.gotoAndStop(1);
        }
        else
        {
            toggleBtnArrow.gotoAndStop(2);
        }
    }
    
    private void LateUpdate()
    {
        // The list doesn't update while the panel is hidden.
        if(!m_root.visible)
            return;
        
        if(m_unitScrollList != null)
            m_unitScrollList.Update();
    }
    
    public void RedisplayUnitStack()
    {
        // Redraws the last stack without selecting all units, so the current selection survives.
        DisplayUnitStack(m_lastStackToDisplay);
    }
    
    public void NewDisplayUnitStack(StackLogic stackToDisplay)
    {
        // A newly shown stack starts with every unit selected.
        stackToDisplay.SelectAllUnits();
        
        DisplayUnitStack(stackToDisplay);
        
    }
    
    private void DisplayUnitStack(StackLogic stackToDisplay)
    {
        
        // Returns all pooled small panels before this stack takes new ones, so clips from the
        // previous display are reused.
        GUIManager.Instance.ResetMovieClipPool(m_unitPanelClipName, string.Empty);
        // Precondition: the stack has at least one unit, because the light colour is read from
        // Units[0].
        m_lastStackToDisplay = stackToDisplay;
        
        // On display le stackpanel
        ShowAnimation();
        
        // On update le toggle buttom
        UpdateToggleButton();
        
        // on remplit les informatinos de base de la stack
        float[] colorTable = stackToDisplay.GetUnitLightColor(stackToDisplay.Units[0]);
        
        // The colour table holds four floats in r, g, b, a order. Every row is tinted with the
        // first unit's light colour.
        Color unitColorLight = new Color(colorTable[0],colorTable[1],colorTable[2],colorTable[3]);
        
        MovieClip unitStackPanelOverview = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview") as MovieClip;
        
        //Stack top
        TextField unitCount = ((DisplayObjectContainer)((DisplayObjectContainer)unitStackPanelOverview).getChildByName("stackTop")).getChildByName("unitCount") as TextField;
        
        string unitCountText;
        
        // A stack of more than one unit gets one localised label, and a stack of exactly one gets
        // another. For example, three units show "3 " followed by the upper-cased label.
        if(stackToDisplay.Units.Count > 1)
        {
            unitCountText = stackToDisplay.Units.Count.ToString() + " " + LocalstringManager.Instance.GetLocalstring("WB000TRASMT006").ToUpper();
        }
        else
        {
            unitCountText = stackToDisplay.Units.Count.ToString() + " " + LocalstringManager.Instance.GetLocalstring("WB000TRASMT005").ToUpper();
        }
        
        unitCount.text = unitCountText;
        
        MovieClip unitScrollList = ((DisplayObjectContainer)m_root).getChildByName("unitScrollList") as MovieClip;
        // A new ScrollList wraps the same clip on each display and is cleared before rows are
        // added.
        m_unitScrollList = new ScrollList(unitScrollList, ScrollList.ScrollListDirection.None);
        m_unitScrollList.Clear();
        
        m_selectedUnits.Clear();
        // Rebuilds the shared id list from the stack's current selection.
        SelectionTransfert(stackToDisplay.SelectedUnits, m_selectedUnits);
        
        for(int i = 0; i < stackToDisplay.Units.Count; i++)
        {
            UnitData unit = stackToDisplay.Units[i];
            UnitSmallPanel smallPanel = GUIManager.Instance.GetMovieClipPooled<UnitSmallPanel>(m_unitPanelClipName, string.Empty);
            // Each row receives the shared m_selectedUnits list and this panel along with its unit
            // and stack.
            smallPanel.Initialize(m_unitPanelClipName, unitColorLight, stackToDisplay, unit, m_selectedUnits,this);
            
            m_unitScrollList.AddItem(smallPanel.m_movieClip, 0, ScrollList.ScrollListDirection.Vertical);
        }
        
        // Syncs the stack's SelectedUnits with the id list and fills in the recap totals for the
        // first time.
        UnitSelectionChange(stackToDisplay,m_selectedUnits);
        
        if(!m_toggled)
        {
            MovieClip unitStackPanelOverview2 = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview") as MovieClip;
            MovieClip toggleButton = ((DisplayObjectContainer)unitStackPanelOverview2).getChildByName("toggleButton") as MovieClip;
        
            // The tutorial is anchored at the toggle button's horizontal centre, overview.x +
            // button.x + width/2, and half a button height above the overview's y.
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT026", true, unitStackPanelOverview2.x + toggleButton.x + toggleButton.width /2, m_root.y + unitStackPanelOverview2.y - toggleButton.height / 2, false, false);
            
            // The second prompt appears with more than one unit, or with exactly one unit once the
            // profile has completed WB000TUTTUT023.
            if((WBProfileManager.Instance.CurrentProfile.TutorialsDone.Contains("WB000TUTTUT023") && m_unitScrollList.Count == 1) ||
                m_unitScrollList.Count > 1 )
            {
                WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT025", true, unitStackPanelOverview2.x + toggleButton.x + toggleButton.width /2, m_root.y + unitStackPanelOverview2.y - toggleButton.height / 2, false, false);
            }
        }
        else
        {
            if(m_unitScrollList.Count > 1)
            {
                WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT024", false, 0, 0, false, false);
            }
            // With the list already open, these steps match the ones ToggleClickHandler starts on
            // opening.
            WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT027", true, 200, 240, false, false);
        }
    }
    
    //helper function
    public void SelectionTransfert(List<UnitData> selectedUnits, List<string> selectedUnitsListToUpdate)
    {
        for(int i = 0; i < selectedUnits.Count; i++)
        {
            if(!selectedUnitsListToUpdate.Contains(selectedUnits[i].ExcelId))
                selectedUnitsListToUpdate.Add(selectedUnits[i].ExcelId);
        }
    }
    
    //helper function bis
    public void UnitSelectionChange(StackLogic stackToDisplay, List<string>selectedUnits)
    {
        WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT024");
        // Rebuilt from scratch, so units whose id is not in the list end up deselected.
        stackToDisplay.SelectedUnits.Clear();
        
        //recolte des units selectionnées
        for(int j = 0; j < selectedUnits.Count; j++)
        {
            string unitExcelId = selectedUnits[j];
            
            if(unitExcelId != null)
            {
                // One id selects every unit in the stack that carries it. For example, with units
                // A, B and A2 where A and A2 share id X, the list ["X"] selects A and A2.
                foreach(UnitData unitData in stackToDisplay.Units)
                {
                    if(unitData.ExcelId == unitExcelId)
                    {
                        stackToDisplay.SelectedUnits.Add(unitData);
                    }
                }
            }
        }
        
        //update infos stack
        stackToDisplay.selectedUnitsHasChange = true;
        // Despite the variable name, this is the recap clip inside the overview.
        MovieClip unitStackPanelOverview = ((DisplayObjectContainer)m_root).getChildByName("unitStackPanelOverview").getChildByName("recap") as MovieClip;
        
        TextField attack = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("attack") as TextField;
        attack.text = stackToDisplay.GetAttackPoints().ToString();
        
        TextField defense = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("defense") as TextField;
        defense.text = stackToDisplay.GetDefensePoints().ToString();
        
        TextField movement = ((DisplayObjectContainer)unitStackPanelOverview).getChildByName("movement") as TextField;
        movement.text = stackToDisplay.GetMovementPoints().ToString();
        
    }
    
    /// <summary>
    /// The result depends only on the last displayed stack: it is true when two or more of its
    /// units are selected. The unit argument doesn't affect it.
    /// </summary>
    public bool EnoughUnitSelected(UnitData unit)
    {
        return m_lastStackToDisplay.SelectedUnits.Count > 1;
    }
    
    public void HideUnitStack()
    {
        // Drops the same two tutorial steps that closing the list drops, then hides the panel.
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT027");
        WBGameSceneManager.GetSceneManager().m_tutorialManager.DropTutorial("WB000TUTTUT024");
        HideAnimation();
        
    }
    
    
    public override void ShowAnimation()
    {
        
        // Fixes the resting position before the base animation runs: x is the in-game screen
        // offset and y is an eighth of the stage height. A 768-high stage gives y = 96.
        m_initialPosition.x = m_ingameScreenOffset;
        m_initialPosition.y = GetStage().stageHeight / 8;
        
        base.ShowAnimation();
    }
}
