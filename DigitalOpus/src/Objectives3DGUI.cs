/*
 * Shows an objective's info panel in 3D space on top of its map hexagon. Initialize finds the
 * hexagon for the objective's coordinate, fills the movie clip's text fields (title, per-turn
 * points and end points for the active faction, total points), picks an icon frame and wires the
 * close button. Every frame, Update keeps the object on the hexagon and scales it from the
 * camera's profile lerp. LateUpdate copies the clip's renderer materials once with raised render
 * queues, then keeps reassigning those copies. OnDestroy unloads the clip's SWF.
 */
using UnityEngine;
using System.Collections;
using GameRules;
using pumpkin;
using pumpkin.events;
using pumpkin.tweener;
using pumpkin.swf;
using pumpkin.display;
using pumpkin.text;

public class Objectives3DGUI : MonoBehaviour
{
    // Variables
    public Vector3 offsetPosition = Vector3.zero;
    /// <summary>
    /// Lower and upper uniform scale that Update maps from the camera's CurrentProfileLerp: a lerp
    /// of 0 gives the minimum and 1 gives the maximum.
    /// </summary>
    public float m_minScaleValue = 1.0f;
    public float m_maxScaleValue = 2.0f;
    /// <summary>
    /// Duration passed as the tween "time" to both the fade-in and the fade-out.
    /// </summary>
    public float m_transitionTime = 0.5f;

    /// <summary>
    /// Assigned in Initialize; OnDestroy checks it before unloading, so a component that was never
    /// initialized skips the unload.
    /// </summary>
    private MovieClipBehaviour movieClipBehaviour;
    private IngameCameraController m_cameraController = null;
    /// <summary>
    /// Graphic hexagon this panel follows. It stays null until Initialize, so Update does nothing
    /// before then.
    /// </summary>
    private GameObject m_linkedObjective = null;
    private MovieClip m_closeButton;
    /// <summary>
    /// Must carry a MovieClipBehaviour with the named child clips and text fields read in
    /// Initialize; LateUpdate also swaps its renderer's shared materials.
    /// </summary>
    public GameObject m_objectiveClip;
    
    // shared materials
    Material[] m_sharedMats = null;

    public void OnDestroy()
    {
        if (movieClipBehaviour)
            MovieClipPlayer.unloadSwf(movieClipBehaviour.movieClip.swfUri.swf);
    }
    public void Initialize(ObjectiveDisplay objective, bool isImmediate)
    {
        m_cameraController = WBGameSceneManager.GetSceneManager().m_cameraController;

        // Get Graphic Hexagon
        GameObject hexagon = WBGameSceneManager.GetSceneManager().m_scenarioManager.m_mapManager.GetGraphicHexagonByCoord(objective.m_objective.coordinate);
        m_linkedObjective = hexagon;
        // Called directly so position and scale are correct right away, without waiting for the
        // next frame's Update.
        Update();

        //Get MCBehaviour
        movieClipBehaviour = m_objectiveClip.GetComponent<MovieClipBehaviour>();

        //Get Interactive Items
        MovieClip activationClip = movieClipBehaviour.movieClip.getChildByName<MovieClip>("objectiveTexts");
        m_closeButton = movieClipBehaviour.movieClip.getChildByName<MovieClip>("closeButton");

        // Routes activation of the close button clip to OnCloseObjectivePanel.
        TwoStateButton bouton = new TwoStateButton(m_closeButton, null, null, OnCloseObjectivePanel);

        //Set Text
        TextField textTitleObjectives = activationClip.getChildByName<TextField>("textObjectivesTitle");
        // Look for the local string by the sub id
        var sLocalString = LocalstringManager.Instance.GetLocalstring(objective.m_objText);
        // The localised text holds the principal objective titles separated by periods, and
        // m_objIndex picks one; for example "Take the bridge. Hold the town" with index 1 gives
        // "Hold the town" after Trim. An index out of range leaves the title empty.
        string[] array = sLocalString.Split('.');
        string title = "";
		if (objective.m_objective.type == GameRules.ScenarioLogic.ObjectifType.Principal) 
		{
			if (objective.m_objIndex < array.Length && objective.m_objIndex >= 0) {
				title = array [objective.m_objIndex].Trim ();
			}
		} 
		else 
		{
			// Objectives that are not principal all use one fixed localised title instead of a
			// split entry.
			title = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT006");
		}

		textTitleObjectives.text = title;


        // The original Y is captured only once per component, so later Initialize calls re-centre
        // from the authored position instead of stacking offsets.
        if (!m_firstYPositionInitialized)
        {
            m_firstYPosition = textTitleObjectives.y;
            m_firstYPositionInitialized = true;
        }

        // A short title (height under 20) is moved down by half its height; for example y 100 and
        // height 16 give y 108. Taller titles go back to the captured Y.
        if (textTitleObjectives.height < 20)
        {
            textTitleObjectives.y = m_firstYPosition + (textTitleObjectives.height / 2.0f);
        }
        else
        {
            textTitleObjectives.y = m_firstYPosition;
        }

        TextField textSubTitleObjectives = activationClip.getChildByName<TextField>("textObjectivesSubTitle");
        textSubTitleObjectives.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT002");

        // Points per turns
        int pointByEndTurn = objective.m_objective.VPRedEndPoints;
        // Red values are the default and are replaced below when the active faction is Blue.
        int pointsPerTurn = objective.m_objective.VPRedPerTurn;
        // If the friendly faction is the blue then update value with blue constants
        if (WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic().ScenarioDatas.ActiveFaction == ScenarioConstants.Faction.Blue)
        {
            pointByEndTurn = objective.m_objective.VPBlueEndPoints;
            pointsPerTurn = objective.m_objective.VPBluePerTurn;
        }

        TextField textLineObjecives1 = activationClip.getChildByName<TextField>("textObjectives1");
        textLineObjecives1.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT003");
        TextField textLineObjecivesValue1 = activationClip.getChildByName<TextField>("textObjectivesValue1");
        string hexCount = "";
        // The "Nx " prefix appears only when the objective covers several hexes and yields
        // per-turn points; for example 3 hexes at 2 points show "3x 2", while 1 hex or 0 points
        // show just the number.
        if (objective.m_hexCount > 1 && pointsPerTurn > 0)
        {
            hexCount = System.Convert.ToString(objective.m_hexCount) + "x ";
        }
        
        textLineObjecivesValue1.text = hexCount + pointsPerTurn;

        TextField textLineObjecives2 = activationClip.getChildByName<TextField>("textObjectives2");
        textLineObjecives2.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT004");
        TextField textLineObjecivesValue2 = activationClip.getChildByName<TextField>("textObjectivesValue2");
        textLineObjecivesValue2.text = pointByEndTurn.ToString();

        TextField textLineObjecives3 = activationClip.getChildByName<TextField>("textObjectivesTotal");
        textLineObjecives3.text = LocalstringManager.Instance.GetLocalstring("WB000TRAIGT005");
        TextField textLineObjecivesValue3 = activationClip.getChildByName<TextField>("textObjectivesTotalValue");
        textLineObjecivesValue3.text = objective.m_points.ToString();

        
        MovieClip icon = movieClipBehaviour.movieClip.getChildByName<MovieClip>("objectiveIcon");
        // Icon frame 3 is used for immediate display whatever the type; otherwise frame 1 is for
        // principal objectives and frame 2 for the rest.
        if (isImmediate)
        {
            icon.gotoAndStop(3);
        }
        else
        {
            if(objective.m_objective.type == ScenarioLogic.ObjectifType.Principal)
                icon.gotoAndStop(1);
            else
                icon.gotoAndStop(2);
        }


    }
    void OnCloseObjectivePanel(CEvent mouseEvent)
    {
        Debug.Log("OnCloseObjectivePanel");
        // Sets the action manager's objective display state to Big, then sets the menu bar's
        // objective frame to the same state so the two agree.
        WBGameSceneManager.GetSceneManager().m_actionManager.SetStateObjectives(ActionManager.ObjectiveDisplayStates.Big, false, true);

        IngameMenuBar tmp_page = (IngameMenuBar)GUIManager.Instance.GetPage(UniSWFPageId.IngameMenuBar);
        tmp_page.SetFrameObjective(ActionManager.ObjectiveDisplayStates.Big);
    }
    public void ShowMovieClip(MovieClip clip)
    {
        // The clip starts visible but fully transparent, so the tween fades it in from 0 to 1 over
        // m_transitionTime.
        clip.visible = true;
        clip.alpha = 0.0f;
        MovieClip target = clip;

        Hashtable movieArgs = new Hashtable();
        movieArgs.Add("time", m_transitionTime);
        movieArgs.Add("alpha", 1);
        movieArgs.Add("transition", "easeInOutQuint");

        GUIManager.AddTween(target, movieArgs);
    }

    public void HideMovieClip(MovieClip clip)
    {
        // The clip is made visible and opaque first so the fade-out can be seen; visibility is
        // switched off only when the tween completes.
        clip.visible = true;
        clip.alpha = 1.0f;
        MovieClip target = clip;
        Hashtable movieArgs = new Hashtable();
        movieArgs.Add("time", m_transitionTime);
        movieArgs.Add("alpha", 0);
        movieArgs.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(target, movieArgs).OnComplete(HideMovieClipComplete, clip);
    }
    public void HideMovieClipComplete(object parameters)
    {
        // The parameter is the same clip that HideMovieClip passed to OnComplete.
        MovieClip clip = (MovieClip)parameters;
        clip.visible = false;
    }

	void Update () 
	{
		if(m_cameraController != null && m_linkedObjective != null)
		{
			transform.position = m_linkedObjective.transform.position;

			// Scale is lerp × (max − min) + min; with the defaults 1 and 2, a lerp of 0.5 gives a
			// uniform scale of 1.5.
			transform.localScale = ((m_cameraController.CurrentProfileLerp * (m_maxScaleValue-m_minScaleValue))+m_minScaleValue) * Vector3.one;
		}
	}
	void LateUpdate()
	{
		if(m_objectiveClip != null && m_objectiveClip.renderer != null)
		{
			if( m_sharedMats == null)
			{
				// Copies are made only once the renderer has at least two shared materials; until
				// then this branch retries every frame. Each copy gets render queue 3010 + i, so
				// with two materials the queues are 3010 and 3011, and the original shared
				// materials are left unchanged.
				if(m_objectiveClip.renderer.sharedMaterials.Length>=2)
				{
					m_sharedMats = new Material[m_objectiveClip.renderer.sharedMaterials.Length];
					for(int i = 0; i<m_sharedMats.Length; i++)
					{
						m_sharedMats[i] = new Material(m_objectiveClip.renderer.sharedMaterials[i]);
						m_sharedMats[i].renderQueue = 3010+i;
					}
				}
			}
			else
			{
				// The copies are assigned from the frame after they are built and reassigned every
				// frame after that, which puts them back if the renderer's materials get replaced.
				m_objectiveClip.renderer.sharedMaterials = m_sharedMats;
			}

		}
	}


    /// <summary>
    /// Guards the one-time capture of the title's original Y in Initialize.
    /// </summary>
    private bool m_firstYPositionInitialized = false;
    private float m_firstYPosition;
}
