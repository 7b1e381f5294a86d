using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What content (battles and their scenarios, by ExcelId: "WB001", "WB001S01") may be played. The
/// portal (WB000) and the battle WB001 are free; any other battle opens only once bought (an
/// IAP_BattleItem of a purchase the store confirmed unlocks it), and a scenario with its battle.
/// </summary>
public class LockableContentManager
{
    /// <summary>
    /// Content free to play, without a purchase.
    /// </summary>
    private static readonly string[] s_freeContent = { "WB000", "WB001" };

    private static LockableContentManager m_instance = null;

    private List<string> m_excelIdUnlocked = new List<string>();

    private LockableContentManager()
    {
    }

    public static LockableContentManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new LockableContentManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// The content unlocked by purchases.
    /// </summary>
    public IEnumerable<string> ExcelIdUnlocked
    {
        get { return m_excelIdUnlocked; }
    }

    /// <summary>
    /// Everything but the free content is locked again, until the purchases are read.
    /// </summary>
    public void LockAllContent()
    {
        m_excelIdUnlocked.Clear();
    }

    /// <summary>
    /// Unlocks the content (a battle with all its scenarios) bought.
    /// </summary>
    public bool UnlockContent(string excelId)
    {
        if (string.IsNullOrEmpty(excelId))
        {
            return false;
        }
        if (!m_excelIdUnlocked.Contains(excelId))
        {
            m_excelIdUnlocked.Add(excelId);
            Debug.Log("LockableContentManager> Unlocked " + excelId);
        }
        return true;
    }

    /// <summary>
    /// A battle or scenario is unlocked when it is free or bought, itself or its battle.
    /// </summary>
    public bool IsContentUnlocked(string excelId)
    {
        if (string.IsNullOrEmpty(excelId))
        {
            return false;
        }
        foreach (string freeContent in s_freeContent)
        {
            if (excelId.StartsWith(freeContent))
            {
                return true;
            }
        }
        foreach (string unlockedContent in m_excelIdUnlocked)
        {
            if (excelId.StartsWith(unlockedContent))
            {
                return true;
            }
        }
        return false;
    }
}
