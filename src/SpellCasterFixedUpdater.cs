/*
 * Casts spellToCast once, through the spell service, on the update where the simulation reaches
 * stepToCast.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Spell Caster Fixed Updater", menuName = "Extenders/Fixed Updaters/Test/Spell Caster", order = 1)]
public class SpellCasterFixedUpdater : UscxUpdater {

	public SpellType spellToCast;
	public int stepToCast = 100;
	/// <summary>
	/// Stops a second cast if several updates see the same step; setup resets it.
	/// </summary>
	bool wasSpellCasted;

	public override void SetupPrivateVariables(){
		wasSpellCasted = false;
	}
	
	public override void ExtendedUpdate(UnifiedSimulationController controller) {
		if (controller.sim.currentStep == stepToCast && !wasSpellCasted) {
			Debug.LogFormat("<color=blue> Spell is about to be casted by location {0}</color>", ServiceLocator.location);
			ServiceLocator.spellService.CastSpell(spellToCast);
			wasSpellCasted = true;
		}
	}
}
