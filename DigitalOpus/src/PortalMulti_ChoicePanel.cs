/*
 * Builds a multiplayer menu page with three choice buttons, and each button, once released, opens
 * another panel: new game, my games or join game. Load creates the root clip and keeps it hidden.
 * DisplayChoicePanel then fills in the background images, localized texts and mouse listeners, and
 * fades the clip in. m_animationIsRunning is set before each fade and cleared by the tween
 * callbacks, so press and release handlers ignore input while a fade runs. Descriptions tall
 * enough to wrap are raised 8 units on display and lowered back after hiding, so each display must
 * be paired with a completed hide.
 */
using System;
using System.Collections;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.text;
using pumpkin.tweener;
using UnityEngine;

public class PortalMulti_ChoicePanel : GuiUniSWF
{
	/// <summary>
	/// Clip identifier passed to WBMovieClipOptimized in CreateUI to build m_root.
	/// </summary>
	private const string m_portalMulti_ChoicePanelClipName = "Swf/Portal/PortalMulti_ChoicePanel.swf:PortalMulti_ChoicePanel";
	
	public PortalMulti_ChoicePanel()
	{
	}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.PortalMulti_ChoicePanel;
	}
	
	/// <summary>
	/// CreateUI runs before base.Load, so m_root is already assigned when the base load runs.
	/// </summary>
	public override void Load()
	{
		CreateUI();
		base.Load();
	}
	
	public override void Unload()
	{
		base.Unload();
	}
	
	private void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_portalMulti_ChoicePanelClipName);
		// Places the point 512 units in from the clip's left edge at the stage's horizontal
		// centre; on a 1280-wide stage, x becomes 640 - 512 = 128.
		m_root.x = GetStage().stageWidth * 0.5f - 512f;
		GUIManager.Instance.AddDisplayObject(m_root, 6, false);
		// Stays hidden until ShowAnimation makes it visible.
		m_root.visible = false;
	}
	
	/// <summary>
	/// Runs on every DisplayChoicePanel call, not once at load, so these images, texts and listener
	/// registrations are applied again on each display.
	/// </summary>
	private void init()
	{
		ImgContainer imgContainer = new ImgContainer(m_root.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/", "WarsAndBattles", true, false, false, default(Color));
		
		TextField battleTitle = m_root.getChildByName("battleTitle") as TextField;
		battleTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL001").ToUpper();
		
		MovieClip newGameButton = m_root.getChildByName("newGameButton") as MovieClip;
		newGameButton.addEventListener(MouseEvent.MOUSE_UP, NewGameButtonMouseUp);
		newGameButton.addEventListener(MouseEvent.MOUSE_DOWN, NewGameButtonMouseDown);
		newGameButton.addEventListener(MouseEvent.MOUSE_LEAVE, NewGameButtonMouseLeave);
		imgContainer = new ImgContainer(newGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu01_Normal", false, true, false, default(Color));
		TextField newGameTitle = newGameButton.getChildByName("title") as TextField;
		newGameTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL002");
		TextField newGameDescription = newGameButton.getChildByName("description") as TextField;
		newGameDescription.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL003");
		// A description 40 or more units tall moves up 8. For example, a field at y 100 with
		// height 52 goes to y 92 here and back to 100 in ResetTextPosition after the hide.
		if (newGameDescription.height >= 40f)
		{
			newGameDescription.y -= 8f;
		}
		
		// The historicalButton clip is the "my game" choice and is wired to the MyGame handlers.
		MovieClip myGameButton = m_root.getChildByName("historicalButton") as MovieClip;
		myGameButton.addEventListener(MouseEvent.MOUSE_UP, MyGameButtonMouseUp);
		myGameButton.addEventListener(MouseEvent.MOUSE_DOWN, MyGameButtonMouseDown);
		myGameButton.addEventListener(MouseEvent.MOUSE_LEAVE, MyGameButtonMouseLeave);
		imgContainer = new ImgContainer(myGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu02_Normal", false, true, false, default(Color));
		TextField myGameTitle = myGameButton.getChildByName("title") as TextField;
		myGameTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL004");
		TextField myGameDescription = myGameButton.getChildByName("description") as TextField;
		myGameDescription.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL005");
		if (myGameDescription.height >= 40f)
		{
			myGameDescription.y -= 8f;
		}
		
		// The fullBattleButton clip is the "join game" choice and is wired to the JoinGame
		// handlers.
		MovieClip joinGameButton = m_root.getChildByName("fullBattleButton") as MovieClip;
		joinGameButton.addEventListener(MouseEvent.MOUSE_UP, JoinGameButtonMouseUp);
		joinGameButton.addEventListener(MouseEvent.MOUSE_DOWN, JoinGameButtonMouseDown);
		joinGameButton.addEventListener(MouseEvent.MOUSE_LEAVE, JoinGameButtonMouseLeave);
		imgContainer = new ImgContainer(joinGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu03_Normal", false, true, false, default(Color));
		TextField joinGameTitle = joinGameButton.getChildByName("title") as TextField;
		joinGameTitle.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL006");
		TextField joinGameDescription = joinGameButton.getChildByName("description") as TextField;
		joinGameDescription.text = LocalstringManager.Instance.GetLocalstring("WB000PORMUL007");
		if (joinGameDescription.height >= 40f)
		{
			joinGameDescription.y -= 8f;
		}
	}
	
	/// <summary>
	/// init must finish before the fade starts, and the flag is raised first, so buttons stay inert
	/// until ShowComplete clears it.
	/// </summary>
	public void DisplayChoicePanel()
	{
		init();
		
		HeadBarPanel headBarPanel = (HeadBarPanel)GUIManager.Instance.GetPage(UniSWFPageId.HeadBarPanel);
		headBarPanel.activateRuturnButton(true);
		headBarPanel.setCurrentPage(UniSWFPageId.PortalMulti_ChoicePanel);
		this.m_animationIsRunning = true;
		ShowAnimation();
	}
	
	/// <summary>
	/// Raises the flag so clicks are ignored during the fade-out; HideComplete lowers it again.
	/// </summary>
	public void HideChoicePanel()
	{
		this.m_animationIsRunning = true;
		HideAnimation();
	}
	
	private void LateUpdate()
	{
	}
	
	/// <summary>
	/// The clip is made visible at alpha 0 before the tween so it fades in from fully transparent.
	/// The fade runs for m_transitionTime to alpha 1 with cubic ease-out, and ShowComplete fires
	/// when it ends.
	/// </summary>
	public override void ShowAnimation()
	{
		m_root.visible = true;
		m_root.alpha = 0f;
		GUIManager.AddTween(this.m_root, new Hashtable
		{
			{
				"time",
				this.m_transitionTime
			},
			{
				"alpha",
				1
			},
			{
				"transition",
				"easeOutCubic"
			}
		}).OnComplete(new TweenerObj.Callback(ShowComplete));
	}
	
	public override void ShowComplete()
	{
		this.m_animationIsRunning = false;
	}
	
	/// <summary>
	/// Starts from full opacity and tweens to 0 over m_transitionTime, with HideComplete as the
	/// completion callback.
	/// </summary>
	public override void HideAnimation()
	{
		m_root.alpha = 1f;
		GUIManager.AddTween(this.m_root, new Hashtable
		{
			{
				"time",
				this.m_transitionTime
			},
			{
				"alpha",
				0
			},
			{
				"transition",
				"easeOutCubic"
			}
		}).OnComplete(new TweenerObj.Callback(HideComplete));
	}
	
	/// <summary>
	/// Text offsets are undone before input is re-enabled, so the next DisplayChoicePanel starts
	/// from the original positions.
	/// </summary>
	public override void HideComplete()
	{
		base.HideComplete();
		ResetTextPosition();
		this.m_animationIsRunning = false;
	}
	
	/// <summary>
	/// Reverses the 8-unit lift made in init by testing each description's height again instead of
	/// recording which fields moved. The lift is therefore undone only if a field's height still
	/// compares the same way against 40 as it did when shown.
	/// </summary>
	private void ResetTextPosition()
	{
		TextField textField = m_root.getChildByName("newGameButton").getChildByName("description") as TextField;
		if (textField.height >= 40f)
		{
			textField.y += 8f;
		}
		
		textField = m_root.getChildByName("historicalButton").getChildByName("description") as TextField;
		if (textField.height >= 40f)
		{
			textField.y += 8f;
		}
		
		textField = m_root.getChildByName("fullBattleButton").getChildByName("description") as TextField;
		if (textField.height >= 40f)
		{
			textField.y += 8f;
		}
	}
	
	/// <summary>
	/// Unity's UnloadUnusedAssets frees assets nothing references any more. The battle choice page
	/// is told to display before this panel starts fading out.
	/// </summary>
	public void BackButtonMouseUp()
	{
		Resources.UnloadUnusedAssets();
		
		BattleChoicePanel battleChoicePanel = (BattleChoicePanel)GUIManager.Instance.GetPage(UniSWFPageId.BattleChoicePanel);
		battleChoicePanel.DisplayBattleChoice(true);
		HideChoicePanel();
	}
	
	/// <summary>
	/// Shows the pressed image only when no fade is running; a press during a fade leaves the
	/// button looking normal.
	/// </summary>
	private void NewGameButtonMouseDown(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			MovieClip newGameButton = m_root.getChildByName("newGameButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(newGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu01_Push", false, true, false, default(Color));
		}
	}
	
	/// <summary>
	/// A release while idle plays the GUI sound, restores the normal image, fades this panel out
	/// and opens the new-game panel with the arguments 0, 0 and "0".
	/// </summary>
	private void NewGameButtonMouseUp(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound(5, 0f);
			MovieClip newGameButton = m_root.getChildByName("newGameButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(newGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu01_Normal", false, true, false, default(Color));
			HideChoicePanel();
			
			PortalMulti_NewGamePanel portalMulti_NewGamePanel = (PortalMulti_NewGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_NewGamePanel);
			portalMulti_NewGamePanel.DisplayNewGamePanel(0, 0, "0");
		}
	}
	
	/// <summary>
	/// Unlike press and release, leave does not check the animation flag, so it restores the normal
	/// image even during a fade. It never reads its event argument.
	/// </summary>
	private void NewGameButtonMouseLeave(CEvent mouseEvent)
	{
		MovieClip newGameButton = m_root.getChildByName("newGameButton") as MovieClip;
		ImgContainer imgContainer = new ImgContainer(newGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu01_Normal", false, true, false, default(Color));
	}
	
	/// <summary>
	/// Same pressed-image swap as the new-game button, using the second button's Push image.
	/// </summary>
	private void MyGameButtonMouseDown(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			MovieClip myGameButton = m_root.getChildByName("historicalButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(myGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu02_Push", false, true, false, default(Color));
		}
	}
	
	/// <summary>
	/// Same release sequence as the new-game button, but it opens the my-game panel with -1.
	/// </summary>
	private void MyGameButtonMouseUp(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound(5, 0f);
			MovieClip myGameButton = m_root.getChildByName("historicalButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(myGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu02_Normal", false, true, false, default(Color));
			HideChoicePanel();
			
			PortalMulti_MyGamePanel portalMulti_MyGamePanel = (PortalMulti_MyGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_MyGamePanel);
			portalMulti_MyGamePanel.DisplayMyGamePanel(-1);
		}
	}
	
	/// <summary>
	/// Restores the my-game button's normal image whatever the animation state.
	/// </summary>
	private void MyGameButtonMouseLeave(CEvent mouseEvent)
	{
		MovieClip myGameButton = m_root.getChildByName("historicalButton") as MovieClip;
		ImgContainer imgContainer = new ImgContainer(myGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu02_Normal", false, true, false, default(Color));
	}
	
	/// <summary>
	/// Pressed-image swap for the join-game button, skipped during a fade.
	/// </summary>
	private void JoinGameButtonMouseDown(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			MovieClip joinGameButton = m_root.getChildByName("fullBattleButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(joinGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu03_Push", false, true, false, default(Color));
		}
	}
	
	/// <summary>
	/// Same release sequence, ending by opening the join-game panel, which takes no arguments.
	/// </summary>
	private void JoinGameButtonMouseUp(CEvent mouseEvent)
	{
		if (!m_animationIsRunning)
		{
			GUIManager.Instance.m_soundGUIManager.PlayGUISound(5, 0f);
			MovieClip joinGameButton = m_root.getChildByName("fullBattleButton") as MovieClip;
			ImgContainer imgContainer = new ImgContainer(joinGameButton.getChildByName("background") as MovieClip, false);
			imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu03_Normal", false, true, false, default(Color));
			HideChoicePanel();
			
			PortalMulti_JoinGamePanel portalMulti_JoinGamePanel = (PortalMulti_JoinGamePanel)GUIManager.Instance.GetPage(UniSWFPageId.PortalMulti_JoinGamePanel);
			portalMulti_JoinGamePanel.DisplayJoinGamePanel();
		}
	}
	
	/// <summary>
	/// Restores the join-game button's normal image whatever the animation state.
	/// </summary>
	private void JoinGameButtonMouseLeave(CEvent mouseEvent)
	{
		MovieClip joinGameButton = m_root.getChildByName("fullBattleButton") as MovieClip;
		ImgContainer imgContainer = new ImgContainer(joinGameButton.getChildByName("background") as MovieClip, false);
		imgContainer.AddImage("WB000/WB000/multi/", "Multi_ChoixJeu03_Normal", false, true, false, default(Color));
	}
	
	/// <summary>
	/// Resets all three buttons to their normal images, for example when a press ends outside any
	/// button. Passing null works because the leave handlers never read the event.
	/// </summary>
	public override void StageUp()
	{
		JoinGameButtonMouseLeave(null);
		MyGameButtonMouseLeave(null);
		NewGameButtonMouseLeave(null);
	}
}
