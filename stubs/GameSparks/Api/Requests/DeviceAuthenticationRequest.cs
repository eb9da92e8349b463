// Stand-in for GameSparks.Api.Requests.DeviceAuthenticationRequest: logs in (or registers) the player of this device.
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest")
        {
            request.AddString("deviceId", SystemInfo.deviceUniqueIdentifier);
        }

        protected override GSTypedResponse BuildResponse(GSObject response)
        {
            return new AuthenticationResponse(response);
        }

        public DeviceAuthenticationRequest SetDisplayName(string displayName)
        {
            request.AddString("displayName", displayName);
            return this;
        }
    }
}
