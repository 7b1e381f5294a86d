/*
 * Builds and fills an in-game panel showing one air unit's name, flags, ground-attack and bombing
 * values, turns between flights, main equipment and a scrollable history text. Load builds the
 * display tree once through CreateUI and keeps references to the children it later writes.
 * DisplayAirUnitDetails stores the unit, the calling page and the battle name, then Init fills
 * those references and ShowAnimation shows the panel. LateUpdate advances the history scroll list
 * only while the panel is visible. Closing hides the panel and asks the page it came from to
 * redisplay its stack, while the equipment button hands the unit to the material panel instead.
 */
using GameRules;
using UnityEngine;
using System.Collections.Generic;
using pumpkin.events;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tweener;

public class AirUnitDetailsPanel : GuiUniSWF
{
	/// <summary>
	/// Appended to the profile image name in Init, so a profile named "P" loads "P_128".
	/// </summary>
	private const string m_suffixeImg = "_128";
 
	private const string m_airUnitDetailsPanelClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:AirUnitDetailsPanel";
	private const string m_descriptionHistoClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:DescriptionHisto";

	/// <summary>
	/// These three are set together by DisplayAirUnitDetails and reused by Init,
	/// RedisplayAirUnitDetailsPanel, HideAirUnitDetails and MaterialButtonClick.
	/// </summary>
	private AirUnitLogic m_unitLogic;
	private UniSWFPageId m_fromPageId;
	private string m_battleName;

	private MovieClip m_closeButton;
	private TextField m_unitNameLine1;
	private TextField m_unitNameLine2;
	private ImgContainer m_unitLogoImg;
	private ImgContainer m_unitCountryImg;
	private MovieClip m_groundAttackLine;
	private MovieClip m_bombingLine;
	private TextField m_noAvailableValue;

	private MovieClip m_histoMovieClip;
	/// <summary>
	/// Created once in CreateUI and re-added to the history scroll list on every Init, with only
	/// its text replaced.
	/// </summary>
	private WBMovieClipOptimized m_descriptionHistoMovieClip;
	/// <summary>
	/// A new instance is created on every Init, so Unload releases only the most recent one.
	/// </summary>
	private WBMovieClipOptimized m_bottomMarge;
	private TextField m_histoTitle;

	private MovieClip m_materialButton;
	private TextField m_histoUnitName;
	private TextField m_histoDescription;
	private ImgContainer m_unitImg;
	private BarScrollList m_scrollListHisto;
	/// <summary>
	/// The faction's light color for the current unit, used to tint both stat highlight clips.
	/// </summary>
	private Color m_color;

	public AirUnitDetailsPanel() : base()
	{
      
	}
	
    public override UniSWFPageId GetUniSWFPageId()
    {
        return UniSWFPageId.AirUnitDetailsPanel;
    }

    /// <summary>
    /// The display tree and every child reference must exist before the base load runs.
    /// </summary>
    public override void Load()
    {
        CreateUI();
        base.Load();
    }
	
	/// <summary>
	/// Releases the history description clip and the latest bottom margin clip, both of which are
	/// built outside the root clip.
	/// </summary>
	public override void Unload()
	{
		UnloadMovieClip(m_descriptionHistoMovieClip);
		UnloadMovieClip(m_bottomMarge);
    }

	public void CreateUI()
	{
		// The root is added to the GUI at this page's depth but stays hidden until a unit is
		// displayed.
		m_root = new WBMovieClipOptimized(m_airUnitDetailsPanelClipName);

        GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.AirUnitDetailsPanel, false);
		m_root.visible = false;

		// Frame 1 is the button's idle look. MouseDown switches it to frame 2, and Click restores
		// frame 1 before hiding the panel.
		m_closeButton = m_root.getChildByName("closeButton") as MovieClip;
		m_closeButton.gotoAndStop(1);
		m_closeButton.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeButton.addEventListener(MouseEvent.CLICK, CloseButtonClick);
		m_root.getChildByName<TextField>("countryLegend").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT001").ToUpper();
		m_unitNameLine1 = m_root.getChildByName("unitNameLine1") as TextField;
		m_unitNameLine2 = m_root.getChildByName("unitNameLine2") as TextField;
		m_unitLogoImg = new ImgContainer(m_root.getChildByName("unitFlag") as MovieClip);
		m_unitCountryImg = new ImgContainer(m_root.getChildByName("countryFlag") as MovieClip);
		(m_root.getChildByName("statsTitle") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT033");
		(m_root.getChildByName("groundAttackLine").getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP061");
		// The stat line clips are kept so Init can write each unit's values and tint their
		// highlights.
		m_groundAttackLine = m_root.getChildByName("groundAttackLine") as MovieClip;
		(m_root.getChildByName("bombingLine").getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP062");
		m_bombingLine = m_root.getChildByName("bombingLine") as MovieClip;
		(m_root.getChildByName("noAvailableLine").getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRATBP064");
		m_noAvailableValue = m_root.getChildByName("noAvailableLine").getChildByName("value") as TextField;
		// The description clip is built on its own rather than found under the root, because it
		// becomes an item of the history scroll list.
		m_descriptionHistoMovieClip = new WBMovieClipOptimized(m_descriptionHistoClipName);
		m_histoDescription = m_descriptionHistoMovieClip.getChildByName("description") as TextField;
		m_histoMovieClip = m_root.getChildByName("histoTab") as MovieClip;
		(m_histoMovieClip.getChildByName("title") as TextField).text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT034");
		m_materialButton = m_histoMovieClip.getChildByName("material") as MovieClip;
		m_materialButton.addEventListener(MouseEvent.CLICK, MaterialButtonClick);
		m_unitImg = new ImgContainer(m_materialButton.getChildByName<MovieClip>("img"));
		MovieClip scrollListHistoMovieClip = m_histoMovieClip.getChildByName("scrollListHisto") as MovieClip;
		// The scroll list is driven by the list and bar clips found inside the history tab.
		m_scrollListHisto = new BarScrollList(scrollListHistoMovieClip.getChildByName<MovieClip>("scrollList"), scrollListHistoMovieClip.getChildByName<MovieClip>("scrollBar"), 3, ScrollList.ScrollListDirection.None);
	}

	public void Init()
	{
		// Init needs m_unitLogic and m_battleName set by DisplayAirUnitDetails; with no unit
		// stored, this line dereferences null.
		string unitName = LocalstringManager.Instance.GetLocalstring(m_unitLogic.GetNameLocalId());

        // A "/" in the localized name splits it over two lines, e.g. "Fighter Group/12th Wing"
        // gives "Fighter Group" and "12th Wing". Without a "/", the whole name goes on the first
        // line and the second line is emptied.
        if (unitName.IndexOf("/") >= 0)
        {
			m_unitNameLine1.text = unitName.Remove(unitName.IndexOf("/"));
			m_unitNameLine2.text = unitName.Substring(unitName.IndexOf("/")+1);
        }
        else
        {
			m_unitNameLine1.text = unitName;
			m_unitNameLine2.text = "";
        }
		// Flag images are looked up under the battle's folder, so battle "B" gives the path
		// "B/UniSWF/UnitFlag/".
		m_unitLogoImg.AddImage(m_battleName + "/UniSWF/UnitFlag/", m_unitLogic.GetUnitFlagName(m_unitLogic.AirUnitData), true);
		m_unitCountryImg.AddImage(m_battleName + "/UniSWF/UnitFlag/", m_unitLogic.GetUnitCountryFlagName(m_unitLogic.AirUnitData), true);
        // The color array is read as RGBA from indices 0 to 3, so it must hold at least four
        // entries.
        float[] faction = m_unitLogic.ScenarioLogic.GetFactionLightColor(m_unitLogic.Faction);
        m_color = new Color(faction[0], faction[1], faction[2], faction[3]);
		(m_groundAttackLine.getChildByName("value") as TextField).text = m_unitLogic.GetGroundAttack().ToString();
		(m_groundAttackLine.getChildByName("highlight") as MovieClip).colorTransform = m_color;
		(m_bombingLine.getChildByName("value") as TextField).text = m_unitLogic.GetBombingValue().ToString();
		(m_bombingLine.getChildByName("highlight") as MovieClip).colorTransform = m_color;
		m_noAvailableValue.text = m_unitLogic.GetNumberOfTurnBetweenFlight(m_unitLogic.AirUnitData).ToString();
		(m_materialButton.getChildByName("text") as TextField).text = LocalstringManager.Instance.GetLocalstring(m_unitLogic.GetMainEquipmentLocalId(m_unitLogic.AirUnitData)).ToUpper();
		m_unitImg.AddImage(m_battleName + "/UniSWF/UnitProfile/", m_unitLogic.Get2DProfileName(false) + m_suffixeImg, true);
		// Clearing first keeps repeated displays from stacking the description and margin items
		// again.
		m_scrollListHisto.Clear();

		m_histoDescription.text = LocalstringManager.Instance.GetLocalstring(m_unitLogic.GetUnitDescriptionLocalId(m_unitLogic.AirUnitData));
		// The description is followed by a transparent, 5-high margin clip that acts as a spacer
		// below the text in the list.
		m_scrollListHisto.AddItem(m_descriptionHistoMovieClip, 0, ScrollList.ScrollListDirection.Vertical);
		m_bottomMarge = new WBMovieClipOptimized("Swf/Ingame/IngameUnitDetailsPanel.swf:BottomMarge");
		m_bottomMarge.alpha = 0;
		m_bottomMarge.height = 5;
		m_scrollListHisto.AddItem(m_bottomMarge, 0, ScrollList.ScrollListDirection.Vertical);
	}

    /// <summary>
    /// Updates the scroll list only after CreateUI has run and while the panel is shown.
    /// </summary>
    public void LateUpdate()
    {
        if (m_root != null)
        {
            if (m_root.visible)
            {
                if (m_scrollListHisto != null)
                {
                    m_scrollListHisto.Update();
                }
            }
        }
    }

	/// <summary>
	/// Re-runs the full display with the unit and calling page stored by the last
	/// DisplayAirUnitDetails call.
	/// </summary>
	public void RedisplayAirUnitDetailsPanel()
	{
		DisplayAirUnitDetails(m_unitLogic, m_fromPageId);
	}

	public void DisplayAirUnitDetails(AirUnitLogic unitLogic, UniSWFPageId fromPageId)
	{
		m_unitLogic = unitLogic;
		m_fromPageId = fromPageId;
		// The current scenario's battle name becomes the root folder of every image path used in
		// Init.
		m_battleName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;
		Init();
        ShowAnimation();
        m_animationIsRunning = true;
	}

	public void HideAirUnitDetails()
	{
		HideAnimation();
        m_animationIsRunning = true;
		// Only these three calling pages are redisplayed. Any other origin just hides this panel.
		if (m_fromPageId == UniSWFPageId.UnitStackPanel)
		{
			UnitStackPanel unitStackPanel =(UnitStackPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitStackPanel);
			unitStackPanel.RedisplayUnitStack();
		}
		else if (m_fromPageId == UniSWFPageId.UnitCombatPanel)
		{
			UnitCombatPanel unitCombatPanel = (UnitCombatPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel);
			unitCombatPanel.RedisplayUnitStack();
		}
		else if (m_fromPageId == UniSWFPageId.UnitPursuitPanel)
		{
			UnitPursuitPanel unitPursuitPanel = (UnitPursuitPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitPursuitPanel);
			unitPursuitPanel.RedisplayUnitStack();
		}      
	}

    public override void ShowAnimation()
    {
		// With a stage height of 1080 and an offset of 20, y = 1080 - 670 - 20 = 390, so the
		// 670-high panel ends one offset above the stage bottom.
		float fullheight = 670;
		m_initialPosition.x = m_ingameScreenOffset;
		m_initialPosition.y = GetStage().stageHeight - fullheight - m_ingameScreenOffset;
        base.ShowAnimation();
    }

	public void CloseButtonMouseDown(CEvent mouseEvent)
	{
		m_closeButton.gotoAndStop(2);
	}

	public void CloseButtonClick(CEvent mouseEevent)
	{
        m_closeButton.gotoAndStop(1);
		HideAirUnitDetails();
	}

	/// <summary>
	/// The click is ignored until a unit has been displayed. Otherwise the panel hides and opens
	/// the material panel for this unit's data.
	/// </summary>
	public void MaterialButtonClick(CEvent mouseEvent)
	{
		if (m_unitLogic != null)
		{
            HideAnimation();
			UnitMaterialPanel page = (UnitMaterialPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitMaterialPanel);
			page.DisplayUnitMaterialPanel(m_unitLogic.AirUnitData, null, m_unitLogic, 1);
            GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
		}
    }
    
}
