/*
 * Builds the board piece for a unit stack: a Flash background, a profile picture, attack, defense
 * and move text, a status or unknown icon, and a commander marker. Set up with Initialize, it can
 * build a fanned pile of 3D background tiles in place of the 2D background image.
 * UpdateInformations refreshes everything from StackLogic according to how well the stack is
 * identified. Tiles sit at slots from m_positionsList and the flat clips follow the first tile.
 * UpdateVisibility shows the piece only under the 2D camera.
 */
using UnityEngine;

using System.Collections.Generic;

using GameRules;
using pumpkin.display;
using pumpkin.swf;
using pumpkin.text;


public class StackPiece : MonoBehaviour 
{
	/// <summary>
	/// Appended to the profile asset name when loading the unit's picture.
	/// </summary>
	private const string m_suffixeImg = "_128";

	public MovieClipBehaviour m_bgClip;
	public MovieClipBehaviour m_profilClip;
	public MovieClipBehaviour m_commandUnit;
	public MovieClipBehaviour m_stackStatus;
	public MovieClipBehaviour m_stackUnknown;

	public GameObject m_bg3DPrefab;
	/// <summary>
	/// Anchor slots for layout: 0 for a single tile, 1 to 2 for two tiles, 3 to 5 for three, 6 to 8
	/// for the commander marker, and 9 for a single tile that carries a bolt or commander. At least
	/// ten entries are used.
	/// </summary>
	public List<GameObject> m_positionsList;

	private ImgContainer m_bg;
	/// <summary>
	/// 3D background tiles, created on demand by Set3DBackgrounds; tiles beyond the current count
	/// are hidden but kept.
	/// </summary>
	private List<GameObject> m_bgs3D;
	private ImgContainer m_profil;

	private bool m_use3DBg;

	/// <summary>
	/// Upper limit on tiles laid out at once; more units show the extra-unit marker. The slot table
	/// matches a limit of at most 3.
	/// </summary>
	public int m_maxDisplayedStack = 3;
	/// <summary>
	/// Units represented by tiles: the unit count once the stack is better than Detected, otherwise
	/// 1. Show and Hide index m_bgs3D with it.
	/// </summary>
	private int m_currentDisplayedUnitCount;
	
	/// <summary>
	/// Unloads the swf of each assigned clip; unassigned ones are skipped.
	/// </summary>
	public void UnloadMovieClip()
	{
		if(m_bgClip != null)
		{
			MovieClipPlayer.unloadSwf(m_bgClip.movieClip.swfUri.swf);
		}
		if(m_profilClip != null)
		{
			MovieClipPlayer.unloadSwf(m_profilClip.movieClip.swfUri.swf);
		}
		if(m_commandUnit != null)
		{
			MovieClipPlayer.unloadSwf(m_commandUnit.movieClip.swfUri.swf);
		}
		if(m_stackStatus != null)
		{
			MovieClipPlayer.unloadSwf(m_stackStatus.movieClip.swfUri.swf);
		}
		if(m_stackUnknown != null)
		{
			MovieClipPlayer.unloadSwf(m_stackUnknown.movieClip.swfUri.swf);
		}
	}

	/// <summary>
	/// The image containers and tile list must exist before UpdateInformations uses them. The
	/// marker and status frame set after that call override what Set3DBackgrounds chose on this
	/// first setup.
	/// </summary>
	public void Initialize(StackLogic stackLogic, bool use3DBg = false)
	{
		m_bg = new ImgContainer(m_bgClip.movieClip.getChildByName("bg") as MovieClip);
		m_profil = new ImgContainer(m_profilClip.movieClip.getChildByName("profil") as MovieClip);

		m_use3DBg = use3DBg;
		m_bgs3D = new List<GameObject>();

		UpdateInformations(stackLogic);

		if(stackLogic.Units.Find(unit => stackLogic.IsUnitCommander(unit) == true) == null)
		{
			m_commandUnit.gameObject.SetActive(false);
		}else
		{
			m_commandUnit.gameObject.SetActive(true);
		}

		UpdateBolt(stackLogic);

		MovieClip extraUnitMarker = m_bgClip.movieClip.getChildByName("extraUnitMarker") as MovieClip;
		extraUnitMarker.visible = false;

		m_stackStatus.movieClip.getChildByName<MovieClip>("status").gotoAndStop(1);
	}

	private void Set3DBackgrounds(StackLogic stackLogic)
	{
		// Relies on the enum order, so a stack that is only detected shows a single anonymous
		// tile.
		m_currentDisplayedUnitCount = stackLogic.Visibility > StackVisibility.Detected ? stackLogic.Units.Count : 1;

		int unitsShown = 0;
		for(int i = 0; i < m_currentDisplayedUnitCount; ++i)
		{
			++unitsShown;
			// Tiles are created only when the list is shorter than needed, so shrinking stacks
			// reuse existing tiles.
			if(m_bgs3D.Count <= i)
			{
				GameObject object3D = ((GameObject)GameObject.Instantiate(m_bg3DPrefab));
				object3D.transform.parent = transform;
				m_bgs3D.Add(object3D);
			}
		}

		MovieClip extraUnitMarker = m_bgClip.movieClip.getChildByName("extraUnitMarker") as MovieClip;
		extraUnitMarker.visible = unitsShown > m_maxDisplayedStack;

		// Example: 5 units with a limit of 3 give shownBounded 3 and offset 3, so tiles 0 to 2 use
		// slots 3 to 5. The extra-unit marker is visible and the commander marker goes to slot 8.
		int shownBounded = Mathf.Min(m_maxDisplayedStack, unitsShown);
		int positionOffset;
		if(shownBounded == 1)
		{
			positionOffset = 0;
		}else if(shownBounded == 2)
		{
			positionOffset = 1;
		}else
		{
			positionOffset = 3;
		}
		for(int i = m_bgs3D.Count - 1; i >= 0; --i)
		{
			GameObject object3D = m_bgs3D[i];
			StackPieceBG c = object3D.GetComponent<StackPieceBG>();
			if(c!=null)
			{
				if(i < shownBounded)
				{
					m_bgs3D[i].transform.position = m_positionsList[i + positionOffset].transform.position;
					m_bgs3D[i].transform.rotation = m_positionsList[i + positionOffset].transform.rotation;
					WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryUpdateStackPieceMesh(c.m_meshBG);
					// The third argument is true only for an own stack whose unit at this index is
					// unavailable.
					bool isEnemy = stackLogic.IsEnemyStack() || stackLogic.Units[i].IsAvailable;
					c.SetMaterialBG(stackLogic, stackLogic.Units[i], !isEnemy );
				}
				else
				{
					c.Hide();
				}
			}
		}
		
		// The flat clips follow the first tile, so the stack's front tile carries the profile and
		// status.
		m_bgClip.transform.position		= m_bgs3D[0].transform.position;
		m_profilClip.transform.position	= m_bgs3D[0].transform.position;
		m_stackStatus.transform.position= m_bgs3D[0].transform.position;
		m_stackUnknown.transform.position = m_bgs3D[0].transform.position;
		m_commandUnit.transform.position = m_positionsList[shownBounded + 5].transform.position;

		// The status enum's numeric value is used directly as the frame number.
		int status = (int)stackLogic.GetStackStatus();
		m_stackStatus.movieClip.getChildByName<MovieClip>("status").gotoAndStop(status);

		UpdateSoloPiecePosition(stackLogic);

	}

	/// <summary>
	/// Visible only if every unit is activated; an empty stack counts as all activated.
	/// </summary>
	public void UpdateBolt(StackLogic stackLogic)
	{
		MovieClip boltMovieClip = m_bgClip.movieClip.getChildByName("activateBolt") as MovieClip;
		
		bool allUnitActivated = true;
		foreach(GameRules.UnitData unit in stackLogic.Units)
		{
			allUnitActivated &= unit.m_unitImpulsionData.Activated;
		}
		boltMovieClip.visible = allUnitActivated;
	}

	/// <summary>
	/// Has effect only when one tile is shown. That tile moves to slot 0 when there is no bolt and
	/// no commander, or for enemy stacks, and to slot 9 otherwise, and the flat clips follow. It
	/// needs at least one 3D tile to exist.
	/// </summary>
	public void UpdateSoloPiecePosition(StackLogic stackLogic) 
	{
		if(m_currentDisplayedUnitCount == 1)
		{
			MovieClip boltMovieClip = m_bgClip.movieClip.getChildByName("activateBolt") as MovieClip;
			if( (!boltMovieClip.visible && !m_commandUnit.gameObject.activeSelf) || stackLogic.IsEnemyStack() )
			{
				m_bgs3D[0].transform.position = m_positionsList[0].transform.position;
			}else
			{
				m_bgs3D[0].transform.position = m_positionsList[9].transform.position;
			}
			m_bgClip.transform.position		= m_bgs3D[0].transform.position;
			m_profilClip.transform.position	= m_bgs3D[0].transform.position;
			m_stackStatus.transform.position= m_bgs3D[0].transform.position;
			m_stackUnknown.transform.position	= m_bgs3D[0].transform.position;

			WBGameSceneManager.GetSceneManager().m_meshBakerManager.TryUpdateStackPieceMesh(m_bgs3D[0].GetComponent<StackPieceBG>().m_meshBG);
		}
	}


	public void UpdateInformations(StackLogic stackLogic)
	{
		GameRules.UnitData topUnit = stackLogic.GetStackTopUnitId();

		if(m_use3DBg)
		{
			Set3DBackgrounds(stackLogic);
		}else
		{
			m_bg.Root.visible = true;
			// Without 3D tiles, the 2D background image is loaded from the battle's piece
			// background folder under the top unit's asset name.
			m_bg.AddImage(stackLogic.ScenarioLogic.BattleName + "/UniSWF/UnitPieceBg/", GetBgName(stackLogic, stackLogic.GetStackTopUnitId()), false, true);
		}

		Color textColor = new Color(1f, 1f, 1f, 1f);
		// Text stays white unless the stack is an own stack whose top unit is unavailable; that
		// case uses the unit's unavailable font colour.
		bool isEnemy = stackLogic.IsEnemyStack() || topUnit.IsAvailable;
		if(!isEnemy)
		{
			float[] colorArray = stackLogic.GetUnitFontUnavailableColor(topUnit);
			textColor = new Color(colorArray[0],colorArray[1],colorArray[2],colorArray[3]);
		}

		TextField attackPointsMovieClip = m_profilClip.movieClip.getChildByName("atkdefPoints") as TextField;
		attackPointsMovieClip.colorTransform = textColor;

		TextField movePointsMovieClip = m_profilClip.movieClip.getChildByName("mvtPoints") as TextField;
		movePointsMovieClip.colorTransform = textColor;

		TextField nameMovieClip = m_profilClip.movieClip.getChildByName("unitName") as TextField;
		nameMovieClip.colorTransform = textColor;

		if(stackLogic.Visibility == StackVisibility.Identified)
		{
			// A profile name of "0" means no picture is loaded, and the previously loaded picture
			// stays in place.
			if(stackLogic.Get2DProfileName(topUnit, 1, true) != "0")
			{
				m_profil.AddImage(stackLogic.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", stackLogic.Get2DProfileName(topUnit, 1, true) + m_suffixeImg, false, true);
			}
			m_profil.Root.visible			  = true;

			
			string defense					  = "(" + stackLogic.GetDefensePoints().ToString() + ")";

			
			// Attack points are followed by defense points in parentheses; for example, attack 5
			// and defense 3 read "5(3)".
			attackPointsMovieClip.text		  = stackLogic.GetAttackPoints().ToString() + defense;
			movePointsMovieClip.text		  = stackLogic.GetMovementPoints().ToString();

			string localizationId			  = stackLogic.GetNameLocalId(topUnit);
			nameMovieClip.text				  = LocalstringManager.Instance.GetLocalstring(localizationId);
			
			
			m_stackStatus.movieClip.visible   = true;
			m_stackUnknown.movieClip.visible  = false;
		}
		else if(stackLogic.Visibility == StackVisibility.PartlyIdentified)
		{
			if(stackLogic.Get2DProfileName(topUnit, 1, true) != "0")
			{
				m_profil.AddImage(stackLogic.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", stackLogic.Get2DProfileName(topUnit, 1, true) + m_suffixeImg, false, true);
			}
			m_profil.Root.visible			  = true;

			
			string defense					  = "(?)";

			
			// Points are masked, reading "?(?)" and "?", and both status icons are hidden.
			attackPointsMovieClip.text		  = "?" + defense;
			movePointsMovieClip.text		  = "?";
			
			nameMovieClip.text				  = string.Empty;

			m_stackStatus.movieClip.visible   = false;
			m_stackUnknown.movieClip.visible  = false;
		}
		else
		{
			// Less than partly identified: the picture is still loaded but hidden, all text is
			// cleared and only the unknown icon shows.
			if(stackLogic.Get2DProfileName(topUnit, 1, true) != "0")
			{
				m_profil.AddImage(stackLogic.ScenarioLogic.BattleName + "/UniSWF/UnitProfile/", stackLogic.Get2DProfileName(topUnit, 1, true) + m_suffixeImg, false, true);
			}
			m_profil.Root.visible			  = false;

			attackPointsMovieClip.text		  = string.Empty;
			movePointsMovieClip.text		  = string.Empty;
			nameMovieClip.text				  = string.Empty;
			
			m_stackStatus.movieClip.visible   = false;
			m_stackUnknown.movieClip.visible  = true;
		}


		//Commandant
		if(stackLogic.Units.Find(unit => stackLogic.IsUnitCommander(unit) == true) == null)
		{
			m_commandUnit.gameObject.SetActive(false);
		}else
		{
			m_commandUnit.gameObject.SetActive(true);
		}
		
		UpdateBolt(stackLogic);
	}

	private string GetBgName(StackLogic stackLogic, GameRules.UnitData unit)
	{
		string assetName		= stackLogic.GetPieceAssetName(unit);
		return assetName;
	}

	/// <summary>
	/// Outside the 2D camera the stack is treated as Invisible and hidden. In 2D, any level from
	/// Detected up shows the piece.
	/// </summary>
	public void UpdateVisibility(StackLogic stackLogic)
	{
		UpdateInformations(stackLogic);

		bool is2DView =	WBGameSceneManager.GetSceneManager().m_cameraController.IsOn2DCamera();
		GameRules.StackVisibility visibility = is2DView ? stackLogic.Visibility : StackVisibility.Invisible;
		
		switch(visibility)
		{
		case GameRules.StackVisibility.Invisible:
			Hide();
			break;
		case GameRules.StackVisibility.Detected:
			Show();
			break;
		case GameRules.StackVisibility.PartlyIdentified:
			Show();
			break;
		case GameRules.StackVisibility.Identified:
			Show();
			break;
		default:
			break;
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// Only the first m_currentDisplayedUnitCount backgrounds, at most m_maxDisplayedStack, are
		// shown; this assumes that many exist. Without 3D backgrounds that list is empty, and a non-zero count fails here.
		for(int i = Mathf.Min(m_currentDisplayedUnitCount, m_maxDisplayedStack) - 1; i >= 0; --i)
		{
			GameObject object3D = m_bgs3D[i];
			StackPieceBG c = object3D.GetComponent<StackPieceBG>();
			if(c!=null)
			{
				c.Show();
			}
		}
	}

	/// <summary>
	/// Deactivates the piece and hides the first m_currentDisplayedUnitCount tiles. That count can
	/// exceed the tiles laid out but not the tiles created.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		for(int i = 0; i < m_currentDisplayedUnitCount; ++i)
		{
			GameObject object3D = m_bgs3D[i];
			StackPieceBG c = object3D.GetComponent<StackPieceBG>();
			if(c!=null)
			{
				c.Hide();
			}
		}
	}

	/// <summary>
	/// Only hides every created tile; the tile objects themselves stay in the scene.
	/// </summary>
	public void Destroy()
	{
		foreach(GameObject object3D in m_bgs3D)
		{
			StackPieceBG c = object3D.GetComponent<StackPieceBG>();
			if(c!=null)
			{
				c.Hide();
			}
		}
	}
}
