/*
 * Holds one side's victory-point components and combines them into totals. The copy constructor
 * copies all five fields, and the damage ratio is read from the parameter table for a given
 * excelId.
 */
using System;

namespace GameRules
{
    public class Score
    {
        //==================================================
        // attribute(s)
        //==================================================
        public int AllTurnVictoryPoints = 0;
        public int EndTurnVictoryPoints = 0;
        public float InflictedDamagePoints = 0;
        public float InflictedDamageRatioValue = 0;
        public int Bonus = 0;
        //==================================================
        // constructor(s)
        //==================================================
        public Score()
        {
        }
        public Score(Score score)
        {
            AllTurnVictoryPoints = score.AllTurnVictoryPoints;
            EndTurnVictoryPoints = score.EndTurnVictoryPoints;
            InflictedDamagePoints = score.InflictedDamagePoints;
            InflictedDamageRatioValue = score.InflictedDamageRatioValue;
            Bonus = score.Bonus;
        }

        //==================================================
        // properties
        //==================================================
        public int InflictedVictoryPoints
        {
            get
            {
                // Math.Round uses banker's rounding by default: 7 damage at ratio 0.5 gives 3.5,
                // which rounds to 4, while 5 at 0.5 gives 2.5, which rounds to 2.
                return (int)Math.Round(InflictedDamagePoints * InflictedDamageRatioValue);
            }
        }
        public int TotalVictoryPoint
        {
            get
            {
                // The whole sum is rounded once, so the total can differ from adding
                // InflictedVictoryPoints. With 11 other points and 2.5 inflicted, the total is
                // 13.5 → 14, whereas 11 + 2 gives 13.
                return (int)Math.Round(AllTurnVictoryPoints + EndTurnVictoryPoints + (InflictedDamagePoints * InflictedDamageRatioValue) + Bonus);
            }
        }

        //==================================================
        // function(s)
        //==================================================
        public void SetInflictedDamageRatioValue(string excelId)
        {
            // Builds the key by appending VIC003 to excelId, so "X" becomes "XVIC003", and passes
            // 1 as the second argument.
            InflictedDamageRatioValue = Parameter.Instance.GetFloat(String.Format("{0}VIC003", excelId), 1);
        }
    }
}
