/*
 * Selects whether generated combinations may repeat elements (1) or not (0).
 */
namespace Facet.Combinatorics
{
    #region Enum : GenerateOption

    public enum GenerateOption
    {
        WithoutRepetition = 0,
        WithRepetition = 1
    }

    #endregion
}
