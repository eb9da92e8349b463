// Stand-in for GameSparks.Api.Responses.LogChallengeEventResponse.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogChallengeEventResponse : GSTypedResponse
    {
        public LogChallengeEventResponse(GSData data) : base(data)
        {
        }
    }
}
