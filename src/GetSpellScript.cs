/*
 * Maps each SpellType to a new instance of its Spell class. Each call builds a fresh object, so
 * each ActiveSpellData gets its own instance.
 */
using UnityEngine;

public class GetSpellScript
{
    public static Spell GetSpellByType(SpellType _type)
    {
        switch (_type)
        {
            case SpellType.Heal:
                return new HealPotion();
            case SpellType.Tracker:
                return new Tracker();
            case SpellType.Teleport:
                return new Teleport();
            case SpellType.Stunt:
                return new Stun();
            case SpellType.DivineShield:
                return new DivineShield();
            case SpellType.UnlimitedAmmo:
                return new UnlimitedAmmo();
            case SpellType.EagleEye:
                return new EagleEye();
            case SpellType.Haste:
                return new Haste();
            case SpellType.SpellBlock:
                return new SpellBlocker();
            case SpellType.Turret:
                return new Turret();
            // Any unlisted type, None included, falls back to a HealPotion.
            default:
                return new HealPotion();
        }
    }
}
