namespace GameRules
{
    /// <summary>
    /// Column indices of the air sheets, named as the air unit code reads them: the air unit's own
    /// row (AIU) and the row of its main equipment (MEQ).
    /// </summary>
    public static class WBParameterTemplate
    {
        public enum EquipmentAircraftLines
        {
            // Read on the air unit's row (AIUNUM)
            Faction = AIUNUM.e_BlueOrRedForces002,
            LifePointMax = AIUNUM.e_LifePoints014,
            DestructionProbability = AIUNUM.e_MaintenanceIssue018,
            ProbabilityOf30A40A50Level = AIUNUM.e_AvailabWeather1019,
            GroundAttack = AIUNUM.e_GroundAttack029,
            Bombing = AIUNUM.e_Bombing030,

            // Read on the equipment's row (MEQNUM)
            SilhouetteOrientation = MEQNUM.e_2dProfileHorOrVer006,
            Silhouette1 = MEQNUM.e_2dProfileFileNameHorizontal007,
            Silhouette2 = MEQNUM.e_2dProfileFileNameVetical008,
            Assets3DName = MEQNUM.e_3dGraphAsset010,
            YearOfCommissioning = MEQNUM.e_YearOfCommissionning012,
            ConstraintOfLiftOff = MEQNUM.e_WeightTons013,
            Cost = MEQNUM.e_WingspanMeters022,
            EquivalentEnglishSpeed = MEQNUM.e_WeightUs028,
            EquipmentUSNPosition = MEQNUM.e_WingspanUs037,
            EquipmentWebName = MEQNUM.e_RateOfFireRpm049
        }

        public enum UnitAircraftLines
        {
            CountryFlag = AIUNUM.e_CountryFlagGraphAsset005,
            Cockade = AIUNUM.e_UnitSymbolGraphAsset007,
            NumberMaterielAircraft = AIUNUM.e_RefMainEquip012,
            NumberOfTurnBetweenFlight = AIUNUM.e_NbrOfTurnsBetwFlights017,
            LostTurnNumber = AIUNUM.e_NrOfTurnsToWaitWhenDestroyed035,
            Area = AIUNUM.e_RestrictionDirection036,
            Threshold = AIUNUM.e_RestrictionLongitude037
        }
    }
}
