namespace GameRules
{
	/// <summary>
	/// Stored as a byte; None is the last value (4), not 0, so a default-initialised field reads as
	/// Split.
	/// </summary>
	public enum StackMoveAction : byte
	{
		Split,
		Remove,
		Create,
		Fusion,
		None
	}
}
