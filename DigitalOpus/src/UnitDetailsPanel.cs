/*
 * Shows the details of one unit in a panel built from SWF clips. The panel has two pages side by
 * side that the player swipes between. The stats page has a vertical scroll list that is cleared
 * and refilled on every display: life and energy gauges, the status, the attack/defense table,
 * movement points, the supply table and info rows. The history page holds a description and up to
 * two equipment buttons. Load creates the root clip and then builds the reusable child clips once.
 * DisplayUnitDetailsPanel stores the unit, the stack logic and the calling page, fills every clip
 * from StackLogic and plays the show animation. LateUpdate lets only one list or the page swiper
 * move during a drag.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.net;
using pumpkin.swf;
using pumpkin.text;
using pumpkin.utils;
using GameRules;
using System;
using UnityEngine;
using Math = System.Math;

/// <summary>
/// Relies on GuiUniSWF for m_root, m_loaded, m_animationIsRunning, m_initialPosition,
/// m_ingameScreenOffset, GetStage and the show/hide animations used below.
/// </summary>
public class UnitDetailsPanel : GuiUniSWF
{	
	/// <summary>
	/// Appended to the equipment profile name when Init_infos_histo loads the image of either
	/// equipment button.
	/// </summary>
	private const string m_suffixeImg = "_128";
	
	// swf class names
	private const string m_unitDEtailsPanelClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:UnitDetailsPanel";
	/// <summary>
	/// Each of these linkage names is instantiated as its own clip in Create_stats and placed in
	/// the stats scroll list by Init_infos_stats; ValueLine is instantiated four times, for the
	/// used-movement, bonus, range and line-of-sight rows.
	/// </summary>
	private const string m_attackDefenseClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:AttackDefense";
	private const string m_movePointsClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:MovePoints";	
	private const string m_movePointsMeteoClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:MovePointsMeteo";
	private const string m_movePointsSupplyClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:MovePointsSupply";
	private const string m_valueLineClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:ValueLine";
	private const string m_supplyClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:Supply";
	private const string m_infosClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:Infos";
	private const string m_separatorClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:separator";
	private const string m_swapPagesButtonClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:SwapPagesButton";
	private const string m_descriptionHistoClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:DescriptionHisto";
	private const string m_histoTabClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:histoTab";
	private const string m_statsTabClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:statsTab";
	
	// model variables
	private UnitData m_unit;
	/// <summary>
	/// Set together with m_unit and m_fromPageId by DisplayUnitDetailsPanel; the Init_infos_*
	/// methods and the material buttons read them, so the panel must be displayed once before those
	/// run.
	/// </summary>
	private StackLogic m_stackLogic;
	/// <summary>
	/// Decides which calling page HidePanel asks to redisplay when the panel closes.
	/// </summary>
	private UniSWFPageId m_fromPageId;
	/// <summary>
	/// Prefix of the flag and equipment image paths, read from the current scenario on each
	/// display.
	/// </summary>
	private string m_battleName;
	
	// ui stuffs	
	private MovieClip m_commonClip;
	/// <summary>
	/// The two pages held by m_swapPages: the history page is added at an x offset equal to the
	/// stats page's source width, so it sits just right of the stats page.
	/// </summary>
	private WBMovieClipOptimized m_statsClip;
	private WBMovieClipOptimized m_histoClip;

	private MovieClip m_closeBtn;
	private MovieClip m_tabButtonStats;
	private MovieClip m_tabButtonHisto;
	private MovieClip m_material1_button;
	private MovieClip m_material2_button;
	private ImgContainer m_unitFlag;
	private ImgContainer m_countryFlag;
	private ImgContainer m_material1_img;
	private ImgContainer m_material2_img;
	
	/// <summary>
	/// These row clips are created once in Create_stats and re-added to m_scrollListStats on each
	/// display after the list has been cleared.
	/// </summary>
	private WBMovieClipOptimized m_attackDefense;
	private WBMovieClipOptimized m_movePoints;
	private WBMovieClipOptimized m_movePointsMeteo;
	private WBMovieClipOptimized m_movePointsSupply;
	private WBMovieClipOptimized m_movePointsUsed;
	private WBMovieClipOptimized m_supply;
	private WBMovieClipOptimized m_infosTitle;
	private WBMovieClipOptimized m_infosBonus;
	private WBMovieClipOptimized m_infosRange;
	private WBMovieClipOptimized m_infosLineOfSight;
	private WBMovieClipOptimized m_descriptionHistoClip;
	private WBMovieClipOptimized m_bottomMarge;
	/// <summary>
	/// The two lists scroll vertically inside their pages, while m_swapPages scrolls horizontally
	/// between the pages.
	/// </summary>
	private BarScrollList m_scrollListStats;
	private BarScrollList m_scrollListHisto;
	private SwapPagesScrollList m_swapPages;

	/// <summary>
	/// Light faction colour of the displayed unit's stack, used for selection bars and active rows;
	/// the four fixed colours below are set once in Create_common.
	/// </summary>
	private Color m_color;
	private Color m_whiteColor;
	private Color m_blackColor;
	private Color m_greyColor;
	private Color m_lightGreyColor;	
	
	// move variable
	private bool m_moveYStats;
	/// <summary>
	/// Drag locks set in LateUpdate: a lock taken there clears the other two, and the locked axis
	/// stops the other scrollers from updating.
	/// </summary>
	private bool m_moveYHisto;
	private bool m_moveX;
	/// <summary>
	/// Scroll positions captured on every stage mouse-down; MoveYStats, MoveYHisto, MoveX and
	/// didntMove measure travel against them.
	/// </summary>
	private float m_positionYStats;
	private float m_positionYHisto;
	private float m_positionX;
	/// <summary>
	/// The first equipment button's x as laid out in the SWF, kept so the button can return there
	/// after being moved for a unit with one equipment.
	/// </summary>
	private float m_initialPositionMaterial;
	
	// Implements GuiActor virtual function's
	
	public UnitDetailsPanel()
    : base()
	{
	}

    /// <summary>
    /// Lets GUIManager.GetPage find this panel, the same way HidePanel finds the calling panels.
    /// </summary>
    public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.UnitDetailsPanel;
	}

    public override void Load()
	{
		// The root must exist and be added to the GUI layer before base.Load and Create, because
		// Create looks up children of m_root.
		m_root = new WBMovieClipOptimized(m_unitDEtailsPanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.UnitDetailsPanel);

        base.Load();

		Create();
	}
	
    public override void Unload()
	{
		// Removes the listeners registered in Create_common and Init_infos_histo before the child
		// clips are released.
		GetStage().removeEventListener(MouseEvent.MOUSE_UP, StageMouseUp);
		GetStage().removeEventListener(MouseEvent.MOUSE_DOWN, StageMouseDown);
		m_closeBtn.removeEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeBtn.removeEventListener(MouseEvent.CLICK, HideUnitDetailsPanel);
		m_material1_button.removeEventListener(MouseEvent.CLICK, Material1Click);
		m_material2_button.removeEventListener(MouseEvent.CLICK, Material2Click);
		
		// unload MovieClips
		UnloadMovieClip(m_statsClip);
		UnloadMovieClip(m_histoClip);
		UnloadMovieClip(m_attackDefense);
		UnloadMovieClip(m_movePoints);
		UnloadMovieClip(m_movePointsMeteo);
		UnloadMovieClip(m_movePointsSupply);
		UnloadMovieClip(m_movePointsUsed);
		UnloadMovieClip(m_supply);
		UnloadMovieClip(m_infosTitle);
		UnloadMovieClip(m_infosBonus);
		UnloadMovieClip(m_infosRange);
		UnloadMovieClip(m_infosLineOfSight);
		m_swapPages.Unload();
		
        base.Unload();
    }
	
	// end of implements GuiActor virtual functions
	
	
	private void Create()
	{		
		// Create_common must come first: it creates m_statsClip and m_histoClip, which
		// Create_stats and Create_histo then fill.
		Create_common();
		Create_stats();
		Create_histo();
	}
	
	private void Create_common()
	{
		// The fixed text and row colours used by every later display.
		m_whiteColor = new Color(1f, 1f, 1f, 1f);
		m_blackColor = new Color(0f, 0f, 0f, 1f);
		m_greyColor = new Color(0.6f, 0.6f, 0.6f, 1f);
		m_lightGreyColor = new Color(0.9f, 0.9f, 0.9f, 1f);
		
		m_commonClip = m_root.getChildByName("common") as MovieClip;
		
		m_closeBtn = m_commonClip.getChildByName("closeBtn") as MovieClip;
		// Frame 1 is the released look; CloseButtonMouseDown switches to frame 2 and StageMouseUp
		// restores frame 1.
		m_closeBtn.gotoAndStop(1);
			
		// traduction
		m_commonClip.getChildByName<TextField>("CountryLegend").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT001").ToUpper();
		m_commonClip.getChildByName<TextField>("QualityLegend").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT003").ToUpper();
	
		MovieClip unitFlagClip = m_commonClip.getChildByName("unitFlag") as MovieClip;
		MovieClip countryFlagClip = m_commonClip.getChildByName("countryFlag") as MovieClip;
		m_unitFlag = new ImgContainer(unitFlagClip, false);
		m_countryFlag = new ImgContainer(countryFlagClip, false);
		
		// other stuffs stats
		MovieClip tabClip = m_commonClip.getChildByName<MovieClip>("swapPages");
		m_swapPages = new SwapPagesScrollList(tabClip, m_swapPagesButtonClipName, 9, 2);
		
		m_statsClip = new WBMovieClipOptimized(m_statsTabClipName);
		m_swapPages.AddItem(m_statsClip, 0);
		m_histoClip = new WBMovieClipOptimized(m_histoTabClipName);
		// Offsetting the second page by the first page's width lays the two pages out horizontally
		// for swiping.
		m_swapPages.AddItem(m_histoClip, m_statsClip.srcWidth);

		// add events
		GetStage().addEventListener(MouseEvent.MOUSE_UP, StageMouseUp);
		GetStage().addEventListener(MouseEvent.MOUSE_DOWN, StageMouseDown);
		m_closeBtn.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeBtn.addEventListener(MouseEvent.CLICK, HideUnitDetailsPanel);
	}
	
	private void Create_stats()
	{
		// traduction		
		m_statsClip.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT033");
		m_statsClip.getChildByName<TextField>("lifePointsTitle").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT035").ToUpper();
		m_statsClip.getChildByName<MovieClip>("lifePointsBar").gotoAndStop(1);
		m_statsClip.getChildByName<TextField>("energyTitle").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT036").ToUpper();		
		m_statsClip.getChildByName<TextField>("statusTitle").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN002").ToUpper();
		m_statsClip.getChildByName<MovieClip>("statusBar").gotoAndStop(1);
		// The life-points warning is hidden here, and Init_infos_stats does not change it.
		m_statsClip.getChildByName("lifePointsBar").getChildByName<MovieClip>("statWarning").visible = false;

		// scroll bar
		MovieClip barScrolllist = m_statsClip.getChildByName("barScrollList") as MovieClip;
		m_scrollListStats = new BarScrollList(barScrolllist.getChildByName<MovieClip>("scrollList"), barScrolllist.getChildByName<MovieClip>("scrollBar"), 3);
		
		// attack, defense table
		m_attackDefense = new WBMovieClipOptimized(m_attackDefenseClipName);
		m_attackDefense.gotoAndStop(1);
		
		// traduction
		m_attackDefense.getChildByName<TextField>("attackTitle").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN003").ToUpper();
		m_attackDefense.getChildByName<TextField>("defenseTitle").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT039");

		// color
		m_attackDefense.getChildByName("status1").getChildByName<MovieClip>("statDynSmall").gotoAndStop(1);
		m_attackDefense.getChildByName("status2").getChildByName<MovieClip>("statDynSmall").gotoAndStop(2);
		m_attackDefense.getChildByName("status3").getChildByName<MovieClip>("statDynSmall").gotoAndStop(3);
		m_attackDefense.getChildByName("status4").getChildByName<MovieClip>("statDynSmall").gotoAndStop(4);

		// movement points
		m_movePoints = new WBMovieClipOptimized(m_movePointsClipName);
		m_movePoints.gotoAndStop(1);
		// traduction
		m_movePoints.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT040");
		
		// movement points meteo
		m_movePointsMeteo = new WBMovieClipOptimized(m_movePointsMeteoClipName);
		// traduction
		m_movePointsMeteo.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN004");
		
		// movement points supply
		m_movePointsSupply = new WBMovieClipOptimized(m_movePointsSupplyClipName);
		// traduction
		m_movePointsSupply.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN005");
		
		// movement points used
		m_movePointsUsed = new WBMovieClipOptimized(m_valueLineClipName);
		// traduction
		m_movePointsUsed.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT043");
		
		// supply
		m_supply = new WBMovieClipOptimized(m_supplyClipName);
		m_supply.gotoAndStop(1);
		// traduction
		m_supply.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN005").ToUpper();		
		// These are the default texts for supply rows above the current level; Init_infos_stats
		// swaps a row to its alternate string when the level reaches that row, and writes the
		// default back otherwise.
		m_supply.getChildByName<TextField>("state4").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT045");
		m_supply.getChildByName<TextField>("state3").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT047");
		m_supply.getChildByName<TextField>("state2").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT049");
		m_supply.getChildByName<TextField>("state1").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT051");
		m_supply.getChildByName<TextField>("state0").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT053");

		// infos
		m_infosTitle = new WBMovieClipOptimized(m_infosClipName);
		// traduction
		m_infosTitle.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT054");
		
		// The bonus, range and line-of-sight rows are separate instances of the ValueLine clip,
		// each with its own title.
		m_infosBonus = new WBMovieClipOptimized(m_valueLineClipName);
		// traduction
		m_infosBonus.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT055");
		m_infosRange = new WBMovieClipOptimized(m_valueLineClipName);
		// traduction
		m_infosRange.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT057");
		m_infosLineOfSight = new WBMovieClipOptimized(m_valueLineClipName);
		// traduction
		m_infosLineOfSight.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT058");
	}
		
	private void Create_histo()
	{
		// traduction
		m_histoClip.getChildByName<TextField>("title").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT034");
		
		m_material1_button = m_histoClip.getChildByName("material1") as MovieClip;
		m_material2_button = m_histoClip.getChildByName("material2") as MovieClip;
		m_material1_img = new ImgContainer(m_material1_button.getChildByName<MovieClip>("img"), false);
		m_material2_img = new ImgContainer(m_material2_button.getChildByName<MovieClip>("img"), false);
		// Captured before any display moves the button; see the single-equipment case in
		// Init_infos_histo.
		m_initialPositionMaterial = m_material1_button.x;
		
		// scroll bar
		MovieClip barScrolllist = m_histoClip.getChildByName("scrollListHisto") as MovieClip;
		m_scrollListHisto = new BarScrollList(barScrolllist.getChildByName<MovieClip>("scrollList"), barScrolllist.getChildByName<MovieClip>("scrollBar"), 3);
	}		
	
	private void Init_infos()
	{					
		// Common must run before stats, because the battery label in Init_infos_stats copies the
		// QualityValue text that Init_infos_common writes.
		Init_infos_common();
		Init_infos_stats();
		Init_infos_histo();
	}
	
	private void Init_infos_common()
	{
		float[] lightRGB = m_stackLogic.ScenarioLogic.GetFactionLightColor(m_stackLogic.GetStackFaction());
		// Reads the four returned values as red, green, blue and alpha.
		m_color = new Color(lightRGB[0], lightRGB[1], lightRGB[2], lightRGB[3]);
		// insigna
		// First try to get unit-specific insignia	
		string unitFlagName = m_stackLogic.GetUnitInsignia(m_unit);
		string countryFlagName = m_stackLogic.GetUnitFlagName(m_unit);

		// If null then use motherformation insignia instead
		if (unitFlagName == null)
		{
			unitFlagName = m_stackLogic.GetMotherFormationInsignia(m_unit);
		}
		
		// Both flag images load from folders under the current battle name.
		m_unitFlag.AddImage(m_battleName + "/UniSWF/UnitFlag/", unitFlagName, true);
		m_countryFlag.AddImage(m_battleName + "/UniSWF/CountryFlag/", countryFlagName, true);
		m_commonClip.getChildByName<TextField>("unitName").text = LocalstringManager.Instance.GetLocalstring(m_stackLogic.GetFullNameLocalId(m_unit)).ToUpper();
		string unitMotherFormationLocalId = m_stackLogic.GetUnitMotherFormationLocalId(m_unit);
		// Starts empty so that a null local id leaves the division name blank.
		string unitMotherFormationName = string.Empty;

		if(unitMotherFormationLocalId != null)
		{
			unitMotherFormationName = LocalstringManager.Instance.GetLocalstring(unitMotherFormationLocalId);
		}

		// Names of zero or one character are treated as missing, so a one-letter string also
		// blanks the field.
		if(unitMotherFormationName.Length > 1)
		{
			m_commonClip.getChildByName<TextField>("divisionName").text = unitMotherFormationName.ToUpper();
		}
		else
		{
			m_commonClip.getChildByName<TextField>("divisionName").text = string.Empty;
		}
		
		m_commonClip.getChildByName<TextField>("QualityValue").text = LocalstringManager.Instance.GetLocalstring(m_stackLogic.GetUnitQualityLocalstringId(m_unit)).ToUpper();
	}
	
	/// <summary>
	/// Refills the stats page for m_unit from StackLogic and rebuilds the order of its scroll list.
	/// </summary>
	private void Init_infos_stats()
	{
		// life points	
		float unitLifePoint = m_unit.CurrentLifePoint;
		float baseLifePoint = m_stackLogic.GetBaseLifePoints(m_unit);
		MovieClip lifePointsBar = m_statsClip.getChildByName("lifePointsBar").getChildByName<MovieClip>("statDyn");
		// Frames count down from full life at frame 1, so the frame is counted from the end. With
		// 10 frames, 7 of 10 life points gives 10 + 1 - 7 = frame 4.
		int currentIndex = lifePointsBar.getTotalFrames() + 1 - WBMath.Round(unitLifePoint * lifePointsBar.getTotalFrames() / baseLifePoint);
		
		lifePointsBar.gotoAndStop(currentIndex);
		lifePointsBar.colorTransform = m_lightGreyColor;
		
		m_statsClip.getChildByName<TextField>("lifePointsValue").text = unitLifePoint.ToString() + "/ " + baseLifePoint.ToString();

		// energy bar
		MovieClip battery = m_statsClip.getChildByName<MovieClip>("battery");
		MovieClip energyCursor = battery.getChildByName<MovieClip>("cursor");
		// Copies the quality text already written by Init_infos_common.
		battery.getChildByName<TextField>("text").text = m_commonClip.getChildByName<TextField>("QualityValue").text;
		MovieClip energyJauge = battery.getChildByName<MovieClip>("jauge");
		float energyJaugeWidth = energyJauge.srcWidth;
		// The gauge fill is the energy times the full height, cropped from the bottom. With
		// srcHeight 100 and energy 0.4, the clip rect starts at y 60 with height 40; a fill of
		// zero hides the gauge.
		float energyJaugeHeight = m_stackLogic.GetUnitEnergy(m_unit) * energyJauge.srcHeight;
		float x = 0;
		float y = energyJauge.srcHeight - energyJaugeHeight;
		energyJauge.clipRect = new Rect(x, y, energyJaugeWidth, energyJaugeHeight);
		energyJauge.visible = energyJaugeHeight > 0;        
		
		// energy cursor
		energyCursor.y = energyJauge.y + (1 - m_stackLogic.GetUnitEnergyThreshold(m_unit)) * energyJauge.srcHeight;
		
		// status
		int status = m_stackLogic.GetIntUnitStatus(m_unit);
		// A status of -1 is logged as an error. Every status-dependent frame jump and highlight
		// below is then skipped, so those clips keep their previous frame.
		if(status == -1)
		{
			UnityEngine.Debug.LogError("unit #" + m_unit.ExcelId + " : invalid or eliminated status");
		}
		if(status != -1)
		{
			// The status value serves directly as a frame number, here and for m_attackDefense.
			m_statsClip.getChildByName("statusBar").getChildByName<MovieClip>("statDyn").gotoAndStop(status);
		}
		m_statsClip.getChildByName("statusBar").getChildByName<MovieClip>("statDyn").colorTransform = m_color;
		
		// warning energy
		bool warning = m_stackLogic.GetUnitEnergy(m_unit) < m_stackLogic.GetUnitEnergyThreshold(m_unit);
		battery.getChildByName<MovieClip>("warning").visible = warning;
		m_statsClip.getChildByName("statusBar").getChildByName<MovieClip>("statWarning").visible = warning;

		// attack, defense table		
		m_scrollListStats.Clear();

		// selection line
		((MovieClip) m_attackDefense.getChildByName<MovieClip>("selection")).colorTransform = m_color;
		// go to right linne
		if(status != -1)
		{
			m_attackDefense.gotoAndStop(status);
		}
		// grey color for all rows except the current one
		((MovieClip) m_attackDefense.getChildByName("status1").getChildByName<MovieClip>("statDynSmall")).colorTransform = m_greyColor;
		((MovieClip) m_attackDefense.getChildByName("status2").getChildByName<MovieClip>("statDynSmall")).colorTransform = m_greyColor;
		((MovieClip) m_attackDefense.getChildByName("status3").getChildByName<MovieClip>("statDynSmall")).colorTransform = m_greyColor;
		((MovieClip) m_attackDefense.getChildByName("status4").getChildByName<MovieClip>("statDynSmall")).colorTransform = m_greyColor;
		// active current row
		if(status != -1)
		{
			((MovieClip) m_attackDefense.getChildByName("status" + status).getChildByName<MovieClip>("statDynSmall")).colorTransform = m_color;
		}
		
		// attack points			
		m_attackDefense.getChildByName<TextField>("attackValue1").text = m_stackLogic.GetUnitDesorganisedStatusAttack(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("attackValue1")).colorTransform = m_whiteColor;
		m_attackDefense.getChildByName<TextField>("attackValue2").text = m_stackLogic.GetUnitReducedStatusAttack(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("attackValue2")).colorTransform = m_whiteColor;
		m_attackDefense.getChildByName<TextField>("attackValue3").text = m_stackLogic.GetUnitOkStatusAttack(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("attackValue3")).colorTransform = m_whiteColor;
		// Text colours are reset to white before the current cell turns black just below. That
		// cell is counted from the end: with four frames, status 1 marks attackValue4 and status 4
		// marks attackValue1.
		m_attackDefense.getChildByName<TextField>("attackValue4").text = m_stackLogic.GetUnitFullStatusAttack(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("attackValue4")).colorTransform = m_whiteColor;
		// black color for the current row
		if(status != -1)
		{
			((TextField) m_attackDefense.getChildByName<TextField>("attackValue" + (m_attackDefense.getTotalFrames() + 1 - status))).colorTransform = m_blackColor;
		}
		
		// defense points
		m_attackDefense.getChildByName<TextField>("defenseValue1").text = m_stackLogic.GetUnitDesorganisedStatusDefense(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("defenseValue1")).colorTransform = m_whiteColor;
		// The current defense cell uses the same reversed mapping as the attack row.
		m_attackDefense.getChildByName<TextField>("defenseValue2").text = m_stackLogic.GetUnitReducedStatusDefense(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("defenseValue2")).colorTransform = m_whiteColor;
		m_attackDefense.getChildByName<TextField>("defenseValue3").text = m_stackLogic.GetUnitOkStatusDefense(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("defenseValue3")).colorTransform = m_whiteColor;
		m_attackDefense.getChildByName<TextField>("defenseValue4").text = m_stackLogic.GetUnitFullStatusDefense(m_unit).ToString();
		((TextField) m_attackDefense.getChildByName<TextField>("defenseValue4")).colorTransform = m_whiteColor;
		// black color for the current row
		if(status != -1)
		{
			((TextField) m_attackDefense.getChildByName<TextField>("defenseValue" + (m_attackDefense.getTotalFrames() + 1 - status))).colorTransform = m_blackColor;
		}
		
		// The order of the AddItem calls is the top-to-bottom order of rows in the stats list.
		m_scrollListStats.AddItem(m_attackDefense, 0, ScrollList.ScrollListDirection.Vertical);
		// A new separator clip is created each time the list is rebuilt.
		m_scrollListStats.AddItem(new WBMovieClipOptimized(m_separatorClipName), 0, ScrollList.ScrollListDirection.Vertical); 

		// movement points
		int baseMovementPoints = m_stackLogic.GetUnitBaseMovement(m_unit);
		// Movement is shown in half points on labels value0 to value12, which cover 0 to 6 points,
		// and the labels below the unit's base range are hidden. With a base of 4, the first 4
		// labels go unused.
		int baseNonUsableValue = (6 - baseMovementPoints) * 2;
		// Doubled to half-point units, so 2.5 movement points becomes 5.
		float currentMovementPoint = m_stackLogic.GetUnitCurrentMovement(m_unit, false) * 2;
		// True when the current movement is a whole number, that is, even in half points.
		bool nonUsable = ((currentMovementPoint % 2 == 0) ? (true) : (false));
		((MovieClip) m_movePoints.getChildByName<MovieClip>("selection")).colorTransform = m_color;
		// The frame is the current half points plus the unused labels plus 1. With a base of 4 and
		// 2.5 points this gives 5 + 4 + 1 = frame 10.
		m_movePoints.gotoAndStop((int) currentMovementPoint + baseNonUsableValue + 1);
		
		// init points values
		for(int i = 0; i < baseNonUsableValue; i++)
		{
			m_movePoints.getChildByName<TextField>("value" + i).visible = false;
		}
		float numericValue = 0;
		// Usable labels read 0, 0.5, 1 and so on, and odd ones start hidden so that only whole
		// numbers show. Because baseNonUsableValue is even, a label's index and its offset have
		// the same parity.
		for(int i = baseNonUsableValue; i <= 12; i++)
		{			
			TextField tmp = m_movePoints.getChildByName<TextField>("value" + i);
			tmp.visible = true;
			tmp.text = numericValue.ToString();
			
			numericValue += 0.5f;
			
			if(i%2 != 0)
			{
				tmp.visible = false;
			}
			// The current value is always shown in black, even when it is a half point.
			if(i - baseNonUsableValue == currentMovementPoint)
			{
				tmp.colorTransform = m_blackColor;
				tmp.visible = true;
			}
			else
			{
				tmp.colorTransform = m_whiteColor;
				if(nonUsable)
				{
					if(i%2 == 0)
					{
						tmp.visible = true;
					}
				}
				else
				{
					// For a half-point value the two nearest whole-number labels are hidden. With
					// a base of 4 and 2.5 points, value8 and value10 (2 and 3) disappear around
					// value9.
					if(i - baseNonUsableValue == currentMovementPoint - 1 || i - baseNonUsableValue == currentMovementPoint + 1)
					{
						tmp.visible = false;
					}
				}
			}				
		}

		m_scrollListStats.AddItem(m_movePoints, 0, ScrollList.ScrollListDirection.Vertical);
		
		
		// movement points meteo
		m_movePointsMeteo.getChildByName<TextField>("value").text = m_stackLogic.GetMovementLossByWeather(m_unit).ToString();
		
		// A new image container is made for the weather icon on each display, named from the
		// prefix and the scenario's current weather value.
		ImgContainer unitImage = new ImgContainer(m_movePointsMeteo.getChildByName<MovieClip>("icon"), false);
		unitImage.AddImage(m_stackLogic.ScenarioLogic.BattleName + "/UniSWF/PictosMeteo/",
			"IconeMeteo_" + m_stackLogic.ScenarioLogic.CurrentWeather,
			true);
		
		m_scrollListStats.AddItem(m_movePointsMeteo, 0, ScrollList.ScrollListDirection.Vertical);
		
		// movement points supply

		int supplyShrinked = m_stackLogic.GetSupplyIntDisplayedValue(m_unit);
		m_movePointsSupply.getChildByName<TextField>("supplyValue").text = supplyShrinked.ToString();
		m_movePointsSupply.getChildByName<TextField>("moveValue").text = m_stackLogic.GetMovementLossBySupply(m_unit).ToString();
		
		// -5 pour pallier un défaut de la swf avec le contour des textes
		m_scrollListStats.AddItem(m_movePointsSupply, -5, ScrollList.ScrollListDirection.Vertical);
		
		// movement points used
		m_movePointsUsed.getChildByName<TextField>("value").text = m_stackLogic.GetUsedMovementPoints(m_unit).ToString();
		// -5 pour pallier un défaut de la swf avec le contour des textes
		m_scrollListStats.AddItem(m_movePointsUsed, -5, ScrollList.ScrollListDirection.Vertical);
		
		// barre de séparation
		m_scrollListStats.AddItem(new WBMovieClipOptimized(m_separatorClipName), 0, ScrollList.ScrollListDirection.Vertical);

		// supply
		// go to right linne
		m_supply.gotoAndStop(supplyShrinked + 1);
		// selection line
		((MovieClip) m_supply.getChildByName<MovieClip>("selection")).colorTransform = m_color;
		// init all the colors to white
		((TextField) m_supply.getChildByName<TextField>("value0")).colorTransform = m_whiteColor;
		((TextField) m_supply.getChildByName<TextField>("value1")).colorTransform = m_whiteColor;
		((TextField) m_supply.getChildByName<TextField>("value2")).colorTransform = m_whiteColor;
		((TextField) m_supply.getChildByName<TextField>("value3")).colorTransform = m_whiteColor;
		((TextField) m_supply.getChildByName<TextField>("value4")).colorTransform = m_whiteColor;
		// init the color to black for the current value
		((TextField) m_supply.getChildByName<TextField>("value" + supplyShrinked)).colorTransform = m_blackColor;
		// set text
		if(supplyShrinked == 4)
		{
			((TextField) m_supply.getChildByName<TextField>("state4")).colorTransform = m_color;
		}
		else
		{
			((TextField) m_supply.getChildByName<TextField>("state4")).colorTransform = m_greyColor;
		}
		// Each state row k from 0 to 3 gets its alternate text and the faction colour when the
		// level is at most k, and otherwise its default text in grey; state4 only changes colour.
		// At level 2, state2 and state3 are highlighted, while state0, state1 and state4 are grey.
		if(supplyShrinked <= 3)
		{
			m_supply.getChildByName<TextField>("state3").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT046");
			((TextField) m_supply.getChildByName<TextField>("state3")).colorTransform = m_color;
		}
		else
		{
			m_supply.getChildByName<TextField>("state3").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT047");
			((TextField) m_supply.getChildByName<TextField>("state3")).colorTransform = m_greyColor;
		}
		if(supplyShrinked <= 2)
		{
			m_supply.getChildByName<TextField>("state2").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT048");
			((TextField) m_supply.getChildByName<TextField>("state2")).colorTransform = m_color;
		}
		else
		{
			m_supply.getChildByName<TextField>("state2").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT049");
			((TextField) m_supply.getChildByName<TextField>("state2")).colorTransform = m_greyColor;
		}
		if(supplyShrinked <= 1)
		{
			m_supply.getChildByName<TextField>("state1").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT050");
			((TextField) m_supply.getChildByName<TextField>("state1")).colorTransform = m_color;
		}
		else
		{
			m_supply.getChildByName<TextField>("state1").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT051");
			((TextField) m_supply.getChildByName<TextField>("state1")).colorTransform = m_greyColor;
		}
		if(supplyShrinked <= 0)
		{
			m_supply.getChildByName<TextField>("state0").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT052");
			((TextField) m_supply.getChildByName<TextField>("state0")).colorTransform = m_color;
		}
		else
		{
			m_supply.getChildByName<TextField>("state0").text = LocalstringManager.Instance.GetLocalstring("WB000TRAUMT053");
			((TextField) m_supply.getChildByName<TextField>("state0")).colorTransform = m_greyColor;
		}
		
		m_scrollListStats.AddItem(m_supply, 0, ScrollList.ScrollListDirection.Vertical);
	
		// barre de séparation
		m_scrollListStats.AddItem(new WBMovieClipOptimized(m_separatorClipName), 0, ScrollList.ScrollListDirection.Vertical); 
		
		// infos
		// title
		m_scrollListStats.AddItem(m_infosTitle, 0, ScrollList.ScrollListDirection.Vertical);
		// The bonus row is added only when a modifier exists. It names a column or line shift with
		// a + value, or shows "-" for any other impact.
		CombatModifier bonus = m_stackLogic.GetUnitCommanderOrBonusModifier(m_unit);
		// bonus	
		if(bonus != null)
		{
			if(bonus.m_impact == CombatModifierImpact.Column)
			{
				m_infosBonus.getChildByName<TextField>("value").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN006") + " +" + bonus.m_value;
			}
			else if(bonus.m_impact == CombatModifierImpact.Line)
			{
				m_infosBonus.getChildByName<TextField>("value").text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN007") + " +" + bonus.m_value;
			}
			else
			{
				m_infosBonus.getChildByName<TextField>("value").text = "-";
			}
			m_scrollListStats.AddItem(m_infosBonus, 0, ScrollList.ScrollListDirection.Vertical);
		}
		// range
		m_infosRange.getChildByName<TextField>("value").text = m_stackLogic.GetUnitAttackRange(m_unit).ToString();
		// The range and line-of-sight rows are always added, after the optional bonus row.
		m_scrollListStats.AddItem(m_infosRange, 0, ScrollList.ScrollListDirection.Vertical);
		// line of sight
		m_infosLineOfSight.getChildByName<TextField>("value").text = m_stackLogic.GetUnitDistanceOfSight(m_unit).ToString();
		// -5 pour pallier un défaut de la swf avec le contour des textes
		m_scrollListStats.AddItem(m_infosLineOfSight, -5, ScrollList.ScrollListDirection.Vertical);
	}
	
	private void Init_infos_histo()
	{			
		// The button listeners are registered here rather than in Create_histo; Unload removes
		// them.
		m_material1_button.addEventListener(MouseEvent.CLICK, Material1Click);
		m_material2_button.addEventListener(MouseEvent.CLICK, Material2Click);
		
		string unitDescriptionId = m_stackLogic.GetUnitDescriptionLocalId(m_unit); 
		string mainEquipmentId1 = m_stackLogic.GetMainEquipmentLocalId(m_unit, 1);
		string mainEquipmentId2 = m_stackLogic.GetMainEquipmentLocalId(m_unit, 2);
		string equipment2DProfileName1 = m_stackLogic.Get2DProfileName(m_unit, 1, true);
		string equipment2DProfileName2 = m_stackLogic.Get2DProfileName(m_unit, 2, true);
		
		// The history list is rebuilt like the stats list, with a new description clip each time.
		m_scrollListHisto.Clear();
		m_descriptionHistoClip = new WBMovieClipOptimized(m_descriptionHistoClipName);
		m_descriptionHistoClip.getChildByName<TextField>("description").text = LocalstringManager.Instance.GetLocalstring(unitDescriptionId);
		m_scrollListHisto.AddItem(m_descriptionHistoClip, 0, ScrollList.ScrollListDirection.Vertical);		
		
		// An invisible spacer 5 high below the description, giving the list a bottom margin.
		m_bottomMarge = new WBMovieClipOptimized("Swf/Ingame/IngameUnitDetailsPanel.swf:BottomMarge");
		((MovieClip) m_bottomMarge).alpha = 0;
		((MovieClip) m_bottomMarge).height = 5;
		m_scrollListHisto.AddItem(m_bottomMarge, 0, ScrollList.ScrollListDirection.Vertical);

		m_material1_button.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring(mainEquipmentId1).ToUpper();

		// A profile name of "0" means no image is requested for that button.
		if(equipment2DProfileName1 != "0")
			m_material1_img.AddImage(m_battleName + "/UniSWF/UnitProfile/", equipment2DProfileName1 + m_suffixeImg, true);
		
		// A null second equipment id hides the second button and shifts the first one right;
		// otherwise the first button goes back to its layout position.
		if(mainEquipmentId2 != null)
		{
			m_material2_button.getChildByName<TextField>("text").text = LocalstringManager.Instance.GetLocalstring(mainEquipmentId2).ToUpper();
		
			if(equipment2DProfileName2 != "0")
				m_material2_img.AddImage(m_battleName + "/UniSWF/UnitProfile/", equipment2DProfileName2 + m_suffixeImg, true);

			m_material2_button.visible = true;
			m_material1_button.x = m_initialPositionMaterial;
		}
		else
		{
			m_material2_button.visible = false;
			// Example: an initial x of 100 and a width of 80 give 1.5 × 100 + 40 = 190.
			m_material1_button.x = (1.5f * m_initialPositionMaterial) + (m_material1_button.width / 2);
		}
	}
	
	// Implements ScrollList
	
	public void LateUpdate()
	{
		// Nothing scrolls while the panel is not loaded or is hidden.
		if(!m_loaded || !m_root.visible)
		{
			return;
		}
		
		if(m_scrollListStats != null)
		{
			if(m_scrollListStats.ScrollListClicked)
			{
				// The stats list takes the lock once its vertical travel since mouse-down is more
				// than 1 greater than the horizontal travel.
				if(MoveYStats() - MoveX() > 1)
				{
					m_moveYStats = true;
					m_moveYHisto = false;
					m_moveX = false;
				}
			}
			else
			{
				m_moveYStats = false;
			}
			// The stats list is frozen while a horizontal page swipe holds the lock.
			if(!m_moveX)
			{
				m_scrollListStats.Update();
			}
		}
		
		if(m_scrollListHisto != null)
		{
			if(m_scrollListHisto.ScrollListClicked)
			{
				// The history list takes the lock by the same rule, compared against horizontal
				// travel.
				if(MoveYHisto() - MoveX() > 1)
				{
					m_moveYHisto = true;
					m_moveYStats = false;
					m_moveX = false;
				}
			}
			else
			{
				m_moveYHisto = false;
			}
			if(!m_moveX)
			{
				m_scrollListHisto.Update();
			}
		}		
		
		if(m_swapPages != null)
		{
			if(m_swapPages.ScrollListClicked)
			{
				// A page swipe needs horizontal travel more than 1 beyond the travel of both
				// vertical lists.
				if(MoveX() - MoveYStats() > 1 && MoveX() - MoveYHisto() > 1)
				{
					m_moveX = true;
					m_moveYStats = false;
					m_moveYHisto = false;
				}
			}
			else
			{
				m_moveX = false;
			}
			// The page swiper is frozen while either vertical list holds the lock.
			if(!m_moveYStats && !m_moveYHisto)
			{
				m_swapPages.Update();
			}
		}
	}	
	
	// events
	
	private void StageMouseUp(CEvent mouseEvent)
	{		
		// Any release restores the close button and clears the stats and horizontal locks.
		m_closeBtn.gotoAndStop(1);
		m_moveX = false;
		m_moveYStats = false;
	}
	
	private void StageMouseDown(CEvent mouseEvent)
	{
		// These are the baselines for every travel measurement. The lists must already exist,
		// which holds once Load has run Create.
		m_positionYStats = m_scrollListStats.GetPositionY();
		m_positionYHisto = m_scrollListHisto.GetPositionY();
		m_positionX = m_swapPages.GetPositionX();
	}	
	
	private void CloseButtonMouseDown(CEvent mouseEvent)
	{
		m_closeBtn.gotoAndStop(2);
	}
	
	private float MoveYStats()
	{
		// Absolute travel since mouse-down, so the direction of the drag does not matter.
		return System.Math.Abs(m_positionYStats - m_scrollListStats.GetPositionY());
	}

	private float MoveYHisto()
	{
		return System.Math.Abs(m_positionYHisto - m_scrollListHisto.GetPositionY());
	}

	private float MoveX()
	{
		return System.Math.Abs(m_positionX - m_swapPages.GetPositionX());
	}

	private void Material1Click(CEvent mouseEvent)
	{
		// Acts only on a tap. didntMove rejects presses that swiped the pages, and a running
		// animation or a missing unit also blocks the action. This panel hides before the
		// equipment panel opens on the first equipment.
		if(m_stackLogic != null && m_unit != null && didntMove() && !m_animationIsRunning)
		{
			HideAnimation();			
			UnitMaterialPanel unitMaterialPanel = ((UnitMaterialPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitMaterialPanel));
			unitMaterialPanel.DisplayUnitMaterialPanel(m_unit, m_stackLogic, null, 1);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Open, 0);
		}
	}

	private void Material2Click(CEvent mouseEvent)
	{
		// Same as Material1Click, but opens the equipment panel on the second equipment.
		if(m_stackLogic != null && m_unit != null && didntMove() && !m_animationIsRunning)
		{
			HideAnimation();			
			UnitMaterialPanel unitMaterialPanel = ((UnitMaterialPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitMaterialPanel));
			unitMaterialPanel.DisplayUnitMaterialPanel(m_unit, m_stackLogic, null, 2);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Open, 0);
		}
	}
	
	private bool didntMove()
	{
		// True when the page swiper moved less than 10 either way since the last mouse-down; 9.5
		// counts as a tap and 10 does not.
		return ((m_positionX - m_swapPages.GetPositionX()) > -10 && (m_positionX - m_swapPages.GetPositionX()) < 10);
	}

	public void RedisplayUnitDetailsPanel()
	{
		// Rebuilds with the stored unit, stack logic and caller, keeping the page currently shown.
		DisplayUnitDetailsPanel(m_unit, m_stackLogic, m_fromPageId);
	}
	
	public void NewDisplayUnitDetailsPanel(UnitData unit, StackLogic stackLogic, UniSWFPageId fromPageId)
	{
		WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT028", false);
		// A new unit always opens on the stats page; RedisplayUnitDetailsPanel does not reset the
		// page.
		m_swapPages.ActualPosition = 0;
		DisplayUnitDetailsPanel(unit, stackLogic, fromPageId);
	}
	
	private void DisplayUnitDetailsPanel(UnitData unit, StackLogic stackLogic, UniSWFPageId fromPageId)
	{
		// All three values, plus the battle name, must be stored before Init_infos reads them.
		m_unit = unit;
		m_stackLogic = stackLogic;
		m_fromPageId = fromPageId;
		m_battleName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;
		
		// The content is filled before ShowAnimation, so the panel appears already populated.
		Init_infos();
		
		ShowAnimation();		
	}
	
	public override void ShowAnimation()
	{		
		int height = 670; // set the size ; perhaps later must be automatic relative to stack size
		m_initialPosition.x = m_ingameScreenOffset; 
		// Anchors the panel at the bottom-left inside the screen offset. With a stage height of
		// 1080 and an offset of 10, y = 1080 - 670 - 10 = 400.
		m_initialPosition.y = GetStage().stageHeight - height - m_ingameScreenOffset;
        base.ShowAnimation();
	}
	
	public void HideUnitDetailsPanel(CEvent mouseEvent)
	{
		// The close sound plays only for the button; calling HidePanel directly is silent.
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Close, 0);
		HidePanel();
	}
	
	public void HidePanel()
	{
		// Validates the tutorial started in NewDisplayUnitDetailsPanel.
		WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT028");
		HideAnimation();
		// Asks the page that opened the panel to redisplay itself; for any other caller nothing is
		// redisplayed.
		if(m_fromPageId == UniSWFPageId.UnitStackPanel)
		{
			UnitStackPanel unitStackPanel = ((UnitStackPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitStackPanel));
			unitStackPanel.RedisplayUnitStack();
		}		
		else if(m_fromPageId == UniSWFPageId.UnitCombatPanel)
		{
			UnitCombatPanel unitCombatPanel = ((UnitCombatPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel));
			unitCombatPanel.RedisplayUnitStack();
		}
		else if(m_fromPageId == UniSWFPageId.UnitPursuitPanel)
		{
			UnitPursuitPanel unitPursuitPanel = ((UnitPursuitPanel) GUIManager.Instance.GetPage(UniSWFPageId.UnitPursuitPanel));
			unitPursuitPanel.RedisplayUnitStack();
		}
        else if (m_fromPageId == UniSWFPageId.ReinforcementPanel)
        {
            ReinforcementPanel reinforcementPanel = ((ReinforcementPanel)GUIManager.Instance.GetPage(UniSWFPageId.ReinforcementPanel));
            reinforcementPanel.RedisplayReinforcementPanel();
        }

    }
}
