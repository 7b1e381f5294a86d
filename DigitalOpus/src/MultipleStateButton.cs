/*
 * Drives a SWF button whose clip frames act as numbered states, and moves to another frame on each
 * press and release. Every mouse handler first reads the current action state from the scene
 * manager. If that state is in the forbidden list, the event is ignored. If it is in the
 * unauthorized list, the action manager is forced back to selection and its stack is deselected
 * before handling goes on. Press shows the current frame. Release advances the frame by two and
 * wraps to frame 1, and a click calls the supplied callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.text;
using pumpkin.swf;

/// <summary>
/// This class represents a multi state button, it allow to switch dynamically the state of the button without losing element info
/// </summary>
class MultipleStateButton {
    //ATTRIBUTES
    protected pumpkin.display.MovieClip m_root;
    /// <summary>
    /// Stays null unless a non-empty path and filename were given.
    /// </summary>
    public ImgContainer m_image;

    private int m_nbState;
    /// <summary>
    /// 1-based frame index, passed straight to gotoAndStop.
    /// </summary>
    private int m_currentState = 1;
    /// <summary>
    /// Set on press and cleared on release, so a release counts only after a press on this button.
    /// </summary>
    private bool m_mouseDown;
    private EventDispatcher.EventCallback m_listenerFunc;

    public List<ActionManager.ActionStates> m_unAuthorizedStates = new List<ActionManager.ActionStates>(); // List of states that aren't authorized but allow the deselection of current state on Mouse up
    public List<ActionManager.ActionStates> m_forbiddenStates = new List<ActionManager.ActionStates>(); // List of states in which the button ignores mouse input

    //CONSTRUCT

    public MultipleStateButton(pumpkin.display.MovieClip root,string path, string filename, int nbState, EventDispatcher.EventCallback listenerFunc)
	{
		m_root = root;
		m_nbState = nbState;

        // The image goes into the child clip "imageButton" only when both path and filename are
        // non-empty.
        if (path != null && filename != null && path != String.Empty && filename != String.Empty)
		{
			this.m_image = new ImgContainer(((DisplayObjectContainer)m_root).getChildByName("imageButton") as MovieClip, false);
			this.m_image.AddImage(path,filename,true,false,false,new Color());
		}

		m_listenerFunc = listenerFunc;

		root.gotoAndStop(1);
		this.m_root.addEventListener(MouseEvent.MOUSE_UP, this.DoMouseUp);
		this.m_root.addEventListener(MouseEvent.MOUSE_DOWN, this.DoMouseDown);
		this.m_root.addEventListener(MouseEvent.CLICK, this.DoAction);
	}

	public void DoMouseUp(CEvent mouseEvent)
	{
		// An empty forbidden list skips the state lookup. Otherwise an event in a forbidden state
		// is dropped, and the frame does not change.
		if (this.m_forbiddenStates.Count == 0 || !this.m_forbiddenStates.Contains (WBGameSceneManager.GetSceneManager ().m_actionManager.GetCurrentState ()))
		{
			// An unauthorized state does not block the event. It only resets the action manager
			// first.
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
			// The callback is invoked without a null check, so the constructor's listenerFunc must
			// not be null.
			m_listenerFunc (mouseEvent);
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

	/// <summary>
	/// The state is not checked against m_nbState. An out-of-range value is pulled back to 1 only
	/// on the next press or release.
	/// </summary>
	public void SetState(int state)
	{
		m_currentState = state;
		m_root.gotoAndStop (m_currentState);
	}

	public void ResetState()
	{
		m_currentState = 1;
		m_root.gotoAndStop (m_currentState);
	}

	protected virtual void ButtonMouseUp(CEvent mouseEvent)
	{
		Debug.Log ("ButtonMouseUp");

		if (m_mouseDown)
		{
			// Example with 4 states: 1 goes to 3, then 5 exceeds 4 and wraps to 1. With 3 states
			// it goes from 1 to 3 and then back to 1.
			m_currentState += 2;
			if (m_currentState > m_nbState)
			{
				m_currentState = 1;
			}
			m_root.gotoAndStop (m_currentState);

			m_mouseDown = false;
		}
	}
	
	protected virtual void ButtonMouseDown(CEvent mouseEvent)
	{
		Debug.Log ("ButtonMouseDown");
		if (!m_mouseDown)
		{
			// Brings an index left out of range by SetState back to 1 before showing it.
			if (m_currentState > m_nbState)
			{
				m_currentState = 1;
			}

			m_root.gotoAndStop(m_currentState);

			m_mouseDown = true;
		}
	}
	
	protected virtual void ButtonMouseLeave(CEvent mouseEvent)
	{
		Debug.Log ("ButtonMouseLeave");

		// Steps back one frame, and 0 wraps to the last state: with 4 states, 1 becomes 4.
		m_currentState--;
		if(m_currentState == 0)
		{
			m_currentState = m_nbState;
		}

		m_root.gotoAndStop(m_currentState);
	}
}
