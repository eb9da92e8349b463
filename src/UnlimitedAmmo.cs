/// <summary>
/// Forwards the end-step flag unchanged to the caster's player: the local player for a local caster
/// and the remote player otherwise.
/// </summary>
public class UnlimitedAmmo : Spell
{
    public void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep)
    {
        
        if (_team == Team.Local)
        {
            ServiceLocator.simulation.GetLocalPlayer().UnlimitedAmmo(_isEndStep);
            return;
        }

        ServiceLocator.simulation.GetRemotePlayer().UnlimitedAmmo(_isEndStep);
    }

    public SpellType GetSpellType()
    {
        return SpellType.UnlimitedAmmo;
    }
}
