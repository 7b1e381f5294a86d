using UnityEngine;
using pumpkin.display;
using pumpkin.text;

/// <summary>
/// One row of the stack bonus list; Initialize must run before setValue, since setValue picks its
/// target field from the visibility Initialize sets.
/// </summary>
public class StackLinePanel : WBMovieClip 
{
	/// <summary>
	/// Initialize the specified color, attack and titleExcelID. Attack is true if it is for bookingline, false if it is for battleexplanation.
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="attack">If set to <c>true</c> attack.</param>
	/// <param name="titleExcelID">Title excel I.</param>
	public void Initialize(Color color, bool attack, string titleExcelID, string flag)
	{
		m_movieClip.visible = true;
		TextField title = m_movieClip.getChildByName("textUnit") as TextField;
		title.text = LocalstringManager.Instance.GetLocalstring(titleExcelID).ToUpper() + "  " + flag;
		title.colorTransform = color;

		TextField attackValue = m_movieClip.getChildByName("valueAtt") as TextField;
		TextField defenseValue = m_movieClip.getChildByName("valueDef") as TextField;

		// Exactly one of the two value fields stays visible, so setValue can find the active one
		// by visibility alone.
		if(attack)
		{
			attackValue.colorTransform = color;
			attackValue.visible = true;
			defenseValue.visible = false;
		}
		else
		{
			defenseValue.colorTransform = color;
			defenseValue.visible = true;
			attackValue.visible = false;
		}
	}

	/// <summary>
	/// Sets the value.
	/// </summary>
	/// <param name="value">Value.</param>
	public void setValue( int value )
	{
		TextField attackValue = m_movieClip.getChildByName("valueAtt") as TextField;
		// Falls back to valueDef whenever valueAtt is hidden, so a row never initialized as attack
		// writes into the defense field.
		if(!attackValue.visible)
		{
			attackValue = m_movieClip.getChildByName("valueDef") as TextField;
		}

        // Zero shows as a dash rather than "0"; negative values still print with their sign, e.g.
        // -3 shows "-3".
        if(value == 0)
		{
			attackValue.text = "-";
		}
		else
		{
			attackValue.text = value.ToString();
		}
	}
}
