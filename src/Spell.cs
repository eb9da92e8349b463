/// <summary>
/// A spell's effect, run by SpellService on every step of its duration for the team that cast it.
/// </summary>
public interface Spell
{
    SpellType GetSpellType();
    void Execute(int _power, Team _team, bool _isEndStep, bool _isStartStep);
}
