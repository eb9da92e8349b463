/*
 * Sends the "REMOVE_ALL_COLLECTIONS" challenge event. Apart from its fixed event key, it carries
 * only the challenge instance id, and the reply becomes a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_REMOVE_ALL_COLLECTIONS : GSTypedRequest<LogChallengeEventRequest_REMOVE_ALL_COLLECTIONS, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_REMOVE_ALL_COLLECTIONS() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "REMOVE_ALL_COLLECTIONS");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    /// <summary>
    /// This is the only setter, so the challenge id is the only field a caller can add.
    /// </summary>
    public LogChallengeEventRequest_REMOVE_ALL_COLLECTIONS SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
}
}
