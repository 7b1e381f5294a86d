/*
 * Provides comparers that sort UnitData from the largest value to the smallest: Compare returns 1
 * when the first value is smaller, so List.Sort puts larger values first. Strength and type are
 * read through the StackLogic given at construction, while life points come straight from each
 * unit.
 */
namespace GameRules
{
    using System.Collections;
    using System.Collections.Generic;

    // UnitData comparer sorting by unit single strength
    public class UnitStrengthComparer : IComparer<UnitData>
    {
        StackLogic m_stack;

        public UnitStrengthComparer(StackLogic stack)
        {
            m_stack = stack;
        }

        #region IComparer<UnitData> Members

        public int Compare(UnitData firstUnit, UnitData secondUnit)
        {
            // Uses each unit's normal attack as computed by the stack. With strengths 5 and 8 the
            // result is 1, so 8 sorts ahead of 5. Equal strengths return 0, and List.Sort, which
            // is not stable, leaves their relative order unspecified.
            float firstStrength = m_stack.GetUnitNormalAttack(firstUnit, false);
            float secondStrength = m_stack.GetUnitNormalAttack(secondUnit, false);
            if (firstStrength < secondStrength)
            {
                return 1;
            }
            else if (firstStrength > secondStrength)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }

    // UnitData comparer sorting by unit life point
    public class UnitLifeComparer : IComparer<UnitData>
    {
        StackLogic m_stack;

        public UnitLifeComparer(StackLogic stack)
        {
            m_stack = stack;
        }

        #region IComparer<UnitData> Members

        public int Compare(UnitData firstUnit, UnitData secondUnit)
        {
            // Values are compared as floats, and higher current life sorts first.
            float firstLifePoint = firstUnit.CurrentLifePoint;
            float secondLifePoint = secondUnit.CurrentLifePoint;
            if (firstLifePoint < secondLifePoint)
            {
                return 1;
            }
            else if (firstLifePoint > secondLifePoint)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }

    // UnitData comparer that sorts by unit type and single strength
    public class UnitTypeThenStrengthComparer : IComparer<UnitData>
    {
        StackLogic m_stack;
        /// <summary>
        /// The unit type that sorts ahead of all others.
        /// </summary>
        ScenarioConstants.UnitType m_type;

        public UnitTypeThenStrengthComparer(ScenarioConstants.UnitType type, StackLogic stack)
        {
            m_stack = stack;
            m_type = type;
        }

        #region IComparer<UnitData> Members

        public int Compare(UnitData firstUnit, UnitData secondUnit)
        {
            // Type and strength are both fetched before the branches, so each comparison makes
            // four queries to the stack.
            ScenarioConstants.UnitType firstType = m_stack.GetUnitType(firstUnit);
            ScenarioConstants.UnitType secondType = m_stack.GetUnitType(secondUnit);
            float firstStrength = m_stack.GetUnitNormalAttack(firstUnit, false);
            float secondStrength = m_stack.GetUnitNormalAttack(secondUnit, false);
            // Units of m_type come first whatever their strength. When both or neither match,
            // higher strength wins, so a weak unit of m_type still precedes a strong unit of
            // another type.
            if (firstType != m_type && secondType == m_type)
            {
                return 1;
            }
            else if (firstType == m_type && secondType != m_type)
            {
                return -1;
            }
            else
            {
                if (firstStrength < secondStrength)
                {
                    return 1;
                }
                else if (firstStrength > secondStrength)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion
    }

    public class UnitTypeComparer : IComparer<UnitData>
    {
        StackLogic m_stack;

        public UnitTypeComparer(StackLogic stack)
        {
            m_stack = stack;
        }

        #region IComparer<UnitData> Members

        public int Compare(UnitData firstUnit, UnitData secondUnit)
        {
            ScenarioConstants.UnitType firstType = m_stack.GetUnitType(firstUnit);
            ScenarioConstants.UnitType secondType = m_stack.GetUnitType(secondUnit);
            // Compares the enum's underlying values and puts higher-valued types first; two units
            // of the same type return 0.
            if (firstType < secondType)
            {
                return 1;
            }
            else if (firstType > secondType)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
