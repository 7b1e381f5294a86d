namespace ScenarioConstants
{
    /// <summary>
    /// Sides of a scenario. StartToChoose is a draw (both sides win, or both are dead).
    /// </summary>
    public enum Faction
    {
        Invalid = -1,
        Blue = 0,
        Red = 1,
        StartToChoose = 2
    }

    /// <summary>
    /// Unit type as read from column 4 of a unit's parameter row; 0 (a missing value) is Invalid.
    /// </summary>
    public enum UnitType
    {
        Invalid = 0,
        Type1 = 1,
        Type2 = 2,
        Type3 = 3,
        Type4 = 4
    }

    /// <summary>
    /// Ordered from the best level to the worst: a higher value means worse supply.
    /// </summary>
    public enum SupplyLevel
    {
        Invalid = -1,
        Ok = 0,
        Medium = 1,
        Low = 2,
        VeryLow = 3,
        NoSupply = 4
    }

    public enum UnitState
    {
        Ok = 0,
        Destroyed = 1
    }

    /// <summary>
    /// Ordered from the best status to the worst: an exhausted unit goes one step down.
    /// </summary>
    public enum UnitStatus
    {
        Invalid = -1,
        Full = 0,
        Ok = 1,
        Reduced = 2,
        Desorganised = 3,
        Eliminated = 4
    }

    public enum NoReplenishmentReason
    {
        Invalid = -1,
        OkToReplenish = 0,
        NotAvailable,
        HasReplenished,
        UnableToReplenish,
        SupplyLevelToLow,
        EnemyZoC,
        TooMuchLP,
        UnitTypeNotAutoReplenished,
        HasAttack,
        HasMove
    }

    /// <summary>
    /// Unit quality as read from column 24 of a unit's parameter row.
    /// </summary>
    public enum UnitQuality
    {
        none = 0,
        low = 1,
        medium = 2,
        high = 3,
        elite = 4
    }

    /// <summary>
    /// Supply rule of a scenario (MAD001): any other value computes supply.
    /// </summary>
    public enum SupplyMode
    {
        NoSupplyMode = 0
    }

    /// <summary>
    /// Replenishment mode of a faction (REP001 for blue, REP011 for red).
    /// </summary>
    public enum ReplenishmentMode
    {
        NoReplenishment = 0,
        Automatic = 1,
        ManualUnitTypes = 2
    }

    /// <summary>
    /// Replenishment constraints of a faction (REP005 for blue, REP015 for red).
    /// </summary>
    public enum ReplenishmentConstraints
    {
        NoConstraints = 0,
        NoAttack = 1,
        NoAttackNoMove = 2
    }

    /// <summary>
    /// Zone of control of a stack (OPT028): on its six neighbours, or on the three in front of it.
    /// </summary>
    public enum DirectionalZoCType
    {
        Full = 1,
        Directional3 = 2
    }

    public enum BattleModes
    {
        Invalid = -1,
        Training = 0,
        Historical = 1,
        FullBattle = 2
    }

    /// <summary>
    /// State of a multiplayer game on the server.
    /// </summary>
    public enum GameStates
    {
        Created = 0,
        Starting = 1,
        Playing = 2,
        Waiting = 3,
        Finished = 4
    }
}
