/*
 * Spell that heals by its power on every active step, end step included. A Local team heals the
 * local player; any other team heals the remote player.
 */
using UnityEngine;

public class HealPotion : Spell
{
    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        if (_team == Team.Local) {
            ServiceLocator.simulation.GetLocalPlayer().HealPlayer(_power);
        } else {
            ServiceLocator.simulation.GetRemotePlayer().HealPlayer(_power);
        }
    }

    public SpellType GetSpellType()
    {
        return SpellType.Heal;
    }

}
