/// <summary>
/// Shoot sound types of the main equipments (column e_ShootSoundType058 of the equipment
/// parameters, as StackLogic.GetShootType reads it); EffectManager.PlayCombatAmbiance plays the
/// tank ambiance for HeavyFire, ArtilleryAttack and SpecialOperation and the infantry one for the
/// others.
/// </summary>
public enum AmbianceShootTypes
{
    None = 0,
    SmallArmsFire = 1,
    HeavyFire = 2,
    ArtilleryAttack = 3,
    Bombardment = 4,
    SpecialOperation = 5,
}
