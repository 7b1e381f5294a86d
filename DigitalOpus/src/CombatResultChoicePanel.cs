/*
 * Shows a centered panel that fades in and lists combat results, one pooled line clip per result,
 * in a scroll list with a close button. Load builds the root and the close button, and it sets up
 * a pool of line clips keyed by the line clip name. DisplayCombatResultChoicePanel resets that
 * pool, fills the list and fades the panel in. Pressing close does not hide the panel: it plays a
 * sound and sets Closed, for other code to read, while HideCombatResultPanel fades the panel out.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tweener;

public class CombatResultChoicePanel : GuiUniSWF
{
  
    private const string m_combatResultChoicePanelClipName = "Swf/Ingame/IngamePanels.swf:CombatChoicePanel";
    private const string m_combatResultChoicePanelLineClipName = "Swf/Ingame/IngamePanels.swf:CombatChoicePanelLine";

	private bool m_closed;
	private MovieClip m_closeButton;
	private List<GameRules.CombatResult> m_combatResults;
	private ScrollList m_combatScrollList;
   
    public CombatResultChoicePanel() : base()
    {
      
    }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.CombatResultChoicePanel;
    }

	public bool Closed
	{
		get{return m_closed;}
		set{m_closed = value;}
	}

    public override void Load()
    {
        Create();
        base.Load();
    }

    public override void Unload()
    {
		base.Unload();
    }

	private void Create()
	{
		m_root = new WBMovieClipOptimized(m_combatResultChoicePanelClipName);

        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.CombatResultChoicePanel, false);

		m_root.visible = false;
		// Centers the root, so a 1920-wide stage and an 800-wide root give x = (1920 - 800) / 2 =
		// 560.
		m_root.x = (GetStage().stageWidth - m_root.width)/2;
		m_root.y = (GetStage().stageHeight - m_root.height)/2;

		m_closed = false;

		m_closeButton = m_root.getChildByName<MovieClip>("closeButton");
		m_closeButton.gotoAndStop(1);
		m_closeButton.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeButton.addEventListener(MouseEvent.MOUSE_UP, CloseButtonUp);

		GUIManager.Instance.CreateMovieClipPool<CombatResultLine>(m_combatResultChoicePanelLineClipName, 3);

        MovieClip scrollListMovieClip = m_root.getChildByName<MovieClip>("scrollList");
        m_combatScrollList = new ScrollList(scrollListMovieClip, ScrollList.ScrollListDirection.None);
	}

    /// <summary>
    /// Re-shows the list stored by the last display call. Before any display that list is null and
    /// the loop in DisplayCombatResultChoicePanel throws.
    /// </summary>
    public void ReDisplayCombatResultChoicePanel()
    {
        DisplayCombatResultChoicePanel(m_combatResults);
    }
	
	public void DisplayCombatResultChoicePanel(List<GameRules.CombatResult> combatResults)
	{
        // Resetting the pool lets the previous display's line clips be handed out again instead of
        // new ones.
        GUIManager.Instance.ResetMovieClipPool(m_combatResultChoicePanelLineClipName);
		m_combatResults = combatResults;
		m_combatScrollList.Clear();
		
		TextField titleText = m_root.getChildByName<TextField>("titleText");
		titleText.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT024");

		foreach(GameRules.CombatResult combatResult in m_combatResults)
		{
			CombatResultLine combatResultLine = GUIManager.Instance.GetMovieClipPooled<CombatResultLine>(m_combatResultChoicePanelLineClipName);
			combatResultLine.Initialize(combatResult);
			m_combatScrollList.AddItem(combatResultLine.m_movieClip, 10);
		}

		ShowAnimation();
	}

    private void LateUpdate()
    {
        // Skips updating until loading has finished and while the panel is hidden.
        if (!m_loaded || !m_root.visible)
        {
            return;
        }

        if (m_combatScrollList != null)
        {
            m_combatScrollList.Update();
        }
    }

	private void CloseButtonMouseDown(CEvent mouseEvent)
	{
		m_closeButton.gotoAndStop(2);
	}

	private void CloseButtonUp(CEvent mouseEvent)
	{
        GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Cancel);
		// Only raises the flag; the panel stays visible until hidden elsewhere.
		m_closed = true;
	}

    public override void ShowAnimation()
    {
        m_root.visible = true;
        m_root.alpha = 0;
        // Fades alpha from 0 to 1 over m_transitionTime.
        GUIManager.AddTween(m_root, new Hashtable() { { "time", m_transitionTime }, { "alpha", 1 }, { "transition", "easeInOutQuint" } });
    }

	public void HideCombatResultPanel()
	{
		HideAnimation();
	}

    public override void HideAnimation()
    {
        m_root.alpha = 1;
        // Fades alpha from 1 to 0, then calls HideComplete when the tween ends.
        GUIManager.AddTween(m_root, new Hashtable() { { "time", m_transitionTime }, { "alpha", 0 }, { "transition", "easeInOutQuint" } }).OnComplete(HideComplete);
    }

}
