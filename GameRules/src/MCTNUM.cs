/*
 * Names 41 contiguous zero-based positions for MCTNUM. e_DieRoll takes 0, and ten labelled groups
 * follow it, in the order 13, 12, 11, 21, 31, 41, 51, 61, 71, 81. Each group has the same four
 * entries in the same order: pvLostAtt, retreatAtt, pvLostDef, retreatDef.
 */
namespace GameRules
{
    public enum MCTNUM
    {
        e_DieRoll = 0,
        /// <summary>
        /// The three-digit suffix of each name equals its value. An entry's value is 1 + 4 × (group
        /// index) + (entry index), with both indexes zero-based. For example, e_31retreatDef020 has
        /// group index 4 and entry index 3, so its value is 1 + 16 + 3 = 20.
        /// </summary>
        e_13pvLostAtt001 = 1,
        e_13retreatAtt002 = 2,
        e_13pvLostDef003 = 3,
        e_13retreatDef004 = 4,
        e_12pvLostAtt005 = 5,
        e_12retreatAtt006 = 6,
        e_12pvLostDef007 = 7,
        e_12retreatDef008 = 8,
        e_11pvLostAtt009 = 9,
        e_11retreatAtt010 = 10,
        e_11pvLostDef011 = 11,
        e_11retreatDef012 = 12,
        /// <summary>
        /// The "21" group is the fourth group (index 3), so it starts at 1 + 4 × 3 = 13.
        /// </summary>
        e_21pvLostAtt013 = 13,
        e_21retreatAtt014 = 14,
        e_21pvLostDef015 = 15,
        e_21retreatDef016 = 16,
        e_31pvLostAtt017 = 17,
        e_31retreatAtt018 = 18,
        e_31pvLostDef019 = 19,
        e_31retreatDef020 = 20,
        e_41pvLostAtt021 = 21,
        e_41retreatAtt022 = 22,
        e_41pvLostDef023 = 23,
        e_41retreatDef024 = 24,
        e_51pvLostAtt025 = 25,
        e_51retreatAtt026 = 26,
        e_51pvLostDef027 = 27,
        e_51retreatDef028 = 28,
        e_61pvLostAtt029 = 29,
        e_61retreatAtt030 = 30,
        e_61pvLostDef031 = 31,
        e_61retreatDef032 = 32,
        e_71pvLostAtt033 = 33,
        e_71retreatAtt034 = 34,
        e_71pvLostDef035 = 35,
        e_71retreatDef036 = 36,
        e_81pvLostAtt037 = 37,
        e_81retreatAtt038 = 38,
        e_81pvLostDef039 = 39,
        e_81retreatDef040 = 40,
    }
}
