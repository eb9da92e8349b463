/*
 * Spell that turns a player's shield on during its active steps and off on its final step. A Local
 * team targets the local player, and any other team targets the remote player.
 */
using UnityEngine;

public class DivineShield : Spell
{
    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        // On the end step it only clears the shield and returns, so the shield is not switched
        // back on in that call.
        if (_isEndStep)
        {
            ExecuteOff(_team);
            return;
        }

        if (_team == Team.Local) {
            ServiceLocator.simulation.GetLocalPlayer().SetShield(true);
        } else {
            ServiceLocator.simulation.GetRemotePlayer().SetShield(true);
        }
    }

    /// <summary>
    /// Uses the same team-to-player choice as Execute, so the shield is cleared on the player it
    /// was set on.
    /// </summary>
    void ExecuteOff(Team _team)
    {
        if (_team == Team.Local) {
            ServiceLocator.simulation.GetLocalPlayer().SetShield(false);
        } else {
            ServiceLocator.simulation.GetRemotePlayer().SetShield(false);
        }

    }

    public SpellType GetSpellType()
    {
        return SpellType.DivineShield;
    }



}
