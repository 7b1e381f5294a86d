// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// A server's answer to one operation: its code, a return code, an optional text and the values.

using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class OperationResponse
    {
        /// <summary>The code of the operation this answers.</summary>
        public byte OperationCode;

        /// <summary>0 for success by the game's convention; other values name a failure.</summary>
        public short ReturnCode;

        /// <summary>Optional text from the server; may be null.</summary>
        public string DebugMessage;

        /// <summary>Never null once received; keys are the game's parameter codes.</summary>
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public OperationResponse() { }

        public OperationResponse(byte operationCode, short returnCode, Dictionary<byte, object> parameters = null, string debugMessage = null)
        {
            OperationCode = operationCode;
            ReturnCode = returnCode;
            DebugMessage = debugMessage;
            Parameters = parameters ?? new Dictionary<byte, object>();
        }

        /// <summary>The value under a key, or null when the key is absent; setting adds or replaces.</summary>
        public object this[byte parameterCode]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(parameterCode, out value) ? value : null;
            }
            set
            {
                if (Parameters == null)
                    Parameters = new Dictionary<byte, object>();
                Parameters[parameterCode] = value;
            }
        }

        public override string ToString()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1}.", OperationCode, ReturnCode);
        }

        public string ToStringFull()
        {
            return string.Format("OperationResponse {0}: ReturnCode: {1} ({2}). Parameters: {3}",
                OperationCode, ReturnCode, DebugMessage, Protocol.ParametersToString(Parameters));
        }
    }
}
