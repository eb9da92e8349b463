/*
 * Pairs a spell type with the steps left in its cooldown.
 */
using UnityEngine;

public class CoolDownSpells
{

    public int stepsToFinish;
    public SpellType spell;

    public CoolDownSpells (int _steps, SpellType _type)
    {
        stepsToFinish = _steps;
        spell = _type;
    }
}
