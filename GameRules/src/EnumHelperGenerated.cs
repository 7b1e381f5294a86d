/*
 * Declares the enums for air missions, deployment, combat results and modifiers, combat sides and
 * elevation; all number their members implicitly from 0 except the mission flags and Elevation,
 * which set values explicitly.
 */
using System;

namespace GameRules
{
    /// <summary>
    /// Bit flags combinable with |; All is 0x03, exactly GroundAttack | Bombing, so testing (value
    /// &amp; All) == All requires both missions to be set.
    /// </summary>
    [Flags]
    public enum AirUnitMissionFlags : int
    {
        GroundAttack = 0x01,
        Bombing = 0x02,
        All = 0x03,
    }

    public enum DeploymentType
    {
        Normal,
        Airdrop,
        Heliported
    }

    /// <summary>
    /// Members run from both sides destroyed at 0 through NoLoss at 6, followed by the two retreat
    /// results at 7 and 8.
    /// </summary>
    public enum CombatResultType:int
    {
        LeftAndRightDestroyed,
        LeftDestroyed,
        RightDestroyed,
        LeftAndRightLoss,
        LeftLoss,
        RightLoss,
        NoLoss,
        LeftRetreat,
        RightRetreat
    }

    public enum CombatAttackStrength:int
    {
        Normal,
        Probe,
        AllOutAssault
    }

    public enum CombatModifierType:int
    {
        Invalid,
        Armoured,
        Support,
        SoloMode,
        CommanderBonus,
        FieldDefense,
        Fortification,
        Height,
        JoinFight,
        CombinedFight,
        Events,
        Orientation,
        TypeAndTerrain,
        Divider,
        SpecialUnit,
    }

    public enum CombatCamp :int
    {
        // We intentionally did not call this Unit. The plural is to easy to confuse with Units.
        Invalid,
        Attack,
        Defense
    }

    public enum CombatModifierImpact:int
    {
        Invalid,
        Column,
        Line
    }

    /// <summary>
    /// Stored in a single byte; ground is 0 and each level adds one, so comparing values orders
    /// heights from 0 to 3.
    /// </summary>
    public enum Elevation : byte
    {
        ground = 0,
        level1 = 1,
        level2 = 2,
        level3 = 3
}


}
