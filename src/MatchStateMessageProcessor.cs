/*
 * Applies the match-setup and match-end messages to the client game. Flags on the game make
 * confirmation, player data and game-over take effect at most once. Seeds and placements are
 * simply stored on each arrival.
 */
using UnityEngine;


public class MatchStateMessageProcessor : MessageProcessor
{
	public MatchStateMessageProcessor(){
	}

	/// <summary>
	/// Processes a single Message from the network into an action.
	/// </summary>
	public void ProcessMessage(UnifiedNetworkClientGame clientGame, Message msg) {
		MessageClass messageClass  =  msg.GetMessageClass();
		switch (messageClass) {
			case MessageClass.ConfirmationMessage: {
				// Duplicate confirmations return early. The only effect of a confirmation is
				// setting this flag.
				if (clientGame.hasRecievedConfirmationMessage) {
					return;
				}	
				clientGame.hasRecievedConfirmationMessage  =  true;

				break;
			}

			case MessageClass.GameIsOver: 
			{
				// If game-over was already received, or this side already sent its last message,
				// the flag is set and FinishGame is not called again.
				if (clientGame.hasGameOverMessage || clientGame.hasSendLastMsg) {
					clientGame.hasGameOverMessage  =  true;
					return;
				}
				GameIsOverMessage msgOver  =  msg as GameIsOverMessage;
				clientGame.FinishGame(msgOver);
				Debug.LogFormat("<color=olive>Recieved the msg about finish game on {0} </color>", msgOver.stepOfGameOver);
				break;
          		}

			case MessageClass.PlayerDataToSend: {
				// The flag is set before the update, so a resent copy of the player data cannot
				// trigger UpdateRemoteCharacterInformationAndSend a second time.
				if (clientGame.hasRecievedDataMessage) {
					return;
				}
				clientGame.hasRecievedDataMessage  =  true;

				PlayerDataToSend msgPlayerData  =  msg as PlayerDataToSend;
				clientGame.UpdateRemoteCharacterInformationAndSend(msgPlayerData);
				break;
			}

			case MessageClass.RandomSeedToUse: {
				RandomSeedToUse msgSeed  =  msg as RandomSeedToUse;
				// There is no guard here, so a later seed message overwrites an earlier one.
				clientGame.newRandomSeed  =  msgSeed.seed;
				break;
			}

			case MessageClass.CharacterPlacementMessage: {
				CharacterPlacementMessage msgCharacterPlacement  =  msg as CharacterPlacementMessage;
				clientGame.SetRemoteSpawnData(msgCharacterPlacement);
				break;
			}

			default:
				// Logs the type name, class and message for any class routed here that this switch
				// does not handle.
				Debug.LogFormat("Don't know how to handle message:{0}:{1}:{2}", msg.GetMessageType(), msg.GetMessageClass(), msg);
				break;
		}
	}
}
