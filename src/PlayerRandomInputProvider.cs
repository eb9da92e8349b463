/*
 * Supplies each step's PlayerInput with random values. Each movement and look axis is drawn
 * uniformly within plus or minus its range. Jump, shoot and reload are each true with their own
 * probability. The spell fields come from the spell service for that step.
 */
using UnityEngine;

public class PlayerRandomInputProvider : IInputSource {

	public float vAxisRange= 1;
	public float hAxisRange = 1;
	public float vLookAxisRange= 10;
	public float hLookAxisRange = 10;
	
	public float jumpProbability = 0.5f;
	public float shootProbability = 0.5f;
	public float reloadProbability = 0.5f;

    private bool GetRandomBoolFromProb(float probability) {
        return (Random.Range(0f, 1f) < probability) ? true  : false;
    }

    private float GetRandomValueInRange(float maxRange) {
        // With the default look range of 10, the value falls in [-10, 10].
        return Random.Range(-maxRange, maxRange);
    }

	public PlayerInput GetInput(int step) {
        var simulatedInput = new PlayerInput(
			GetRandomValueInRange(vAxisRange),
			GetRandomValueInRange(hAxisRange),
			GetRandomValueInRange(vLookAxisRange),
			GetRandomValueInRange(hLookAxisRange),
			GetRandomBoolFromProb(jumpProbability),
			GetRandomBoolFromProb(shootProbability),
			GetRandomBoolFromProb(reloadProbability),
			0,
			0);

		simulatedInput.fake = false;
		// Called once for every input generated, so whatever that service does happens on each
		// GetInput call.
		var messageThatTheSpellIsActive = ServiceLocator.spellService.GetActiveSpellDataAndSendIt(step);
		simulatedInput.spell = messageThatTheSpellIsActive.spellType;
		simulatedInput.spellCurrentLevel = messageThatTheSpellIsActive.levelOfSpell;

		return simulatedInput;

    }
}
