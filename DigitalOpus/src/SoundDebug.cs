/*
 * Builds a debug page that lists scenario units in a vertical scroll list. Load builds the movie
 * clip and list before calling the base Load. CreateUI walks unit codes 001 to 998 and reads the
 * parameter at index 7 of each from the scenario's parameter data. It skips codes whose value is
 * "0" or "SUPPLY" and adds a UnitLine for the rest. LateUpdate then drives the list's Update every
 * frame.
 */
using System;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

public class SoundDebug : GuiUniSWF
{
    private const string m_stackPanelClipName = "Swf/Debug/SoundDebug.swf:SoundDebug";
    private const string m_debugLine = "Swf/Debug/SoundDebug.swf:DebugLine";

    private ScrollList m_unitScrollList;

    public SoundDebug()
        : base()
    {
    }

    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.DebugSound;
    }

    public override void Load()
    {
        CreateUI();

        base.Load();

        m_root.visible = true;
    }

    private void CreateUI()
    {
        // Get the scenario parameter data
        ScenarioManager scenarioManager = WBGameSceneManager.GetSceneManager().m_scenarioManager;
        WBParametersData scenarioParameterData = scenarioManager.GetScenarioLogic().ParametersData;

        m_root = new WBMovieClipOptimized(m_stackPanelClipName);
        GetStage().addChild(m_root);
        m_root.visible = true;

        MovieClip scrollListRoot = m_root.getChildByName("ScrollList") as MovieClip;
        scrollListRoot.visible = true;
        m_unitScrollList = new ScrollList(scrollListRoot, ScrollList.ScrollListDirection.None);
        m_unitScrollList.Clear();

        // Les 998 unités
        for (int i = 1; i < 999; i++)
        {
            UnitLine ul = null;
            // The "000" format pads the number to three digits: i = 7 gives a code ending in 007,
            // and i = 998 one ending in 998.
            String unitCode = "WB002GRUNUM" + i.ToString("000");

            string nbrText = scenarioParameterData.GetParameterString(unitCode, 7);
            if (nbrText.Equals("0") || nbrText.Equals("SUPPLY"))
                continue;
            else
                ul = new UnitLine(m_debugLine, unitCode);

            m_unitScrollList.AddItem(ul, 0.0f, ScrollList.ScrollListDirection.Vertical);
        }
    }

    void LateUpdate()
    {
        // LateUpdate can run before Load has built the list, hence the null check.
        if (m_unitScrollList != null)
            m_unitScrollList.Update();
    }

}
