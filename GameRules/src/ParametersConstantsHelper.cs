/*
 * Static lookup tables that turn terrain, infrastructure and separator types, combat ratio strings
 * and integer table indexes into GRUNUM, MCTNUM or SCTBOT column values and into fixed string
 * identifiers. Callers index them directly, so any key outside a table's set throws
 * KeyNotFoundException instead of falling back. The tables are public mutable static fields, so an
 * entry changed at run time affects every later lookup.
 */
using System.Collections.Generic;

namespace GameRules
{
	public static class ParametersConstantsHelper
	{
		/// <summary>
		/// Movement-point column for each of the eleven terrain types; the infrastructure and
		/// separator tables below continue the same GRUNUM column series after these eleven
		/// entries.
		/// </summary>
		public static Dictionary<TerrainTypes, GRUNUM> TerrainCostColumns = new Dictionary<TerrainTypes, GRUNUM>()
		{
			{ TerrainTypes.terrain1, GRUNUM.e_MovPointsTerrain1068 },
			{ TerrainTypes.terrain2, GRUNUM.e_MovPointsTerrain2069 },
			{ TerrainTypes.terrain3, GRUNUM.e_MovPointsTerrain3070 },
			{ TerrainTypes.terrain4, GRUNUM.e_MovPointsTerrain4071 },
			{ TerrainTypes.terrain5, GRUNUM.e_MovPointsTerrain5072 },
			{ TerrainTypes.terrain6, GRUNUM.e_MovPointsTerrain6073 },
			{ TerrainTypes.terrain7, GRUNUM.e_MovPointsTerrain7074 },
			{ TerrainTypes.terrain8, GRUNUM.e_MovPointsTerrain8075 },
			{ TerrainTypes.terrain9, GRUNUM.e_MovPointsTerrain9076 },
			{ TerrainTypes.terrain10, GRUNUM.e_MovPointsTerrain10077 },
			{ TerrainTypes.terrain11, GRUNUM.e_MovPointsTerrain11078 }
		};

		/// <summary>
		/// Defence-modifier column for each terrain type, one column per terrain in the same order
		/// as the cost columns.
		/// </summary>
		public static Dictionary<TerrainTypes, GRUNUM> TerrainDefColumns = new Dictionary<TerrainTypes, GRUNUM>()
		{
			{ TerrainTypes.terrain1, GRUNUM.e_DefModifierTer01100 },
			{ TerrainTypes.terrain2, GRUNUM.e_DefModifierTer02101 },
			{ TerrainTypes.terrain3, GRUNUM.e_DefModifierTer03102 },
			{ TerrainTypes.terrain4, GRUNUM.e_DefModifierTer04103 },
			{ TerrainTypes.terrain5, GRUNUM.e_DefModifierTer05104 },
			{ TerrainTypes.terrain6, GRUNUM.e_DefModifierTer06105 },
			{ TerrainTypes.terrain7, GRUNUM.e_DefModifierTer07106 },
			{ TerrainTypes.terrain8, GRUNUM.e_DefModifierTer08107 },
			{ TerrainTypes.terrain9, GRUNUM.e_DefModifierTer09108 },
			{ TerrainTypes.terrain10, GRUNUM.e_DefModifierTer10109 },
			{ TerrainTypes.terrain11, GRUNUM.e_DefModifierTer11110 }
		};

		/// <summary>
		/// Forward map from terrain type to its string identifier; EndingExcelIdToTerrain below is
		/// its exact inverse, so the two must be edited together or a round trip fails on the new
		/// entry.
		/// </summary>
		public static Dictionary<TerrainTypes, string> TerrainEndingExcelId = new Dictionary<TerrainTypes, string>()
		{
			{ TerrainTypes.terrain1, "TERTER001" },
			{ TerrainTypes.terrain2, "TERTER002" },
			{ TerrainTypes.terrain3, "TERTER003" },
			{ TerrainTypes.terrain4, "TERTER004" },
			{ TerrainTypes.terrain5, "TERTER005" },
			{ TerrainTypes.terrain6, "TERTER006" },
			{ TerrainTypes.terrain7, "TERTER007" },
			{ TerrainTypes.terrain8, "TERTER008" },
			{ TerrainTypes.terrain9, "TERTER009" },
			{ TerrainTypes.terrain10, "TERTER010" },
			{ TerrainTypes.terrain11, "TERTER011" }
		};

		/// <summary>
		/// Reverse of TerrainEndingExcelId; only the eleven terrain identifiers are present, so the
		/// infrastructure and separator identifiers do not map back to a type here.
		/// </summary>
		public static Dictionary<string, TerrainTypes> EndingExcelIdToTerrain = new Dictionary<string, TerrainTypes>()
		{
			{ "TERTER001", TerrainTypes.terrain1 },
			{ "TERTER002", TerrainTypes.terrain2 },
			{ "TERTER003", TerrainTypes.terrain3 },
			{ "TERTER004", TerrainTypes.terrain4 },
			{ "TERTER005", TerrainTypes.terrain5 },
			{ "TERTER006", TerrainTypes.terrain6 },
			{ "TERTER007", TerrainTypes.terrain7  },
			{ "TERTER008", TerrainTypes.terrain8 },
			{ "TERTER009", TerrainTypes.terrain9 },
			{ "TERTER010", TerrainTypes.terrain10 },
			{ "TERTER011", TerrainTypes.terrain11 }
		};

		/// <summary>
		/// Ambush identifier per terrain type, numbered 001 to 011 in terrain order.
		/// </summary>
		public static Dictionary<TerrainTypes, string> TerrainAmbushEndingExcelId = new Dictionary<TerrainTypes, string>()
		{
			{ TerrainTypes.terrain1, "AMCABT001" },
			{ TerrainTypes.terrain2, "AMCABT002" },
			{ TerrainTypes.terrain3, "AMCABT003" },
			{ TerrainTypes.terrain4, "AMCABT004" },
			{ TerrainTypes.terrain5, "AMCABT005" },
			{ TerrainTypes.terrain6, "AMCABT006" },
			{ TerrainTypes.terrain7, "AMCABT007" },
			{ TerrainTypes.terrain8, "AMCABT008" },
			{ TerrainTypes.terrain9, "AMCABT009" },
			{ TerrainTypes.terrain10, "AMCABT010" },
			{ TerrainTypes.terrain11, "AMCABT011" }
		};

		/// <summary>
		/// Infrastructure movement costs take the GRUNUM columns that follow terrain 11 in the same
		/// movement-point series.
		/// </summary>
		public static Dictionary<InfrastructureTypes, GRUNUM> InfrastructureCostColumns = new Dictionary<InfrastructureTypes, GRUNUM>()
		{
			{ InfrastructureTypes.infra1, GRUNUM.e_MovPointsTerrain12079 },
			{ InfrastructureTypes.infra2, GRUNUM.e_MovPointsTerrain13080 },
			{ InfrastructureTypes.infra3, GRUNUM.e_MovPointsTerrain14081 },
			{ InfrastructureTypes.infra4, GRUNUM.e_MovPointsTerrain15082 }
		};

		/// <summary>
		/// Infrastructure identifiers continue the terrain numbering at 012 to 015, so this range
		/// must not be reused by a new terrain type.
		/// </summary>
		public static Dictionary<InfrastructureTypes, string> InfrastructureEndingExcelId = new Dictionary<InfrastructureTypes, string>()
		{
			{ InfrastructureTypes.infra1, "TERTER012" },
			{ InfrastructureTypes.infra2, "TERTER013" },
			{ InfrastructureTypes.infra3, "TERTER014" },
			{ InfrastructureTypes.infra4, "TERTER015" }
		};

		/// <summary>
		/// Separator movement costs take the next four movement-point columns after infrastructure.
		/// </summary>
		public static Dictionary<SeparatorTypes, GRUNUM> SeparatorCostColumns = new Dictionary<SeparatorTypes, GRUNUM>()
		{
			{ SeparatorTypes.separator1, GRUNUM.e_MovPointsTerrain16083 },
			{ SeparatorTypes.separator2, GRUNUM.e_MovPointsTerrain17084 },
			{ SeparatorTypes.separator3, GRUNUM.e_MovPointsTerrain18085 },
			{ SeparatorTypes.separator4, GRUNUM.e_MovPointsTerrain19086 }
		};

		/// <summary>
		/// Separator identifiers continue at 016 to 019, right after the infrastructure range.
		/// </summary>
		public static Dictionary<SeparatorTypes, string> SeparatorEndingExcelId = new Dictionary<SeparatorTypes, string>()
		{
			{ SeparatorTypes.separator1, "TERTER016" },
			{ SeparatorTypes.separator2, "TERTER017" },
			{ SeparatorTypes.separator3, "TERTER018" },
			{ SeparatorTypes.separator4, "TERTER019" }
		};

		/// <summary>
		/// Keys are ratio strings from "1:5" to "6:1" in ten steps; the caller must format the
		/// ratio exactly like this, because any other value, e.g. "7:1" or "1:6", is not a key.
		/// </summary>
		public static Dictionary<string, string> ArmouredCombatEndingExcelId = new Dictionary<string, string>()
		{
			{ "1:5", "ACTATD001" },
			{ "1:4", "ACTATD002" },
			{ "1:3", "ACTATD003" },
			{ "1:2", "ACTATD004" },
			{ "1:1", "ACTATD005" },
			{ "2:1", "ACTATD006" },
			{ "3:1", "ACTATD007" },
			{ "4:1", "ACTATD008" },
			{ "5:1", "ACTATD009" },
			{ "6:1", "ACTATD010" }
		};

		/// <summary>
		/// Covers "1:6" to "5:1", a different range from the armoured table, so a ratio valid for
		/// one table may fail in the other. The trailing comma after the last entry is allowed by
		/// the C# initializer syntax.
		/// </summary>
		public static Dictionary<string, string> SupportCombatEndingExcelId = new Dictionary<string, string>()
		{
			{ "1:6", "SCTGRS001" },
			{ "1:5", "SCTGRS002" },
			{ "1:4", "SCTGRS003" },
			{ "1:3", "SCTGRS004" },
			{ "1:2", "SCTGRS005" },
			{ "1:1", "SCTGRS006" },
			{ "2:1", "SCTGRS007" },
			{ "3:1", "SCTGRS008" },
			{ "4:1", "SCTGRS009" },
			{ "5:1", "SCTGRS010" },
		};

		/// <summary>
		/// Integer keys run from -2 to 15 (18 entries), mapped in order to identifiers 001 to 018;
		/// e.g. key 0 gives the third identifier.
		/// </summary>
		public static Dictionary<int, string> MainCombatEndingExcelId = new Dictionary<int, string>()
		{
			{ -2, "MCTNUM001"  },
			{ -1, "MCTNUM002"  },
			{ 0,  "MCTNUM003"  },
			{ 1,  "MCTNUM004"  },
			{ 2,  "MCTNUM005"  },
			{ 3,  "MCTNUM006"  },
			{ 4,  "MCTNUM007"  },
			{ 5,  "MCTNUM008"  },
			{ 6,  "MCTNUM009"  },
			{ 7,  "MCTNUM010"  },
			{ 8,  "MCTNUM011"  },
			{ 9,  "MCTNUM012"  },
			{ 10, "MCTNUM013" },
			{ 11, "MCTNUM014" },
			{ 12, "MCTNUM015" },
			{ 13, "MCTNUM016" },
			{ 14, "MCTNUM017" },
			{ 15, "MCTNUM018" }
		};

		/// <summary>
		/// Keys 1 to 12 only; zero or negative values are not present.
		/// </summary>
		public static Dictionary<int, string> MainBombingEndingExcelId = new Dictionary<int, string>()
		{
			{  1, "SCTBOT001"},
			{  2, "SCTBOT002"},
			{  3, "SCTBOT003"},
			{  4, "SCTBOT004"},
			{  5, "SCTBOT005"},
			{  6, "SCTBOT006"},
			{  7, "SCTBOT007"},
			{  8, "SCTBOT008"},
			{  9, "SCTBOT009"},
			{ 10, "SCTBOT010" },
			{ 11, "SCTBOT011" },
			{ 12, "SCTBOT012" }
		};

		/// <summary>
		/// Keys 1 to 10, each mapped to the identifier with the same number.
		/// </summary>
		public static Dictionary<int,string> BombingStepExcelId = new Dictionary<int, string>()
		{
			{  1, "SCTBOS001"},
			{  2, "SCTBOS002"},
			{  3, "SCTBOS003"},
			{  4, "SCTBOS004"},
			{  5, "SCTBOS005"},
			{  6, "SCTBOS006"},
			{  7, "SCTBOS007"},
			{  8, "SCTBOS008"},
			{  9, "SCTBOS009"},
			{ 10, "SCTBOS010"}
		};

        /// <summary>
        /// Same key range as MainCombatEndingExcelId, -2 to 15, with 18 entries in order.
        /// </summary>
        public static Dictionary<int, string> AirUnitCombatExcelId = new Dictionary<int, string>()
        {
            {  -2, "AACLAP001"},
            {  -1, "AACLAP002"},
            {  0, "AACLAP003"},
            {  1, "AACLAP004"},
            {  2, "AACLAP005"},
            {  3, "AACLAP006"},
            {  4, "AACLAP007"},
            {  5, "AACLAP008"},
            {  6, "AACLAP009"},
            {  7, "AACLAP010"},
            {  8, "AACLAP011"},
            {  9, "AACLAP012"},
            { 10, "AACLAP013" },
            { 11, "AACLAP014" },
            { 12, "AACLAP015" },
            { 13, "AACLAP016" },
            { 14, "AACLAP017" },
            { 15, "AACLAP018" }
        };

        /// <summary>
        /// The four main-table maps share the ratio keys "1:3" to "8:1"; for each ratio the column
        /// numbers interleave attacker loss, attacker retreat, defender loss, defender retreat,
        /// e.g. "2:1" gives columns 013, 014, 015 and 016 across the four tables.
        /// </summary>
        public static Dictionary<string, MCTNUM> MainCombatTableColumnAttPVLost = new Dictionary<string, MCTNUM>()
		{
			{ "1:3", MCTNUM.e_13pvLostAtt001 },
			{ "1:2", MCTNUM.e_12pvLostAtt005 },
			{ "1:1", MCTNUM.e_11pvLostAtt009 },
			{ "2:1", MCTNUM.e_21pvLostAtt013 },
			{ "3:1", MCTNUM.e_31pvLostAtt017 },
			{ "4:1", MCTNUM.e_41pvLostAtt021 },
			{ "5:1", MCTNUM.e_51pvLostAtt025 },
			{ "6:1", MCTNUM.e_61pvLostAtt029 },
			{ "7:1", MCTNUM.e_71pvLostAtt033 },
			{ "8:1", MCTNUM.e_81pvLostAtt037 }
		};
		/// <summary>
		/// Attacker retreat column per ratio, the second of each group of four.
		/// </summary>
		public static Dictionary<string, MCTNUM> MainCombatTableColumnAttRetreat = new Dictionary<string, MCTNUM>()
		{
			{ "1:3", MCTNUM.e_13retreatAtt002 },
			{ "1:2", MCTNUM.e_12retreatAtt006 },
			{ "1:1", MCTNUM.e_11retreatAtt010 },
			{ "2:1", MCTNUM.e_21retreatAtt014 },
			{ "3:1", MCTNUM.e_31retreatAtt018 },
			{ "4:1", MCTNUM.e_41retreatAtt022 },
			{ "5:1", MCTNUM.e_51retreatAtt026 },
			{ "6:1", MCTNUM.e_61retreatAtt030 },
			{ "7:1", MCTNUM.e_71retreatAtt034 },
			{ "8:1", MCTNUM.e_81retreatAtt038 }
		};
		/// <summary>
		/// Defender loss column per ratio, the third of each group of four.
		/// </summary>
		public static Dictionary<string, MCTNUM> MainCombatTableColumnDefPVLost = new Dictionary<string, MCTNUM>()
		{
			{ "1:3", MCTNUM.e_13pvLostDef003 },
			{ "1:2", MCTNUM.e_12pvLostDef007 },
			{ "1:1", MCTNUM.e_11pvLostDef011 },
			{ "2:1", MCTNUM.e_21pvLostDef015 },
			{ "3:1", MCTNUM.e_31pvLostDef019 },
			{ "4:1", MCTNUM.e_41pvLostDef023 },
			{ "5:1", MCTNUM.e_51pvLostDef027 },
			{ "6:1", MCTNUM.e_61pvLostDef031 },
			{ "7:1", MCTNUM.e_71pvLostDef035 },
			{ "8:1", MCTNUM.e_81pvLostDef039 }
		};
		/// <summary>
		/// Defender retreat column per ratio, the last of each group of four.
		/// </summary>
		public static Dictionary<string, MCTNUM> MainCombatTableColumnDefRetreat = new Dictionary<string, MCTNUM>()
		{
			{ "1:3", MCTNUM.e_13retreatDef004 },
			{ "1:2", MCTNUM.e_12retreatDef008 },
			{ "1:1", MCTNUM.e_11retreatDef012 },
			{ "2:1", MCTNUM.e_21retreatDef016 },
			{ "3:1", MCTNUM.e_31retreatDef020 },
			{ "4:1", MCTNUM.e_41retreatDef024 },
			{ "5:1", MCTNUM.e_51retreatDef028 },
			{ "6:1", MCTNUM.e_61retreatDef032 },
			{ "7:1", MCTNUM.e_71retreatDef036 },
			{ "8:1", MCTNUM.e_81retreatDef040 }
		};

        /// <summary>
        /// Step numbers 1 to 10 map to the matching SCTBOT column; the key numbers follow
        /// BombingStepExcelId.
        /// </summary>
        public static Dictionary<int, SCTBOT> MainBombingTableColumnDefPVLost = new Dictionary<int, SCTBOT>()
        {
            { 1, SCTBOT.e_BomStep1001 },
            { 2, SCTBOT.e_BomStep2002 },
            { 3, SCTBOT.e_BomStep3003 },
            { 4, SCTBOT.e_BomStep4004 },
            { 5, SCTBOT.e_BomStep5005 },
            { 6, SCTBOT.e_BomStep6006 },
            { 7, SCTBOT.e_BomStep7007 },
            { 8, SCTBOT.e_BomStep8008 },
            { 9, SCTBOT.e_BomStep9009 },
            { 10, SCTBOT.e_BomStep10010 }
        };



    }

   

   
}
