/*
 * Builds the "PLAYER_ADD_CARD" challenge event. The challenge id is added as a string, and card
 * type and card level as numbers, all through chained setters, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_PLAYER_ADD_CARD : GSTypedRequest<LogChallengeEventRequest_PLAYER_ADD_CARD, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_PLAYER_ADD_CARD() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "PLAYER_ADD_CARD");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` yields null if the reply is not GSData.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_PLAYER_ADD_CARD SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_PLAYER_ADD_CARD Set_CARD_TYPE( long value ) 
    {
       	// Both card fields are numeric. For example, Set_CARD_TYPE(3).Set_CARD_LEVEL(2) adds
       	// CARD_TYPE = 3 and CARD_LEVEL = 2.
       	request.AddNumber("CARD_TYPE", value);
       	return this;
    }
    public LogChallengeEventRequest_PLAYER_ADD_CARD Set_CARD_LEVEL( long value ) 
    {
       	request.AddNumber("CARD_LEVEL", value);
       	return this;
    }
}
}
