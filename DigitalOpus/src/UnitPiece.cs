/*
 * Builds a scaled card for one unit from a background clip, the unit's stats, its localized name
 * and a profile image. Units whose ExcelId contains "GRU" show "attack(defense)" and movement
 * points. Units containing "AIU" show a single attack value and empty movement text. Unload
 * releases the background clip before the base clip.
 */
using UnityEngine;
using pumpkin.events;
using pumpkin.display;
using pumpkin.tween;
using pumpkin.text;
using pumpkin.external;
using GameRules;

public class UnitPiece : WBMovieClipOptimized
{
	private const string m_clipName = "Swf/UnitPiece.swf:UnitPiece";
	private const string m_bgClipName = "Swf/UnitPiece.swf:UnitPieceBG";
	private const string m_suffixeImg = "_128";

	public WBMovieClipOptimized m_bgClip;

	public UnitPiece(float positionY, float positionIntoTheLine, UnitData unit) : base(m_clipName)
	{
		m_bgClip = new WBMovieClipOptimized(m_bgClipName);
		// Index 0 puts the background behind every child of the piece.
		addChildAt(m_bgClip, 0);
		
		scaleX = 0.37f;
		scaleY = 0.37f;

		// Slots are 75 units apart starting at 33, so slot 2 gives x = 33 + 150 = 183.
		x = 33 + 75 * positionIntoTheLine;
		y = positionY + 45;

		ScenarioLogic scenario = WBGameSceneManager.GetSceneManager().m_scenarioManager.GetScenarioLogic();

		// Bolt
		MovieClip activateBolt = m_bgClip.getChildByName("activateBolt") as MovieClip;
		activateBolt.visible = false;
		
		// Marker
		MovieClip extraMarker = m_bgClip.getChildByName("extraUnitMarker") as MovieClip;
		extraMarker.visible = false;

		// Bg
		ImgContainer imgContainerBgGlow = new ImgContainer(m_bgClip.getChildByName("bg") as MovieClip, false);
		
		string currentPieceBgGlowImgName = unit.GetPieceAssetName(scenario.ParametersData);
		imgContainerBgGlow.AddImage(scenario.BattleName + "/UniSWF/UnitPieceBg/", currentPieceBgGlowImgName);

		TextField atkdefPoints = getChildByName("atkdefPoints") as TextField;
		TextField mvtPoints = getChildByName("mvtPoints") as TextField;
		TextField unitName = getChildByName("unitName") as TextField;
		ImgContainer imgContainer_profile = new ImgContainer(getChildByName("profil") as MovieClip, false);

		int attack = 0;
		int defense = 0;
		float mvt = 0.0f;
		string localId = string.Empty;
		string profileName = string.Empty;

		// Unit
		if (unit.ExcelId.Contains("GRU"))
		{
			// Stats
			attack = unit.GetUnitBaseAttack(scenario.ParametersData);
			defense = unit.GetUnitBaseDefense(scenario.ParametersData);
			mvt = unit.GetMovementPoints();
			
			// Text
			localId = unit.GetNameLocalId();
			
			// Profile
			profileName = unit.Get2DProfileName(scenario.ParametersData, unit, 1, true);
			
			// For example, attack 5 and defense 3 display as "5(3)".
			atkdefPoints.text = attack + "(" + defense + ")";
			mvtPoints.text = mvt.ToString();
		}
		// Air Unit
		else if (unit.ExcelId.Contains("AIU"))
		{
			AirUnitLogic airUnit = new AirUnitLogic(scenario, unit);

			float bombingValue = airUnit.GetBombingValue();
			float attackValue = airUnit.GetGroundAttack();

			// Ground attack wins when positive, otherwise bombing is used. The int cast truncates,
			// so 2.7 becomes 2.
			if (attackValue > 0.0f)
			{
				attack = (int)attackValue;
			}
			else if (bombingValue > 0.0f)
			{
				attack = (int)bombingValue;
			}

			defense = 0;
			mvt = 0.0f;
			localId = unit.GetNameLocalId();

			// An attack left at 0, including after truncation such as 0.5 becoming 0, leaves the
			// field blank rather than showing "0".
			if (attack > 0.0f)
			{
				atkdefPoints.text = (attack).ToString();
			}
			else
			{
				atkdefPoints.text = string.Empty;
			}

			mvtPoints.text = string.Empty;
			
			// Profile
			profileName = airUnit.Get2DProfileName(false);
		}

		// Image
		if (profileName != "0")
		{
			imgContainer_profile.AddImage(scenario.BattleName + "/UniSWF/UnitProfile/", profileName + m_suffixeImg, true);
		}
		unitName.text = LocalstringManager.Instance.GetLocalstring(localId);
	}

	/// <summary>
	/// Unload this instance.
	/// </summary>
	public override void Unload ()
	{
		// The background is a separate clip created in the constructor, so it is unloaded
		// explicitly before the base.
		m_bgClip.Unload();

		base.Unload();
	}
}
