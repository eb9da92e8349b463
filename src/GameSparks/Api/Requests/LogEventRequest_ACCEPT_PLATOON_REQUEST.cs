/*
 * Builds typed GameSparks requests that log the ACCEPT_PLATOON_REQUEST event. One variant logs a
 * plain event, and the other logs it within a challenge. Each constructor fixes the request type
 * and event key. The setters add named attributes to the same underlying request and return the
 * instance, so calls can be chained before sending. BuildResponse wraps the raw server object in
 * the matching typed response.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_ACCEPT_PLATOON_REQUEST : GSTypedRequest<LogEventRequest_ACCEPT_PLATOON_REQUEST, LogEventResponse>
	{
		public LogEventRequest_ACCEPT_PLATOON_REQUEST() : base("LogEventRequest")
		{
			request.AddString("eventKey", "ACCEPT_PLATOON_REQUEST");
		}

		/// <summary>
		/// Casts the raw object to GSData to build the typed response this request class declares.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_ACCEPT_PLATOON_REQUEST Set_platoonID( string value )
		{
			request.AddString("platoonID", value);
			return this;
		}
		public LogEventRequest_ACCEPT_PLATOON_REQUEST Set_memberID( string value )
		{
			request.AddString("memberID", value);
			return this;
		}
	}

	public class LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST : GSTypedRequest<LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST, LogChallengeEventResponse>
	{
		public LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST() : base("LogChallengeEventRequest")
		{
			request.AddString("eventKey", "ACCEPT_PLATOON_REQUEST");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogChallengeEventResponse((GSData)response);
		}

		/// <summary>
		/// The challenge variant also needs the challenge instance identifier.
		/// </summary>
		public LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST SetChallengeInstanceId(string challengeInstanceId) {
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}

		public LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST Set_platoonID( string value )
		{
			request.AddString("platoonID", value);
			return this;
		}
		public LogChallengeEventRequest_ACCEPT_PLATOON_REQUEST Set_memberID( string value )
		{
			request.AddString("memberID", value);
			return this;
		}
	}
}
