/*
 * Interface with one member, UnlockContent, which takes no arguments and returns a bool.
 */
using UnityEngine;

public interface INonConsumableItem
{
	bool UnlockContent();
}
