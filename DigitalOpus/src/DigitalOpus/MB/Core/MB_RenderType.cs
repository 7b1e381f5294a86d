/*
 * Two choices: meshRenderer is 0 and the default, and skinnedMeshRenderer is 1.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB_RenderType{
		meshRenderer, 
		skinnedMeshRenderer
	}
}
