/// <summary>
/// Builds a result row from a named clip. The constructor hides the spacing box and picks one of
/// two localized titles by firstResult. Initialize(value) then shows the title alone when value is
/// zero. Otherwise it shows the container and the formatted value, and hides the title.
/// </summary>
public class ModifiersResult : WBMovieClipOptimized
{
	public ModifiersResult(string clipName, bool firstResult) :
		base(clipName)
	{
		
		
		pumpkin.display.MovieClip spacingBoxMovieClip = (getChildByName("spacingBox") as pumpkin.display.MovieClip);
		spacingBoxMovieClip.alpha = 0.0f;		
		
		pumpkin.text.TextField tileField = (getChildByName("text") as pumpkin.text.TextField);
		
		if(firstResult)
		{
			tileField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT007");
		}
		else
		{
			tileField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT008");
		}			
	}
	
	public void Initialize(int value)
	{
		pumpkin.display.MovieClip resultContainer= (getChildByName("resultContainer") as pumpkin.display.MovieClip);
		pumpkin.text.TextField tileField = (getChildByName("text") as pumpkin.text.TextField);		
		pumpkin.text.TextField valueField = (getChildByName("value") as pumpkin.text.TextField);		
		
		// The two branches set opposite visibilities, so after this call the title and the
		// value/container pair are never shown together.
		if(value == 0)
		{
			tileField.visible = true;
			resultContainer.visible = false;
			valueField.visible = false;
		}
		else
		{
			resultContainer.visible = true;
			valueField.visible = true;
			valueField.text = GameRules.WBString.FormatCombatModifierInteger(value);
			tileField.visible = false;
		}
	}
}
