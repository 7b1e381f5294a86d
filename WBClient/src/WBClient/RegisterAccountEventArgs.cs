/*
 * Wraps a WBShared ReturnCode in EventArgs for handlers; the constructor sets it through the
 * writable ErrorCode property.
 */
using System;
using WBShared;

namespace WBClient
{
    public class RegisterAccountEventArgs : EventArgs
    {
        ReturnCode errorCode;

        public ReturnCode ErrorCode
        {
            get { return errorCode; }
            set { errorCode = value; }
        }

        public RegisterAccountEventArgs(ReturnCode errorCode)
        {
            ErrorCode = errorCode;
        }
    }
}
