// Data generated from Excels
namespace GameRules
{
	// STEP 1: Define Indices Enumerations

	public enum S32DPT
	{
		/// <summary>
		/// Column indices into the scenario table; they must match the column order of the source
		/// sheet, and each value is the column number starting at 0.
		/// </summary>
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		/// <summary>
		/// Columns 16 to 19 hold the air unit groups, coming after four groups of four
		/// replenishment columns (4 × 4 = 16).
		/// </summary>
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		/// <summary>
		/// Last column, index 20, so a row holds 21 columns.
		/// </summary>
		e_EventThisTurn021 = 20,

	};
	/// <summary>
	/// Columns 0 to 5 hold data and column 6 is an empty spare column.
	/// </summary>
	public enum S32MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank290 = 6,

	};
	/// <summary>
	/// Same column layout as S32MAB.
	/// </summary>
	public enum S32MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank291 = 6,

	};
	/// <summary>
	/// Only column 0 has content; columns 1 to 5 are blank.
	/// </summary>
	public enum S32TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank337 = 1,
		e_Blank338 = 2,
		e_Blank339 = 3,
		e_Blank340 = 4,
		e_Blank341 = 5,

	};
	/// <summary>
	/// Seven columns, 0 to 6, one per unit setup field.
	/// </summary>
	public enum S32UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	/// <summary>
	/// The end-of-scenario VP and per-turn VP pairs appear twice, at 1–2 and 3–4, so each column
	/// needs its own index even though the labels are the same.
	/// </summary>
	public enum S32VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	/// <summary>
	/// Same layout as S32DPT; the per-scenario enums S32 to S40 share column numbers.
	/// </summary>
	public enum S33DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S33MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank292 = 6,

	};
	public enum S33MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank293 = 6,

	};
	public enum S33TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank342 = 1,
		e_Blank343 = 2,
		e_Blank344 = 3,
		e_Blank345 = 4,
		e_Blank346 = 5,

	};
	public enum S33UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S33VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S34DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S34MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank294 = 6,

	};
	public enum S34MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank295 = 6,

	};
	public enum S34TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank347 = 1,
		e_Blank348 = 2,
		e_Blank349 = 3,
		e_Blank350 = 4,
		e_Blank351 = 5,

	};
	public enum S34UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S34VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S35DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S35MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank296 = 6,

	};
	public enum S35MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank297 = 6,

	};
	public enum S35TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank352 = 1,
		e_Blank353 = 2,
		e_Blank354 = 3,
		e_Blank355 = 4,
		e_Blank356 = 5,

	};
	public enum S35UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S35VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S36DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S36MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank298 = 6,

	};
	public enum S36MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank299 = 6,

	};
	public enum S36TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank357 = 1,
		e_Blank358 = 2,
		e_Blank359 = 3,
		e_Blank360 = 4,
		e_Blank361 = 5,

	};
	public enum S36UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S36VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S37DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S37MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank300 = 6,

	};
	public enum S37MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank301 = 6,

	};
	public enum S37TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank362 = 1,
		e_Blank363 = 2,
		e_Blank364 = 3,
		e_Blank365 = 4,
		e_Blank366 = 5,

	};
	public enum S37UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S37VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S38DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S38MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank302 = 6,

	};
	public enum S38MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank303 = 6,

	};
	public enum S38TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank367 = 1,
		e_Blank368 = 2,
		e_Blank369 = 3,
		e_Blank370 = 4,
		e_Blank371 = 5,

	};
	public enum S38UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S38VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S39DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S39MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank304 = 6,

	};
	public enum S39MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank305 = 6,

	};
	public enum S39TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank372 = 1,
		e_Blank373 = 2,
		e_Blank374 = 3,
		e_Blank375 = 4,
		e_Blank376 = 5,

	};
	public enum S39UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S39VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	public enum S40DPT
	{
		e_ReplenishmentType1OrGeneralGroup1001 = 0, // Replenishment Type 1 or General Group 1
		e_ReplenishmentType2Group1002 = 1, // Replenishment Type 2 Group1
		e_ReplenishmentType3Group1003 = 2, // Replenishment Type 3 Group 1
		e_ReplenishmentType4Group1004 = 3, // Replenishment Type 4 Group 1
		e_ReplenishmentType1OrGeneralGroup2005 = 4, // Replenishment Type 1 or General Group 2
		e_ReplenishmentType2Group2006 = 5, // Replenishment Type 2 Group 2
		e_ReplenishmentType3Group2007 = 6, // Replenishment Type 3 Group 2
		e_ReplenishmentType4Group2008 = 7, // Replenishment Type 4 Group 2
		e_ReplenishmentType1OrGeneralGroup3009 = 8, // Replenishment Type 1 or General Group 3
		e_ReplenishmentType2Group3010 = 9, // Replenishment Type 2 Group 3
		e_ReplenishmentType3Group3011 = 10, // Replenishment Type 3 Group 3
		e_ReplenishmentType4Group3012 = 11, // Replenishment Type 4 Group 3
		e_ReplenishmentType1OrGeneralGroup4013 = 12, // Replenishment Type 1 or General Group 4
		e_ReplenishmentType2Group4014 = 13, // Replenishment Type 2 Group4
		e_ReplenishmentType3Group4015 = 14, // Replenishment Type 3 Group 4
		e_ReplenishmentType4Group4016 = 15, // Replenishment Type 4 Group 4
		e_AirUnitGroup1Replenisment017 = 16, // Air Unit Group 1 Replenisment
		e_AirUnitGroup2018 = 17, // Air Unit Group 2
		e_AirUnitGroup3019 = 18, // Air Unit Group 3
		e_AirUnitGroup4020 = 19, // Air Unit Group 4
		e_EventThisTurn021 = 20,

	};
	public enum S40MAB
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank306 = 6,

	};
	public enum S40MAR
	{
		e_Zone001 = 0, // Zone
		e_MapReference002 = 1, // Map Reference
		e_Groupsubgroup003 = 2, // Group/subgroup
		e_StartingTurn004 = 3, // Starting Turn
		e_EndingTurn005 = 4, // Ending Turn
		e_Capacity006 = 5, // Capacity
		e_Blank307 = 6,

	};
	public enum S40TUT
	{
		e_Tuto001 = 0, // TUTO
		e_Blank377 = 1,
		e_Blank378 = 2,
		e_Blank379 = 3,
		e_Blank380 = 4,
		e_Blank381 = 5,

	};
	public enum S40UTS
	{
		e_UnitReference001 = 0, // Unit Reference
		e_MapReference002 = 1, // Map Reference
		e_Turn003 = 2, // Turn
		e_LifePoints004 = 3, // Life Points
		e_Fatigue005 = 4, // Fatigue
		e_Orientation006 = 5, // Orientation
		e_InfosUnité007 = 6, // Infos Unité

	};
	public enum S40VI2
	{
		e_MapReference001 = 0, // Map Reference
		e_VpAtTheEndOfTheScenario002 = 1, // VP At The End Of The Scenario
		e_VpPerTurn003 = 2, // VP Per Turn
		e_VpAtTheEndOfTheScenario004 = 3, // VP At The End Of The Scenario
		e_VpPerTurn005 = 4, // VP Per Turn
		e_ObjectiveType006 = 5, // Objective Type
		e_ObjectiveIndex007 = 6, // Objective Index

	};
	/// <summary>
	/// Two columns for a step range, from and to.
	/// </summary>
	public enum SCTBOS
	{
		e_StepFrom001 = 0, // StepFrom
		e_StepTo002 = 1, // StepTo

	};
	/// <summary>
	/// Column 0 holds the die roll and columns 1 to 10 hold step 1 to step 10, so the step number
	/// equals the column index.
	/// </summary>
	public enum SCTBOT
	{
		e_DieRoll = 0, // DieRoll
		e_BomStep1001 = 1, // BomStep1
		e_BomStep2002 = 2, // BomStep2
		e_BomStep3003 = 3, // BomStep3
		e_BomStep4004 = 4, // BomStep4
		e_BomStep5005 = 5, // BomStep5
		e_BomStep6006 = 6, // BomStep6
		e_BomStep7007 = 7, // BomStep7
		e_BomStep8008 = 8, // BomStep8
		e_BomStep9009 = 9, // BomStep9
		e_BomStep10010 = 10, // BomStep10

	};
	/// <summary>
	/// Step and modifier pair, columns 0 and 1.
	/// </summary>
	public enum SCTGRS
	{
		e_StepFrom001 = 0, // StepFrom
		e_Modifier002 = 1, // Modifier

	};
	/// <summary>
	/// Sound file name columns 0 to 6, then two blank columns 7 and 8.
	/// </summary>
	public enum SOUSME
	{
		e_IdleFileName003 = 0, // Idle File Name
		e_MoveFileName004 = 1, // Move File Name
		e_FightFileName005 = 2, // Fight File Name
		e_AccelerationFileName006 = 3, // Acceleration File Name
		e_WinFileName007 = 4, // Win File Name
		e_ParFileName008 = 5, // Par File Name
		e_LostFileName009 = 6, // Lost File Name
		e_Blank308 = 7,
		e_Blank309 = 8,

	};
	/// <summary>
	/// Columns 0 to 2 of the supply table.
	/// </summary>
	public enum SUPDSH
	{
		e_SupplyNumber001 = 0, // SupplyNumber
		e_SupplyDetail002 = 1, // SupplyDetail
		e_Threshold003 = 2, // Threshold

	};
	/// <summary>
	/// Columns 0 and 1 hold data and 2 and 3 are blank.
	/// </summary>
	public enum TERDTT
	{
		e_ReplacedByWhichTerrainWhenDestroyed001 = 0, // Replaced By Which Terrain When Destroyed
		e_Destructibility002 = 1, // Destructibility
		e_Blank9 = 2,
		e_Blank10 = 3,

	};
	/// <summary>
	/// Columns 0 to 6 hold data, then eight blank columns up to 14.
	/// </summary>
	public enum TERTER
	{
		e_Type001 = 0, // Type
		e_TerrainDescriptionFrançAis002 = 1, // Terrain Description (Français)
		e_OfficialDescription003 = 2, // Official Description
		e_StrategicalMovmentAllowed004 = 3, // Strategical Movment Allowed
		e_AirDropAllowed005 = 4, // Air Drop Allowed
		e_HelicopterLandingAllowed006 = 5, // Helicopter Landing Allowed
		e_IsAvailableForFog007 = 6, // Is Available For Fog
		e_Blank1 = 7,
		e_Blank2 = 8,
		e_Blank3 = 9,
		e_Blank4 = 10,
		e_Blank5 = 11,
		e_Blank6 = 12,
		e_Blank7 = 13,
		e_Blank8 = 14,

	};
	/// <summary>
	/// Coordinates and name at columns 0 and 1, then blank columns up to 6.
	/// </summary>
	public enum TERTNI
	{
		e_HexagonCoordinates001 = 0, // Hexagon Coordinates
		e_HexagonNameFrançAis002 = 1, // Hexagon Name (Français)
		e_Blank310 = 2,
		e_Blank311 = 3,
		e_Blank312 = 4,
		e_Blank313 = 5,
		e_Blank314 = 6,

	};
	/// <summary>
	/// Per-turn weather rows: five data columns, then four blanks at 5 to 8.
	/// </summary>
	public enum WHDHWE
	{
		e_DateFrançAis001 = 0, // Date (Français)
		e_NightOrDayTurn002 = 1, // Night Or Day Turn
		e_TurnDurationInHours003 = 2, // Turn Duration In Hours
		e_WeatherReference004 = 3, // Weather Reference
		e_Event005 = 4, // Event
		e_Blank20 = 5,
		e_Blank21 = 6,
		e_Blank22 = 7,
		e_Blank23 = 8,

	};
	/// <summary>
	/// Two columns; the name of column 0 comes straight from the sheet header.
	/// </summary>
	public enum WHDWFC
	{
		e_0 = 0,
		e_Values002 = 1, // Values

	};
	/// <summary>
	/// Blue and red columns sit in pairs at 8 to 15; the numbers in the names at 14 and 15 repeat
	/// 013 and 014, so go by the value, not the suffix.
	/// </summary>
	public enum WHDWTR
	{
		e_WeatherDesciptionFrançAis001 = 0, // Weather Desciption (Français)
		e_OfficialTranslation002 = 1, // Official Translation
		e_WeatherType003 = 2, // Weather Type
		e_Probability004 = 3, // Probability
		e_NeverFollowedBy005 = 4, // Never Followed By
		e_MaximumDifference006 = 5, // Maximum Difference
		e_ParatroopersAvailable007 = 6, // Paratroopers Available
		e_AirUnitsAvailable008 = 7, // Air Units Available
		e_BlueNewReinforcementAvailable009 = 8, // Blue New Reinforcement Available
		e_BlueReserveAvailable010 = 9, // Blue Reserve Available
		e_RedNewReinforcementAvailable011 = 10, // Red New Reinforcement Available
		e_RedReserveBoxAvailable012 = 11, // Red Reserve Box Available
		e_BlueReplenishmentAvailable013 = 12, // Blue Replenishment Available
		e_RedReplenishmentAvailable014 = 13, // Red Replenishment Available
		/// <summary>
		/// The index is 14 even though the name ends in 013.
		/// </summary>
		e_BlueStrategicalMovment013 = 14, // Blue Strategical Movment
		e_RedStrategicalMovment014 = 15, // Red Strategical Movment
		/// <summary>
		/// Blank columns run from 16 to 24, so a row holds 25 columns.
		/// </summary>
		e_Blank11 = 16,
		e_Blank12 = 17,
		e_Blank13 = 18,
		e_Blank14 = 19,
		e_Blank15 = 20,
		e_Blank16 = 21,
		e_Blank17 = 22,
		e_Blank18 = 23,
		e_Blank19 = 24,

	};

}
