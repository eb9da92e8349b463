/*
 * Pairs a checksum with its step, truncating the step to 16 bits.
 */
using UnityEngine;

public class ChecksumForStep 
{
	public ushort stepJustCompleted;
	public int checksum;

	public ChecksumForStep(int _stepJustCompleted, int _checksum)
	{
		stepJustCompleted = (ushort)_stepJustCompleted;
		checksum = _checksum;
	}
}
