// Stand-in for GameSparks.Api.Requests.ChangeUserDetailsRequest: renames the logged-in player.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// Offers only SetDisplayName; GameSparks' request also sets the user name, password and
    /// language.
    /// </summary>
    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new ChangeUserDetailsResponse(response);
        }

        public ChangeUserDetailsRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }
    }
}
