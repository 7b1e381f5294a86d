/*
 * Keeps child objects inactive from Start until Play activates all of them and starts this
 * object's Animation component.
 */
using UnityEngine;

public class ParticleMeshAnimation : MonoBehaviour 
{
	
	private void Start()
	{
		HideChilds ();
	}
	
	public void HideChilds()
	{
		for( int i = 0; i < gameObject.transform.childCount; i++)
			gameObject.transform.GetChild (i).gameObject.SetActive (false);
	}
	
	public void Play()
	{
		for( int i = 0; i < gameObject.transform.childCount; i++)
			gameObject.transform.GetChild (i).gameObject.SetActive (true);
		
		animation.Play();
	}
}
