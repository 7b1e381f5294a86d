/// <summary>
/// IConsumableItem
/// This interface is used to represent an item which needs to be consumed.
/// </summary>
public interface IConsumableItem
{
    /// <summary>
    /// Returns whether the item's content was consumed.
    /// </summary>
    bool ConsumeContent();
}
