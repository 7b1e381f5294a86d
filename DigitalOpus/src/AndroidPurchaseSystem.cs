using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start of the store at launch: the products sold are registered, the store is asked which
/// of them the player owns (PurchasableContentManager.InitSucceed fills purchasedPIDs with the
/// store's answer) and those are unlocked.
/// </summary>
public class AndroidPurchaseSystem
{
    private static AndroidPurchaseSystem m_instance = null;

    /// <summary>
    /// The products owned ("com.valrilia.warsandbattles.WB002").
    /// </summary>
    public List<string> purchasedPIDs = new List<string>();

    private AndroidPurchaseSystem()
    {
    }

    public static AndroidPurchaseSystem Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AndroidPurchaseSystem();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Nothing is known owned until the store answers.
    /// </summary>
    public void InitializeIAPSystem()
    {
        purchasedPIDs.Clear();
    }

    /// <summary>
    /// Asks the store for the products; its answer comes later.
    /// </summary>
    public void GetAllInfosFromGoogle()
    {
        PurchasableContentManager.Instance.InitIAP();
    }

    /// <summary>
    /// Every scenario not free is locked until its purchase is read.
    /// </summary>
    public void InitializeAllScenarios()
    {
        LockableContentManager.Instance.LockAllContent();
    }

    /// <summary>
    /// Registers the products sold, with the content each unlocks.
    /// </summary>
    public void GetAllLocalPurchasableContent()
    {
        PurchasableContentManager.Instance.LoadLocalIAP();
    }

    /// <summary>
    /// The store listed nothing owned. The purchases recorded on the device are read, but a record
    /// is not a purchase: only products the store confirms are owned, so none is added here.
    /// </summary>
    public void GetPurchasedContentFromFile()
    {
        foreach (string battleId in PurchasableContentManager.Instance.GetUserIAP())
        {
            Debug.Log("AndroidPurchaseSystem> " + battleId + " is recorded as bought but the store does not confirm it: it stays locked.");
        }
    }

    /// <summary>
    /// Unlocks the content of each product owned.
    /// </summary>
    public void UnlockPurchasedContent()
    {
        foreach (string productId in purchasedPIDs)
        {
            PurchasablePack pack;
            if (PurchasableContentManager.Instance.m_purchasablePackList.TryGetValue(productId, out pack))
            {
                PurchasableContentManager.Instance.UnlockContent(pack);
            }
            else
            {
                Debug.Log("AndroidPurchaseSystem> Unknown product owned: " + productId);
            }
        }
    }
}
