/*
 * Shows a popup where a code is typed and sent to unlock content. CreateUI builds the hidden root
 * clip, its title, validate and close buttons, the text input and a click area on the dark
 * background. Validate passes the typed text to PurchasableContentManager.UnlockPackByCode and
 * then closes; close and a background click only close. All three are ignored while
 * m_animationIsRunning is set, and Update forwards to the text input.
 */
using System;

using LibUniSWF;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;
using WBClient;
using GameRules;

public class CodeActivationPanel : GuiUniSWF
{
    private const string				m_codeActivationPanel = "Swf/Popup/Popup.swf:CodeBG";

	private LoginPageTextInput m_codeText = null;
	private MovieClip m_BGClip = null;
	private GenericColoredTwoStateButton m_validateButton = null;
	private TwoStateButton m_closeButton = null;

	public CodeActivationPanel()
	{
	}

	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.CodeActivationPanel;
	}

	public override void Load()
	{
		CreateUI();
		base.Load();
	}

	/// <summary>
	/// Removes the background listener added in CreateUI.
	/// </summary>
	public override void Unload()
	{
		base.Unload();

		m_BGClip.removeEventListener(MouseEvent.CLICK, BGMouseUp);
		m_closeButton.Unload();
		m_validateButton.StageUp();
	}

	public void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_codeActivationPanel);
		GUIManager.Instance.AddDisplayObject(m_root, (int)UniSWFDepth.CodeActivationPanel, false);
		m_root.visible = false;

		// Shifts the root by half the stage width minus 512: a stage 1280 wide gives x = 640 - 512
		// = 128.
		m_root.x = (GetStage().stageWidth * 0.5f) - 512.0f;

		//Set title
		TextField title = m_root.getChildByName("title") as TextField;
		title.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN061").ToUpper();

		//Set buttons
		m_validateButton = new GenericColoredTwoStateButton(m_root.getChildByName("btnValidate") as MovieClip, "WBHBA/generic_buttons_icons/", "White_Validate_Icon", OnClickSendCode, PortalHelper.Instance.ValidateColor, "Send", "_medium");
		m_closeButton = new TwoStateButton(m_root.getChildByName<MovieClip>("btnClose"), null, null, OnClickClose);
		
		//Set input text
		MovieClip helpMovie      = m_root.getChildByName("inputText") as MovieClip;
		// The text is read from this input only when the code is sent.
		m_codeText = new LoginPageTextInput(m_root, helpMovie, TouchScreenKeyboardType.Default, "Text", false, false, false, false);
		
		//Set the background, not to have the possibility to click on the rest of Popup
		m_BGClip = m_root.getChildByName<MovieClip>("blackBG");
		m_BGClip.addEventListener(MouseEvent.CLICK,BGMouseUp);
	}

	private void BGMouseUp(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
			HideAnimation();
		}
	}

	public void OnClickClose(CEvent mouseEvent)
	{
		if(!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("Sound/Ingame/SFX_WAB_Clic_Cancel_Back");
			HideAnimation();
		}
	}

	/// <summary>
	/// HideAnimation follows straight after the unlock call.
	/// </summary>
	public void OnClickSendCode(CEvent mouseEvent)
	{
		if(m_codeText != null && !m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound("WBHBA/Sound/clic_menu_gen");
			PurchasableContentManager.Instance.UnlockPackByCode(m_codeText.GetTextFieldText());
			HideAnimation();
		}
	}

	/// <summary>
	/// Skips the text input until CreateUI has created it.
	/// </summary>
	public void Update()
	{
		if(m_codeText != null)
		{
			m_codeText.Update();
		}
	}

	public void DisplayCodePanel()
	{
		ShowAnimation();
	}

	public override void StageUp()
	{
		m_closeButton.StageUp();
		m_validateButton.StageUp();
	}
}
