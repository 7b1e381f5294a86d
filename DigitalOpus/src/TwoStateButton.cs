/*
 * Drives SWF buttons with a normal look and a pushed look. TwoStateButton uses frame 1 and frame
 * 2, and GenericTwoStateButton uses the frame labels "normal" and "push" plus a size suffix. Mouse
 * events pass the same action-state gate each time: forbidden states drop the event, and
 * unauthorized states first force the action manager back to selection. Pressing shows the pushed
 * look. Releasing or leaving the button restores the normal look, and a click calls the current
 * callback. GenericColoredTwoStateButton also tints the "background" child on both looks. Unload
 * removes the listeners and clears the references, so the button must not be used afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using pumpkin.swf;

/// <summary>
/// This class represents a Generic flash button, which can have two states :
///     - static (or normal) => nothing has happened, element can quit the state if something is hover the button
///     - push => the mouse cursor is down on the button, but up cursor action hasn't been detected yet
/// </summary>
class TwoStateButton
{
	//ATTRIBUTES
	protected pumpkin.display.MovieClip m_root;
	/// <summary>
	/// Stays null unless a non-empty path and filename were given.
	/// </summary>
	public ImgContainer m_image;

	protected bool m_mouseDown;
	private EventDispatcher.EventCallback m_listenerFunc;

	public List<ActionManager.ActionStates> m_unAuthorizedStates = new List<ActionManager.ActionStates>(); // List of states that aren't authorized but allow the deselection of current state on Mouse up
	public List<ActionManager.ActionStates> m_forbiddenStates = new List<ActionManager.ActionStates>(); // List of states in which the button ignores mouse input

	//CONSTRUCT

	public TwoStateButton(pumpkin.display.MovieClip root, string path, string filename, EventDispatcher.EventCallback listenerFunc, string text = null)
	{
		m_root = root;
		// Looping off keeps the clip on whichever frame gotoAndStop selects.
		m_root.looping = false;
		m_root.gotoAndStop(1);

        if (path != null && filename != null && path != String.Empty && filename != String.Empty)
		{
			// The image goes into the child clip "icon".
			this.m_image = new ImgContainer(((DisplayObjectContainer)m_root).getChildByName("icon") as MovieClip, false);
			this.m_image.AddImage(path,filename,true,false,false,new Color());
		}

		m_listenerFunc = listenerFunc;

		this.m_root.addEventListener(MouseEvent.MOUSE_UP, this.DoMouseUp);
		this.m_root.addEventListener(MouseEvent.MOUSE_DOWN, this.DoMouseDown);
		this.m_root.addEventListener(MouseEvent.CLICK, this.DoAction);
		// Leaving restores the normal look, so dragging off a pressed button drops the pushed
		// frame.
		this.m_root.addEventListener(MouseEvent.MOUSE_LEAVE, this.ButtonMouseLeave);

		// SetText is virtual, so subclasses run their override here during construction.
		if (text != null)
			SetText(text,"text");

		// Runs after every frame change and looks the child up again each time, so the "inputZone"
		// on the frame now shown gets alpha 0.
		HideInputZone ();
	}

	//ACCESSORS
	public pumpkin.display.MovieClip Root
	{
		get { return m_root; }
	}

	/// <summary>
	/// The listeners must be removed with the same method delegates that were added. After this
	/// m_root is null, so any handler or SetText call on the base class throws.
	/// </summary>
	public void Unload()
	{
		m_root.gotoAndStop(1);
		
		this.m_root.removeEventListener(MouseEvent.MOUSE_UP, this.DoMouseUp);
		this.m_root.removeEventListener(MouseEvent.MOUSE_DOWN, this.DoMouseDown);
		this.m_root.removeEventListener(MouseEvent.CLICK, this.DoAction);
		this.m_root.removeEventListener(MouseEvent.MOUSE_LEAVE, this.ButtonMouseLeave);

		if (this.m_image != null)
		{
			// Clears the image's Root before releasing the image.
			this.m_image.Root = null;
			this.m_image = null;
		}
		this.m_listenerFunc = null;
		this.m_root = null;
	}

	public virtual void SetText(string text, string textFieldName = "text")
	{
		// When no TextField has that name, the text is silently not set.
		TextField txt = m_root.getChildByName<TextField>(textFieldName);
		if (txt != null)
			txt.text = text;
	}

	public void DoMouseUp(CEvent mouseEvent)
	{
		if (this.m_forbiddenStates.Count == 0 || !this.m_forbiddenStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
		{
			if(this.m_unAuthorizedStates.Count > 0 && this.m_unAuthorizedStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
			{
				WBGameSceneManager.GetSceneManager ().m_actionManager.ForceSelectionStateAndDeselectStack ();
			}

			this.ButtonMouseUp (mouseEvent);
		}
	}

	public void DoMouseDown(CEvent mouseEvent)
	{
		if (this.m_forbiddenStates.Count == 0  || !this.m_forbiddenStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
		{
			if(this.m_unAuthorizedStates.Count > 0 && this.m_unAuthorizedStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
			{
				WBGameSceneManager.GetSceneManager ().m_actionManager.ForceSelectionStateAndDeselectStack ();
			}
			
			this.ButtonMouseDown (mouseEvent);
		}
	}

	public void DoAction(CEvent mouseEvent)
	{
		if (this.m_forbiddenStates.Count == 0  || !this.m_forbiddenStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
		{
			if(this.m_unAuthorizedStates.Count > 0 && this.m_unAuthorizedStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
			{
				WBGameSceneManager.GetSceneManager ().m_actionManager.ForceSelectionStateAndDeselectStack ();
			}
			
			// The callback can be null after Unload, or after ChangeClickCallback is given null,
			// so a click then does nothing.
			if(this.m_listenerFunc != null)
				this.m_listenerFunc (mouseEvent);
		}
	}

	public void AddForbiddenStates(ActionManager.ActionStates actionState)
	{
		m_forbiddenStates.Add (actionState);
	}

	public void AddMultipleForbiddenStates(List<ActionManager.ActionStates> statesList)
	{
		m_forbiddenStates.AddRange (statesList);
	}

	public void AddUnAuthorizedStates(ActionManager.ActionStates actionState)
	{
		m_unAuthorizedStates.Add (actionState);
	}

	public void AddMultipleUnAuthorizedStates(List<ActionManager.ActionStates> statesList)
	{
		m_unAuthorizedStates.AddRange (statesList);
	}

	protected virtual void ButtonMouseUp(CEvent mouseEvent)
	{
		// A release only restores frame 1 after a press was seen.
		if (m_mouseDown)
		{
			m_root.gotoAndStop(1);
			HideInputZone ();
			m_mouseDown = false;
		}
	}
	
	protected virtual void ButtonMouseDown(CEvent mouseEvent)
	{
		if (!m_mouseDown)
		{
			m_root.gotoAndStop(2);
			HideInputZone ();
			m_mouseDown = true;
		}
	}
	
	protected virtual void ButtonMouseLeave(CEvent mouseEvent)
	{
		m_root.gotoAndStop(1);
		HideInputZone ();
		m_mouseDown = false;
	}
	
	public void StageUp()
	{
		// Resets the look with no event object; ButtonMouseLeave does not read the argument.
		this.ButtonMouseLeave(null);
	}

	public void ChangeClickCallback(EventDispatcher.EventCallback listenerFunc)
	{
		m_listenerFunc = listenerFunc;
	}

	protected void HideInputZone()
	{
		MovieClip inputZone = m_root.getChildByName<pumpkin.display.MovieClip>("inputZone");
		if (inputZone != null)
			inputZone.alpha = 0f;
	}
}

/// <summary>
/// m_size is added to the label names: "Big" gives "normalBig" and "pushBig", and "" gives plain
/// "normal" and "push".
/// </summary>
class GenericTwoStateButton : TwoStateButton
{
	//ATTRIBUTES
	protected string m_size;

	//CONSTRUCT

	public GenericTwoStateButton(pumpkin.display.MovieClip root, string path, string filename, EventDispatcher.EventCallback listenerFunc, string text = null, string size =""): base(root,path,filename,listenerFunc,text)
	{
		m_root.looping = false;
		// m_root.setFrameLabel then moves to the labelled normal frame that matches the size.
		m_root.gotoAndStop(1);
		m_size = size;
		m_root.setFrameLabel ("normal" + m_size);
		// The base constructor has already run the override SetText while m_size was still null,
		// which uses the label "normal". This second call applies the real size and writes the
		// text in upper case.
		if (text != null)
			SetText(text.ToUpper(), "text");
	}

	//ACCESSORS

	public override void SetText (string text, string textFieldName= "text")
	{
		// After Unload, m_root is null, so the call does nothing.
		if (m_root != null) 
		{
			// Moves to the normal label before the lookup, so the text goes into that frame's
			// field.
			m_root.setFrameLabel ("normal" + m_size);
			TextField txt = m_root.getChildByName<TextField> (textFieldName);
			if (txt != null)
				txt.text = text;
		}
	}

	protected override void ButtonMouseUp(CEvent mouseEvent)
	{
		if (m_mouseDown)
		{
			m_root.setFrameLabel("normal" + m_size);
			HideInputZone ();
			m_mouseDown = false;
		}
	}
	
	protected override void ButtonMouseDown(CEvent mouseEvent)
	{
		if (!m_mouseDown)
		{
			m_root.setFrameLabel("push" + m_size);
			HideInputZone ();
			m_mouseDown = true;
		}
	}
	
	protected override void ButtonMouseLeave(CEvent mouseEvent)
	{
		m_root.setFrameLabel("normal" + m_size);

		HideInputZone ();
		m_mouseDown = false;
	}
}

class GenericColoredTwoStateButton : GenericTwoStateButton
{
	//CONSTRUCT
	
	public GenericColoredTwoStateButton(pumpkin.display.MovieClip root, string path, string filename, EventDispatcher.EventCallback listenerFunc, Color color, string text = null, string size =""): base(root,path,filename,listenerFunc,text,size)
	{
		// Runs after the base constructors, so the button ends on its normal frame.
		SetColor (color);
	}

	//FUNCTION
	public void SetColor(Color color)
	{
		// Each labelled frame holds its own "background" child, so it is tinted on the push frame
		// and then again on the normal frame. The button is left showing normal, and a missing
		// "background" child throws.
		m_root.setFrameLabel("push" + m_size);
		MovieClip t = m_root.getChildByName<pumpkin.display.MovieClip>("background");
		t.colorTransform = color;
		m_root.setFrameLabel("normal" + m_size);
		t = m_root.getChildByName<pumpkin.display.MovieClip>("background");
		t.colorTransform = color;
	}
}
