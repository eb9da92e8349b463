// Stand-in for GameSparks.Core.GSObject: the data of a response as the SDK hands it to a request's BuildResponse.
using System.Collections.Generic;

namespace GameSparks.Core
{
    public class GSObject : GSData
    {
        public GSObject(IDictionary<string, object> data) : base(data)
        {
        }
    }
}
