/*
 * A vertical snapping list of text lines. Each frame it works out the centred index from content
 * y. Texts fade with their distance from that index, and a scroll bar clip is placed by mapping
 * the content position into the bar's travel range. A tap selects a line if the pointer moves less
 * than 10 units between ButtonMouseDown and MouseUp. PositionHasChanged is raised when the index
 * moves to a new valid item, and the caller clears it.
 */
using UnityEngine;

public class ScenarioScrollList : SnapScrollList
{
	
	// Use this for initialization
	public ScenarioScrollList(pumpkin.display.MovieClip root, int offSetTextLine, int offSetBarre, pumpkin.display.MovieClip barre, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None) : base(root, scrollListAvailableDirection, false) 
	{
		m_barreRef = barre;
		m_oldPosition = 0;
		m_positionHasChanged = false;
		m_offSetTextLine = offSetTextLine;
		m_offSetBarre = offSetBarre;
		
		// The bar is hidden until AddItem brings the count past one.
		m_barreRef.visible = false;
		m_positionOnClickY = 0;
	}
	
	private pumpkin.display.MovieClip m_barreRef;
	private int m_oldPosition;
	private bool m_positionHasChanged;
	private int m_offSetTextLine;
	private int m_offSetBarre;
	private float m_positionOnClickY;
	
	public bool PositionHasChanged	
	{
		get
		{
			return m_positionHasChanged;
		}
		set
		{
			m_positionHasChanged = value;
		}
	}
	
	/// <summary>
	/// Jumps straight to an index and snaps with the text offset applied.
	/// </summary>
	public void SetPosition(int position)
	{
		m_actualPosition = position;
		LaunchUpdateSnap(m_offSetTextLine, false, false);
	}
	
	public void SetOffsetPosition()
	{
		// Centres the item at the current index, plus the text offset. Index 2, item height 50,
		// list height 300, scale 1 and offset 10 give -100 + 125 + 10 = 35.
		m_content.y = (-m_actualPosition * (m_content.getChildAt(0).height * m_content.scaleY)) + ((m_hauteurList - (m_content.getChildAt(0).height)) / 2 * m_content.scaleY) + (m_offSetTextLine * m_content.scaleY);
	}
	
	public override void AddItem(pumpkin.display.DisplayObject item, float spacing = 0.0f, ScrollListDirection direction = ScrollListDirection.Vertical)
	{
		base.AddItem(item, spacing, direction);
		// The bar is shown for any count other than 1, so a single line never shows one.
		m_barreRef.visible = m_content.numChildren != 1 ? true : false;
	}

	public void ButtonMouseDown()
	{
		m_positionOnClickY = GetPositionY();
	}
	
	private bool didntMove()
	{
		// Counts as a tap only if the vertical movement since ButtonMouseDown is strictly between
		// -10 and 10.
		return (m_positionOnClickY - GetPositionY() > -10 && m_positionOnClickY - GetPositionY() < 10);
	}
	
	public void MouseUp(int position)
	{
		if(didntMove())
		{
			setPosition(position);
		}
	}
	
	public override void Update()
	{
		if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
		{
            if (InputManagerUnity.Instance.InputManager.TouchCount == 0)
	        {
				m_scrollListClicked = false;	
				if (m_snapSnate == SnapState.MustSnap)
				{
					// The centre index uses child 0's height for every line. Height 300, scale 1,
					// y 35 and item height 50 give (150-35)/50 = 2.3, so index 2.
					m_actualPosition = (int)((m_hauteurList / 2 * m_content.scaleY - m_content.y) / (m_content.getChildAt(0).height * m_content.scaleY));
					
					LaunchUpdateSnap(m_offSetTextLine, false, false);
				}
			}
			// Outside the snap animation, the index follows the content every frame so the fading
			// tracks the drag.
			if(m_snapSnate != SnapState.UpdateSnap)
			{
				m_actualPosition = (int)((m_hauteurList / 2 * m_content.scaleY - m_content.y) / (m_content.getChildAt(0).height * m_content.scaleY));	
			}
			
			UpdateSnapState();
			MoveOnScrollListClicked();

			// Alpha is 1 at the centre, 0.75 one line away, 0.5 two lines away and 0.25 elsewhere.
			// Every child must have a "text" TextField.
			for (int i=0; i< m_content.numChildren; i++)
			{
				pumpkin.text.TextField txt = m_content.getChildAt(i).getChildByName("text") as pumpkin.text.TextField;
				if (i == m_actualPosition - 2 && m_actualPosition - 2 >= 0)
				{ 
					txt.alpha = 0.5f;
				}
				else if (i == m_actualPosition-1 && m_actualPosition - 1 >= 0)
				{
					txt.alpha = 0.75f;
				}
				else if (i == m_actualPosition)
				{
					txt.alpha = 1.0f;
				}
				else if (i == m_actualPosition+1 && m_actualPosition - 2 < m_content.numChildren)
				{
					txt.alpha = 0.75f;
				}
				else if (i == m_actualPosition+2 && m_actualPosition - 2 < m_content.numChildren)
				{
					txt.alpha = 0.5f;
				}
				else
				{
					txt.alpha = 0.25f;
				}
			}

			pumpkin.text.TextField srcContent = m_content.getChildAt(0).getChildByName("text") as pumpkin.text.TextField;
			float inMin = (m_content.y - m_offSetTextLine) / m_content.scaleY;
			// inMax is the unscaled y at which the first line's text would sit centred in the
			// list.
			float inMax = m_hauteurList / 2 - (srcContent.srcHeight / 2);
			float inMin2 = m_hauteurList / 2 + (srcContent.srcHeight / 2) - ((m_currentY + m_offSetTextLine) / m_content.scaleY);
			float outMin = (0 + m_offSetBarre);
			// Keeps the bar m_offSetBarre inside each end of the list, leaving room for the bar's
			// own height at the bottom.
			float outMax = m_hauteurList - m_barreRef.srcHeight - m_offSetBarre;
			m_barreRef.y = GameRules.WBMath.LerpClamped(inMin, inMax, inMin2, outMin, outMax);
		}
		else
		{
			Debug.LogError("ScrollListDirection shouldn't be different to \"Vertical\" in a ScenarioScrollList");
		}
		
		// Runs even when the direction check fails; only in-range indexes raise the change flag.
		if (m_oldPosition != m_actualPosition && m_actualPosition >= 0 && m_actualPosition < m_content.numChildren)
		{
			//-- si la nouvelle position n'est pas la position max
			m_oldPosition = m_actualPosition;
			m_positionHasChanged = true;
		}
	}
}
