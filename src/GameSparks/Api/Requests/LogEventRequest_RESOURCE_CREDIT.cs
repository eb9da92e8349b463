/*
 * Builds a chained GameSparks log event request for RESOURCE_CREDIT, carrying the resource type,
 * the amount and the reason as event attributes. Responses come back as LogEventResponse.
 */
using GameSparks.Api.Messages;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Requests;

namespace GameSparks.Api.Requests{
	public class LogEventRequest_RESOURCE_CREDIT : GSTypedRequest<LogEventRequest_RESOURCE_CREDIT, LogEventResponse>
	{
		public LogEventRequest_RESOURCE_CREDIT() : base("LogEventRequest")
		{
			request.AddString("eventKey", "RESOURCE_CREDIT");
		}

		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LogEventResponse((GSData)response);
		}

		public LogEventRequest_RESOURCE_CREDIT Set_resourceType( string value )
		{
			request.AddString("resourceType", value);
			return this;
		}
		public LogEventRequest_RESOURCE_CREDIT Set_resourceAmount( long value )
		{
			// The amount goes in as a number rather than a string.
			request.AddNumber("resourceAmount", value);
			return this;
		}
		public LogEventRequest_RESOURCE_CREDIT Set_reasonForCredit( string value )
		{
			request.AddString("reasonForCredit", value);
			return this;
		}
	}
}
