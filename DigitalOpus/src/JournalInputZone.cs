/*
 * Turns this object into an invisible click zone. Start hides its renderer, and each frame a click
 * that hits the object's own collider opens the journal's turn-beginning panel, unless a camera
 * interpolation is running.
 */
using UnityEngine;

public class JournalInputZone : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        if (renderer != null)
            renderer.enabled = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (JournalInputZonePicked() && !WBGameSceneManager.GetSceneManager().m_cameraController.InterpolationInProgress)
        {
            ((JournalPanel)GUIManager.Instance.GetPage(UniSWFPageId.JournalPanel)).DisplayTurnBeginningPanel();
        }
    }

    private bool JournalInputZonePicked()
    {
        if (InputManagerUnity.Instance.InputManager.HasClicked)
        {
            // The ray runs from the main camera through the last click position and is tested only
            // against this collider, up to 3000 units.
            Ray inputRay = Camera.main.ScreenPointToRay(InputManagerUnity.Instance.InputManager.LastClickPos);
            RaycastHit hit;
            if (collider != null)
            {
                bool pickHit = collider.Raycast(inputRay, out hit, 3000.0f);
                if (pickHit)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
