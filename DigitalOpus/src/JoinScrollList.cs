/*
 * A scroll list that, while a touch is active, records whether the content has been dragged past a
 * fifth of its height. State becomes 1 past the lower threshold and -1 past the upper one. After
 * release, if the base has flagged m_NextAndPreviousLaunch, Update returns that direction once and
 * resets State. LaunchSwitch is raised on each state change and left for the caller to clear.
 */
using UnityEngine;

public class JoinScrollList : ScrollList
{
	
	private int m_state;
	private bool m_launchSwitch;
	public JoinScrollList(pumpkin.display.MovieClip root, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None) : base(root, scrollListAvailableDirection) 
	{
		m_state = 0;
		m_launchSwitch = false;
	}
	
	/// <summary>
	/// Write-only. LaunchSwitch is raised only when the value actually changes.
	/// </summary>
	public int State
	{
		set
		{
			if (m_state != value)
			{
				m_state = value;
				m_launchSwitch = true;
			}
		}
	}
	
	public bool LaunchSwitch
	{
		get
		{
			return m_launchSwitch;
		}
		set
		{
			m_launchSwitch = value;
		}
	}
	
	public ScrollListDirection ScrollListAvailableDirection
	{
		get
		{
			return m_scrollListAvailableDirection;
		}
	}
	
	private bool PreviousY()
	{
		// With height 500 and scale 1 the threshold is 200, so pulling content.y below... down
		// past 200 means previous.
		float focus = m_hauteurList * 2 / 5 * m_content.scaleY;
		
		if (m_content.y > focus)
		{
			return true;
		}
		return false;
	}
	
	private  bool NextY()
	{
		// Content y plus m_currentY must fall below 3/5 of the height (300 for height 500). This
		// is never true when the direction is None.
		float focus = m_hauteurList * 3 / 5 * m_content.scaleY;

		if (((m_content.y + m_currentY) < focus) && m_scrollListAvailableDirection != ScrollListDirection.None)
		{
			return true;
		}
		return false;
	}

	public int Update()
	{
		// The base update runs first, and its m_NextAndPreviousLaunch flag is read afterwards.
		base.Update();

		if (InputManagerUnity.Instance.InputManager.TouchCount == 0)
        {
			// The flag is cleared at once, so a release returns a nonzero value at most once.
			if (m_NextAndPreviousLaunch)
			{
				m_NextAndPreviousLaunch = false;
				if (m_state > 0)
				{
					State = 0;
					return 1;
				}
				else if (m_state < 0)
				{
					State = 0;
					return -1;
				}				
			}
        }
		else if (NextY())
		{
			State = 1;
		}
        else if (PreviousY())
		{
			State = -1;
		}
        else 
   	    {
			State = 0;
    	}
		
		return 0;
	}
}
