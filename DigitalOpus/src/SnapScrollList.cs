using UnityEngine;
using pumpkin.tween;
using GameRules;

/// <summary>
/// Class qui hérite de ScrollList pour faire un Snap sur les items plutôt q'un scroll normal
/// </summary>
public class SnapScrollList : ScrollList
{
	/// <summary>
	/// État du Snap
	/// </summary>
	public enum SnapState
	{
		/// <summary>
		/// Le Snap est à faire
		/// </summary>
		MustSnap			= 0,

		/// <summary>
		/// Le Snap est en cours
		/// </summary>
		UpdateSnap			= 1,

		/// <summary>
		/// Le Snap est fini
		/// </summary>
		SnapEnded			= 2
	}

	/// <summary>
	/// Position actuelle dans la liste
	/// </summary>
	protected int m_actualPosition;

	/// <summary>
	/// Etat du Snap
	/// </summary>
	protected SnapState m_snapSnate;

	/// <summary>
	/// Portée en pourcentage de la fluidité du swipe
	/// </summary>
	protected float m_impulseRange;

	/// <summary>
	/// Position cible du Snap
	/// </summary>
	private float m_targetPosition;

	/// <summary>
	/// Temps total du Snap
	/// </summary>
	private float m_snapTime;

	/// <summary>
	/// Temps actuel du Snap
	/// </summary>
	private float m_currentSnapTime;

	/// <summary>
	/// Position de départ avant le Snap
	/// </summary>
	private float m_startPosition;

	/// <summary>
	/// Est-ce que les éléments doivent être positionnés au centre ou non
	/// </summary>
	bool m_center;

	public SnapScrollList(pumpkin.display.MovieClip root, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None, bool center = false) : base (root, scrollListAvailableDirection)
	{
		m_center = center;
		m_actualPosition = 0;
		m_snapSnate = SnapState.SnapEnded;
		m_impulseRange = 1.0f;
		m_targetPosition = 0.0f;
		m_snapTime = 0.2f;
		m_currentSnapTime = 0.0f;
		m_startPosition = 0.0f;
	}

    /// <summary>
    /// Gets or sets the actual position of scroll list.
    /// </summary>
    /// <value>The actual position.</value>
    public int ActualPosition
	{
		get
		{
			return m_actualPosition;
		}
		set
		{
			// With no children, getChildAt(0) would fail, so the position and state stay unchanged
			// on an empty list.
			if (m_content.numChildren > 0)
			{
				m_actualPosition = value;
				// Setting the position jumps there at once, so any snap in progress is cancelled.
				m_snapSnate = SnapState.SnapEnded;
				
				if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
				{
					// The first term brings item N to the left edge, the second centres one item
					// in the list width; e.g. item width 100, list width 300, scale 1, position 2:
					// x = -200 + 100 = -100.
					m_content.x = - m_actualPosition * m_content.getChildAt(0).width * m_content.scaleX + (m_largeurList - m_content.getChildAt(0).width) / 2.0f * m_content.scaleX;
				}
				else if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
				{
					m_content.y = - m_actualPosition * m_content.getChildAt(0).height * m_content.scaleY + (m_hauteurList - m_content.getChildAt(0).height) / 2.0f * m_content.scaleY;
				}
				else
				{
					Debug.LogError("ScrollListDirection shouldn't be equal to \"Both\" or \"None\" in a SnapScrollList");
				}
			}
		}
	}

    /// <summary>
    /// Gets or sets the state of the snap.
    /// </summary>
    /// <value>The state of the snap.</value>
    public SnapState SnapSnate
	{
		get
		{
			return m_snapSnate;
		}
		set
		{
			m_snapSnate = value;
		}
	}

	/// <summary>
	/// Applique une position spécifique à la liste
	/// </summary>
	/// <param name="position">La nouvelle position</param>
	public void setPosition(int position)
	{
		m_actualPosition = position;
		LaunchUpdateSnap(0, false, false);
	}

	/// <summary>
	/// Lance l'update du snap en partant de la position actuelle
	/// </summary>
	/// <param name="offSetTextLine">Hauteur en plus pour faire un scroll spécial, utilisé pour avoir une text bar</param>
	/// <param name="hasFirstElement">Od l'élement reçoit le double tap à la première itération de l'affichage</param>
	/// <param name="hasLastElement">Od l'élement reçoit le double tap à la dernière itération de l'affichage</param>
	protected int LaunchUpdateSnap(int offSetTextLine = 0, bool hasFirstElement = false, bool hasLastElement = false)
	{
		// Clamps the index to the last item, then to 0; on an empty list numChildren - 1 is -1 and
		// the second check brings it back to 0.
		if (m_actualPosition >= m_content.numChildren)
		{
			m_actualPosition = m_content.numChildren - 1;
		}
		if (m_actualPosition < 0)
		{
			m_actualPosition = 0;
		}
		if (m_content.numChildren == 0)
		{
			return 0;
		}

		int hasFirstOrLast = 0;
		// Returns 1 on the last item, -1 on the first, 0 otherwise; when a single item is both
		// first and last, -1 wins because it is checked second.
		if (m_actualPosition == m_content.numChildren - 1 && hasLastElement)
		{
			hasFirstOrLast = 1;
		}
		if (m_actualPosition == 0 && hasFirstElement)
		{
			hasFirstOrLast = -1;
		}

		m_snapSnate = SnapState.UpdateSnap;

		m_currentSnapTime = 0.0f;

		if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
		{
			if (m_center)
			{
				// Centres item N on the stage: half the stage width minus the middle of item N,
				// (2N+1)/2 item widths; e.g. stage 800, width 100, scale 1, N 2: 400 - 250 = 150.
				m_targetPosition = (GUIManager.Instance.GetStage().stageWidth * 0.5f) * m_content.scaleX - ((m_actualPosition * 2 + 1) * m_content.getChildAt(0).width) * m_content.scaleX * 0.5f;
			}
			else
			{
				m_targetPosition = -(m_actualPosition * m_content.getChildAt(0).width * m_content.scaleX);
			}
			// The start position is captured before the lerp so the animation runs from where the
			// content is now.
			m_startPosition = m_content.x;
		}
		else if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
		{
			// Same centring as the ActualPosition setter, shifted by offSetTextLine to leave room
			// for a text bar.
			m_targetPosition = -m_actualPosition * m_content.getChildAt(0).height * m_content.scaleY + (m_hauteurList - m_content.getChildAt(0).height)/ 2.0f * m_content.scaleY + offSetTextLine * m_content.scaleY;
			m_startPosition = m_content.y;
		}
		else
		{
			Debug.LogError("ScrollListDirection shouldn't be equal to \"Both\" or \"None\" in a SnapScrollList");
		}

		return hasFirstOrLast;
	}

	/// <summary>
	/// Met à jour l'état du Snap
	/// </summary>
	protected void UpdateSnapState()
	{
		if (m_snapSnate == SnapState.UpdateSnap)
		{
			m_currentSnapTime += Time.deltaTime;
			// The lerp is clamped, so after m_snapTime (0.2 s) it stays on the target and the
			// smoothing below closes the remaining gap.
			float currentPosition = WBMath.LerpClamped(m_currentSnapTime, 0, m_snapTime, m_startPosition, m_targetPosition);

			if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
			{
				m_content.x = m_content.x + (currentPosition - m_content.x) * m_smoothRatio;
				// Smoothing only approaches the target, so within 0.1 the position is forced onto
				// it to end the snap.
				if (System.Math.Abs(m_content.x - m_targetPosition) < 0.1f)
				{
					m_content.x = m_targetPosition;
					m_snapSnate = SnapState.SnapEnded;
				}
			}
			else if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
			{
				m_content.y = m_content.y + (currentPosition - m_content.y) * m_smoothRatio;
				if (System.Math.Abs(m_content.y - m_targetPosition) < 0.1f)
				{
					m_content.y = m_targetPosition;
					m_snapSnate = SnapState.SnapEnded;
				}
			}
			else
			{
				Debug.LogError("ScrollListDirection shouldn't be equal to \"Both\" or \"None\" in a SnapScrollList");
			}
		}

		// A press on the list always overrides the snap state, so the next release snaps again
		// from the new position.
		if (m_scrollListClicked == true)
		{
			m_snapSnate = SnapState.MustSnap;
		}
	}
}
