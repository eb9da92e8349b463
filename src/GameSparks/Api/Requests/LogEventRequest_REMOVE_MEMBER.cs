/*
 * Sends the "REMOVE_MEMBER" log event. A team id and the id of the player to remove are added as
 * strings, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_REMOVE_MEMBER : GSTypedRequest<LogEventRequest_REMOVE_MEMBER, LogEventResponse>
{
	public LogEventRequest_REMOVE_MEMBER() : base("LogEventRequest")
    {
        request.AddString("eventKey", "REMOVE_MEMBER");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_REMOVE_MEMBER Set_teamId( string value ) 
    {
       	// Returns this, so Set_playerToRemoveId can follow in the same chain.
       	request.AddString("teamId", value);
       	return this;
    }
    public LogEventRequest_REMOVE_MEMBER Set_playerToRemoveId( string value ) 
    {
       	request.AddString("playerToRemoveId", value);
       	return this;
    }
}
}
