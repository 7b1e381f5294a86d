/*
 * Builds the enemy version of the small unit combat panel by adding an invisible click zone that
 * opens a details page, plus a defense readout. Initialize runs the base setup first, wires the
 * "detailClicZone" clip to UnitDetailsClick, fills the defense title and value, then recolors the
 * panel. A click acts only when one of the owning UnitCombatPanel's two scroll lists accepts it.
 * It then opens either the ground-unit or the air-unit details page, hides the unit stack and
 * plays a click sound. SetColorTransform extends the base coloring to both defense text fields.
 */
using UnityEngine;
using System.Collections;
using GameRules;
using pumpkin.display;
using pumpkin.events;
using pumpkin.external;
using pumpkin.tween;
using pumpkin.recorders;
using pumpkin.text;

public class UnitEnemySmallCombatPanel : UnitSmallCombatPanel 
{
	/// <summary>
	/// Initializes a new instance of the <see cref="UnitEnemySmallCombatPanel"/> class.
	/// </summary>
	public UnitEnemySmallCombatPanel()
	{
		
	}
	
	/// <summary>
	/// Initialize the specified unit panelRef and airUnitRef.
	/// </summary>
	/// <param name="unitCombatPanelRef">Unit combat panel reference.</param>
	/// <param name="color">Color.</param>
	/// <param name="colorLight">Color light.</param>
	/// <param name="unitData">Unit data.</param>
	/// <param name="stackToDisplay">Stack to display.</param>
	/// <param name="airUnitRef">Air unit reference.</param>
	public void Initialize(UnitCombatPanel unitCombatPanelRef, Color color, Color colorLight, UnitData unitData, StackLogic stackToDisplay, AirUnitLogic airUnitRef)
	{
		base.Initialize(unitCombatPanelRef, color, colorLight, unitData, stackToDisplay, airUnitRef);
		MovieClip clickZone = m_movieClip.getChildByName("detailClicZone") as MovieClip;
		// The zone is made fully transparent, but the click listener is still attached to it.
		clickZone.alpha = 0.0f;
		clickZone.addEventListener(MouseEvent.CLICK, UnitDetailsClick);

		// Defense
		TextField defenseTitle = m_movieClip.getChildByName("defenseTitle") as TextField;
		TextField defense = m_movieClip.getChildByName("defense") as TextField;
		float defenseAmount = 0.0f;
		// With no stack the value stays 0.0 and is shown as its ToString text.
		if (stackToDisplay != null)
		{
			defenseAmount = stackToDisplay.GetUnitNormalDefense(unitData);
		}
		defenseTitle.text = LocalstringManager.Instance.GetLocalstring("WB000TRASMT002").ToUpper();
		defense.text = defenseAmount.ToString();
		
		// Set colors.
		SetColorTransform();
	}

	/// <summary>
	/// Units the details click.
	/// </summary>
	/// <param name="mouseEvent">Mouse event.</param>
	private void UnitDetailsClick(CEvent mouseEvent)
	{
		// Requires that the left or the right scroll list of the owning panel reports a valid
		// click. Otherwise nothing happens, not even the sound.
		if (((UnitCombatPanel)m_panelRef).UnitScrollListLeft.IsValidClick() || ((UnitCombatPanel)m_panelRef).UnitScrollListRight.IsValidClick())
		{
			// A stack reference is checked before the air unit. The unit is looked up again in the
			// stack by m_excelId rather than reusing the unitData given to Initialize.
			if (m_stackToDisplayRef != null)
			{
				UnitData unitData = m_stackToDisplayRef.GetUnit(m_excelId);
				if (unitData != null)
				{
					// While the parent is closing no details page opens, yet the click sound below
					// still plays.
					if (m_parentIsClosing == false)
					{
						UnitDetailsPanel unitDetailsPanel = (UnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitDetailsPanel);
						unitDetailsPanel.NewDisplayUnitDetailsPanel(unitData, m_stackToDisplayRef, UniSWFPageId.UnitCombatPanel);	
						
						UnitCombatPanel unitCombatPanel = (UnitCombatPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel);
						unitCombatPanel.HideUnitStack();
					}
				}
				else
				{
					Debug.LogError("Could not find Unit to display : " + m_excelId);
				}
			}
			else if (m_airUnitRef != null)
			{
				if (m_parentIsClosing == false)
				{
					AirUnitDetailsPanel airUnitDetailsPanel = (AirUnitDetailsPanel)GUIManager.Instance.GetPage(UniSWFPageId.AirUnitDetailsPanel);
					airUnitDetailsPanel.DisplayAirUnitDetails(m_airUnitRef, UniSWFPageId.UnitCombatPanel);	

					UnitCombatPanel unitCombatPanel = (UnitCombatPanel)GUIManager.Instance.GetPage(UniSWFPageId.UnitCombatPanel);
					unitCombatPanel.HideUnitStack();
				}
			}
			else
			{
				Debug.LogError("Could not find m_stackToDisplayRef or m_airUnitRef");
			}
			// Plays for every accepted click, including those that only log an error.
			GUIManager.Instance.m_soundGUIManager.PlayGUISound((int)GUISound.Click);
		}
	}

	/// <summary>
	/// Sets the color transform.
	/// </summary>
	protected override void SetColorTransform()
	{
		base.SetColorTransform();

		// These are the same two fields filled in Initialize. The title and the value both take
		// the light color.
		TextField textField = m_movieClip.getChildByName("defenseTitle") as TextField;
		textField.colorTransform = m_colorLight;
		textField = m_movieClip.getChildByName("defense") as TextField;
		textField.colorTransform = m_colorLight;
	}
}
