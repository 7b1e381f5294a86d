/*
 * Shows the pursuit choice for one stack: its units appear as pooled small panels under a title
 * line, in a left scroll list. Load builds the root and the clip pools once.
 * DisplayPursuitUnitStack resets the pools, copies the stack's selection into a list of unit ids,
 * builds the list, then writes that selection back through UnitSelectionChange before animating
 * in. The selection is kept twice, as ids here and as units in the stack, and UnitSelectionChange
 * rebuilds the stack side from the ids. The validate and cancel buttons only set flags, which
 * callers read through PursuitValidated and CancelRequested.
 */
using UnityEngine;

using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System.Collections;
using System.Collections.Generic;


public class UnitPursuitPanel : GuiUniSWF 
{
	private const string m_pursuitPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:IngameCombatPanelUI";
	private const string m_unitPursuitPanelClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:UnitPlayerSmallPanel";

	private const string m_combatLinePursuitStackClipName = "Swf/Ingame/IngameCombatReplenishmentReinforcementPanel.swf:CombatLinePlayerStackTitle";


	/// <summary>
	/// Passed with every pool call, so these pools stay apart from pools made from the same clip
	/// names elsewhere.
	/// </summary>
	private const string m_dictionarySuffix = "_2";
	
	/////////////////////////////////
	
	// Content
	private ScrollList m_unitScrollListLeft;
	private ScrollList m_unitScrollListRight;
	
	private List<string> m_selectedUnitsLeft;
	
	private GameRules.StackLogic m_stackToDisplayLeft;
	private List<GameRules.UnitData> m_possiblePursuitUnits;
	private bool m_pursuitValidated;
	private bool m_cancelRequested;
	
	private TwoStateButton m_pursuitButton;
	private TwoStateButton m_cancelButton;
	
	private Color m_colorLeft;
	private Color m_colorLightLeft;

	private List<UnitSmallPursuitPanel> m_smallPursuitPanels;
		
	public ScrollList UnitScrollListLeft { get { return m_unitScrollListLeft; } }
	
	public bool PursuitValidated { get { return m_pursuitValidated; } }
	public bool CancelRequested { get { return m_cancelRequested; } }
	
	public List<UnitSmallPursuitPanel> SmallPursuitPanels { get { return m_smallPursuitPanels; } }
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.UnitPursuitPanel;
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
		m_selectedUnitsLeft = new List<string>();

		m_smallPursuitPanels = new List<UnitSmallPursuitPanel>();

		// Pools of 6 unit panels and 1 title line are made once here and reset on each display, so
		// redisplays reuse clips instead of creating them.
		GUIManager.Instance.CreateMovieClipPool<UnitSmallPursuitPanel>(m_unitPursuitPanelClipName, 6, m_dictionarySuffix);
		GUIManager.Instance.CreateMovieClipPool<CombatLinePursuitStackTitle>(m_combatLinePursuitStackClipName, 1, m_dictionarySuffix);
		

		m_root = new WBMovieClipOptimized(m_pursuitPanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root, 17, false);
		// The root stays hidden until DisplayPursuitUnitStack is called.
		m_root.visible = false;

		MovieClip bombingRatioClip = m_root.getChildByName("bombingRatioClip") as MovieClip;
		bombingRatioClip.visible = false;

		m_root.getChildByName<MovieClip>("combatDetailsPanel").visible = false;

		m_root.getChildByName<MovieClip>("combatRatioClip").visible = false;
		m_root.getChildByName<MovieClip>("supportWidget").visible = false;

		m_pursuitButton = new TwoStateButton(m_root.getChildByName("validationButton") as MovieClip, null, null, PursuitClick);
		m_pursuitButton.Root.getChildByName<MovieClip>("interactionZone").alpha = 0;
		m_pursuitButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAUCT032").ToUpper(), "btnText");
		// Centres the validate button and puts the cancel button just to its left: on a 1920-wide
		// stage with a 200-wide cancel button, they sit at 960 and 760.
		m_root.getChildByName("validationButton").x = GetStage().stageWidth * 0.5f;
		
		m_cancelButton = new TwoStateButton(m_root.getChildByName("cancelBtn") as MovieClip, null, null, CancelClick);
		m_cancelButton.Root.getChildByName<MovieClip>("interactionZone").alpha = 0;
		m_cancelButton.SetText(LocalstringManager.Instance.GetLocalstring("WB000TRAGEN009").ToUpper(), "btnText");
		m_root.getChildByName("cancelBtn").x = GetStage().stageWidth * 0.5f - m_root.getChildByName("cancelBtn").width;
	}	


	void LateUpdate()
	{
		if(!m_loaded || !m_root.visible)
		{
			return;
		}
		
		if(m_unitScrollListLeft != null)
		{
			m_unitScrollListLeft.Update();
		}
	}

	public void RedisplayUnitStack()
	{
		// Rebuilds from the stack and pursuit list stored by the last display call, so it needs
		// that call to have run first.
		DisplayPursuitUnitStack(m_stackToDisplayLeft, m_possiblePursuitUnits);
	}


	public void DisplayPursuitUnitStack(GameRules.StackLogic stackToDisplayLeft, List<GameRules.UnitData> possiblePursuitUnits)
	{
		// Resetting before fetching makes the clips from a previous display available again.
		GUIManager.Instance.ResetMovieClipPool(m_unitPursuitPanelClipName, m_dictionarySuffix);
		GUIManager.Instance.ResetMovieClipPool(m_combatLinePursuitStackClipName, m_dictionarySuffix);

		m_stackToDisplayLeft = stackToDisplayLeft;
		m_possiblePursuitUnits = possiblePursuitUnits;

		m_root.visible = true;
		
		TextField ratioTitle = m_root.getChildByName("combatRatioClip").getChildByName("ratioTitle") as TextField;

		ratioTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN003");


		

		// Clears any choice left from the last display, so callers polling the flags do not act on
		// an old click.
		m_pursuitValidated = false;
		m_cancelRequested = false;
		
		// The colour is read as four floats in RGBA order from the first unit, so the stack must
		// not be empty.
		float[] tempColor = stackToDisplayLeft.GetUnitColor(stackToDisplayLeft.Units[0]);
		m_colorLeft = new Color(tempColor[0], tempColor[1], tempColor[2], tempColor[3]);
		
		float[] tempColorLight = stackToDisplayLeft.GetUnitLightColor(stackToDisplayLeft.Units[0]);
		m_colorLightLeft = new Color(tempColorLight[0], tempColorLight[1], tempColorLight[2], tempColorLight[3]);
		
		GameRules.ScenarioLogic sl = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();
		
		MovieClip scrolllistLeft = m_root.getChildByName("unitScrollListLeft") as MovieClip;
		m_unitScrollListLeft = new ScrollList(scrolllistLeft, ScrollList.ScrollListDirection.None);
		m_unitScrollListLeft.Clear();
		
		MovieClip scrolllistRight = m_root.getChildByName("unitScrollListRight") as MovieClip;
		m_unitScrollListRight = new ScrollList(scrolllistRight, ScrollList.ScrollListDirection.None);
		m_unitScrollListRight.Clear();
		
		// Left
		m_selectedUnitsLeft.Clear();
		 
		SelectionTransfert(stackToDisplayLeft.SelectedUnits, m_selectedUnitsLeft);
		
		float baseAttackValue = stackToDisplayLeft.GetAttackPoints();
		
		CombatLinePursuitStackTitle combatLinePursuitStackTitle = GUIManager.Instance.GetMovieClipPooled<CombatLinePursuitStackTitle>(m_combatLinePursuitStackClipName, m_dictionarySuffix);
		combatLinePursuitStackTitle.UnitList.Clear();		

		combatLinePursuitStackTitle.Initialize(null, Color.white, "WB000TRAUCT017", sl.GetStackLogicCode(stackToDisplayLeft), baseAttackValue.ToString(), stackToDisplayLeft);

		foreach(GameRules.UnitData unit in stackToDisplayLeft.Units)
		{
			// Only units that have already attacked are added to the title line's unit list before
			// it computes its force.
			if (unit.m_unitImpulsionData.HasAlreadyAttack)
			{
				combatLinePursuitStackTitle.UnitList.Add(unit, true);
			}
		}

		combatLinePursuitStackTitle.UpdateForce(stackToDisplayLeft);

		m_unitScrollListLeft.AddItem(combatLinePursuitStackTitle.m_movieClip, 0.0f, ScrollList.ScrollListDirection.Vertical);
	

		List<GameRules.UnitData> supportUnits = new List<GameRules.UnitData>();
		
		m_smallPursuitPanels.Clear();
		
		foreach(GameRules.UnitData unit in stackToDisplayLeft.Units)
		{
			UnitSmallPursuitPanel unitSmallPuirtPanel = GUIManager.Instance.GetMovieClipPooled<UnitSmallPursuitPanel>(m_unitPursuitPanelClipName, m_dictionarySuffix);
			// Every unit gets a panel, and the last argument marks whether it may take part in the
			// pursuit.
			unitSmallPuirtPanel.Initialize(this, m_colorLeft, m_colorLightLeft, unit, stackToDisplayLeft, m_selectedUnitsLeft, possiblePursuitUnits.Contains(unit));

			m_smallPursuitPanels.Add(unitSmallPuirtPanel);

			m_unitScrollListLeft.AddItem(unitSmallPuirtPanel.m_movieClip, 0.0f, ScrollList.ScrollListDirection.Vertical);
			supportUnits.Add(unit);
		}
		

		// This has to be done after the panel initialization to have the unit selectable (initialization)
		UnitSelectionChange(stackToDisplayLeft, m_selectedUnitsLeft);

		m_pursuitValidated = false;
		m_cancelRequested = false;

		ShowAnimation();
	}
	
	public void UnitSelectionChange(GameRules.StackLogic stackToDisplay, List<string> selectedUnits)
	{
		if (stackToDisplay != null) 
		{
			stackToDisplay.SelectedUnits.Clear();
			
			// The order follows the id list, and each unit whose ExcelId matches is added, so two
			// units sharing an id are both selected.
			for (int i = 0; i < selectedUnits.Count; i++)
			{
				string s = selectedUnits[i];
				if (s != null)
				{
					foreach (GameRules.UnitData ud in stackToDisplay.Units)
					{	
					
						if (ud.ExcelId == s)
						{
							stackToDisplay.SelectedUnits.Add(ud);
						}
					}
				}
			}
			
			// After the selection changes, the stack's scene object is refreshed so its visuals
			// match.
			GameObject unitStackGo = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_unitManager.UnitStacks[stackToDisplay];
			UnitStack unitStackScript = unitStackGo.GetComponent<UnitStack> ();
			unitStackScript.UpdateUnitStack (true);
		}
	}

	public void SelectionTransfert(List<GameRules.UnitData> selectedUnits, List<string> selectedUnitsListToUpdate)
	{
		for (int i = 0; i < selectedUnits.Count; i++)
		{
			selectedUnitsListToUpdate.Add(selectedUnits[i].ExcelId);
		}
	}

	public bool EnoughUnitSelected(GameRules.UnitData unit)
	{
		// Needs at least two selected units.
		return m_stackToDisplayLeft.SelectedUnits.Count > 1;
	}
	
	public void HidePursuitUnitStack()
	{
		foreach (UnitSmallPursuitPanel g in m_smallPursuitPanels)
		{
			// The panels are flagged before the hide animation starts, so they can tell closing
			// apart from a normal change.
			g.ParentIsClosing = true;
		}
		HideAnimation();
	}

	public void PursuitClick(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Validate, 0.0f);
		m_pursuitValidated = true;
	}

	public void CancelClick(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Cancel, 0.0f);
		m_cancelRequested = true;
	}

	/// <summary>
	/// Forwards the stage release to both buttons so they can leave their pressed state.
	/// </summary>
	public override void StageUp()
	{
		m_pursuitButton.StageUp();
		m_cancelButton.StageUp();
	}

	
	/// <summary>
	/// Sets the root position and visibility itself rather than calling the base animation.
	/// </summary>
	public override void ShowAnimation()
	{		
		Debug.Log("Show animation! ");
		m_root.visible = true;
		m_root.x = m_initialPosition.x;
		m_root.y = m_initialPosition.y;
		m_root.alpha = 1.0f;

		float yOffset = - m_ingameScreenOffset;

		MovieClip unitScrollListLeft = m_root.getChildByName("unitScrollListLeft") as MovieClip;
		unitScrollListLeft.alpha = 0;
		unitScrollListLeft.x = m_ingameScreenOffset;
		unitScrollListLeft.y = GetStage().stageHeight;
		// Uses the smaller of the content height and the list height: with content 400, list 600,
		// stage 1080 and offset 20, the list ends at y 660.
		float realHeight = Mathf.Min(m_unitScrollListLeft.CurrentY, m_unitScrollListLeft.HeightY);
		float finalY = GetStage().stageHeight - realHeight + yOffset;
		GUIManager.AddTween(unitScrollListLeft, new Hashtable { { "time", m_transitionTime }, { "y", finalY }, { "alpha", 1 }, { "transition", "easeInOutQuint" } });

		
		MovieClip ratio = m_root.getChildByName("combatRatioClip") as MovieClip;
		ratio.visible = false;
		
		
		MovieClip pursuitButton = m_root.getChildByName("validationButton") as MovieClip;
		pursuitButton.visible = true;
		pursuitButton.alpha = 0;
		MovieClip cancelButton = m_root.getChildByName("cancelBtn") as MovieClip;
		cancelButton.visible = true; 
		cancelButton.alpha = 0;

		// The buttons fade in over twice the transition time, finishing after the list has slid
		// into place.
		GUIManager.AddTween(pursuitButton, new Hashtable { { "time", 2.0f * m_transitionTime }, { "alpha", 1 }, { "transition", "easeInOutQuint" } });
		GUIManager.AddTween(cancelButton, new Hashtable { { "time", 2.0f * m_transitionTime }, { "alpha", 1 }, { "transition", "easeInOutQuint" } });
		
	}
	
	public bool IsHidden()
	{
		return !m_root.visible;
	}
}
