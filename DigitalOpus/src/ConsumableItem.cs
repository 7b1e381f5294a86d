/*
 * Base for consumable items: the constructor marks them consumable, and using one runs the
 * subclass's ConsumeContent and returns its success flag.
 */
using UnityEngine;

public abstract class ConsumableItem : PurchasableItem, IConsumableItem
{
    protected ConsumableItem()
    {
        Consumable = true;
    }

    #region IConsumableContent implementation

    public abstract bool ConsumeContent();

    public override bool UseItem()
    {
        return ConsumeContent();
    }

    #endregion
}
