/*
 * Drives the overlay shown while the computer opponent plays its turn: black borders slide in from
 * the top and bottom, a spinner and a centered status text fade in and out, and a fast-forward
 * button slides in at the right edge. Load runs CreateUI, which builds the clip and hides the text
 * background, before the base load. Callers then move through ShowBorderAnimation (which enables
 * skipping), PlaySpinnerAnimation, ShowIaPlayingText, the observation phase methods and
 * HideBorderAnimation. m_canSkip and m_skipDone gate the fast-forward click so that one skip
 * request is sent for each border show. Each visible change is an alpha, x or y tween queued
 * through GUIManager.AddTween with easeInOutQuint.
 */
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ingame IA turn panel.
/// Panel of IA turn
/// </summary>
public class IngameIaTurnPanel : GuiUniSWF
{
	/// <summary>
	/// Path to the ingame panels.
	/// </summary>
	private const string m_iaTurnPanelClipName = "Swf/Ingame/IngamePanels.swf:IaTurn";

	
	/// <summary>
	/// The time of appear transition for black border.
	/// </summary>
	public float m_borderAppearTransitionTime;

	/// <summary>
	/// The offset of black border.
	/// </summary>
	public float m_blackBorderOffset = 100;

	/// <summary>
	/// Flag for known if animation can be skiped
	/// </summary>
	public bool m_canSkip;

	/// <summary>
	/// Flag for known if the action of the IA was skiped
	/// </summary>
	public bool m_skipDone;
	
	public override UniSWFPageId GetUniSWFPageId ()
	{
		return UniSWFPageId.IngameIaTurnPanel;
	}

	/// <summary>
	/// Load this instance.
	/// </summary>
	public override void Load ()
	{
		// Create UI
		this.CreateUI ();
		// Launch load
		base.Load ();

	}

	/// <summary>
	/// Unload this instance.
	/// </summary>
	public override void Unload ()
	{
		// Launch unload
		base.Unload ();
		
	}

	/// <summary>
	/// Create the UI.
	/// </summary>
	private void CreateUI()
	{
		// Every child lookup in this class goes through m_root, so every other method needs Load
		// to have run first.
		m_root = new WBMovieClipOptimized(m_iaTurnPanelClipName);
		GUIManager.Instance.AddDisplayObject(m_root, 40, false);

		// Get fastForwardButton
		MovieClip fastForwardButton = m_root.getChildByName("fastFowardButton") as MovieClip;
		// Add click event
		fastForwardButton.addEventListener(MouseEvent.CLICK, FastForwardClick);
		// Frame 1 is the button's idle look. FastForwardClick moves it to frame 2, and
		// PlaySpinnerAnimation returns it to frame 1.
		fastForwardButton.gotoAndStop(1);

		// The background starts hidden at alpha 0 so PlaySpinnerAnimation can fade it from 0 to 1.
		// Turning off mouseEnabled keeps it from taking clicks. It is centered horizontally: on a
		// 1024 wide stage a 600 wide background gets x = 512 - 300 = 212.
		MovieClip textBackground = m_root.getChildByName("textBackground") as MovieClip;
		textBackground.visible = false; 
		textBackground.alpha = 0;
		textBackground.mouseEnabled = false;
		textBackground.x = GetStage().stageWidth/2 - textBackground.width/2;

		// Centered the same way as the background. Its visibility is left as authored until
		// PlaySpinnerAnimation or a skip shows it.
		MovieClip spinner = m_root.getChildByName("spinner") as MovieClip;
		spinner.mouseEnabled = false;
		spinner.x = GetStage().stageWidth/2 - spinner.width/2;

		TextField text = m_root.getChildByName("textValue") as TextField;
		text.mouseEnabled = false;
	}

	/// <summary>
	/// Fasts the forward click.
	/// Play the quick animation to show just the damages and other midway step.
	/// </summary>
	/// <param name="mouseEvent">Mouse event.</param>
	private void FastForwardClick(CEvent mouseEvent)
    {
		// The click only acts while m_canSkip is set and no skip has been requested since the
		// borders were last shown. ShowBorderAnimation sets m_canSkip, and both observation phase
		// methods clear it. Any further click does nothing until ShowBorderAnimation runs again.
		if(m_canSkip && !m_skipDone)
		{
			WBGameSceneManager.GetSceneManager().m_tutorialManager.ValidateTutorial("WB000TUTTUT010");
			// The skip request is handed on through this persistent flag. The rest of this method
			// only changes visuals.
			PersistantSceneObjectHandler.Instance.IaRequestSkip = true;

			// Switch to on state
			MovieClip fastForwardButton = (MovieClip) m_root.getChildByName("fastFowardButton");
			fastForwardButton.gotoAndStop(2);
			
			// The spinner comes back from alpha 0 while the text fades out, both over
			// m_transitionTime, so the spinner replaces the text during the skip.
			MovieClip spinner = (MovieClip) m_root.getChildByName("spinner");
			spinner.visible = true;
			spinner.alpha = 0;
			spinner.gotoAndPlay (0);

			Hashtable arguments = new Hashtable ();
			arguments.Add ("time",m_transitionTime);
			arguments.Add ("alpha",1);

			arguments.Add ("transition","easeInOutQuint");
			
			GUIManager.AddTween (spinner, arguments);

			var text = m_root.getChildByName("textValue") as TextField;
            Hashtable argumentsText = new Hashtable();
            argumentsText.Add("time", m_transitionTime);
            argumentsText.Add("alpha", 0);

            argumentsText.Add("transition", "easeInOutQuint");

			GUIManager.AddTween(text, argumentsText);
			
			// Only ShowBorderAnimation clears this again.
			m_skipDone = true;
			
		}
	}

	/// <summary>
	/// Plaies the spinner animation.
	/// Show the spinner and text and play the animation of border to black
	/// </summary>
	public void PlaySpinnerAnimation()
	{
		// The spinner and the text background fade in from alpha 0. The text is hidden at once
		// without a tween, because ShowIaPlayingText fades it in later.
		MovieClip spinner = (MovieClip) m_root.getChildByName("spinner");
		spinner.visible = true;
		spinner.alpha = 0;
		spinner.gotoAndPlay (0);
		
		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",1);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (spinner, arguments);
		
		TextField text = (TextField) m_root.getChildByName("textValue");
		text.visible = false;

		MovieClip textBackground = (MovieClip) m_root.getChildByName("textBackground");
		textBackground.visible = true;
		textBackground.alpha = 0;

		arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",1);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (textBackground, arguments);

		// The button starts at x = stageWidth, just past the right edge. It slides left until its
		// right side is m_ingameScreenOffset from the edge. For example, a stage 1024 wide, an
		// offset of 20 and a width of 80 give x = 924.
		MovieClip fastFowardButton = (MovieClip) m_root.getChildByName("fastFowardButton");
		fastFowardButton.visible = true;
		fastFowardButton.alpha = 1;
		fastFowardButton.x = GetStage().stageWidth;
		
		arguments = new Hashtable ();
		arguments.Add ("time", m_borderAppearTransitionTime);
		arguments.Add ("x",GetStage().stageWidth - m_ingameScreenOffset - fastFowardButton.width);

		arguments.Add ("transition","easeInOutQuint");
		
		// The tutorial check runs only after the slide completes, so it reads the button's final
		// position.
		GUIManager.AddTween (fastFowardButton, arguments).OnComplete(LaunchTutoIAFastForward);

		fastFowardButton.gotoAndStop(1);
	}

	/// <summary>
	/// Launchs the tutorial IAF ast forward.
	/// Launch the tutorial if the IA have played enough move
	/// </summary>
	public void LaunchTutoIAFastForward()
	{
		// The tutorial starts only when the AI action list exists and holds at least five actions.
		// Its pointer is aimed at the button's center.
		if(WBGameSceneManager.GetSceneManager().m_actionManager.m_artificialIntelligenceActions != null 
		   && WBGameSceneManager.GetSceneManager().m_actionManager.m_artificialIntelligenceActions.Count >= 5)
		{
			MovieClip fastFowardButton = (MovieClip) m_root.getChildByName("fastFowardButton");
			WBGameSceneManager.GetSceneManager().m_tutorialManager.StartTutorial("WB000TUTTUT010",true, fastFowardButton.x + fastFowardButton.width/2,fastFowardButton.y + fastFowardButton.height/2,true);
		}
	}

	/// <summary>
	/// Shows the IA playing text.
	/// Display the text that IA is actually playing
	/// </summary>
	public void ShowIaPlayingText()
	{
		// The spinner is forced to full alpha before fading out, so the fade starts from a known
		// value even if its fade-in tween is still running.
		MovieClip spinner = (MovieClip) m_root.getChildByName("spinner");
		spinner.alpha = 1;

		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",0);

		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (spinner, arguments);
		
		TextField text = (TextField) m_root.getChildByName("textValue");
		text.visible = true;
		text.alpha = 0;
		text.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT007");
		// The text is recentered after its string is set, because the width depends on the new
		// text.
		text.x = GetStage().stageWidth / 2 - text.width/2;
		
		arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",1);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (text, arguments);
	}

	/// <summary>
	/// Displaies the observation phase.
	/// </summary>
	public void DisplayObservationPhase()
	{
		// The borders retract first. HideBorderAnimation also slides the fast-forward button off
		// the right edge.
		HideBorderAnimation();

		MovieClip spinner = (MovieClip) m_root.getChildByName("spinner");
		
		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",0);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (spinner, arguments);
		
		TextField text = (TextField) m_root.getChildByName("textValue");
		
		arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",1);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (text, arguments);
		
		// The text tween is queued before the string changes, so the new observation text appears
		// right away and fades in from whatever alpha the text had.
		text.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT008");
		text.x = GetStage().stageWidth / 2 - text.width/2;

		// Skipping ends once the observation phase begins, so a late click on the departing button
		// does nothing.
		m_canSkip = false;
	}

	/// <summary>
	/// Hides the observation phase.
	/// </summary>
	public void HideObservationPhase()
	{
		// The text and its background fade to alpha 0 but stay visible. A later show has to reset
		// alpha, as PlaySpinnerAnimation and ShowIaPlayingText do.
		TextField text = (TextField) m_root.getChildByName("textValue");
		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",0);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (text, arguments);

		MovieClip textBackground = (MovieClip) m_root.getChildByName("textBackground");

		arguments = new Hashtable ();
		arguments.Add ("time",m_transitionTime);
		arguments.Add ("alpha",0);
		
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (textBackground, arguments);

		m_canSkip = false;
	}

	public void ShowBorderAnimation()
	{
		// Each border is snapped to its hidden position and then tweened inward by
		// m_blackBorderOffset. For example, with a stage 768 high and an offset of 100, the top
		// border moves from y 0 to 100 and the bottom border from 768 to 668.
		MovieClip top = m_root.getChildByName("topBorder") as MovieClip;
		top.y = 0;
		
		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_borderAppearTransitionTime);
		arguments.Add ("y", m_blackBorderOffset);
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (top, arguments);
		MovieClip bot = m_root.getChildByName("bottomBorder") as MovieClip;
		bot.y = GetStage().stageHeight;
		
		arguments = new Hashtable ();
		arguments.Add ("time",m_borderAppearTransitionTime);
		arguments.Add ("y",GetStage().stageHeight - m_blackBorderOffset);
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (bot, arguments);

		// The root is shown at full alpha here, so this method must run before the rest of the
		// overlay can be seen.
		m_root.visible = true;
		m_root.alpha = 1;

		// This is the only place that enables skipping, and it re-arms the one-skip guard for the
		// new turn.
		m_canSkip = true;
		m_skipDone = false;
	}

	/// <summary>
	/// Hides the text at once, with no fade.
	/// </summary>
	public void HideText()
	{
		TextField text = (TextField) m_root.getChildByName("textValue");
		text.visible = false;
	}
	
	/// <summary>
	/// The spinner and button are hidden at once. PlaySpinnerAnimation and HideBorderAnimation set
	/// the button visible again, and PlaySpinnerAnimation or a skip sets the spinner visible again.
	/// </summary>
	public void HideSkipButton()
	{
		MovieClip spinner = (MovieClip) m_root.getChildByName("spinner");
		spinner.visible = false;

		MovieClip fastFowardButton = (MovieClip) m_root.getChildByName("fastFowardButton");
		fastFowardButton.visible = false;
	}

	public void HideBorderAnimation ()
	{
		// This mirrors ShowBorderAnimation. Each border is snapped to its shown position first, so
		// the retract starts from the same place even if the show tween had not finished.
		MovieClip top = m_root.getChildByName ("topBorder") as MovieClip;
		top.y = m_blackBorderOffset;
		
		Hashtable arguments = new Hashtable ();
		arguments.Add ("time",m_borderAppearTransitionTime);
		arguments.Add ("y",0);
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (top, arguments);
		
		MovieClip bot = m_root.getChildByName("bottomBorder") as MovieClip;
		bot.y = GetStage().stageHeight - m_blackBorderOffset;
		
		arguments = new Hashtable ();
		arguments.Add ("time",m_borderAppearTransitionTime);
		arguments.Add ("y",GetStage().stageHeight);
		arguments.Add ("transition","easeInOutQuint");
		
		GUIManager.AddTween (bot, arguments);

		// The button is made visible so its slide back to x = stageWidth can be seen even after
		// HideSkipButton hid it.
		MovieClip fastFowardButton = (MovieClip) m_root.getChildByName("fastFowardButton");
		fastFowardButton.visible = true;
		fastFowardButton.alpha = 1;

		arguments = new Hashtable ();
		arguments.Add ("time", m_borderAppearTransitionTime);
		arguments.Add ("x",GetStage().stageWidth);
		
		arguments.Add ("transition","easeInOutQuint"); 
		
		GUIManager.AddTween (fastFowardButton, arguments);

	}
}
