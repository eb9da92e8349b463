/*
 * Builds the "GET_PLATOON_WAITING_AREA" log event, which is not tied to a challenge. Chained
 * setters add the platoon id and member name as strings, and the reply becomes a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_GET_PLATOON_WAITING_AREA : GSTypedRequest<LogEventRequest_GET_PLATOON_WAITING_AREA, LogEventResponse>
{
	public LogEventRequest_GET_PLATOON_WAITING_AREA() : base("LogEventRequest")
    {
        request.AddString("eventKey", "GET_PLATOON_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` yields null if the reply is not GSData.
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_GET_PLATOON_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogEventRequest_GET_PLATOON_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
}
}
