/*
 * Turns server script messages registered under ".ScriptMessage_JoinTeamMessage" into typed
 * objects and passes each one to one static callback shared by every instance.
 */
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
public class ScriptMessage_JoinTeamMessage : ScriptMessage
{
	// event signature for event triggered by script message ScriptMessage_JoinTeamMessage
	public static System.Action<ScriptMessage_JoinTeamMessage> Listener;
	/// <summary>
	/// A static constructor runs once, before the type is first used, so this handler is registered
	/// only after some code touches the class.
	/// </summary>
	static ScriptMessage_JoinTeamMessage() {
    	GSMessage.handlers.Add(".ScriptMessage_JoinTeamMessage", Create);
	}

    private static ScriptMessage_JoinTeamMessage Create(GSData data) {
       	ScriptMessage_JoinTeamMessage message = new ScriptMessage_JoinTeamMessage(data);
       	return message;
   	}

    public ScriptMessage_JoinTeamMessage(GSData data) : base(data)
    {
   	}

	public override void NotifyListeners()
	{
		// With no callback set, the message is dropped. Assigning Listener with = replaces any
		// earlier subscriber, while += adds one.
		if (Listener != null)
		{
			Listener(this);
		}
	}
}
}
