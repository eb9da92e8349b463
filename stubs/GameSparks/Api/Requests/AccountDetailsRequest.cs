// Stand-in for GameSparks.Api.Requests.AccountDetailsRequest: the logged-in player's name and currencies.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base("AccountDetailsRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AccountDetailsResponse(response);
        }
    }
}
