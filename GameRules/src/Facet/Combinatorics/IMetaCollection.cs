/*
 * Describes an enumerable of generated lists that also reports their total count as a long,
 * whether repetition is allowed, and upper and lower index bounds.
 */
namespace Facet.Combinatorics
{
    #region Using Directives

    using System.Collections.Generic;

    #endregion

    #region Interface : IMetaCollection

    internal interface IMetaCollection<T> : IEnumerable<IList<T>>
    {
        #region Properties

        long Count { get; }
        GenerateOption Type { get; }

        int UpperIndex { get; }
        int LowerIndex { get; }

        #endregion
    }

    #endregion
}
