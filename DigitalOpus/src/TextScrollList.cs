using UnityEngine;
using pumpkin.tween;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Créé une barre de scroll en fonction d'un nombre d'éléments dans la ScrollList
/// La barre de scroll est automatiquement cliquable pour changer la position dans la liste
/// Un drag and drop est disponible en drag avec doigt/souris, en flick avec un doigt, en appuis long au début ou à la fin des contenus
/// L'utilisateur peux changer la position dans la liste en drag and drop sur la barre de scrolling
/// Il existe une mécanique d'élasticité et de vélocité
/// </summary>
public class TextScrollList : BarScrollList
{
	/// <summary>
	/// Vitesse de scroll automatique
	/// </summary>
	private float m_scrollSpeed;

	/// <summary>
	/// Est-ce que l'utilisateur a cliqué
	/// </summary>
	private bool m_userClick;

	/// <summary>
	/// Initializes a new instance of the <see cref="TextScrollList"/> class.
	/// </summary>
	/// <param name="root">MovieClip contenant la liste</param>
	/// <param name="barre">MovieClip de la barre de scrolling</param>
	/// <param name="offSetBarre">Décalage de la barre de scrolling</param>
	/// <param name="textOffset">Distance au dessus du texte</param>
	/// <param name="scrollSpeed">Vitesse du scroll automatique</param>
	/// <param name="scrollListAvailableDirection">Direction du scroll</param>
	public TextScrollList(MovieClip root, MovieClip barre, int offSetBarre, float textOffset, float scrollSpeed = 0.0f, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None) : base (root, barre, offSetBarre, scrollListAvailableDirection)
	{
		m_scrollSpeed = scrollSpeed;
		m_root.addEventListener(MouseEvent.MOUSE_DOWN, ContentMouseDown);
		m_userClick = false;

		// Shrinks the usable height by the text offset so scroll limits leave that space above the
		// text.
		m_hauteurList -= textOffset;
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// Auto-scroll stops for good on the first press and restarts only through Reset.
		if (m_userClick == false)
		{
			if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
			{
				// Speed is in units per second, scaled by frame time so it does not depend on
				// frame rate.
				m_content.x -= m_scrollSpeed * Time.deltaTime;
			}
			if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
			{
				m_content.y -= m_scrollSpeed * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Content the mouse down.
	/// </summary>
	/// <param name="mouseEvent">Mouse event.</param>
	void ContentMouseDown(CEvent mouseEvent)
	{
		m_userClick = true;
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void Reset()
	{
		m_userClick = false;

		SetScrollListToTheTop();
	}
}
