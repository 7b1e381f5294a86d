using UnityEngine;

namespace DigitalOpus.MB.Core{
	/// <summary>
	/// MB2_ validation level.
	/// </summary>
	public enum MB2_ValidationLevel{
		/// <summary>
		/// none is 0, so an unset validation level reads as none.
		/// </summary>
		none,
		quick,
		robust
	}
}
