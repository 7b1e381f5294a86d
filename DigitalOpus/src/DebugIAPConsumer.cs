/*
 * In debug builds, draws a corner button whose click sets a flag. The next LateUpdate then
 * consumes every product id in IAPList.BattleIdProductIdMap through GoogleIAB, ignores any
 * exception and clears the flag.
 */
using System;
using System.Linq;
using UnityEngine;

public class DebugIAPConsumer : MonoBehaviour
{
    private Rect consumeRect = new Rect(Screen.width * 0.75f, 0f, Screen.height * 0.12f, Screen.height * 0.12f);

	// Use this for initialization
	public virtual void Awake ()
	{
	    // Keeps the button across scene loads.
	    DontDestroyOnLoad(this);
	}
	
	public virtual void LateUpdate ()
	{
        if(Debug.isDebugBuild && startedConsume)
        {
            try
            {
                GoogleIAB.consumeProducts(IAPList.BattleIdProductIdMap.Values.ToArray());
            }catch(Exception)
            {

            }
            startedConsume = false;
        }
	}

    bool startedConsume = false;
    private void OnGUI()
    {
        if (Debug.isDebugBuild && GUI.Button(consumeRect, "Consume\nAll IAPs"))
        {
            startedConsume = true;
        }
    }
}
