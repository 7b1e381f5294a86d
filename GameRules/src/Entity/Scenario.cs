using System;
using System.Collections.Generic;

namespace GameRules.Entity
{
    /// <summary>
    /// Scenarios are unique per ExcelId (battle id then scenario id, such as "WB001S01"); instances
    /// are created and retrieved through Get, which registers each new one in a static table.
    /// </summary>
    public class Scenario
    {
        /// <summary>
        /// Identifier of the scenario.
        /// </summary>
        public readonly string ExcelId;

        /// <summary>
        /// Scenario number inside its battle: "WB001S01" gives 1.
        /// </summary>
        public readonly int UID;

        /// <summary>
        /// The battle the scenario belongs to.
        /// </summary>
        public readonly Battle Battle;

        private static Dictionary<string, Scenario> scenarios = new Dictionary<string, Scenario>();

        protected Scenario(string excelId)
        {
            ExcelId = excelId;
            UID = int.Parse(excelId.Substring(6));
            Battle = Battle.Get(excelId.Substring(0, 5));
            scenarios.Add(excelId, this);
        }

        /// <summary>
        /// Get the instance of a scenario from its identifier.
        /// </summary>
        public static Scenario Get(string excelId)
        {
            Scenario scenario;
            if (!scenarios.TryGetValue(excelId, out scenario))
            {
                scenario = new Scenario(excelId);
            }
            return scenario;
        }

        public override string ToString()
        {
            return ExcelId;
        }
    }
}
