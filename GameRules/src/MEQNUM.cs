/*
 * Names 68 contiguous zero-based positions for MEQNUM, from 0 to 67. Several groups recur in it: a
 * run of metric sizes, a matching run of "Us" sizes, text fields for crew and armament, and effect
 * and sound file names with their delays. Blank entries fill the gaps between the groups.
 */
namespace GameRules
{
    public enum MEQNUM
    {
        e_BlueOrRedForces001 = 0,
        e_Group002 = 1,
        /// <summary>
        /// In this enum the trailing digits of a name do not equal its value. Here the suffix is
        /// 006 but the value is 2, and suffixes 003 to 005 and 011 never appear. Index by the enum
        /// value, not by the suffix.
        /// </summary>
        e_2dProfileHorOrVer006 = 2,
        e_2dProfileFileNameHorizontal007 = 3,
        e_2dProfileFileNameVetical008 = 4,
        e_AntiAirFx009 = 5,
        e_3dGraphAsset010 = 6,
        e_YearOfCommissionning012 = 7,
        e_WeightTons013 = 8,
        e_LengthMeters014 = 9,
        e_WidthMeters015 = 10,
        e_HeightMeters016 = 11,
        e_MaxSpeedKmh017 = 12,
        e_OperationalRangeKm018 = 13,
        e_MaxRangeKm019 = 14,
        e_ServiceCeilingMeters020 = 15,
        e_RateOfClimbMeterssecond021 = 16,
        e_WingspanMeters022 = 17,
        /// <summary>
        /// Positions 18 to 22 are named blanks, and their numbers run in their own series, separate
        /// from the value.
        /// </summary>
        e_Blank62 = 18,
        e_Blank63 = 19,
        e_Blank64 = 20,
        e_Blank65 = 21,
        e_Blank66 = 22,
        /// <summary>
        /// Each entry from 23 to 32 lies 15 positions after its metric counterpart. For example,
        /// e_WeightTons013 = 8 pairs with e_WeightUs028 = 23, and e_WingspanMeters022 = 17 pairs
        /// with e_WingspanUs037 = 32.
        /// </summary>
        e_WeightUs028 = 23,
        e_LengthUs029 = 24,
        e_WidthUs030 = 25,
        e_HeightUs031 = 26,
        e_MaxSpeedUs032 = 27,
        e_OperationalRangeUs033 = 28,
        e_MaxRangeUs034 = 29,
        e_ServiceCeilingUs035 = 30,
        e_RateOfClimbUs036 = 31,
        e_WingspanUs037 = 32,
        e_Blank67 = 33,
        e_Blank68 = 34,
        e_Blank69 = 35,
        e_Blank70 = 36,
        e_Blank71 = 37,
        /// <summary>
        /// Positions 38 to 44 hold crew, armament, engine, passenger and rate-of-fire fields, and
        /// blanks fill 45 to 51.
        /// </summary>
        e_Crew043 = 38,
        e_Armor044 = 39,
        e_MainArmament045 = 40,
        e_SecondaryArmament046 = 41,
        e_Engine047 = 42,
        e_NumberOfPassengers048 = 43,
        e_RateOfFireRpm049 = 44,
        e_Blank72 = 45,
        e_Blank73 = 46,
        e_Blank74 = 47,
        e_Blank75 = 48,
        e_Blank76 = 49,
        e_Blank77 = 50,
        e_Blank78 = 51,
        e_FxFireEvents057 = 52,
        e_ShootSoundType058 = 53,
        e_DeathSoundType059 = 54,
        e_MoveFxFileName060 = 55,
        e_MoveFxFileName2061 = 56,
        e_HitFxFileName062 = 57,
        e_DeathFxFileName063 = 58,
        e_MissFxFileName064 = 59,
        e_FireFxFileName065 = 60,
        /// <summary>
        /// From 60 on, each fire-effect file name is followed directly by its delay. The pairs sit
        /// at 60/61, 62/63, 64/65 and 66/67, and e_FireFxDelay4072 = 67 is the last value.
        /// </summary>
        e_FireFxDelay066 = 61,
        e_FireFxFileName2067 = 62,
        e_FireFxDelay2068 = 63,
        e_FireFxFileName3069 = 64,
        e_FireFxDelay3070 = 65,
        e_FireFxFileName4071 = 66,
        e_FireFxDelay4072 = 67,
    }
}
