/*
 * Sends the "REMOVE_ALL_COLLECTIONS" log event. No setters exist, so it carries only its fixed
 * key, and the reply becomes a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_REMOVE_ALL_COLLECTIONS : GSTypedRequest<LogEventRequest_REMOVE_ALL_COLLECTIONS, LogEventResponse>
{
	public LogEventRequest_REMOVE_ALL_COLLECTIONS() : base("LogEventRequest")
    {
        request.AddString("eventKey", "REMOVE_ALL_COLLECTIONS");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


}
}
