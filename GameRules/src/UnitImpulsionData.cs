/*
 * Holds what one unit has done during the current impulsion: five flags, the life points it lost
 * and its movement points. ResetImpulsionData puts every field back to false, 0 or 0f. The copy
 * constructor copies all seven value fields one by one, so the copy can change without touching
 * the source.
 */
using System;

namespace GameRules
{
    /// <summary>
    /// What a unit did during the current impulsion; reset at each new impulsion.
    /// </summary>
    [Serializable]
    public class UnitImpulsionData
    {
        public bool Activated;
        public bool HasAlreadyAttack;
        public bool HasMove;
        public bool HasRetreat;
        public bool HasStratMove;
        public int LifePointsLost;
        public float MovementPoints;

        public UnitImpulsionData()
        {
        }

        /// <summary>
        /// A null data throws NullReferenceException at its first read.
        /// </summary>
        public UnitImpulsionData(UnitImpulsionData data)
        {
            Activated = data.Activated;
            HasAlreadyAttack = data.HasAlreadyAttack;
            HasMove = data.HasMove;
            HasRetreat = data.HasRetreat;
            HasStratMove = data.HasStratMove;
            LifePointsLost = data.LifePointsLost;
            MovementPoints = data.MovementPoints;
        }

        public void ResetImpulsionData()
        {
            Activated = false;
            HasAlreadyAttack = false;
            HasMove = false;
            HasRetreat = false;
            HasStratMove = false;
            LifePointsLost = 0;
            MovementPoints = 0f;
        }
    }
}
