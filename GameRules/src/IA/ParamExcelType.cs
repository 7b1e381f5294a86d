/*
 * Lists the keys of the AI's tunable parameters, grouped by strategy, planning, attack, defense,
 * attack opportunity, supply cut, bombing, planning modifiers and defense interest.
 */
namespace GameRules.IA
{
    public enum ParamExcelType
    {
        /// <summary>
        /// Initialized is declared first, so it takes the value zero, which is the default of any
        /// unassigned field of this type; each later member takes the next integer in declaration
        /// order.
        /// </summary>
        Initialized,

        // Strategy
        StrategyChoice,
        ChangeStrategyPercentThreshold,
        AttackObjectives,
        DefenseObjectives,

        // Plannification
        PlannificationObjectiveIgnoreUntilTurn,
        PlannificationObjectiveAlwaysIgnoreUntilTurn,
        PlannificationUnitIgnoreUntilTurn,

        // Attack
        NeighborDistanceInterestValue,
        /// <summary>
        /// Low and medium interest each have a ratio and a value, high has only a value, and a
        /// threshold follows; the attack opportunity keys repeat this layout.
        /// </summary>
        AttackLowInterestRatio,
        AttackLowInterestValue,
        AttackMediumInterestRatio,
        AttackMediumInterestValue,
        AttackHighInterestValue,
        AttackInterestThreeshold,
        AttackAirUnitUseRatioMin,
        AttackAirUnitUseRatioMax,
        AttackAirUnitUseNumberMin,
        AttackAirUnitUseNumberMax,
        AttackAirUnitRatioEvaluationBonus,
        AttackRatioPostAdjustDesired,
        AttackPursuitAuto,

        // Defense
        ForcedDefenseDirection,

        // Attack opportunity
        AttackOpportunityLowInterestRatio,
        AttackOpportunityLowInterestValue,
        AttackOpportunityMediumInterestRatio,
        AttackOpportunityMediumInterestValue,
        AttackOpportunityHighInterestValue,
        AttackOpportunityInterestThreeshold,
        AttackOpportunityNeighborDistanceInterestValue,
        AttackOpportunityPursuitAuto,

        // Supply cut
        SupplyCutActive,
        SupplyCutIsolationRadius,
        SupplyCutIsolationCloseStackThreesholdNumber,
        SupplyCutSupplyLevelToCut,
        SupplyCutHexValue,

        // Bombing
        BombingOnObjectiveValue,
        BombingTargetFatigueValue,
        BombingAttackModifier,

        // Plannification modifiers
        PlannificationObjectiveValueModifier,
        PlannificationStackDistanceModifier,
        PlannificationStackValueModifier,
        PlannificationObjectifUnassigned,
        PlannificationObjectifLossBonusModifier,

        // Defense interests
        DefenseInitialCenterInterest,
        DefenseInitialSideInterest,
        DefenseInitialFrontInterest,
        DefenseInitialRearInterest,
        DefenseCoveredInterestLostRatio,
        /// <summary>
        /// Inserting a member anywhere but the end shifts the numeric value of every member after
        /// it.
        /// </summary>
        DefenseSpacingModifier,
    }
}
