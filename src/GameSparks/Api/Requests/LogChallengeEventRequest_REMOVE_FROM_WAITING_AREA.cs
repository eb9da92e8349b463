/*
 * Builds the "REMOVE_FROM_WAITING_AREA" challenge event. Chained setters add the challenge id,
 * member name, platoon id and member id, all as strings, after the constructor has fixed the event
 * key. The reply is wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA : GSTypedRequest<LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA() : base("LogChallengeEventRequest")
    {
        // Because the key is written before any setter, the request is already tagged even if no
        // setter is ever called.
        request.AddString("eventKey", "REMOVE_FROM_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // A reply that is not GSData becomes null via `as`.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA SetChallengeInstanceId(string challengeInstanceId)
    {
        // Setters can be called in any order, since each one only adds its own field and returns
        // the same object.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
    public LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogChallengeEventRequest_REMOVE_FROM_WAITING_AREA Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
}
}
