/*
 * Keeps one multicast delegate for each client notification: broadcast message, operation
 * response, status change, account registration and game ready. Outside code subscribes to each
 * one through a Handle… event whose accessors add handlers to, or remove them from, the private
 * field. A read-only property returns the combined delegate, and a Raise… method wraps the payload
 * in its argument object and invokes that delegate. WBClientListener creates one instance in
 * Initialize and calls the Raise methods from its Photon callbacks, so the handlers run on
 * whatever thread drives those callbacks.
 */
using WBShared;
using GameRules;

namespace WBClient
{
    public class UnityEventHandlerManager
    {
        /// <summary>
        /// Generic handler shape shared by every notification here: T is the argument type, and
        /// each Raise method passes this manager as sender.
        /// </summary>
        public delegate void UnityEventHandler<T>(object sender, T e);

        /// <summary>
        /// The custom accessors store subscribers in m_messageReceived rather than in a
        /// compiler-generated field, so the Raise method and the MessageReceived property both read
        /// the same delegate.
        /// </summary>
        public event UnityEventHandler<MessageReceivedEventArgs> HandleMessageReceived
        {
            add { m_messageReceived += value; }
            remove { m_messageReceived -= value; }
        }

        /// <summary>
        /// Returns the current combined delegate, or null when nobody is subscribed, which is why
        /// the Raise method checks for null before invoking it.
        /// </summary>
        public UnityEventHandler<MessageReceivedEventArgs> MessageReceived
        {
            get { return m_messageReceived; }
        }

        public event UnityEventHandler<OperationResponseEventArgs> HandleOperationResponseReceived
        {
            add { m_operationResponseReceived += value; }
            remove { m_operationResponseReceived -= value; }
        }

        public UnityEventHandler<OperationResponseEventArgs> OperationResponseReceived
        {
            get { return m_operationResponseReceived; }
        }

        public event UnityEventHandler<ClientStatusChangedEventArgs> HandleClientStatusChanged
        {
            add { m_clientStatusChanged += value; }
            remove { m_clientStatusChanged -= value; }
        }

        public UnityEventHandler<ClientStatusChangedEventArgs> ClientStatusChanged
        {
            get { return m_clientStatusChanged; }
        }

        public event UnityEventHandler<RegisterAccountEventArgs> HandleRegisterCallback
        {
            add { m_registerCallback += value; }
            remove { m_registerCallback -= value; }
        }

        public UnityEventHandler<RegisterAccountEventArgs> RegisterCallback
        {
            get { return m_registerCallback; }
        }

        public event UnityEventHandler<GameReadyEventArgs> HandleGameReadyCallback
        {
            add { m_gameReadyCallBack += value; }
            remove { m_gameReadyCallBack -= value; }
        }

        public UnityEventHandler<GameReadyEventArgs> GameReadyCallback
        {
            get { return m_gameReadyCallBack; }
        }

        /// <summary>
        /// Backing delegates for the events above: each stays null until its first handler is
        /// added, and it becomes null again once the last handler is removed.
        /// </summary>
        private UnityEventHandler<MessageReceivedEventArgs> m_messageReceived;
        private UnityEventHandler<OperationResponseEventArgs> m_operationResponseReceived;
        private UnityEventHandler<ClientStatusChangedEventArgs> m_clientStatusChanged;

        private UnityEventHandler<RegisterAccountEventArgs> m_registerCallback;
        private UnityEventHandler<GameReadyEventArgs> m_gameReadyCallBack;

        public UnityEventHandlerManager()
        { }

        /// <summary>
        /// The handlers are invoked synchronously. If one throws, the handlers after it are skipped
        /// and the exception reaches the caller, OnStatusChanged.
        /// </summary>
        public void RaiseUnityEventClientStatusChanged(WBClientListener.ClientStatus status)
        {
            ClientStatusChangedEventArgs args = new ClientStatusChangedEventArgs(status);
            if (ClientStatusChanged != null)
                ClientStatusChanged(this, args);
        }

        /// <summary>
        /// Called from OnEvent for a BroadcastMessage event; the message can be null when the event
        /// parameter was not a string.
        /// </summary>
        public void RaiseUnityEventSendMessage(string message)
        {
            MessageReceivedEventArgs args = new MessageReceivedEventArgs(message);
            if (MessageReceived != null)
                MessageReceived(this, args);
        }

        public void RaiseOperationResponseReceived(ExitGames.Client.Photon.OperationResponse operationResponse)
        {
            OperationResponseEventArgs args = new OperationResponseEventArgs(operationResponse);
            if (OperationResponseReceived != null)
                OperationResponseReceived(this, args);
        }

        /// <summary>
        /// Wraps the server's return code in RegisterAccountEventArgs before notifying the
        /// RegisterCallback subscribers.
        /// </summary>
        public void RaiseUnityEventRegisterAccount(ReturnCode returnCode)
        {
            RegisterAccountEventArgs args = new RegisterAccountEventArgs(returnCode);
            if (RegisterCallback != null)
                RegisterCallback(this, args);
        }

        /// <summary>
        /// The scenario data is passed through unchanged; WBClientListener raises this when a
        /// GameReady event arrives.
        /// </summary>
        public void RaiseUnityEventGameReady(ScenarioData scenarioData)
        {
            GameReadyEventArgs args = new GameReadyEventArgs(scenarioData);
            if (GameReadyCallback != null)
                GameReadyCallback(this, args);
        }
    }
}
