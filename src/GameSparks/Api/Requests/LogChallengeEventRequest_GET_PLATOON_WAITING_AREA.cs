/*
 * Prepares a challenge event keyed "GET_PLATOON_WAITING_AREA". The constructor fixes the key, the
 * chained setters add the challenge id, platoon id and member name as string fields, and the reply
 * is wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_GET_PLATOON_WAITING_AREA : GSTypedRequest<LogChallengeEventRequest_GET_PLATOON_WAITING_AREA, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_GET_PLATOON_WAITING_AREA() : base("LogChallengeEventRequest")
    {
        // The key is written in the constructor, so it is present before any setter runs, and no
        // setter can change it.
        request.AddString("eventKey", "GET_PLATOON_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` gives null for a reply that is not GSData, and that null goes straight to the
        // response constructor.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_GET_PLATOON_WAITING_AREA SetChallengeInstanceId(string challengeInstanceId)
    {
        // This is what ties the event to one challenge. The LogEventRequest_ versions of these
        // events have no such field.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_GET_PLATOON_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogChallengeEventRequest_GET_PLATOON_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
}
}
