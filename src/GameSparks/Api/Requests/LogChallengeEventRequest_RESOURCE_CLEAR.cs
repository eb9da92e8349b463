/*
 * Builds the "RESOURCE_CLEAR" challenge event. Besides the fixed key, it takes the challenge id
 * and a resource type string, and it wraps the reply as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_RESOURCE_CLEAR : GSTypedRequest<LogChallengeEventRequest_RESOURCE_CLEAR, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_RESOURCE_CLEAR() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "RESOURCE_CLEAR");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // If the reply is not GSData, `as` produces null.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_RESOURCE_CLEAR SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_RESOURCE_CLEAR Set_resourceType( string value ) 
    {
       	// The resource type is sent as a plain string. Nothing here checks its value.
       	request.AddString("resourceType", value);
       	return this;
    }
}
}
