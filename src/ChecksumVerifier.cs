/*
 * Compares per-step world checksums from the local and remote sides to track whether both
 * simulations stay in sync. Checksums go into a step-indexed table with one column per Team; a
 * zero cell means not yet received, so real zero checksums are stored as 1. Each arrival
 * re-compares that step's row and updates the sync flag, the last matching step and the first
 * desynced step. Local checksums come either straight from the simulation or from fake checksums
 * saved earlier and later confirmed through StepSynchronizer, and each one sent is queued as a
 * WorldStateChecksumMessage.
 */
using UnityEngine;
using System.Collections;

public class ChecksumVerifier
{
	/// <summary>
	/// The row is the step and the column is the Team index; it holds numberOfSums plus 100 rows,
	/// so a higher step throws.
	/// </summary>
	private int[,] checksums;

	/// <summary>
	/// Starts false, so the first matching step is logged as a re-sync.
	/// </summary>
	private bool gameInSync = false;

	int stepWhereThingsWentWrong = -1;

	int lastMatchingStep = -1;

	int firstDesyncedStep = int.MaxValue;

	int[] checksumCount = new int[2]; //this has the size limit of Team...

	/// <summary>
	/// Last local checksum computed or replayed, set by both send paths.
	/// </summary>
	public int lastChecksum;

	public ChecksumVerifier(int numberOfSums = 1000)
	{
		checksums = new int[numberOfSums + 100, 2];
		fakeChecksums = new int[numberOfSums + 100];
	}

	public ChecksumResult AddChecksum (Team _team, int _step, int _checksum)
	{
		if (_checksum == 0)
			_checksum = 1;
		int teamIndex = (int)_team;
		// Counts every call, even a repeat for the same step, so this is a count of arrivals
		// rather than a highest step.
		checksumCount[teamIndex]++;
		checksums[_step, teamIndex] = _checksum;

		ChecksumResult result = CompareChecksums(checksums [_step, (int)Team.Local], checksums [_step, (int)Team.Remote], _step);
		return result;
	}

	/// <summary>
	/// Copies the fake checksum saved for a step into the local column and compares it. It returns
	/// 0 when none was saved, otherwise the stored value. The comparison result is not returned,
	/// but the sync state is still updated.
	/// </summary>
	public int AddChecksumFromFake(int _step)
	{
		if (fakeChecksums[_step] == 0)
		{
			return fakeChecksums[_step];
		}

		checksumCount[(int)Team.Local]++;
		checksums[_step, (int)Team.Local] = fakeChecksums[_step];
		CompareChecksums(checksums [_step, (int)Team.Local], checksums [_step, (int)Team.Remote], _step);
		return checksums[_step, (int)Team.Local];
	}

	/// <summary>
	/// Returns Indeterminate until both sides are present, and a match records the step as in sync.
	/// After the game has ended, a mismatch returns Match if still in sync and Mismatch otherwise,
	/// without changing state. Before that, the first mismatch after a synced period records the
	/// step and clears the flag, and firstDesyncedStep keeps only the earliest such step. A
	/// mismatch while already out of sync changes nothing.
	/// </summary>
	private ChecksumResult CompareChecksums(int _A, int _B, int _step)
	{
		if (_A == 0 || _B == 0)
			return ChecksumResult.Indeterminate;

		if(_A == _B)
		{
			if (gameInSync == false)
			{
				gameInSync = true;
				Debug.LogFormat ("<color=green>Location {1} / Game Re-Synced on step: {0} ! :D </color>", _step, ServiceLocator.location);
			}

			lastMatchingStep = _step;
			return ChecksumResult.Match;
		}
        else
        {
            if (ServiceLocator.simulation.hasGameEnded) 
            {
        	    if (gameInSync == true)
        	    {
        	        //game is already in sync, we can ignore this missmatch, because it is final..
        	        return ChecksumResult.Match;
        	    }
        	    return ChecksumResult.Mismatch;
            }
        }
        

		if(gameInSync == true)
		{
			Debug.LogFormat ("<color=red>Location {1} / Game desynced on step: {0} </color>", _step, ServiceLocator.location);
			stepWhereThingsWentWrong = _step;
			gameInSync = false;

			if(firstDesyncedStep == int.MaxValue)
			{
				firstDesyncedStep = _step;
			}
		}
			
		return ChecksumResult.Mismatch;
	}

	public bool GameIsInSync()
	{
		return gameInSync;
	}

	public int StepMisMatch()
	{
		return stepWhereThingsWentWrong;
	}

	public int LastStepInSync()
	{
		return lastMatchingStep;
	}

	/// <summary>
	/// Before any desync this returns int.MaxValue minus 1.
	/// </summary>
	public int LastStepInSyncBeforeFirstDesync()
	{
		int lastValidStep = firstDesyncedStep - 1;
		return lastValidStep;
	}

	public int GetChecksumCount(Team _team)
	{
		return checksumCount[(int)_team];
	}

	public int GetMinimumChecksumCount()
	{
		return Mathf.Min(checksumCount[(int)Team.Local], checksumCount[(int)Team.Remote]);
	}


	#region FakeChecksum
	/// <summary>
	/// Step-indexed like checksums; zero means no fake checksum was saved for that step.
	/// </summary>
	private int[] fakeChecksums;

	public void AddFakeChecksum(int _step, int _checksum)
	{
		if (_checksum == 0)
			_checksum = 1;
        
		fakeChecksums[_step] = _checksum;
	}
	#endregion

	public int GetLocalChecksumOnSpecificStep(int _step)
	{
		return checksums [_step, (int)Team.Local];
	}

	public delegate void LogWscm(WorldStateChecksumMessage _wscm);

	public void SaveChecksumAndSendIt(Simulation _sim, MessageQueue _messageQueue, int _stepJustCompleted, LogWscm _loggingFunction)
	{
		// Skips steps below the smaller received count: with 10 local and 8 remote checksums, step
		// 7 is skipped and step 8 is processed.
		if (_stepJustCompleted < GetMinimumChecksumCount())
        {
			return;
        }
        
        int checksum = _sim.CreateChecksum();

		lastChecksum = checksum;
        
        ChecksumForStep worldState = new ChecksumForStep(_stepJustCompleted, checksum);
        
		AddChecksum(Team.Local, _stepJustCompleted, checksum);
        
		WorldStateChecksumMessage messageFromMe = new WorldStateChecksumMessage(worldState);
        
		_messageQueue.Queue(messageFromMe);
        
        if (_loggingFunction != null)
        {
            _loggingFunction(messageFromMe);
        }
	}

	/// <summary>
	/// Replays every step that StepSynchronizer marked as having a correct fake checksum, moving
	/// each into the local column and queuing a message when one was saved. lastChecksum is updated
	/// only for a step at or above the local count minus one. The list is cleared afterwards, so
	/// each marked step is handled once.
	/// </summary>
	public void SaveChecksumFromFakeAndSendItIfWeCan(StepSynchronizer sync, MessageQueue messageQueue, LogWscm loggingFunction)
	{
		for (int i = 0; i < sync.stepsThatFakeChecksumWasCorrect.Count; i++)
		{
			int checksum = AddChecksumFromFake(sync.stepsThatFakeChecksumWasCorrect[i]);

			if (sync.stepsThatFakeChecksumWasCorrect[i] >= (GetChecksumCount(Team.Local) - 1) )
			{
				lastChecksum = checksum;
			}

			if (checksum != 0)
			{
				ChecksumForStep worldStateFake = new ChecksumForStep(sync.stepsThatFakeChecksumWasCorrect[i], checksum);
				WorldStateChecksumMessage messageFromMeFake = new WorldStateChecksumMessage(worldStateFake);

				messageQueue.Queue(messageFromMeFake);

                if (loggingFunction != null)
                {
                    loggingFunction(messageFromMeFake);
                }
			}
		}

		sync.stepsThatFakeChecksumWasCorrect.Clear();
	}

	/// <summary>
	/// Stores the current simulation checksum for a step without sending it, for
	/// AddChecksumFromFake to use later; steps below the minimum count and zero results are
	/// skipped.
	/// </summary>
	public void SaveFakeChecksum(Simulation _sim, int _stepJustCompleted)
	{
		if (_stepJustCompleted < GetMinimumChecksumCount())
			return;
		int fakeChecksum = _sim.CreateChecksum ();

		if (fakeChecksum == 0)
			return;

		AddFakeChecksum(_stepJustCompleted, fakeChecksum);
	}
}
