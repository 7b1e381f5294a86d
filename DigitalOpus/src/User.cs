/// <summary>
/// A player, with the name and country shown for them.
/// </summary>
public class User
{
    public string UserName;
    public Nation Country;
}
