/*
 * Startup component: on Start it logs an analytics event and forces RestrictionManager into
 * existence. It then enables auto-rotation, creates the application folder structure and loads
 * m_levelToLoad, whose serialized default can be changed in the inspector.
 */
using UnityEngine;
using GameRules;

public class SceneLoader : MonoBehaviour 
{
    [SerializeField]
    string m_levelToLoad = "WorldSelector";

    void Start () 
    {

        WBFlurryManager.Instance.LogEvent("Application Started", false, null);
        RestrictionManager.Instance.Create();

		Screen.orientation = ScreenOrientation.AutoRotation;
        FileManager.Instance.CreateApplicationStructure();

		Application.LoadLevel(m_levelToLoad);
    }


	/// <summary>
	/// If loading the current profile does not report ready, it falls back to an existing guest
	/// profile or creates one, then loads it.
	/// </summary>
	void InitializeProfile () {
		bool isReady = WBProfileManager.Instance.InitLoadProfile();
		if (!isReady) {
			WBProfile guest_profile = WBProfileManager.Instance.GetGuestProfileIfExists();
			if (guest_profile == null){
				guest_profile = WBProfileManager.Instance.CreateGuestProfile();
			}
			WBProfileManager.Instance.LoadProfile(guest_profile);
		}
	}
}
