/*
 * Builds the "PLAYER_ADD_CARD" log event. Card type and card level are added as numbers through
 * chained setters, and the reply is wrapped as LogEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogEventRequest_PLAYER_ADD_CARD : GSTypedRequest<LogEventRequest_PLAYER_ADD_CARD, LogEventResponse>
{
	public LogEventRequest_PLAYER_ADD_CARD() : base("LogEventRequest")
    {
        request.AddString("eventKey", "PLAYER_ADD_CARD");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        return new LogEventResponse(response as GSData);
    }


    public LogEventRequest_PLAYER_ADD_CARD Set_CARD_TYPE( long value ) 
    {
       	// For example, Set_CARD_TYPE(4).Set_CARD_LEVEL(1) adds CARD_TYPE = 4 and CARD_LEVEL = 1.
       	request.AddNumber("CARD_TYPE", value);
       	return this;
    }
    public LogEventRequest_PLAYER_ADD_CARD Set_CARD_LEVEL( long value ) 
    {
       	request.AddNumber("CARD_LEVEL", value);
       	return this;
    }
}
}
