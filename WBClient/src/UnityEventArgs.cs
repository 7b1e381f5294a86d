/*
 * Event-argument classes that carry either a display message or scenario data to the subscribers
 * of UnityEventHandlerManager.
 */
using System;
using WBClient;
using GameRules;

public class MessageReceivedEventArgs : EventArgs
{
    private string m_messageToDisplay;

    public string MessageToDisplay
    {
        get { return m_messageToDisplay; }
        set { m_messageToDisplay = value; }
    }

    public MessageReceivedEventArgs(string messageToDisplay)
        : base()
    {
        this.MessageToDisplay = messageToDisplay;
    }
}

public class GameReadyEventArgs : EventArgs
{
    private ScenarioData m_scenarioData;

    public ScenarioData ScenarioData
    {
        get { return m_scenarioData; }
        set { m_scenarioData = value; }
    }

    /// <summary>
    /// The scenario data is stored as given, so a null taken from a received event reaches the
    /// handlers as null.
    /// </summary>
    public GameReadyEventArgs(ScenarioData scenarioData)
        : base()
    {
        this.ScenarioData = scenarioData;
    }
}
