/*
 * A horizontal snapping list of CabochonPanel items in which release speed can skip several items,
 * growing with the logarithm of the speed. When enabled, it dims every panel except the current
 * one and any panel flagged ImgOn. For the current panel and its neighbours, it also times press
 * and release highlights against each panel's Timer.
 */
using System;

public class CabochonScrollList : SnapScrollList
{
	/// <summary>
	/// Base of the logarithm: each extra item skipped needs the speed past the impulse range to
	/// grow about fourfold.
	/// </summary>
	public const float ScrollingSensibility = 4;
	/// <summary>
	/// A press must be held this long without the panel moving before it highlights.
	/// </summary>
	public const float ClickDelay = 0.25f;
	public const float OutClickHighlightDuration = 0.25f;
	
	private bool m_enableDownLightAndHighLight;
	private bool m_hideElementByCenter;
	
	// Use this for initialization
	public CabochonScrollList(pumpkin.display.MovieClip root, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None, bool enableDownLightAndHighLight = false, bool hideElementByCenter = false) : base(root, scrollListAvailableDirection, true) 
	{
		m_enableDownLightAndHighLight = enableDownLightAndHighLight;
		m_impulseRange = 0.5f;
		m_hideElementByCenter = hideElementByCenter;
	}
	
	public override void Update()
	{
		if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
		{
			
			if (m_content.numChildren != 0)
			{
				if (InputManagerUnity.Instance.InputManager.TouchCount == 0)
				{
					m_scrollListClicked = false;	
					if (m_snapSnate == SnapState.MustSnap)
					{
						SpeedCalcul();
						if (m_speed.x > m_impulseRange)
						{
							// With range 0.5, speed 5 gives log4(5.5) = 1.23, one step back, and
							// speed 16.5 gives log4(17) = 2.04, two steps. A speed of 1 gives
							// log4(1.5) = 0.29, which casts to 0, so the list re-snaps to the same
							// index.
							m_actualPosition -= (int)Math.Log(m_speed.x - m_impulseRange + 1, ScrollingSensibility);
						}
						else if (m_speed.x < -m_impulseRange)
						{
							// Speed -5 gives -(-5 - 0.5) + 1 = 6.5, and log4(6.5) = 1.35, which
							// casts to one step forward.
							m_actualPosition += (int)Math.Log((-(m_speed.x - m_impulseRange)) + 1, ScrollingSensibility);
						}
						else
						{
							m_actualPosition =  (int)((m_largeurList / 2 * m_content.scaleX - m_content.x) / (m_content.getChildAt(0).width * m_content.scaleX));
						}
						
						// No edge limits are passed, and the snap result is ignored.
						LaunchUpdateSnap(0, false, false);
					}
				}

				UpdateSnapState();
				MoveOnScrollListClicked();
				
				if(m_enableDownLightAndHighLight)
				{
					for (int i=0; i< m_content.numChildren; i++)
					{
						CabochonPanel cabochonPanel = m_content.getChildAt<CabochonPanel>(i);
 
						pumpkin.display.MovieClip downLight = cabochonPanel.getChildByName("downLight") as pumpkin.display.MovieClip;
						// The dimming layer is hidden on the current panel and on panels flagged
						// ImgOn.
						downLight.visible = (i != m_actualPosition) && !cabochonPanel.ImgOn;
					}
					
					// Only the current panel and its direct neighbours get highlight handling;
					// indexes outside the list are skipped.
					for (int i=m_actualPosition-1; i<=m_actualPosition+1; i++)
					{
						if(i >= 0 && i < m_content.numChildren)
						{
							CabochonPanel cabochonPanel = m_content.getChildAt<CabochonPanel>(i);
							
							if(cabochonPanel.Clicking && UnityEngine.Time.realtimeSinceStartup - cabochonPanel.Timer > ClickDelay && ! cabochonPanel.HasMoved)
							{
								cabochonPanel.HighLight();
							}
							
							// After release, the panel stays highlighted until 0.25 s past its
							// Timer, then returns to normal and the flag is cleared so this branch
							// stops running.
							if(cabochonPanel.OutClicking)
							{
								if(UnityEngine.Time.realtimeSinceStartup - cabochonPanel.Timer < OutClickHighlightDuration)
								{
									cabochonPanel.HighLight();
								}
								else
								{
									cabochonPanel.NormalLight();
									cabochonPanel.OutClicking = false;
								}
							}
						}
					}	
				}
			}
		}
		else
		{
			UnityEngine.Debug.LogError("ScrollListDirection shouldn't be different to \"Horizontal\" in a CabochonScrollList");
		}
	}
}
