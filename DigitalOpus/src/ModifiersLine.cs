/// <summary>
/// Fills one two-column row of a movie clip with a localized title, two tinted value backgrounds
/// and two value texts. Initialize must run first: it hides the spacing box, sets the title and the
/// tints, stores both values and then calls UpdateValues. Setting AttackValue or DefenseValue only
/// changes the stored field, so the shown text stays the same until UpdateValues is called again.
/// </summary>
public class ModifiersLine : WBMovieClip
{
	
	private int m_attackValue;	
	public int AttackValue 
	{ get { return m_attackValue; } set {m_attackValue = value; } }
	
	private int m_defenseValue;
	public int DefenseValue
	{ get { return m_defenseValue; } set {m_defenseValue = value; } }
	
	public ModifiersLine()
		: base()
	{
		
	}
	
	public void Initialize(string titleLocalStringId, int attackValue, int defenseValue, UnityEngine.Color colorLeft, UnityEngine.Color colorRight, UnityEngine.Color colorLeftLight, UnityEngine.Color colorRightLight)
	{
		
		pumpkin.display.MovieClip spacingBoxMovieClip = (m_movieClip.getChildByName("spacingBox") as pumpkin.display.MovieClip);
		spacingBoxMovieClip.alpha = 0.0f;
		
		pumpkin.text.TextField tileField = (m_movieClip.getChildByName("text") as pumpkin.text.TextField);
		tileField.text = LocalstringManager.Instance.GetLocalstring(titleLocalStringId);
		
		pumpkin.display.MovieClip valueContainer1MovieClip = (m_movieClip.getChildByName("valueContainer1") as pumpkin.display.MovieClip);
		// Color is a struct, so changing alpha here leaves the caller's colorLeft untouched. The
		// background then gets the same hue at 0.3 alpha.
		UnityEngine.Color tintColorLeft = colorLeft;
		tintColorLeft.a = 0.3f;
		valueContainer1MovieClip.colorTransform = tintColorLeft;
		
		pumpkin.display.MovieClip valueContainer2MovieClip = (m_movieClip.getChildByName("valueContainer2") as pumpkin.display.MovieClip);
		UnityEngine.Color tintColorRight = colorRight;
		tintColorRight.a = 0.3f;
		valueContainer2MovieClip.colorTransform = tintColorRight;
		
		m_attackValue = attackValue;
		m_defenseValue = defenseValue;
		
		UpdateValues(colorLeftLight, colorRightLight);
		
	}

	public void UpdateValues(UnityEngine.Color colorLeftLight, UnityEngine.Color colorRightLight)
	{
		pumpkin.text.TextField valueLeftField = (m_movieClip.getChildByName("value1") as pumpkin.text.TextField);
		pumpkin.text.TextField valueRightField = (m_movieClip.getChildByName("value2") as pumpkin.text.TextField);
		
		valueLeftField.text = ConvertValueToString(m_attackValue);
		valueLeftField.colorTransform = colorLeftLight;		
		
		valueRightField.text = ConvertValueToString(m_defenseValue);
		valueRightField.colorTransform = colorRightLight;
	}
	
	/// <summary>
	/// Zero becomes the placeholder " -" (note the leading space), and any other value goes through
	/// FormatCombatModifierInteger.
	/// </summary>
	private string ConvertValueToString(int value)
	{
		if(value == 0)
		{
			return " -";			
		}
		else
		{
			return GameRules.WBString.FormatCombatModifierInteger(value);
		}
	}
	
}
