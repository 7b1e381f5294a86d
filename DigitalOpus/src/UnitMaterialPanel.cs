/*
 * Shows a detail panel for one piece of a unit's equipment, reading its data from either a ground
 * stack logic or an air unit logic. Load builds the root clip and wires the close button.
 * DisplayUnitMaterialPanel then fills the title, the profile image and one text field of info
 * lines, and puts that field into a bar scroll list that LateUpdate advances while the panel is
 * visible. Closing hides the panel and redisplays the ground or air details page, whichever logic
 * the last display call received.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System.Collections.Generic;
using GameRules;

public class UnitMaterialPanel : GuiUniSWF
{
	private const string m_unitMaterialClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:UnitMaterialPanel";
	private const string m_unitMaterialInfoLineClipName = "Swf/Ingame/IngameUnitDetailsPanel.swf:UnitMaterialInfoLine";
	/// <summary>
	/// Appended to the profile name to form the image name, so profile "X" loads "X_512".
	/// </summary>
	private const string m_suffixeImg = "_512";

	private const float m_defaultSpacing = 1.0f;

	// Unit Material Panel //
	private ImgContainer m_materialProfil;
	private BarScrollList m_materialScrollList;
	
	private StackLogic m_stackLogic;
	private AirUnitLogic m_airUnitLogic;

	private string m_battleName;	
	private MovieClip m_closeBtn;
	private WBMovieClipOptimized m_materialInfoLine;

	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.UnitMaterialPanel;
	}
	
	public override void Load()
	{
		//Root
		m_root = new WBMovieClipOptimized(m_unitMaterialClipName);
		
		// Close button
		m_closeBtn = m_root.getChildByName("closeBtn") as MovieClip;
		// Frame 1 is the idle look and frame 2 the pressed look; the stage mouse-up handler
		// restores frame 1 even when the release happens off the button.
		m_closeBtn.gotoAndStop(1);
		m_closeBtn.addEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeBtn.addEventListener(MouseEvent.CLICK, HideUnitMaterialPanel);
		GetStage().addEventListener(MouseEvent.MOUSE_UP, StageMouseUp);
		
		GUIManager.Instance.AddDisplayObject(m_root, 15, false);
		
		base.Load();
	}
	
	public override void Unload()
	{
		// These removals must mirror the listeners added in Load, or the stage keeps calling
		// StageMouseUp after the page is gone.
		m_closeBtn.removeEventListener(MouseEvent.MOUSE_DOWN, CloseButtonMouseDown);
		m_closeBtn.removeEventListener(MouseEvent.CLICK, HideUnitMaterialPanel);
		GetStage().removeEventListener(MouseEvent.MOUSE_UP, StageMouseUp);

		// The info line clip is created anew on each display, so only the last one is freed here.
		UnloadMovieClip(m_materialInfoLine);

		base.Unload();
	}

	// => Used this way to display movieclips as a list
	public void DisplayUnitMaterialPanel(UnitData unit, StackLogic stackLogic, AirUnitLogic airUnitLogic, int materialNumber)
	{
		// We show the panel before updating, to avoid flickering of last values
		ShowAnimation();

		m_stackLogic = stackLogic;
		m_airUnitLogic = airUnitLogic;

		m_battleName = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().BattleName;

		// For HorizontalToVerticalStatus
		bool is2DProfileHorizontal = false;

		// Infos
		string equipmentLocalId = "";
		string profileName = "";

		int equipmentYearOfCommissionning = 0;

		List<float> equipmentAllDataFirstPart = new List<float>(); 
		List<string> equipmentAllDataSecondPart = new List<string>();
		
		// StackLogic case
		if (stackLogic != null)
		{
			// When both logics are passed, the stack logic wins and the air logic is ignored for
			// every field.
			is2DProfileHorizontal = m_stackLogic.Is2DProfileHorizontal(unit, materialNumber);
			equipmentLocalId = m_stackLogic.GetMainEquipmentLocalId(unit, materialNumber);
			profileName = m_stackLogic.Get2DProfileName(unit, materialNumber, false);
			
			equipmentYearOfCommissionning = m_stackLogic.GetEquipmentYearOfCommissioning(unit, materialNumber);
			equipmentAllDataFirstPart = m_stackLogic.GetEquipmentAllDataFirstPart(unit, materialNumber, LocalstringManager.Instance.isUSMeasures());
			equipmentAllDataSecondPart = m_stackLogic.GetEquipmentAllDataSecondPart(unit, materialNumber);
		}
		// AirUnitLogic case
		else if (airUnitLogic != null)
		{
			is2DProfileHorizontal = m_airUnitLogic.Is2DProfileHorizontal(unit);
			equipmentLocalId = m_airUnitLogic.GetMainEquipmentLocalId(unit);
			profileName = m_airUnitLogic.Get2DProfileName(false);
			
			equipmentYearOfCommissionning = m_airUnitLogic.GetEquipmentYearOfCommissioning(unit);
			equipmentAllDataFirstPart = m_airUnitLogic.GetEquipmentAllDataFirstPart(unit, LocalstringManager.Instance.isUSMeasures());
			equipmentAllDataSecondPart = m_airUnitLogic.GetEquipmentAllDataSecondPart(unit);
		}

		// Horizontal or vertical position
		MovieClip unitMaterialZone = m_root.getChildByName("unitMaterialZone") as MovieClip;
		// Frame 1 lays the zone out for a horizontal profile and frame 2 for a vertical one, so
		// the children below must be looked up after this jump.
		unitMaterialZone.gotoAndStop(is2DProfileHorizontal ? 1 : 2);
		
		MovieClip unitMaterialContent = unitMaterialZone.getChildByName("unitMaterialContent") as MovieClip;
		MovieClip materialProfils = unitMaterialContent.getChildByName("materialProfil") as MovieClip;
		MovieClip materialScrollListClip = unitMaterialContent.getChildByName("materialScrollList") as MovieClip;
		MovieClip scrollListItems = materialScrollListClip.getChildByName("materialScrollList") as MovieClip;
		MovieClip scrollListBar = materialScrollListClip.getChildByName("materialScrollListBar") as MovieClip;
		
		TextField materialNameText = unitMaterialContent.getChildByName("materialName") as TextField;
		materialNameText.text = LocalstringManager.Instance.GetLocalstring(equipmentLocalId).ToUpper();
		
		
		m_materialProfil = new ImgContainer(materialProfils, false);
		// A profile name of "0" means no image, and the container stays empty.
		if (profileName != "0")
		{
			m_materialProfil.AddImage(m_battleName + "/UniSWF/UnitProfile/", profileName + m_suffixeImg, true, false, false, default(Color));	
		}
 
		m_materialScrollList = new BarScrollList(scrollListItems, scrollListBar, 3, ScrollList.ScrollListDirection.None);		
		m_materialScrollList.Clear();
		
		m_materialInfoLine = new WBMovieClipOptimized(m_unitMaterialInfoLineClipName);
		TextField infoLine = m_materialInfoLine.getChildByName("infoLine") as TextField;
		infoLine.text = string.Empty;
		
		// Reference
		string localStringRef = equipmentLocalId.Substring( 0, 5 ) + "TRAMET" + equipmentLocalId.Substring( 11, 3 ) ;
		AddInfoLine(LocalstringManager.Instance.GetLocalstring(localStringRef).ToUpper(), infoLine);
		AddInfoLineSpacing(infoLine);
		
		// Description
		string localStringDescription = equipmentLocalId.Substring( 0, 5 ) + "TRAMED" + equipmentLocalId.Substring( 11, 3 ) ;
		AddInfoLine(LocalstringManager.Instance.GetLocalstring(localStringDescription), infoLine);
		AddInfoLineSpacing(infoLine);


		// String ID
		string specId = "WB000TRAEMT";

		// Year of commissioning
		if (equipmentYearOfCommissionning >= 0)
		{
			// The year always uses entry 001, so the data lists below start numbering at 002.
			string localStringId = specId + "001";
			string lineToAdd = LocalstringManager.Instance.GetLocalstring(localStringId);
			AddInfoLine(LocalstringManager.Instance.replaceDByValue(lineToAdd, equipmentYearOfCommissionning.ToString()), infoLine);
		}
		
		// Each list entry consumes one localization number, whether or not it is shown, so entries
		// keep fixed ids: with three first-part values, they use 002 to 004 and the second part
		// starts at 005.
		int linePoint = 2;
		int numberOfLine = 0;
		foreach(float tmpValue in equipmentAllDataFirstPart) 
		{
			if(tmpValue > 0.0f)
			{
				string localStringId = specId + linePoint.ToString("000");
				string lineToAdd = LocalstringManager.Instance.GetLocalstring(localStringId);
				
				// Add a spacing before the first value of the group
				if (numberOfLine == 0)
					AddInfoLineSpacing(infoLine);
				
				// The format "0" rounds to a whole number, so 12.6 is shown as 13.
				AddInfoLine(LocalstringManager.Instance.replaceDByValue(lineToAdd, tmpValue.ToString("0")), infoLine);
			}			
			linePoint++;
			numberOfLine++;
		}
		
		foreach(string tmpValue in equipmentAllDataSecondPart) 
		{
			// Null and "0" both mean no value, and the line is skipped.
			if(tmpValue != null && tmpValue != "0")
			{
				string localStringId = specId + linePoint.ToString("000");
				string lineToAdd = LocalstringManager.Instance.GetLocalstring(localStringId);
					
				AddInfoLine(LocalstringManager.Instance.replaceDByValue(lineToAdd, tmpValue), infoLine);
				
			}		
			
			linePoint++;
		}

		// The single text field holding all lines is the only item added to the scroll list.
		m_materialScrollList.AddItem(m_materialInfoLine, 0.0f, ScrollList.ScrollListDirection.Vertical);
	}

	void LateUpdate()
	{
		if(!m_loaded || !m_root.visible)
		{
			return;
		}
		
		if (m_materialScrollList != null) {
			m_materialScrollList.Update();
		}
	}

	public void AddInfoLineSpacing(TextField textField)
	{
		textField.text += "\n";
	}
	
	public void AddInfoLine(string infoLineText, TextField textField)
	{
		// Strings of two characters or fewer are dropped, which also hides localization lookups
		// that return almost nothing.
		if (infoLineText.Length > 2) 
		{
			// Spec Adjustement
			textField.height = textField.height + (infoLineText.Length * 10);
			
			textField.text += infoLineText + "\n";
		}
	}

	private void CloseButtonMouseDown(CEvent mouseEvent)
	{
		m_closeBtn.gotoAndStop(2);
	}

	private void StageMouseUp(CEvent mouseEvent)
	{
		m_closeBtn.gotoAndStop(1);
	}

	public void HideUnitMaterialPanel(CEvent mouseEvent)
	{
		GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Close, 0.0f);
		HidePanel();
	}
	
	public void HidePanel()
	{
		HideAnimation();
		
		// StackLogic case
		if (m_stackLogic != null)
		{
			UnitDetailsPanel unitDetailsPanel = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
			unitDetailsPanel.RedisplayUnitDetailsPanel();
		}
		// AirUnitLogic case
		else if (m_airUnitLogic != null)
		{
			AirUnitDetailsPanel airUnitDetailsPanel = (AirUnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.AirUnitDetailsPanel);
			airUnitDetailsPanel.RedisplayAirUnitDetailsPanel();
		}
	}
	
	public override void ShowAnimation()
	{		
		float bottomMenuHeight = 670.0f;

		m_initialPosition.x = m_ingameScreenOffset;
		// Places the panel a fixed 670 above the bottom, less the screen offset: with a stage
		// height of 1080 and an offset of 20, y is 390.
		m_initialPosition.y = GetStage().stageHeight - bottomMenuHeight - m_ingameScreenOffset;

		base.ShowAnimation();
	}
}
