/*
 * Plays a bolt clip tinted in a unit stack's color over that stack's HUD and reports when it
 * finishes. Initialize stores the stack and takes the color from its first unit. Its two-stack
 * form also records a second stack whose HUD position is used and whose renderers stay hidden
 * while the clip plays. Play hides the referenced stack's HUD, positions the object and starts
 * from frame 1. Each Update while playing copies the HUD rotation and calls OnAnimEnd once the
 * last frame is reached. OnAnimEnd rewinds the clip, restores renderers and invokes
 * AnimationEndCallback. Initialize must run before Play, since it fetches the inner clip.
 */
using UnityEngine;
using pumpkin.swf;
using pumpkin.display;

public class BoltAnimation : MonoBehaviour 
{
    /// <summary>
    /// Receives the stack stored by Initialize, not the positioning stack.
    /// </summary>
    public delegate void OnAnimationEnd(UnitStack unitStackAnimated);

    public MovieClipBehaviour m_boltAnimationClip;
    private MovieClip m_anim = null;
	private UnitStack m_unitStackReference;
    private UnitStack m_unitStackhudToHide;
    public OnAnimationEnd AnimationEndCallback { get; set; }
	public UnitStack UnitStackReference { get { return m_unitStackReference; } }
    /// <summary>
    /// A zero vector means no position was given, so Play follows the referenced stack's own HUD
    /// instead.
    /// </summary>
    private Vector3 m_animPosition = Vector3.zero;
    public bool IsPlaying = false;
	private bool isCombat = false;
	public void UnloadMovieClip()
    {
        if (m_boltAnimationClip)
        {
            MovieClipPlayer.unloadSwf(m_boltAnimationClip.movieClip.swfUri.swf);
        }
    }

    public void Initialize(UnitStack unitStack, UnitStack unitStackPosition)
    {
        m_unitStackhudToHide = unitStackPosition;
        // The position is captured once, so later movement of that HUD is not followed.
        m_animPosition = unitStackPosition.StackHud.GetComponent<StackHud>().m_stackHud.transform.position;
        Initialize(unitStack);
    }

    public void Initialize(UnitStack unitStack)
    {
        if (unitStack != null)
        {
            IsPlaying = false;
            m_unitStackReference = unitStack;

            if (m_anim == null)
            {
                m_anim = m_boltAnimationClip.movieClip.getChildByName("animContainer") as MovieClip;
            }
            // The color comes from the stack's first unit, so the unit list must not be empty.
            float[] faction = unitStack.LogicStack.GetUnitColor(unitStack.LogicStack.Units[0]);
            Color newColor = new Color(faction[0], faction[1], faction[2], faction[3]);
            m_boltAnimationClip.colorTransform = newColor;
            m_anim.colorTransform = newColor;
        }
        else
        {
            Debug.LogError("unitStack is null.");
        }
    }

	public void Play(bool combat = false)
    {
		if (m_anim != null)
        {
			isCombat = combat;
            SetVisibilityStackHud(false);
            m_anim.visible = true;
            m_anim.gotoAndPlay(1);
            IsPlaying = true;
            if (m_animPosition != Vector3.zero)
            {
                this.gameObject.transform.position = m_animPosition;
            }
            else
            {
                this.gameObject.transform.position = m_unitStackReference.StackHud.GetComponent<StackHud>().m_stackHud.transform.position;
            }
        }
        else
        {
            Debug.LogError("BoltAnimation is null.");
        }
    }
    
    public void OnAnimEnd()
    {
        IsPlaying = false;
        m_anim.gotoAndStop(1);
		// In combat the referenced stack's HUD stays hidden after the bolt ends.
		if (!isCombat)
		{
            SetVisibilityStackHud(true);
		}
        m_anim.visible = false;
        // The positioning stack's HUD is always shown again, whether or not this was combat.
        if (m_unitStackhudToHide != null)
        {
            Renderer[] childrenrenderer = m_unitStackhudToHide.StackHud.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in childrenrenderer)
            {
                render.enabled = true;
            }
        }
        if (AnimationEndCallback != null)
        {
            AnimationEndCallback(m_unitStackReference);
        }
    }

    private void SetVisibilityStackHud(bool isVisible)
    {
        if (m_unitStackReference.StackHud && m_unitStackReference.StackHud.GetComponent<StackHud>() && m_unitStackReference.StackHud.GetComponent<StackHud>().m_stackHud)
        {
            Renderer[] childrenrenderer = m_unitStackReference.StackHud.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in childrenrenderer)
            {
                render.enabled = isVisible;
            }
        }
    }

    public void Update()
    {
        if (IsPlaying)
        {
            if (m_unitStackhudToHide)
            {
                Renderer[] childrenrenderer = m_unitStackhudToHide.StackHud.GetComponentsInChildren<Renderer>();
                foreach (Renderer render in childrenrenderer)
                {
                    render.enabled = false;
                }
            }

            if(m_anim != null)
            {
                // The end is detected by polling the frame each Update, so OnAnimEnd fires on the
                // first update that sees the last frame.
                if(m_anim.getCurrentFrame() == m_anim.getTotalFrames())
                {
                    OnAnimEnd();
                }
            }

            if(m_unitStackReference && m_unitStackReference.StackHud && m_unitStackReference.StackHud.GetComponent<StackHud>() && m_unitStackReference.StackHud.GetComponent<StackHud>().m_stackHud)
            {
                this.gameObject.transform.rotation = m_unitStackReference.StackHud.GetComponent<StackHud>().m_stackHud.transform.rotation;
            }
        }

    }

	public void LateUpdate() 
	{
		if(IsPlaying)
		{
			// All child renderers' shared materials get a fixed render queue. Because the
			// materials are shared, every other renderer using them is affected too.
			Renderer[] childrenrenderer = this.gameObject.GetComponentsInChildren<Renderer>();
			foreach (Renderer render in childrenrenderer)
			{
				if (render.sharedMaterial != null)
				{
					render.sharedMaterial.renderQueue = 2986;
				}
			}
		}
	}
}
