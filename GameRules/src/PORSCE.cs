/*
 * Names 23 contiguous positions, 0 to 22, for PORSCE. Two blocks of eleven entries repeat the same
 * field sequence, coordinates through the fog rectangle. The first block is 0–10 and the second is
 * 11–21, and e_IsMulti024 comes last at 22.
 */
namespace GameRules
{
    public enum PORSCE
    {
        /// <summary>
        /// In this enum each name's suffix is its value plus 2. For example, e_Coordx013 is 11, the
        /// start of the second block, and e_IsMulti024 is 22.
        /// </summary>
        e_Coordx002 = 0,
        e_Coordy003 = 1,
        e_Units004 = 2,
        e_Turn005 = 3,
        e_Interest006 = 4,
        e_Difficulty007 = 5,
        e_Duration008 = 6,
        e_FogTopLeftX009 = 7,
        e_FogTopLeftY010 = 8,
        e_FogHeight011 = 9,
        e_FogWidth012 = 10,
        e_Coordx013 = 11,
        e_Coordy014 = 12,
        e_Units015 = 13,
        e_Turn016 = 14,
        e_Interest017 = 15,
        e_Difficulty018 = 16,
        e_Duration019 = 17,
        e_FogTopLeftX020 = 18,
        e_FogTopLeftY021 = 19,
        e_FogHeight022 = 20,
        e_FogWidth023 = 21,
        e_IsMulti024 = 22,
    }
}
