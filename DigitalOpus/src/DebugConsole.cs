using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An on-screen console of the last messages, for debugging (shown while visible, drawn by
/// OnGUI); every message goes to the log too. One object kept across scenes, made on first use.
/// </summary>
public class DebugConsole : MonoBehaviour
{
    public const string NORMAL = "normal";
    public const string WARNING = "warning";
    public const string ERROR = "error";

    /// <summary>
    /// The oldest messages are dropped past this count.
    /// </summary>
    public int m_maxMessages = 30;

    public bool visible = false;

    private static DebugConsole m_instance = null;

    private List<string> m_messages = new List<string>();

    public static DebugConsole instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(DebugConsole)) as DebugConsole;
                if (m_instance == null)
                {
                    GameObject go = new GameObject("DebugConsole");
                    m_instance = go.AddComponent<DebugConsole>();
                }
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Adds a message of a type (NORMAL, WARNING or ERROR).
    /// </summary>
    public static void Log(string message, string type = NORMAL)
    {
        instance.AddMessage(message, type);
    }

    public void ClearScreen()
    {
        m_messages.Clear();
    }

    private void AddMessage(string message, string type)
    {
        switch (type)
        {
            case WARNING:
                Debug.LogWarning("[Console] " + message);
                break;
            case ERROR:
                Debug.LogError("[Console] " + message);
                break;
            default:
                Debug.Log("[Console] " + message);
                break;
        }

        m_messages.Add(type == NORMAL ? message : type.ToUpper() + ": " + message);
        while (m_messages.Count > m_maxMessages)
        {
            m_messages.RemoveAt(0);
        }
    }

    private void OnGUI()
    {
        if (!visible)
        {
            return;
        }
        float lineHeight = Screen.height / (float)m_maxMessages;
        for (int i = 0; i < m_messages.Count; i++)
        {
            GUI.Label(new Rect(0f, i * lineHeight, Screen.width, lineHeight), m_messages[i]);
        }
    }
}
