/*
 * Sends the "TEST_EVENT" log event. Its one setter adds a platoonID string, and the reply is
 * wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_TEST_EVENT : GSTypedRequest<LogEventRequest_TEST_EVENT, LogEventResponse>
{
	public LogEventRequest_TEST_EVENT() : base("LogEventRequest")
    {
        request.AddString("eventKey", "TEST_EVENT");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_TEST_EVENT Set_platoonID( string value ) 
    {
       	// This is the only field besides the fixed eventKey.
       	request.AddString("platoonID", value);
       	return this;
    }
}
}
