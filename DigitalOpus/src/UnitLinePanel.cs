/*
 * Fills one row of a battle result table from a UnitLineResult: background tints, the localized
 * unit name, five stat values and a localized result label. ThisIsAnAttackerUnit decides whether
 * the fourth or the fifth column gets the light highlight. The matching text color is swapped so
 * it stands out against that background. Stat values of zero are shown as "-" through
 * ConvertValueToString.
 */
using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using GameRules;

public class UnitLinePanel : WBMovieClip 
{
	/// <summary>
	/// Initialize the specified color, colorLight, unitLineResult and battleName.
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="colorLight">Color light.</param>
	/// <param name="unitLineResult">Unit line result.</param>
	/// <param name="battleName">Battle name.</param>
	public void Initialize( UnityEngine.Color color, UnityEngine.Color colorLight, UnitLineResult unitLineResult, string battleName)
	{
		m_movieClip.visible = true;

		// Color is a struct, so this copy gets alpha 0.7 while color itself stays opaque for the
		// text below.
		Color backgroundColor = color;
		backgroundColor.a = 0.7f;
		
		MovieClip bg = m_movieClip.getChildByName("bg1") as MovieClip;
		bg.colorTransform = backgroundColor;
		
		bg = m_movieClip.getChildByName("bg2") as MovieClip;
		bg.colorTransform = backgroundColor;

		bg = m_movieClip.getChildByName("bg3") as MovieClip;
		bg.colorTransform = backgroundColor;
		
		bg = m_movieClip.getChildByName("bg4") as MovieClip;
		// Attacker rows highlight column 4 and defender rows highlight column 5, with colorLight.
		// The other column keeps the translucent base color.
		bg.colorTransform = unitLineResult.ThisIsAnAttackerUnit ? colorLight : backgroundColor;

		bg = m_movieClip.getChildByName("bg5") as MovieClip;
		bg.colorTransform = unitLineResult.ThisIsAnAttackerUnit ? backgroundColor : colorLight;
		
		TextField unitName = m_movieClip.getChildByName("textUnit") as TextField;
		unitName.text = LocalstringManager.Instance.GetLocalstring(unitLineResult.Name);

		unitName = m_movieClip.getChildByName("text1") as TextField;
		unitName.colorTransform = colorLight;
		unitName.text = ConvertValueToString(unitLineResult.PV);

		unitName = m_movieClip.getChildByName("text2") as TextField;
		unitName.colorTransform = colorLight;
		unitName.text = ConvertValueToString(unitLineResult.Fat);

		unitName = m_movieClip.getChildByName("text3") as TextField;
		unitName.colorTransform = colorLight;
		unitName.text = ConvertValueToString(unitLineResult.Sta);
		
		unitName = m_movieClip.getChildByName("text4") as TextField;
		// Text colors are the reverse of the backgrounds: the highlighted column's value uses the
		// full color on its light background, and the other column uses colorLight.
		unitName.colorTransform = unitLineResult.ThisIsAnAttackerUnit ? color : colorLight;
		unitName.text = ConvertValueToString(unitLineResult.Att);

		unitName = m_movieClip.getChildByName("text5") as TextField;
		unitName.colorTransform = unitLineResult.ThisIsAnAttackerUnit ? colorLight : color;
		unitName.text = ConvertValueToString(unitLineResult.Def);
		
		unitName = m_movieClip.getChildByName("textResult") as TextField;
		unitName.colorTransform = colorLight;

		// Any keyword not matched by a case below leaves this empty, which clears the result
		// field.
		string textResultToDisplay = string.Empty;
		
		switch(unitLineResult.Keyword)
		{
			case UnitLineResultKeyword.None :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN012");
			break;
			
			// The stack keywords and NeutralCoefficient join WB000TRACRT023 to a second string
			// with " : ". Combat, Chase and Survive join WB000TRACRT033 to theirs with a single
			// space.
			case UnitLineResultKeyword.StackAttack :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT023") + " : " + LocalstringManager.Instance.GetLocalstring("WB000TRACRT024");
			break;
			
			case UnitLineResultKeyword.StackDefense :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT023") + " : " + LocalstringManager.Instance.GetLocalstring("WB000TRACRT025");
			break;
			
			case UnitLineResultKeyword.NeutralCoefficient :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT023") + " : " + LocalstringManager.Instance.GetLocalstring("WB000TRAGEN012");
			break;
			
			case UnitLineResultKeyword.Combat :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT033") + " " + LocalstringManager.Instance.GetLocalstring("WB000TRACRT034");
			break;
			
			case UnitLineResultKeyword.Chase :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT033") + " " + LocalstringManager.Instance.GetLocalstring("WB000TRACRT035");
			break;
			
			case UnitLineResultKeyword.Survive :
				textResultToDisplay = LocalstringManager.Instance.GetLocalstring("WB000TRACRT033") + " " + LocalstringManager.Instance.GetLocalstring("WB000TRACRT036");
			break;
		}

		unitName.text = textResultToDisplay;
	}

	/// <summary>
	/// Converts the value to a string.
	/// </summary>
	/// <returns>The value to string.</returns>
	/// <param name="value">Value.</param>
	public string ConvertValueToString(int value)
	{
		// Only zero becomes a dash. Other values print as plain numbers, so 12 gives "12" and -3
		// gives "-3".
		if(value == 0)
		{
			return "-";
		}
		else 
		{
			return value.ToString();
		}
	}
}
