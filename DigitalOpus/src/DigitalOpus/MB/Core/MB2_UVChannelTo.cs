using UnityEngine;

namespace DigitalOpus.MB.Core{
	/// <summary>
	/// Progress update delegate.
	/// </summary>
	public delegate void ProgressUpdateDelegate(string msg, float progress);
}
