/*
 * Serializable enum of three states with values 0, 1 and 2, so Disabled is the default.
 */
using System;
using UnityEngine;

[Serializable]
public enum IaState
{
	Disabled,
	DoNothing,
	Play
}
