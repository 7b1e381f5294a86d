using System.Collections.Generic;
using UnityEngine;
using GameRules;
using GameRules.Entity;

/// <summary>
/// The game's analytics events. No analytics service is reached: each event is written to the
/// log, a timed event with the time it lasted when it ends.
/// </summary>
public class WBFlurryManager
{
    private static WBFlurryManager m_instance = null;

    /// <summary>
    /// Start time (real time) of the timed events not ended yet.
    /// </summary>
    private Dictionary<string, float> m_timedEvents = new Dictionary<string, float>();

    private WBFlurryManager()
    {
    }

    public static WBFlurryManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new WBFlurryManager();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// The event's name followed by the scenario played ("Scenario Start Level WB001S01").
    /// </summary>
    public static string AddIngameEventDetail(string eventName)
    {
        ScenarioData scenarioData = PersistantSceneObjectHandler.Instance.m_scenarioData;
        if (scenarioData != null && scenarioData.ExcelId != null)
        {
            return eventName + scenarioData.ExcelId;
        }
        return eventName + (Battle.Current != null ? Battle.Current.ExcelId : string.Empty) + PersistantSceneObjectHandler.Instance.ScenarioId;
    }

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, false, null);
    }

    public void LogEvent(string eventName, bool timed)
    {
        LogEvent(eventName, timed, null);
    }

    /// <summary>
    /// A timed event lasts until EndTimedEvent with its name.
    /// </summary>
    public void LogEvent(string eventName, bool timed, Dictionary<string, string> parameters)
    {
        if (timed)
        {
            m_timedEvents[eventName] = Time.realtimeSinceStartup;
        }
        Debug.Log("[Analytics] " + eventName + (timed ? " (timed)" : string.Empty) + ParametersToString(parameters));
    }

    public void EndTimedEvent(string eventName)
    {
        EndTimedEvent(eventName, null);
    }

    public void EndTimedEvent(string eventName, Dictionary<string, string> parameters)
    {
        float startTime;
        if (m_timedEvents.TryGetValue(eventName, out startTime))
        {
            m_timedEvents.Remove(eventName);
            Debug.Log("[Analytics] " + eventName + " ended after " + (Time.realtimeSinceStartup - startTime).ToString("0.0") + " s" + ParametersToString(parameters));
        }
    }

    private static string ParametersToString(Dictionary<string, string> parameters)
    {
        if (parameters == null || parameters.Count == 0)
        {
            return string.Empty;
        }
        List<string> pairs = new List<string>();
        foreach (KeyValuePair<string, string> parameter in parameters)
        {
            pairs.Add(parameter.Key + "=" + parameter.Value);
        }
        return " {" + string.Join(", ", pairs.ToArray()) + "}";
    }
}
