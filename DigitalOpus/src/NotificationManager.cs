/*
 * Lazily provides a single NotificationManager that survives scene loads. It reuses one found in
 * the scene or instantiates the "Prefabs/NotificationManager" resource. The Instance getter calls
 * Start itself if it has not run yet, so DontDestroyOnLoad is applied before first use.
 * InitNotificationManager forwards to RegisterForNotification.
 */
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    #region Callbacks
    public delegate void CallbackDeviceTokenReceived(byte[] deviceToken);
    
    #endregion

    #region Public Attributes

    #endregion

    #region Private Attributes
    #endregion

    #region Accessors

    #endregion

    #region Unity Functions
    private static NotificationManager m_instance = null;
    
    public static NotificationManager Instance
    {
        get
        {
            if (m_instance == null) 
            {
                m_instance = FindObjectOfType(typeof(NotificationManager)) as NotificationManager;
                if (m_instance == null) 
                {
                    GameObject obj = Instantiate(Resources.Load("Prefabs/NotificationManager")) as GameObject;
                    obj.name = "NotificationManager";
                    m_instance = obj.GetComponent<NotificationManager>();
                }
            }
            // A freshly instantiated object has not had Start called by Unity yet. Calling it here
            // sets m_started, and the flag keeps Start from being repeated on later reads.
            if (!m_instance.m_started) {
                m_instance.Start();
            }

            return m_instance;
        }
    }

    
    private bool m_started = false;
    public void Start()
    {
        m_started = true;
        DontDestroyOnLoad(this);
    }
    #endregion

    #region Public Functions

    #endregion

    #region Private Functions
    /// <summary>
    /// Unity creates MonoBehaviours through Instantiate or AddComponent, so the private constructor
    /// blocks only direct construction with new.
    /// </summary>
    private NotificationManager()
    {
        
    }

    void RegisterForNotification() {

    }
    
    public void InitNotificationManager() {
        RegisterForNotification();
    }
    #endregion
    
}
