/// <summary>
/// Country of a player.
/// </summary>
public enum Nation
{
    British
}
