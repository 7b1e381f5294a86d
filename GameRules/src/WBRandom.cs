using System;

namespace GameRules
{
    /// <summary>
    /// Seeded random generator; with a scenario logic, each draw is written to its random debug log.
    /// </summary>
    public class WBRandom : Random
    {
        private ScenarioLogic m_scenarioLogic;

        public WBRandom()
        {
        }

        public WBRandom(int seed, ScenarioLogic scenarioLogic)
            : base(seed)
        {
            m_scenarioLogic = scenarioLogic;
        }

        public override int Next(int minValue, int maxValue)
        {
            int value = base.Next(minValue, maxValue);
            if (m_scenarioLogic != null)
            {
                m_scenarioLogic.AddLogForDebugRandom("Random [" + minValue + ", " + maxValue + "[ : " + value);
            }
            return value;
        }

        /// <summary>
        /// A draw between 0 and 1; inclusive lets it reach 1.
        /// </summary>
        public float NextSingle(bool inclusive)
        {
            if (inclusive)
            {
                return Next(0, int.MaxValue) / (float)(int.MaxValue - 1);
            }
            return NextSingle();
        }
    }
}
