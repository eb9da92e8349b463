/*
 * Builds the "REMOVE_FROM_WAITING_AREA" log event. The member name, platoon id and member id are
 * added as strings through chained setters, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_REMOVE_FROM_WAITING_AREA : GSTypedRequest<LogEventRequest_REMOVE_FROM_WAITING_AREA, LogEventResponse>
{
	public LogEventRequest_REMOVE_FROM_WAITING_AREA() : base("LogEventRequest")
    {
        request.AddString("eventKey", "REMOVE_FROM_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` produces null for a reply that is not GSData.
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_REMOVE_FROM_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
    public LogEventRequest_REMOVE_FROM_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogEventRequest_REMOVE_FROM_WAITING_AREA Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
}
}
