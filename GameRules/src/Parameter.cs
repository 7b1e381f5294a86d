/*
 * Process-wide cache of tabular game parameters, keyed by ids made of battle, sheet, category and
 * line parts, for example "WB001TRAAUN012". A whole sheet is loaded the first time any of its
 * categories is requested, by calling ReadParametersHandler for its text lines, so the handler
 * must be assigned before the first lookup. Each line is split on ';' into a key and a list of
 * cell values. Lookups by full key split the key with a regular expression and walk the four
 * dictionary levels, and missing categories are created empty rather than reported.
 */
namespace GameRules
{
    using GameRules.Entity;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    public class Parameter
    {

        public delegate IEnumerable<string> ReadParameters(string battle, string sheet);

        /// <summary>
        /// Keys are exactly 14 characters: "WB" plus three digits, then a sheet and a category of
        /// three characters each starting with an uppercase letter, then a three-digit line. For
        /// example, "WB001TRAAUN012" splits into WB001, TRA, AUN and 012.
        /// </summary>
        private const string PATTERN = @"^(?<battle>WB[0-9]{3})(?<sheet>[A-Z][A-Z0-9]{2})(?<category>[A-Z][A-Z0-9]{2})(?<line>[0-9]{3})$";
        private const char FIELD_DELIMITER = ';';

        /// <summary>
        /// Levels are battle, then sheet, then category, then line, then cell values; column 0 is
        /// the first cell after the key.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>> data;

        private static Parameter instance;
        private readonly char[] TRIM_CHARS = new char[] { '\r', '\n' };

        private Parameter()
        {
            data = new Dictionary<string, Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>>();
        }

        /// <summary>
        /// Created on first access, without any locking.
        /// </summary>
        public static Parameter Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new Parameter();
                }
                return instance;
            }
        }

        public ReadParameters ReadParametersHandler;

        private bool TrySplitKey(string key, out string battle, out string sheet, out string category, out string line)
        {
            Match match = System.Text.RegularExpressions.Regex.Match(key, PATTERN);
            if (!match.Success)
            {
                // Cannot split a wrongly formatted key.
                battle = null;
                sheet = null;
                category = null;
                line = null;
                return false;
            }
            
            battle = match.Groups["battle"].Value;
            sheet = match.Groups["sheet"].Value;
            category = match.Groups["category"].Value;
            line = match.Groups["line"].Value;
            return true;
        }

        /// <summary>
        /// Checks only what is already cached and never loads a sheet, so a key from a sheet not
        /// yet read reports false. A key that does not match the pattern throws instead of
        /// returning false.
        /// </summary>
        public bool ContainsKey(string key)
        {
            string battle, sheet, category, line;
            if (!TrySplitKey(key, out battle, out sheet, out category, out line))
            {
                throw new ArgumentOutOfRangeException("key", key, "Parameter key must match the pattern: " + PATTERN);
            }

            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> sheets;
            if (!data.TryGetValue(battle, out sheets))
            {
                return false;
            }

            Dictionary<string, Dictionary<string, List<string>>> categories;
            if (!sheets.TryGetValue(sheet, out categories))
            {
                return false;
            }

            Dictionary<string, List<string>> lines;
            if (!categories.TryGetValue(category, out lines))
            {
                return false;
            }

            return lines.ContainsKey(line);
        }

        /// <summary>
        /// A key whose line is absent reads as "0". An out-of-range column, a malformed key or a
        /// failed sheet load still throws.
        /// </summary>
        public string Get(string key, int column)
        {
            try
            {
                return Get(key)[column];
            } catch (KeyNotFoundException) {
                return "0";
            }
        }

        public float GetFloat(string key, int column)
        {
            try
            {
                // Commas become periods, so "1,5" reads as 1.5, and a missing key reads as 0. Only
                // ArgumentException and its subclasses, such as a bad column or key, are
                // rewrapped; a FormatException from an unparsable cell passes through unchanged.
                return float.Parse(Get(key, column).Replace(',', '.'), CultureInfo.InvariantCulture);
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(string.Format("The column {0} with the key {1} can't be convert in {2}.", column, key, typeof(float)), e);
            }
        }

        public int GetInt(string key, int column)
        {
            try
            {
                // Unlike GetFloat, the text is parsed with the current culture and without comma
                // replacement; the same exception rule applies.
                return int.Parse(Get(key, column));
            }
            catch (ArgumentException e)
            {
                throw new ArgumentException(string.Format("The column {0} with the key {1} can't be convert in {2}.", column, key, typeof(int)), e);
            }
        }

        public List<Scenario> GetScenarii(string key, int column)
        {
            string battle, sheet, category, line;
            if (!TrySplitKey(key, out battle, out sheet, out category, out line))
            {
                throw new ArgumentOutOfRangeException("key", key, "Parameter key must match the pattern: " + PATTERN);
            }

            try
            {
                List<Scenario> scenarii = new List<Scenario>();
                // The cell holds comma-separated scenario numbers. Blanks are skipped and each
                // number is prefixed with the battle, so "001, 002," in battle WB001 looks up
                // WB001001 and WB001002.
                foreach (string scenarioNumber in Get(battle, sheet, category)[line][column].Split(','))
                {
                    string scenarioNumberTrimed = scenarioNumber.Trim();
                    if (string.IsNullOrEmpty(scenarioNumberTrimed))
                    {
                        continue;
                    }
                    scenarii.Add(Scenario.Get(battle + scenarioNumberTrimed));
                }
                return scenarii;
            }
            catch (KeyNotFoundException e)
            {
                throw new KeyNotFoundException(string.Format("The key {0}{1}{2}{3}[{4}] is not found.", battle, sheet, category, line, column), e);
            }
        }

        public List<string> Get(string key)
        {
            string battle, sheet, category, line;
            if (!TrySplitKey(key, out battle, out sheet, out category, out line))
            {
                throw new ArgumentOutOfRangeException("key", key, "Parameter key must match the pattern: " + PATTERN);
            }

            try
            {
                return Get(battle, sheet, category)[line];
            }
            catch (KeyNotFoundException e)
            {
                throw new KeyNotFoundException(string.Format("The key {0}{1}{2}{3} is not found.", battle, sheet, category, line), e);
            }
        }



        public List<string> Get(string battle, string sheet, string category, string line)
        {
            try
            {
                return Get(battle, sheet, category)[line];
            }
            catch (KeyNotFoundException e)
            {
                throw new KeyNotFoundException(string.Format("The key {0}{1}{2}{3} is not found.", battle, sheet, category, line), e);
            }
        }


        public Dictionary<string, List<string>> GetCategory(string key)
        {
            string battle, sheet, category, line;
            if (!TrySplitKey(key, out battle, out sheet, out category, out line))
            {
                throw new ArgumentOutOfRangeException("key", key, "Parameter key must match the pattern: " + PATTERN);
            }

            try
            {
                return Get(battle, sheet, category);
            }
            catch (KeyNotFoundException e)
            {
                throw new KeyNotFoundException(string.Format("The key {0}{1}{2}{3} is not found.", battle, sheet, category, line), e);
            }
        }

        /// <summary>
        /// Never throws for a missing category: it creates and stores an empty one, so callers get
        /// an empty dictionary. The first request for a sheet loads it, and the private Load always
        /// registers that sheet, which is why sheets[sheet] can be indexed right after.
        /// </summary>
        public Dictionary<string, List<string>> Get(string battle, string sheet, string category)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> sheets;
            if (!data.TryGetValue(battle, out sheets))
            {
                sheets = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();
                data.Add(battle, sheets);
            }

            Dictionary<string, Dictionary<string, List<string>>> categories;
            if (!sheets.TryGetValue(sheet, out categories))
            {
                // Load the sheet from parameter file
                Load(battle, sheet);
                categories = sheets[sheet];
            }

            Dictionary<string, List<string>> lines;
            if (!categories.TryGetValue(category, out lines))
            {
                lines = new Dictionary<string, List<string>>();
                categories.Add(category, lines);
            }

            return lines;
        }

        /// <summary>
        /// Any failure, including an unassigned handler or one that throws, is rethrown with the
        /// battle and sheet named. Calling this again for a sheet that is already loaded appends
        /// its cells a second time.
        /// </summary>
        public void Load(string battle, string sheet)
        {
            try
            {
                Load(battle, sheet, ReadParametersHandler(battle, sheet));
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Unable to load parameter file of sheet {1} for battle {0}.", battle, sheet), e);
            }
        }

        private void Load(string battle, string sheet, IEnumerable<string> fileLines)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> sheets;
            if (!data.TryGetValue(battle, out sheets))
            {
                sheets = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();
                data.Add(battle, sheets);
            }

            Dictionary<string, Dictionary<string, List<string>>> categories;
            if (!sheets.TryGetValue(sheet, out categories))
            {
                categories = new Dictionary<string, Dictionary<string, List<string>>>();
                sheets.Add(sheet, categories);
            }

            // Lines are read in order. Empty lines are skipped, and a line whose key is malformed
            // or names another battle or sheet is logged and dropped.
            foreach (string line in fileLines)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }

                string[] fields = line.Split(FIELD_DELIMITER);

                string keyBattle, keySheet, keyCategory, keyLine;
                if (!TrySplitKey(fields[0], out keyBattle, out keySheet, out keyCategory, out keyLine))
                {
                    WBDebug.LogError(new ArgumentOutOfRangeException("key", fields[0], string.Format("Parameter key from the sheet {2} of battle {1} must match the pattern: {0}", PATTERN, battle, sheet)).ToString(), true);
                    continue;
                }

                if (!keyBattle.Equals(battle))
                {
                    WBDebug.LogError(new ArgumentOutOfRangeException("keyBattle", keyBattle, "The battle part of parameter key " + fields[0] + " must match the battle id of the file: " + battle).ToString(), true);
                    continue;
                }

                if (!keySheet.Equals(sheet))
                {
                    WBDebug.LogError(new ArgumentOutOfRangeException("keySheet", keySheet, "The sheet part of parameter key " + fields[0] + " must match the sheet id of the file: " + sheet).ToString(), true);
                    continue;
                }

                Dictionary<string, List<string>> lines;
                if (!categories.TryGetValue(keyCategory, out lines))
                {
                    lines = new Dictionary<string, List<string>>();
                    categories.Add(keyCategory, lines);
                }

                List<string> fieldValues;
                // A key seen twice extends the same list, so the second line's cells continue the
                // column numbering after the first line's cells.
                if (!lines.TryGetValue(keyLine, out fieldValues))
                {
                    fieldValues = new List<string>();
                    lines.Add(keyLine, fieldValues);
                }

                for (int index = 1; index < fields.Length; index++)
                {
                    // Trimming also removes a trailing carriage return from the last cell.
                    fieldValues.Add(fields[index].Trim());
                }
            }
        }

        /// <summary>
        /// True once the sheet's entry exists, whether or not any lines were stored under it.
        /// </summary>
        public bool IsLoaded(string battle, string sheet)
        {
            Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> sheets;
            if (!data.TryGetValue(battle, out sheets))
            {
                return false;
            }

            return sheets.ContainsKey(sheet);
        }
    }
}
