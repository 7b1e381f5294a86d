/*
 * Names nine positions, 0 to 8, for OTDTIP: a description, grade bounds, a frequency and a string
 * id, followed by three blanks.
 */
namespace GameRules
{
    public enum OTDTIP
    {
        e_0 = 0,
        e_TipFreeDescription001 = 1,
        e_GradeMini002 = 2,
        e_GradeMaxi003 = 3,
        e_Frequence004 = 4,
        e_LocalstringId005 = 5,
        e_Blank319 = 6,
        e_Blank320 = 7,
        e_Blank321 = 8,
    }
}
