// Stand-in for GameSparks.Api.Responses.ListTeamChatResponse: chat lines (fromId, who, message), newest first.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class ListTeamChatResponse : GSTypedResponse
    {
        public ListTeamChatResponse(GSData data) : base(data)
        {
        }

        public List<GSData> ChatMessages
        {
            get
            {
                List<GSData> messages = new List<GSData>();
                object list;
                response.BaseData.TryGetValue("chatMessages", out list);
                foreach (object item in (list as IEnumerable<object>) ?? new object[0])
                    messages.Add(new GSData(item as IDictionary<string, object>));
                return messages;
            }
        }
    }
}
