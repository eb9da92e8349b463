// Stand-in for GameSparks.Api.Messages.TeamChatMessage: a chat line pushed to each member of the team.
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public class TeamChatMessage : GSMessage
    {
        public static System.Action<TeamChatMessage> Listener;

        static TeamChatMessage()
        {
            GSMessage.handlers.Add(".TeamChatMessage", data => new TeamChatMessage(data));
        }

        public TeamChatMessage(GSData data) : base(data)
        {
        }

        public string TeamId { get { return data.GetString("teamId"); } }
        public string FromId { get { return data.GetString("fromId"); } }
        public string Who { get { return data.GetString("who"); } }
        public string Message { get { return data.GetString("message"); } }

        public override void NotifyListeners()
        {
            if (Listener != null)
                Listener(this);
        }
    }
}
