// Stand-in for the Photon client library (ExitGames.Client.Photon), written for this project.
// A message that the server pushes to the client on its own: an event code and its values.

using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;

        /// <summary>Never null once received; keys are the game's parameter codes.</summary>
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();

        public EventData() { }

        public EventData(byte code, Dictionary<byte, object> parameters = null)
        {
            Code = code;
            Parameters = parameters ?? new Dictionary<byte, object>();
        }

        /// <summary>The value under a key, or null when the key is absent; setting adds or replaces.</summary>
        public object this[byte key]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                if (Parameters == null)
                    Parameters = new Dictionary<byte, object>();
                Parameters[key] = value;
            }
        }

        public override string ToString()
        {
            return string.Format("Event {0}.", Code);
        }

        public string ToStringFull()
        {
            return string.Format("Event {0}: {1}", Code, Protocol.ParametersToString(Parameters));
        }
    }
}
