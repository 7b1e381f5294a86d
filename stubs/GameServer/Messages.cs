// Stand-in for the game's server, written for this project.
// Reading a request's values and building an answer, under the codes of WBShared's NetworkShared.

using ExitGames.Client.Photon;
using WBShared;

namespace GameServer
{
    public static class Messages
    {
        /// <summary>The value under a key, or the fallback when it is absent or of another type.</summary>
        public static T Read<T>(OperationRequest request, OperationParametersCode key, T fallback = default(T))
        {
            object value = request[(byte)key];
            return value is T ? (T)value : fallback;
        }

        public static OperationResponse Answer(OperationRequest request, ReturnCode code, string debugMessage = null)
        {
            return new OperationResponse(request.OperationCode, (short)code, null, debugMessage);
        }

        public static OperationResponse Answer(OperationRequest request, ReturnCode code, OperationParametersCode key, object value)
        {
            OperationResponse response = Answer(request, code);
            response[(byte)key] = value;
            return response;
        }
    }
}
