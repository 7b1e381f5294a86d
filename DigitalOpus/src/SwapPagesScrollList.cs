using UnityEngine;
using System.Collections.Generic;
using pumpkin.tween;
using pumpkin.display;
using GameRules;
using pumpkin.events;
using pumpkin.text;

/// <summary>
/// Génère une ScrollListe apparait par swap de page au lieu d'un scroll normal et 
/// fait apparaitre les pages sous forme de double bouttons au dessus de la liste
/// </summary>
public class SwapPagesScrollList : BattleScrollList
{
	/// <summary>
	/// MovieClip contenant la liste et les contrôles pour la swapper
	/// </summary>
	MovieClip m_swapMovieClipRoot;

	/// <summary>
	/// Clip des boutons de swap
	/// </summary>
	string m_swapPagesButtonClipName;

	/// <summary>
	/// Liste des boutons
	/// </summary>
	List<WBMovieClipOptimized> m_swapPageButtonClips = new List<WBMovieClipOptimized>();

	/// <summary>
	/// Décalage en Y des boutons
	/// </summary>
	int m_offSetButton;

	/// <summary>
	/// Sauvegarde de l'ancienne position du bouton 
	/// </summary>
	int m_buttonPosition;

	/// <summary>
	/// Initialise une nouvelle instance de la classe <see cref="SwapPagesScrollList"/>.
	/// </summary>
	/// <param name="root">MovieClip contenant la liste et les contrôles pour la swapper</param>
	/// <param name="swapPagesButtonClipName">Nom du clip des boutons de swap</param>
	/// <param name="offSetButton">Décalage en Y des boutons</param>
	public SwapPagesScrollList(MovieClip root, string swapPagesButtonClipName, int offSetButton = 9, float imulseRange = 2.0f) : base (root.getChildByName<MovieClip>("scrollList"), ScrollListDirection.Horizontal, imulseRange)
	{
		m_swapMovieClipRoot = root;
		m_swapPagesButtonClipName = swapPagesButtonClipName;
		// The foot box is hidden but kept, since it gives the Y where the page buttons are placed.
		m_swapMovieClipRoot.getChildByName<MovieClip>("footBox").alpha = 0.0f;
		m_offSetButton = offSetButton;
	}

	/// <summary>
	/// Unloads this instance.
	/// </summary>
	public void Unload()
	{
		// ClearSwapPageButtons sets the root to null, so a second Unload would make AddItem fail
		// afterwards.
		if (m_swapPageButtonClips != null)
		{
			base.Clear();
			ClearSwapPageButtons();
		}
	}

	/// <summary>
	/// Supprime les boutons de swapping
	/// </summary>
	public void ClearSwapPageButtons()
	{
		foreach (WBMovieClipOptimized wbMovieClip in m_swapPageButtonClips)
		{
			if (wbMovieClip != null)
			{
				if (m_swapMovieClipRoot != null)
				{
					if (m_swapMovieClipRoot.contains(wbMovieClip))
					{
						m_swapMovieClipRoot.removeChild(wbMovieClip);
					}
				}
				wbMovieClip.Unload();
			}
		}
		if (m_swapMovieClipRoot != null)
		{
			m_swapMovieClipRoot.removeAllChildren();
		}
		m_swapMovieClipRoot = null;
		m_swapPageButtonClips.Clear();
	}
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public override void Clear()
	{
		base.Clear();

		ClearSwapPageButtons();
	}

	/// <summary>
	/// Ajoute un Element à la ScrollList
	/// </summary>
	/// <param name="item">L'element à l'intérieur de la ScrollList</param>
	/// <param name="spacing">L'intervalle entre les éléments</param>
	public void AddItem(DisplayObject item, float spacing = 0)
	{
		base.AddItem(item, spacing, ScrollListDirection.Horizontal);
		
		WBMovieClipOptimized buttonClip = new WBMovieClipOptimized(m_swapPagesButtonClipName);
		buttonClip.x = 0;
		buttonClip.y = m_swapMovieClipRoot.getChildByName<MovieClip>("footBox").y + m_offSetButton;
		m_swapMovieClipRoot.addChild(buttonClip);
		m_swapPageButtonClips.Add(buttonClip);
		
		// The first two children of the root are taken as the list and the foot box, so every
		// child from index 2 is a page button.
		int nbPages = m_swapMovieClipRoot.numChildren - 2;
		float width = buttonClip.width;
		float widthTotal = nbPages * width * 2;
		// Buttons are spaced two widths apart and the row is centred; e.g. 3 pages, width 20, root
		// 200: total 120, start 40, buttons at 50, 90, 130.
		float xInitial = (m_swapMovieClipRoot.srcWidth - widthTotal) / 2;
		
		for (int i = 0; i < nbPages; ++i)
		{
			m_swapMovieClipRoot.getChildAt<MovieClip>(i + 2).x = xInitial + ((2 * i) + 0.5f) * width;
		}
		
		UpdateButtonsState();
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>
	public override void Update()
	{
		base.Update();

		// Button frames are only refreshed when the page index changes, not every frame.
		if (m_buttonPosition != m_actualPosition)
		{
			m_buttonPosition = m_actualPosition;
			UpdateButtonsState();
		}
	}

	/// <summary>
	/// Updates the buttons state.
	/// </summary>
	public void UpdateButtonsState()
	{
		for (int i = 2; i < m_swapMovieClipRoot.numChildren; ++i)
		{
			m_swapMovieClipRoot.getChildAt<MovieClip>(i).gotoAndStop(2);
		}
		
		// Frame 1 marks the current page and frame 2 the others; the index is offset by the two
		// non-button children.
		m_swapMovieClipRoot.getChildAt<MovieClip>(m_actualPosition + 2).gotoAndStop(1);
	}
}
