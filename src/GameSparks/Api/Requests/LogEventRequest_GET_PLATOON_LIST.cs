/*
 * Sends a "LogEventRequest" keyed "GET_PLATOON_LIST" with no challenge id. Its one setter adds a
 * numeric count, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_GET_PLATOON_LIST : GSTypedRequest<LogEventRequest_GET_PLATOON_LIST, LogEventResponse>
{
	public LogEventRequest_GET_PLATOON_LIST() : base("LogEventRequest")
    {
        request.AddString("eventKey", "GET_PLATOON_LIST");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_GET_PLATOON_LIST Set_platoonsToRetrieve( long value ) 
    {
       	// For example, Set_platoonsToRetrieve(5) adds platoonsToRetrieve = 5.
       	request.AddNumber("platoonsToRetrieve", value);
       	return this;
    }
}
}
