/*
 * Builds the "REMOVE_PLATOON_BY_NAME" log event. Its one setter adds a platoonID string, and the
 * reply becomes a LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_REMOVE_PLATOON_BY_NAME : GSTypedRequest<LogEventRequest_REMOVE_PLATOON_BY_NAME, LogEventResponse>
{
	public LogEventRequest_REMOVE_PLATOON_BY_NAME() : base("LogEventRequest")
    {
        request.AddString("eventKey", "REMOVE_PLATOON_BY_NAME");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_REMOVE_PLATOON_BY_NAME Set_platoonID( string value ) 
    {
       	// platoonID is the only payload field this class can add.
       	request.AddString("platoonID", value);
       	return this;
    }
}
}
