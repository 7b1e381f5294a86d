using System;
using System.IO;
using System.Xml.Serialization;

namespace GameRules
{
    /// <summary>
    /// Scenario ids are a battle id and a scenario sheet, such as "WB001S01"; parameter keys add a
    /// category and a 3-digit line to them, such as "WB001S01GEN001".
    /// </summary>
    public class ScenarioDataHelper
    {
        public static string GetBattleName(string excelId)
        {
            return excelId.Substring(0, 5);
        }

        public static string GetScenarioName(string excelId)
        {
            return excelId.Substring(5, 3);
        }

        public static string GetBattleAndScenarioName(string excelId)
        {
            return excelId.Substring(0, 8);
        }

        /// <summary>
        /// Three digits, as in parameter keys: 7 gives "007".
        /// </summary>
        public static string FastConvertNumberToString(int number)
        {
            return number.ToString("000");
        }

        public static int GetStartingTurn(string excelId, WBParametersData parametersData)
        {
            return parametersData.GetParameterInt(GetBattleAndScenarioName(excelId) + "GEN001", 1);
        }

        /// <summary>
        /// A new game at the scenario's starting turn, blue moving first. Each row of the
        /// scenario's unit table (UTS) gives a unit: on the map from the start when its map
        /// reference is a coordinate and its turn has come, to spawn there later otherwise, and in
        /// the reinforcement box when its map reference names reinforcement zones ("AB"). Air
        /// units have no map reference.
        /// </summary>
        public static ScenarioData CreateScenarioData(string excelId, WBParametersData parametersData)
        {
            string scenarioId = GetBattleAndScenarioName(excelId);
            ScenarioData scenarioData = new ScenarioData();
            scenarioData.ExcelId = scenarioId;
            scenarioData.CurrentTurn = GetStartingTurn(scenarioId, parametersData);
            scenarioData.CurrentImpulsion = 1;
            scenarioData.ActiveFaction = ScenarioConstants.Faction.Blue;
            scenarioData.RandomSeed = new Random().Next();
            foreach (Score score in scenarioData.Scores.Values)
            {
                score.SetInflictedDamageRatioValue(scenarioId);
            }

            foreach (string line in Parameter.Instance.Get(GetBattleName(scenarioId), GetScenarioName(scenarioId), "UTS").Keys)
            {
                string key = scenarioId + "UTS" + line;
                UnitData unit = new UnitData();
                unit.ExcelId = parametersData.GetParameterString(key, (int)S01UTS.e_UnitReference001);
                unit.StartingTurn = parametersData.GetParameterIntList(key, (int)S01UTS.e_Turn003)[0];
                unit.CurrentLifePoint = parametersData.GetParameterInt(key, (int)S01UTS.e_LifePoints004);
                unit.Fatigue = parametersData.GetParameterFloat(key, (int)S01UTS.e_Fatigue005);
                // 1-based, as in the reinforcement zone rows.
                unit.Orientation = (MapOrientation)(byte)(parametersData.GetParameterInt(key, (int)S01UTS.e_Orientation006) - 1);
                unit.IsAvailable = true;

                string mapReference = parametersData.GetParameterString(key, (int)S01UTS.e_MapReference002);
                if (mapReference.Contains(",") || unit.ExcelId.Contains("AIU"))
                {
                    if (mapReference.Contains(","))
                    {
                        unit.Coordinates = parametersData.GetParameterMapCoordinate(key, (int)S01UTS.e_MapReference002);
                    }
                    if (unit.StartingTurn <= scenarioData.CurrentTurn)
                    {
                        scenarioData.UnitsList.Add(unit);
                    }
                    else
                    {
                        scenarioData.UnitsToSpawn.Add(unit);
                    }
                }
                else
                {
                    unit.PossibleReinforcementZones.AddRange(mapReference);
                    scenarioData.UnitsInReinforcementBox.Add(unit);
                }
            }

            // One replenishment pool per unit type, and one score slot per objective (VI2 row)
            // followed by the slot of the loss points.
            for (int type = (int)ScenarioConstants.UnitType.Type1; type <= (int)ScenarioConstants.UnitType.Type4; type++)
            {
                scenarioData.BlueG1ReplenishmentPoints.Add(0);
                scenarioData.RedG3ReplenishmentPoints.Add(0);
            }
            for (int i = 1; i < 101; i++)
            {
                if (parametersData.GetParameterString(scenarioId + "VI2" + FastConvertNumberToString(i), 0) != "0")
                {
                    scenarioData.BluePlayerScoreList.Add(0);
                    scenarioData.RedPlayerScoreList.Add(0);
                }
            }
            scenarioData.BluePlayerScoreList.Add(0);
            scenarioData.RedPlayerScoreList.Add(0);

            return scenarioData;
        }

        /// <summary>
        /// Writes the game in its XML form (ScenarioDataXML) to the file.
        /// </summary>
        public void SaveScenarioDataFromXML(string path, ScenarioData scenarioData)
        {
            using (TextWriter writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(ScenarioDataXML)).Serialize(writer, new ScenarioDataXML(scenarioData));
            }
        }

        /// <summary>
        /// Reads back a game written in its XML form.
        /// </summary>
        public ScenarioData LoadScenarioDataFromXML(string path)
        {
            using (TextReader reader = new StreamReader(path))
            {
                return new ScenarioData((ScenarioDataXML)new XmlSerializer(typeof(ScenarioDataXML)).Deserialize(reader));
            }
        }
    }
}
