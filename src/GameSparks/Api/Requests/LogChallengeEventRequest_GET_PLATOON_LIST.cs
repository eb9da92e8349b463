/*
 * Builds a "LogChallengeEventRequest" whose eventKey is fixed to "GET_PLATOON_LIST". Each setter
 * adds one field to the inherited request data and returns the same object, so calls chain.
 * Replies are wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_GET_PLATOON_LIST : GSTypedRequest<LogChallengeEventRequest_GET_PLATOON_LIST, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_GET_PLATOON_LIST() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "GET_PLATOON_LIST");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` gives null when the reply is not GSData, so in that case null is what gets passed
        // on.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_GET_PLATOON_LIST SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_GET_PLATOON_LIST Set_platoonsToRetrieve( long value ) 
    {
       	// Stored as a number, so Set_platoonsToRetrieve(10) adds the field platoonsToRetrieve =
       	// 10.
       	request.AddNumber("platoonsToRetrieve", value);
       	return this;
    }
}
}
