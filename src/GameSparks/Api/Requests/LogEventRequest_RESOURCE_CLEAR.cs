/*
 * Sends the "RESOURCE_CLEAR" log event. It takes a single resource type string and wraps the reply
 * as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_RESOURCE_CLEAR : GSTypedRequest<LogEventRequest_RESOURCE_CLEAR, LogEventResponse>
{
	public LogEventRequest_RESOURCE_CLEAR() : base("LogEventRequest")
    {
        request.AddString("eventKey", "RESOURCE_CLEAR");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_RESOURCE_CLEAR Set_resourceType( string value ) 
    {
       	// The value is sent as given. Nothing here checks it.
       	request.AddString("resourceType", value);
       	return this;
    }
}
}
