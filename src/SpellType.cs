/// <summary>
/// The spells a player can cast. None (0) means no spell; the value travels as a byte in PlayerInput.
/// </summary>
public enum SpellType
{
    None = 0,
    Heal = 1,
    Tracker = 2,
    Teleport = 3,
    Stunt = 4,
    DivineShield = 5,
    UnlimitedAmmo = 6,
    EagleEye = 7,
    Haste = 8,
    SpellBlock = 9,
    Turret = 10
}
