/*
 * Wraps a Photon OperationResponse in EventArgs so event handlers receive it through a settable
 * property.
 */
using System;
using ExitGames.Client.Photon;

namespace WBClient
{
    public class OperationResponseEventArgs : EventArgs
    {
        OperationResponse operationResponseReceived;

        public OperationResponse OperationResponseReceived
        {
            get { return operationResponseReceived; }
            set { operationResponseReceived = value; }
        }

        /// <summary>
        /// A null response is stored unchanged; nothing here checks it.
        /// </summary>
        public OperationResponseEventArgs(OperationResponse operationResponse)
        {
            OperationResponseReceived = operationResponse;
        }
    }
}
