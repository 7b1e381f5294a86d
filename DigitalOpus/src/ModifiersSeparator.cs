/// <summary>
/// Creates a spacer row from a named clip and makes its spacing box fully transparent.
/// </summary>
public class ModifiersSeparator : WBMovieClipOptimized
{
	
	public ModifiersSeparator(string clipName) : base(clipName)
	{
		pumpkin.display.MovieClip spacingBoxMovieClip = (getChildByName("spacingBox") as pumpkin.display.MovieClip);
		spacingBoxMovieClip.alpha = 0.0f;
	}
	
	
}
