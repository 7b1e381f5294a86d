/*
 * Groups items under one product so they are used together; the constructor copies the given items
 * into a list and sets the consumable flag. UseAllItems uses &=, so every item runs even after one
 * fails, and it returns true only if all succeed or the pack is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PurchasablePack
{
    private IAPWrapper m_storeElem;
    private List<PurchasableItem> m_itemList;

    public PurchasablePack(string itemId, bool isConsumable, params PurchasableItem[] purchasableItem)
    {
        Comsumable = isConsumable;
        m_itemList = purchasableItem.ToList();
        m_storeElem = new IAPWrapper();
    }

    public bool Comsumable { get; private set; }

    public IAPWrapper StoreElem
    {
        get { return m_storeElem; }
        set { m_storeElem = value; }
    }

    public bool UseAllItems()
    {
        bool previousRes = true;
        foreach (PurchasableItem item in m_itemList)
        {
            previousRes &= item.UseItem();
        }
        return previousRes;
    }
}
