using UnityEngine;
using System.Collections.Generic;
using GameRules;

/// <summary>
/// Combat marks of the 2D map, where the 3D animations are not seen: a shot mark over the
/// attacker's piece, a hit mark over the target's piece, and a death mark over each destroyed
/// stack. Each mark stays m_feedbackDuration seconds.
/// </summary>
public class Combat2DFeedbackManager : MonoBehaviour
{
    public GameObject m_attackFeedbackPrefab = null;
    public GameObject m_targetFeedbackPrefab = null;
    public GameObject m_deathFeedbackPrefab = null;

    /// <summary>
    /// Death marks made once; the marks of one combat are taken in turn from the first, which
    /// ResetDeathFeedbackIndex goes back to.
    /// </summary>
    public int m_deathFeedbackCount = 4;

    /// <summary>
    /// Height above the hexagon, the same as the 2D pieces.
    /// </summary>
    public float m_feedbackHeight = 5.0f;

    public float m_feedbackDuration = 1.5f;

    private GameObject m_attackFeedback = null;
    private GameObject m_targetFeedback = null;
    private List<GameObject> m_deathFeedbacks = null;
    private int m_deathFeedbackIndex = 0;

    /// <summary>
    /// Time at which each shown mark is hidden again.
    /// </summary>
    private Dictionary<GameObject, float> m_hideTimes = new Dictionary<GameObject, float>();

    public int DeathFeedbackIndex
    {
        get { return m_deathFeedbackIndex; }
    }

    public bool IsPlaying
    {
        get { return m_hideTimes.Count > 0; }
    }

    public void Start()
    {
        m_attackFeedback = CreateFeedback(m_attackFeedbackPrefab, "AttackFeedback2D");
        m_targetFeedback = CreateFeedback(m_targetFeedbackPrefab, "TargetFeedback2D");
        m_deathFeedbacks = new List<GameObject>();
        for (int i = 0; i < m_deathFeedbackCount; i++)
        {
            m_deathFeedbacks.Add(CreateFeedback(m_deathFeedbackPrefab, "DeathFeedback2D_" + i));
        }
    }

    /// <summary>
    /// A null attacker (a bombing) shows only the hit mark.
    /// </summary>
    public void PlayCombatFeedback(MapCoordinate attackerCoordinate, MapCoordinate targetCoordinate)
    {
        if (attackerCoordinate != null)
        {
            Show(m_attackFeedback, attackerCoordinate);
        }
        Show(m_targetFeedback, targetCoordinate);
    }

    public void ResetDeathFeedbackIndex()
    {
        m_deathFeedbackIndex = 0;
    }

    public void PlayDeathFeedback(MapCoordinate deathCoordinate)
    {
        GameObject feedback = m_deathFeedbacks[m_deathFeedbackIndex];
        // Past the last mark the first is taken again.
        m_deathFeedbackIndex = (m_deathFeedbackIndex + 1) % m_deathFeedbacks.Count;
        Show(feedback, deathCoordinate);
    }

    public void Update()
    {
        if (m_hideTimes.Count == 0)
        {
            return;
        }

        List<GameObject> toHide = new List<GameObject>();
        foreach (KeyValuePair<GameObject, float> pair in m_hideTimes)
        {
            if (Time.time >= pair.Value)
            {
                toHide.Add(pair.Key);
            }
        }
        foreach (GameObject feedback in toHide)
        {
            m_hideTimes.Remove(feedback);
            feedback.SetActive(false);
        }
    }

    private void Show(GameObject feedback, MapCoordinate coordinate)
    {
        MapManager mapManager = WBGameSceneManager.GetSceneManager().m_mapManager;
        Vector3 position = mapManager.GetWorldPositionFromGridCoordinates(coordinate);
        position.y = mapManager.GetCoordinatesHeight(coordinate) + m_feedbackHeight;
        feedback.transform.position = position;
        feedback.SetActive(true);
        m_hideTimes[feedback] = Time.time + m_feedbackDuration;
    }

    private GameObject CreateFeedback(GameObject prefab, string feedbackName)
    {
        GameObject feedback = prefab != null ? Instantiate(prefab) as GameObject : new GameObject();
        feedback.name = feedbackName;
        feedback.transform.parent = transform;
        feedback.SetActive(false);
        return feedback;
    }
}
