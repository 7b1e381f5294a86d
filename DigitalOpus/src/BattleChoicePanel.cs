/*
 * Builds and drives the battle selection screen: a horizontal strip of small cabochon panels and a
 * matching strip of detailed battle panels, one of each for battle indices 0 to 6, over two
 * backgrounds that cross-fade. CreateUI fills both strips, selects the first active battle and
 * wires the multiplayer, load and two save-slot controls; Load runs it before the base Load.
 * Clicking a cabochon switches to the detail strip and the battle background, and closing switches
 * back. LateUpdate keeps the hidden strip at the same position as the visible one. ButtonMouseDown
 * records both strip positions so the release handlers can ignore drags through didntMove, and
 * m_animationIsRunning blocks input while fades run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Hashtable = System.Collections.Hashtable;

using UnityEngine;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.tweener;
using pumpkin.display.Test;
using pumpkin.text;
using pumpkin.tools;

using pumpkin;
using WBClient;

/// <summary>
/// Permet d'afficher et de gérer la fenetre de choix des batailles
/// </summary>
public class BattleChoicePanel : GuiUniSWF
{
	private const string m_battleSelectionPanelClipName = "Swf/Portal/PortalBattleChoicePanel.swf:PortalBattleChoicePanel";
	private const string m_battlePanelClipName = "Swf/Portal/PortalBattleChoicePanel.swf:BattlePanel";
	private const string m_cabochonPanelClipName = "Swf/Portal/PortalBattleChoicePanel.swf:CabochonPanel";
	
	/// <summary>
	/// Detail strip whose ActualPosition is the battle index that PlayButtonMouseUp passes on and
	/// that the cabochon strip copies on close.
	/// </summary>
	private BattleScrollList m_detailScrollList;
	private CabochonScrollList m_cabochonScrollList;

	private ImgContainer m_imgBackgroundBattle;
	private ImgContainer m_imgBackgroundWB;


	/// <summary>
	/// Kept so Unload and StageUp can reach every panel; list order matches the battle index used
	/// to build each one.
	/// </summary>
	private List<BattlePanel> m_battlePanels = new List<BattlePanel>();
	private List<CabochonPanel> m_cabochonPanels = new List<CabochonPanel>();

	/// <summary>
	/// Strip X positions captured by ButtonMouseDown; didntMove compares against them, so a press
	/// must record them before the matching release handler runs.
	/// </summary>
	private float m_positionScrollListX;
	private float m_positionScrollListX2;

	private TwoStateButton m_multiplayerTwoStateButton;
	private TwoStateButton m_loadButtonTwoStateButton;

	/// <summary>
	/// Filled by InitializeSaveSlots with autosaves first, in the order GetLocalSaves returns them,
	/// then the newest other save; only indices 0 and 1 are read, by save slots 1 and 2.
	/// </summary>
	public List<string> m_saveSlotsSavePath = new List<string>();

	private MovieClip m_cabochonZone;

	/// <summary>
	/// Inset subtracted from both button positions in CreateUI.
	/// </summary>
	int m_offset=20;

    public BattleChoicePanel ()
	{
	}

	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.BattleChoicePanel;
	}

	/// <summary>
	/// The display tree is built before the base load runs.
	/// </summary>
	public override void Load ()
	{
		CreateUI();
		base.Load();
	}
	
	/// <summary>
	/// Releases every battle and cabochon panel, then empties both lists and both strips, so a
	/// later CreateUI starts from empty collections.
	/// </summary>
	public override void Unload ()
	{
		//Destroy each battlePanel
		foreach (BattlePanel _BattlePanel in m_battlePanels)
		{
			_BattlePanel.Unload();
		}
		m_battlePanels.Clear();
		m_detailScrollList.Clear();

		//Destroy each cabochon
		foreach (CabochonPanel _CabochonPanel in m_cabochonPanels)
		{
			_CabochonPanel.Unload();
		}
		m_cabochonPanels.Clear();
		m_cabochonScrollList.Clear();
	}

	private void CreateUI()
	{
		// The root starts hidden; ShowAnimation makes it visible.
		m_root = new WBMovieClipOptimized(m_battleSelectionPanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root,(int)UniSWFDepth.BattleChoicePanel,false);
		m_root.visible = false;

		m_positionScrollListX = 0;
		m_positionScrollListX2 = 0;

		//Get background
		m_root.getChildByName("imgBackgroundWB").x = -Math.Abs((GetStage().stageWidth-m_root.getChildByName("imgBackgroundWB").width)/2);
		// The X set just above centres the background: for a stage 1280 wide and an image 1600
		// wide, x = -|(1280 - 1600) / 2| = -160; Math.Abs keeps the offset negative even when the
		// image is narrower than the stage.
		m_imgBackgroundWB = new ImgContainer(m_root.getChildByName("imgBackgroundWB") as MovieClip, false);
		m_imgBackgroundWB.AddImage("WB000/WB000/","WarsAndBattles", true, false);

		m_imgBackgroundBattle = new ImgContainer(m_root.getChildByName("imgBackgroundBattle") as MovieClip, false);
		// Starts on battle index 0's folder and stays hidden until ShowBackgroundBattle fades it
		// in.
		GUIManager.Instance.LoadPictureAsBackground(m_imgBackgroundBattle, "WB000/" + PortalHelper.Instance.FullBattleNum(0) + "/", "background");
		GUIManager.Instance.ResizePanel(m_imgBackgroundBattle);

		m_imgBackgroundBattle.Root.visible = false;

		//Background and interaction zone is the same b/c of transition in cabochon-detail, so no problem about the history
		m_cabochonZone = m_root.getChildByName("cabochonZone") as MovieClip;

		m_multiplayerTwoStateButton = new GenericColoredTwoStateButton(m_cabochonZone.getChildByName("multiplayerButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Multiplayer_Icon", MultiplayerButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000PORMUL001").ToUpper(), "_medium");
		// Positions are computed in stage space and then shifted back by the zone's own offset,
		// since the button sits inside m_cabochonZone. Example: stage width 1280, button width
		// 200, zone x 40 gives x = 1280 - 200 - 40 + 8 - 20 = 1028.
		m_multiplayerTwoStateButton.Root.x = GetStage().stageWidth - m_multiplayerTwoStateButton.Root.width - m_cabochonZone.x + 8 -m_offset;
		m_multiplayerTwoStateButton.Root.y = GetStage().stageHeight - m_multiplayerTwoStateButton.Root.height - m_cabochonZone.y + 23 -m_offset;

		m_loadButtonTwoStateButton = new GenericColoredTwoStateButton(m_cabochonZone.getChildByName("loadButton") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Load_Icon", LoadButtonClick, PortalHelper.Instance.ValidateColor, LocalstringManager.Instance.GetLocalstring("WB000TRASYS028").ToUpper(), "_medium");
		m_loadButtonTwoStateButton.Root.x = 8 - m_offset;
		// Uses the multiplayer button's height so both buttons share one baseline.
		m_loadButtonTwoStateButton.Root.y = GetStage().stageHeight - m_multiplayerTwoStateButton.Root.height - m_cabochonZone.y + 23 -m_offset;

		TextField _TextField = m_cabochonZone.getChildByName("infoTitle") as TextField;
		_TextField.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN039");
		_TextField = m_cabochonZone.getChildByName("infoText") as TextField;
		string textLaunchMulti = LocalstringManager.Instance.GetLocalstring("WB000PORGEN066");
		// The localised text marks line breaks with the two characters "/n", turned here into real
		// newlines.
		textLaunchMulti = textLaunchMulti.Replace("/n", "\n");
		_TextField.text = textLaunchMulti;
		_TextField = m_cabochonZone.getChildByName("saveSubtitle1") as TextField;
		_TextField.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN040");
		_TextField = m_cabochonZone.getChildByName("saveSubtitle2") as TextField;
		_TextField.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN040");
		_TextField = m_cabochonZone.getChildByName("saveTitle") as TextField;
		_TextField.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN038");

		//Get detail scrollList
		MovieClip detailMovie = m_root.getChildByName("detailScrollList") as MovieClip;
		m_detailScrollList = new BattleScrollList(detailMovie, m_imgBackgroundBattle, ScrollList.ScrollListDirection.Horizontal, true);
		// Cleared before filling so the panels added below are its only items.
		m_detailScrollList.Clear();

		//Get config battle    
		BattlePanel _BattlePanel = null;
		m_battlePanels.Clear();
		// Seven battles, index 0 to 6. Each panel's colours come from a parameter row keyed by the
		// two-character index: columns 2 to 4 give the base colour and 5 to 7 the tint, each
		// divided by 255 to map byte values into Unity's 0..1 range (128 becomes about 0.502).
		for (int i = 0; i < 7; i++)
		{
			//Set background color
			float red         = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 2) / 255;
			float green       = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 3) / 255;
			float blue        = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 4) / 255;
			float redKey      = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 5) / 255;
			float greenKey    = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 6) / 255;
			float blueKey     = PortalHelper.Instance.ParametersData.GetParameterFloat("WB000PORBAS0"+PortalHelper.Instance.ConvertIntTo2Char(i), 7) / 255;

			Color color       = new Color (red, green, blue, 1);
			Color tintedColor = new Color (redKey, greenKey, blueKey, 1);

			// Inactive battles still get a panel; BattleActive(i) is passed along to it.
			_BattlePanel = new BattlePanel(m_battlePanelClipName,this, PortalHelper.Instance.FullBattleNum(i), PortalHelper.Instance.BattleActive(i), color, tintedColor);
			m_detailScrollList.AddItem(_BattlePanel, 0, ScrollList.ScrollListDirection.Horizontal);
			m_battlePanels.Add(_BattlePanel);
		}

		MovieClip _MovieClip = m_root.getChildByName("cabochonScrollList") as MovieClip;
		m_cabochonScrollList = new CabochonScrollList(_MovieClip, ScrollList.ScrollListDirection.Horizontal, true);
		m_cabochonScrollList.Clear();

		m_cabochonPanels.Clear();
		CabochonPanel _cabochonPanel = null;
		for (int i = 0; i < 7; i++)
		{
			// Each cabochon receives its index i along with the battle identifiers.
			_cabochonPanel = new CabochonPanel(m_cabochonPanelClipName,this, i, PortalHelper.Instance.FullBattleNum(i), PortalHelper.Instance.BattleActive(i), PortalHelper.Instance.ShortBattleNum(i, 2,3));
			m_cabochonScrollList.AddItem(_cabochonPanel, 0, ScrollList.ScrollListDirection.Horizontal);
			m_cabochonPanels.Add(_cabochonPanel);
		}

		m_detailScrollList.HideComplete();

		//Get the first battle unlocked
		int position = 0;
		// Finds the lowest active battle index; if none of the seven is active, position stays 0.
		// Example: flags false, false, true gives position 2.
		int j = 0;
		bool exit = false;
		while(!exit && j<7)
		{
			if (PortalHelper.Instance.BattleActive(j))
			{
				position = j;
				exit = true;
			}
			++j;
		}

		m_cabochonScrollList.setPosition(position);

		//Get local save names
		InitializeSaveSlots();

		//SaveSlot1
		MovieClip saveSlotInteractionZone1 =m_cabochonZone.getChildByName<MovieClip>("saveSlotInteractionZone1");
		// Alpha 0 hides the click areas; the listeners are attached to them below.
		saveSlotInteractionZone1.alpha=0;
		saveSlotInteractionZone1.addEventListener(MouseEvent.CLICK,SaveSlot1Click);
		MovieClip saveSlotInteractionZone2 =m_cabochonZone.getChildByName<MovieClip>("saveSlotInteractionZone2");
		saveSlotInteractionZone2.alpha=0;
		saveSlotInteractionZone2.addEventListener(MouseEvent.CLICK,SaveSlot2Click);
		// A slot with a path shows that save's battle icon. If the battle id can't be read, the
		// icon is hidden and the click listener removed. With no path the empty-slot icon is shown
		// and the listener stays, but SaveSlot1Click then does nothing.
		if(m_saveSlotsSavePath.Count>0 && m_saveSlotsSavePath[0]!=null)
		{
			MovieClip saveSlot1Movie = m_cabochonZone.getChildByName<MovieClip>("saveSlot1");
			ImgContainer saveSlot1 = new ImgContainer(saveSlot1Movie,false);
			string saveSlot1Battle = SaveManager.Instance.GetSaveBattleId(m_saveSlotsSavePath[0]);
			if(saveSlot1Battle!=null)
				saveSlot1.AddImage("WB000/WB000/SaveIcon/",saveSlot1Battle+"_BTN_Save",true,false);
			else
			{
				saveSlot1.Root.visible=false;
				saveSlotInteractionZone1.removeEventListener(MouseEvent.CLICK,SaveSlot1Click);
			}
		}
		else 
		{
			MovieClip saveSlot1Movie = m_cabochonZone.getChildByName<MovieClip>("saveSlot1");
			ImgContainer saveSlot1 = new ImgContainer(saveSlot1Movie,false);
			saveSlot1.AddImage("WB000/WB000/SaveIcon/","SaveSlot",true,false);
		}
		//SaveSlot2
		if(m_saveSlotsSavePath.Count>1 && m_saveSlotsSavePath[1]!=null)
		{
			MovieClip saveSlot2Movie = m_cabochonZone.getChildByName<MovieClip>("saveSlot2");
			ImgContainer saveSlot2 = new ImgContainer(saveSlot2Movie,false);
			string saveSlot2Battle = SaveManager.Instance.GetSaveBattleId(m_saveSlotsSavePath[1]);
			if(saveSlot2Battle!=null)
				saveSlot2.AddImage("WB000/WB000/SaveIcon/",saveSlot2Battle+"_BTN_Save",true,false);
			else
			{
				saveSlot2.Root.visible=false;
				saveSlotInteractionZone2.removeEventListener(MouseEvent.CLICK,SaveSlot2Click);
			}
		}
		else
		{
			MovieClip saveSlot2Movie = m_cabochonZone.getChildByName<MovieClip>("saveSlot2");
			ImgContainer saveSlot2 = new ImgContainer(saveSlot2Movie,false);
			saveSlot2.AddImage("WB000/WB000/SaveIcon/","SaveSlot",true,false);
		}

	}

	/// <summary>
	/// Rebuilds m_saveSlotsSavePath and writes each save's upper-cased file name, without
	/// extension, into the matching saveSubtitleN field. Autosaves keep their returned order; among
	/// the other saves only the most recently written one is kept, appended after them.
	/// </summary>
	public void InitializeSaveSlots()
	{
		//Get local save names
		string[] saveFileNames = SaveManager.Instance.GetLocalSaves();
		// new DateTime() equals DateTime.MinValue, so any real write time wins the first
		// comparison.
		DateTime currentDatetime = new DateTime();
		
		// Take all the local saves
		m_saveSlotsSavePath.Clear();
		string normalSave = null;
		foreach(string saveFileName in saveFileNames)
		{
			// AutoSaves :
			if(saveFileName.Contains("autosave"))
				m_saveSlotsSavePath.Add(saveFileName);
			else
			{
				// A save whose write time can't be read is skipped and can't become normalSave.
				try{
					DateTime saveFileNameTime = Directory.GetLastWriteTime(saveFileName);
					// Strict comparison: on equal times the earlier entry in the list is kept.
					if(saveFileNameTime > currentDatetime) 
					{
						currentDatetime = saveFileNameTime;
						normalSave = saveFileName;
					}   
				}
				catch (Exception)
				{}
			}
		}
		
		if(normalSave!=null)
			m_saveSlotsSavePath.Add(normalSave);
		
		// Starts at 1 to match the clip names. Example: paths "a_autosave.sav" and "b.sav" set
		// saveSubtitle1 to A_AUTOSAVE and saveSubtitle2 to B, and make saveSlot1 and saveSlot2
		// visible.
		int index=1;
		string saveSubtitleBaseText = "saveSubtitle";
		foreach(string saveSlot in m_saveSlotsSavePath)
		{
			//Display Name
			TextField saveSlotDisplayName = m_cabochonZone.getChildByName<TextField>(saveSubtitleBaseText+index);
			MovieClip saveSlotMovie = m_cabochonZone.getChildByName<MovieClip>("saveSlot"+index);
			if(saveSlotMovie!=null)
			{
				saveSlotMovie.visible=true;
			}
            string displayTextName = Path.GetFileNameWithoutExtension(saveSlot).ToUpper();
			if(saveSlotDisplayName!=null)
			{
                saveSlotDisplayName.text = displayTextName;
			}
			index++;
		}
	}
	/// <summary>
	/// Displaies the battle choice.
	/// </summary>
	public void DisplayBattleChoice(bool launchMusic = true)
	{
		if(launchMusic)
		{
			GUIManager.Instance.m_ambientSound.PlayMusic("WB000/Sound/ambient/", "Portal_MainTheme", true);
			GUIManager.Instance.m_ambientSound.SetState(AmbientSound.AmbientSoundState.Default);
		}

		HeadBarPanel _HeadBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
		_HeadBarPanel.activateRuturnButton(false);
		_HeadBarPanel.setCurrentPage(UniSWFPageId.BattleChoicePanel);

		InitializeSaveSlots();

		//Display battle choice
		ShowAnimation();

		m_detailScrollList.setPosition(m_cabochonScrollList.ActualPosition);
	}
		
	/// <summary>
	/// Hides the battle choice.
	/// </summary>
	public void HideBattleChoice()
	{
		m_animationIsRunning = true;
		//Hide battle choice
		HideAnimation();

		m_cabochonScrollList.setPosition(m_detailScrollList.ActualPosition);
	}
	
	/// <summary>
	/// While the page is visible, updates both strips and syncs them. The WB background stays
	/// visible in the cabochon view and is hidden by ShowCompleteBG after the switch to detail, so
	/// its visibility decides which strip leads.
	/// </summary>
	private void LateUpdate()
	{
		if (m_loaded && m_root.visible)
		{
			if(m_detailScrollList != null)
				m_detailScrollList.Update();
			if(m_cabochonScrollList != null)
				m_cabochonScrollList.Update();

			{
				if(m_imgBackgroundWB != null)
				{
					if(m_imgBackgroundWB.Root.visible)
						m_detailScrollList.setPosition(m_cabochonScrollList.ActualPosition);
					else
						m_cabochonScrollList.setPosition(m_detailScrollList.ActualPosition);
				}
			}
		}
	}
	
	/// <summary>
	/// No fade on show: the root appears at full opacity at once.
	/// </summary>
	public override void ShowAnimation()
	{
		m_root.visible = true;

		m_root.alpha = 1;
	}
	
	/// <summary>
	/// Fades the root from 1 to 0 over m_transitionTime; HideComplete runs when the tween ends.
	/// </summary>
	public override void HideAnimation()
	{
		m_root.alpha = 1;
		
		GUIManager.AddTween(m_root, new Hashtable() { {"time", m_transitionTime}, {"alpha", 0}, {"transition", "easeOutCubic"} }).OnComplete(HideComplete);
	}

	/// <summary>
	/// Hides the complete.
	/// </summary>
	public override void HideComplete()
	{
		base.HideComplete();
		m_animationIsRunning = false;
		GUIManager.Instance.UnloadPage(UniSWFPageId.PortalSplashScreen,true);
	}

	/// <summary>
	/// Meant for button press; stores both strip X positions for didntMove.
	/// </summary>
	public void ButtonMouseDown()
	{
		m_positionScrollListX = m_cabochonScrollList.GetPositionX();
		m_positionScrollListX2 = m_detailScrollList.GetPositionX();
	}

	/// <summary>
	/// True when both strips moved less than 10 units either way since ButtonMouseDown, telling a
	/// tap from a drag. Example: recorded 100 and now 93 gives a difference of 7, still a tap; now
	/// 88 gives 12, a drag.
	/// </summary>
	public bool didntMove()
	{
		return ( m_positionScrollListX - m_cabochonScrollList.GetPositionX() > -10 &&
				 m_positionScrollListX - m_cabochonScrollList.GetPositionX() <  10 &&
				 m_positionScrollListX2 - m_detailScrollList.GetPositionX() > -10 &&
				 m_positionScrollListX2 - m_detailScrollList.GetPositionX() <  10);
	}

	/// <summary>
	/// Displays the battle.
	/// </summary>
	public void CabochonMouseUp(int position)
	{
		if (didntMove() && !m_animationIsRunning)
		{
			m_cabochonScrollList.setPosition (position);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Open);
			m_detailScrollList.Display();
			ShowBackgroundBattle();
			m_cabochonScrollList.Hide();
			HideCabochonZone();
		}
	}

	/// <summary>
	/// Displays the battle.
	/// </summary>
	public void PlayButtonMouseUp()
	{
		if(didntMove() && !m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Validate);
			HideBattleChoice();
			ModeChoicePanel _ModeChoicePanel = (ModeChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.ModeChoicePanel);
			_ModeChoicePanel.DisplayModeChoice(PortalHelper.Instance.ShortBattleNum(m_detailScrollList.ActualPosition, 2,3), true);
		}
	}

	/// <summary>
	/// Hides the battle.
	/// </summary>
	public void CloseButtonMouseUp(bool forcedClosing = false)
	{
		if (didntMove() || forcedClosing)
		{
			if (!m_animationIsRunning && m_detailScrollList.isVisible())
			{
				GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Cancel);
				m_cabochonScrollList.ActualPosition = m_detailScrollList.ActualPosition;
				m_cabochonScrollList.Display();
				ShowCabochonZone();
				HideBackgroundBattle();
				m_detailScrollList.Hide();
			}
		}
	}

	//Show cabochon zone when we hide battle detail
	private void ShowCabochonZone()
	{
		m_cabochonZone.visible = true;
		m_cabochonZone.alpha = 0;
		
		GUIManager.AddTween(m_cabochonZone, new Hashtable() { {"time", m_transitionTime}, {"alpha", 1}, {"transition", "easeOutCubic"} });
	}

	//Hide cabochon zone when we show battle detail
	private void HideCabochonZone()
	{
		m_cabochonZone.alpha = 1;

        GUIManager.AddTween(m_cabochonZone, new Hashtable() { { "time", m_transitionTime }, { "alpha", 0 }, { "transition", "easeOutCubic" } }).OnComplete(HideCabochonZoneComplete);
	}

	//OnComplete on HideCabochonZone()
	private void HideCabochonZoneComplete()
	{
		m_cabochonZone.visible = false;
	}

	/// <summary>
	/// Continues only when the client is connected and logged in. It then sends the current profile
	/// grade, hides this page and opens the multiplayer choice page. Otherwise it asks the head bar
	/// to log in, if that page is returned.
	/// </summary>
	private void MultiplayerButtonClick(CEvent mouseEvent)
	{
		if(WBClientListener.Instance.Status==WBClientListener.ClientStatus.Connected&& WBPhotonClient.Instance.IsLogged)
		{
			WBPhotonClient.Instance.UpdateUserGrade(WBProfileManager.Instance.CurrentProfile.Grade);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			HideBattleChoice();
			PortalMulti_ChoicePanel _PortalMulti_ChoicePanel = (PortalMulti_ChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_ChoicePanel);
			_PortalMulti_ChoicePanel.DisplayChoicePanel();
		}
		else
		{
			HeadBarPanel _HeadBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
			if(_HeadBarPanel)
				_HeadBarPanel.TryLogIn();
		}
	}

	/// <summary>
	/// Forwards StageUp to every battle panel and to both zone buttons.
	/// </summary>
	public override void StageUp()
	{
		foreach( BattlePanel _BattlePanel in m_battlePanels )
		{
			_BattlePanel.StageUp();
		}

		m_multiplayerTwoStateButton.StageUp();
		m_loadButtonTwoStateButton.StageUp();

	}
	//Add display when we click on a cableau
	public void ShowBackgroundBattle()
	{
		m_animationIsRunning = true;
		m_imgBackgroundBattle.Root.visible = true;
		m_imgBackgroundBattle.Root.alpha = 0;
		GUIManager.AddTween(m_imgBackgroundBattle.Root, new Hashtable() { {"time", m_transitionTime}, {"alpha", 1}, {"transition", "easeOutCubic"} });
		
		m_imgBackgroundWB.Root.alpha = 1;
		GUIManager.AddTween(m_imgBackgroundWB.Root, new Hashtable() { {"time", m_transitionTime}, {"alpha", 0}, {"transition", "easeOutCubic"} }).OnComplete(ShowCompleteBG);
	}
	//Remove display when we close a cableau
	public void HideBackgroundBattle()
	{
		m_animationIsRunning = true;
		m_imgBackgroundWB.Root.visible = true;
		m_imgBackgroundWB.Root.alpha = 0;
		GUIManager.AddTween(m_imgBackgroundWB.Root, new Hashtable() { {"time", m_transitionTime}, {"alpha", 1}, {"transition", "easeOutCubic"} });
		
		m_imgBackgroundBattle.Root.alpha = 1;
		GUIManager.AddTween(m_imgBackgroundBattle.Root, new Hashtable() { {"time", m_transitionTime}, {"alpha", 0}, {"transition", "easeOutCubic"} }).OnComplete(HideCompleteBG);
	}
	public void ShowCompleteBG()
	{
		m_imgBackgroundWB.Root.visible = false;
		m_animationIsRunning = false;
	}
	public void HideCompleteBG()
	{
		m_imgBackgroundBattle.Root.visible = false;
		m_animationIsRunning = false;
	}

	/// <summary>
	/// Hides this page and opens the load page, unless a transition is running.
	/// </summary>
	private void LoadButtonClick(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			HideBattleChoice();
			PortalLoadPanel _PortalLoadPanel = (PortalLoadPanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalLoadPanel);
			_PortalLoadPanel.DisplayLoadPanel();
		}
	}
	
	/// <summary>
	/// The path check is needed because the listener stays attached to an empty slot.
	/// </summary>
	private void SaveSlot1Click(CEvent mouseEvent)
	{
		if(m_saveSlotsSavePath.Count>0 && m_saveSlotsSavePath[0]!=null)
		{
			Debug.Log("Loading : "+m_saveSlotsSavePath[0]);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Validate);
			SaveManager.Instance.LoadLocalGame(m_saveSlotsSavePath[0]);
		}
	}
	
	private void SaveSlot2Click(CEvent mouseEvent)
	{
		if(m_saveSlotsSavePath.Count>1 && m_saveSlotsSavePath[1]!=null)
		{
			Debug.Log("Loading : "+m_saveSlotsSavePath[1]);
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Validate);
			SaveManager.Instance.LoadLocalGame(m_saveSlotsSavePath[1]);
		}
	}
}
