/*
 * Assembles the "REGISTER_PLATOON" log event without a challenge id. Chained setters add the
 * platoon id, name, type and description as strings and required trophies as a number, and the
 * reply comes back as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_REGISTER_PLATOON : GSTypedRequest<LogEventRequest_REGISTER_PLATOON, LogEventResponse>
{
	public LogEventRequest_REGISTER_PLATOON() : base("LogEventRequest")
    {
        // The key is fixed here, before any setter runs.
        request.AddString("eventKey", "REGISTER_PLATOON");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_REGISTER_PLATOON Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogEventRequest_REGISTER_PLATOON Set_platoonName( string value ) 
    {
       	request.AddString("platoonName", value);
       	return this;
    }
    public LogEventRequest_REGISTER_PLATOON Set_platoonType( string value ) 
    {
       	request.AddString("platoonType", value);
       	return this;
    }
    public LogEventRequest_REGISTER_PLATOON Set_platoonDescription( string value ) 
    {
       	request.AddString("platoonDescription", value);
       	return this;
    }
    public LogEventRequest_REGISTER_PLATOON Set_platoonRequiredTrophies( long value ) 
    {
       	// The only numeric field. For example, Set_platoonRequiredTrophies(300) adds
       	// platoonRequiredTrophies = 300.
       	request.AddNumber("platoonRequiredTrophies", value);
       	return this;
    }
}
}
