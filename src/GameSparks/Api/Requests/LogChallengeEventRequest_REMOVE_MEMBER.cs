/*
 * Prepares the "REMOVE_MEMBER" challenge event. The challenge id, team id and the id of the player
 * to remove are added as strings through chained setters, and the reply is wrapped as
 * LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_REMOVE_MEMBER : GSTypedRequest<LogChallengeEventRequest_REMOVE_MEMBER, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_REMOVE_MEMBER() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "REMOVE_MEMBER");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` gives null for a reply that is not GSData.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_REMOVE_MEMBER SetChallengeInstanceId(string challengeInstanceId)
    {
        // Returning this allows, for example,
        // .SetChallengeInstanceId("c1").Set_teamId("t1").Set_playerToRemoveId("u2").
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_REMOVE_MEMBER Set_teamId( string value ) 
    {
       	request.AddString("teamId", value);
       	return this;
    }
    public LogChallengeEventRequest_REMOVE_MEMBER Set_playerToRemoveId( string value ) 
    {
       	request.AddString("playerToRemoveId", value);
       	return this;
    }
}
}
