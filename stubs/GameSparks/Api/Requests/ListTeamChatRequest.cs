// Stand-in for GameSparks.Api.Requests.ListTeamChatRequest: the last lines of a team's chat, newest first.
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class ListTeamChatRequest : GSTypedRequest<ListTeamChatRequest, ListTeamChatResponse>
    {
        public ListTeamChatRequest() : base("ListTeamChatRequest")
        {
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new ListTeamChatResponse(response);
        }

        public ListTeamChatRequest SetTeamId(string teamId)
        {
            request.AddString("teamId", teamId);
            return this;
        }

        public ListTeamChatRequest SetEntryCount(long entryCount)
        {
            request.AddNumber("entryCount", entryCount);
            return this;
        }
    }
}
