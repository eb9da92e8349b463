/// <summary>
/// Stuns the player on the side opposite the caster on each step that is not the end step, and
/// lifts that stun on the end step. A local caster affects the remote player, and any other team
/// affects the local player.
/// </summary>
public class Stun : Spell
{
    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        if (_isEndStep)
        {
            ExecuteOff(_team);
            return;
        }
        
        if (_team == Team.Local)
        {
            ServiceLocator.simulation.GetRemotePlayer().SetStun(true);
            return;
        }

        ServiceLocator.simulation.GetLocalPlayer().SetStun(true);
    }

    private void ExecuteOff(Team _team)
    {
        if (_team == Team.Local)
        {
            ServiceLocator.simulation.GetRemotePlayer().SetStun(false);
            return;
        }

        ServiceLocator.simulation.GetLocalPlayer().SetStun(false);
    }

    public SpellType GetSpellType()
    {
        return SpellType.Stunt;
    }
}
