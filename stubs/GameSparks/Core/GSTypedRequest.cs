// Stand-in for GameSparks.Core.GSTypedRequest: sends the request to the in-process backend (LocalBackend); the callback runs on a later frame, as with the real service.
using System;

namespace GameSparks.Core
{
    public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected GSRequestData request = new GSRequestData();

        protected GSTypedRequest(string requestType)
        {
            request.AddString("@class", "." + requestType);
        }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        public void Send(Action<TResponse> callback)
        {
            GSObject answer = new GSObject(LocalBackend.Handle(request.BaseData));
            LocalBackend.Deliver(() =>
            {
                if (callback != null)
                    callback((TResponse)BuildResponse(answer));
            });
        }
    }
}
