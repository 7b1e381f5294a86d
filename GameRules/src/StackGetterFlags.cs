/*
 * Combinable bit flags, each member a distinct power of two.
 */
using System;

namespace GameRules
{
	[Flags]
	public enum StackGetterFlags
	{
		Friendly = 1,
		Enemy = 2,
		Player = 4,
		Available = 8,
		NotAvailable = 16,
		CanMove = 32,
		CanNotMove = 64,
		/// <summary>
		/// 127 is 1+2+4+8+16+32+64, every flag set.
		/// </summary>
		All = 127
	}
}
