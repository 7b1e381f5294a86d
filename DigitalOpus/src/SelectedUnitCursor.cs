/*
 * Drives a four-variant selection cursor built from a movie clip that has one child clip per
 * variant, each holding "open", "cycle" and "close" sub-clips. Start builds the index-to-name
 * table and hides every sub-clip. LaunchAnimation shows and plays the chosen variant's open clip,
 * and StopAnimation switches from cycle to close. Update polls frame labels to move from open to
 * cycle and from close to stopped. Every call acts on the variant last chosen, and the final step
 * deactivates the action manager's selection cursor, so SetActionManagerRef must have been called
 * before a close animation ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectedUnitCursor : MonoBehaviour 
{
    /// <summary>
    /// Start reads its movieClip, so this must be assigned before Start runs.
    /// </summary>
    public MovieClipBehaviour   m_movieClipBehavior = null;
    public pumpkin.display.MovieClip m_movieClip = null;
	/// <summary>
	/// Set through SetActionManagerRef; Update dereferences it when a close animation reaches its
	/// end.
	/// </summary>
	private ActionManager       m_actionManagerRef = null;

	/// <summary>
	/// The values 0 to 3 double as keys into m_movieClipNameList, so their order must match the
	/// names added in Start.
	/// </summary>
	public enum SelectedCursorType
	{
		player_act = 0,
		player_desact,
		enemy_act,
		enemy_desact
	}
	private SelectedCursorType  m_selectedCursorType = SelectedCursorType.player_act;

	/// <summary>
	/// Update advances open and close by polling frame labels, while stop and cycle wait for an
	/// outside call.
	/// </summary>
	private enum CursorAnimationState
	{
        stop = 0,
		open,
		cycle,
		close
	}
	private CursorAnimationState m_cursorAnimationState = CursorAnimationState.stop;

    private Dictionary<int, string> m_movieClipNameList = null;

    /// <summary>
    /// Releases the swf behind the clip when the component goes away.
    /// </summary>
    void OnDestroy()
    {
        if (m_movieClipBehavior != null)
        {
            pumpkin.swf.MovieClipPlayer.unloadSwf(m_movieClipBehavior.movieClip.swfUri.swf);
        }
    }

    public void Start() 
    {
        m_movieClip = m_movieClipBehavior.movieClip;
        // The table must exist before ResetAnimation, which looks up keys 0 to 3.
        m_movieClipNameList = new Dictionary<int, string>();
        m_movieClipNameList.Add(0, "player_act");
        m_movieClipNameList.Add(1, "player_desact");
        m_movieClipNameList.Add(2, "enemy_act");
        m_movieClipNameList.Add(3, "enemy_desact");

        m_selectedCursorType = SelectedCursorType.player_act;
        m_cursorAnimationState = CursorAnimationState.stop;

        ResetAnimation();
	}

	public void SetActionManagerRef(ActionManager actionManagerRef)
	{
		m_actionManagerRef = actionManagerRef;
        // Hides the selection cursor object at once; Update hides it again later, when a close
        // animation finishes.
        m_actionManagerRef.m_selectionCursor.SetActive(false);
	}

    public void ResetAnimation()
    {
        // The bound of 4 matches the four enum values and the four entries added in Start.
        for(int movieClipIndex = 0; movieClipIndex < 4; movieClipIndex++)
        {
            pumpkin.display.MovieClip typeClip = m_movieClip.getChildByName(m_movieClipNameList[movieClipIndex]) as pumpkin.display.MovieClip;
            pumpkin.display.MovieClip openClip = typeClip.getChildByName("open") as pumpkin.display.MovieClip;
            pumpkin.display.MovieClip cycleClip = typeClip.getChildByName("cycle") as pumpkin.display.MovieClip;
            pumpkin.display.MovieClip closeClip = typeClip.getChildByName("close") as pumpkin.display.MovieClip;
            // Every sub-clip is rewound and hidden, so nothing shows until LaunchAnimation.
            // Looping is turned off for open and close because Update waits for their end labels.
            openClip.gotoAndStop(1);
            cycleClip.gotoAndStop(1);
            closeClip.gotoAndStop(1);
            openClip.visible    = false;
            openClip.looping    = false;
            cycleClip.visible   = false;
            closeClip.visible   = false;
            closeClip.looping   = false;
        }
    }

    public void LaunchAnimation(SelectedCursorType selectedCursorType)
    {
        this.m_selectedCursorType = selectedCursorType;

        pumpkin.display.MovieClip typeClip  = m_movieClip.getChildByName(m_movieClipNameList[(int)m_selectedCursorType]) as pumpkin.display.MovieClip;
        pumpkin.display.MovieClip openClip  = typeClip.getChildByName("open") as pumpkin.display.MovieClip;

        // With the state set to open, Update starts watching this clip for its startCycle label.
        m_cursorAnimationState = CursorAnimationState.open;

        openClip.visible = true;
        openClip.play();
    }

    public void Update()
    {
        if(m_cursorAnimationState == CursorAnimationState.open)
        {
            pumpkin.display.MovieClip typeClip  = m_movieClip.getChildByName(m_movieClipNameList[(int)m_selectedCursorType]) as pumpkin.display.MovieClip;
            pumpkin.display.MovieClip openClip  = typeClip.getChildByName("open") as pumpkin.display.MovieClip;
            // When open reaches this label, cycle takes over and the state becomes cycle. Update
            // then does nothing until StopAnimation.
            if(openClip.currentLabel == "startCycle")
            {
                pumpkin.display.MovieClip cycleClip  = typeClip.getChildByName("cycle") as pumpkin.display.MovieClip;
                    
                openClip.visible    = false;
                cycleClip.visible   = true;

                cycleClip.play();

                m_cursorAnimationState = CursorAnimationState.cycle;
            }
        }
        else if(m_cursorAnimationState == CursorAnimationState.close)
        {
            pumpkin.display.MovieClip typeClip  = m_movieClip.getChildByName(m_movieClipNameList[(int)m_selectedCursorType]) as pumpkin.display.MovieClip;
            pumpkin.display.MovieClip closeClip  = typeClip.getChildByName("close") as pumpkin.display.MovieClip;
            // At endClose the clip is hidden, the state returns to stop and the cursor object is
            // deactivated through the action manager.
            if(closeClip.currentLabel == "endClose")
            {
                closeClip.visible   = false;

                m_cursorAnimationState = CursorAnimationState.stop;

                m_actionManagerRef.m_selectionCursor.SetActive(false);
            }
        }
    }

    /// <summary>
    /// There is no state check, so a call made without any launch still plays the close clip of the
    /// last variant, which is player_act by default.
    /// </summary>
    public void StopAnimation()
    {
        pumpkin.display.MovieClip typeClip      = m_movieClip.getChildByName(m_movieClipNameList[(int)m_selectedCursorType]) as pumpkin.display.MovieClip;
        pumpkin.display.MovieClip cycleClip     = typeClip.getChildByName("cycle") as pumpkin.display.MovieClip;
        pumpkin.display.MovieClip closeClip     = typeClip.getChildByName("close") as pumpkin.display.MovieClip;

        cycleClip.stop();
        cycleClip.visible   = false;
        closeClip.visible   = true;

        closeClip.play();

        m_cursorAnimationState = CursorAnimationState.close;
    }
}
