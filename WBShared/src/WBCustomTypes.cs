/*
 * Turns game objects (player profiles, player actions, scenario state, unit records and map
 * coordinates) into compact byte arrays and reads them back. Each Serialize method appends fields
 * in a fixed hand-written order through MemoryStream and BitConverter. The matching Deserialize
 * method reads them back in exactly that order while advancing an index, so any change on one side
 * must be mirrored on the other. Nested records reuse shared helpers: WriteString/GetString for
 * strings, SerializeUnitData and SerializeUnitId for units, and the map-coordinate pair for
 * positions. Small signed values are stored in one byte after adding the INT_TO_BYTE offset, which
 * is subtracted on read. Multi-byte numbers use BitConverter's machine byte order, so writer and
 * reader need the same endianness.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using GameRules;

namespace WBShared
{
	/// <summary>
	/// Stateless holder of static helpers; the only shared value is the INT_TO_BYTE offset that
	/// every shifted one-byte field depends on.
	/// </summary>
	public class WBCustomTypes
	{
		//-------------------------------------------------------------------------------------------
		//	Public functions
		//-------------------------------------------------------------------------------------------
		public static byte[] SerializeWBProfile(Object profile)
		{
			// Writes the full profile in this order: type byte, email and name strings, IdSave,
			// score entries, finished tutorials, country, packed options, grid and objective
			// bytes, two volumes, Xp, Grade, review flag and achievement counters. The first four
			// fields match SerializeWBProfileNetwork byte for byte, so DeserializeWBProfileNetwork
			// can read the head of a full profile. The argument is cast with as, so it must be a
			// WBProfile.
			WBProfile p = profile as WBProfile;
			MemoryStream ms = new MemoryStream();

			ms.WriteByte((byte)p.ProfileType);
			WriteString(ms, p.Email);
			WriteString(ms, p.ProfileName);
			ms.Write(BitConverter.GetBytes(p.IdSave), 0, 4);
			// Each count is written ahead of its entries so the reader knows how many to take;
			// each score entry is a key string, a score int and a victory type int.
			ms.Write(BitConverter.GetBytes((int)p.ScoreList.Count), 0, 4);
			foreach(KeyValuePair<string, ScenarioVictory> kV in p.ScoreList)
			{
				WriteScenarioVictory(ms, kV.Key, kV.Value);
			}
			ms.Write(BitConverter.GetBytes((int)p.TutorialsDone.Count), 0, 4);
			for (int i = 0; i < p.TutorialsDone.Count; ++i)
			{
				WriteString(ms, p.TutorialsDone[i]);
			}
			// Only the first byte of the two-byte short is kept, which is the low byte on
			// little-endian machines; the reader takes that one byte as the country, so values 0
			// to 255 survive.
			ms.Write(BitConverter.GetBytes((short)(byte)p.Country), 0, 1);
			// Bit 0 holds Camera3D, bit 1 Popup and bit 2 WidgetTerrain; the reader pulls them
			// back by the same positions.
			bool[] options = { p.Camera3D, p.Popup, p.WidgetTerrain };
			ms.WriteByte(WBCustomTypes.BoolsToByte(options));
			ms.WriteByte(p.Grid);
			ms.WriteByte(p.Objectives);
			ms.Write(BitConverter.GetBytes(p.MusicVolume), 0, 4);
			ms.Write(BitConverter.GetBytes(p.EffectVolume), 0, 4);

			ms.Write(BitConverter.GetBytes(p.Xp), 0, 4);
			ms.Write(BitConverter.GetBytes(p.Grade), 0, 4);

			// The flag takes four bytes, 1 or 0, so the reader can use ToInt32 like the
			// neighbouring fields.
			ms.Write(BitConverter.GetBytes(p.ReviewAsked ? 1 : 0), 0, 4);

			// Each achievement is stored as its enum value and its counter, four bytes each, so n
			// achievements take 4 + 8n bytes including the count.
			ms.Write(BitConverter.GetBytes(p.AchievementsMeters.Count), 0, 4);
			foreach (KeyValuePair<WBProfile.WBAchievementsMeters, int> achievement in p.AchievementsMeters)
			{
				ms.Write(BitConverter.GetBytes((int)achievement.Key), 0, 4);
				ms.Write(BitConverter.GetBytes(achievement.Value), 0, 4);
			}
			return ms.ToArray();
		}

		/// <summary>
		/// Reads the layout written by SerializeWBProfile starting at index. Any exception inside
		/// the try, such as running past the end of an array shorter than this layout, is logged
		/// and swallowed. The profile is then returned with every field read up to that point, and
		/// the rest left as the WBProfile constructor set them.
		/// </summary>
		public static Object DeserializeWBProfile(byte[] bytes, int index)
		{
			// The type byte is read outside the try, so an empty array or an index past its end
			// throws to the caller instead of being logged.
			WBProfile.WBProfileType type = (WBProfile.WBProfileType)bytes[index];
			index++;

			var profile = new WBProfile(type);
            try
			{
                profile.Email = GetString(bytes, ref index);
                profile.ProfileName = GetString(bytes, ref index);
                profile.IdSave = BitConverter.ToInt32(bytes, index);
                index += 4;
                int scoreListLength = BitConverter.ToInt32(bytes, index);
                index += 4;
                for (int i = 0; i < scoreListLength; ++i)
                {
                    ReadScenarioVictory(profile.ScoreList, bytes, ref index);
                }

                int tutorialsDoneLength = BitConverter.ToInt32(bytes, index);
                index += 4;

                for (int i = 0; i < tutorialsDoneLength; ++i)
                {
                    string tuto = GetString(bytes, ref index);
                    profile.TutorialsDone.Add(tuto);
                }

                // One byte, matching the single country byte the writer keeps.
                profile.Country = (int)bytes[index++];

                // ByteToBools always returns eight entries and advances index by one; only the
                // first three are used here.
                bool[] options = WBCustomTypes.ByteToBools(bytes, ref index);
                profile.Camera3D = options[0];
                profile.Popup = options[1];
                profile.WidgetTerrain = options[2];

                profile.Grid = bytes[index++];
                profile.Objectives = bytes[index++];

                profile.MusicVolume = BitConverter.ToInt32(bytes, index);
                index += 4;
                profile.EffectVolume = BitConverter.ToInt32(bytes, index);
                index += 4;

                profile.Xp = BitConverter.ToInt32(bytes, index);
                index += 4;
                profile.Grade = BitConverter.ToInt32(bytes, index);
                index += 4;

                // Any nonzero value reads as true, not only the 1 the writer stores.
                profile.ReviewAsked = BitConverter.ToInt32(bytes, index) != 0;
                index += 4;

                int achievementsCount = BitConverter.ToInt32(bytes, index);
                index += 4;
                for (int i = 0; i < achievementsCount; ++i)
                {
                    int key = BitConverter.ToInt32(bytes, index);
                    index += 4;
                    int value = BitConverter.ToInt32(bytes, index);
                    index += 4;
                    profile.AchievementsMeters.Add((WBProfile.WBAchievementsMeters)key, value);
                }
            }
            catch (IndexOutOfRangeException e)
            {
                // The three handlers log the same text; the general one also catches what the two
                // specific ones miss, such as the ArgumentException that IDictionary.Add raises
                // for a repeated scenario name.
                WBDebug.Log("Profile outdated: " + e.Message);
            }
            catch (ArgumentOutOfRangeException e)
            {
                WBDebug.Log("Profile outdated: " + e.Message);
            }
            catch (Exception e)
            {
                WBDebug.Log("Profile outdated: " + e.Message);
            }
            
            // A WBProfile is returned whether the read completed or stopped partway.
            return profile;
        }

        /// <summary>
        /// An entry is the key string followed by the score and the victory type as four-byte ints;
        /// a key "A1" takes 4 + 4 + 4 + 4 = 16 bytes.
        /// </summary>
        public static void WriteScenarioVictory(MemoryStream ms, string key, ScenarioVictory scenarioVictory)
        {
            WriteString(ms, key);
            ms.Write(BitConverter.GetBytes(scenarioVictory.Score), 0, 4);
            ms.Write(BitConverter.GetBytes((int)scenarioVictory.VictoryType), 0, 4);
        }

        /// <summary>
        /// Reads one entry written by WriteScenarioVictory and adds it under its scenario name,
        /// which is also stored inside the ScenarioVictory. IDictionary.Add rejects a name already
        /// present with ArgumentException.
        /// </summary>
        public static void ReadScenarioVictory(IDictionary<string, ScenarioVictory> destination, byte[] bytes, ref int index)
        {
            string scenarioName = GetString(bytes, ref index);
            int score = BitConverter.ToInt32(bytes, index);
            index += 4;
            int victoryType = BitConverter.ToInt32(bytes, index);
            index += 4;
            ScenarioVictory scenarioVictory = new ScenarioVictory(scenarioName, score, (ScenarioLogic.EndGameType)victoryType);
            destination.Add(scenarioName, scenarioVictory);
        }

        /// <summary>
        /// Convenience overload that starts reading at the first byte.
        /// </summary>
        public static Object DeserializeWBProfile(byte[] bytes)
        {
            return DeserializeWBProfile(bytes, 0);
        }

        /// <summary>
        /// Convenience overload that starts reading at the first byte.
        /// </summary>
        public static object DeserializeWBProfileNetwork(byte[] bytes)
        {
            return DeserializeWBProfileNetwork(bytes, 0);
        }

        /// <summary>
        /// Writes only the identity head of a profile: type byte, email, name and IdSave, in the
        /// same order as the start of the full layout.
        /// </summary>
        public static byte[] SerializeWBProfileNetwork(object profile)
        {
            WBProfile p = profile as WBProfile;
            MemoryStream ms = new MemoryStream();
            ms.WriteByte((byte)p.ProfileType);
            WriteString(ms, p.Email);
            WriteString(ms, p.ProfileName);
            ms.Write(BitConverter.GetBytes(p.IdSave), 0, 4);
            return ms.ToArray();
        }

        /// <summary>
        /// Reads that head and advances past it; unlike the full reader it has no try, so a short
        /// array throws to the caller.
        /// </summary>
        public static Object DeserializeWBProfileNetwork(byte[] bytes, int index)
        {
            WBProfile.WBProfileType type =(WBProfile.WBProfileType) bytes[index];
            index++;

            var profile = new WBProfile(type);
			profile.Email = GetString(bytes, ref index);
			profile.ProfileName = GetString(bytes, ref index);
			profile.IdSave = BitConverter.ToInt32(bytes, index);
            index += 4;
            return profile;
        }

        /// <summary>
        /// Layout: two coordinate bytes, one action-type byte and an actor count shifted by
        /// INT_TO_BYTE. These are followed by four bytes per actor id, one option byte and, for
        /// rotations only, origin and target orientation bytes. A two-actor move takes 2 + 1 + 1 +
        /// 8 + 1 = 13 bytes; a rotation with the same actors takes 15.
        /// </summary>
        public static byte[] SerializeWBAction(Object action)
        {
            WBAction theAction = action as WBAction;
            MemoryStream ms = new MemoryStream();

            // Coordinates
            byte[] coord = SerializeMapCoordinates(theAction.TargetCoordinates);
            ms.Write(coord, 0, coord.Length);

            // The short's first byte is kept, so on little-endian machines only action types 0 to
            // 255 survive.
            ms.Write(BitConverter.GetBytes((short)(int)theAction.ActionType), 0, 1);

            int count = theAction.ActorsList.Count;
            // The count is offset like the other small fields, so 0 to 135 actors fit in the byte;
            // the reader subtracts INT_TO_BYTE.
            ms.WriteByte((byte)(count + INT_TO_BYTE));
            foreach (string excelId in theAction.ActorsList)
            {
                WBCustomTypes.SerializeUnitId(ms, excelId);
            }

            // Option1 is cast to byte first, so only its low eight bits are sent.
            ms.Write(BitConverter.GetBytes((short)(byte)theAction.Option1), 0, 1);

            if (theAction.ActionType == WBActionType.Rotation)
            {
                // The cast requires every action of type Rotation to be a RotationAction; the
                // reader uses the same type check to decide whether two orientation bytes follow.
                RotationAction rotationAction = (RotationAction)theAction;
                ms.WriteByte((byte)rotationAction.ActorsOriginOrientation);
                ms.WriteByte((byte)rotationAction.ActorsTargetOrientation);
            }
            // Under network debugging the payload size is added to a running total kept by
            // NetworkSharedLog.
            if (ApplicationStaticParameters.DEBUG_NETWORK)
            {
				NetworkSharedLog.IncreaseDebugSize(ms.ToArray().Length);
			}
            return ms.ToArray();
        }

        public static Object DeserializeWBAction(byte[] bytes)
        {
            return DeserializeWBAction(bytes, 0);
        }

        /// <summary>
        /// Reads an action written by SerializeWBAction from index and hands the decoded fields to
        /// WBActionFactory. On any exception the error is logged and null is returned, so callers
        /// must check for null.
        /// </summary>
        public static Object DeserializeWBAction(byte[] bytes, int index)
        {
			WBAction wbActionReceive = null;
			try
			{
				// Coordinates come first and move index forward by two before the type byte is
				// read.
				MapCoordinate coord = DeserializeMapCoordinates(bytes, ref index) as MapCoordinate;
				WBActionType actionType = (WBActionType)bytes[index];
				index++;
				// A stored byte of 122 gives 2 actors.
				int countActors = bytes[index]- INT_TO_BYTE;
				index++;
				List<string> listActors = new List<string>();
				for (int i = 0; i < countActors; ++i)
				{

					string excelId = DeserializeUnitId(bytes, ref index);
					
					listActors.Add(excelId);
				}

				// Read as an unsigned byte, so the option comes back in 0 to 255.
				int option1 = bytes[index];
				index++;
				// These messages trace every decoded field through NetworkSharedLog whether or not
				// the debug flag is set.
				NetworkSharedLog.LogMessage("Coord: " + coord);
				NetworkSharedLog.LogMessage("ActionType: " + actionType);
				NetworkSharedLog.LogMessage("Option: " + option1);
				NetworkSharedLog.LogMessage("ExcelIdList: " + listActors.Count);
				foreach (string excelId in listActors)
				{
					NetworkSharedLog.LogMessage("Unit: " + excelId);
				}
				// Non-rotation actions still pass orientations to the factory, as zero.
				MapOrientation origin = 0;
				MapOrientation dest = 0;
				if (actionType == WBActionType.Rotation)
				{
					origin = (MapOrientation)bytes[index];
					index ++;
					dest = (MapOrientation)bytes[index];
					index ++;
				}
				if(actionType == WBActionType.Rotation)
				{
					NetworkSharedLog.LogMessage("origin: " + origin);
					NetworkSharedLog.LogMessage("dest: " + dest);
				}
				wbActionReceive = WBActionFactory.CreateWBAction(actionType, coord, listActors, origin, dest, option1);
			}
			catch (Exception e)
			{
				WBDebug.LogError("Exception in WBShared: " + e.Message);
			}

			return wbActionReceive;

        }

		/// <summary>
		///  String
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		public static byte[] StringToBytes(string s)
		{
			// Copies raw UTF-16 code units, two bytes each in machine order, with no length prefix
			// or terminator; "Hi" becomes four bytes.
			byte[] bytes = new byte[s.Length * sizeof(char)];
			Buffer.BlockCopy(s.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// length counts characters, not bytes, and offset is a byte position; the copy reads
		/// length × 2 bytes starting at offset.
		/// </summary>
		public static string BytesToString(byte[] bytes, int length, int offset)
		{
			char[] chars = new char[length];
			Buffer.BlockCopy(bytes, offset , chars, 0, length * sizeof(char));
			return new string(chars);
		}

		/// <summary>
		/// Writes the character count as a four-byte int followed by the UTF-16 bytes, so "Bob"
		/// takes 4 + 6 = 10 bytes and an empty string takes only its four-byte zero count.
		/// </summary>
		private static void WriteString(MemoryStream ms, string s)
		{
			ms.Write(BitConverter.GetBytes(s.Length), 0, 4);
			byte[] str = StringToBytes(s);
			ms.Write(str, 0, str.Length);
		}

		/// <summary>
		/// Reverse of WriteString: reads the count, decodes that many characters and moves offset
		/// past both, by 4 + 2 × count bytes.
		/// </summary>
		private static string GetString(byte[] bytes, ref int offset)
		{
			int length = BitConverter.ToInt32(bytes, offset);
			offset += 4;
			string str = BytesToString(bytes, length, offset);
			offset += length * sizeof(char);
			return str;
		}

		/// <summary>
		/// For float with max of two digit before coma
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static byte FloatPercentToByte(float value)
		{
			// Scales by 100, rounds and caps at 100, so 0.456 becomes 46 and 1.5 becomes 100.
			// Math.Round sends halves to the even neighbour, so 0.125 gives 12, not 13.
			int converted = Math.Min((int)Math.Round(value * 100), 100);
			return (byte)(converted);
		}

		/// <summary>
		/// Divides one byte by 100, so 46 becomes 0.46; only two decimal places survive the round
		/// trip. Advances index by one.
		/// </summary>
		public static float ByteToFloatPercent(byte[] bytes, ref int index)
		{
			int converted = bytes[index];
			index++;
			float roundToFloat = ((float)converted / 100);
			return roundToFloat;
		}

		/// <summary>
		/// Bit i is set for booleans[i], so {true, false, true} packs to 5; an array of more than
		/// eight flags yields 0.
		/// </summary>
		public static byte BoolsToByte(bool[] booleans)
		{
			int converted = 0;
			if (booleans.Length <= 8)
			{
				for (int i = 0; i < booleans.Length; ++i)
				{
					if (booleans[i])
					{
						converted |= 1 << i;
					}
				}
			}
			return (byte)converted;
		}

		/// <summary>
		/// Always returns eight flags and consumes one byte; 5 gives true, false, true, then five
		/// false.
		/// </summary>
		public static bool[] ByteToBools(byte[] bytes, ref int index)
		{
			bool[] converted = new bool[8];
			int rawValue = bytes[index];
			index++;
			for (int i = 0; i < 8; ++i)
			{
				int pow = 1 << i;
				if ((rawValue & pow) == pow)
				{
					converted[i] = true;
				}
			}
			return converted;
		}

        /// <summary>
        /// Packs an id string into four bytes: a type byte from characters 5 to 7, an index byte
        /// from the number at 2 to 4, and a two-byte number from 11 to 13. The id must be at least
        /// 14 characters with digits in those places, or Substring or Parse throws. Characters 0 to
        /// 1 and 8 to 10 are not stored; DeserializeUnitId rebuilds them as "WB" and "NUM".
        /// </summary>
        public static void SerializeUnitId(MemoryStream ms, string unitExcelId)
        {
            // first substring is the type
            string unitDataType = unitExcelId.Substring(5, 3);
            // Any type text other than GRU or AIU is written as Invalid.
            UnitDataType type = UnitDataType.Invalid;
            switch(unitDataType)
            {
                case "GRU":
                    type = UnitDataType.Ground;
                    break;
                case "AIU":
                    type = UnitDataType.Air;
                    break;
            }
            ms.WriteByte((byte)type);

            // secund substring is the index
            byte index = (byte)int.Parse(unitExcelId.Substring(2, 3));
            ms.WriteByte(index);

            // last part is the number
            ushort num = ushort.Parse(unitExcelId.Substring(11, 3));
            // GetBytes of a ushort yields two bytes, so an id always occupies exactly four bytes
            // in every layout that embeds it.
            ms.Write(BitConverter.GetBytes(num), 0, sizeof(ushort));            
        }

        /// <summary>
        /// Reads the four bytes written by SerializeUnitId and advances index by four. The string
        /// is rebuilt from fixed parts plus both numbers passed through
        /// ScenarioDataHelper.FastConvertNumberToString. It equals the sent id only when that
        /// conversion reproduces the sent digit text.
        /// </summary>
        public static string DeserializeUnitId(byte[] bytes, ref int index)
        {
            UnitDataType type = (UnitDataType)bytes[index];
            index++;

            string stype = null;
            switch (type)
            {
                case UnitDataType.Air:
                    stype = "AIU";
                    break;
                case UnitDataType.Ground:
                    stype = "GRU";
                    break;
                // Invalid, written for unrecognised types, comes back as GRU. A byte outside the
                // three enum values leaves stype null, which concatenates as an empty string.
                case UnitDataType.Invalid:
                    stype = "GRU";
                    break;
            }

            int unitIndex = bytes[index];
            index++;

            string excelID = "WB" + ScenarioDataHelper.FastConvertNumberToString(unitIndex) + stype + "NUM"
				+ ScenarioDataHelper.FastConvertNumberToString((int)BitConverter.ToUInt16(bytes, index));

            index += sizeof(ushort);

            return excelID;
        }

		/// <summary>
		/// Uses .NET BinaryFormatter, so the object graph must be marked serializable. GetBuffer
		/// returns the stream's whole internal array, which can be longer than the bytes written
		/// and holds zeros after the data.
		/// </summary>
		public static byte[] SerializeStandardObject(object objectToSerialize)
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream ms = new MemoryStream();
			formatter.Serialize(ms, objectToSerialize);
			return ms.GetBuffer();
		}

		/// <summary>
		/// The result is cast to T, so a payload holding another type throws InvalidCastException;
		/// the value is then returned boxed as object.
		/// </summary>
		public static object DeserializeStandardObject<T>(byte[] binaryObject)
		{
			T result = default(T);

			BinaryFormatter formatter = new BinaryFormatter();

			MemoryStream ms = new MemoryStream(binaryObject);

			result = (T)formatter.Deserialize(ms);
			return result;
		}


		/// <summary>
		/// Each int is cast to short, keeping only its low 16 bits, so values outside -32768 to
		/// 32767 change; 40000 becomes -25536.
		/// </summary>
		public static void SerializeShortList(MemoryStream ms, List<int> listToSerialize)
		{
			List<short> shortList = new List<short>(listToSerialize.Count);
			foreach (int value in listToSerialize)
			{
				shortList.Add((short)value);
			}
			SerializeShortList(ms, shortList);
		}
		/// <summary>
		/// Layout is a two-byte count then two bytes per value; {3, 7} takes 6 bytes.
		/// </summary>
		public static void SerializeShortList(MemoryStream ms, List<short> listToSerialize)
		{
            ms.Write(BitConverter.GetBytes((short)listToSerialize.Count), 0, sizeof(short));
            foreach (short value in listToSerialize)
			{
				ms.Write(BitConverter.GetBytes((short)value), 0, sizeof(short));
			}
        }

		/// <summary>
		/// Reads a short list and widens each value to int, keeping its sign.
		/// </summary>
		public static List<int> DeserializeShortToIntList(byte[] bytes, ref int index)
		{
			List<short> deserializedList = DeserializeShortToList(bytes, ref index);
			List<int> listToSerialize = new List<int>(deserializedList.Count);
			foreach (short value in deserializedList)
			{
				listToSerialize.Add((int)value);
			}
			return listToSerialize;
		}

		/// <summary>
		/// A count of zero or below yields an empty list, with index moved past the count only.
		/// </summary>
		public static List<short> DeserializeShortToList(byte[] bytes, ref int index)
		{
			int listCount = BitConverter.ToInt16(bytes, index);
			index += sizeof(short);
			List<short> listToSerialize = new List<short>();
			for (int i = 0; i < listCount; i++)
			{
                short value = BitConverter.ToInt16(bytes, index);
				listToSerialize.Add(value);
				index += sizeof(short);
			}
			return listToSerialize;
		}


//#################################################################################################################
//              WBScenarioData  Serialization/Deserialize
//#################################################################################################################



		/// <summary>
		/// Each part of a score, not its total alone, so that the receiver's parts, total and
		/// later points add up as the sender's would.
		/// </summary>
		private static void WriteScore(MemoryStream ms, Score score)
		{
			// A score takes 14 bytes: two Int16 point fields, two floats and an Int16 bonus; the
			// Int16 casts keep only the low 16 bits.
			ms.Write(BitConverter.GetBytes((Int16)score.AllTurnVictoryPoints), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)score.EndTurnVictoryPoints), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes(score.InflictedDamagePoints), 0, sizeof(float));
			ms.Write(BitConverter.GetBytes(score.InflictedDamageRatioValue), 0, sizeof(float));
			ms.Write(BitConverter.GetBytes((Int16)score.Bonus), 0, sizeof(Int16));
		}

		/// <summary>
		/// Fills an existing Score in place rather than creating one, in the field order WriteScore
		/// uses, and advances index by 14.
		/// </summary>
		private static void ReadScore(Score score, byte[] bytes, ref int index)
		{
			score.AllTurnVictoryPoints = BitConverter.ToInt16(bytes, index);
			index += sizeof(Int16);
			score.EndTurnVictoryPoints = BitConverter.ToInt16(bytes, index);
			index += sizeof(Int16);
			score.InflictedDamagePoints = BitConverter.ToSingle(bytes, index);
			index += sizeof(float);
			score.InflictedDamageRatioValue = BitConverter.ToSingle(bytes, index);
			index += sizeof(float);
			score.Bonus = BitConverter.ToInt16(bytes, index);
			index += sizeof(Int16);
		}

		/// <summary>
		/// Writes the scenario in a fixed order: Id, camp and turn bytes, the random seed, five
		/// offset bytes for factions, impulsion, player count and game state, then the ExcelId
		/// string. Next come four unit lists, six short lists, Blue then Red scores and eight Int16
		/// counters. Last are two more unit lists and a Red then Blue block of identically shaped
		/// TBP fields. Unit records vary in length, so the reader must decode each unit fully to
		/// find the next.
		/// </summary>
		public static byte[] SerializeScenarioData(Object scenario)
		{
			ScenarioData scenarioData = (ScenarioData)scenario;
			MemoryStream ms = new MemoryStream();
            // int value
            ms.Write(BitConverter.GetBytes((int)scenarioData.Id), 0, sizeof(int));
            // small data
            ms.WriteByte((byte)(scenarioData.IdCamp + INT_TO_BYTE));
            ms.WriteByte((byte)(scenarioData.CurrentTurn + INT_TO_BYTE));
            // int value
            ms.Write(BitConverter.GetBytes(scenarioData.RandomSeed), 0, sizeof(int));
            // small data
            ms.WriteByte((byte)((int)scenarioData.PlayerFaction + INT_TO_BYTE));
			ms.WriteByte((byte)((int)scenarioData.ActiveFaction + INT_TO_BYTE));
			ms.WriteByte((byte)(scenarioData.CurrentImpulsion + INT_TO_BYTE));
			ms.WriteByte((byte)(scenarioData.PlayerMax + INT_TO_BYTE));
			ms.WriteByte((byte)((int)scenarioData.GameState + INT_TO_BYTE));
			WriteString(ms, scenarioData.ExcelId);

			ms.Write(BitConverter.GetBytes((int)scenarioData.UnitsList.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.UnitsList)
			{
                byte[] unitByte = SerializeUnitData(unit);
                ms.Write(unitByte, 0, unitByte.Length);
            }

			ms.Write(BitConverter.GetBytes((int)scenarioData.UnitsToSpawn.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.UnitsToSpawn)
			{
				byte[] unitByte = SerializeUnitData(unit);
				ms.Write(unitByte, 0, unitByte.Length);
			}

			ms.Write(BitConverter.GetBytes((int)scenarioData.UnitsInReinforcementBox.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.UnitsInReinforcementBox)
			{
				byte[] unitByte = SerializeUnitData(unit);
				ms.Write(unitByte, 0, unitByte.Length);
			}

			ms.Write(BitConverter.GetBytes((int)scenarioData.LostUnits.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.LostUnits)
			{
				byte[] unitByte = SerializeUnitData(unit);
				ms.Write(unitByte, 0, unitByte.Length);
			}

			SerializeShortList(ms, scenarioData.BlueHexagonIndexControledZone);
			SerializeShortList(ms, scenarioData.RedHexagonIndexControledZone);
			SerializeShortList(ms, scenarioData.BluePlayerScoreList);
			SerializeShortList(ms, scenarioData.RedPlayerScoreList);
			SerializeShortList(ms, scenarioData.BlueG1ReplenishmentPoints);
			SerializeShortList(ms, scenarioData.RedG3ReplenishmentPoints);

			// Blue is always written before Red, and the reader fills them in the same order.
			WriteScore(ms, scenarioData.Scores[ScenarioConstants.Faction.Blue]);
			WriteScore(ms, scenarioData.Scores[ScenarioConstants.Faction.Red]);
			// int16 value
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.PreviousBlueControledZoneCount), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.PreviousRedControledZoneCount), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.LostUnitsCountBlue), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.LostUnitsCountRed), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.VictoryPointsLastTurnBlue), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.VictoryPointsLastTurnRed), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.BlueControledZoneCountDifference), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.RedControledZoneCountDifference), 0, sizeof(Int16));

			ms.Write(BitConverter.GetBytes((int)scenarioData.TBPUnitsListToRemove.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.TBPUnitsListToRemove)
			{
                byte[] unitByte = SerializeUnitData(unit);
                ms.Write(unitByte, 0, unitByte.Length);
            }
			ms.Write(BitConverter.GetBytes((int)scenarioData.TBPLostedUnits.Count), 0, sizeof(int));
			foreach (UnitData unit in scenarioData.TBPLostedUnits)
			{
                byte[] unitByte = SerializeUnitData(unit);
                ms.Write(unitByte, 0, unitByte.Length);
            }

			// int16 value
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedControledZoneCountDifference), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedPlayerVictoryPointsLastTurn), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedEnemyVictoryPointsLastTurn), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedUnitCountSupplyHigh), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedUnitCountSupplyMedium), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedUnitCountSupplyLow), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedDiffPoints), 0, sizeof(Int16));
			// small data
			ms.WriteByte((byte)((int)scenarioData.TBPRedVictoryType + INT_TO_BYTE));
			// int16 value
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedPlayerScore), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPRedEnemyScore), 0, sizeof(Int16));
			SerializeShortList(ms, scenarioData.TBPRedReplenishmentByTypePoints);

			// int16 value
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueControledZoneCountDifference), 0, sizeof(Int16));
			// The Blue block repeats the Red block's shape: seven Int16 values, an offset
			// victory-type byte, two Int16 scores and a short list.
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBluePlayerVictoryPointsLastTurn), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueEnemyVictoryPointsLastTurn), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueUnitCountSupplyHigh), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueUnitCountSupplyMedium), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueUnitCountSupplyLow), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueDiffPoints), 0, sizeof(Int16));
			// small data
			ms.WriteByte((byte)((int)scenarioData.TBPBlueVictoryType + INT_TO_BYTE));
			// int16 value
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBluePlayerScore), 0, sizeof(Int16));
			ms.Write(BitConverter.GetBytes((Int16)scenarioData.TBPBlueEnemyScore), 0, sizeof(Int16));
			SerializeShortList(ms, scenarioData.TBPBlueReplenishmentByTypePoints);

			// Under network debugging the final size is logged; ToArray makes a copy each call.
			if (ApplicationStaticParameters.DEBUG_NETWORK)
			{
				NetworkSharedLog.LogMessage("ScenarioData size: " + ms.ToArray().Length);
			}
			return ms.ToArray();
		}

		public static Object DeserializeScenarioData(byte[] bytes)
		{
			return DeserializeScenarioData(bytes, 0);
		}

		/// <summary>
		/// Reads the layout of SerializeScenarioData starting at index. The Id is read while
		/// building the object, outside the try, so an array too short for it throws to the caller.
		/// Any later exception is logged with a reflection dump of the partly filled object, and
		/// that object is still returned.
		/// </summary>
		public static Object DeserializeScenarioData(byte[] bytes, int index)
		{
			ScenarioData scenarioDataReceive = new ScenarioData(BitConverter.ToInt32(bytes, index));
            try
            {
                index += 4;
                // Subtracts the offset the writer added; a stored 123 gives camp 3.
                scenarioDataReceive.IdCamp = bytes[index] - INT_TO_BYTE;
                index++;
                scenarioDataReceive.CurrentTurn = bytes[index] - INT_TO_BYTE;
                index++;
                scenarioDataReceive.RandomSeed = BitConverter.ToInt32(bytes, index);
                index += 4;

                scenarioDataReceive.PlayerFaction = (ScenarioConstants.Faction)(bytes[index] - INT_TO_BYTE);
                index++;
                scenarioDataReceive.ActiveFaction = (ScenarioConstants.Faction)(bytes[index] - INT_TO_BYTE);
                index++;
                scenarioDataReceive.CurrentImpulsion = bytes[index] - INT_TO_BYTE;
                index++;
                scenarioDataReceive.PlayerMax = bytes[index] - INT_TO_BYTE;
                index++;
                scenarioDataReceive.GameState = (ScenarioConstants.GameStates)(bytes[index] - INT_TO_BYTE);
                index++;

                scenarioDataReceive.ExcelId = GetString(bytes, ref index);
                int unitsListCount = BitConverter.ToInt32(bytes, index);
                index += 4;
                // Each unit list is replaced with a new one before filling, so the result holds
                // only the units decoded here.
                scenarioDataReceive.UnitsList = new List<UnitData>();
                for (int i = 0; i < unitsListCount; i++)
                {
                    UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
                    scenarioDataReceive.UnitsList.Add(unit);
                }

                unitsListCount = BitConverter.ToInt32(bytes, index);
                index += 4;
                scenarioDataReceive.UnitsToSpawn = new List<UnitData>();
                for (int i = 0; i < unitsListCount; i++)
                {
                    UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
                    scenarioDataReceive.UnitsToSpawn.Add(unit);
                }

                unitsListCount = BitConverter.ToInt32(bytes, index);
                index += 4;
                scenarioDataReceive.UnitsInReinforcementBox = new List<UnitData>();
                for (int i = 0; i < unitsListCount; i++)
                {
                    UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
                    scenarioDataReceive.UnitsInReinforcementBox.Add(unit);
                }

                unitsListCount = BitConverter.ToInt32(bytes, index);
                index += 4;
                scenarioDataReceive.LostUnits = new List<UnitData>();
                for (int i = 0; i < unitsListCount; i++)
                {
                    UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
                    scenarioDataReceive.LostUnits.Add(unit);
                }

                // Each short list comes back widened to int; values stored as Int16 keep their
                // sign.
                scenarioDataReceive.BlueHexagonIndexControledZone = DeserializeShortToIntList(bytes, ref index);
                scenarioDataReceive.RedHexagonIndexControledZone = DeserializeShortToIntList(bytes, ref index);
                scenarioDataReceive.BluePlayerScoreList = DeserializeShortToIntList(bytes, ref index);
                scenarioDataReceive.RedPlayerScoreList = DeserializeShortToIntList(bytes, ref index);
                scenarioDataReceive.BlueG1ReplenishmentPoints = DeserializeShortToIntList(bytes, ref index);
                scenarioDataReceive.RedG3ReplenishmentPoints = DeserializeShortToIntList(bytes, ref index);

                // ReadScore writes into the Score objects already held in Scores, so both faction
                // entries must exist in a freshly constructed ScenarioData.
                ReadScore(scenarioDataReceive.Scores[ScenarioConstants.Faction.Blue], bytes, ref index);
                ReadScore(scenarioDataReceive.Scores[ScenarioConstants.Faction.Red], bytes, ref index);
                scenarioDataReceive.PreviousBlueControledZoneCount = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.PreviousRedControledZoneCount = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.LostUnitsCountBlue = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.LostUnitsCountRed = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.VictoryPointsLastTurnBlue = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.VictoryPointsLastTurnRed = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.BlueControledZoneCountDifference = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);
                scenarioDataReceive.RedControledZoneCountDifference = BitConverter.ToInt16(bytes, index);
                index += sizeof(Int16);


				// From here the TBP fields follow in the writer's order: two unit lists, then the
				// Red block and the Blue block.
				unitsListCount = BitConverter.ToInt32(bytes, index);
					index += 4;
					scenarioDataReceive.TBPUnitsListToRemove = new List<UnitData>();
					for (int i = 0; i < unitsListCount; i++)
					{
						UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
						scenarioDataReceive.TBPUnitsListToRemove.Add(unit);
					}

					unitsListCount = BitConverter.ToInt32(bytes, index);
					index += 4;
					scenarioDataReceive.TBPLostedUnits = new List<UnitData>();
					for (int i = 0; i < unitsListCount; i++)
					{
						UnitData unit = (UnitData)DeserializeUnitData(bytes, ref index);
						scenarioDataReceive.TBPLostedUnits.Add(unit);
					}

					scenarioDataReceive.TBPRedControledZoneCountDifference = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedPlayerVictoryPointsLastTurn = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedEnemyVictoryPointsLastTurn = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedUnitCountSupplyHigh = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedUnitCountSupplyMedium = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedUnitCountSupplyLow = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedDiffPoints = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					// The victory type is a single offset byte between Int16 fields, so index
					// moves by one here.
					scenarioDataReceive.TBPRedVictoryType = (ScenarioLogic.EndGameType)(bytes[index] - INT_TO_BYTE);
					index += 1;
					scenarioDataReceive.TBPRedPlayerScore = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedEnemyScore = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPRedReplenishmentByTypePoints = DeserializeShortToIntList(bytes, ref index);

					scenarioDataReceive.TBPBlueControledZoneCountDifference = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBluePlayerVictoryPointsLastTurn = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueEnemyVictoryPointsLastTurn = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueUnitCountSupplyHigh = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueUnitCountSupplyMedium = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueUnitCountSupplyLow = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueDiffPoints = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueVictoryType = (ScenarioLogic.EndGameType)(bytes[index] - INT_TO_BYTE);
					index += 1;
					scenarioDataReceive.TBPBluePlayerScore = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueEnemyScore = BitConverter.ToInt16(bytes, index);
					index += sizeof(Int16);
					scenarioDataReceive.TBPBlueReplenishmentByTypePoints = DeserializeShortToIntList(bytes, ref index);
			}
            catch (Exception e)
			{
				WBDebug.LogError("Exception in WBShared: " + e.Message);
				WBDebug.Log("Object: " + DisplayObjectInfo(scenarioDataReceive));
			}

			return scenarioDataReceive;

		}

		/// <summary>
		/// Builds a text dump of an object's public fields and public properties through
		/// reflection, one "name = value" line each, or "None" when a group is empty. GetType is
		/// called on o, so it must not be null.
		/// </summary>
		public static string DisplayObjectInfo(object o)
		{
			StringBuilder sb = new StringBuilder();
			Type t = o.GetType();
			sb.Append("Type: " + t.Name);
			sb.Append("\r\n\r\nFields:");
			System.Reflection.FieldInfo[] fi = t.GetFields();
			if (fi.Length > 0)
				foreach (System.Reflection.FieldInfo f in fi)
					sb.Append("\r\n " + f.ToString() + " = " + f.GetValue(o));
			else
				sb.Append("\r\n" + " None");
			sb.Append("\r\n\r\nProperties:");
			System.Reflection.PropertyInfo[] pi = t.GetProperties();
			if (pi.Length > 0)
				foreach (System.Reflection.PropertyInfo p in pi)
					sb.Append("\r\n " + p.ToString() + " = " + p.GetValue(o, null));
			else
				sb.Append("\r\n" + " None");
			return sb.ToString();
		}

        //#################################################################################################################
        //              UnitData Serialization/Deserialize
        //#################################################################################################################
        public static byte[] SerializeUnitData(Object unit)
        {
            // Layout: x and y as offset bytes, the reinforcement-zone count, each zone char as a
            // one-character string, five enum bytes, TurnInfo and UnitInfo as four-byte ints, and
            // the four-byte unit id. A unit with two zones takes 2 + 4 + 12 + 5 + 8 + 4 = 35
            // bytes, or 23 + 6n in general.
            UnitData unitData = unit as UnitData;
            MemoryStream ms = new MemoryStream();

            ms.WriteByte((byte)(unitData.Coordinates.m_x + INT_TO_BYTE));
            ms.WriteByte((byte)(unitData.Coordinates.m_y + INT_TO_BYTE));
            ms.Write(BitConverter.GetBytes(unitData.PossibleReinforcementZones.Count), 0, sizeof(int));
            foreach (char j in unitData.PossibleReinforcementZones)
            {
                // Storing each char through WriteString costs six bytes: a four-byte count of 1
                // and two bytes of character.
                WriteString(ms, j.ToString());
            }
            // These enum values are cast straight to one byte with no offset, so only values 0 to
            // 255 round-trip.
            ms.WriteByte((byte)(int)unitData.UnitState);
            ms.WriteByte((byte)(int)unitData.SupplyLevel);
            ms.WriteByte((byte)(int)unitData.Status);
            ms.WriteByte((byte)(int)unitData.NextImpulsionVisibility);
            ms.WriteByte((byte)(int)unitData.Orientation);

            ms.Write(BitConverter.GetBytes((int)unitData.TurnInfo), 0, sizeof(int));
            ms.Write(BitConverter.GetBytes((int)unitData.UnitInfo), 0, sizeof(int));
            SerializeUnitId(ms, unitData.ExcelId);

            return ms.ToArray();
        }

        /// <summary>
        /// Wrapper for a buffer that holds a single unit at its start.
        /// </summary>
        public static Object DeserializeUnitData(byte[] bytes)
        {
            int index = 0;
            return DeserializeUnitData(bytes, ref index);
        }
        /// <summary>
        /// Reads one unit written by SerializeUnitData and leaves index just past it, which the
        /// scenario reader relies on to walk its unit lists. There is no try here, so failures pass
        /// up to the caller.
        /// </summary>
        public static Object DeserializeUnitData(byte[] bytes, ref int index)
        {
            UnitData unitData = new UnitData();
            unitData.Coordinates = new MapCoordinate();
            unitData.Coordinates.m_x = bytes[index] - INT_TO_BYTE;
            index += 1;
            unitData.Coordinates.m_y = bytes[index] - INT_TO_BYTE; 
			index += 1;
            int lenght = BitConverter.ToInt32(bytes, index);
            index += 4;
            unitData.PossibleReinforcementZones = new List<char>();
            for (int i = 0; i < lenght; i++)
            {
                // Only the first character of each stored string is kept, matching the
                // one-character strings the writer sends.
                char value = GetString(bytes, ref index)[0];
                unitData.PossibleReinforcementZones.Add(value);
            }
            unitData.UnitState = (ScenarioConstants.UnitState)(int) bytes[index];
            index += 1;
            unitData.SupplyLevel = (ScenarioConstants.SupplyLevel)(int)bytes[index];
            index += 1;
            unitData.Status = (ScenarioConstants.UnitStatus)(int)bytes[index];
            index += 1;
            unitData.NextImpulsionVisibility = (StackVisibility)(int)bytes[index];
            index += 1;
            unitData.Orientation = (MapOrientation)(int)bytes[index];
            index += 1;
            unitData.TurnInfo = (int)BitConverter.ToInt32(bytes, index);
            index += 4;
            unitData.UnitInfo = (int)BitConverter.ToInt32(bytes, index);
            index += 4;
            unitData.ExcelId = DeserializeUnitId(bytes, ref index);
            return unitData;
        }

        //#################################################################################################################
        //              MapCoordinates Serialization/Deserialize
        //#################################################################################################################
        public static byte[] SerializeMapCoordinates(Object coordinates)
        {
            // Two bytes, x then y, each shifted by INT_TO_BYTE; a coordinate (-3, 10) becomes 117
            // and 130.
            MapCoordinate mapCoordinates = coordinates as MapCoordinate;
            MemoryStream ms = new MemoryStream();
            ms.WriteByte((byte)(mapCoordinates.m_x + INT_TO_BYTE));
            ms.WriteByte((byte)(mapCoordinates.m_y + INT_TO_BYTE));
            return ms.ToArray();
        }

        // Usable for one coord
        public static Object DeserializeMapCoordinates(byte[] bytes)
        {
            int index = 0;
            return DeserializeMapCoordinates(bytes, ref index);
        }

		// For embedded coord
		public static Object DeserializeMapCoordinates(byte[] bytes, ref int index)
		{
			// Reads two bytes and advances index by two; 117 and 130 give back (-3, 10).
			// Coordinates outside -120 to 135 do not survive the byte cast.
			MapCoordinate mapCoordinates = new MapCoordinate();
			mapCoordinates.m_x = bytes[index] - INT_TO_BYTE;
			index += 1;
			mapCoordinates.m_y = bytes[index] - INT_TO_BYTE;
			index += 1;
			return mapCoordinates;
		}

        /// <summary>
        /// Byte values written by SerializeUnitId for the type part of an id and mapped back to
        /// text by DeserializeUnitId.
        /// </summary>
        private enum UnitDataType : byte
        {
            Invalid = 0,
            Ground = 1,
            Air = 2
        }

		/// <summary>
		/// Added before storing a small int in one byte and subtracted on reading, so a value v is
		/// stored as v + 120 and only -120 to 135 round-trip; writer and reader must use the same
		/// value.
		/// </summary>
		private static int INT_TO_BYTE = 120;
	}
}
