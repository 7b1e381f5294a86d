/*
 * Shows one localized line of text centred on a band across the screen, fading it in and out.
 * CreateUI, run from Load, creates the band hidden, centres its background and stops both
 * background and text from taking mouse input. DisplayTitleBand and DisplayCampTitleBand look up
 * the text field by name on each call, set and recentre the text, then fade in. HideTitleBand
 * fades out only when the band is visible and ends in HideComplete.
 */
using UnityEngine;
using System;
using System.Collections;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using pumpkin.ui.controls;
using pumpkin.managers;
using pumpkin.ui.styles;
using pumpkin.swf;

public class IngameTitleBand : GuiUniSWF
{
	private const string m_titleBandPanelClipName = "Swf/Ingame/IngamePanels.swf:TitleBand";
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.IngameTitleBand;
	}

	public override void Load()
    {
		CreateUI ();
		base.Load();
	}

	private void CreateUI()
    {
		m_root = new WBMovieClipOptimized(m_titleBandPanelClipName);
		GUIManager.Instance.AddDisplayObject (m_root, (int)UniSWFDepth.IngameTitleBand,false);
		m_root.visible = false;

		// The background is centred once at creation from its own width. For example, a stage
		// width of 1920 and a width of 1200 give x = 360.
		MovieClip _BGClip = m_root.getChildByName("textBackground")as MovieClip;
		_BGClip.mouseEnabled = false;
			_BGClip.x = GetStage().stageWidth / 2  - _BGClip.width / 2 ;
		
		TextField _Text = m_root.getChildByName("textValue")as TextField;
		_Text.mouseEnabled = false;
	}
	
	public void DisplayCampTitleBand(string titleBand ,string idcamp,Color color)
	{
		TextField _Text =  m_root.getChildByName("textValue")as TextField;
		// Uses the two-argument lookup with the camp id and tints the text. It recentres after
		// setting the text because the width depends on the string.
		_Text.text = LocalstringManager.Instance.GetLocalstring(titleBand,idcamp);
		_Text.colorTransform = color;
		_Text.x = GetStage().stageWidth / 2 - _Text.width/2;
		ShowAnimation();
	}
	
	public void DisplayTitleBand(string titleID,bool upperCase = false){
		Debug.Log ("Display title band");
		TextField _Text =  m_root.getChildByName("textValue")as TextField;
		_Text.text = LocalstringManager.Instance.GetLocalstring(titleID);
	
		if(upperCase)
			_Text.text = _Text.text.ToUpper();

		// Centring comes after the optional ToUpper, since uppercasing can change the text width.
		_Text.x = GetStage().stageWidth * 0.5f - _Text.width * 0.5f;
		ShowAnimation();
	}

	/// <summary>
	/// Alpha is forced to 0 first, so every show fades in fully over m_transitionTime.
	/// </summary>
	public override void ShowAnimation()
	{
		this.m_root.visible = true;
		this.m_root.alpha = 0;
		GUIManager.AddTween(this.m_root,new Hashtable{
			{"time", this.m_transitionTime},
			{"alpha", 1},
			{"transition","easeOutCubic"}
		});
	}
	
	public void HideTitleBand()
	{
		// A hidden band is left alone. Otherwise the running flag is set before the fade starts.
		if(m_root.visible){
			m_animationIsRunning = true;
			HideAnimation();
		}
	}
	
	public override void HideAnimation()
	{
		// Resets alpha to 1 so the fade always starts from opaque, even if a show tween has not
		// finished.
		m_root.alpha = 1;
		GUIManager.AddTween(this.m_root,new Hashtable{
			{"time", this.m_transitionTime},
			{"alpha", 0},
			{"transition","easeOutCubic"}
		}).OnComplete(HideComplete);
	}

	public override void HideComplete()
	{
		base.HideComplete ();
	}
}
