/*
 * Spell that turns the Haste effect, scaled by power, on for a team's AIs and off on the end step,
 * using the lazily cached awareness manager.
 */
using UnityEngine;

public class Haste : Spell
{
    EnemyAwarenessManager awarenessManager;

    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        if (awarenessManager == null) awarenessManager = ServiceLocator.simulation.enemyAwarenessManager;

        awarenessManager.SetEffectToTeamAIs(_team, !_isEndStep, SpellType.Haste, _power);
    }

    public SpellType GetSpellType()
    {
        return SpellType.Haste;
    }
}
