/*
 * Holds the portal screens' shared data and display helpers, reached through one lazily created
 * instance. Its constructor builds a parameters table whose loader reads a text sheet, splits it
 * into lines and unloads the resource, then caches two colors from it. Most helpers build a
 * parameter key such as "WB000PORBAS" plus a three-digit position, or a battle id plus "PORINF"
 * plus a suffix, and read one column of that row. Other helpers fill MovieClip text fields and
 * star images from localized strings and those parameters. Several overloads taking string battle
 * numbers are marked obsolete and forward to the Battle or Scenario overloads.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using pumpkin.display;
using pumpkin.text;
using pumpkin.events;
using GameRules.Entity;

public class PortalHelper
{

    private PortalHelper() :
        base()
    {
        // The loader delegate loads the sheet as a TextAsset under battle + "/ParametersData/",
        // splits its text on '\n' and force-unloads the resource before returning, so the table
        // keeps only the split lines. This field must be set before the color reads below, because
        // they go through the ParametersData property.
        m_parametersData = new GameRules.WBParametersData(
            delegate(string battle, string sheet)
            {
                TextAsset readFile = ResourceManager.Instance.LoadResource(battle + "/ParametersData/", sheet) as TextAsset;
                var lines = GameRules.StringSplitExtensions.SplitString(readFile.text, new char[] { '\n' });

                ResourceManager.Instance.ForceUnloadResource(battle + "/ParametersData/", sheet);
                return lines;
            });

        // Each color row gives four floats read as red, green, blue and alpha from column 1.
        float[] validateColorArray = ParametersData.GetParameterColor("WB002OTDCOL001", 1);
        m_validateColor = new Color(validateColorArray[0], validateColorArray[1], validateColorArray[2], validateColorArray[3]);
        validateColorArray = ParametersData.GetParameterColor("WB002OTDCOL002", 1);
        m_cancelColor = new Color(validateColorArray[0], validateColorArray[1], validateColorArray[2], validateColorArray[3]);
    }

    private static PortalHelper m_instance = null;

    public Color ValidateColor { get { return m_validateColor; } }
    public Color CancelColor { get { return m_cancelColor; } }

    /// <summary>
    /// Built on first access; every later call returns that same object.
    /// </summary>
    public static PortalHelper Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PortalHelper();
            }
            return m_instance;
        }
    }

    public GameRules.WBParametersData ParametersData
    {
        get
        {
            return m_parametersData;
        }
    }

    /// <summary>
    /// Red rows hold their relation parameters 11 columns further along, so Red gets
    /// (int)requestedParameter + 11 and any other faction gets the enum value unchanged.
    /// </summary>
    public int getEnumValue(ScenarioConstants.Faction faction, GameRules.PORSCE requestedParameter)
    {
        // Some camp descriptions are not in the same order (because enum pos camp contains specific groups of text)
        int OFFSETTOFIRSTRELATIONCAMPPARAMETERS = 11;
        if (faction == ScenarioConstants.Faction.Red) // relevent for this camp and mission only, not to other camps
        {
            return (int)requestedParameter + OFFSETTOFIRSTRELATIONCAMPPARAMETERS;
        }
        else
        {
            return (int)requestedParameter;
        }
    }
    /// <summary>
    /// Returns the mission string of the battle in the battle selection.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public string FullBattleNum(int position)
    {
        // Zero-based position 0 reads column 0 of row "WB000PORBAS001", since ConvertIntTo2Char
        // adds one and pads to two digits.
        return m_parametersData.GetParameterString("WB000PORBAS0" + ConvertIntTo2Char(position), 0);
    }

    /// <summary>
    /// Cuts lenght characters from begin out of the FullBattleNum string; Substring throws if that
    /// range runs past the string's end.
    /// </summary>
    public string ShortBattleNum(int position, int begin, int lenght)
    {
        return FullBattleNum(position).Substring(begin, lenght);
    }

    /// <summary>
    /// Retrun if a battle is ative.
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public bool BattleActive(int position)
    {
        // A battle counts as active only when column 1 of its portal row holds exactly 1.
        return (m_parametersData.GetParameterInt("WB000PORBAS0" + ConvertIntTo2Char(position), 1) == 1);
    }

    /// <summary>
    /// Turns a zero-based index into a one-based code padded to two digits: 0 gives "01", 9 gives
    /// "10", 99 gives "100".
    /// </summary>
    public string ConvertIntTo2Char(int i)
    {
        string code2Char = string.Empty;
        if ((i + 1) < 10)
        {
            code2Char = "0" + (i + 1).ToString();
        }
        else
        {
            code2Char = (i + 1).ToString();
        }
        return code2Char;
    }
    /// <summary>
    /// Returns the list of scenarios the user has to choose
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="battleNumber"></param>
    /// <param name="faction"></param>
    /// <returns></returns>
    [Obsolete("Use PortalHelper.getScenarioList(ScenarioConstants.BattleModes, Battle, ScenarioConstants.Faction) instead.")]
    public List<string> getScenarioList(ScenarioConstants.BattleModes battleMode, string battleNumber, ScenarioConstants.Faction faction)
    {
        // The battle number is parsed and zero-padded to three digits, so "3" becomes Battle
        // "WB003"; a non-numeric string makes int.Parse throw.
        return getScenarioList(battleMode, GameRules.Entity.Battle.Get(string.Format("WB{0:000}", int.Parse(battleNumber))), faction);
    }

    /// <summary>
    /// Returns the list of scenarios the user has to choose.
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="battle"></param>
    /// <param name="faction"></param>
    /// <returns></returns>
    public List<string> getScenarioList(ScenarioConstants.BattleModes battleMode, GameRules.Entity.Battle battle, ScenarioConstants.Faction faction)
    {
        // The key is the battle's string form plus "PORINF" plus a suffix chosen by mode. If a
        // Training faction is neither Blue nor Red, or the mode matches no case, no suffix is
        // added and the bare key is read.
        string parameterToRead = battle.ToString() + "PORINF";
        List<string> scenarioList = new List<string>();
        switch (battleMode)
        {
            case ScenarioConstants.BattleModes.Training:
                if (faction == ScenarioConstants.Faction.Blue)
                {
                    parameterToRead += "008";
                }
                else if (faction == ScenarioConstants.Faction.Red)
                {
                    parameterToRead += "009";
                }
                else
                {
                    Debug.LogError("ScenarioChoicePanel> Error can't handle this camp :\nBattleMode: " + battleMode + ",\nBattle: " + battle + ",\nFaction: " + faction + ".");
                }
                break;
            case ScenarioConstants.BattleModes.Historical:
                parameterToRead += "007";
                break;
            case ScenarioConstants.BattleModes.FullBattle:
                parameterToRead += "010";
                break;
        }
        string stringParameter = Instance.ParametersData.GetParameterString(parameterToRead, 0);
        // The cell holds a comma-separated list, so "S01, S02" becomes "S01" and "S02" after
        // trimming.
        string[] stringArrayParameter = stringParameter.Split(',');
        foreach (string line in stringArrayParameter)
        {
            scenarioList.Add(line.Trim());
        }
        return scenarioList;
    }
    /// <summary>
    /// Returns: multiplayer scenarii list, deprived of scenario having one of their useLimit reached
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="battleNumber"></param>
    /// <returns></returns>
    public List<string> getMultiplayerScenarioList(ScenarioConstants.BattleModes battleMode, string battleNumber)
    {
        // Blue's list is copied so that the adds and removes below leave the list from
        // getScenarioList alone.
        List<string> scenarioList = new List<string>(Instance.getScenarioList(battleMode, battleNumber, ScenarioConstants.Faction.Blue));

        // Training has separate Blue and Red lists, so Red's scenarios are merged in and entries
        // already present are skipped.
        if (battleMode == ScenarioConstants.BattleModes.Training)
        {
            List<string> otherCampScenarioList = Instance.getScenarioList(battleMode, battleNumber, ScenarioConstants.Faction.Red);
            foreach (string scenario in otherCampScenarioList)
            {
                if (!scenarioList.Contains(scenario))
                {
                    scenarioList.Add(scenario);
                }
            }
        }

        int battleNumberInteger = int.Parse(battleNumber);
        // For battle "3" and scenario "S05" the key is "WB003PORSCE005": the scenario's first
        // character is dropped and the rest is appended.
        string parameterToRead = "WB" + battleNumberInteger.ToString("000") + "PORSCE0";
        List<string> scenariiToRemove = new List<string>();

        GameRules.WBDebug.Log(parameterToRead);
        foreach (string scenario in scenarioList)
        {
            // A scenario whose column 22 reads 0 is dropped from the list.
            if (Instance.ParametersData.GetParameterInt(parameterToRead + scenario.Substring(1), 22) == 0)
            {
                scenariiToRemove.Add(scenario);
            }
        }
        // Removal runs in a second pass because changing scenarioList inside the foreach above
        // would throw InvalidOperationException.
        foreach (string scenario in scenariiToRemove)
        {
            scenarioList.Remove(scenario);
        }

        return scenarioList;
    }
    /// <summary>
    /// return the number of scenario according to the mode
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="battleNumber"></param>
    /// <returns></returns>
    [Obsolete("Use PortalHelper.getNbScenario(ScenarioConstants.BattleModes, Battle) instead.")]
    public int getNbScenario(ScenarioConstants.BattleModes battleMode, string battleNumber)
    {
        // The battle string is only prefixed with "WB0", so a two-digit number such as "03" gives
        // "WB003".
        return getNbScenario(battleMode, GameRules.Entity.Battle.Get("WB0" + battleNumber));
    }
    
    /// <summary>
    /// return the number of scenario according to the mode
    /// </summary>
    /// <param name="battleMode"></param>
    /// <param name="battle"></param>
    /// <returns></returns>
    [Obsolete("Use Battle.Scenarii(ScenarioConstants.BattleModes, ScenarioConstants.Faction).Count instead.")]
    public int getNbScenario(ScenarioConstants.BattleModes battleMode, Battle battle)
    {
        int result = 0;
        switch (battleMode)
        {
            case ScenarioConstants.BattleModes.Training:
                // Each mode reads its scenario count from column 0 of a different PORINF row of
                // the battle's ExcelId.
                result = m_parametersData.GetParameterInt(battle.ExcelId + "PORINF004", 0);
                break;
            case ScenarioConstants.BattleModes.Historical:
                result = m_parametersData.GetParameterInt(battle.ExcelId + "PORINF005", 0);
                break;
            case ScenarioConstants.BattleModes.FullBattle:
                result = m_parametersData.GetParameterInt(battle.ExcelId + "PORINF006", 0);
                break;
        }
        return result;
    }

    /// <summary>
    /// For an id such as "WB003S05", characters 2 to 4 ("003") name the battle and "S05" is matched
    /// exactly against each mode's list. The checks are not exclusive: Historical is tested last
    /// and overrides Training, which overrides FullBattle. Invalid is returned when no list holds
    /// the scenario.
    /// </summary>
    public ScenarioConstants.BattleModes GetBattleModefromScenario(string excelId, ScenarioConstants.Faction faction)
    {
        ScenarioConstants.BattleModes returnBattleMode = ScenarioConstants.BattleModes.Invalid;
        List<string> SPList = getScenarioList(ScenarioConstants.BattleModes.FullBattle, excelId.Substring(2, 3), faction);
        List<string> CampList = getScenarioList(ScenarioConstants.BattleModes.Training, excelId.Substring(2, 3), faction);
        List<string> MPList = getScenarioList(ScenarioConstants.BattleModes.Historical, excelId.Substring(2, 3), faction);
        if (SPList.Contains(excelId.Substring(5)))
        {
            returnBattleMode = ScenarioConstants.BattleModes.FullBattle;
        }
        if (CampList.Contains(excelId.Substring(5)))
        {
            returnBattleMode = ScenarioConstants.BattleModes.Training;
        }
        if (MPList.Contains(excelId.Substring(5)))
        {
            returnBattleMode = ScenarioConstants.BattleModes.Historical;
        }
        return returnBattleMode;
    }

    /// <summary>
    /// Every '.' is replaced by a newline and every other character is kept, so "A.B" becomes
    /// "A\nB" and the dots themselves are dropped.
    /// </summary>
    public string SplitLine(string value)
    {
        char[] arrayChar = new char[value.Length];
        value.CopyTo(0, arrayChar, 0, value.Length);
        string tmpValue = string.Empty;

        for (int i = 0; i < value.Length; i++)
        {
            if (!arrayChar[i].Equals('.'))
            {
                tmpValue += arrayChar[i];
            }
            else
            {
                tmpValue += "\n";
            }
        }
        return tmpValue;
    }

    /// <summary>
    /// Shows a 0 to 3 rating: the first value stars get the filled image and the rest get the empty
    /// one. Any value outside 0 to 3 shows three empty stars. New ImgContainers wrap star1 to star3
    /// on each call.
    /// </summary>
    public void SetStarsGroup(MovieClip starsGroup, int value)
    {
        //StarsGroup-> star1->"star"+emptyStar
        ImgContainer star1 = new ImgContainer(starsGroup.getChildByName("star1") as MovieClip, false);
        ImgContainer star2 = new ImgContainer(starsGroup.getChildByName("star2") as MovieClip, false);
        ImgContainer star3 = new ImgContainer(starsGroup.getChildByName("star3") as MovieClip, false);

        switch (value)
        {
            case 0:
                star1.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                star2.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                star3.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                break;
            case 1:
                star1.AddImage("WB000/WB000/", "Star", true, false, false);
                star2.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                star3.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                break;
            case 2:
                star1.AddImage("WB000/WB000/", "Star", true, false, false);
                star2.AddImage("WB000/WB000/", "Star", true, false, false);
                star3.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                break;
            case 3:
                star1.AddImage("WB000/WB000/", "Star", true, false, false);
                star2.AddImage("WB000/WB000/", "Star", true, false, false);
                star3.AddImage("WB000/WB000/", "Star", true, false, false);
                break;
            default:
                star1.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                star2.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                star3.AddImage("WB000/WB000/", "StarEmpty", true, false, false);
                break;
        }
    }

    [Obsolete("Use PortalHelper.SetDetailPanelTexts(string, string, string, MovieClip, string, Battle, Scenario) instead.")]
    public void SetDetailPanelTexts(string info1, string info2, string info3, MovieClip movieClip, string code, string battleNumber, string scenarioNumber)
    {
        // Battle "3" and scenario "S05" give the scenario id "WB003S05".
        SetDetailPanelTexts(info1, info2, info3, movieClip, code, GameRules.Entity.Scenario.Get(string.Format("WB{0:000}{1}", int.Parse(battleNumber), scenarioNumber)));
    }

    public void SetDetailPanelTexts(string info1, string info2, string info3, MovieClip movieClip, string code, Scenario scenario)
    {
        TextField text = movieClip.getChildByName("title") as TextField;
        // Each text key is code, then the scenario's ExcelId from its fourth character on, then
        // the info suffix; the title is also upper-cased.
        text.text = LocalstringManager.Instance.GetLocalstring(code + scenario.ExcelId.Substring(3) + info1).ToUpper();
        text = movieClip.getChildByName("subtitle") as TextField;
        text.text = LocalstringManager.Instance.GetLocalstring(code + scenario.ExcelId.Substring(3) + info2);
        text.alpha = .85f;
        text = movieClip.getChildByName("description") as TextField;
        text.text = LocalstringManager.Instance.GetLocalstring(code + scenario.ExcelId.Substring(3) + info3); // splitLine() is avoided (xls txt is alreabdy splitted)
        text = movieClip.getChildByName("date") as TextField;
        if (text != null) // battle info don't have this attribute
        {
            // The date key joins the battle UID and the scenario UID, each padded to three digits.
            // Every "zzz" in it is then replaced by the WB000TRASYS030 string.
            text.text = LocalstringManager.Instance.GetLocalstring("WB000DAT" + scenario.Battle.UID.ToString("000") + scenario.UID.ToString("000")).Replace("zzz", LocalstringManager.Instance.GetLocalstring("WB000TRASYS030"));
        }
    }

    public void SetSmallPanel(string key, MovieClip movieClip, ScenarioConstants.Faction faction)
    {
        TextField text = movieClip.getChildByName("smallPanelUnit").getChildByName("textValue") as TextField;
        // Both values come from the same parameter row, and getEnumValue shifts the column for
        // Red.
        text.text = m_parametersData.GetParameterString(key, getEnumValue(faction, GameRules.PORSCE.e_Units004));
        TextField text1 = movieClip.getChildByName("smallPanelTurn").getChildByName("textValue") as TextField;
        text1.text = m_parametersData.GetParameterString(key, getEnumValue(faction, GameRules.PORSCE.e_Turn005));
    }

    [Obsolete("Use PortalHelper.SetBigPanel(Scenario, string, MovieClip) instead.")]
    public void SetBigPanel(string info, MovieClip movieClip)
    {
        // The first five characters complete the scenario id after "WB0", and the rest become the
        // text suffix: "03S05X" gives scenario "WB003S05" and info "X".
        SetBigPanel(GameRules.Entity.Scenario.Get("WB0" + info.Substring(0, 5)), info.Substring(5), movieClip);
    }

    public void SetBigPanel(Scenario scenario, string info, MovieClip movieClip)
    {
        MovieClip bigPanel = movieClip.getChildByName("bigPanel") as MovieClip;
        TextField text = bigPanel.getChildByName("textValue") as TextField;
        // The string goes through SplitLine, so each '.' in it becomes a line break in the panel.
        text.text = PortalHelper.Instance.SplitLine(LocalstringManager.Instance.GetLocalstring("WBCOMB" + scenario.ExcelId.Substring(3) + info));
    }

    public void InitSmallAndBigPanelTitle(MovieClip movieClip)
    {
        TextField text = movieClip.getChildByName("smallPanelUnit").getChildByName("textDescription") as TextField;
        text.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN014");
        TextField text1 = movieClip.getChildByName("smallPanelTurn").getChildByName("textDescription") as TextField;
        text1.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN015");
        TextField text2 = movieClip.getChildByName("bigPanel").getChildByName("textDescription") as TextField;
        text2.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN013");  //SitRep
    }

    /// <summary>
    /// Moves the three stars of each group by one offset, so star1 ends up exactly 10 units right
    /// of its label's right edge while the gaps between the stars stay the same. With text at x 0,
    /// width 100 and star1 at 150, the offset is 40 and star1 moves to 110. A negative offset moves
    /// the stars right.
    /// </summary>
    public void InitStarsGroupTitle(MovieClip movieClip)
    {
        int margin = 10;
        MovieClip duration = movieClip.getChildByName("duration") as MovieClip;
        MovieClip difficulty = movieClip.getChildByName("difficulty") as MovieClip;
        MovieClip durationStar1 = duration.getChildByName("star1") as MovieClip;
        MovieClip difficultyStar1 = difficulty.getChildByName("star1") as MovieClip;
        TextField durationText = duration.getChildByName("text") as TextField;
        durationText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN019");
        TextField difficultyText = difficulty.getChildByName("text") as TextField;
        difficultyText.text = LocalstringManager.Instance.GetLocalstring("WB000PORGEN020");
        float offset = durationStar1.x - durationText.x - durationText.width - margin;
        durationStar1.x -= offset;
        duration.getChildByName("star2").x -= offset;
        duration.getChildByName("star3").x -= offset;
        offset = difficultyStar1.x - difficultyText.x - difficultyText.width - margin;
        difficultyStar1.x -= offset;
        difficulty.getChildByName("star2").x -= offset;
        difficulty.getChildByName("star3").x -= offset;
    }
    
    /// <summary>
    /// Blue maps to Red, and every other faction, Red included, maps to Blue.
    /// </summary>
    public ScenarioConstants.Faction PlayerCamp(ScenarioConstants.Faction ennemyFaction)
    {

        switch (ennemyFaction)
        {
            case ScenarioConstants.Faction.Blue: return ScenarioConstants.Faction.Red;
        }
        return (ScenarioConstants.Faction.Blue);
    }

    public string Mode(string scenarioId, string fullBattleCode)
    {
        int posToStartLocalstring = 7;

        // The scenario lists are matched by substring on the raw comma-separated cell, not item by
        // item. Historical (007) gives PORGEN008, Training (008 or 009) gives PORGEN007 and
        // FullBattle (010) gives PORGEN009.
        if (Instance.ParametersData.GetParameterString(fullBattleCode + "PORINF007", 0).Contains(scenarioId))
            return LocalstringManager.Instance.GetLocalstring("WB000PORGEN00" + (posToStartLocalstring + 1));
        else if (Instance.ParametersData.GetParameterString(fullBattleCode + "PORINF008", 0).Contains(scenarioId) ||
            Instance.ParametersData.GetParameterString(fullBattleCode + "PORINF009", 0).Contains(scenarioId))
            return LocalstringManager.Instance.GetLocalstring("WB000PORGEN00" + (posToStartLocalstring));
        else if (Instance.ParametersData.GetParameterString(fullBattleCode + "PORINF010", 0).Contains(scenarioId))
            return LocalstringManager.Instance.GetLocalstring("WB000PORGEN00" + (posToStartLocalstring + 2));
        else return "*Error in scenarioMode research.";


    }

    /// <summary>
    /// Allow to fill a dictionary with the countries list
    /// </summary>
    /// <returns></returns>
    public List<KeyValuePair<int, string>> GetCountriesList()
    {

        Texture2D flag = null;

        //get all the flags
        int numberOfCountries = 100;
        int endNumber = 0;
        // Flag textures PORCOU001, PORCOU002 and so on are probed in order. The first one missing
        // sets endNumber to its zero-based index, which equals the count of flags found before it.
        for (int i = 0; i < numberOfCountries; i++)
        {
            flag = ResourceManager.Instance.LoadTexture("WB000/flags/", "PORCOU" + (i + 1).ToString("000"), false);

            if (flag == null)
            {
                endNumber = i;
                break;
            }
        }

        List<KeyValuePair<int, string>> pairs = new List<KeyValuePair<int, string>>();
        for (int i = 1; i <= endNumber; i++)
        {
            // Country ids run from 1 to endNumber and are paired with their localized names, so id
            // i matches flag PORCOU with the same three digits.
            pairs.Add(new KeyValuePair<int, string>(i, LocalstringManager.Instance.GetLocalstring("WB000PORCOU" + i.ToString("D3"))));
        }

        pairs.Sort(delegate(KeyValuePair<int, string> firstPair,
            KeyValuePair<int, string> nextPair)
        {
            // Sorting by display name with string.CompareTo uses the current culture's ordering;
            // the ids travel with their names.
            return firstPair.Value.CompareTo(nextPair.Value);
        }
        );

        return pairs;
    }

    /// <summary>
    /// Remove all the textFilters.
    /// </summary>
    public void ClearTextFilters(List<ScenarioScrollListText> textFilterList)
    {
        // Each filter is unloaded before the list is emptied, so the caller's list is left empty.
        foreach (ScenarioScrollListText textfilters in textFilterList)
        {
            textfilters.Unload();
        }
        textFilterList.Clear();
    }

    [Obsolete("Use PortalHelper.GetGUICampColor(Battle, ScenarioConstants.Faction) instead.")]
    public Color GetGUICampColor(string battleCode, ScenarioConstants.Faction faction)
    {
        return GetGUICampColor(Battle.Get(battleCode), faction);
    }

    /// <summary>
    /// Returns the displayed color of a camp
    /// </summary>
    /// <param name="battle">Battle of selection</param>
    /// <param name="faction">Faction of selection</param>
    /// <returns>The color to display.</returns>
    public Color GetGUICampColor(Battle battle, ScenarioConstants.Faction faction)
    {
        // If the battle is not in the portal table, position 0 is used and row "WB000PORBAS000" is
        // read.
        int battleNumber = GetBattlePortalExcelPosition(battle);
        float[] colorFloatArray;
        if (faction == ScenarioConstants.Faction.Blue)
        {
            // Blue's color is in column 8 of the battle's portal row; every other faction reads
            // column 9.
            colorFloatArray = ParametersData.GetParameterColor("WB000PORBAS" + battleNumber.ToString("000"), 8);
        }
        else
        {
            colorFloatArray = ParametersData.GetParameterColor("WB000PORBAS" + battleNumber.ToString("000"), 9);
        }

        return new Color(colorFloatArray[0], colorFloatArray[1], colorFloatArray[2], colorFloatArray[3]);
    }

    /// <summary>
    /// Returns the displayed color of a battle
    /// </summary>
    /// <param name="battleCode">Code of the battle</param>
    /// <returns>The color to display.</returns>
    public Color GetGUIBattleColor(string battleCode)
    {
        int battleNumber = GetBattlePortalExcelPosition(battleCode);
        // The column index comes from didntMoveSensibility, whose value is 10.
        float[] colorFloatArray = ParametersData.GetParameterColor("WB000PORBAS" + battleNumber.ToString("000"), didntMoveSensibility); // The color of the battle

        return new Color(colorFloatArray[0], colorFloatArray[1], colorFloatArray[2], colorFloatArray[3]);
    }

    /// <summary>
    /// Returns the position of the battle in the portal Excel files.
    /// </summary>
    /// <param name="battleNum">Number of the battle</param>
    /// <returns>Position of the battle in the portal Excel files</returns>
    [Obsolete("Use PortalHelper.GetBattlePortalExcelPosition(Battle) instead.")]
    public int GetBattlePortalExcelPosition(string battleNum)
    {
        return GetBattlePortalExcelPosition(Battle.Get(battleNum));
    }

    public int GetBattlePortalExcelPosition(Battle battle)
    {
        // Checks portal rows 1 to 19 and returns the first whose column 0 equals the battle's
        // ExcelId; 0 means no match.
        for (int i = 1; i < BATTLE_NUMBER; i++)
        {
            string parameter = ParametersData.GetParameterString("WB000PORBAS" + i.ToString("000"), 0);
            if (parameter == battle.ExcelId)
            {
                return i;
            }
        }
        return 0;
    }

    // For usage of LocalstringManager.
    public const string indicSCE = "SCE";
    public const string indicBAS = "BAS";
    public const string indicINF = "INF";
    public const string indicCOL = "COL";

    public const string LAST_CAMPAIGN_SCENARIO = "S21";

    /// <summary>
    /// Upper bound of the portal row search; because the comparison is strict, row 20 is never
    /// checked.
    /// </summary>
    public const int BATTLE_NUMBER = 20;

    public const int nbBattles = 7;
    public const int nbModes = 3;
    public const int nbCamps = 2;

    public const int playerMax = 2;

    /// <summary>
    /// Also used by PortalLoadPanel as the drag distance below which a release counts as a tap.
    /// </summary>
    public const int didntMoveSensibility = 10;

    public const int referModeLocalstring = 7;
    public const int referCampLocalstring = 13;

    private Color m_validateColor;
    private Color m_cancelColor;
    private GameRules.WBParametersData m_parametersData;

}
