/*
 * Interface requiring one parameterless Update method that callers can invoke without knowing the
 * concrete type.
 */
using UnityEngine;

public interface UpdatedManager
{
	void Update();
}
