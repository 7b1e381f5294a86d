/*
 * A horizontal list that snaps to one item at a time. After the finger is lifted, a fast swipe
 * moves the current index by exactly one item; otherwise the index is set to the item under the
 * centre. The list then snaps to that index. Only the current item and its two neighbours are left
 * visible. With the background constructor, each new index also loads a background picture whose
 * folder comes from BattleNum.
 */
using System;
using UnityEngine;

public class BattleScrollList : SnapScrollList
{
	// Use this for initialization
	public BattleScrollList(pumpkin.display.MovieClip root, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None, float imulseRange = 1) : base(root, scrollListAvailableDirection, false) 
	{
		m_oldPosition = 0;
		m_autoSwitchingBackground = false;
		m_impulseRange = imulseRange;
	}

	private bool m_autoSwitchingBackground;
	private int m_oldPosition;
	private ImgContainer m_imgBackgroundBattleRef;

	/// <summary>
	/// Enables background switching for the given image container and fixes the impulse range at 1.
	/// </summary>
	public BattleScrollList(pumpkin.display.MovieClip root, ImgContainer imgBackgroundBattleRef, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None, bool hideElementByCenter = false) : base(root, scrollListAvailableDirection, hideElementByCenter)
	{
		m_oldPosition = 0;
		m_autoSwitchingBackground = true;
		m_imgBackgroundBattleRef = imgBackgroundBattleRef;
		m_impulseRange = 1f;
	}
	
	public override void Update()
	{
		// Passes false for both edge flags and drops the snap result.
		Update (false, false);
	}
	
	public int Update(bool hasFirstElement, bool hasLastElement)
	{
		int RetourOnClick = 0;
		if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
		{
			if (m_content.numChildren != 0)
			{
				if (InputManagerUnity.Instance.InputManager.TouchCount == 0)
				{
					m_scrollListClicked = false;	
					if (m_snapSnate == SnapState.MustSnap)
					{
						SpeedCalcul();
						// Any speed past the impulse range moves exactly one item, whatever its
						// size. A negative x speed (a leftward drag) advances, so with range 1 a
						// speed of -3 goes from 2 to 3.
						if (Math.Abs(m_speed.x) > m_impulseRange)
						{
							if (m_speed.x < 0)
							{
								m_actualPosition ++;
							}
							else
							{
								m_actualPosition --;
							}
						}
						else
						{
							// Finds the item under the list's centre, taking child 0's width as
							// every item's width. For example, width 800, scale 1, content.x -900
							// and item width 400 give (400+900)/400 = 3.25, so index 3.
							m_actualPosition =  (int)((m_largeurList / 2 * m_content.scaleX - m_content.x) / (m_content.getChildAt(0).width * m_content.scaleX));
						}
						// Only this path sets the return value, so every other frame returns 0.
						RetourOnClick = LaunchUpdateSnap(0, hasFirstElement, hasLastElement);
					}
				}

				UpdateSnapState();
				MoveOnScrollListClicked();
	
				// Visibility and background are refreshed only on frames where the index has
				// changed.
				if (m_oldPosition != m_actualPosition)
				{
					m_oldPosition = m_actualPosition;
					pumpkin.display.MovieClip sprite = m_root.getChildByName("scrollListContent") as pumpkin.display.MovieClip;
					for (int i=0; i< sprite.numChildren; i++)
					{
						sprite.getChildAt(i).visible = false;
					}
					// Neighbours are shown only if they exist, so index 0 shows items 0 and 1.
					if (m_actualPosition-1 >= 0)
					{
						sprite.getChildAt(m_actualPosition-1).visible = true;				
					}
					if(m_actualPosition+1 < sprite.numChildren)
					{
						sprite.getChildAt(m_actualPosition+1).visible = true;
					}
					sprite.getChildAt(m_actualPosition).visible = true;
					
					if(m_autoSwitchingBackground)
					{
						GUIManager.Instance.LoadPictureAsBackground(m_imgBackgroundBattleRef, "WB000/" + BattleNum() + "/", "background");
						GUIManager.Instance.ResizePanel(m_imgBackgroundBattleRef);
					}
				}
			}
			
		}
		else
		{
			Debug.LogError("ScrollListDirection shouldn't be different to \"Horizontal\" in a BattleScrollList");
		}
		return RetourOnClick;
	}

	/// <summary>
	/// Uses the one-based index, padded to two digits, as a key suffix. It returns the parameter
	/// string stored under that key, not the number itself.
	/// </summary>
	public string BattleNum()
	{
		string str = string.Empty;
		// Pads one digit with a zero: position 0 gives "01" and position 8 gives "09", as the test
		// is < 10.
		if (m_actualPosition + 1 < 10)
		{
			str = "0" + (m_actualPosition + 1);
		}
		else
		{
			str = "" + (m_actualPosition + 1);
		}
		return PortalHelper.Instance.ParametersData.GetParameterString("WB000PORBAS0" + str, 0);
	}
}
