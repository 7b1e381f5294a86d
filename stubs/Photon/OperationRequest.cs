// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// One operation as a server receives it (what a client sent with PhotonPeer.OpCustom).
// Used by PhotonServerConnection; the client side never builds one itself.

using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class OperationRequest
    {
        public byte OperationCode;

        /// <summary>Never null once received; keys are the game's parameter codes.</summary>
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        /// <summary>True when the client asked for the operation to be sent encrypted (OpCustom's
        /// encrypt flag). Nothing is really encrypted by this stand-in; the flag is only carried.</summary>
        public bool Encrypted;

        public OperationRequest() { }

        public OperationRequest(byte operationCode, Dictionary<byte, object> parameters = null, bool encrypted = false)
        {
            OperationCode = operationCode;
            Parameters = parameters ?? new Dictionary<byte, object>();
            Encrypted = encrypted;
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
            return string.Format("OperationRequest {0}.", OperationCode);
        }

        public string ToStringFull()
        {
            return string.Format("OperationRequest {0}{1}: {2}", OperationCode, Encrypted ? " (encrypted)" : "",
                Protocol.ParametersToString(Parameters));
        }
    }
}
