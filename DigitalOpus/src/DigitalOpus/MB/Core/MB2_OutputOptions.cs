/*
 * Three choices numbered 0 to 2 in order; bakeIntoSceneObject is the default value.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB2_OutputOptions{
		bakeIntoSceneObject,
		bakeMeshAssetsInPlace,
		bakeIntoPrefab
	}
}
