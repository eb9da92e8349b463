// Stand-in for GameSparks.Core.GSMessage: messages the service pushes, made by the handler registered for their class name.
using System;
using System.Collections.Generic;

namespace GameSparks.Core
{
    public class GSMessage
    {
        public static IDictionary<string, Func<GSData, GSMessage>> handlers = new Dictionary<string, Func<GSData, GSMessage>>();

        protected GSData data;

        public GSMessage(GSData data)
        {
            this.data = data;
        }

        public virtual void NotifyListeners()
        {
        }
    }
}
