/*
 * Base class for journal panel sections that add content at run time. It tracks three kinds of
 * content: display children added through AddChildRemovable, text lines made by CreateTextLine,
 * and unit pieces queued for unloading. ClearRemovableChilds removes only the tracked children, so
 * a section can rebuild its content, while Unload releases all three kinds before the base unload
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.text;
using pumpkin.events;
using GameRules;

public class JournalZone : WBMovieClipOptimized
{
	// ----------------------------------------------------------
	// CONSTRUCTORS
	// ----------------------------------------------------------
	
	private List<DisplayObject>   m_toRemoveChilds;
	private List<TextLineValue>   m_toRemoveTextLines;
	/// <summary>
	/// Pieces are only added here, and no method shown removes them from this list.
	/// </summary>
	private List<UnitPiece>       m_toUnloadPieces;	
	
	public JournalZone( string clipName ) : base(clipName)
	{
		m_toRemoveChilds      = new List<DisplayObject>();
		m_toRemoveTextLines   = new List<TextLineValue>();
		m_toUnloadPieces      = new List<UnitPiece>();
	}	

	// ----------------------------------------------------------
	// PUBLIC METHODS
	// ----------------------------------------------------------
	
	public void AddChildRemovable(DisplayObject displayObject)
	{
		// Adds the child to the display list and records it, so that ClearRemovableChilds can
		// remove it later. Children added with plain addChild are not tracked.
		addChild(displayObject);
		m_toRemoveChilds.Add(displayObject);
	}
	
	public void AddUnitPieceToUnload(UnitPiece unitPiece)
	{
		m_toUnloadPieces.Add(unitPiece);
	}
	
	public void ClearRemovableChilds()
	{
		foreach (DisplayObject child in m_toRemoveChilds)
		{
			removeChild(child);
		}
		
		m_toRemoveChilds.Clear();
	}

	/// <summary>
	/// Removes the tracked children first. It then unloads the clips of the text lines created here
	/// and unloads the queued unit pieces. If the zone has an swfUri, every remaining child is
	/// removed before the base unload.
	/// </summary>
	public override void Unload ()
	{
		ClearRemovableChilds();

		foreach (TextLineValue textLine in m_toRemoveTextLines)
		{
			textLine.m_movieClip.Unload();
		}
		
		m_toRemoveTextLines.Clear();

		foreach(UnitPiece unitPiece in m_toUnloadPieces)
		{
			unitPiece.Unload();
		}

		if (null != swfUri)
		{
			removeAllChildren();
		}

		base.Unload ();
	}

	// ----------------------------------------------------------
	// PROTECTED METHODS
	// ----------------------------------------------------------

	// -----------------------------
	// Textlines
	// -----------------------------

	protected TextLineValue CreateTextLine(string textLineClipName)
	{
		// The line comes from the shared clip factory and is recorded so that Unload releases its
		// clip. It is not added to the display list here.
		TextLineValue lineValue = GUIManager.Instance.WBMovieClipFactory.Create<TextLineValue>(textLineClipName);
		m_toRemoveTextLines.Add(lineValue);

		return lineValue;
	}
}
