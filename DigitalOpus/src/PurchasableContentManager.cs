/*
 * Keeps one shared registry of purchasable packs keyed by store product id, and runs store
 * purchase, restore and code redemption against it. LoadLocalIAP registers the packs. InitIAP
 * requests product data, and InitSucceed then marks IAP ready and hands the ids it treats as
 * purchased to AndroidPurchaseSystem. PurchasePack records the pending product id, which
 * PurchaseResult reads to find the pack to unlock before SaveUserIAP encrypts the unlocked ids to
 * a file. GetUserIAP reads that file back and falls back to RestoreIAP when it cannot be
 * decrypted. RestoreIAP does nothing until IsIapInit is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using WBShared;

public class PurchasableContentManager
{
    public const string NAME_FILE = "ApplicationData.wb";
    /// <summary>
    /// Sizes the initial id arrays; InitIAP replaces both with a two-entry array.
    /// </summary>
    private const int IAP_NUMBER = 10;
    /// <summary>
    /// SaveUserIAP and GetUserIAP slice characters 0–7, 8–23 and 24–31 from this, so it must be at
    /// least 32 characters and both methods must slice it alike.
    /// </summary>
    private const string SALT_IAP = "IAP_SALT_PLACEHOLDER_00000000000";
    /// <summary>
    /// Key and IV go through WBCustomTypes.StringToBytes on both save and load; a file written with
    /// other values will not decrypt, which sends GetUserIAP into RestoreIAP.
    /// </summary>
    private const string AESIV = "IV_PHOLD";

    private bool tryingToPurchase;
    private string AESKey = "KEY_PHLD";
    /// <summary>
    /// Battle ids redeemed by code; only UnlockWithCodeSucceed appends here, and SaveUserIAP does
    /// not read this list.
    /// </summary>
    private List<string> userBattleList = new List<string>();

    public Dictionary<string, PurchasablePack> m_purchasablePackList = new Dictionary<string, PurchasablePack>();

    private string[] iosIAP = new string[IAP_NUMBER];
    private string[] androidIAP = new string[IAP_NUMBER];

    /// <summary>
    /// The store result callback carries no product id, so PurchaseResult finds the pack through
    /// this field.
    /// </summary>
    private string productIdInPurchase = string.Empty;

    private PurchasableContentManager()
    {
    }

    private static PurchasableContentManager m_instance = null;
    public bool IsIapInit { get; private set; }

    /// <summary>
    /// Created on first access; the private constructor makes this the only way to get an instance,
    /// so all callers share one pack list and one pending purchase.
    /// </summary>
    public static PurchasableContentManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PurchasableContentManager();
                m_instance.tryingToPurchase = false;
            }
            return m_instance;
        }
    }
    /// <summary>
    /// True only if every item in the pack reported success.
    /// </summary>
    public bool UnlockContent(PurchasablePack pack)
    {
        return pack.UseAllItems();
    }

    /// <summary>
    /// Every pack registered here is non-consumable; an id already present makes Dictionary.Add
    /// throw ArgumentException.
    /// </summary>
    public void AddNewIAP(string productId, params PurchasableItem[] items)
    {
        PurchasablePack pack = new PurchasablePack(productId, false, items);
        m_purchasablePackList.Add(productId, pack);
    }

    public void PurchasePack(string productId)
    {
        PurchasablePack pack;
        if (m_purchasablePackList.TryGetValue(productId, out pack))
        {
            try
            {
                // Set before the store call; a second purchase started before the first result
                // arrives overwrites it, and any exception from the call is swallowed with the id
                // still set.
                productIdInPurchase = productId;
                IAP.purchaseNonconsumableProduct(productId, PurchaseResult);
                Debug.Log("Pack found: " + m_purchasablePackList[productId]);
            }
            catch (Exception)
            {}
        }
        else
        {
            Debug.Log("Can not purchase: " + productId + ". Product not found");
        }
    }

    public void PurchaseResult(bool succeed, string errorMessage)
    {
        // Released first so the spinner clears on both success and failure.
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).UnlockSpinner();
        if (succeed)
        {
            // All success steps share one try: if any step throws, for example the lookup when
            // productIdInPurchase is empty, the later steps, including unlocking and saving, are
            // skipped without a message.
            try
            {
                WBFlurryManager.Instance.LogEvent("Store Purchase completed", false, null);
                GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN058"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN067"), false, false, false, null, null);
                PurchasablePack elem = m_purchasablePackList[productIdInPurchase];
                UnlockContent(elem);
                SaveUserIAP();

                ScenarioChoicePanel scenarioChoicePanel = GUIManager.Instance.GetPage<ScenarioChoicePanel>(UniSWFPageId.ScenarioChoicePanel);

                if(scenarioChoicePanel)
                {
                    scenarioChoicePanel.RefreshPlayAndBuyButton();
                }
                
            }

            catch(Exception)
            {};
        }
        else
        {
            // Cleared only on failure; after a success the id stays until the next PurchasePack.
            productIdInPurchase = string.Empty;
            Debug.Log("PurchaseNotSucceed: " + errorMessage);

            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN059"), false, null);
        }
    }

    public void RestoreIAP()
    {
        // Calls made before InitSucceed has run are dropped without a message.
        if (IsIapInit)
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplaySpinner(LocalstringManager.Instance.GetLocalstring("WB000PORGEN075"), 30f);

            IAP.restoreCompletedTransactions(RestoreSucceed);
        }
    }

    /// <summary>
    /// Known ids unlock their pack and show a confirmation; unknown ids show an error with the id.
    /// Unlike PurchaseResult, this does not call SaveUserIAP.
    /// </summary>
    private void RestoreSucceed(string s)
    {
        PurchasablePack elem = null;
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).UnlockSpinner();
        if (m_purchasablePackList.TryGetValue(s, out elem))
        {
            UnlockContent(elem);

            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN070") + " " + s, LocalstringManager.Instance.GetLocalstring("WB000PORGEN076"), false, true, false, null, null);
        }
        else
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN071") + " " + s + ". Unknown inApp.", false, null);
        }
    }

    public void InitIAP()
    {
        // Both map lookups throw KeyNotFoundException here, outside any try, if either battle id
        // is missing; both platforms then share this one array.
        iosIAP = new string[2] { IAPList.BattleIdProductIdMap["WB002"], IAPList.BattleIdProductIdMap["WB007"] };
        androidIAP = iosIAP;

        StartRequestProductDatas();
    }
    private void StartRequestProductDatas()
    {
        try
        {
            IAP.requestProductData(iosIAP, androidIAP, this.InitSucceed);
        }
        catch (Exception e)
        {
            Debug.Log("InitIAP Error: " + e.ToString());
        }
    }

    private void InitSucceed(List<IAPProduct> iapList)
    {
        try
        {
            // Set first so RestoreIAP works even if a later step in this try throws.
            IsIapInit = true;

            // Do we have IAPList ?
            if (iapList != null
                && iapList.Count > 0)
            {
                // Yes, we have IAP List
                for (int i = 0; i < iapList.Count; i++)
                {
                    IAPProduct iap = iapList[i];

                    // Uses the last five characters, uppercased: an id ending in "wb002" becomes
                    // "com.valrilia.warsandbattles.WB002". An id shorter than five characters
                    // throws, the catch swallows it, and UnlockPurchasedContent is skipped.
                    string bundleIdentifier = "com.valrilia.warsandbattles." + iap.productId.Substring(iap.productId.Length - 5, 5).ToUpper();
                    AndroidPurchaseSystem.Instance.purchasedPIDs.Add(bundleIdentifier);
                }
            }
            else
            {
                // Nope we don't
                AndroidPurchaseSystem.Instance.GetPurchasedContentFromFile();
            }

            // Runs after either branch, whether the ids came from the store list or from the file.
            AndroidPurchaseSystem.Instance.UnlockPurchasedContent();
        }
        catch (Exception)
        {};
    }

    public void LoadLocalIAP()
    {
        // These guards make repeated calls harmless, since AddNewIAP throws on an id already
        // registered.
        if(!m_purchasablePackList.ContainsKey("com.valrilia.warsandbattles.WB002"))
        {
            IAP_BattleItem battleItem = new IAP_BattleItem("com.valrilia.warsandbattles.WB002", "WB002");
            AddNewIAP("com.valrilia.warsandbattles.WB002", battleItem);
        }

        if(!m_purchasablePackList.ContainsKey("com.valrilia.warsandbattles.WB007"))
        {
            IAP_BattleItem battleItem = new IAP_BattleItem("com.valrilia.warsandbattles.WB007", "WB007");
            AddNewIAP("com.valrilia.warsandbattles.WB007", battleItem);
        }
    }

    public void UnlockPackByCode(string uniqCode)
    {
        // Only forwards the code to WBPhotonClient; nothing is unlocked or saved here.
        WBPhotonClient.Instance.UnlockBattle(uniqCode);
    }

    public void UnlockWithCodeSucceed(ExitGames.Client.Photon.OperationResponse op)
    {
        // A missing key 201 or a non-string value throws, and nothing here catches it.
        string battleIdUnlocked = (string)op.Parameters[201];

        Debug.Log("UnlockWithCodeSucceed: " + battleIdUnlocked);

        // "WB007" gives the key "com.valrilia.warsandbattles.WB007"; an id with no registered pack
        // throws KeyNotFoundException, so LoadLocalIAP must have run.
        PurchasablePack pack = m_purchasablePackList["com.valrilia.warsandbattles." + battleIdUnlocked];
        bool validRes = UnlockContent(pack);

        // The id is recorded and the file saved only when every item reported success.
        if(validRes)
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayPopUpMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN080"), LocalstringManager.Instance.GetLocalstring("WB000PORGEN081"), false, false, false, null, null);
            userBattleList.Add(battleIdUnlocked);
            SaveUserIAP();
        }
        else
        {
            GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN082"), false, null);
        }
    }

    public void UnlockWithCodeTokenAlreadyUsed(ExitGames.Client.Photon.OperationResponse op)
    {
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN083"), false, null);
    }

    public void UnlockWithCodeTokenInvalid(ExitGames.Client.Photon.OperationResponse op)
    {
        GUIManager.Instance.GetPage<PopUpPanel>(UniSWFPageId.PopUpPanel).DisplayErrorMessage(LocalstringManager.Instance.GetLocalstring("WB000PORGEN084"), false, null);
    }

    public void SaveUserIAP()
    {
        // saltMix is characters 0–7 plus 24–31 of SALT_IAP, and saltBis is characters 8–23, 16
        // characters each.
        string saltMix = SALT_IAP.Substring(0, 8) + SALT_IAP.Substring(24, 8);
        string saltBis = SALT_IAP.Substring(8, 16);

        // saveString
        string saveString = string.Empty;
        // Each id is followed by '|': "WB002" and "WB007" give "WB002|WB007|". With no ids, the
        // file holds only the two wrappers.
        foreach (string s in LockableContentManager.Instance.ExcelIdUnlocked)
        {
            saveString += s + "|";
        }

        string stringToSave = string.Empty;
        try
        {
            // For that example, the plaintext is 16 + 12 + 16 = 44 characters, and GetUserIAP
            // strips exactly 16 from each end.
            stringToSave = saltMix + saveString + saltBis;

            // Create a new instance of the RijndaelManaged
            // class.  This generates a new key and initialization
            // vector (IV).
            RijndaelManaged myRijndael = new RijndaelManaged();

            // Encrypt the string to an array of bytes.
            byte[] encrypted;
            ICryptoTransform encryptor = myRijndael.CreateEncryptor(WBCustomTypes.StringToBytes(AESKey.ToString()), WBCustomTypes.StringToBytes(AESIV));

            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {

                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                    {
                        swEncrypt.Write(stringToSave);
                    }
                    // Read after the StreamWriter is disposed, which also disposes the
                    // CryptoStream and flushes its final padded block; reading earlier would drop
                    // that block.
                    encrypted = msEncrypt.ToArray();
                }
            }

            // NAME_FILE is appended directly, so this path must end with a directory separator.
            string filePath = FileManager.Instance.GetSingleplayerSavePath();
            // Add file name
            filePath += NAME_FILE;
            // Write to file
            FileStream fileStream = null;
            // Truncating keeps the tail of an older, longer ciphertext from surviving behind the
            // new one, which would break decryption.
            if (File.Exists(filePath))
            {
                fileStream = File.Open(filePath, FileMode.Truncate, FileAccess.Write);
            }
            else
            {
                fileStream = File.Open(filePath, FileMode.OpenOrCreate, FileAccess.Write);
            }
            fileStream.Write(encrypted, 0, encrypted.Length);
            fileStream.Close();
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Returns the saved ids, or an empty list when the file is missing, holds no ids or cannot be
    /// decrypted; that last case also starts RestoreIAP.
    /// </summary>
    public List<string> GetUserIAP()
    {
        string filePath = FileManager.Instance.GetSingleplayerSavePath() + NAME_FILE;

        FileStream fileStream = null;
        byte[] decrypted = null;
        string deserializedIAPs = null;

        List<string> userIAP = new List<string>();

        if (System.IO.File.Exists(filePath))
        {
            // Opening and reading sit outside the try, so I/O errors reach the caller.
            fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read);
            decrypted = new byte[fileStream.Length];
            fileStream.Read(decrypted, 0, (int)fileStream.Length);
            fileStream.Close();

            try
            {
                RijndaelManaged myRijndael = new RijndaelManaged();

                // Decrypt the bytes to a string.
                string unencryptedString = String.Empty;
                ICryptoTransform decryptor = myRijndael.CreateDecryptor(WBCustomTypes.StringToBytes(AESKey.ToString()), WBCustomTypes.StringToBytes(AESIV));
                using (MemoryStream msDecrypt = new MemoryStream(decrypted))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {

                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {

                            // Read the decrypted bytes from the decrypting stream
                            // and place them in a string.
                            unencryptedString = srDecrypt.ReadToEnd();
                        }
                    }
                }
                string saltMix = SALT_IAP.Substring(0, 8) + SALT_IAP.Substring(24, 8);
                string saltBis = SALT_IAP.Substring(8, 16);
                // For the 44-character example this is Substring(16, 12), giving "WB002|WB007|";
                // text shorter than 32 characters throws and takes the restore path.
                deserializedIAPs = unencryptedString.Substring(saltMix.Length, (unencryptedString.Length - (saltMix.Length + saltBis.Length)));
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.Log("Error when reading IAP File: Restoring IAP...");
                // deserializedIAPs stays null here, so an empty list is returned.
                Instance.RestoreIAP();
            }

            if (deserializedIAPs != null)
            {
                // RemoveEmptyEntries drops the empty entry after the trailing '|', giving
                // ["WB002", "WB007"].
                userIAP = deserializedIAPs.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();

                for (int x = 0; x < userIAP.Count; x++)
                {
                    userIAP[x] = userIAP[x].Replace("|", string.Empty);
                }
            }
        }

        return userIAP;
    }
}
