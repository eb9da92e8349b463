/*
 * Builds the "TEST_EVENT" challenge event. It carries the challenge instance id and a platoon id
 * string, and it wraps the reply as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_TEST_EVENT : GSTypedRequest<LogChallengeEventRequest_TEST_EVENT, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_TEST_EVENT() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "TEST_EVENT");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_TEST_EVENT SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_TEST_EVENT Set_platoonID( string value ) 
    {
       	// Returns this, so the call can follow SetChallengeInstanceId in one chain.
       	request.AddString("platoonID", value);
       	return this;
    }
}
}
