/*
 * Declares twelve sets of six enums, one set for each prefix from S20 through S31, with the
 * suffixes DPT, MAB, MAR, TUT, UTS and VI2. Within one suffix, every set lists the same members in
 * the same order; only the numbered e_Blank members differ, so each prefix gets its own distinct
 * types that share one layout. No member has an explicit value, so each member's underlying int is
 * its zero-based position, and the three-digit number at the end of most names is one higher than
 * that value. The enums hold no state and no methods. Reordering or inserting a member changes the
 * value of every member after it.
 */
namespace GameRules
{ 
    /// <summary>
    /// The 21 members take values 0 to 20. The first sixteen are four groups of four replenishment
    /// types, so a member's value is (group − 1) × 4 + (type − 1). For example, type 3 of group 2
    /// gives 4 + 2 = 6, which is e_ReplenishmentType3Group2007. After them, air unit group N has
    /// value 15 + N, so group 1 is 16 and group 4 is 19. e_EventThisTurn021 is last at 20. The
    /// group 1 air member is spelled e_AirUnitGroup1Replenisment017, and any reference to it must
    /// use that exact spelling.
    /// </summary>
    public enum S20DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    /// <summary>
    /// The seven members run from e_Zone001 = 0 to e_Capacity006 = 5, and the trailing blank is 6.
    /// e_StartingTurn004 is 3 and e_EndingTurn005 is 4, so they sit next to each other in value as
    /// well as in order.
    /// </summary>
    public enum S20MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank221 };
    /// <summary>
    /// MAR repeats the first six MAB member names at the same values; for example, e_Capacity006 is
    /// 5 in both. Only the blank's name differs. Because they are separate types, moving a value
    /// from one to the other needs a cast, and the int values then line up one to one.
    /// </summary>
    public enum S20MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank222 };
    /// <summary>
    /// Only e_Tuto001, at value 0, has a name other than a blank; the five blanks take values 1 to
    /// 5.
    /// </summary>
    public enum S20TUT { e_Tuto001, e_Blank223, e_Blank224, e_Blank225, e_Blank226, e_Blank227 };
    /// <summary>
    /// The values run from e_UnitReference001 = 0 to e_InfosUnité007 = 6. The é in the last name is
    /// a legal C# identifier character, and code that names this member must spell it with that
    /// same character.
    /// </summary>
    public enum S20UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    /// <summary>
    /// Two members named VpAtTheEndOfTheScenario have values 1 (002) and 3 (004), and two named
    /// VpPerTurn have values 2 (003) and 4 (005). Their numeric suffix is what keeps the names
    /// unique within the enum; without it the declaration would not compile. e_ObjectiveType006 is
    /// 5 and e_ObjectiveIndex007 is 6.
    /// </summary>
    public enum S20VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    /// <summary>
    /// The S21 set repeats the S20 set member for member: S21DPT.e_EventThisTurn021 and
    /// S20DPT.e_EventThisTurn021 are both 20. Even so, the compiler will not compare them or assign
    /// one to the other without a cast, either to int or to the other enum type.
    /// </summary>
    public enum S21DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    /// <summary>
    /// The blank numbers continue from set to set: S20MAB ends in e_Blank221 and S21MAB in
    /// e_Blank228. The number in a blank's name therefore says nothing about its value, which is 6
    /// in every MAB and MAR enum.
    /// </summary>
    public enum S21MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank228 };
    public enum S21MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank229 };
    public enum S21TUT { e_Tuto001, e_Blank230, e_Blank231, e_Blank232, e_Blank233, e_Blank234 };
    public enum S21UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S21VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    /// <summary>
    /// Each set's types are independent, so adding a member to S22DPT shifts values only in S22DPT.
    /// The same member in every other DPT enum keeps its old value, and the sets no longer line up
    /// one to one.
    /// </summary>
    public enum S22DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S22MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank235 };
    public enum S22MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank236 };
    public enum S22TUT { e_Tuto001, e_Blank237, e_Blank238, e_Blank239, e_Blank240, e_Blank241 };
    /// <summary>
    /// The middle members here are e_Turn003 = 2, e_LifePoints004 = 3, e_Fatigue005 = 4 and
    /// e_Orientation006 = 5. The same values hold in every UTS enum from S20 to S31.
    /// </summary>
    public enum S22UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S22VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S23DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S23MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank242 };
    public enum S23MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank243 };
    public enum S23TUT { e_Tuto001, e_Blank244, e_Blank245, e_Blank246, e_Blank247, e_Blank248 };
    public enum S23UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S23VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    /// <summary>
    /// From S20 to S28, each set uses seven consecutive blank numbers: one for MAB, one for MAR,
    /// then five for TUT. S28 uses 277 for MAB, 278 for MAR and 279 to 283 for TUT.
    /// </summary>
    public enum S24DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S24MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank249 };
    public enum S24MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank250 };
    public enum S24TUT { e_Tuto001, e_Blank251, e_Blank252, e_Blank253, e_Blank254, e_Blank255 };
    public enum S24UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S24VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S25DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S25MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank256 };
    public enum S25MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank257 };
    public enum S25TUT { e_Tuto001, e_Blank258, e_Blank259, e_Blank260, e_Blank261, e_Blank262 };
    public enum S25UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S25VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S26DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S26MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank263 };
    public enum S26MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank264 };
    public enum S26TUT { e_Tuto001, e_Blank265, e_Blank266, e_Blank267, e_Blank268, e_Blank269 };
    public enum S26UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S26VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S27DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S27MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank270 };
    public enum S27MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank271 };
    public enum S27TUT { e_Tuto001, e_Blank272, e_Blank273, e_Blank274, e_Blank275, e_Blank276 };
    public enum S27UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S27VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S28DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S28MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank277 };
    public enum S28MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank278 };
    public enum S28TUT { e_Tuto001, e_Blank279, e_Blank280, e_Blank281, e_Blank282, e_Blank283 };
    public enum S28UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S28VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    public enum S29DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    /// <summary>
    /// From S29 on, the MAB and MAR blanks keep the earlier sequence, stepping by two per set (284
    /// and 285 here, then 286 and 287, then 288 and 289), while the TUT blanks move to a separate
    /// range.
    /// </summary>
    public enum S29MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank284 };
    public enum S29MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank285 };
    /// <summary>
    /// The blanks here are numbered 322 to 326, apart from the run used by the MAB and MAR blanks.
    /// Their values are still 1 to 5, as in every TUT enum, because only position sets the value.
    /// </summary>
    public enum S29TUT { e_Tuto001, e_Blank322, e_Blank323, e_Blank324, e_Blank325, e_Blank326 };
    public enum S29UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S29VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    /// <summary>
    /// S30DPT has the same 21-member layout as S20DPT, so the formula (group − 1) × 4 + (type − 1)
    /// holds here too. Type 4 of group 4 gives 12 + 3 = 15.
    /// </summary>
    public enum S30DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S30MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank286 };
    public enum S30MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank287 };
    public enum S30TUT { e_Tuto001, e_Blank327, e_Blank328, e_Blank329, e_Blank330, e_Blank331 };
    public enum S30UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    public enum S30VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
    /// <summary>
    /// Every replenishment member in a DPT enum is at most 15, and every air unit or event member
    /// is at least 16. A comparison of the cast value against 16 would therefore split the two
    /// kinds in each DPT enum, as long as the member order stays as declared.
    /// </summary>
    public enum S31DPT { e_ReplenishmentType1OrGeneralGroup1001, e_ReplenishmentType2Group1002, e_ReplenishmentType3Group1003, e_ReplenishmentType4Group1004, e_ReplenishmentType1OrGeneralGroup2005, e_ReplenishmentType2Group2006, e_ReplenishmentType3Group2007, e_ReplenishmentType4Group2008, e_ReplenishmentType1OrGeneralGroup3009, e_ReplenishmentType2Group3010, e_ReplenishmentType3Group3011, e_ReplenishmentType4Group3012, e_ReplenishmentType1OrGeneralGroup4013, e_ReplenishmentType2Group4014, e_ReplenishmentType3Group4015, e_ReplenishmentType4Group4016, e_AirUnitGroup1Replenisment017, e_AirUnitGroup2018, e_AirUnitGroup3019, e_AirUnitGroup4020, e_EventThisTurn021 };
    public enum S31MAB { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank288 };
    public enum S31MAR { e_Zone001, e_MapReference002, e_Groupsubgroup003, e_StartingTurn004, e_EndingTurn005, e_Capacity006, e_Blank289 };
    public enum S31TUT { e_Tuto001, e_Blank332, e_Blank333, e_Blank334, e_Blank335, e_Blank336 };
    public enum S31UTS { e_UnitReference001, e_MapReference002, e_Turn003, e_LifePoints004, e_Fatigue005, e_Orientation006, e_InfosUnité007 };
    /// <summary>
    /// This last enum has the same 0 to 6 layout as every VI2 enum. C# still allows an int outside
    /// 0 to 6 to be cast to S31VI2, but the result matches no named member, and Enum.IsDefined
    /// returns false for it.
    /// </summary>
    public enum S31VI2 { e_MapReference001, e_VpAtTheEndOfTheScenario002, e_VpPerTurn003, e_VpAtTheEndOfTheScenario004, e_VpPerTurn005, e_ObjectiveType006, e_ObjectiveIndex007 };
}
