// Stand-in for GameSparks.Api.Requests.SendTeamChatMessageRequest: a chat line to every member of a team.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// Answered here with a LogEventResponse, whereas GameSparks answers this request with its own
    /// SendTeamChatMessageResponse.
    /// </summary>
    public class SendTeamChatMessageRequest : GSTypedRequest<SendTeamChatMessageRequest, LogEventResponse>
    {
        public SendTeamChatMessageRequest() : base("SendTeamChatMessageRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new LogEventResponse(response);
        }

        public SendTeamChatMessageRequest SetTeamId(string teamId)
        {
            request.AddString("teamId", teamId);
            return this;
        }

        public SendTeamChatMessageRequest SetMessage(string message)
        {
            request.AddString("message", message);
            return this;
        }
    }
}
