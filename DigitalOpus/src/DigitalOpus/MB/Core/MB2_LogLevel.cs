using UnityEngine;

namespace DigitalOpus.MB.Core{
	/// <summary>
	/// MB2_ log level.
	/// </summary>
	public enum MB2_LogLevel{
		/// <summary>
		/// Levels are ordered none (0) through trace (5), so reordering changes numeric comparisons
		/// and serialized values.
		/// </summary>
		none,
		error,
		warn,
		info,
		debug,
		trace
	}
}
