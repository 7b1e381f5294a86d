/*
 * Reads typed values from the Parameter singleton's table, where each cell is addressed by a
 * unique key and a column number, and converts the raw strings into ints, floats, percentages, map
 * coordinates, combat modifiers, dice profiles and colors. The constructor installs the supplied
 * read handler on Parameter.Instance, so an instance must exist before the getters are used. Int
 * and float reads are memoised per key and column; the other getters reparse on every call. Most
 * failed parses throw an exception naming the key, column and raw text, while missing cells become
 * 0, "0" or null depending on the getter.
 */
using System.Collections.Generic;
using System.Globalization;

namespace GameRules
{
    public class WBParametersData
    {
        const char ParseDelimiter = ';';

        /// <summary>
        /// Matches the slicing used by the coordinate getters, which treat a key as an 11-character
        /// prefix followed by a 3-digit row number (11 + 3 = 14).
        /// </summary>
        const int UniqueKeyLength = 14;


        /// <summary>
        /// Keys are the unique key followed by the column number as text. Entries are only ever
        /// added, so later calls return the value parsed the first time.
        /// </summary>
        Dictionary<string, int> m_intParametersCache = null;
        Dictionary<string, float> m_floatParametersCache = null;

        public WBParametersData(Parameter.ReadParameters readParameters)
            : base()
        {
            m_intParametersCache = new Dictionary<string, int>();
            m_floatParametersCache = new Dictionary<string, float>();

            // The handler is stored on the shared singleton, so constructing another instance
            // replaces it for every user of Parameter.Instance.
            Parameter.Instance.ReadParametersHandler = readParameters;
        }

        /// <summary>
        /// Returns true only for identifiers that start with 'S' followed by two digits: "S01"
        /// gives true, "SX1" gives false. Once the first character is 'S', the string must have at
        /// least three characters to be indexed.
        /// </summary>
        bool IsScenario(string fileIdentifier)
        {
            if (fileIdentifier[0] == 'S')
            {
                if (fileIdentifier[1] >= '0' && fileIdentifier[1] <= '9')
                {
                    if (fileIdentifier[2] >= '0' && fileIdentifier[2] <= '9')
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Chack if the unique key is valide.
        /// </summary>
        /// <param name="uniqueKey">Unique key to check</param>
        /// <returns>true if the unique key is correct, false in the other case.</returns>
        bool CheckUniqueKey(string uniqueKey)
        {
            // Only the length and the "WB" prefix are checked. The remaining 12 characters can be
            // anything.
            if (uniqueKey.Length == UniqueKeyLength && uniqueKey.StartsWith("WB"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads column 0 of rows battleName + "SOUSMU001" through "SOUSMU020", stopping at the
        /// first empty or "0" cell. Because GetParameterString turns a missing row into "0", a gap
        /// ends the list. For example, if rows 001 and 002 exist but 003 does not, two tracks are
        /// returned.
        /// </summary>
        public List<string> GetAmbiantMusicsList(string battleName)
        {
            List<string> returnList = new List<string>();

            for (int i = 1; i <= 20; i++)
            {
                // The "000" format pads to three digits, so 7 becomes "007".
                string track = GetParameterString(battleName + "SOUSMU" + i.ToString("000"), 0);
                if (string.IsNullOrEmpty(track) || track.Equals("0"))
                {
                    break;
                }

                returnList.Add(track);
            }

            return returnList;
        }


        [System.Obsolete("Use Parameter.Instance.GetInt(string, int) instead.")]
        public int GetParameterInt(string uniqueKey, int columnNumber)
        {
            string key = uniqueKey + ScenarioDataHelper.FastConvertNumberToString(columnNumber);

            if(!m_intParametersCache.ContainsKey(key))
            {
                string val = Parameter.Instance.Get(uniqueKey, columnNumber);

                int value = 0;
                // A missing cell is cached as 0, so later calls skip the Parameter lookup. A
                // malformed cell throws and is not cached, so every later call retries and throws
                // again. NumberStyles.Any with the invariant culture accepts signs, surrounding
                // whitespace and thousands separators, so "1,000" reads as 1000.
                if(val == null)
                {
                    // Invalid parameter
                    m_intParametersCache.Add(key, 0);
                }
                else if(int.TryParse(val, NumberStyles.Any , CultureInfo.InvariantCulture, out value))
                {
                    m_intParametersCache.Add(key, value);
                }
                else
                {
                    throw new System.Exception("WBParametersData could not parse(int) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")" );
                }
            }

            return m_intParametersCache[key];
        }


        /// <summary>
        /// Splits the cell on commas and parses each trimmed piece, so "1, 2,3" gives [1, 2, 3]. A
        /// missing cell reads as "0" and gives [0]. Any piece that fails to parse, such as the
        /// empty piece in "1,,2", throws for the whole list.
        /// </summary>
        public List<int> GetParameterIntList(string uniqueKey, int columnNumber)
        {
            string val = GetParameterString(uniqueKey, columnNumber);
            string[] parseResult = val.Split(new char[] { ',' });
            List<int> returnList = new List<int>();
            int value = 0;

            foreach (string entry in parseResult)
            {
                if (int.TryParse(entry.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                {
                    returnList.Add(value);
                }
                else
                {
                    throw new System.Exception("WBParametersData could not parse(int) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
                }
            }

            return returnList;
        }

        [System.Obsolete("Use Parameter.Instance.GetFloat(string, int) instead.")]
        public float GetParameterFloat(string uniqueKey, int columnNumber)
        {
            string key = uniqueKey + ScenarioDataHelper.FastConvertNumberToString(columnNumber);

            // Uses the same caching rules as GetParameterInt: a missing cell is cached as 0, and a
            // malformed one throws every time.
            if (!m_floatParametersCache.ContainsKey(key))
            {
                float value = 0;
                string val = Parameter.Instance.Get(uniqueKey, columnNumber);

                if (val == null)
                {
                    // Invalid parameter
                    m_floatParametersCache.Add(key, 0);
                }
                else
                {
                    // Turning the comma into a dot makes "1,5" read as 1.5. Otherwise the
                    // invariant culture would treat the comma as a thousands separator and return
                    // 15.
                    val = val.Replace(',', '.');
                    if (float.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                    {
                        m_floatParametersCache.Add(key, value);
                    }
                    else
                    {
                        throw new System.Exception("WBParametersData could not parse(float) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
                    }
                }
            }
            return m_floatParametersCache[key];
        }

        /// <summary>
        /// Performs the same conversion as GetParameterFloat but bypasses the cache and never
        /// throws. A missing or malformed cell both return 0.
        /// </summary>
        public float GetParameterFloatUnsafe(string uniqueKey, int columnNumber)
        {
            float value = 0;
            string val = Parameter.Instance.Get(uniqueKey, columnNumber);

            if (val != null)
            {
                val = val.Replace(',', '.');
                if (float.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                {
                    return value;
                }

            }
            // Invalid parameter
            return 0;
        }

        /// <summary>
        /// Removes the first '%' and divides by 100, so "15%" and "15" both give 0.15. Unlike the
        /// float getters, this method does not replace commas.
        /// </summary>
        public float GetParameterPercent(string uniqueKey, int columnNumber)
        {
            string val = Parameter.Instance.Get(uniqueKey, columnNumber);

            if (val.IndexOf('%') != -1)
            {
                val = val.Remove(val.IndexOf('%'), 1);
            }

            float value = 0;
            if (float.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
            {
                return value / 100;
            }

            throw new System.Exception("WBParametersData could not parse(percent) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
        }

        /// <summary>
        /// Turns a missing cell into "0" instead of null. GetAmbiantMusicsList treats "0" as the
        /// end of its list, and GetParameterIntList parses it as a single 0.
        /// </summary>
        public string GetParameterString(string uniqueKey, int columnNumber)
        {
            string parameter = Parameter.Instance.Get(uniqueKey, columnNumber);
            if(parameter == null)
                return "0";
            return parameter;
        }

        /// <summary>
        /// The first character of the cell is discarded whatever it is, and the rest must be
        /// exactly two comma-separated ints. A one-character prefix followed by "12,7" gives x 12
        /// and y 7. Any other shape throws.
        /// </summary>
        public MapCoordinate GetParameterMapCoordinate(string uniqueKey, int columnNumber)
        {
            string val = Parameter.Instance.Get(uniqueKey, columnNumber);

            // Remove first char
            string valWithoutFirstChar = val.Substring(1);

            string[] twoNumbers = valWithoutFirstChar.Split(new char[] { ',' });

            MapCoordinate result = new MapCoordinate();

            if (twoNumbers.Length == 2)
            {
                int xResult, yResult;
                if (int.TryParse(twoNumbers[0], NumberStyles.Any, CultureInfo.InvariantCulture, out xResult) &&
                    int.TryParse(twoNumbers[1], NumberStyles.Any, CultureInfo.InvariantCulture, out yResult))
                {
                    result.m_x = xResult;
                    result.m_y = yResult;
                    return result;
                }
            }

            throw new System.Exception("WBParametersData could not parse(MapCoordinate) column " + columnNumber + " of " + uniqueKey + " table, string = " + valWithoutFirstChar + ". (" + val + ")");
        }

        /// <summary>
        /// Method to parse all MapCoordinate contains in a column of every line begining by ABCDEFG0000
        /// Exemple: 
        /// if the unique key contains ABCDEFG0001,  we'll parse the column of every line beginning by ABCDEFG0XXX
        /// We go to the more high key already exist.
        /// 
        /// The Dictionary(key) contains the MapCoordinate parsed in the column.
        /// The Dictionary(value) contains the unique key corresponding to the line.
        /// </summary>
        /// <param name="uniqueKey">The unique key of the first cell to get</param>
        /// <param name="columnNumber">The column to parse</param>
        /// <returns></returns>
        public Dictionary<MapCoordinate, string> GetParameterMapCoordinateColumnDictionary(string uniqueKey, int columnNumber)
        {
            List<string> uniqueKeyList = new List<string>();

            // "ABCDEFG" for exemple for stub uniqueKey
            string firstId = uniqueKey.Substring(0, 11);

            // we get the 3 last numbers
            string lastId = uniqueKey.Substring(11, 3);
            int result;
            // The suffix is parsed with the current culture's default integer style, unlike the
            // invariant-culture parses elsewhere in the class.
            if (!int.TryParse(lastId, out result))
            {
                throw new System.Exception("WBParametersData could not parse last 3 char (expected int) of : " + uniqueKey);
            }

            // Now, we retrieve the number of line to parse
            int uniqueKeysCount = 0;
            // Retrieve full current category
            Dictionary<string, List<string>> catgory = Parameter.Instance.GetCategory(uniqueKey);

            string currentId = lastId;
            // Counts consecutive rows whose 3-character suffix exists in the category, starting at
            // the given key's suffix. If the category holds 001, 002 and 003 and the key ends in
            // "001", the loop stops at 004 with a count of 3.
            while (catgory.ContainsKey(currentId))
            {
                // We add a new uniqueKey name
                uniqueKeysCount++;
                result += 1;
                currentId = ScenarioDataHelper.FastConvertNumberToString(result);
            }

            // Now, we retrieve the first uniqueKey name (to parse)
            int firstKeyName;
            // Re-reads the starting row number, because the loop above advanced result past the
            // last row.
            if (!int.TryParse(lastId, out firstKeyName))
            {
                throw new System.Exception("WBParametersData could not parse last 3 char (expected int) of : " + currentId);
            }

            Dictionary<MapCoordinate, string> result2 = new Dictionary<MapCoordinate, string>();

            // we get the full array (with null MapCoordiante inside)
            MapCoordinate[,] arrayResult = GetParameterMapCoordinateArray(uniqueKey, columnNumber, columnNumber + 1, uniqueKeysCount);
            // The array spans the single column from columnNumber to columnNumber + 1. Its Length
            // therefore equals the row count, and [i, 0] is row i's cell. Rows whose cell did not
            // parse hold null and are skipped.
            for (int i = 0; i < arrayResult.Length; i++)
            {
                // We retrieve the first element of the line because we need just one column
                if (arrayResult[i, 0] != null)
                {
                    // Rebuilds row i's key the same way GetParameterMapCoordinateArray built it
                    // when reading that row.
                    string keyForThisLine = firstId + ScenarioDataHelper.FastConvertNumberToString(firstKeyName + i);
                    if (!result2.ContainsKey(arrayResult[i, 0]))
                    {
                        result2.Add(arrayResult[i, 0], keyForThisLine);
                    }
                    else
                    {
                        // When two rows hold the same coordinate, the first row keeps the
                        // dictionary entry and the later row is only logged.
                        WBDebug.LogError("Error in table, duplicate for coord : " + arrayResult[i, 0].PrintString() + " key " + keyForThisLine, true);
                    }
                }
            }

            // Now we create the Dictionary 
            return result2;
        }

        /// <summary>
        /// columCount is an exclusive end column, not a count: a start of 2 and an end of 5 read
        /// columns 2, 3 and 4. Rows come from keys whose 3-digit suffix counts up from the given
        /// key's suffix. A cell that is missing or does not fit the coordinate shape is left null
        /// instead of throwing, unlike GetParameterMapCoordinate.
        /// </summary>
        public MapCoordinate[,] GetParameterMapCoordinateArray(string uniqueKey, int columnStartIndex, int columCount, int lineCount)
        {
            MapCoordinate[,] result = new MapCoordinate[lineCount, columCount - columnStartIndex];


            // "S01" for exemple for stub uniqueKey
            string firstId = uniqueKey.Substring(0, 11);

            // we get the 3 last numbers
            string lastId = uniqueKey.Substring(11, 3);
            int lastNumberCount;
            if (!int.TryParse(lastId, out lastNumberCount))
            {
                throw new System.Exception("WBParametersData could not parse last 3 char (expected int) of : " + uniqueKey);
            }

            for (int i = 0; i < lineCount; i++)
            {
                // Row i's key is the 11-character prefix followed by the starting number plus i.
                string newId = firstId + ScenarioDataHelper.FastConvertNumberToString(lastNumberCount + i);

                int indexResult = 0;
                for (int j = columnStartIndex; j < columCount; j++)
                {
                    MapCoordinate mp = null;

                    string val = Parameter.Instance.Get(newId, j);
                    if (val != null)
                    {
                        // Values shorter than three characters are skipped before the prefix
                        // character is stripped.
                        if (val.Length >= 3)
                        {
                            // Remove first char
                            string valWithoutFirstChar = val.Substring(1);

                            string[] twoNumbers = valWithoutFirstChar.Split(new char[] { ',' });

                            if (twoNumbers.Length == 2)
                            {
                                int xResult, yResult;
                                if (int.TryParse(twoNumbers[0], NumberStyles.Any, CultureInfo.InvariantCulture, out xResult) &&
                                    int.TryParse(twoNumbers[1], NumberStyles.Any, CultureInfo.InvariantCulture, out yResult))
                                {
                                    mp = new MapCoordinate();
                                    mp.m_x = xResult;
                                    mp.m_y = yResult;
                                }
                            }
                        }
                    }
                    result[i, indexResult] = mp;
                    indexResult++;
                }
            }

            return result;
        }

        public CombatModifier GetParameterCombatModifier(string uniqueKey, int columnNumber)
        {
            CombatModifier result = new CombatModifier();

            string val = Parameter.Instance.Get(uniqueKey, columnNumber);
            // Both a missing cell and "0" return null, so callers must check before using the
            // result.
            if (val == null || val == "0")
            {
                // CAN BE NULL!
                // Invalid parameter
                return null;
            }

            // Get first char
            string firstChar = val.Substring(0, 1);

            // 'C' selects Column and 'L' selects Line. Any other first letter leaves m_impact at
            // its default but still parses the number. "C2" gives Column 2, and "L-1" gives Line
            // -1.
            if (firstChar == "C")
            {
                result.m_impact = CombatModifierImpact.Column;
            }
            else if (firstChar == "L")
            {
                result.m_impact = CombatModifierImpact.Line;
            }

            int numberResult = 0;
            if (int.TryParse(val.Substring(1), NumberStyles.Any, CultureInfo.InvariantCulture, out numberResult))
            {
                result.m_value = numberResult;
                return result;
            }


            throw new System.Exception("WBParametersData could not parse(CombatModifier) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
        }

        public DiceProfile GetParameterDiceProfile(string uniqueKey, int columnNumber)
        {
            DiceProfile result = new DiceProfile();
            string val = Parameter.Instance.Get(uniqueKey, columnNumber);
            // Splits at the first uppercase 'D': "2D6" gives 2 dice with 6 faces. Because index 0
            // is rejected, "D6" throws, and so does lowercase "2d6".
            int indexOfD = val.IndexOf('D');
            if (indexOfD > 0)
            {
                string firstNumber = val.Substring(0, indexOfD);
                string secondNumber = val.Substring(indexOfD + 1);

                if (int.TryParse(firstNumber, NumberStyles.Any, CultureInfo.InvariantCulture, out result.m_nbDice) &&
                    int.TryParse(secondNumber, NumberStyles.Any, CultureInfo.InvariantCulture, out result.m_nbFaces))
                {
                    return result;
                }
            }
            throw new System.Exception("WBParametersData could not parse(DiceProfile) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
        }

        public float[] GetParameterColor(string uniqueKey, int columnNumber)
        {
            string val = Parameter.Instance.Get(uniqueKey, columnNumber);
            // Commas become dots before splitting on ':', so "1:0,5:0:1" gives [1, 0.5, 0, 1].
            // Exactly four fields are required.
            val = val.Replace(',', '.');

            string[] fourNumbers = val.Split(new char[] { ':' });

            float[] result = new float[4];

            if (fourNumbers.Length == 4)
            {
                float rResult, gResult, bResult, aResult;
                // These parses use the invariant culture, like the other parses in this class.
                if (float.TryParse(fourNumbers[0], NumberStyles.Any, CultureInfo.InvariantCulture, out rResult) &&
                    float.TryParse(fourNumbers[1], NumberStyles.Any, CultureInfo.InvariantCulture, out gResult) &&
                    float.TryParse(fourNumbers[2], NumberStyles.Any, CultureInfo.InvariantCulture, out bResult) &&
                    float.TryParse(fourNumbers[3], NumberStyles.Any, CultureInfo.InvariantCulture, out aResult))
                {
                    result[0] = rResult;
                    result[1] = gResult;
                    result[2] = bResult;
                    result[3] = aResult;
                    return result;
                }
            }

            throw new System.Exception("WBParametersData could not parse(color) column " + columnNumber + " of " + uniqueKey + " table. (" + val + ")");
        }

        /// <summary>
        /// Returns a random key with a distribution given by the specified arguments
        /// </summary>
        /// <param name="probabilityDico">Dictionary containing the key (string, or any type that you want to use) to return, and the probability (should be between 0 and 100) is Value</param>
        /// <param name="random">The random generator that will pick a number</param>
        /// <returns>The key that has been picked</returns>
        public static T DistributedRandomProbability<T>(Dictionary<T, int> probabilityDico, WBRandom random)
        {
            // The weights are summed first, so the draw covers their total regardless of whether
            // they add up to 100.
            int probaSum = 0;
            foreach (int val in probabilityDico.Values)
            {
                probaSum += val;
            }

            int randNumber = random.Next(1, probaSum);

            int currentMaxProb = 0;

            T result = default(T);
            foreach (KeyValuePair<T, int> keyValuePair in probabilityDico)
            {
                currentMaxProb += keyValuePair.Value;
                // Walks entries in dictionary order, accumulating weights until the draw is within
                // the running total. With {a: 30, b: 70}, a draw of 30 picks a and a draw of 31
                // picks b. If no entry is reached, default(T) is returned.
                if (randNumber <= currentMaxProb)
                {
                    result = keyValuePair.Key;
                    break;
                }
            }

            return result;
        }
    }
}
