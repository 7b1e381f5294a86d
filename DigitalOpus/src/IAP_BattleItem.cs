/// <summary>
/// A battle bought in the store: using the item unlocks the battle and its scenarios.
/// </summary>
public class IAP_BattleItem : NonConsumableItem
{
    /// <summary>
    /// The product's id in the store, and the battle it unlocks ("WB002").
    /// </summary>
    public IAP_BattleItem(string productId, string battleId)
    {
        ItemId = productId;
        Name = battleId;
    }

    public override bool UnlockContent()
    {
        return LockableContentManager.Instance.UnlockContent(Name);
    }
}
