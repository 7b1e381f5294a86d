/*
 * Keeps an on-screen debug log in debug builds. ActivatePopup appends to the static message,
 * shared by every instance, and copies it into the Text on popupTextArea. OnGUI draws a corner
 * button that shows or hides the popup object. Awake keeps the object across scene loads and adds
 * the first entry.
 */
using UnityEngine;
using UnityEngine.UI;
using GameRules;

public class DebugPopup : MonoBehaviour {
	public GameObject popup;
	public GameObject popupTextArea;

    private Rect popupRect = new Rect(0,0,0,0);
    private Rect popupButton = new Rect(Screen.width * 0.66f, 0f, Screen.height * 0.12f, Screen.height * 0.12f);

    public static string message = string.Empty;

	private bool popupInitialized = false;

    GUIStyle style = new GUIStyle();
	bool open = false;

	void Awake()
	{
		DontDestroyOnLoad(this);
		ActivatePopup("ACTIVATION");
	}
		
	public void ActivatePopup (string msgToAdd)
	{
		if (Debug.isDebugBuild)
		{
			// Logs the text gathered so far, before this message is added.
			Debug.Log("[DEBUG POPUP]" + DebugPopup.message);
			if(!popupInitialized)
			{
				InitializePopup();
			}

            // The ACTIVATION entry is tagged with the upper-cased scene name, e.g. [MENU]
            // ACTIVATION; any other text gets a *** prefix.
            if(msgToAdd != "ACTIVATION")
            {
				DebugPopup.message += "\n" +" *** " + msgToAdd;


				if(popupTextArea)
				{
					popupTextArea.GetComponent<Text>().text = DebugPopup.message;
				}
            }
            else
            {
				DebugPopup.message += "\n" + "[" + Application.loadedLevelName.ToUpper() + "] " + msgToAdd;


				if(popupTextArea)
				{
					popupTextArea.GetComponent<Text>().text = DebugPopup.message;
				}
            }
		}
	}

    void OnGUI()
	{
		if(Debug.isDebugBuild)
		{
			if(open)
			{
                // The label shows the current state. Clicking flips open first, so an exception
                // from SetActive, swallowed below, still leaves the state flipped.
                if (GUI.Button(popupButton, "Debug\n" + "OPEN"))
				{
					open = false;
					try
					{
						popup.SetActive(false);
					}
					catch(System.Exception){}
				}
			}
			else
			{
                if (GUI.Button(popupButton, "Debug\n" + "CLOSED"))
				{
					open = true;
					try
					{
						popup.SetActive(true);
					}
					catch(System.Exception){}
				}
			}
		}
    }

	private void InitializePopup()
	{
		this.gameObject.name = "DebugPopupPrefab";
		this.gameObject.layer = 5;
		Texture2D popupBackground = new Texture2D(1, 1); 
		style.normal.background = popupBackground;
        style.wordWrap = true;
	    style.normal.textColor = Color.black;
			
	    float offset = Screen.height * 0.05f;
		popupRect = new Rect(0f + offset, 0f + offset, Screen.width * 0.33f, Screen.height - offset*2);

		popupInitialized = true;
	}
}
