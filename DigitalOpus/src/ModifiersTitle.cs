/// <summary>
/// Creates a heading row from a named clip. It hides the spacing box and sets the text to one of
/// two localized strings, chosen by firstTitle and converted to upper case.
/// </summary>
public class ModifiersTitle : WBMovieClipOptimized
{
	public ModifiersTitle(string clipName, bool firstTitle) :
		base(clipName)
	{
		
		pumpkin.display.MovieClip spacingBoxMovieClip = (getChildByName("spacingBox") as pumpkin.display.MovieClip);
		spacingBoxMovieClip.alpha = 0.0f;
		
		pumpkin.text.TextField tileField = (getChildByName("text") as pumpkin.text.TextField);
		
		if(firstTitle)
		{
			tileField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT004").ToUpper();
		}
		else
		{
			tileField.text = LocalstringManager.Instance.GetLocalstring("WB000TRAUCT005").ToUpper();
		}
	}	
}
