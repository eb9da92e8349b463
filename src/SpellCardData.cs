/*
 * Spell card asset adding a spell type, duration and cooldown arrays in steps, power values,
 * effect groups and an end effect.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
[CreateAssetMenu(fileName = "New Spell", menuName = "Card/Spell", order = 1)]
public class SpellCardData : CardData
{
    public SpellType spellType;

    public int[] stepsOfDuration;
    public int[] stepsOfCoolDown;
    public int[] power;

    public GameobjectArray[] Effects;

    public GameObject EndEffect;

    public override CardType type
    {
        get
        {
            return CardType.Spell;
        }
    }
}


/// <summary>
/// Wraps an array so it can sit inside another serialized array.
/// </summary>
[System.Serializable]
public class GameobjectArray
{
    public ParticleEffectCall[] objects;
}
