using System.Collections;
using System.Collections.Generic;

using pumpkin.display;
using pumpkin.tweener;
using pumpkin.utils;
using pumpkin.events;
using pumpkin.geom;

using UnityEngine;


public class ScrollList
{
	public enum ScrollListDirection
	{
		Horizontal = 0,
		Vertical,
		Both,
		None,
	}
	private const string unitScrollListMaskName = "scrollListMask";
	private const string unitScrollListContentName = "scrollListContent";

	// On a besoin de savoir combien on a rajouté de composants dans la scrollList
	protected int m_count;
	// parent scrollList / info
	protected DisplayObjectContainer m_parent;
	// scrollList / info
	protected MovieClip m_root;
	// conteneur de tous les composants de la scrollList / info
	protected MovieClip m_content;
	// animation en cours ou pas
	protected bool m_animationIsRunning;
	protected bool m_scrollListClicked;
	protected bool m_NextAndPreviousLaunch;

	// vitesse pour les effet sur le scrollList
	protected Vector2 m_speed;
	protected ScrollListDirection m_scrollListAvailableDirection;
	// masque de la scroll list
	protected MovieClip m_mask;

	// position du Mouse de la dernière frame ss le scrollList
	protected float m_currentMouseX;
	// position du Mouse de la dernière frame ss le scrollList
	protected float m_currentMouseY;
	// positionnement du curseur de scroll
	protected float m_newXPosition;
	// positionnement du curseur de scroll
	protected float m_newYPosition;
	private bool m_autoDetectScrolling;
	protected float m_largeurList;
	protected float m_hauteurList;
	private float m_stageScaleX;
	private float m_stageScaleY;
	private bool m_speedEffect;

	protected float m_currentX, m_currentY;
	// Yref
	protected float m_startDragY;
	// timeref
	protected float m_startDragTime;
	// transition sur le mouvement de la scrollList dû au déplacement du doigt (0-1)
	protected float m_smoothRatio = 0.66f;
	private float m_transitionTime = 0.5f;
	protected int m_sampleCountLimit = 5;

	protected List<Vector2> m_lastPostions = new List<Vector2>();

	protected List<float> m_lastDeltaTimes = new List<float>();

	// vitesse de retour de la scrollList
	private float m_returnSpeed = 12;
	// vitesse du sliding effect
	private float m_afterEffectSpeed = 22;
	// vitesse du slowding down
	private float m_slowDownEffect = 5;

	public ScrollList(MovieClip root, ScrollListDirection scrollListAvailableDirection = ScrollListDirection.None)
	{
		m_count = 0;

		m_stageScaleX = GUIManager.Instance.GetStage().scaleX;
		m_stageScaleY = GUIManager.Instance.GetStage().scaleY;

		// None and Both both mean "work it out from the content", so DetectScrolling may later
		// replace the direction passed here; only Horizontal or Vertical is kept fixed.
		m_autoDetectScrolling = scrollListAvailableDirection == ScrollListDirection.None || scrollListAvailableDirection == ScrollListDirection.Both;
		m_scrollListAvailableDirection = scrollListAvailableDirection;

		m_root = root;
		if (m_root == null)
		{
			Debug.LogError("ScrollList root null");
		}

		m_parent = m_root.parent;

		m_mask = m_root.getChildByName(unitScrollListMaskName) as MovieClip;
		if (m_mask == null)
		{
			Debug.LogError("ScrollList mask null");
		}
		// on cache le masque
		m_mask.alpha = 0;
		m_mask.visible = m_scrollListAvailableDirection != ScrollListDirection.None;

		// on passe le m_mask en cliprect
		m_root.clipRect = new Rect(m_mask.x, m_mask.y, m_mask.width, m_mask.height);

		m_content = m_root.getChildByName(unitScrollListContentName) as MovieClip;
		if (m_content == null)
		{
			Debug.LogError("ScrollList content null");
		}
		// Content is scaled so the authored root size maps onto the mask size; every stored length
		// in m_currentX/Y is in scaled pixels, which is why later code divides by scaleX/scaleY to
		// get item coordinates.
		m_content.scaleX = m_mask.width / m_root.srcWidth;
		m_content.scaleY = m_mask.height / m_root.srcHeight;

		DetectScrolling();

		m_root.addEventListener(MouseEvent.MOUSE_DOWN, DownEventHandler);

		// The cursors start at 0.1 rather than 0, and Clear resets them to the same value, so the
		// first item is placed slightly off the origin and both must stay in step.
		m_currentX = 0.1f;
		m_currentY = 0.1f;

		// Visible size expressed in content units; DetectScrolling compares the content extent
		// against it.
		m_largeurList = m_mask.width / m_content.scaleX;
		m_hauteurList = m_mask.height / m_content.scaleY;

		m_content.mouseEnabled = true;
		m_content.mouseChildrenEnabled = true;
		m_root.mouseEnabled = true;
		m_root.mouseChildrenEnabled = true;
	}

	public int Count
	{
		get
		{
			return m_count;
		}
	}

	public MovieClip Content
	{
		get
		{
			return m_content;
		}
	}

	public bool ScrollListClicked
	{
		get
		{
			return m_scrollListClicked;
		}
	}

	public float CurrentX
	{
		get
		{
			return m_currentX / m_content.scaleX;
		}
	}

	public float CurrentY
	{
		get
		{
			return m_currentY / m_content.scaleY;
		}
	}

	public float StartDragY
	{
		get
		{
			return m_startDragY;
		}
		set
		{
			m_startDragY = value;
		}
	}

	public float StartDragTime
	{
		get
		{
			return m_startDragTime;
		}
		set
		{
			m_startDragTime = value;
		}
	}

	public float HeightY
	{
		get
		{
			return m_root.srcHeight;
		}
	}

	public virtual void AddItem(DisplayObject item, float spacing = 0, ScrollListDirection direction = ScrollListDirection.Vertical)
	{
		float x = item.x;
		float y = item.y;

		// on ajoute le composant à la suite du composant
		if (direction == ScrollListDirection.Horizontal)
		{
			// Items are laid end to end along the cursor; spacing goes before each item, so the
			// first item is also offset by spacing. Any direction other than Horizontal or
			// Vertical adds nothing.
			x = m_currentX + spacing * m_content.scaleX;
			m_currentX += (item.width + spacing) * m_content.scaleX;
		}
		else if(direction == ScrollListDirection.Vertical)
		{
			y = m_currentY + spacing * m_content.scaleY;
            m_currentY += (item.height + spacing) * m_content.scaleY;
		}
		else
		{
			return;
		}

		AddItem(item, x, y);
	}

	private void AddItem(DisplayObject item, float x, float y)
	{
		// The cursor is in scaled pixels, so positions are divided back into content units before
		// setting them on the child.
		item.x = (x * 1) / m_content.scaleX;
		item.y = (y * 1) / m_content.scaleY;
		m_content.addChild(item);

		DetectScrolling();
		m_count++;
	}

	/// <summary>
	/// The count and layout cursors are not changed here, so later items still go after the removed
	/// one.
	/// </summary>
	public void RemoveItem(DisplayObject item)
	{
		m_content.removeChild(item);
	}

	// on détecte le type de scrolling nécéssaire en fonction de la composition de la scrollList
	private void DetectScrolling()
	{
        if (m_autoDetectScrolling)
        {
            // on recherche la taille que dois prendre le contenu du scrollList
            float testLargeur = m_currentX * 1 / m_content.scaleX;
            float testHauteur = m_currentY * 1 / m_content.scaleY;

            // on considère que la taille de l'éran correspond a la taille du scrollList
            // on vérifie s'il y aura un scrolling en fonction du nombre de composant et de leur tailles
            if (testLargeur > m_largeurList && testHauteur > m_hauteurList)
            {
                m_scrollListAvailableDirection = ScrollListDirection.Both;
            }
            else if (testHauteur > m_hauteurList)
            {
                m_scrollListAvailableDirection = ScrollListDirection.Vertical;
            }
            else if (testLargeur > m_largeurList)
            {
                m_scrollListAvailableDirection = ScrollListDirection.Horizontal;
            }
            else
            {
                m_scrollListAvailableDirection = ScrollListDirection.None;
            }
        }

		m_mask.visible = m_scrollListAvailableDirection != ScrollListDirection.None;
	}

	// on efface le rendu de la scrollList
	public virtual void Clear()
	{
		m_content.removeAllChildren();

		m_currentMouseX = 0;
		m_currentMouseY = 0;
		m_content.x = 0;
		m_content.y = 0;
		m_currentX = 0.1f;
		m_currentY = 0.1f;

		m_count = 0;
	}

	// on traite la position en cours de tous les items (cad lancer les EF (sliding/returning/stickingScrollList effect) si on est dans une configuration de scrolldown/scrollup
	public virtual void Update()
	{
		// on test la vitesse calculé pour lancé les effet de fin de mvt
		if (m_speedEffect)
		{
			// on traite la position de la liste sur les axes x et/ou y en fonction du sens de la liste
			if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
			{
				m_content.x += m_speed.x * m_afterEffectSpeed * Time.deltaTime;
			}
			if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Vertical)
			{
				m_content.y += m_speed.y * m_afterEffectSpeed * Time.deltaTime;

				// The list may overshoot by two fifths of the view past its end and three fifths
				// before its start; the same limits are applied while dragging, so momentum can
				// never push further than a drag could.
				float maxdown = -m_currentY + (m_hauteurList * 2) / 5 * m_content.scaleY;
				float maxup = (m_hauteurList * 3) / 5 * m_content.scaleY;

				if (m_content.y > maxup)
				{
					m_speed = Vector2.zero;
					m_content.y = maxup;
				}

				if (m_content.y < maxdown)
				{
					m_speed = Vector2.zero;
					m_content.y = maxdown;
				}

			}

			// on décélère pour arrêter le scrolling (sliding effect)
			m_speed = Vector2.Lerp(m_speed, Vector2.zero, m_slowDownEffect * Time.deltaTime);
		}

		// With no touch the drag ends; m_speedEffect is set before SpeedCalcul so the release
		// speed is computed once per drag, and DownEventHandler clears it for the next one.
		if (InputManagerUnity.Instance.InputManager.TouchCount == 0)
		{
			m_scrollListClicked = false;

			// si on a pas encore rentré dans la boucle du SPeedEffect
			if (!m_speedEffect)
			{
				// on lance l'initialisation du speedEffect
				m_speedEffect = true;
				// on caclule la vitesse du fin de mvt
				SpeedCalcul();
			}
		}

		// on traite la position en fonction du mouvement du doigts
		MoveOnScrollListClicked();

		// on traite la position en cours maxi et mini du scrollList
		ContentPositionMinMaxLimit();

		// Off-view items are hidden only for single-axis lists; with Both every item stays as it
		// is.
		if (m_scrollListAvailableDirection == ScrollListDirection.Vertical)
		{
			MaskUndisplayedItems_vertical();
		}
		else if (m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
		{
			MaskUndisplayedItems_horizontal();
		}
	}

	// on calcul la vitesse à donner au SpeedEffect
	protected void SpeedCalcul()
	{
		// on met la vitesse à 0
		m_speed = Vector2.zero;
		// on initialise le temps ecoulé pour arriver à l'etat actuel
		float time = 0;
		// on fait la somme des LastDeltaTime dans un float locale
		foreach (float t in m_lastDeltaTimes)
		{
			time += t;
		}
		if(m_lastPostions.Count > 1)
		{
			Vector2 prev = m_lastPostions[0];

			for (int i = 1; i < m_lastPostions.Count; i++)
			{
				Vector2 pos = m_lastPostions[i];

				// on calcul la vitesse
				m_speed += (pos - prev);

				// on passe dans le prochain
				prev = pos;
			}

			// on ajuste la vitesse en fonction du temps total et du nombre de sample
			m_speed /= (m_lastPostions.Count - 1);
			// Samples are averaged per step, then divided by total sample time times 30, so speed
			// is pixels per step scaled to a nominal 30 frames per second. Example: 4 steps moving
			// 12 px in total over 0.1 s gives 3 / (0.1 * 30) = 1. If time is zero (no drag frames
			// recorded) this divides by zero.
			m_speed /= time * 30; // on considère le temps en s
			m_speed.x /= m_stageScaleX;
			m_speed.y /= m_stageScaleY;
		}
	}

	// on traite la position en fonction du mouvement du doigts
	protected virtual void MoveOnScrollListClicked()
	{
		// on effectue le traitement de la prise en compte du mouvement du doigts
		if (m_scrollListClicked)
		{
			// on calul la variation de positionnement
			float deltaX, deltaY;
			Stage stage = GUIManager.Instance.GetStage();
			deltaX = (stage.stageMouseX - m_currentMouseX) / stage.scaleX;
			deltaY = (stage.stageMouseY - m_currentMouseY) / stage.scaleY;

			if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Horizontal)
			{
				// on calul la nouvelle positon voulue
				m_newXPosition = m_content.x + deltaX * m_content.scaleX;
				// on set la valeur sur le composant avec le smooth effet
				m_content.x = m_content.x + (m_newXPosition - m_content.x) * m_smoothRatio;

				float lar = m_mask.width * 1 / m_content.scaleX; // largeur du content
				// These bounds mix m_mask.width and lar (the mask width in content units) in
				// different ways; keep them consistent with the vertical bounds when editing.
				// Example with scale 1 and a 500 px mask: content.x stays between -m_currentX +
				// 200 and 300.
				float maxright = (-m_currentX + (m_mask.width * 2) / 5 * m_content.scaleX); // on deplace vers la droite pour faire bouger le contenu vers la gauche
				float maxleft = ((lar * 3) / 5 * m_content.scaleX); // on deplace vers la gauche pour faire bouger le contenu vers la droite

				// si on dépasse la valeur max voulue on le corrige
				if (m_content.x > maxleft)
				{
					m_content.x = maxleft;
				}

				// si on dépasse la valeur min voulue on le corrige
				if (m_content.x < maxright)
				{
					m_content.x = maxright;
				}

				// on met à jours la position du curseur
				m_currentMouseX = m_currentMouseX + (stage.stageMouseX - m_currentMouseX) * m_smoothRatio;
			}

			// on traite le situation de scroll/scrolldown
			if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Vertical)
			{
				// on calul la nouvelle positon voulue
				m_newYPosition = m_content.y + deltaY * m_content.scaleY;
				// on set la valeur sur le composant avec le smooth effet
				m_content.y = m_content.y + (m_newYPosition - m_content.y) * m_smoothRatio;

				float lar = m_mask.height * 1 / m_content.scaleY;
				float maxdown = -m_currentY + (lar * 2) / 5 * m_content.scaleY;
				float maxup = (lar * 3) / 5 * m_content.scaleY;
				// si on dépasse la valeur max voulue on le corrige
				if (m_content.y > maxup)
				{
					m_content.y = maxup;
				}

				// si on dépasse la valeur min voulue on le corrige
				if (m_content.y < maxdown)
				{
					m_content.y = maxdown;
				}

				// on met à jours la position du curseur
				m_currentMouseY = m_currentMouseY + (stage.stageMouseY - m_currentMouseY) * m_smoothRatio;
			}

			// on test si on doit retirer les valeurs les plus anciennes du calcul de la vitesse
			m_lastPostions.Add(new Vector2(m_currentMouseX, m_currentMouseY));
			if(m_lastPostions.Count > m_sampleCountLimit)
			{
				m_lastPostions.RemoveAt(0);
			}
			m_lastDeltaTimes.Add(Time.deltaTime);
			if (m_lastDeltaTimes.Count > m_sampleCountLimit)
			{
				m_lastDeltaTimes.RemoveAt(0);
			}
		}
    }

    // on traite la position en cours maxi et mini du scrollList
    protected virtual void ContentPositionMinMaxLimit() {
        // on traite le situation de scroll/scrolldown
        if (!m_scrollListClicked) {
            // on repositionne automatiquement la vu si celle ci se retrouve 
            // on la fait revenir à la position 0 si elle ne l'est pas déjà
            // pour le x CAD OK
            if (m_content.x > 0) { m_content.x = m_content.x - (m_content.x) * m_returnSpeed * Time.deltaTime; }
            // pour le y CAD Ok
            if (m_content.y > 0) { m_content.y = m_content.y - (m_content.y) * m_returnSpeed * Time.deltaTime; }

            // si on scroll up jusqu en dessous / on remonte gentiment la vue a sa position originel
            float yy = (m_content.x + m_currentX) * 1 / m_content.scaleX;
            float xx = (m_content.y + m_currentY) * 1 / m_content.scaleY;
            float dxx = m_content.x * 1 / m_content.scaleX;
            float dyy = m_content.y * 1 / m_content.scaleY;

            if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Horizontal) {
                if (yy < m_largeurList) {
                    m_content.x = (dxx + (m_largeurList - yy) * m_returnSpeed * Time.deltaTime) * m_content.scaleX;
                }
            }

            // si on scroll down jusqu en dessous / on remonte gentiment la vue a sa position originel
            if (m_scrollListAvailableDirection == ScrollListDirection.Both || m_scrollListAvailableDirection == ScrollListDirection.Vertical) {
                if (xx < m_hauteurList) {
                    m_content.y = (dyy + (m_hauteurList - xx) * m_returnSpeed * Time.deltaTime) * m_content.scaleY;
                }
            }
        }
	}

	// lors d'un click bas sur l'ecran on true le boolean ScrollListClicked
	private void DownEventHandler(CEvent mouseEvent)
	{
		// on test si on peut intéragir avec la liste
		if (!m_animationIsRunning)
		{
			Stage stage = GUIManager.Instance.GetStage();
			// on dit que l'on cick
			m_scrollListClicked = true;
			m_NextAndPreviousLaunch = true;
			// on set les curseurs de la position en cours
			m_currentMouseX = stage.stageMouseX;
			m_currentMouseY = stage.stageMouseY;

            m_startDragY = stage.stageMouseY;
            m_startDragTime = Time.realtimeSinceStartup;

			// on le met faux pour flusher pouvoir refaire un nouveau speedEffect
			m_speedEffect = false;

			// Samples from the previous drag are dropped so the release speed uses only this drag.
			m_lastPostions.Clear();
			m_lastDeltaTimes.Clear();
		}
	}

	// on cache la scrollList
	public void Hide()
	{
		m_animationIsRunning = true;
		m_root.alpha = 1;
		GUIManager.AddTween(m_root, new Hashtable{
													{"time", m_transitionTime},
													{"alpha", 0},
													{"transition", "easeOutCubic"}
												}).OnComplete(HideComplete);
	}

	// on affiche la scrollList
	public void Display()
	{
		m_animationIsRunning = true;
		Attached();
		// Alpha is set before the tween so the fade always starts from fully transparent, even if
		// a Hide was interrupted.
		m_root.alpha = 0;
		GUIManager.AddTween(m_root, new Hashtable{
													{"time", m_transitionTime},
													{"alpha", 1},
													{"transition", "easeOutCubic"}
												}).OnComplete(ShowComplete);
	}

	// on resout le tween de hide
	public virtual void HideComplete()
	{
		Detached();
		m_animationIsRunning = false;
	}

	// on resout le tween de display
	public virtual void ShowComplete()
	{
		m_animationIsRunning = false;
	}

	public void Attached()
	{
		// The root is put back under the parent it had when the list was built; Detached removes
		// it from there.
		m_root.parent = m_parent;
		m_root.visible = true;
	}

	public void Detached()
	{
		m_root.visible = false;
		m_root.parent = null;
	}

	public float GetPositionX()
	{
		return m_content.x / m_content.scaleX;
	}

	public float GetPositionY()
	{
		return m_content.y / m_content.scaleY;
	}

	// on positionne la scroll list tout en bas de sa scrollDownMax
	public void SetScrollListToTheBottom()
	{
		// Puts the end of the content at the bottom of the mask; with content shorter than the
		// mask this pushes it down, and the spring in ContentPositionMinMaxLimit moves it back.
		m_content.y = -m_currentY + m_mask.height;
	}

	// on positionne la scroll list tout en haut de sa scrollDownMax
	public void SetScrollListToTheTop()
	{
		m_content.y = 0;
	}

	// on arrête le SlidingEffect en mettant le speed à 0
	public void StopSpeedEffect()
	{
		m_speed = Vector2.zero;
	}

	// on centre la scrollList sur l'iteme dont ont passe en paramètre
	public void SetItemToCenterY(int numItem, bool hasFirstElement)
	{
		// on determine si dans la liste on a un élèment qu'il faudra sauter lors du calcul de la taille des serviteurs
		int pos = hasFirstElement ? 1 : 0;

		// Assumes all items share the height of the child at pos; the optional first child is
		// skipped and then allowed for by 1.5 times its height.
		m_content.y = -numItem * m_content.getChildAt(pos).height * m_content.scaleY + (m_mask.height - m_content.getChildAt(pos).height * m_content.scaleY) / 2;

		if (hasFirstElement)
			m_content.y += m_content.getChildAt(0).height * m_content.scaleY * 1.5f;
	}

	// on check que les elements sont bien masqué ou pas
	protected void MaskUndisplayedItems_vertical()
	{
		MovieClip item;
		int itemstart = 0;
		float maskHight = m_mask.height;

		// on recherche le nombre d'elements qui doient etre caché par initialisation
		for (int i = 0; i < m_content.numChildren; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			// si la position premiere de l'element a afficher est comprise entre 0 et 1, cet element et le prochain doient etre visible
			if (item.y + GetPositionY() > 0)
			{
				// on recupere l'index
				itemstart = i - 1;
				// on s'assure d'avoir un nombre > a 0
				if (itemstart < 0) itemstart = 0;
				break;
			}
		}

		// on masque les elements premierrs
		for(int i = 0; i < itemstart; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			item.visible = false;
		}

		// on masque ceux de fin
		for (int i = itemstart; i < m_content.numChildren; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			// si la position premiere de l'element a afficher est comprise entre 0 et 1, cet element et le prochain doient etre visible
			if (item.y + GetPositionY() > maskHight / m_content.scaleY)
			{
				item.visible = false;

				// on recupere les elements suivants pour les masquer
				for (int j = i + 1; j < m_content.numChildren; j++)
				{
					item = m_content.getChildAt(j) as MovieClip;
					item.visible = false;
				}
				break;
			}
			else
			{
				item.visible = true;
            }
        }
    }

    // on check que les elements sont bien masqué ou pas
    public bool ElementAtTheBottom(int position)
    {
        MovieClip item = m_content.getChildAt<MovieClip>(position);
        
        return item.y + GetPositionY() > (m_mask.height / m_content.scaleY);
    }
    
	// on check que les elements sont bien masqué ou pas
	protected void MaskUndisplayedItems_horizontal()
	{
		MovieClip item;
		int itemstart = 0;
		float maskWidth = m_mask.width;

		// on recherche le nombre d'elements qui doient etre caché par initialisation
		for (int i = 0; i < m_content.numChildren; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			// si la position premiere de l'element a afficher est comprise entre 0 et 1, cet element et le prochain doient etre visible
			if (item.x + GetPositionX() > -m_root.width / 2)
			{
				// on recupere l'index
				itemstart = i - 1;
				// on s'assure d'avoir un nombre > a 0
				if (itemstart < 0) itemstart = 0;
				break;
			}
		}

		// on masque les elements premierrs
		for (int i = 0; i < itemstart; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			item.visible = false;
		}

		// on masque ceux de fin
		for (int i = itemstart; i < m_content.numChildren; i++)
		{
			item = m_content.getChildAt(i) as MovieClip;
			// si la position premiere de l'element a afficher est comprise entre 0 et 1, cet element et le prochain doient etre visible
			if (item.x + GetPositionX() > m_root.width / 2)
			{
				item.visible = false;

				// on recupere les elements suivants pour les masquer
				for (int j = i + 1; j < m_content.numChildren; j++)
				{
					item = m_content.getChildAt(j) as MovieClip;
					item.visible = false;
				}
				break;
			}
			else
				item.visible = true;


		}
	}

    public bool IsValidClick() {
        Stage stage = GUIManager.Instance.GetStage();
        float maxMove = 15;
        float maxtime = InputManagerUnity.Instance.InputManager.GetInputConfiguration.MaxClickTime;
        // on à pas bougé de +-15 et durée de moins de InputManagerConfiguration.MaxClickTime
        float currentMove = Mathf.Abs(stage.stageMouseY - m_startDragY);
        float currentTime = Mathf.Abs(Time.realtimeSinceStartup - m_startDragTime);

        if (currentTime < maxtime && currentMove < maxMove) {
            return true;
        }
        return false;
    }

	public bool isVisible()
	{
		return m_root.visible;
	}
}
