using System.Collections.Generic;
using System;
using System.Linq;

namespace GameRules.Entity
{
    /// <summary>
    /// Battles are unique per ExcelId; instances are created and retrieved through Get, which
    /// registers each new one in a static table.
    /// </summary>
    public class Battle
    {
        /// <summary>
        /// Identifier of the battle.
        /// </summary>
        public readonly string ExcelId;

        /// <summary>
        /// Battle Unique Identifier.
        /// </summary>
        public readonly int UID;

        /// <summary>
        /// Return the current instance of the battle in Client.
        /// </summary>
        public static Battle Current;

        /// <summary>
        /// Protected constructor, use the static method get to get the instances in factory mode.
        /// </summary>
        /// <param name="excelId">ExcelId of the battle.</param>
        protected Battle(string excelId)
        {
            // Registration happens before fields are set, so a duplicate ExcelId fails before a
            // second instance is usable.
            try
            {
                battles.Add(excelId, this);
            }
            catch (ArgumentException e)
            {
                // Dictionary.Add throws ArgumentException on a duplicate key; it is rethrown with
                // a message pointing to Get.
                throw new InvalidOperationException(string.Format("It is not allowed to create two instances of {0} with the same ExcelId. Use {0}.Get({1}) instead.", GetType(), excelId), e);
            }

            ExcelId = excelId;
            // The UID is the three characters after the first two of the ExcelId; an id shorter
            // than five characters or a non-numeric slice throws.
            UID = int.Parse(excelId.Substring(2, 3));
        }

        /// <summary>
        /// Get the instance of a battle from its identifier.
        /// </summary>
        /// <param name="excelId">ExcelId of the battle.</param>
        /// <returns>The battle instance.</returns>
        public static Battle Get(string excelId)
        {
            return Get<Battle>(excelId);
        }
        /// <summary>
        /// Get the instance of a battle from its identifier.
        /// </summary>
        /// <param name="excelId">ExcelId of the battle.</param>
        /// <typeparam name="T">Expected type of the instance, may be a subclass of Battle.</typeparam>
        /// <returns>The battle instance.</returns>
        public static T Get<T>(string excelId)
            where T : Battle
        {
            Battle battle;
            // An existing instance is returned as-is; asking for a subclass that it is not throws
            // instead of creating a second instance.
            if (battles.TryGetValue(excelId, out battle))
            {
                try
                {
                    return (T)battle;
                }
                catch (InvalidCastException e)
                {
                    throw new Exception(string.Format("An instance of {0} with the same ExcelId ({1}) already exist but it doesn't inherit the asked type ({2}).", battle.GetType(), excelId, typeof(T)), e);
                }
            }
            else return (T)Activator.CreateInstance(typeof(T), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { excelId }, null);
        }

        public override string ToString()
        {
            return ExcelId;
        }

        private static Dictionary<string, Battle> battles = new Dictionary<string, Battle>();

        /// <summary>
        /// List of scenarios for this battle.
        /// </summary>
        public Dictionary<ScenarioConstants.BattleModes, Dictionary<ScenarioConstants.Faction, List<Scenario>>> Scenarii
        {
            get
            {
                // Built lazily on first access and then cached for the life of the instance.
                if (null == scenarii)
                {
                    scenarii = new Dictionary<ScenarioConstants.BattleModes, Dictionary<ScenarioConstants.Faction, List<Scenario>>>(Enum.GetValues(typeof(ScenarioConstants.BattleModes)).Length);
                    Dictionary<ScenarioConstants.Faction, List<Scenario>> dictionnary = new Dictionary<ScenarioConstants.Faction, List<Scenario>>(Enum.GetValues(typeof(ScenarioConstants.Faction)).Length);
                    List<Scenario> list = Parameter.Instance.GetScenarii(string.Format("{0}PORINF007", ExcelId), 0);
                    // Historical mode gives both factions the same list object, so changing it for
                    // one faction changes it for the other.
                    dictionnary.Add(ScenarioConstants.Faction.Blue, list);
                    dictionnary.Add(ScenarioConstants.Faction.Red, list);
                    scenarii.Add(ScenarioConstants.BattleModes.Historical, dictionnary);
                    dictionnary = new Dictionary<ScenarioConstants.Faction, List<Scenario>>(Enum.GetValues(typeof(ScenarioConstants.Faction)).Length);
                    // Training mode is the only mode with a separate list per faction.
                    list = Parameter.Instance.GetScenarii(string.Format("{0}PORINF008", ExcelId), 0);          
                    dictionnary.Add(ScenarioConstants.Faction.Blue, list);
                    list = Parameter.Instance.GetScenarii(string.Format("{0}PORINF009", ExcelId), 0);
                    dictionnary.Add(ScenarioConstants.Faction.Red, list);
                    scenarii.Add(ScenarioConstants.BattleModes.Training, dictionnary);
                    dictionnary = new Dictionary<ScenarioConstants.Faction, List<Scenario>>(Enum.GetValues(typeof(ScenarioConstants.Faction)).Length);
                    list = Parameter.Instance.GetScenarii(string.Format("{0}PORINF010", ExcelId), 0);
                    dictionnary.Add(ScenarioConstants.Faction.Blue, list);
                    // Full battle shares one list between both factions, as in historical mode.
                    dictionnary.Add(ScenarioConstants.Faction.Red, list);
                    scenarii.Add(ScenarioConstants.BattleModes.FullBattle, dictionnary);
                }

                return scenarii;
            }
        }

        /// <summary>
        /// List of scenarios for this battle.
        /// </summary>
        private Dictionary<ScenarioConstants.BattleModes, Dictionary<ScenarioConstants.Faction, List<Scenario>>> scenarii;
    }
}
