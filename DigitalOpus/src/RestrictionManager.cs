/*
 * Singleton holding restriction switches and limits, all public fields with defaults that the
 * inspector or a prefab can override. The Instance getter reuses one found in the scene or
 * instantiates the "Prefabs/RestrictionManager" resource, then initialises it once so it persists
 * across scene loads. None of the restriction values are read here.
 */
using UnityEngine;

public class RestrictionManager : MonoBehaviour
{
    public bool m_initialized =false;

    public bool m_restrictDate = false;
    public bool m_restrictScenarioDuration = false;

    public int m_restrictedScenarioTurnDuration = 5; // 5 turn duration restriction
    public System.DateTime m_restrictedDateTime = new System.DateTime(2015, 1, 1); //Restriction Date

    public bool m_restricInApp = true; //Use application restriction

    static RestrictionManager m_instance = null;
    public static RestrictionManager Instance
    {
        get
        {

            if (m_instance == null)
            {
				m_instance = FindObjectOfType(typeof(RestrictionManager)) as RestrictionManager;
                if (m_instance == null)
                {
                    GameObject o = (GameObject)Instantiate(Resources.Load("Prefabs/RestrictionManager"));
                    m_instance = o.GetComponent<RestrictionManager>();
                }

				// Runs only when the instance is first found or created. Initialize's own flag
				// check also makes any repeated call a no-op.
				if(m_instance.m_initialized == false)
					m_instance.Initialize();

            }

            return m_instance;
        }
    }
   
    public void Initialize()
    {
        if(m_initialized == false)
        {
            DontDestroyOnLoad(gameObject);
            m_initialized = true;
        }
    }

    /// <summary>
    /// Only logs. Calling it through Instance is what forces the manager to be created and made
    /// persistent.
    /// </summary>
    public void Create()
    {
        Debug.Log("Restriction Manager creation");
    }
}
