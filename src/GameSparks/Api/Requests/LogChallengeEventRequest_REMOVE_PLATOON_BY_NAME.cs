/*
 * Sends the "REMOVE_PLATOON_BY_NAME" challenge event. It carries the challenge instance id and a
 * platoon id, both as strings, and the reply comes back as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_REMOVE_PLATOON_BY_NAME : GSTypedRequest<LogChallengeEventRequest_REMOVE_PLATOON_BY_NAME, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_REMOVE_PLATOON_BY_NAME() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "REMOVE_PLATOON_BY_NAME");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_REMOVE_PLATOON_BY_NAME SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    /// <summary>
    /// The payload field used here is platoonID. No separate name field is added by any setter in
    /// this class.
    /// </summary>
    public LogChallengeEventRequest_REMOVE_PLATOON_BY_NAME Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
}
}
