/*
 * Base for store items: UseItem delivers the item, and subclasses set Consumable in their
 * constructors.
 */
using UnityEngine;
using System.Security.Cryptography;

public abstract class PurchasableItem
{
    protected PurchasableItem()
    {
    }

    public string ItemId { get; set; }

    public string Name { get; set; }

    public abstract bool UseItem();

    public bool Consumable { get; protected set; }
}
