using UnityEngine;
using pumpkin.display;
using pumpkin.text;
using GameRules;

/// <summary>
/// Single text line reporting points lost to an ambush.
/// </summary>
public class AmbushLinePanel : WBMovieClip 
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AmbushLinePanel"/> class.
	/// </summary>
	/// <param name="movieclipName">Movieclip name.</param>
	public AmbushLinePanel(string movieclipName)
	{
		CreateBaseClip(movieclipName);
	}

	/// <summary>
	/// Initialize the specified ambushPVLosses
	/// </summary>
	/// <param name="ambushPVLosses">Ambush P.</param>
	public void Initialize(int ambushPVLosses)
	{
		TextField textPVLost = m_movieClip.getChildByName("text") as TextField;
		// The localized template holds the placeholder "xxx"; a loss of 12 replaces it to give the
		// text with "12" in its place.
		textPVLost.text = LocalstringManager.Instance.GetLocalstring("WB000TRAGEN025").Replace("xxx",ambushPVLosses.ToString());
	}
}
