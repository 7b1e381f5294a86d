/*
 * Declares plain int enums whose members all carry explicit values running consecutively from 0 in
 * declaration order, one enum per group of named entries. The numeric suffix in a member name does
 * not have to equal its value: in AMCACT e_Step1002 is 1, in AIUNUM e_BlueOrRedForces002 is 0, and
 * blank entries such as e_Blank79 = 20 carry a number of their own. Any code that stores or
 * compares these numbers depends on this exact numbering, so inserting or reordering members
 * shifts the meaning of every member after it.
 */
namespace GameRules
{
	// impossible de mettre dans des namespaces pour respecter le guill
	// en théorie data driven
	// but d'accelerer le temps graber des keywork des excels
	// -> colision de nom sinon

	public enum AMCATT {
		/// <summary>
		/// Sole member, so 0 is the only named value of AMCATT.
		/// </summary>
		e_From001 = 0
	};

	public enum AMCACT {
		e_DieRoll001 = 0,
		e_Step1002 = 1,
		e_Step2003 = 2,
		e_Step3004 = 3,
		e_Step4005 = 4,
		e_Step5006 = 5
	};

	public enum CMOTCM {
		e_Description001 = 0,
		e_Modifier002 = 1
	};

	public enum CMOCMT {
		e_Status001 = 0,
		e_StatusNr002 = 1,
		e_Type1003 = 2,
		e_Type2004 = 3,
		e_Type3005 = 4,
		e_Type4006 = 5
	};

	/// <summary>
	/// The quality members run from Elite at 1 down to Low at 4, so a larger value here means a
	/// lower quality; the name e_Desciption001 is used as it stands.
	/// </summary>
	public enum CMOCME {
		e_Desciption001 = 0,
		e_Quality4Elite002 = 1,
		e_Quality3Good003 = 2,
		e_Quality2Medium004 = 3,
		e_Quality1Low005 = 4
	};

	/// <summary>
	/// The only enum here whose members have no numeric suffix.
	/// </summary>
	public enum EXCELDEFAULT {
		e_Description = 0,
		e_Value = 1
	};

	/// <summary>
	/// Up to e_Orientation020 = 19 each suffix is the value plus one; the nine blank entries fill
	/// 20 through 28.
	/// </summary>
	public enum EVENUM {
		e_StartTurn001 = 0,
		e_EventDurationInTurns002 = 1,
		e_EventNameFrançAis003 = 2,
		e_EventType004 = 3,
		e_EventPhotoAsset005 = 4,
		e_UnitgroupReference006 = 5,
		e_RepeatableEvent007 = 6,
		e_FatigueModifier008 = 7,
		e_LifePointsModifier009 = 8,
		e_SupplyLevel010 = 9,
		e_WeatherThisTurn011 = 10,
		e_Reinforcement012 = 11,
		e_ReinforcementMapReference013 = 12,
		e_ReplenishmentsType1014 = 13,
		e_ReplenishmentsType2015 = 14,
		e_ReplenishmentsType3016 = 15,
		e_ReplenishmentsType4017 = 16,
		e_CombatTableModifier018 = 17,
		e_ReplenishmentsAir019 = 18,
		e_Orientation020 = 19,
		e_Blank79 = 20,
		e_Blank80 = 21,
		e_Blank81 = 22,
		e_Blank82 = 23,
		e_Blank83 = 24,
		e_Blank84 = 25,
		e_Blank85 = 26,
		e_Blank86 = 27,
		e_Blank87 = 28
	};

	public enum GENIAP {
		e_IaParameterName001 = 0,
		e_IaParameterValue002 = 1
	};

	/// <summary>
	/// e_ColorA002 and e_ColorB002 share a suffix but hold different values, 1 and 2.
	/// </summary>
	public enum GENCOL {
		e_Group001 = 0,
		e_ColorA002 = 1,
		e_ColorB002 = 2,
		e_Reserve003 = 3,
		e_Blank0 = 4
	};

	public enum ACTTTM {
		e_Modifier001 = 0,
		e_TerrainDefender002 = 1,
		e_StackAttacker003 = 2,
		e_TypeAttacker004 = 3,
		e_StackDefender005 = 4,
		e_TypeDefender006 = 5,
		e_Priority007 = 6,
		e_Blank57 = 7,
		e_Blank58 = 8,
		e_Blank59 = 9,
		e_Blank60 = 10,
		e_Blank61 = 11
	};

	/// <summary>
	/// After e_DieRoll at 0, LpLost and PassOrFail members alternate in eight pairs, pair n sitting
	/// at 2n-1 and 2n, from e_LpLost001 = 1 to e_PassOrFail016 = 16.
	/// </summary>
	public enum AACLAP {
		e_DieRoll = 0,
		e_LpLost001 = 1,
		e_PassOrFail002 = 2,
		e_LpLost003 = 3,
		e_PassOrFail004 = 4,
		e_LpLost005 = 5,
		e_PassOrFail006 = 6,
		e_LpLost007 = 7,
		e_PassOrFail008 = 8,
		e_LpLost009 = 9,
		e_PassOrFail010 = 10,
		e_LpLost011 = 11,
		e_PassOrFail012 = 12,
		e_LpLost013 = 13,
		e_PassOrFail014 = 14,
		e_LpLost015 = 15,
		e_PassOrFail016 = 16
	};

	public enum CMOJCF {
		e_Groups = 0,
		e_MinimumNrOfUnitsFightingTogether = 1,
		e_MaximumNrOfUnitsOutsideGroupFightingTogether = 2,
		e_JointCommandFightModifier = 3,
		e_PriorityOfApplication = 4
	};

	/// <summary>
	/// Here the suffix is the value plus two, for example e_LifePoints014 = 12, and e_Blank51 = 13
	/// takes the slot that suffix 015 would have; the ten weather availability members span 17 to
	/// 26.
	/// </summary>
	public enum AIUNUM {
		e_BlueOrRedForces002 = 0,
		e_Group003 = 1,
		e_CountryReference004 = 2,
		e_CountryFlagGraphAsset005 = 3,
		e_UnitNameLong006 = 4,
		e_UnitSymbolGraphAsset007 = 5,
		e_MotherFormationGraphicalSymbol008 = 6,
		e_PieceStripedTypoColor009 = 7,
		e_PieceBgGraphAsset010 = 8,
		e_Blank50 = 9,
		e_RefMainEquip012 = 10,
		e_Replenishment013 = 11,
		e_LifePoints014 = 12,
		e_Blank51 = 13,
		e_DefensePoints016 = 14,
		e_NbrOfTurnsBetwFlights017 = 15,
		e_MaintenanceIssue018 = 16,
		e_AvailabWeather1019 = 17,
		e_AvailabWeather2020 = 18,
		e_AvailabWeather3021 = 19,
		e_AvailabWeather4022 = 20,
		e_AvailabWeather5023 = 21,
		e_AvailabWeather6024 = 22,
		e_AvailabWeather7025 = 23,
		e_AvailabWeather8026 = 24,
		e_AvailabWeather9027 = 25,
		e_AvailabWeather10028 = 26,
		e_GroundAttack029 = 27,
		e_Bombing030 = 28,
		e_Reco031 = 29,
		e_AirSuperiority032 = 30,
		e_Range033 = 31,
		e_AirSupply034 = 32,
		e_NrOfTurnsToWaitWhenDestroyed035 = 33,
		e_RestrictionDirection036 = 34,
		e_RestrictionLongitude037 = 35,
		e_Blank52 = 36,
		e_Blank53 = 37,
		e_Blank54 = 38,
		e_Blank55 = 39,
		e_Blank56 = 40
	};
}
