/*
 * Routes each incoming message, by its MessageClass, to one of four processors built in the
 * constructor, and drives the match-setup exchange. Setup sends the local player data and, on
 * player 1 only, a random seed. It then sends the local unit placements and merges them with the
 * remote ones into one ordered array. Processors receive the client game on every call instead of
 * keeping it. The player-input processor also keeps the list of pending lost-input requests that
 * AskForLostMessages counts down.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Responsible for taking Message structs and feeding them into the correct subsystem in the UnifiedNetworkClientGame.
/// This class allows us to break out the processing responsibility into various sub-components.
/// </summary>
public class MatchMessageManager
{
	/// <summary>
	/// Passed to every processor call and read for the verifier, remote spawn data and reliable
	/// sending.
	/// </summary>
	UnifiedNetworkClientGame clientGame;

	public SpellMessageProcessor         spellMessageProcessor;
	public MatchStateMessageProcessor    matchStateMessageProcessor;
	public PlayerInputMessageProcessor   playerInputMessageProcessor;
	public WorldStateMessageProcessor    worldStateMessageProcessor;


	public MatchMessageManager(UnifiedNetworkClientGame _clientGame) {
		clientGame  =  _clientGame;
		spellMessageProcessor  =  new SpellMessageProcessor(ServiceLocator.spellService);
		worldStateMessageProcessor  =  new WorldStateMessageProcessor(clientGame.verifier);
		matchStateMessageProcessor  =  new MatchStateMessageProcessor();
		playerInputMessageProcessor  =  new PlayerInputMessageProcessor(new RemoteInputProvider(0));
	}


	/// <summary>
	/// Classes not listed, such as ATestMessage and DebugMessage, reach the empty default and are
	/// dropped without a log.
	/// </summary>
	public void ProcessMessage(Message msg) {	
		MessageClass messageClass  =  msg.GetMessageClass();
		switch (messageClass) {
			case MessageClass.Spell:
				spellMessageProcessor.ProcessMessage(clientGame, msg);
				break;

			case MessageClass.CharacterPlacementMessage:
			case MessageClass.PlayerDataToSend:
			case MessageClass.RandomSeedToUse:
			case MessageClass.GameIsOver:
			case MessageClass.ConfirmationMessage:
				matchStateMessageProcessor.ProcessMessage(clientGame, msg);
				break;

			case MessageClass.PlayerInputMessage:
			case MessageClass.AskForLostInputMessage:
				playerInputMessageProcessor.ProcessMessage(clientGame, msg);
				break;

			case MessageClass.WorldStateChecksumMessage:
				worldStateMessageProcessor.ProcessMessage(clientGame, msg);
				break;

			default:
				break;
		}
	}


	/// <summary>
	/// Each call counts down every pending lost-input request and re-queues an AskForLostInput for
	/// those that reach zero.
	/// </summary>
	public void AskForLostMessages(MessageQueue _msgQueue) {
		playerInputMessageProcessor.AskForMessagesLostWhichHaventArrivedYet(_msgQueue);
	}

	
	/// <summary>
	/// Only player 1 draws the seed, so both clients end up with the one value: player 1 stores it
	/// here and the other side stores it when RandomSeedToUse arrives. The float range stays below
	/// int.MaxValue, so the cast cannot overflow.
	/// </summary>
	public void SendPlayerData() {
		PlayerDataToSend thePlayerDataToSend  =  new PlayerDataToSend(ServiceLocator.SaveSystem.GetSavedPlayerData());

		clientGame.SendMessageReliably(thePlayerDataToSend);

		//randomSystem
		if (ServiceLocator.isPlayer1) {
			clientGame.newRandomSeed  =  (int)UnityEngine.Random.Range(0f, 1000000000f);
			clientGame.SendMessageReliably(new RandomSeedToUse(clientGame.newRandomSeed));
		}
	}

	
	/// <summary>
	/// Sends the local placements reliably and returns the same array, so the caller can later pass
	/// it to CombineBothSpawnDatasInOrder.
	/// </summary>
	public CharacterSpawnData[] SendAIsData() {
		CharacterSpawnData[] localSpawnData  =  clientGame.placeUnitSystemUI.GetLocalUnitsData();
		clientGame.SendMessageReliably(new CharacterPlacementMessage(localSpawnData));

		return localSpawnData;
	}


	public CharacterSpawnData[] CombineBothSpawnDatasInOrder(CharacterSpawnData[] localSpawnData) {
		List<CharacterSpawnData> pack  =  new List<CharacterSpawnData>();

		List<CharacterSpawnData> localData  =  new List<CharacterSpawnData>(localSpawnData);
		List<CharacterSpawnData> remoteData  =  new List<CharacterSpawnData>(clientGame.remoteSpawnData);

		CharacterSpawnData localIsland  =  new CharacterSpawnData();
		CharacterSpawnData remoteIsland  =  new CharacterSpawnData();

		for (int i  =  0; i < localData.Count; i++) {
			if (localData[i].cardIndex < 0) {
				localIsland  =  localData[i];
				localData.RemoveAt(i);
				break;
			}
		}

		for (int i  =  0; i < remoteData.Count; i++) {
			if (remoteData[i].cardIndex < 0) {
				remoteIsland  =  remoteData[i];
				remoteData.RemoveAt(i);
				break;
			}
		}

		// Both lists are sorted with CharacterSpawnData's own ordering, so unit order does not
		// depend on the order in which each side sent them.
		localData.Sort();
		remoteData.Sort();

		if (ServiceLocator.isPlayer1) {
			pack.Add(localIsland);
			pack.Add(remoteIsland);

			pack.AddRange(localData);
			pack.AddRange(remoteData);
		} else {
			pack.Add(remoteIsland);
			pack.Add(localIsland);

			pack.AddRange(remoteData);
			pack.AddRange(localData);
		}

		return pack.ToArray();
	}
}
