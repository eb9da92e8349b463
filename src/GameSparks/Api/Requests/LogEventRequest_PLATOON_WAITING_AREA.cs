using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
/// <summary>
/// Sends the "PLATOON_WAITING_AREA" log event. The constructor fixes the key, chained setters add
/// the platoon id, member name and member id as strings and trophies as a number, and the reply is
/// wrapped as LogEventResponse.
/// </summary>
public class LogEventRequest_PLATOON_WAITING_AREA : GSTypedRequest<LogEventRequest_PLATOON_WAITING_AREA, LogEventResponse>
{
	public LogEventRequest_PLATOON_WAITING_AREA() : base("LogEventRequest")
    {
        // Unlike the LogChallengeEventRequest_ version, no challenge id field exists here.
        request.AddString("eventKey", "PLATOON_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_PLATOON_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogEventRequest_PLATOON_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
    public LogEventRequest_PLATOON_WAITING_AREA Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
    public LogEventRequest_PLATOON_WAITING_AREA Set_memberTrophies( long value ) 
    {
       	// For example, Set_memberTrophies(120) adds memberTrophies = 120 as a number.
       	request.AddNumber("memberTrophies", value);
       	return this;
    }
}
}
