/*
 * Orders conditions by their value from highest to lowest, so sorting a list with it puts the
 * best-scored condition first.
 */
using System.Collections.Generic;
using GameRules.IA;

namespace GameRules.IA
{
    /// <summary>
    /// Inverse Comparer
    /// </summary>
    public class ArtificialIntelligenceConditionComparer : IComparer<ArtificialIntelligenceCondition>
    {
        /// <summary>Compute value</summary>
        public int Compare(ArtificialIntelligenceCondition firstCondition, ArtificialIntelligenceCondition secondCondition)
        {
            // A lower first value returns 1 and a higher one -1, inverting the usual order; equal
            // values give 0.
            if (firstCondition.GetConditionValue() < secondCondition.GetConditionValue())
            {
                return 1;
            } 
            else if (firstCondition.GetConditionValue() > secondCondition.GetConditionValue())
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
    }
}
