/*
 * Base for non-consumable items: the constructor clears Consumable, and using one runs the
 * subclass's UnlockContent and returns its success flag.
 */
using UnityEngine;

public abstract class NonConsumableItem : PurchasableItem, INonConsumableItem
{
    protected NonConsumableItem()
    {
        Consumable = false;
    }

    #region IConsumableContent implementation

    public abstract bool UnlockContent();

    public override bool UseItem()
    {
        return UnlockContent();
    }

    #endregion
}
