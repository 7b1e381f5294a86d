/*
 * Exception type that adds nothing to Exception beyond its own type.
 */
using UnityEngine;
using System;

public class ProfileException : Exception {

	public ProfileException() 
		: base()
	{
	}


}
