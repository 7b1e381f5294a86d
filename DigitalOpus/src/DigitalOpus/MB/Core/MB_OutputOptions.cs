/*
 * Four choices numbered 0 to 3; bakeIntoPrefab is 0 here but 2 in MB2_OutputOptions, so the values
 * don't match.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB_OutputOptions{
		bakeIntoPrefab,
		bakeMeshsInPlace,
		bakeTextureAtlasesOnly,
		bakeIntoSceneObject
	}
}
