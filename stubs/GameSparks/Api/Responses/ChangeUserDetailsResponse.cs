// Stand-in for GameSparks.Api.Responses.ChangeUserDetailsResponse.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class ChangeUserDetailsResponse : GSTypedResponse
    {
        public ChangeUserDetailsResponse(GSData data) : base(data)
        {
        }
    }
}
