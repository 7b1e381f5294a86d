/*
 * Two choices with values 0 and 1; UnitysPackTextures is the default value.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB2_PackingAlgorithmEnum{
		UnitysPackTextures,
		MeshBakerTexturePacker
	}
}
