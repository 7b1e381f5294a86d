using System.Collections.Generic;

namespace GameRules
{
    /// <summary>
    /// Scenario ids are a battle id and a scenario sheet, such as "WB001S01"; parameter keys add a
    /// category and a 3-digit line to them, such as "WB001S01GEN001".
    /// </summary>
    public static class ScenarioDataHelper
    {
        public static string GetBattleName(this string excelId)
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

        public static ScenarioData CreateScenarioData(string excelId, WBParametersData parametersData)
        {
            ScenarioData scenarioData = new ScenarioData();
            scenarioData.ExcelId = GetBattleAndScenarioName(excelId);
            return scenarioData;
        }
    }
}
