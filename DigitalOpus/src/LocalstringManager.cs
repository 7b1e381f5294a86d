using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by their ids ("WB000TRASYS001"), in the current language. The texts are text
/// assets under Resources/Localization/&lt;language&gt;/, one file per battle named
/// "&lt;battle&gt;_GeneralLoca" ("WB000_GeneralLoca" holds the portal's and the common texts), one
/// text a line: "id;text". A file is read once; an id that no file read gives is shown as is.
/// </summary>
public class LocalstringManager
{
    public enum SupportedLanguage
    {
        US,
        FR
    }

    private const string LocalizationPath = "Localization/";
    private const string GeneralLocaSuffix = "_GeneralLoca";
    private const string PortalExcelId = "WB000";
    private const char FieldDelimiter = ';';

    private static LocalstringManager m_instance = null;

    private SupportedLanguage m_currentLanguage = SupportedLanguage.US;
    private Dictionary<string, string> m_localstrings = new Dictionary<string, string>();
    private List<string> m_loadedFiles = new List<string>();
    private HashSet<string> m_missingIds = new HashSet<string>();

    private LocalstringManager()
    {
    }

    public static LocalstringManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new LocalstringManager();
                // The common texts are there from the first use, before any scene asks for them.
                m_instance.initPortal();
            }
            return m_instance;
        }
    }

    public SupportedLanguage CurrentLanguage
    {
        get { return m_currentLanguage; }
    }

    /// <summary>
    /// The country (its number in the WB000PORCOU texts and flags) that speaks the language,
    /// chosen first when a profile is created.
    /// </summary>
    public static int GetCountryUID(SupportedLanguage language)
    {
        switch (language)
        {
            case SupportedLanguage.FR:
                return 1;
            case SupportedLanguage.US:
            default:
                return 5;
        }
    }

    /// <summary>
    /// The texts of the portal and those common to every battle.
    /// </summary>
    public void initPortal()
    {
        LoadLocalStringFile(LocalizationPath, PortalExcelId + GeneralLocaSuffix, 0, 1);
    }

    /// <summary>
    /// The texts of a battle (its scenarios, units and places), with the common ones.
    /// </summary>
    public void initBattle(string battleName)
    {
        initPortal();
        LoadLocalStringFile(LocalizationPath, battleName + GeneralLocaSuffix, 0, 1);
    }

    /// <summary>
    /// Reads the file path + language + "/" + fileName: on each line, the id is in column
    /// keyColumn and the text in column textColumn (";" between columns; the last column runs to
    /// the end of the line). A missing file is only logged.
    /// </summary>
    public void LoadLocalStringFile(string path, string fileName, int keyColumn, int textColumn)
    {
        string assetPath = path + m_currentLanguage.ToString() + "/" + fileName;
        if (m_loadedFiles.Contains(assetPath))
        {
            return;
        }
        m_loadedFiles.Add(assetPath);

        TextAsset textAsset = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
        if (textAsset == null)
        {
            Debug.LogWarning("LocalstringManager> No localization file at " + assetPath);
            return;
        }

        int columnCount = System.Math.Max(keyColumn, textColumn) + 1;
        foreach (string line in textAsset.text.Split('\n'))
        {
            string[] columns = line.TrimEnd('\r').Split(new char[] { FieldDelimiter }, columnCount);
            if (columns.Length < columnCount || columns[keyColumn].Length == 0)
            {
                continue;
            }
            m_localstrings[columns[keyColumn]] = columns[textColumn];
        }
        Resources.UnloadAsset(textAsset);
    }

    public string GetLocalstring(string localstringId)
    {
        string text;
        if (localstringId != null && m_localstrings.TryGetValue(localstringId, out text))
        {
            return text;
        }

        // Logged once per id: some pages ask for their texts on every frame.
        if (m_missingIds.Add(localstringId ?? string.Empty))
        {
            Debug.LogWarning("LocalstringManager> No text for " + localstringId);
        }
        return localstringId ?? string.Empty;
    }

    /// <summary>
    /// The text with its "zzz" mark replaced by the text of the second id (a camp's name on a title
    /// band, which is given by its id).
    /// </summary>
    public string GetLocalstring(string localstringId, string value)
    {
        return GetLocalstring(localstringId).Replace("zzz", GetLocalstring(value));
    }

    /// <summary>
    /// Puts a value in place of the "%d" mark of a text.
    /// </summary>
    public string replaceDByValue(string text, string value)
    {
        return text.Replace("%d", value);
    }

    /// <summary>
    /// Equipment figures are given in US units (feet, miles) in US English.
    /// </summary>
    public bool isUSMeasures()
    {
        return m_currentLanguage == SupportedLanguage.US;
    }
}
