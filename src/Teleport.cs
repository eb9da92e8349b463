/*
 * Acts only on the spell's end step and does nothing on other steps. It moves the caster's player
 * to a random spawn point and resets its falling height. It then spawns the Teleport card's end
 * effect at the player's new position, using the effect prefab's own rotation.
 */
using UnityEngine;

public class Teleport : Spell
{
    public SpellType GetSpellType()
    {
        return SpellType.Teleport;
    }

	public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
	{
		if(_isEndStep){
			ExecuteOff(_team);
		}
	}

    private void ExecuteOff(Team _team)
    {
        PlayerBehaviour player;
        if (_team == Team.Local) {
            player = ServiceLocator.simulation.GetLocalPlayer ();
        } else {
            player = ServiceLocator.simulation.GetRemotePlayer ();
        }
        PlaceUnitSystemValues placeUnitValues = ServiceLocator.placeUnitsValues;
        placeUnitValues.blocksToCheckAbove = 6;//adjust for spell
        // The placement values are changed before the system is built from them, so the system is
        // built with blocksToCheckAbove set to 6.
        var coordSys = new PlaceUnitsSystem (placeUnitValues);
        Vector3 spawnPoint = coordSys.GetRandomSpawnPoint (0);
        player.mapWalker.TeleportTo (spawnPoint);
        player.ResetFallingHeight ();
        // Uses the walker's position after the teleport rather than spawnPoint.
        CallParticleEffect (player.mapWalker.position);
    }

    private void CallParticleEffect(Vector3 position)
    {
        SpellCardData spellCard = ServiceLocator.cardDatabase.GetSpellCard (SpellType.Teleport);
        UnityEngine.Object.Instantiate(spellCard.EndEffect, position, spellCard.EndEffect.transform.rotation);
    }
}
