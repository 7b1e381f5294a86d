/*
 * Plain data record of one air unit's strength loss, air-defense fire outcome and faction.
 */
namespace GameRules
{
    public class AirUnitResult
    {
        public int m_totalPvLoss;
        public int m_initialPv;
        public bool m_passDCA;
        public int m_numberFireDCA;
        public ScenarioConstants.Faction m_faction;
    }
}
