/*
 * Counts down TIMEOUT_DELAY, 5 × 60 = 300 seconds of frame time, and resets it on every frame the
 * client status is Connected, so it only runs down otherwise. At zero it logs, calls
 * DisconnectFromServer and restarts the countdown.
 */
using UnityEngine;
using WBClient;

public class TimeoutManager : MonoBehaviour
{
    #region Fields
    private const int MINUTES = 60;
    public const float TIMEOUT_DELAY = 5 * MINUTES;
    private float m_timer;
    #endregion

    #region MonoBehavior
    void Start()
    {
        ResetTimer();
    }

    void Update()
    {
        if (WBClientListener.Instance.Status == WBClientListener.ClientStatus.Connected)
        {
            ResetTimer();
        }

        m_timer -= Time.deltaTime;

        if (m_timer <= 0)
        {
            Debug.Log("Disconnected due to inactivity");
            WBClientListener.Instance.DisconnectFromServer();
            ResetTimer();
        }
    }
    #endregion

    #region Public functions
    public void ResetTimer()
    {
        m_timer = TIMEOUT_DELAY;
    }
    #endregion
}
