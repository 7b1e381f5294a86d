using UnityEngine;

/// <summary>
/// Gives the scripts of every scene the player's input through InputManager. Instance finds the
/// one in the scene or makes one.
/// </summary>
public class InputManagerUnity : MonoBehaviour
{
    private static InputManagerUnity m_instance = null;

    public InputManagerConfiguration m_inputConfiguration = new InputManagerConfiguration();

    private InputManager m_inputManager = null;

    public static InputManagerUnity Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType(typeof(InputManagerUnity)) as InputManagerUnity;
                if (m_instance == null)
                {
                    GameObject go = new GameObject("InputManagerUnity");
                    m_instance = go.AddComponent<InputManagerUnity>();
                }
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Made on first use, so a caller that runs before Awake still gets it.
    /// </summary>
    public InputManager InputManager
    {
        get
        {
            if (m_inputManager == null)
            {
                m_inputManager = new InputManager(m_inputConfiguration);
            }
            return m_inputManager;
        }
    }

    public void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
        }
    }

    public void Update()
    {
        InputManager.Refresh();
    }

    public void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }
}
