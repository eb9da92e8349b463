using UnityEngine;

/// <summary>
/// Messages sent across the network for cross-checking our world states for consistency and detecting or stopping
/// de-synchronization bugs before it actually happens. This is the reason that the behaviour of our game must be deterministic.
/// </summary>  
public class WorldStateMessageProcessor : MessageProcessor
{
	private ChecksumVerifier verifier;


	public WorldStateMessageProcessor(ChecksumVerifier _verifier) {
		this.verifier  =  _verifier;
	}


	/// <summary>
	/// Only WorldStateChecksumMessage is routed here. The remote checksum is stored under its step
	/// so the verifier can cross-check it against ours.
	/// </summary>
	public void ProcessMessage(UnifiedNetworkClientGame clientGame, Message msg) {
		WorldStateChecksumMessage wscMessage  =  msg as WorldStateChecksumMessage;

		verifier.AddChecksum(Team.Remote, wscMessage.step, wscMessage.checksum);
	}

}
