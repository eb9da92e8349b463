// Stand-in for GameSparks.Api.Responses.LogEventResponse.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData data) : base(data)
        {
        }
    }
}
