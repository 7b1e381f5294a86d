/*
 * Names 21 positions, 0 to 20, for S01DPT, and each name's suffix is its value plus 1. The first
 * sixteen form four groups of four replenishment types. An entry's value is 4 × (group − 1) +
 * (type − 1), so Type3Group2 = 4 + 2 = 6.
 */
namespace GameRules
{
    public enum S01DPT
    {
        e_ReplenishmentType1Group1001 = 0,
        e_ReplenishmentType2Group1002 = 1,
        e_ReplenishmentType3Group1003 = 2,
        e_ReplenishmentType4Group1004 = 3,
        e_ReplenishmentType1Group2005 = 4,
        e_ReplenishmentType2Group2006 = 5,
        e_ReplenishmentType3Group2007 = 6,
        e_ReplenishmentType4Group2008 = 7,
        e_ReplenishmentType1Group3009 = 8,
        e_ReplenishmentType2Group3010 = 9,
        e_ReplenishmentType3Group3011 = 10,
        e_ReplenishmentType4Group3012 = 11,
        e_ReplenishmentType1Group4013 = 12,
        e_ReplenishmentType2Group4014 = 13,
        e_ReplenishmentType3Group4015 = 14,
        e_ReplenishmentType4Group4016 = 15,
        /// <summary>
        /// After the sixteen replenishment entries, 16 to 19 give one air-unit entry per group, and
        /// e_EventThisTurn021 ends the enum at 20.
        /// </summary>
        e_AirUnitGroup1Replenisment017 = 16,
        e_AirUnitGroup2018 = 17,
        e_AirUnitGroup3019 = 18,
        e_AirUnitGroup4020 = 19,
        e_EventThisTurn021 = 20,
    }
}
