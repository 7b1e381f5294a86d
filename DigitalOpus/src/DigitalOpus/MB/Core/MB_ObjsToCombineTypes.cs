/*
 * Three choices numbered 0 to 2 in order; prefabOnly is the default value.
 */
using UnityEngine;

namespace DigitalOpus.MB.Core{
	public enum MB_ObjsToCombineTypes{
		prefabOnly,
		sceneObjOnly,
		dontCare
	}
}
