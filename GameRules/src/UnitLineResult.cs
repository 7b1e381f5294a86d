/*
 * Holds one row of unit values as public mutable fields, all set together by a single constructor.
 */
using static GameRules.WBString;

namespace GameRules
{
    public class UnitLineResult
    {
		/// <summary>
		/// Has no constructor argument; every new row starts at false.
		/// </summary>
		public bool Checked;
        public string Name;
        public string TitleStackExcelID;
		public string FlagStack;
        public bool ThisIsAnAttackerUnit;
        public int PV;
        public int Fat;
        public int Sta;
        public int Att;
        public int Def;
        public UnitLineResultKeyword Keyword;
        public bool IsUnitExhausted;

        /// <summary>
        /// Copies each argument into the field of the same name, and the exhausted flag comes from
        /// isUnitExhausted, with no checks on any value.
        /// </summary>
        public UnitLineResult( string Name_val, string TitleStackExcelID_val, string FlagStack_val, bool ThisIsAnAttackerUnit_val, int PV_val, int Fat_val, int Sta_val, int Att_val, int Def_val, UnitLineResultKeyword Keyword_val, bool isUnitExhausted )
        {
			Checked = false;
            Name = Name_val;
            TitleStackExcelID = TitleStackExcelID_val;
			FlagStack = FlagStack_val;
            ThisIsAnAttackerUnit = ThisIsAnAttackerUnit_val;
            PV = PV_val;
            Fat = Fat_val;
            Sta = Sta_val;
            Att = Att_val;
            Def = Def_val;
            Keyword = Keyword_val;
            IsUnitExhausted = isUnitExhausted;
        }

    }

}
