/*
 * Builds the "TEAM_OWNER_LEAVES" log event. A platoon id and a member id are added as strings
 * through chained setters, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_TEAM_OWNER_LEAVES : GSTypedRequest<LogEventRequest_TEAM_OWNER_LEAVES, LogEventResponse>
{
	public LogEventRequest_TEAM_OWNER_LEAVES() : base("LogEventRequest")
    {
        request.AddString("eventKey", "TEAM_OWNER_LEAVES");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_TEAM_OWNER_LEAVES Set_platoonID( string value ) 
    {
       	// Returns this, so Set_memberID can follow in the same chain.
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogEventRequest_TEAM_OWNER_LEAVES Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
}
}
