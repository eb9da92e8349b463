/*
 * Sends the "RESOURCE_CREDIT" challenge event. Chained setters add the challenge id, resource
 * type, a numeric amount and a reason string after the constructor fixes the key. The response is
 * wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_RESOURCE_CREDIT : GSTypedRequest<LogChallengeEventRequest_RESOURCE_CREDIT, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_RESOURCE_CREDIT() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "RESOURCE_CREDIT");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_RESOURCE_CREDIT SetChallengeInstanceId(string challengeInstanceId)
    {
        // Each setter returns this, so the whole credit can be written in one expression.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_RESOURCE_CREDIT Set_resourceType( string value ) 
    {
       	request.AddString("resourceType", value);
       	return this;
    }
    public LogChallengeEventRequest_RESOURCE_CREDIT Set_resourceAmount( long value ) 
    {
       	// The amount is stored as a number. For example,
       	// .Set_resourceType("gold").Set_resourceAmount(100) adds resourceType = "gold" and
       	// resourceAmount = 100.
       	request.AddNumber("resourceAmount", value);
       	return this;
    }
    public LogChallengeEventRequest_RESOURCE_CREDIT Set_reasonForCredit( string value ) 
    {
       	request.AddString("reasonForCredit", value);
       	return this;
    }
}
}
