/*
 * Sends the "PLATOON_WAITING_AREA" challenge event. Construct it, then chain setters that add the
 * challenge id, platoon id, member name and member id as strings and memberTrophies as a number.
 * The server's answer becomes a LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_PLATOON_WAITING_AREA : GSTypedRequest<LogChallengeEventRequest_PLATOON_WAITING_AREA, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_PLATOON_WAITING_AREA() : base("LogChallengeEventRequest")
    {
        // Every instance starts with eventKey already set. Setters only add further fields to the
        // same request data.
        request.AddString("eventKey", "PLATOON_WAITING_AREA");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // A reply that is not GSData turns into null through `as` before it reaches
        // LogChallengeEventResponse.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_PLATOON_WAITING_AREA SetChallengeInstanceId(string challengeInstanceId)
    {
        // Returning this lets calls chain, for example
        // .SetChallengeInstanceId("c1").Set_platoonID("p1").
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_PLATOON_WAITING_AREA Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogChallengeEventRequest_PLATOON_WAITING_AREA Set_memberName( string value ) 
    {
       	request.AddString("memberName", value);
       	return this;
    }
    public LogChallengeEventRequest_PLATOON_WAITING_AREA Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
    public LogChallengeEventRequest_PLATOON_WAITING_AREA Set_memberTrophies( long value ) 
    {
       	// Trophies go in as a number, not a string. For example, Set_memberTrophies(250) adds
       	// memberTrophies = 250.
       	request.AddNumber("memberTrophies", value);
       	return this;
    }
}
}
