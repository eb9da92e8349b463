// Stand-in for GameSparks.Api.Responses.AuthenticationResponse: the player id and name of a login.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData data) : base(data)
        {
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }
    }
}
