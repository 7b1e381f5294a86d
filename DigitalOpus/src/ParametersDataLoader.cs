/*
 * Sets up parameter data for one scenario. Initialize gives WBParametersData a callback that loads
 * a sheet as a text asset from the battle's ParametersData folder, splits it into lines and
 * unloads it. Initialize also resolves the battle entity from the scenario id. Both fields start
 * null, so Initialize must run before ParametersData or LoadParameterFile is used.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using GameRules;
using GameRules.Entity;
using UnityEngine;

public class ParametersDataLoader : MonoBehaviour
{
    private WBParametersData m_parametersData;
    private Battle battle;

    public WBParametersData ParametersData
    {
        get { return m_parametersData; }
    }

    public static IEnumerable<string> ParametersIdToLoad
    {
        get
        {
            // The id list is built on first read and cached in a static field, so every instance
            // shares one array.
            if (parametersIdToLoad == null)
                parametersIdToLoad = new[]
                {
                    "AAC", "ACT", "AIU", "AMC", "CMO", "EVE", "FLP", "GEN", "GRU", "LOS", "MCT",
                    "MEQ", "MMO", "OTD", "POR", "SCT", "SOU", "SUP", "TER", "WHD"
                };

            return parametersIdToLoad;
        }
    }

    private static IEnumerable<string> parametersIdToLoad;

    public void Initialize(string scenarioExcelId)
    {
        m_parametersData = new WBParametersData(delegate(string battle, string sheet)
        {
            var path = battle + "/ParametersData/";
            var text = ResourceManager.Instance.LoadResource(path, sheet) as TextAsset;
            // The as cast yields null for a missing or non-text resource. This turns that into an
            // exception naming the battle, sheet and path.
            if (null == text)
            {
                throw new System.NullReferenceException(
                    string.Format("Unable to load the sheet {1} of the battle {0}" +
                    " as TextAsset at: {2}/{1}", battle, sheet, path));
            }
            var result = text.text.SplitString('\n');
            // The lines are split out before the unload, so the returned strings do not depend on
            // the released asset.
            ResourceManager.Instance.ForceUnloadResource(battle + "/ParametersData/", sheet);
            return result;
        });
        battle = GameRules.Entity.Battle.Get(ScenarioDataHelper.GetBattleName(scenarioExcelId));
    }

    [System.Obsolete("GameRules.Parameter automatically loads file. Use GameRules.Parameter.Load(string, string) instead if really needed.")]
    public void LoadParameterFile(string parameterFileName)
    {
        // Uses battle, which is null until Initialize has run.
        GameRules.Parameter.Instance.Load(battle.ExcelId, parameterFileName);
    }
}
