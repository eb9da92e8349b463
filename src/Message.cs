/// <summary>
/// Contains the serializable message classes to send between the client and other clients.
/// Also contains enumerated classes of message types to make it easier to decide which sub-system will process the message.
/// </summary>
using System;
using UnityEngine;



/// <summary>
/// Base type that gets serialized. Subclasses override both methods, and MatchMessageManager routes
/// on GetMessageClass, so a subclass must return the right MessageClass to reach its processor.
/// </summary>
[Serializable]
public class Message {

    public Message() {

    }


	public virtual string GetMessageType() { return "none"; }
	/// <summary>
	/// MessageClass.None has no case in the router, so a plain Message is ignored there.
	/// </summary>
	public virtual MessageClass GetMessageClass() { return MessageClass.None; }
}




/// <summary>
/// MatchMessageManager has no case for its class, so on arrival it is dropped.
/// </summary>
[Serializable]
public class ATestMessage: Message {
	public int value;

	public ATestMessage(int v) {
		this.value  =  v;
	}


	public override string GetMessageType() {
		return "A-TestMessage";
	}

	public override MessageClass GetMessageClass() {
		return MessageClass.ATestMessage;
	}
}



[Serializable]
public class WorldStateChecksumMessage: Message {
	public ushort step;
	public int checksum;


	/// <summary>
	/// Copies only the completed step number and its checksum. The remote side feeds these into its
	/// verifier as the Remote team's checksum.
	/// </summary>
	public WorldStateChecksumMessage(ChecksumForStep input) {
		this.step  =  input.stepJustCompleted;
		this.checksum  =  input.checksum;
	}


	public override string GetMessageType() {
		return "World State Checksum";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.WorldStateChecksumMessage;
	}


	public override string ToString() {
		return string.Format("[WorldStateChecksumMessage step = {0}, checksum = #{1}]", step, checksum);
	}
}



/// <summary>
/// Its DebugMessage class also has no routing case, so nothing processes it on arrival.
/// </summary>
[Serializable]
public class DebugStringMessage: Message {
	public string message;

	public DebugStringMessage(string _message) {
		this.message  =  _message;
	}


	public override string GetMessageType() {
		return "Debug Message";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.DebugMessage;
	}
}




/// <summary>
/// Parallel arrays: messages[i] is the input for steps[i]. Replies to AskForLostInput reuse the
/// requested steps array in the same order.
/// </summary>
[Serializable]
public class PlayerInputMessage: Message {
	public PlayerInput[] messages;
	public ushort[] steps;

	public PlayerInputMessage(PlayerInput[] _messages, ushort[] _steps) {
		this.messages  =  _messages;
		this.steps  =  _steps;
	}


	public override string GetMessageType() {
		return "Player Multiple Input Message";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.PlayerInputMessage;
	}
}



/// <summary>
/// Lists the steps whose inputs the sender did not receive. The receiver answers with a
/// PlayerInputMessage carrying its local inputs for those steps.
/// </summary>
[Serializable]
public class AskForLostInput: Message {
	public ushort[] steps;

	public AskForLostInput(ushort[] _steps) {
		this.steps  =  _steps;
	}


	public override string GetMessageType() {
		return "Ask For Multiple Lost Input Message";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.AskForLostInputMessage;
	}
}




/// <summary>
/// Carries the spell type, level and the step it was activated on. The receiving side hands it
/// whole to the spell service.
/// </summary>
[Serializable]
public class SpellMessage: Message {
	public SpellType spellType;
	public int stepOfActivation;
	public int levelOfSpell;


	public SpellMessage(SpellType _spellType, int _step, int _level) {
		this.spellType  =  _spellType;
		this.stepOfActivation  =  _step;
		this.levelOfSpell  =  _level;
	}


	public override string GetMessageType() {
		return "Spell Message";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.Spell;
	}
}



/// <summary>
/// Has no fields, because its class alone is the signal. Receivers set a flag on the first copy and
/// ignore the rest.
/// </summary>
[Serializable]
public class ConfirmationMessage: Message {
// we may need to confirm some last messages so the game can finish

	public ConfirmationMessage() {}


	public override string GetMessageType() {
		return "Confirmation Message";
	}


	public override MessageClass GetMessageClass() {
		return MessageClass.ConfirmationMessage;
	}
}
