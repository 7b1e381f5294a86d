/*
 * Wraps one WBClientListener.ClientStatus value in EventArgs for status-change handlers; the
 * constructor assigns it through the Status setter, which stays public and writable.
 */
using System;

namespace WBClient
{
    public class ClientStatusChangedEventArgs : EventArgs
    {
        WBClient.WBClientListener.ClientStatus status;

        public WBClient.WBClientListener.ClientStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public ClientStatusChangedEventArgs(WBClient.WBClientListener.ClientStatus status)
        {
            Status = status;
        }
    }
}
