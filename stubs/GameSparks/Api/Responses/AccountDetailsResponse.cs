// Stand-in for GameSparks.Api.Responses.AccountDetailsResponse: display name and currencies of the player.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    /// <summary>
    /// Lacks GameSparks' UserId property, though LocalBackend's answer carries userId.
    /// </summary>
    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData data) : base(data)
        {
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public GSData Currencies
        {
            get { return response.GetGSData("currencies"); }
        }
    }
}
