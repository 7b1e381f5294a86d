namespace GameRules
{
	/// <summary>
	/// Invalid is 0, so a default or unset value reads as Invalid rather than any real visibility
	/// level.
	/// </summary>
	public enum StackVisibility
	{
		Invalid,
		Invisible,
		Detected,
		PartlyIdentified,
		Identified
	}
}
