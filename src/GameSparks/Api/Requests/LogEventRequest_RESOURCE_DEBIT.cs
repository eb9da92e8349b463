/*
 * Builds the "RESOURCE_DEBIT" log event. Chained setters add the resource type, a numeric amount
 * and a reasonForDebit string, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_RESOURCE_DEBIT : GSTypedRequest<LogEventRequest_RESOURCE_DEBIT, LogEventResponse>
{
	public LogEventRequest_RESOURCE_DEBIT() : base("LogEventRequest")
    {
        request.AddString("eventKey", "RESOURCE_DEBIT");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_RESOURCE_DEBIT Set_resourceType( string value ) 
    {
       	request.AddString("resourceType", value);
       	return this;
    }
    public LogEventRequest_RESOURCE_DEBIT Set_resourceAmount( long value ) 
    {
       	// For example, Set_resourceAmount(40) adds resourceAmount = 40 as a number.
       	request.AddNumber("resourceAmount", value);
       	return this;
    }
    public LogEventRequest_RESOURCE_DEBIT Set_reasonForDebit( string value ) 
    {
       	request.AddString("reasonForDebit", value);
       	return this;
    }
}
}
