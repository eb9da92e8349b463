/// <summary>
/// Responsible for processing all of a Player's Input messages to the network and back out into the local client.
/// </summary>
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerInputMessageProcessor : MessageProcessor
{
	// everything to compare in recieving messages
	private class PlayerInputSoloMessage {
		public PlayerInput input;
		public ushort step;

		public PlayerInputSoloMessage(PlayerInput _input, ushort _step) {
			this.input  =  _input;
			this.step = _step;
		}
	}


	RemoteInputProvider remoteInput;
	public int numberOfCorrectPredictions;
	/// <summary>
	/// Each entry is one run of consecutive missing steps, identified by its first step, and it
	/// stays until a reply starting at that step arrives.
	/// </summary>
	public List<InputsMissing> inputsMissing  =  new List<InputsMissing>();




	/// <summary>
	/// Processes all of a message's player's input events and records them locally.
	/// This uses the "predictive" system to allow players to receive input events before our interpolation time
	/// in order to keep smooth synchronization and prevent the game from waiting to progress.
	/// </summary>
	public PlayerInputMessageProcessor(RemoteInputProvider _remoteInput){
		this.remoteInput  =  _remoteInput;
	}




	public void ProcessMessage(UnifiedNetworkClientGame clientGame, Message msg) {
		MessageClass messageClass  =  msg.GetMessageClass();

		switch (messageClass) {
			// Replies with the local player's stored input for each requested step. The same steps
			// array is reused so indices line up. The reply is queued, not sent immediately.
			case MessageClass.AskForLostInputMessage: {				
				AskForLostInput msgMissingSteps  =  msg as AskForLostInput;

				PlayerInput[] pack  =  new PlayerInput[msgMissingSteps.steps.Length];

				for (int i  =  0; i < msgMissingSteps.steps.Length; ++i) {
					pack[i]  =  ServiceLocator.simulation.GetLocalPlayer().inputProvider.GetInput(msgMissingSteps.steps[i]);
				}

				PlayerInputMessage msgMissingInputs = new PlayerInputMessage(pack, msgMissingSteps.steps);

				clientGame.messageQueue.Queue(msgMissingInputs);
				break;
			}

			case MessageClass.PlayerInputMessage: {
				PlayerInputMessage msgIncomingInput  =  msg as PlayerInputMessage;

				bool wasPredictedStepCorrect  =  true; // the first step needs to be correct, otherwise the next steps will be pointless
					// if the first prediction is incorrect, the next steps will be predicted based on false values

				for (int i  =  0; i < msgIncomingInput.steps.Length; ++i) {
					// Only steps whose stored remote input is still a prediction are handled. A
					// step that already holds a real input is skipped, so a repeated message is
					// not applied twice.
					if (remoteInput.GetInput(msgIncomingInput.steps[i]).fake) {		// this handles a situation in which somehow the msg, already processed still arrives
										// usualy in this case the value == the same value and real==true but not neceserily (there could be a desync)
						PlayerInputSoloMessage soloMessage  =  new PlayerInputSoloMessage(msgIncomingInput.messages[i], msgIncomingInput.steps[i]);
								// controling for lost messages
						if (i==0){
							CheckForLostMessages(clientGame, soloMessage.step);
						}
						
						clientGame.lastStepWhereInputWasRecieved  =  soloMessage.step;

						// After the first wrong prediction, every later step in this message is
						// overwritten with the real input and its saved steps cancelled, without
						// being compared.
						if (wasPredictedStepCorrect) {
							wasPredictedStepCorrect  =  DoPredictionProcess(clientGame, soloMessage);
						}

						else { //to clean predictions
							CancelNextPredictions(clientGame, soloMessage);
						}
					} //otherwise it will just skip the step because it was already processed
				}
				
				clientGame.verifier.SaveChecksumFromFakeAndSendItIfWeCan(clientGame.sync, clientGame.messageQueue, clientGame.simulationSyncer.LogDiagnosticsToFile);
				// Replies to AskForLostInput start with the first missing step, so this clears the
				// matching pending request.
				DiscardFromMissingMultipleInputsList(msgIncomingInput.steps[0]);

				break;
			}
			default:
				Debug.LogFormat("Don't know how to handle message:{0}:{1}:{2}", msg.GetMessageType(), msg.GetMessageClass(), msg);
				break;
		}
	}


	/// <summary>
	/// Matches only on each entry's first step and removes at most one entry.
	/// </summary>
	public void DiscardFromMissingMultipleInputsList(ushort _step){
		for (int i  =  0; i < inputsMissing.Count; i++) {
			if (inputsMissing[i].stepsMissing[0]==_step){
				inputsMissing.RemoveAt(i);
				return;
			}
		}
	}


	/// <summary>
	/// Every pending request is re-sent each 10 calls until its reply arrives and removes it.
	/// </summary>
	public void AskForMessagesLostWhichHaventArrivedYet(MessageQueue _msgQueue){
		for (int i  =  0; i < inputsMissing.Count; i++) {
			inputsMissing[i].stepsToAskAgain--;
			if (inputsMissing[i].stepsToAskAgain<=0){
				_msgQueue.Queue(new AskForLostInput(inputsMissing[i].stepsMissing));
				inputsMissing[i].stepsToAskAgain  =  10;
			}
		}
	}


	/// <summary>
	/// Only forward gaps count. For example, with the last step at 5 and an incoming step of 9,
	/// steps 6, 7 and 8 are recorded and requested, the last step becomes 8, and the caller then
	/// sets it to 9.
	/// </summary>
	void CheckForLostMessages(UnifiedNetworkClientGame clientGame, ushort step){
		if (clientGame.lastStepWhereInputWasRecieved < step) {
			int stepsLost  =  step - (clientGame.lastStepWhereInputWasRecieved + 1);
			
			if (stepsLost >= 1) {
				List<ushort> _stepsMissing  =  new List<ushort>();
				while (clientGame.lastStepWhereInputWasRecieved + 1 < step) {		// in case there are multiple steps missed
					clientGame.lastStepWhereInputWasRecieved++;
					ushort newStepMissing = clientGame.lastStepWhereInputWasRecieved;
					_stepsMissing.Add(newStepMissing);
				}
				
				inputsMissing.Add(new InputsMissing(_stepsMissing.ToArray()));
						
				clientGame.messageQueue.Queue(new AskForLostInput(_stepsMissing.ToArray()));
				// we dont need to save anything, since the step would be executed anyway
			}
		}
	}


	/// <summary>
	/// A wrong prediction is replaced by the real input, sync cancels the saved steps for that
	/// step, and the method returns false. A correct one is marked real and may advance the step
	/// where both inputs are confirmed.
	/// </summary>
	bool DoPredictionProcess(UnifiedNetworkClientGame clientGame, PlayerInputSoloMessage msg) {

		if (!IsPredictionOfInputCorrect(msg)) { //if the prediction was wrong
			
			remoteInput.SetInput(msg.step, msg.input); //we replace the prediction with the real input
			clientGame.sync.CancelSavedStepsBecausePredictionWasNotCorrect(msg.step); //we next predictions since the prediction was false

			return false; //to let the program know we CANNOT duplicate the checksum
		} 

		
		numberOfCorrectPredictions++; 
		remoteInput.SetPredictionInputToTrue(msg.step); //inform the provider that the prediction for this step is correct

		clientGame.sync.UpdateLastStepWithBothInputsIfConfirmed(msg.step); //turn false to true if both players inputs are ready

		return true; //to let the program know we CAN duplicate the checksum
	}

	void CancelNextPredictions(UnifiedNetworkClientGame clientGame, PlayerInputSoloMessage msg){
		
		remoteInput.SetInput(msg.step, msg.input); //we replace any predicon in itself with the real input
		clientGame.sync.CancelSavedStepsBecausePredictionWasNotCorrect(msg.step); //we cancel the remaining predictions

	}


	/// <summary>
	/// A prediction counts as correct only when the stored input exists, is still a prediction, and
	/// has the same input checksum as the received one. Inputs are compared by checksum, not field
	/// by field.
	/// </summary>
	bool IsPredictionOfInputCorrect(PlayerInputSoloMessage recievedMsg){
		if (recievedMsg!=null && remoteInput.GetInput(recievedMsg.step)!=null //it shouldnt be null ever, but unity said it coudve happened, so we prevent that
			&& remoteInput.GetInput(recievedMsg.step).fake && remoteInput.GetInput(recievedMsg.step).GetInputChecksum()==recievedMsg.input.GetInputChecksum())
		{
			return true; //the prediction is correct
		}

		return false; //the prediction was false
	}
}
