/*
 * Shows the local save games as a horizontal scroll list of pooled save panels, with a placeholder
 * panel when there are none. Load builds the UI hidden, and DisplayLoadPanel sets up the head bar,
 * rebuilds the list from SaveManager and fades the page in. A press records the scroll position,
 * and a release on a save panel scrolls to it only when the list moved less than
 * PortalHelper.didntMoveSensibility and no hide animation is running. HideLoadPanel sets that
 * running flag and HideComplete clears it. Per-frame updates and stage releases are forwarded to
 * the scroll list and to every save panel.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using pumpkin.tweener;
using pumpkin.display;
using pumpkin.text;

public class PortalLoadPanel : GuiUniSWF
{
    private const string m_portalLoadPanelClipName = "Swf/Portal/PortalLoadPanel.swf:PortalLoadPanel";
    private const string m_mySavePanelClipName = "Swf/Portal/PortalLoadPanel.swf:SavePanel";
    private const string m_emptySavePanelClipName = "Swf/Portal/PortalLoadPanel.swf:EmptySavePanel";
    /// <summary>
    /// Size of the save-panel pool that CreateUI creates.
    /// </summary>
    private const int m_nbMyGamesLimit = 20;

    public PortalLoadPanel() :
        base()
    {
    }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.PortalLoadPanel;
    }

    public override void Load()
    {
        CreateUI();
        base.Load();
    }
    
    public override void Unload()
    {
        m_emptySavePanel.Unload();
    }

    public void LateUpdate()
    {
        // The scroll list is only updated once the page is loaded and shown.
        if (m_loaded && m_root.visible)
        {
            m_mySavesScrollList.Update();
        }
    }

    public void Update()
    {
        foreach (MySavePanel panel in m_mySavePanels)
        {
            panel.Update();
        }
    }

    private void CreateUI()
    {
        m_root = new WBMovieClipOptimized(m_portalLoadPanelClipName);
        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.PortalLoadPanel);
        m_root.visible = false;
        // Centers the 1024-wide movie: half the stage width minus 512.
        m_root.x = GetStage().stageWidth * 0.5f - 512; // 512 is 1/2 of 1024 Movie Size 
        m_positionScrollList = 0;

        // creation of all my save panels in the pool
        GUIManager.Instance.CreateMovieClipPool<MySavePanel>(m_mySavePanelClipName, m_nbMyGamesLimit);

        m_emptySavePanel = new EmptySavePanel(m_emptySavePanelClipName);

        // backgrounds
        (m_root.getChildByName("pageTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRASYS028").ToUpper();

        ImgContainer imageBg = new ImgContainer(m_root.getChildByName("background") as MovieClip, false);
        GUIManager.Instance.LoadPictureAsBackground(imageBg, "WB000/WB000/multi/", "WarsAndBattles_withoutLogo");
        GUIManager.Instance.ResizePanel(imageBg);

        MovieClip battleScrollListMovie = m_root.getChildByName("battleScrollList") as MovieClip;

        m_mySavesScrollList = new CabochonScrollList(battleScrollListMovie, ScrollList.ScrollListDirection.Horizontal, false, false);
        // The list is filled here once and filled again on each DisplayLoadPanel.
        GetMySaveListOnGUI();
    }

    private void init()
    {
    }

    /* Display PortalLoadPanel */
    public void DisplayLoadPanel()
    {
        init();

        HeadBarPanel headBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
        headBarPanel.activateRuturnButton(true);
        headBarPanel.setCurrentPage(UniSWFPageId.PortalLoadPanel);

        GetMySaveListOnGUI();

        ShowAnimation();
    }

    /* Hide PortalLoadPanel */
    public void HideLoadPanel()
    {
        m_animationIsRunning = true;

        // Play Hide animation
        HideAnimation();
    }

    /* Animations */
    public override void ShowAnimation()
    {
        m_root.visible = true;
        m_root.alpha = 0;

        Hashtable prop_hash = new Hashtable();
        prop_hash.Add("time", m_transitionTime);
        prop_hash.Add("alpha", 1);
        prop_hash.Add("transition", "easeOutCubic");
        GUIManager.AddTween(m_root, prop_hash).OnComplete(ShowComplete);
    }

    public override void ShowComplete()
    {
        Debug.Log("ShowComplete option Menu");
        base.ShowComplete();
    }

    public override void HideAnimation()
    {
        m_root.alpha = 1;

        Hashtable prop_hash = new Hashtable();
        prop_hash.Add("time", m_transitionTime);
        prop_hash.Add("alpha", 0);
        prop_hash.Add("transition", "easeOutCubic");
        GUIManager.AddTween(m_root, prop_hash).OnComplete(HideComplete);
    }

    public override void HideComplete()
    {
        base.HideComplete();

        m_animationIsRunning = false;
    }

    public void BackButtonMouseUp()
    {
        Resources.UnloadUnusedAssets();
        BattleChoicePanel battleChoicePanelInstance = ((BattleChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.BattleChoicePanel));
        battleChoicePanelInstance.DisplayBattleChoice(true);
        HideLoadPanel();
    }

    public void GetMySaveListOnGUI()
    {
        m_mySaveList = SaveManager.Instance.GetLocalSaves();

        if (m_mySaveList.Length > 0)
        {
            // The scroll list, the pool and the panel list are all emptied first, so repeated
            // calls don't stack panels.
            m_mySavesScrollList.Clear();

            GUIManager.Instance.ResetMovieClipPool(m_mySavePanelClipName, string.Empty);
            m_mySavePanels.Clear();

            for (int i = 0; i < m_mySaveList.Length; i++)
            {
                MySavePanel tmpPanelMovie = null;
                // A save that fails to set up is logged by file name and skipped. The others still
                // load, and each panel keeps its index into m_mySaveList.
                try
                {
                    tmpPanelMovie = GUIManager.Instance.GetMovieClipPooled<MySavePanel>(m_mySavePanelClipName);
                    tmpPanelMovie.Initialize(this, i, m_mySaveList[i]);
                    m_mySavesScrollList.AddItem(tmpPanelMovie.m_movieClip, 0, ScrollList.ScrollListDirection.Horizontal);
                    m_mySavePanels.Add(tmpPanelMovie);
                }
                catch(System.Exception e)
                {
			        Debug.LogError("[Failed to load the save \"" + System.IO.Path.GetFileNameWithoutExtension(m_mySaveList[i]) + "\"] : " + e);
                }
            }
        }
        else
        {
            m_mySavesScrollList.Clear();
            m_mySavesScrollList.AddItem(m_emptySavePanel, 0, ScrollList.ScrollListDirection.Horizontal);
        }

        // The list is scrolled back to its first item after each rebuild.
        m_mySavesScrollList.ActualPosition = 0;
    }

    public void ButtonMouseDown()
    {
        // Records the X position at press time so that a release can tell a tap from a drag.
        m_positionScrollList = m_mySavesScrollList.GetPositionX();
    }

    private bool DidntMove()
    {
        // True only when the position changed by strictly less than 10 either way: a shift of 9
        // counts as a tap, a shift of 10 does not.
        return ((m_positionScrollList - m_mySavesScrollList.GetPositionX() > -PortalHelper.didntMoveSensibility) &&
                (m_positionScrollList - m_mySavesScrollList.GetPositionX() < PortalHelper.didntMoveSensibility));
    }

    public void SavePanelMouseUp(int position)
    {
        // Taps are ignored while the list was dragged or the hide fade is running.
        if (DidntMove() && !m_animationIsRunning)
        {
            if (m_mySavesScrollList.ActualPosition != position)
            {
                m_mySavesScrollList.setPosition(position);
            }
        }
    }

    public override void StageUp()
    {
        foreach (MySavePanel panel in m_mySavePanels)
        {
            panel.StageUp();
        }
    }

    private EmptySavePanel m_emptySavePanel;
    private CabochonScrollList m_mySavesScrollList;
    private float m_positionScrollList;

    private string[] m_mySaveList;
    private List<MySavePanel> m_mySavePanels = new List<MySavePanel>();
}
