/*
 * Builds the "TEAM_LIST" challenge event. Its only payload is the challenge instance id, and the
 * reply becomes a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_TEAM_LIST : GSTypedRequest<LogChallengeEventRequest_TEAM_LIST, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_TEAM_LIST() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "TEAM_LIST");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_TEAM_LIST SetChallengeInstanceId(string challengeInstanceId)
    {
        // This is the one field a caller can add to this event.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
}
}
