/*
 * Assembles a "REGISTER_PLATOON" challenge event. The constructor fixes the event key, and chained
 * setters add the challenge id, platoon id, name, type and description as strings, plus required
 * trophies as a number. The server reply is turned into a LogChallengeEventResponse by
 * BuildResponse.
 */
using GameSparks.Core;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Requests
{
public class LogChallengeEventRequest_REGISTER_PLATOON : GSTypedRequest<LogChallengeEventRequest_REGISTER_PLATOON, LogChallengeEventResponse>
{
	public LogChallengeEventRequest_REGISTER_PLATOON() : base("LogChallengeEventRequest")
    {
        // The key is set once here. Every field added later sits alongside it in the same request
        // data.
        request.AddString("eventKey", "REGISTER_PLATOON");
    }

  
    override protected GSTypedResponse BuildResponse(GSObject response)
    {
        // Passes null onward when the reply object is not GSData, because `as` does not throw.
        return new LogChallengeEventResponse(response as GSData);
    }


    public LogChallengeEventRequest_REGISTER_PLATOON SetChallengeInstanceId(string challengeInstanceId)
    {
        // Each setter returns this, so a full registration can be written as one chained
        // expression.
        request.AddString("challengeInstanceId", challengeInstanceId);
        return this;
    }
    public LogChallengeEventRequest_REGISTER_PLATOON Set_platoonID( string value ) 
    {
       	request.AddString("platoonID", value);
       	return this;
    }
    public LogChallengeEventRequest_REGISTER_PLATOON Set_platoonName( string value ) 
    {
       	request.AddString("platoonName", value);
       	return this;
    }
    public LogChallengeEventRequest_REGISTER_PLATOON Set_platoonType( string value ) 
    {
       	request.AddString("platoonType", value);
       	return this;
    }
    public LogChallengeEventRequest_REGISTER_PLATOON Set_platoonDescription( string value ) 
    {
       	request.AddString("platoonDescription", value);
       	return this;
    }
    public LogChallengeEventRequest_REGISTER_PLATOON Set_platoonRequiredTrophies( long value ) 
    {
       	// The only numeric field here. For example, Set_platoonRequiredTrophies(500) adds
       	// platoonRequiredTrophies = 500.
       	request.AddNumber("platoonRequiredTrophies", value);
       	return this;
    }
}
}
