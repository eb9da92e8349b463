/*
 * Sends the "TEAM_OWNER_LEAVES" challenge event. The challenge id, platoon id and member id are
 * added as strings through chained setters, and the reply is wrapped as LogChallengeEventResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_TEAM_OWNER_LEAVES : GSTypedRequest<LogChallengeEventRequest_TEAM_OWNER_LEAVES, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_TEAM_OWNER_LEAVES() : base("LogChallengeEventRequest")
    {
        request.AddString("eventKey", "TEAM_OWNER_LEAVES");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // `as` turns a reply that is not GSData into null.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_TEAM_OWNER_LEAVES SetChallengeInstanceId(string challengeInstanceId)
    {
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_TEAM_OWNER_LEAVES Set_platoonID( string value ) 
    {
       	// The platoon and member ids are both plain strings, added in whatever order the setters
       	// are called.
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogChallengeEventRequest_TEAM_OWNER_LEAVES Set_memberID( string value ) 
    {
       	request.AddString("memberID", value);
       	return this;
    }
}
}
