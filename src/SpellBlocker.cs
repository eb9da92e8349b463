/*
 * Spell that blocks the opponent's spells. A Local cast sets the block on the remote player and a
 * remote cast sets it on the local player; the block lifts on the end step.
 */
using UnityEngine;

public class SpellBlocker : Spell
{
    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        if (_team == Team.Local) {
            ServiceLocator.simulation.GetRemotePlayer().SetSpellBlock(!_isEndStep);
        } else {
            ServiceLocator.simulation.GetLocalPlayer().SetSpellBlock(!_isEndStep);
            if (!ServiceLocator.NeedsHudOutput())
            {
                ServiceLocator.hudOutput.UpdateSpellsBarBlocked(!_isEndStep);
            }
        }
    }

    public SpellType GetSpellType()
    {
        return SpellType.SpellBlock;
    }

}
