/*
 * Sends the "RESOURCE_DEBIT" challenge event. It follows the same shape as the credit event, with
 * the challenge id, resource type, numeric amount and a reasonForDebit string, and it wraps the
 * reply as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_RESOURCE_DEBIT : GSTypedRequest<LogChallengeEventRequest_RESOURCE_DEBIT, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_RESOURCE_DEBIT() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "RESOURCE_DEBIT");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_RESOURCE_DEBIT SetChallengeInstanceId(string challengeInstanceId)
    {
        // Ties the debit to one challenge instance. The plain LogEventRequest_RESOURCE_DEBIT has
        // no such field.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_RESOURCE_DEBIT Set_resourceType( string value ) 
    {
       	request.AddString("resourceType", value);
       	return this;
    }
    public LogChallengeEventRequest_RESOURCE_DEBIT Set_resourceAmount( long value ) 
    {
       	// The amount goes in as a number, so Set_resourceAmount(25) adds resourceAmount = 25. The
       	// sign is passed through unchanged.
       	request.AddNumber("resourceAmount", value);
       	return this;
    }
    public LogChallengeEventRequest_RESOURCE_DEBIT Set_reasonForDebit( string value ) 
    {
       	request.AddString("reasonForDebit", value);
       	return this;
    }
}
}
