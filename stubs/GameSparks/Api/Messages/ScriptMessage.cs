// Stand-in for GameSparks.Api.Messages.ScriptMessage: a message sent by a server script.
using GameSparks.Core;
namespace GameSparks.Api.Messages
{
    public class ScriptMessage : GSMessage
    {
        public ScriptMessage(GSData data) : base(data)
        {
        }
    }
}
