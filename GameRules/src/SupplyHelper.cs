namespace GameRules
{
    /// <summary>
    /// Reads the supply sources of a scenario (MAB rows for blue, MAR rows for red) and the supply
    /// distance table (SUPDSH) of its battle.
    /// </summary>
    public static class SupplyHelper
    {
        /// <summary>
        /// Supply stops past the last distance threshold.
        /// </summary>
        public static float GetMovementsPoints(ScenarioLogic scenarioLogic)
        {
            return scenarioLogic.ParametersData.GetParameterFloat(scenarioLogic.BattleName + "SUPDSH006", 2);
        }

        /// <summary>
        /// Capacity of a supply source for a unit's sub group, or -1 when the source does not
        /// supply this sub group on the current turn. A source with no group (0) supplies every
        /// group, and an ending turn of 0 means no end.
        /// </summary>
        public static int GetCapacity(string unitSubGroup, string supplyIndex, string factionSupplyId, ScenarioLogic scenarioLogic)
        {
            string excelId = scenarioLogic.ScenarioDatas.ExcelId + factionSupplyId + supplyIndex;
            WBParametersData parametersData = scenarioLogic.ParametersData;
            string group = parametersData.GetParameterString(excelId, (int)S01MAB.e_Groupsubgroup003);
            int startingTurn = parametersData.GetParameterInt(excelId, (int)S01MAB.e_StartingTurn004);
            int endingTurn = parametersData.GetParameterInt(excelId, (int)S01MAB.e_EndingTurn005);
            int currentTurn = scenarioLogic.ScenarioDatas.CurrentTurn;

            if (group != "0" && group != unitSubGroup)
            {
                return -1;
            }
            if (currentTurn < startingTurn || (endingTurn != 0 && currentTurn > endingTurn))
            {
                return -1;
            }
            return parametersData.GetParameterInt(excelId, (int)S01MAB.e_Capacity006);
        }
    }
}
