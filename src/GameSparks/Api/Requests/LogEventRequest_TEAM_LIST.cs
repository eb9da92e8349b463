/*
 * Sends the "TEAM_LIST" log event. It has no setters, so only the fixed key is sent, and the reply
 * becomes a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_TEAM_LIST : GSTypedRequest<LogEventRequest_TEAM_LIST, LogEventResponse>
{
	public LogEventRequest_TEAM_LIST() : base("LogEventRequest")
    {
        request.AddString("eventKey", "TEAM_LIST");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


}
}
